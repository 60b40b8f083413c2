/*
 * Opens the main window's screens and plan-photo jobs through a test wrapper of the window, then
 * checks what each job leaves in the project model, the canvas selection, the pin-list grid and
 * the window title. A test starts a job by a menu item, a hotkey, a status-bar button or by firing
 * a panel's private event. window.Run passes each window the job opens to the answers that follow
 * it, such as filling a grid, clicking a button or confirming a message box. Private handlers and
 * events are reached by reflection, so the tests act as the real controls would.
 */
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

using static Zalroren.Tests.MainWindow;

namespace Zalroren.Tests;

/// <summary>The window's screens and plan-photo jobs, run from their menu items, hotkeys and panel events: each opens
/// with the window's project and its result comes back to the project, the canvas and the pin list.</summary>
public class MainFormJobsBTests
{
    /// <summary>
    /// Fires a field-like event by reading its private backing field and invoking the delegate with
    /// args. GetField on the runtime type finds only fields that type declares itself, so the event
    /// must be declared there; if no handler is attached, the field is null and the call throws.
    /// </summary>
    private static void Raise(object target, string eventName, params object?[] args) =>
        ((Delegate)target.GetType().GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(target)!).DynamicInvoke(args);

    /// <summary>
    /// Clicks the first button whose DialogResult matches, such as Yes on a confirmation.
    /// </summary>
    private static void ClickButton(Form dialog, DialogResult result) =>
        UiTestHelper.All(dialog).OfType<Button>().First(b => b.DialogResult == result).PerformClick();

    /// <summary>
    /// Answers a box with its first button.
    /// </summary>
    private static void Ok(Form box) => UiTestHelper.All(box).OfType<Button>().First().PerformClick();

    // A zone on the active sheet with one task, and a second sheet with a zone and a task.
    private static (Pin pin, TaskItem task, FloorPlanSheet other, Pin otherPin, TaskItem otherTask) Zones(MainWindow window)
    {
        window.Project.AddPin(window.Sheet, 0.2f, 0.2f, "Khu đầu", "#0000FF", null, true);   // the zones gone to are not the first of their sheets
        var pin = window.Project.AddPin(window.Sheet, 0.4f, 0.4f, "Khu A", "#FF0000", null, true);
        var task = new TaskItem { Title = "Xây tường", StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(3) };
        pin.Tasks.Add(task);
        var first = window.Sheet;
        var other = window.Project.AddSheet("Tầng 2");
        window.Project.AddPin(other, 0.2f, 0.2f, "Khu đầu", "#0000FF", null, true);
        var otherPin = window.Project.AddPin(other, 0.6f, 0.6f, "Khu B", "#00FF00", null, true);
        // This task ended two days ago, so its dates lie wholly in the past, unlike the first
        // task, which starts today.
        var otherTask = new TaskItem { Title = "Trát tường", StartDate = DateTime.Today.AddDays(-5), EndDate = DateTime.Today.AddDays(-2) };
        otherPin.Tasks.Add(otherTask);
        // The first sheet is made active again and the pin list's sheet combo and grid are
        // rebuilt, so each test starts on the first sheet with its zones listed.
        window.Project.SetActiveSheet(window.Project.Project.Sheets.IndexOf(first));
        window.PinList.RefreshSheetCombo();
        window.PinList.RefreshPinGrid();
        return (pin, task, other, otherPin, otherTask);
    }

    // ── screens ──

