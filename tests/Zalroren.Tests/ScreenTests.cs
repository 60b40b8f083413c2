/*
 * Drives several modal dialogs through their controls with UiTestHelper.WhileModal: the callback
 * acts on the open form and the dialog's result or output is checked afterwards. The dialogs are
 * column visibility, documents register, task filter, command palette, task search, project info
 * and quick access. Each test builds its own project or item list, and the filter and search tests
 * capture the sheet, pin and task that the navigation callback hands back. The quick access test
 * saves and restores the real settings file around the run.
 */
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class ScreenTests
{
    [Fact]
    public void ColumnDialogReturnsTheGridColumnsLeftUnchecked()
    {
        var pin = new Pin();
        using var dialog = new ColumnVisibilityDialog(pin);
        var result = UiTestHelper.WhileModal(dialog.ShowDialog, form =>
        {
            // Each group box holds its whole list of columns, and laying it out again changes nothing.
            var groups = UiTestHelper.All(form).OfType<GroupBox>().ToList();
            // Heights are recorded before and after re-running layout on each group and its parent
            // to show that layout is stable.
            var heights = groups.Select(g => g.Height).ToList();
            foreach (var group in groups) { group.PerformLayout(); group.Parent!.PerformLayout(); }
            Assert.Equal(heights, groups.Select(g => g.Height));
            // Each group's first child must end inside the group and be at least as tall as its
            // preferred size, so no column entry is clipped.
            Assert.All(groups.Select(g => g.Controls[0]), list => Assert.True(list.Bottom < list.Parent!.Height && list.Height >= list.PreferredSize.Height));
            var boxes = UiTestHelper.All(form).OfType<CheckBox>().ToList();
            // Checkboxes are matched by the column code at the end of their text, not by their
            // translated label. Unchecked means hidden.
            boxes.Single(b => b.Text.EndsWith("(Mã: " + LocalizationService.ColumnTitle + ")")).Checked = false;
            boxes.Single(b => b.Text.EndsWith("(Mã: " + LocalizationService.ColumnSupervisor + ")")).Checked = true;
            UiTestHelper.Click(form, "Áp dụng thay đổi");
        });

        Assert.Equal(DialogResult.OK, result);
        Assert.Contains(LocalizationService.ColumnTitle, dialog.ResultHiddenColumns);
        Assert.DoesNotContain(LocalizationService.ColumnSupervisor, dialog.ResultHiddenColumns);
        // PlannedQty is hidden and WorkType is shown without being touched, so columns the user
        // leaves alone keep their starting visibility in the result.
        Assert.Contains(LocalizationService.ColumnPlannedQty, dialog.ResultHiddenColumns);
        Assert.DoesNotContain(LocalizationService.ColumnWorkType, dialog.ResultHiddenColumns);
    }

    [Fact]
    public void DocumentsRegisterAddsEditsAndRemovesRows()
    {
        using var service = new ProjectService();
        service.NewProject();
        using var register = new DocsRegisterForm(service);
        UiTestHelper.WhileModal(register.ShowDialog, form =>
        {
            var grid = UiTestHelper.All(form).OfType<DataGridView>().Single();
            // A new project's register starts with 8 rows.
            Assert.Equal(8, grid.Rows.Count);
            UiTestHelper.ClickTool(form, "+ Thêm dòng");
            // EndEdit commits the new row before its cells are set.
            grid.EndEdit();
            var added = grid.Rows[grid.Rows.Count - 1];
            added.Cells[Strings.Prop_WorkType].Value = "Trát tường";
            added.Cells[Strings.Prop_Material].Value = "Vữa M75";
            grid.CurrentCell = grid.Rows[0].Cells[0];
            // Row 0 is removed after one row was added, so the count stays at 8. The removed row
            // is the one whose WorkType is W_Hub_Shield_Title.
            UiTestHelper.ClickTool(form, "− Xóa dòng");
            // Saving shows a message box, which is dismissed with OK.
            UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, "Lưu"); return 0; }, box => UiTestHelper.Click(box, "OK"));
        });

        var saved = service.Project.DocsRegister;
        Assert.Equal(8, saved.Count);
        Assert.Contains(saved, d => d.WorkType == "Trát tường" && d.Material == "Vữa M75");
        Assert.DoesNotContain(saved, d => d.WorkType == Strings.W_Hub_Shield_Title);
        Assert.True(service.IsDirty);
    }

    [Fact]
    public void DataFilterFindsOverdueAndUpcomingTasksAndNavigatesToOne()
    {
        using var service = new ProjectService();
        service.NewProject();
        var sheet = service.AddSheet("Tầng 5");
        var pin = service.AddPin(sheet, 0.3f, 0.3f, "Khu E");
        var late = new TaskItem { Title = "Chống thấm", EndDate = DateTime.Today.AddDays(-2), Progress = 50 };
        var soon = new TaskItem { Title = "Lát gạch", StartDate = DateTime.Today.AddDays(3) };
        // late is past its end date and at 50 percent, so it is overdue. done is also past its end
        // date but at 100 percent, so it is excluded. soon starts in three days.
        var done = new TaskItem { Title = "Đổ sàn", EndDate = DateTime.Today.AddDays(-9), Progress = 100 };
        pin.Tasks.AddRange(new[] { late, soon, done });

        (FloorPlanSheet, Pin, TaskItem)? navigated = null;
        using var filter = new DataFilterForm(service);
        filter.TaskNavigateRequested += (s, p, t) => navigated = (s, p, t);
        UiTestHelper.WhileModal(filter.ShowDialog, form =>
        {
            var combo = UiTestHelper.All(form).OfType<ComboBox>().Single();
            var grid = UiTestHelper.All(form).OfType<DataGridView>().First(g => g.Columns.Contains("Title"));
            // Index 1 lists overdue tasks and index 2 lists upcoming ones, each giving exactly one
            // title.
            combo.SelectedIndex = 1;
            Assert.Equal(new[] { "Chống thấm" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Title"].Value));
            combo.SelectedIndex = 2;
            Assert.Equal(new[] { "Lát gạch" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Title"].Value));
            var summaries = UiTestHelper.All(form).OfType<DataGridView>().Where(g => g != grid).ToList();
            Assert.Equal(new[] { "Công tác", "Số việc", "Tiến độ TB %", "Lỗi", "Quá hạn" }, summaries[0].Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
            Assert.Equal(new[] { "Phụ trách", "Số việc", "Hoàn thành", "Đang thực hiện", "Quá hạn", "Lỗi" }, summaries[1].Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
            // The last row of the assignee summary is a total that counts all three tasks.
            Assert.Equal(3, summaries[1].Rows[summaries[1].Rows.Count - 1].Cells["TotalCount"].Value);
            combo.SelectedIndex = 0;
            // Index 0 shows every task. Sorting by Progress puts soon first (it has no progress
            // set, below 50 and 100), so double-clicking row 0 sends soon to navigation.
            grid.Sort(grid.Columns["Progress"], System.ComponentModel.ListSortDirection.Ascending);
            typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
        });

        Assert.Equal((sheet, pin, soon), navigated);
        // Filtering and navigating leave DataModified false.
        Assert.False(filter.DataModified);
    }

    [Fact]
    public void CommandPaletteFiltersItsItemsAndRunsTheChosenOne()
    {
        string? ran = null;
        var commands = new List<CommandItem>
        {
            new() { TitleVi = "Lưu dự án", TitleEn = "Save project", Shortcut = "Ctrl+S", Action = () => ran = "save" },
            new() { TitleVi = "Xuất PDF", TitleEn = "Export PDF", CategoryVi = "📄 Báo cáo", Action = () => ran = "pdf" },
            new() { TitleVi = "Hoàn tác", TitleEn = "Undo", Shortcut = "Ctrl+Z", Action = () => ran = "undo" }
        };
        using var palette = new CommandPaletteForm(commands);
        UiTestHelper.WhileModal(palette.ShowDialog, form =>
        {
            var list = UiTestHelper.All(form).OfType<ListBox>().Single();
            Assert.Equal(3, list.Items.Count);
            // Filtering matches the Vietnamese category and, below, the shortcut without regard to
            // case.
            UiTestHelper.All(form).OfType<TextBox>().Single().Text = "báo cáo";
            Assert.Equal(new[] { commands[1] }, list.Items.Cast<CommandItem>());
            UiTestHelper.All(form).OfType<TextBox>().Single().Text = "ctrl+z";
            Assert.Equal(new[] { commands[2] }, list.Items.Cast<CommandItem>());
            // Enter on the form runs the one remaining item, so ran becomes undo.
            form.GetType().GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                .Invoke(form, new object[] { new KeyEventArgs(Keys.Enter) });
        });
        Assert.Equal("undo", ran);
    }

    [Fact]
    public void TaskSearchFindsATaskByTextAndHandsBackWhereItIs()
    {
        var project = new ZalrorenProject();
        var sheet = new FloorPlanSheet { Name = "Mái" };
        var pin = new Pin { Name = "Khu F" };
        var task = new TaskItem { Title = "Lợp ngói", Assignee = "Cường" };
        pin.Tasks.AddRange(new[] { new TaskItem { Title = "Đổ bê tông mái" }, task });
        sheet.Pins.Add(pin);
        project.Sheets.Add(sheet);

        (FloorPlanSheet, Pin, TaskItem)? found = null;
        using var palette = new TaskSearchPaletteForm(project, (s, p, t) => found = (s, p, t));
        UiTestHelper.WhileModal(palette.ShowDialog, form =>
        {
            // The lowercase query still matches the assignee Cường, and only that task is listed.
            UiTestHelper.All(form).OfType<TextBox>().Single().Text = "cường";
            var list = UiTestHelper.All(form).OfType<ListBox>().Single();
            Assert.Single(list.Items);
            form.GetType().GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                .Invoke(form, new object[] { new KeyEventArgs(Keys.Enter) });
        });
        Assert.Equal((sheet, pin, task), found);
    }

    [Fact]
    public void ProjectInfoDialogSavesTheProjectFields()
    {
        using var service = new ProjectService();
        service.NewProject("Cũ");
        using var owner = new Form();
        // ProjectInfoDialog.Show returns true once the fields are saved. boxes[0] holds the
        // project name and boxes[2] the contractor.
        bool changed = UiTestHelper.WhileModal(() => ProjectInfoDialog.Show(owner, service), form =>
        {
            var boxes = UiTestHelper.All(form).OfType<TextBox>().ToList();
            boxes[0].Text = "Trường tiểu học Hòa An";
            boxes[2].Text = "Công ty Xây dựng Số 5";
            UiTestHelper.Click(form, "Lưu");
        });
        Assert.True(changed);
        Assert.Equal(("Trường tiểu học Hòa An", "Công ty Xây dựng Số 5"), (service.Project.Name, service.Project.Contractor));
        // The edit records an undo step.
        Assert.True(service.UndoRedo.CanUndo);
    }

    [Fact]
    public void QuickAccessDialogSavesTheCommandsInTheOrderTicked()
    {
        using var fonts = new FontResets();
        string path = Path.Combine(AppSettings.AppDataFolder, "settings.json");
        string? before = File.Exists(path) ? File.ReadAllText(path) : null;
        try
        {
            // An empty command string makes the dialog start from its default ticks.
            AppSettings.QuickAccessCommands = "";
            var keys = QuickAccessCustomizeDialog.Commands.Select(c => c.Key).ToArray();
            using var dialog = new QuickAccessCustomizeDialog();
            // fonts.After runs the interaction after a 1500 ms wait. The final assert checks that
            // no key in fonts.Resets was counted more than once.
            var result = UiTestHelper.WhileModal(dialog.ShowDialog, form => fonts.After(1500, () =>
            {
                var list = UiTestHelper.All(form).OfType<CheckedListBox>().Single();
                list.SetItemChecked(1, false);
                list.SetItemChecked(3, true);
                UiTestHelper.Click(form, "Lưu");
            }));

            Assert.Equal(DialogResult.OK, result);
            // Unticking item 1 drops keys[1], and ticking item 3 appends keys[3] after the
            // commands already ticked rather than at its list position.
            Assert.Equal(string.Join(",", keys[0], keys[2], keys[4], keys[6], keys[3]), AppSettings.QuickAccessCommands);
            Assert.DoesNotContain(fonts.Resets.Values, n => n > 1);
        }
        finally
        {
            if (before == null) File.Delete(path); else File.WriteAllText(path, before);
            AppSettings.Load();
        }
    }
}
