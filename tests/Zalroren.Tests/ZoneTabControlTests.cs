using System.Reflection;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class ZoneTabControlTests
{
    /// <summary>A zone page on "Khu A" of the active sheet, shown in a window.</summary>
    private sealed class Page : IDisposable
    {
        public readonly TestFiles Files = new();
        public readonly ProjectService Service = new();
        public readonly Pin Zone;
        public readonly Form Window = new() { Size = new Size(1400, 900), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
        public ZoneTabControl Control = null!;

        public Page(params TaskItem[] tasks)
        {
            Service.NewProject("Dự án");
            var sheet = Service.ActiveSheet!;
            string plan = ImageHelper.CompressAndSaveImageFile(Files.PlanImage(), Path.Combine(Service.EnsureDataFolder(), "ZalrorenImages"), "plan", true, 92L, 0);
            sheet.ImagePath = Service.MakeRelativePath(plan);
            Zone = Service.AddPin(sheet, 0.5f, 0.5f, "Khu A");
            Zone.HiddenColumns = new List<string>();
            Zone.Tasks.AddRange(tasks);
        }

        public Page Open()
        {
            Control = new ZoneTabControl(Zone, Service, null);
            Window.Controls.Add(Control);
            Window.Show();
            Application.DoEvents();
            return this;
        }

        public DataGridView Grid => UiTestHelper.All(Control).OfType<DataGridView>().Single();
        public DataGridViewRow Row(string title) => Grid.Rows.Cast<DataGridViewRow>().Single(r => ((TaskItem)r.Tag).Title == title);
        public string[] Titles => Grid.Rows.Cast<DataGridViewRow>().Select(r => ((TaskItem)r.Tag).Title).ToArray();
        public string[] VisibleTitles => Grid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => ((TaskItem)r.Tag).Title).ToArray();

        public void Key(Keys key) => Raise<Control>(Grid, "OnKeyDown", new KeyEventArgs(key));

        /// <summary>Types <paramref name="text"/> into a cell and leaves it, as the user does.</summary>
        public void Type(DataGridViewRow row, string column, string text)
        {
            Grid.CurrentCell = row.Cells[column];
            Assert.True(Grid.BeginEdit(true));
            switch (Grid.EditingControl)
            {
                case ComboBox { DropDownStyle: ComboBoxStyle.DropDownList } list: list.SelectedItem = text; break;
                case Control editor: editor.Text = text; break;
            }
            Grid.EndEdit();
            Application.DoEvents();
        }

        public void SelectRow(string title)
        {
            Grid.ClearSelection();
            Grid.CurrentCell = Row(title).Cells[LocalizationService.ColumnTitle];
            foreach (DataGridViewCell cell in Row(title).Cells) cell.Selected = true;
        }

        public void Dispose()
        {
            Window.Dispose();
            Service.Dispose();
            Files.Dispose();
        }
    }

    /// <summary>Calls a protected On... method (virtual, so the control's own override runs).</summary>
    private static void Raise<T>(T control, string method, EventArgs args) where T : Control =>
        typeof(T).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)!
            .Invoke(control, new object[] { args });

    private static TaskItem Task(string title, int progress = 0, string assignee = "") => new() { Title = title, Progress = progress, Status = progress > 0 ? progress + "%" : "", Assignee = assignee };

    [Fact]
    public void OpensOnAZonePinWithItsTasksInTheGrid()
    {
        using var page = new Page(Task("Đổ bê tông", 40, "Bình"), Task("Xây tường", 80)).Open();

        Assert.Equal(new[] { "Đổ bê tông", "Xây tường" }, page.Titles);
        var first = page.Row("Đổ bê tông");
        Assert.Equal("Bình", first.Cells["Assignee"].Value);
        Assert.Equal("40%", first.Cells["Status"].Value);
        Assert.Equal(LocalizationService.EmptyValue, first.Cells["StartDate"].Value);
        Assert.Equal("Khu A", UiTestHelper.All(page.Control).OfType<TextBox>().First().Text);
        var progress = UiTestHelper.All(page.Control).OfType<ProgressBar>().Single();
        Assert.Equal(60, progress.Value);
    }

    [Fact]
    public void AddsATaskAndEditsItsCells()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        page.Row("Đổ bê tông").Cells["Title"].Selected = true;
        page.Grid.CurrentCell = page.Row("Đổ bê tông").Cells["Title"];
        UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == AppIcon.AddPrefix + AppIcon.Subtask).PerformClick();
        Application.DoEvents();

        Assert.Equal(2, page.Zone.Tasks.Count);
        var added = page.Zone.Tasks[1];
        Assert.Equal(LocalizationService.UntitledTask, added.Title);
        page.Grid.EndEdit();

        var first = page.Zone.Tasks[0];
        page.Type(page.Grid.Rows[0], "StartDate", "2025-03-03");
        page.Type(page.Grid.Rows[0], "DurationDays", "5");
        Assert.Equal(new DateTime(2025, 3, 3), first.StartDate);
        Assert.Equal(new DateTime(2025, 3, 7), first.EndDate);
        Assert.Equal("2025-03-07", page.Grid.Rows[0].Cells["EndDate"].Value);

        var row = page.Grid.Rows[1];
        page.Type(row, "Title", "Trát tường");
        page.Type(row, "Status", "50%");
        page.Type(row, "Assignee", "Minh");
        page.Type(row, "Predecessor", "#1 Đổ bê tông");
        Assert.Equal("Trát tường", added.Title);
        Assert.Equal(50, added.Progress);
        Assert.Equal("Minh", added.Assignee);
        Assert.Equal(first.Id, added.PredecessorTaskId);
        Assert.Equal(new DateTime(2025, 3, 8), added.GetEffectiveStartDate(page.Zone.Tasks));
        Assert.Equal("2025-03-08", page.Grid.Rows[1].Cells["StartDate"].Value);
    }
}