    [Fact]
    public void KanbanOpensWithTheProjectAndGoesToTheChosenTask()
    {
        using var window = new MainWindow();
        var (pin, task, other, otherPin, otherTask) = Zones(window);
        // The zone's page is opened first, so the test can check that a change made on the board
        // reaches a page that is already open.
        window.Call("OnListPinDoubleClicked", pin);
        var page = window.Tabs.SelectedTab!.Controls.OfType<ZoneTabControl>().Single();

        window.Run(() => window.Menu("Xem", "Bảng Kanban...").PerformClick(), dialog =>
        {
            var kanban = Assert.IsType<KanbanViewForm>(dialog);
            // The done column and the data of the task's card, which a drag carries.
            var done = UiTestHelper.All(kanban).OfType<KanbanColumnPanel>().Single(c => c.ColumnKey == "__status_done__");
            var card = UiTestHelper.All(kanban).OfType<KanbanCardControl>().Single(c => c.Data.Task == task).Data;
            // DragEventArgs takes screen coordinates, so a point inside the column is converted
            // before the protected OnDragDrop is called.
            var at = done.PointToScreen(new Point(20, 80));
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(done, new object[] { new DragEventArgs(new DataObject(card), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move) });
            // Navigating to a task on the other sheet must switch the active sheet and select its
            // zone.
            Raise(kanban, "TaskNavigateRequested", otherPin, otherTask);
            kanban.Close();
        });

        Assert.Equal(100, task.Progress);   // the card dropped on "done", and the open zone page shows it
        Assert.Equal(100, UiTestHelper.All(page).OfType<ProgressBar>().Single().Value);
        Assert.Same(other, window.Project.ActiveSheet);
        Assert.Same(otherPin, window.Canvas.SelectedPin);
    }

    [Fact]
    public void SheetGanttOpensOnTheActiveSheetAndSelectsTheChosenZone()
    {
        using var window = new MainWindow();
        var (pin, task, _, _, _) = Zones(window);

        // Ctrl+G opens the Gantt for the active sheet; navigating to a task selects its zone on
        // the canvas and in the grid, and queues that task's callout by its id.
        window.Run(() => window.Key(Keys.Control | Keys.G), dialog =>
        {
            var gantt = Assert.IsType<SheetGanttForm>(dialog);
            Raise(gantt, "TaskNavigateRequested", pin, task);
            gantt.Close();
        });

        Assert.Same(pin, window.Canvas.SelectedPin);
        Assert.Same(pin, UiTestHelper.All(window.PinList).OfType<DataGridView>().Single().CurrentRow.Tag);
        Assert.Equal(task.Id, window.Canvas.PendingCalloutTaskId);
    }

