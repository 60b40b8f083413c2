/*
 * Collects every task of every pin on every sheet of the project and filters it by the drop-down
 * and the search box into the task grid. The two summary grids are filled from the whole
 * unfiltered set. Each change of the drop-down or the text rebuilds all three grids from the
 * project. Only the Progress column is editable: a finished edit writes the clamped value into the
 * task after recording an undo snapshot, and flags the form as modified. A double-click elsewhere
 * on a row raises TaskNavigateRequested with that row's sheet, pin and task, then closes the form.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms
{
    /// <summary>
    /// Finds tasks across all sheets (overdue, due within a week, defects, or by text), shows the work-type and
    /// assignee summaries, lets the progress be edited and navigates to a task on its plan.
    /// </summary>
    public class DataFilterForm : Form
    {
        private readonly ProjectService _svc;
        private readonly ComboBox _cmbFilter;
        private readonly TextBox _txtSearch;
        private readonly DataGridView _grid;
        private readonly DataGridView _workTypeGrid;
        private readonly DataGridView _assigneeGrid;
        /// <summary>
        /// Tasks currently passing the filter, in grid order; replaced on every ApplyFilter.
        /// </summary>
        private List<TaskFilterItem> _shown = new();

        public event Action<FloorPlanSheet, Pin, TaskItem>? TaskNavigateRequested;

        /// <summary>
        /// Set only when CommitProgress actually changes a task and never cleared, so after the
        /// form closes it tells the caller whether any progress was edited.
        /// </summary>
        public bool DataModified { get; private set; }

        private static bool En => LocalizationService.IsEnglish;

        public DataFilterForm(ProjectService svc)
        {
            _svc = svc;
            Text = En ? "Task Filter" : "Lọc công việc";
            Size = new Size(980, 620);
            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;
            Font = new Font(AppFonts.Primary, 9.5f);
            ShowInTaskbar = false;

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(8, 6, 8, 0) };
            _cmbFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            // The order of these items is the contract with the switch in ApplyFilter: index 1 is
            // overdue, 2 upcoming, 3 defects, and anything else means all tasks.
            _cmbFilter.Items.AddRange(En
                ? new object[] { "All tasks", "Overdue", "Upcoming (7 days)", "Defects" }
                : new object[] { "Tất cả công việc", "Quá hạn", "Sắp đến hạn (7 ngày)", "Lỗi / khiếm khuyết" });
            // Set before SelectedIndexChanged is wired at the end of the constructor, so this does
            // not run a filter before the grids exist.
            _cmbFilter.SelectedIndex = 0;
            _txtSearch = new TextBox { Width = 260 };
            top.Controls.Add(_cmbFilter);
            top.Controls.Add(_txtSearch);

            _grid = CreateGrid();
            // The grid itself must be writable for the Progress cell to accept edits; every other
            // column is locked per column below.
            _grid.ReadOnly = false;
            foreach (var (name, header) in new[]
            {
                ("Sheet", En ? "Sheet" : "Bản vẽ"), ("Pin", En ? "Zone" : "Khu vực"), ("Title", En ? "Task" : "Công việc"),
                ("WorkType", En ? "Work type" : "Công tác"), ("Assignee", En ? "Assignee" : "Phụ trách"),
                ("Progress", En ? "Progress %" : "Tiến độ %"), ("Start", En ? "Start" : "Bắt đầu"), ("End", En ? "End" : "Kết thúc")
            })
            {
                // Column order must match the argument order of Rows.Add in ApplyFilter, since
                // rows are filled by position.
                _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = name, HeaderText = header, ReadOnly = name != "Progress" });
            }
            // Header clicks have row index -1 and are ignored; a double-click on Progress is left
            // to start editing instead of navigating.
            _grid.CellDoubleClick += (_, e) => { if (e.RowIndex >= 0 && e.ColumnIndex != _grid.Columns["Progress"].Index) Navigate(e.RowIndex); };
            // Fires after any cell edit ends; CommitProgress checks the row itself and reads only
            // the Progress cell.
            _grid.CellEndEdit += (_, e) => CommitProgress(e.RowIndex);

            _workTypeGrid = CreateGrid();
            _assigneeGrid = CreateGrid();
            foreach (var (grid, name, header) in new[]
            {
                (_workTypeGrid, "WorkType", En ? "Work type" : "Công tác"), (_workTypeGrid, "TaskCount", En ? "Tasks" : "Số việc"),
                (_workTypeGrid, "AvgProgress", En ? "Avg. progress %" : "Tiến độ TB %"), (_workTypeGrid, "DefectCount", En ? "Defects" : "Lỗi"),
                (_workTypeGrid, "OverdueCount", En ? "Overdue" : "Quá hạn"),
                (_assigneeGrid, "Assignee", En ? "Assignee" : "Phụ trách"), (_assigneeGrid, "TotalCount", En ? "Tasks" : "Số việc"),
                (_assigneeGrid, "DoneCount", En ? "Done" : "Hoàn thành"), (_assigneeGrid, "DoingCount", En ? "In progress" : "Đang thực hiện"),
                (_assigneeGrid, "OverdueCount", En ? "Overdue" : "Quá hạn"), (_assigneeGrid, "DefectCount", En ? "Defects" : "Lỗi")
            })
            {
                // With auto-generation off, binding a list of summaries shows only the columns
                // declared here, matched to properties through DataPropertyName, so IsAll stays
                // hidden.
                grid.AutoGenerateColumns = false;
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = name, HeaderText = header });
            }
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(new TabPage(En ? "Tasks" : "Công việc") { Controls = { _grid } });
            tabs.TabPages.Add(new TabPage(En ? "By work type" : "Theo công tác") { Controls = { _workTypeGrid } });
            tabs.TabPages.Add(new TabPage(En ? "By assignee" : "Theo người phụ trách") { Controls = { _assigneeGrid } });
            // The Fill control is added before the Top bar so the bar claims its strip first when
            // docking is laid out, and the tabs fill what remains.
            Controls.Add(tabs);
            Controls.Add(top);

            _cmbFilter.SelectedIndexChanged += (_, _) => ApplyFilter();
            _txtSearch.TextChanged += (_, _) => ApplyFilter();
            ApplyFilter();
        }

        private static DataGridView CreateGrid() => new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            BackgroundColor = ThemeManager.Background
        };

        /// <summary>
        /// Flattens sheets, then pins, then tasks, keeping that order; a pin whose task list is
        /// null contributes nothing. Each call builds new wrapper items.
        /// </summary>
        private List<TaskFilterItem> AllItems() =>
            _svc.Project.Sheets.SelectMany(s => s.Pins.SelectMany(p => (p.Tasks ?? new List<TaskItem>())
                .Select(t => new TaskFilterItem { Sheet = s, Pin = p, Task = t }))).ToList();

        private void ApplyFilter()
        {
            var all = AllItems();
            string text = _txtSearch.Text.Trim();
            // Drop-down first, then text: a task is kept when it passes the selected category and,
            // if the trimmed text is not empty, any of its six text fields contains it, ignoring
            // case under the current culture.
            _shown = all.Where(i => _cmbFilter.SelectedIndex switch
                {
                    1 => i.IsOverdue,
                    2 => i.IsUpcoming,
                    3 => i.IsDefect,
                    _ => true
                })
                .Where(i => text.Length == 0 || new[] { i.Title, i.PinName, i.SheetName, i.WorkType, i.Assignee, i.Notes }
                    .Any(v => v.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0))
                .ToList();

            _grid.Rows.Clear();
            foreach (var i in _shown)
            {
                int row = _grid.Rows.Add(i.SheetName, i.PinName, i.Title, i.WorkType, i.Assignee, i.Progress,
                    i.StartDate?.ToString("dd/MM/yyyy"), i.EndDate?.ToString("dd/MM/yyyy"));
                // The row carries its item so CommitProgress and Navigate find the task from the
                // row itself, not from its position in _shown.
                _grid.Rows[row].Tag = i;
                if (i.IsOverdue) _grid.Rows[row].DefaultCellStyle.ForeColor = ThemeManager.DangerText;
            }
            FillSummaries(all);
        }

        private void FillSummaries(List<TaskFilterItem> all)
        {
            // One row per distinct work type; Average is safe here because every group has at
            // least one task. Example: progress 20, 50 and 80 gives 50.
            var byWorkType = all.GroupBy(i => i.WorkType).Select(g => new WorkTypeGroupSummary
            {
                WorkType = g.Key, TaskCount = g.Count(), AvgProgress = (float)g.Average(i => i.Progress),
                DefectCount = g.Count(i => i.IsDefect), OverdueCount = g.Count(i => i.IsOverdue)
            }).ToList();
            // The extra total row guards the empty project, where Average over no items would
            // throw.
            byWorkType.Add(new WorkTypeGroupSummary
            {
                WorkType = En ? "All" : "Tất cả", TaskCount = all.Count, AvgProgress = all.Count == 0 ? 0 : (float)all.Average(i => i.Progress),
                DefectCount = all.Count(i => i.IsDefect), OverdueCount = all.Count(i => i.IsOverdue), IsAll = true
            });
            _workTypeGrid.DataSource = byWorkType;

            // Done means 100 or more and in progress means strictly between 0 and 100, so tasks at
            // 0 are in neither: progress 0, 40 and 100 gives 3 tasks, 1 done, 1 in progress.
            var byAssignee = all.GroupBy(i => i.Assignee).Select(g => new AssigneeGroupSummary
            {
                Assignee = g.Key, TotalCount = g.Count(), DoneCount = g.Count(i => i.Progress >= 100),
                DoingCount = g.Count(i => i.Progress > 0 && i.Progress < 100), OverdueCount = g.Count(i => i.IsOverdue),
                DefectCount = g.Count(i => i.IsDefect)
            }).ToList();
            byAssignee.Add(new AssigneeGroupSummary
            {
                Assignee = En ? "All" : "Tất cả", TotalCount = all.Count, DoneCount = all.Count(i => i.Progress >= 100),
                DoingCount = all.Count(i => i.Progress > 0 && i.Progress < 100), OverdueCount = all.Count(i => i.IsOverdue),
                DefectCount = all.Count(i => i.IsDefect), IsAll = true
            });
            _assigneeGrid.DataSource = byAssignee;
        }

        private void CommitProgress(int row)
        {
            // Leaves on an out-of-range row index or a row without a task item.
            if (row < 0 || row >= _grid.Rows.Count || (_grid.Rows[row].Tag as TaskFilterItem)?.Task is not TaskItem task) return;
            // Text that is not a whole number, such as 50.5 or an empty cell, is ignored.
            if (!int.TryParse(Convert.ToString(_grid.Rows[row].Cells["Progress"].Value), out int progress)) return;
            // Out-of-range input is clamped: 150 becomes 100 and -5 becomes 0.
            progress = Math.Clamp(progress, 0, 100);
            // An unchanged value records no snapshot and leaves the project unmarked.
            if (progress == task.Progress) return;
            // The snapshot is taken before the task changes so undo restores the old progress and
            // status together.
            _svc.RecordSnapshot();
            task.Progress = progress;
            // The status text is kept in step with the number, followed by the localized percent
            // word.
            task.Status = $"{progress}{Translations.PctWord}";
            _svc.MarkDirty();
            DataModified = true;
        }

        private void Navigate(int row)
        {
            if (_grid.Rows[row].Tag is not TaskFilterItem item) return;
            if (item.Task == null) return;
            // Listeners get the row's sheet, pin and task before the form closes.
            TaskNavigateRequested?.Invoke(item.Sheet, item.Pin, item.Task);
            Close();
        }
    }
}
