/*
 * Tests moving a plan sheet, a zone pin and a task out of a saved project file into another open
 * project through MultiLevelTransferService. SaveSourceProject writes the source file with images
 * in three data folders. TargetWithSameNames builds a target whose sheet, zone and task names
 * clash with the source, so that each conflict answer can be checked. Each test loads the source
 * with LoadSourcePnp, transfers one level, then checks names, positions, progress, order indices,
 * and that image paths were rewritten into the target's data folder with the files present.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class TransferTests
{
    /// <summary>Saves a project with a plan image, a zone photo and a task photo, as the program does.</summary>
    private static string SaveSourceProject(TestFiles files)
    {
        // The project file and every copied image live under the test's own files, which are
        // removed when it is disposed.
        string pnp = files.Path("source.pnp");
        using var service = new ProjectService();
        service.NewProject("Nguồn");
        var sheet = service.AddSheet("Tầng 1");
        // The plan is copied into the ZalrorenImages folder of the data folder and stored as a
        // relative path; the first test expects it to arrive as data/ZalrorenImages/plan.png.
        sheet.ImagePath = service.MakeRelativePath(CopyInto(files.PlanImage(), Path.Combine(service.EnsureDataFolder(), "ZalrorenImages"), "plan.png"));
        var pin = service.AddPin(sheet, 0.25f, 0.75f, "Khu A");
        // The zone photo goes into the "photos" folder and is the cover (IsAvatar). The first test
        // checks that it lands in the task folder after the transfer.
        pin.Photos.Add(new ZonePhoto { ImagePath = service.MakeRelativePath(CopyInto(files.PlanImage("zone.png", 40, 30), Path.Combine(service.EnsureDataFolder(), "photos"), "zone.png")), IsAvatar = true });
        // Sets the pin's own ZoneImagePath from its photos, which the first test reads back as
        // data/TaskImages/zone.png.
        pin.SyncZoneImagePath();
        var task = new TaskItem { Title = "Đổ bê tông", Progress = 40, Assignee = "Bình" };
        // The task photo is filed under the folder for this task's id, so the transfer has to move
        // a per-task image as well.
        task.ImagePaths.Add(service.MakeRelativePath(CopyInto(files.PlanImage("before.png", 30, 20), service.GetTaskImageFolder(task.Id), "before.png")));
        pin.Tasks.Add(task);
        // A second task without images gives the zone 1 photo and 2 tasks, the incoming summary
        // that the zone-conflict test expects.
        pin.Tasks.Add(new TaskItem { Title = "Xây tường", Progress = 10 });
        service.SaveProjectAs(pnp);
        return pnp;
    }

    /// <summary>
    /// Creates the folder if it is missing and overwrites an existing file of the same name, then
    /// returns the full destination path.
    /// </summary>
    private static string CopyInto(string file, string folder, string name)
    {
        Directory.CreateDirectory(folder);
        string dest = Path.Combine(folder, name);
        File.Copy(file, dest, true);
        return dest;
    }

    /// <summary>A target project that already has a sheet "Tầng 1" with zone "Khu A" and task "Đổ bê tông".</summary>
    private static ProjectService TargetWithSameNames()
    {
        // Progress 90 tells the target's task apart from the source's 40, so the tests can see
        // which one survived a conflict.
        var target = new ProjectService();
        target.NewProject("Đích");
        var sheet = target.AddSheet("Tầng 1");
        var pin = target.AddPin(sheet, 0.5f, 0.5f, "Khu A");
        pin.Tasks.Add(new TaskItem { Title = "Đổ bê tông", Progress = 90, OrderIndex = 1 });
        return target;
    }

    /// <summary>
    /// Starts each call with "apply to all" off and KeepBoth remembered, so no earlier answer
    /// carries into the transfer; the result is whether the plan was transferred.
    /// </summary>
    private static bool Transfer(MultiLevelTransferService transfer, FloorPlanSheet sheet, ConflictResolutionChoice? choice)
    {
        bool applyToAll = false;
        var remembered = ConflictResolutionChoice.KeepBoth;
        return transfer.TransferPlan(sheet, choice, null, ref applyToAll, ref remembered);
    }

    [Fact]
    public void PlanFromASavedProjectArrivesWithItsImagesAndIsSavedWithThem()
    {
        using var files = new TestFiles();
        string source = SaveSourceProject(files);
        string saved = files.Path("target.pnp");

        using (var target = new ProjectService())
        {
            target.NewProject("Đích");
            using var transfer = new MultiLevelTransferService(target);
            var sourceSheet = transfer.LoadSourcePnp(source).Sheets.Single(s => s.Name == "Tầng 1");

            // The fresh target has no sheet named "Tầng 1", so no conflict arises and no choice
            // (null) is needed.
            Assert.True(Transfer(transfer, sourceSheet, null));
            // The transfer must mark the target as changed, or the save below would have nothing
            // to write.
            Assert.True(target.IsDirty);
            target.SaveProjectAs(saved);
        }

        using var reopened = new ProjectService();
        // The project is reopened from disk so that the checks see what was actually saved, not
        // the objects in memory.
        var sheet = reopened.OpenProject(saved)!.Sheets.Single(s => s.Name == "Tầng 1");
        var pin = sheet.Pins.Single();
        // The zone keeps its position on the plan, 0.25 by 0.75, as saved in the source.
        Assert.Equal(("Khu A", 0.25f, 0.75f), (pin.Name, pin.RelX, pin.RelY));
        Assert.Equal(new[] { "Đổ bê tông", "Xây tường" }, pin.Tasks.Select(t => t.Title));
        // Plan images go to the general folder; zone photos (also from the older "photos" folder) and task photos to the task folder.
        Assert.Equal("data/ZalrorenImages/plan.png", sheet.ImagePath);
        Assert.Equal("data/TaskImages/zone.png", pin.ZoneImagePath);
        Assert.Equal("data/TaskImages/before.png", pin.Tasks[0].ImagePaths.Single());
        // A rewritten path is not enough: each stored path must also resolve to a file that exists
        // in the target's data folder.
        foreach (var stored in new[] { sheet.ImagePath, pin.ZoneImagePath, pin.Tasks[0].ImagePaths[0] })
            Assert.True(File.Exists(reopened.ResolveDataPath(stored)), stored);
    }

    /// <summary>
    /// KeepExisting transfers nothing and leaves the target's task at 90. Overwrite replaces the
    /// sheet in place, so the old sheet id now holds the source's 40. KeepBoth leaves the old sheet
    /// at 90 and adds a second sheet.
    /// </summary>
    [Theory]
    [InlineData(ConflictResolutionChoice.KeepExisting, false, 1, 90)]
    [InlineData(ConflictResolutionChoice.Overwrite, true, 1, 40)]
    [InlineData(ConflictResolutionChoice.KeepBoth, true, 2, 90)]
    public void ASheetOfTheSameNameIsKeptOverwrittenOrKeptBeside(ConflictResolutionChoice choice, bool transferred, int sheetsNamedTang1, int progressInOldSheet)
    {
        using var files = new TestFiles();
        string source = SaveSourceProject(files);
        using var target = TargetWithSameNames();
        var existing = target.Project.Sheets.Single(s => s.Name == "Tầng 1");
        using var transfer = new MultiLevelTransferService(target);
        var sourceSheet = transfer.LoadSourcePnp(source).Sheets.Single(s => s.Name == "Tầng 1");

        Assert.Equal(transferred, Transfer(transfer, sourceSheet, choice));

        // StartsWith also catches the renamed copy "Tầng 1(1)" that KeepBoth creates.
        var sheets = target.Project.Sheets.Where(s => s.Name.StartsWith("Tầng 1")).ToList();
        Assert.Equal(sheetsNamedTang1, sheets.Count);
        // The sheet is looked up by its original id, so Overwrite must keep the id while replacing
        // the content.
        var atOldPlace = target.Project.Sheets.Single(s => s.Id == existing.Id);
        Assert.Equal(progressInOldSheet, atOldPlace.Pins.Single().Tasks[0].Progress);
        if (choice == ConflictResolutionChoice.KeepBoth)
        {
            // The copy comes after the existing sheet in the list and gets "(1)" appended and a
            // new id.
            Assert.Equal("Tầng 1(1)", sheets[1].Name);
            Assert.NotEqual(existing.Id, sheets[1].Id);
        }
    }

    [Fact]
    public void ZoneConflictIsAskedOnceWhenTheAnswerAppliesToAllAndAMoveTakesTheZoneFromTheSource()
    {
        using var files = new TestFiles();
        string source = SaveSourceProject(files);
        using var target = TargetWithSameNames();
        var targetSheet = target.Project.Sheets.Single(s => s.Name == "Tầng 1");
        var existingPin = targetSheet.Pins.Single();
        using var transfer = new MultiLevelTransferService(target);
        var sourceSheet = transfer.LoadSourcePnp(source).Sheets.Single(s => s.Name == "Tầng 1");
        var sourcePin = sourceSheet.Pins.Single();
        var second = new Pin { Name = "Khu A", RelX = 0.1f, RelY = 0.1f };

        var asked = new List<ConflictItemInfo>();
        // Records every prompt and answers Overwrite with "apply to all" set, so a later conflict
        // should be answered without asking.
        ConflictPromptHandler handler = (ConflictItemInfo info, out bool applyToAll) =>
        {
            asked.Add(info);
            applyToAll = true;
            return ConflictResolutionChoice.Overwrite;
        };
        bool all = false;
        var remembered = ConflictResolutionChoice.KeepBoth;

        // The first call passes the source sheet as well, and afterwards that sheet has no pins
        // left, which the test name calls a move.
        Assert.True(transfer.TransferZone(sourcePin, targetSheet, false, null, handler, ref all, ref remembered, true, sourceSheet));
        Assert.True(transfer.TransferZone(second, targetSheet, true, null, handler, ref all, ref remembered));

        // Two conflicting transfers but one prompt: the first answer set all and remembered
        // Overwrite through the ref arguments, and the second call reused them.
        var info = Assert.Single(asked);
        Assert.Equal((TransferLevel.Zone, "Khu A", "Tầng 1"), (info.Level, info.ItemName, info.TargetParentName));
        // The existing zone has no photo and one task; the incoming one has one photo and two
        // tasks.
        Assert.Equal("0 ảnh, 1 công việc", info.ExistingSummary);
        Assert.Equal("1 ảnh, 2 công việc", info.IncomingSummary);
        Assert.Equal((true, ConflictResolutionChoice.Overwrite), (all, remembered));
        Assert.Empty(sourceSheet.Pins);

        // Both overwrote the zone in place: it keeps its id and, when placed on the plan, its position.
        var pin = Assert.Single(targetSheet.Pins);
        Assert.Equal(existingPin.Id, pin.Id);
        Assert.Equal((-1f, -1f), (pin.RelX, pin.RelY)); // the second came as a list-only zone
        // The last overwrite came from a pin without tasks, so the zone's tasks are replaced, not
        // merged.
        Assert.Empty(pin.Tasks);
    }

    /// <summary>
    /// Skip leaves the list as it was and returns false. Overwrite keeps the title list but puts
    /// the source's content into the existing task. KeepBoth adds the source task as "Đổ bê
    /// tông(1)" right after "Xây móng", before the existing task.
    /// </summary>
    [Theory]
    [InlineData(ConflictResolutionChoice.Skip, false, new[] { "Xây móng", "Đổ bê tông" })]
    [InlineData(ConflictResolutionChoice.Overwrite, true, new[] { "Xây móng", "Đổ bê tông" })]
    [InlineData(ConflictResolutionChoice.KeepBoth, true, new[] { "Xây móng", "Đổ bê tông(1)", "Đổ bê tông" })]
    public void ATaskOfTheSameTitleIsSkippedOverwrittenOrKeptBeside(ConflictResolutionChoice choice, bool transferred, string[] titles)
    {
        using var files = new TestFiles();
        string source = SaveSourceProject(files);
        using var target = TargetWithSameNames();
        var targetPin = target.Project.Sheets.Single(s => s.Name == "Tầng 1").Pins.Single();
        var existing = targetPin.Tasks.Single();
        var first = new TaskItem { Title = "Xây móng" };
        // Inserting at 0 puts the conflicting task second, so the tests can see where an incoming
        // task lands.
        targetPin.Tasks.Insert(0, first);
        using var transfer = new MultiLevelTransferService(target);
        var sourcePin = transfer.LoadSourcePnp(source).Sheets.Single(s => s.Name == "Tầng 1").Pins.Single();
        bool all = false;
        var remembered = ConflictResolutionChoice.KeepBoth;

        bool result = transfer.TransferTask(sourcePin.Tasks[0], targetPin, choice, null, ref all, ref remembered,
            false, sourcePin, first, true, out var arrived);

        Assert.Equal(transferred, result);
        Assert.Equal(titles, targetPin.Tasks.Select(t => t.Title));
        // A skipped task has no arrived copy worth checking.
        if (!transferred) return;
        Assert.Equal(40, arrived.Progress);
        // The task photo is rewritten into the target's TaskImages folder, and the file exists
        // there.
        Assert.Equal("data/TaskImages/before.png", arrived.ImagePaths.Single());
        Assert.True(File.Exists(target.ResolveDataPath(arrived.ImagePaths[0])));
        if (choice == ConflictResolutionChoice.Overwrite)
            Assert.Equal((existing.Id, 1), (arrived.Id, arrived.OrderIndex));
        else
            Assert.Equal(new[] { 1, 2, 3 }, targetPin.Tasks.Select(t => t.OrderIndex));
    }
}