    [Fact]
    public void ProjectSpreadsheetSavesItsEditsIntoTheWindowsProject()
    {
        using var window = new MainWindow();
        var (pin, task, _, _, _) = Zones(window);
        // The pin is selected first so the test can check that the selection survives the save.
        window.Call("SelectPinByReference", pin);

        window.Run(() => window.Key(Keys.Control | Keys.R), dialog =>
        {
            var sheet = Assert.IsType<ProjectDataSpreadsheetForm>(dialog);
            // Columns and cells are found by localized header text, so the lookups follow the
            // current language.
            var grid = UiTestHelper.All(sheet).OfType<DataGridView>().First(g => g.Columns.Contains(Loc.T("MsgTaskTitle")));
            var row = grid.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells[Loc.T("MsgTaskTitle")].Value, "Xây tường"));
            row.Cells[Loc.T("MsgAssignee")].Value = "Minh";
            // The button with text Loc.T("MsgN750") is clicked while its message box is answered
            // with Ok.
            UiTestHelper.WhileModal(() => { UiTestHelper.Click(sheet, Loc.T("MsgN750")); return 0; }, Ok);
        });

        Assert.Equal("Minh", task.Assignee);
        Assert.True(window.Project.IsDirty);
        Assert.Same(pin, UiTestHelper.All(window.PinList).OfType<DataGridView>().Single().CurrentRow.Tag);
    }

    [Fact]
    public void DataFilterNavigationSelectsThePinOnItsSheet()
    {
        using var window = new MainWindow();
        var (_, _, other, otherPin, otherTask) = Zones(window);

        window.Run(() => window.Key(Keys.Control | Keys.Shift | Keys.F), dialog =>
        {
            var filter = Assert.IsType<DataFilterForm>(dialog);
            var grid = UiTestHelper.All(filter).OfType<DataGridView>().First(g => g.Columns.Contains("Title"));
            // The second choice in the combo leaves only the other sheet's past task.
            UiTestHelper.All(filter).OfType<ComboBox>().Single().SelectedIndex = 1;
            Assert.Equal(new[] { "Trát tường" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Title"].Value));
            // Setting Value doesn't raise end-edit, so OnCellEndEdit is called for the Progress
            // cell to make the form apply it; the task then reads 50 with the status "50%".
            grid.Rows[0].Cells["Progress"].Value = "50";
            typeof(DataGridView).GetMethod("OnCellEndEdit", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["Progress"].Index, 0) });
            // Double-clicking the row navigates to the task's zone; the form is closed here only
            // if it is still open.
            typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
            if (filter.Visible) filter.Close();
        });

        Assert.Same(other, window.Project.ActiveSheet);
        Assert.Same(otherPin, window.Canvas.SelectedPin);
        Assert.Same(otherPin, UiTestHelper.All(window.PinList).OfType<DataGridView>().Single().CurrentRow.Tag);
        Assert.Equal(otherPin.Id, window.Canvas.ActivePinId);
        Assert.Equal(otherTask.Id, window.Canvas.PendingCalloutTaskId);
        Assert.Equal(50, otherTask.Progress);
        Assert.Equal("50%", otherTask.Status);
    }

    [Fact]
    public void DocumentsRegisterSavesIntoTheWindowsProject()
    {
        using var window = new MainWindow();
        // Cleared first so the final IsDirty check proves that the save set it.
        window.Project.IsDirty = false;

        window.Run(() => window.Menu("Công cụ", "Sổ đăng ký hồ sơ...").PerformClick(), dialog =>
        {
            var register = Assert.IsType<DocsRegisterForm>(dialog);
            var grid = UiTestHelper.All(register).OfType<DataGridView>().Single();
            UiTestHelper.ClickTool(register, "+ Thêm dòng");
            // EndEdit commits the newly added row before its work-type cell is written.
            grid.EndEdit();
            grid.Rows[grid.Rows.Count - 1].Cells[Strings.Prop_WorkType].Value = "Trát tường";
            UiTestHelper.WhileModal(() => { UiTestHelper.Click(register, "Lưu"); return 0; }, box => UiTestHelper.Click(box, "OK"));
            if (register.Visible) register.Close();
        });

        Assert.Contains(window.Project.Project.DocsRegister, d => d.WorkType == "Trát tường");
        Assert.True(window.Project.IsDirty);
        // The title ends with the unsaved marker once the project is dirty.
        Assert.EndsWith("● chưa lưu", window.Form.Text);
    }

    [Fact]
    public void ProjectInfoRenamesTheProjectAndTheTitleFollows()
    {
        using var window = new MainWindow();

        window.Run(() => window.Menu("Tệp", "Thông tin dự án...").PerformClick(), dialog =>
        {
            // The first text box holds the project name; saving applies it to the project and to
            // the window title.
            UiTestHelper.All(dialog).OfType<TextBox>().First().Text = "Trường tiểu học Hòa An";
            UiTestHelper.Click(dialog, "Lưu");
        });

        Assert.Equal("Trường tiểu học Hòa An", window.Project.Project.Name);
        Assert.True(window.Project.IsDirty);
        Assert.Contains("Trường tiểu học Hòa An", window.Form.Text);
    }

    [Fact]
    public void ZoneTemplateManagerMakesAZoneWithTheTemplatesTasks()
    {
        using var window = new MainWindow();
        ZoneTemplate? applied = null;

        window.Run(() => window.Menu("Công cụ", "Quản lý mẫu khu vực...").PerformClick(), dialog =>
        {
            var manager = Assert.IsType<ZoneTemplateManagerForm>(dialog);
            // The button whose text starts with ✓ applies the chosen template; the window then
            // asks for a zone name and shows a box, and the answers after this one handle both in
            // turn.
            UiTestHelper.All(manager).OfType<Button>().First(b => b.Text.StartsWith("✓")).PerformClick();
            applied = manager.SelectedTemplateForApply;
        }, input => Type(input, "Khu mẫu"), Ok);

        Assert.NotNull(applied);
        var zone = window.Sheet.Pins.Single(p => p.Name == "Khu mẫu");
        // The new zone gets the template's task titles in the same order, and it is selected.
        Assert.Equal(applied!.Tasks.Select(t => t.Title), zone.Tasks.Select(t => t.Title));
        Assert.Same(zone, window.Canvas.SelectedPin);
        Assert.True(window.Project.IsDirty);
    }

    [Fact]
    public void ChecklistTemplateFromThePinListAddsItsItemsAsZones()
    {
        using var window = new MainWindow();
        var template = InspectionChecklistCatalog.GetByCategory(aua.ben.dC()).First();

        // Each checklist item becomes a zone named after it, in item order; the first zone is
        // selected and the addition can be undone.
        window.Run(() => Raise(window.PinList, "AddChecklistTemplateRequested", template), Ok);

        Assert.Equal(template.Items.Select(i => i.Title), window.Sheet.Pins.Select(p => p.Name));
        Assert.Same(window.Sheet.Pins[0], window.Canvas.SelectedPin);
        Assert.True(window.Project.UndoRedo.CanUndo);
    }

    [Fact]
    public void NotePlanEditorOpensOnTheCalloutAndKeepsTheNote()
    {
        using var window = new MainWindow();
        var pin = window.Project.AddPin(window.Sheet, 0.4f, 0.4f, "Khu A", "#FF0000", null, true);

        window.Run(() => Raise(window.Canvas, "CalloutDoubleClicked", pin), dialog =>
        {
            var editor = Assert.IsType<NotePlanEditorForm>(dialog);
            // The note goes in the editable multi-line box; read-only boxes are passed over.
            UiTestHelper.All(editor).OfType<TextBox>().First(t => !t.ReadOnly && t.Multiline).Text = "Kiểm tra cốt thép";
            UiTestHelper.Click(editor, "Lưu");
        });

        Assert.Contains("Kiểm tra cốt thép", pin.NoteContent);
        Assert.True(window.Project.IsDirty);
        Assert.True(window.Project.UndoRedo.CanUndo);
    }

    // ── plan photos ──

    // The window with two plan photos on its sheet, the first one shown.
    private static MainWindow WithTwoPhotos(TestFiles files)
    {
        var window = new MainWindow();
        // Dropping two image files adds two plan photos to the sheet; Pump lets the work queued by
        // the drop run before the photos are read.
        Raise(window.Canvas, "ImageFilesDropped", (object)new[] { files.PlanImage("mot.png"), files.PlanImage("hai.png") });
        Pump();
        // The private LoadPlanPhoto shows the first photo, so every caller starts on photo one;
        // the caller disposes the window.
        window.Form.GetType().GetMethod("LoadPlanPhoto", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(window.Form, new object[] { window.Sheet.Photos[0], false });
        return window;
    }

    private static ToolStripItem StatusItem(MainWindow window, string field) => window.Get<ToolStripItem>(field);

    [Fact]
    public void AddsAPlanPhotoFromTheToolbarAndFromAnImageDroppedOnTheCanvas()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        string image = files.PlanImage("mat-bang.png");

        // The file dialog is answered with the image; the photo is named after the file without
        // its extension, copied into the project's data folder and shown.
        window.Run(() => window.Menu("Bản vẽ", "Thêm ảnh bản vẽ độc lập...").PerformClick(), dialog => ChooseFile(dialog, image));
        var added = window.Sheet.Photos.Single();
        Assert.Equal("mat-bang", added.Name);
        Assert.True(File.Exists(window.Project.ResolveDataPath(added.ImagePath)));
        Assert.Same(added, window.Photo);

        // An image dropped on the canvas becomes the second photo and is shown at once, with the
        // canvas switched to its plan id.
        using (var dropped = new Bitmap(300, 200)) Raise(window.Canvas, "ImageDropped", dropped);
        Pump();
        Assert.Equal(2, window.Sheet.Photos.Count);
        Assert.Same(window.Sheet.Photos[1], window.Photo);
        Assert.Equal(window.Sheet.Photos[1].Id, window.Canvas.CurrentPlanId);
        Assert.True(window.Project.IsDirty);
    }

    [Fact]
    public void ImportsTheJpegEmbeddedInAFileAsAPlanPhoto()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        string carrier = files.Path("ho-so.bin");
        using (var jpeg = new MemoryStream())
        {
            using (var image = new Bitmap(200, 120)) image.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
            // The JPEG is wrapped in 4 leading and 2 trailing bytes, so the import has to find it
            // inside the file; the saved photo keeps its 200 x 120 size.
            File.WriteAllBytes(carrier, new byte[] { 1, 2, 3, 4 }.Concat(jpeg.ToArray()).Concat(new byte[] { 9, 9 }).ToArray());
        }

        window.Run(() => window.Menu("Tệp", "Nhập ảnh JPEG nhúng trong tệp...").PerformClick(), dialog => ChooseFile(dialog, carrier), Ok);

        var photo = window.Sheet.Photos.Single();
        Assert.Equal("ho-so", photo.Name);
        using var saved = Image.FromFile(window.Project.ResolveDataPath(photo.ImagePath));
        Assert.Equal(new Size(200, 120), saved.Size);
        Assert.Same(photo, window.Photo);
    }

    // Mono's X11 clipboard hands no image (nor file list) back to the program (GetDataObject has no formats), so
    // here Ctrl+Shift+V can only reach the paste job's answer to a clipboard without an image.
    [Fact]
    public void PasteWithoutAnImageOnTheClipboardSaysSoAndAddsNothing()
    {
        using var window = new MainWindow();
        // Only text is put on the clipboard, so the job finds no image, answers with a message box
        // and adds no photo.
        Clipboard.SetText("không phải ảnh");
        string? said = null;

        window.Run(() => window.Key(Keys.Control | Keys.Shift | Keys.V), box =>
        {
            said = string.Join(" ", UiTestHelper.All(box).Select(c => c.Text));
            Ok(box);
        });

        Assert.Contains("Bộ nhớ tạm không có dữ liệu ảnh hợp lệ.", said);
        Assert.Empty(window.Sheet.Photos);
        Assert.Null(window.Photo);
    }

    [Fact]
    public void ReplacesTheSheetPhotoFromThePinList()
    {
        using var files = new TestFiles();
        using var window = WithTwoPhotos(files);
        string image = files.PlanImage("moi.png");

        // Replacing the sheet image swaps the file of the first photo, so the sheet and that photo
        // share the new path.
        window.Run(() => Raise(window.PinList, "SheetImageReplaceRequested", window.Sheet, ""), dialog => ChooseFile(dialog, image), Ok);

        Assert.Contains("moi", window.Sheet.ImagePath);
        Assert.Equal(window.Sheet.ImagePath, window.Sheet.Photos[0].ImagePath);
        Assert.True(File.Exists(window.Project.ResolveDataPath(window.Sheet.ImagePath)));
        Assert.True(window.Project.IsDirty);

        using var bare = new MainWindow();   // a sheet with no plan photo yet gets one, shown on the canvas to place zones on
        bare.Run(() => Raise(bare.PinList, "SheetImageReplaceRequested", bare.Sheet, ""), dialog => ChooseFile(dialog, image), Ok);
        Assert.Same(bare.Sheet.Photos.Single(p => p.ImagePath == bare.Sheet.ImagePath), bare.Photo);
        // The new photo also becomes the canvas's plan.
        Assert.Equal(bare.Photo!.Id, bare.Canvas.CurrentPlanId);
    }

    [Fact]
    public void ScreenshotOfADraggedRegionBecomesAPlanPhoto()
    {
        using var window = new MainWindow();

        window.Run(() => StatusItem(window, "_screenshotBtn").PerformClick(), overlay =>
        {
            // The overlay's protected mouse handlers are called directly; a drag from (100, 100)
            // to (300, 250) selects a 200 x 150 region, which is the size of the saved photo.
            void Mouse(string handler, int x, int y) =>
                typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)!
                    .Invoke(overlay, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
            Mouse("OnMouseDown", 100, 100);
            Mouse("OnMouseMove", 300, 250);
            Mouse("OnMouseUp", 300, 250);
        }, Ok);

        var photo = window.Sheet.Photos.Single();
        using var saved = Image.FromFile(window.Project.ResolveDataPath(photo.ImagePath));
        Assert.Equal(new Size(200, 150), saved.Size);
        Assert.Same(photo, window.Photo);
    }

    [Fact]
    public void ManagerFromTheStatusBarShowsThePhotoChosenThere()
    {
        using var files = new TestFiles();
        using var window = WithTwoPhotos(files);

        window.Run(() => StatusItem(window, "_statusActionBtn").PerformClick(), dialog =>
        {
            var pane = UiTestHelper.All(dialog).OfType<PhotoManagementPane>().Single();
            // Choosing the second photo in the pane and finishing with the done button shows that
            // photo on the canvas.
            Raise(pane, "PhotoSelected", pane.Items.Single(i => i.DisplayName == "hai"));
            UiTestHelper.Click(dialog, "Xong");
        });

        Assert.Equal("hai", window.Photo!.Name);
        Assert.Equal(window.Photo.Id, window.Canvas.CurrentPlanId);
    }

    [Fact]
    public void SwitchesPlanPhotosWithPreviousNextAndTheSwitcher()
    {
        using var files = new TestFiles();
        using var window = WithTwoPhotos(files);
        var (first, second) = (window.Sheet.Photos[0], window.Sheet.Photos[1]);

        // Next and previous move through the sheet's photos in list order.
        window.Menu("Bản vẽ", "Ảnh bản vẽ sau").PerformClick();
        Assert.Same(second, window.Photo);
        window.Menu("Bản vẽ", "Ảnh bản vẽ trước").PerformClick();
        Assert.Same(first, window.Photo);

        var switcher = window.Get<ToolStripDropDownButton>("toolDropDown2");
        Assert.True(switcher.Visible);
        // The drop-down is opened before an item is clicked, as a user would do; items are
        // numbered from 1, so photo two's item starts with "2. hai".
        switcher.ShowDropDown();
        switcher.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith("2. hai")).PerformClick();
        switcher.HideDropDown();
        Assert.Same(second, window.Photo);
        Assert.Equal(second.Id, window.Canvas.CurrentPlanId);
        // The switcher's text names the shown photo by its number.
        Assert.StartsWith(LocalizationService.PlanLabel + "2", switcher.Text);
    }

    [Fact]
    public void OptimizesThePlanImagesOfTheProject()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        string folder = Path.Combine(window.Project.EnsureDataFolder(), "photos");
        Directory.CreateDirectory(folder);
        string png = Path.Combine(folder, "lon.png");
        // A large 3000 x 2000 PNG in the data folder's photos folder is the sheet's plan photo.
        File.Copy(files.PlanImage("lon.png", 3000, 2000), png);
        window.Sheet.ImagePath = window.Project.MakeRelativePath(png);   // the sheet holds its plan photo's path, as a loaded project does
        window.Sheet.Photos.Add(new PlanPhoto { ImagePath = window.Sheet.ImagePath, Name = "lon", IsAvatar = true });
        // A zone photo of the data folder, shared with the zone's duplicate, and a task photo kept outside it.
        string zonePng = Path.Combine(folder, "khu.png"), outside = files.PlanImage("ngoai.png", 300, 200);
        File.Copy(files.PlanImage("khu.png", 300, 200), zonePng);
        var zone = window.Project.AddPin(window.Sheet, 0.5f, 0.5f, "Khu A");
        zone.Photos.Add(new ZonePhoto { ImagePath = window.Project.MakeRelativePath(zonePng), IsAvatar = true });
        zone.Tasks.Add(new TaskItem { Title = "Cột", ImagePaths = { outside } });
        // The duplicate shares the zone's photo path, so that one file has to stay valid for both
        // zones after optimizing.
        var copy = window.Project.DuplicatePin(window.Sheet, zone.Id)!;

        // Yes confirms the optimization and Ok closes its closing box.
        window.Run(() => window.Menu("Dữ liệu", "Tối ưu dung lượng ảnh...").PerformClick(), box => ClickButton(box, DialogResult.Yes), Ok);

        // The task photo outside the data folder stays where it is, and every path still resolves
        // to a file that exists.
        Assert.True(File.Exists(outside));
        Assert.Equal(zone.Photos[0].ImagePath, copy.Photos[0].ImagePath);
        Assert.All(new[] { copy.Photos[0].ImagePath, zone.Tasks[0].ImagePaths[0], copy.Tasks[0].ImagePaths[0] },
            path => Assert.True(File.Exists(window.Project.ResolveDataPath(path))));

        var photo = window.Sheet.Photos.Single();
        // The plan photo is rewritten as a JPEG, and the sheet's path follows it.
        Assert.EndsWith(".jpg", photo.ImagePath);
        Assert.True(File.Exists(window.Project.ResolveDataPath(photo.ImagePath)));
        Assert.Equal(photo.ImagePath, window.Sheet.ImagePath);
        Assert.True(window.Project.IsDirty);
    }

    [Fact]
    public void BatchConversionFromTheToolsMenuEncryptsThePlainProjectsOfAFolder()
    {
        using var files = new TestFiles();
        Directory.CreateDirectory(files.Path("cu"));
        // Three projects: a plain JSON file, a plain ZIP in a subfolder, and an already encrypted
        // ZIP that must stay byte for byte the same.
        string json = files.Path("json.pnp"), zip = files.Path("cu/zip.pnp"), done = files.Path("done.pnp");
        File.WriteAllText(json, "{\"Name\":\"Dự án JSON\",\"Sheets\":[{\"Name\":\"T1\"}]}");
        File.WriteAllBytes(zip, ProjectFileTests.ZipOf("project.json", "{\"Name\":\"Dự án ZIP\",\"Sheets\":[{\"Name\":\"T1\"}]}"));
        byte[] encrypted = FileEncryptionService.EncryptZipBytes(ProjectFileTests.ZipOf("project.json", "{\"Name\":\"Đã mã hóa\"}"));
        File.WriteAllBytes(done, encrypted);
        using var window = new MainWindow();

        // Pumps messages until the condition holds or 30 seconds pass, so the scan can finish
        // while the test waits.
        static void WaitFor(Func<bool> condition) { var end = DateTime.Now.AddSeconds(30); while (!condition() && DateTime.Now < end) Pump(); }
        UiTestHelper.OnUiContext(() => window.Run(() => window.Menu("Công cụ", "Chuyển đổi hàng loạt...").PerformClick(), dialog =>
        {
            var buttons = UiTestHelper.All(dialog).OfType<Button>().ToList();
            Button scan = buttons.Single(b => b.Text == "Quét"), convert = buttons.Single(b => b.Text == "Chuyển đổi tất cả");
            UiTestHelper.All(dialog).OfType<TextBox>().Single().Text = files.Folder;
            scan.PerformClick();
            WaitFor(() => convert.Enabled);
            // The subfolder's file is listed too, so the scan includes subfolders.
            Assert.Equal(3, UiTestHelper.All(dialog).OfType<ListView>().Single().Items.Count);
            dialog.BeginInvoke(new Action(convert.PerformClick)); // clicked after this answer returns: the conversion may end at once in its message box
        }, box => { Ok(box); Application.OpenForms.OfType<BatchMigrationForm>().Single().Close(); }));

        using var service = new ProjectService();
        // An encrypted file yields its project name, while one left plain yields its own path, so
        // a failure shows which file it was.
        Assert.Equal(new[] { "Dự án JSON", "Dự án ZIP" }, new[] { json, zip }.Select(f => FileEncryptionService.IsEncryptedPnp(f) ? service.OpenProject(f)!.Name : f));
        // The plain JSON's original text is kept beside it as a .bak copy; the already encrypted
        // file gets no backup.
        Assert.StartsWith("{", File.ReadAllText(json + ".bak"));
        Assert.Equal(encrypted, File.ReadAllBytes(done));
        Assert.False(File.Exists(done + ".bak"));
    }
}
