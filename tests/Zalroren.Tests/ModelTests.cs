/*
 * Checks the model types without any UI: Pin's hidden-column defaults, a System.Text.Json round
 * trip of a project with nested tasks and markups, and the start, end and progress values derived
 * from tasks.
 */
using System.Text.Json;
using Zalroren.Models;

namespace Zalroren.Tests;

public class ModelTests
{
    [Fact]
    public void NewPinHidesTheDefaultColumnsUntilItHasItsOwnList()
    {
        // With no list of its own a Pin hides TotalQuantity, Supervisor and ParentTask; once
        // HiddenColumns is set, that list alone decides.
        var pin = new Pin();
        Assert.True(pin.IsColumnHidden("TotalQuantity"));
        Assert.True(pin.IsColumnHidden("Supervisor"));
        Assert.True(pin.IsColumnHidden("ParentTask"));
        Assert.False(pin.IsColumnHidden("Title"));
        Assert.False(pin.IsColumnHidden("WorkType"));

        pin.HiddenColumns = new List<string> { "WorkType" };
        Assert.True(pin.IsColumnHidden("WorkType"));
        Assert.False(pin.IsColumnHidden("TotalQuantity"));
    }

    [Fact]
    public void ProjectSurvivesJsonRoundTrip()
    {
        var parent = new TaskItem { Title = "Móng", TotalQuantity = "120", Supervisor = "An" };
        // The child ties to its parent by Id and adds cloud points, an after-photo and an extra
        // arrow, so every nested collection must survive the trip.
        var child = new TaskItem
        {
            Title = "Cốt thép", ParentTaskId = parent.Id, IndentLevel = 1, Progress = 80,
            ShapeType = PinShapeType.Cloud,
            RelPoints = new List<PointF> { new(0.1f, 0.1f), new(0.3f, 0.1f), new(0.2f, 0.3f) },
            AfterImagePaths = new List<string> { "TaskImages/a.jpg" },
            ExtraMarkups = new List<TaskMarkup> { new() { PinX = 0.4f, PinY = 0.6f, ShapeType = PinShapeType.Arrow, RelWidth = 0.1f } }
        };
        var pin = new Pin { Name = "Khu A", HiddenColumns = new List<string> { "WorkType" }, ZoneZoom = 2.4f, ZonePanX = 50f };
        pin.Tasks.AddRange(new[] { parent, child });
        var sheet = new FloorPlanSheet { Name = "Tầng 2", Zoom = 1.85f, PanX = 120.5f, PanY = -45.2f };
        sheet.Pins.Add(pin);
        var project = new ZalrorenProject { Sheets = { sheet } };

        var restored = JsonSerializer.Deserialize<ZalrorenProject>(JsonSerializer.Serialize(project))!;

        var rSheet = restored.Sheets.Single(s => s.Name == "Tầng 2");
        // Floats are compared to three decimals.
        Assert.Equal(1.85f, rSheet.Zoom, 3);
        Assert.Equal(-45.2f, rSheet.PanY, 3);
        var rPin = rSheet.Pins.Single();
        Assert.Equal(2.4f, rPin.ZoneZoom, 3);
        Assert.Equal(new[] { "WorkType" }, rPin.HiddenColumns);
        var rChild = rPin.Tasks.Single(t => t.Title == "Cốt thép");
        Assert.Equal(parent.Id, rChild.ParentTaskId);
        // IsSubTask is derived again from the restored data.
        Assert.True(rChild.IsSubTask);
        Assert.Equal(PinShapeType.Cloud, rChild.ShapeType);
        Assert.Equal(3, rChild.RelPoints.Count);
        Assert.Equal("TaskImages/a.jpg", rChild.AfterImagePaths.Single());
        Assert.Equal(PinShapeType.Arrow, rChild.ExtraMarkups.Single().ShapeType);
        Assert.Equal("120", rPin.Tasks.Single(t => t.Title == "Móng").TotalQuantity);
    }

    [Fact]
    public void TaskScheduleFollowsItsPredecessorAndPinProgressAveragesTasks()
    {
        var first = new TaskItem { StartDate = new DateTime(2026, 3, 2), DurationDays = 5, Progress = 100 };
        var second = new TaskItem { PredecessorTaskId = first.Id, DurationDays = 3, Progress = 20 };
        var all = new List<TaskItem> { first, second };

        // Without a start of its own, the second task starts 5 days (the first task's duration)
        // after the first start, and ends 3 - 1 = 2 days after its own start.
        Assert.Equal(new DateTime(2026, 3, 7), second.GetEffectiveStartDate(all));
        Assert.Equal(new DateTime(2026, 3, 9), second.GetEffectiveEndDate(all));
        // Having a predecessor locks the start date.
        Assert.True(second.IsStartDateLocked);

        var pin = new Pin { Tasks = all };
        // AverageProgress is the plain mean: (100 + 20) / 2 = 60.
        Assert.Equal(60, pin.AverageProgress);
    }
}
