/*
 * Turns clicks and finished drawings on the zone photo into task pins and shapes, and wires up the
 * task grid that lists those tasks. A click or a finished drawing goes through the same order of
 * choices. First an existing shape is hit, then a shape is added to the selected task, then the
 * selected task is moved, and otherwise a new task is created. Each change is stored in the task's
 * per-photo markup, which is keyed by the current zone photo's Id. When that photo is the avatar,
 * the change is also mirrored onto the task's own fields. Every edit marks the project dirty,
 * records a snapshot, then refreshes the grid and picture box. The grid setup also attaches the
 * editing, key, drag-reorder and undo behaviour that the grid handlers rely on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public partial class ZoneTabControl : UserControl
    {
        /// <summary>
        /// Ends the current multi-point drawing and turns the collected points into one task shape.
        /// The drawing state is cleared whether or not a shape was added.
        /// </summary>
        public void FinishTaskPolygonDrawing(bool asPolygon = false)
        {
            // A single point cannot form a line, so with fewer than two points nothing is added
            // and the drawing is just discarded.
            if (_currentDrawingPoints.Count >= 2)
            {
                PinShapeType shape;
                // A closed polygon needs at least three points; a two-point request falls through
                // to a cloud or an open line instead.
                if (asPolygon && _currentDrawingPoints.Count >= 3)
                {
                    shape = PinShapeType.Polygon;
                }
                else if (_drawingShape == PinShapeType.Cloud)
                {
                    shape = PinShapeType.Cloud;
                }
                else
                {
                    shape = PinShapeType.Line; // 開いた経路
                }

                // The shape is stored with its bounding-box centre and size. For points (0.2,0.3),
                // (0.6,0.5) and (0.4,0.9), the centre is (0.4,0.6), the width is 0.4 and the
                // height is 0.6.
                float minX = _currentDrawingPoints.Min(p => p.X);
                float minY = _currentDrawingPoints.Min(p => p.Y);
                float maxX = _currentDrawingPoints.Max(p => p.X);
                float maxY = _currentDrawingPoints.Max(p => p.Y);
                float centerX = (minX + maxX) / 2.0f;
                float centerY = (minY + maxY) / 2.0f;

                // The points are copied into a new list, because _currentDrawingPoints is cleared
                // just below and the stored shape must keep its own points.
                AddTaskWithShape(shape, centerX, centerY, maxX - minX, maxY - minY, new List<PointF>(_currentDrawingPoints));
            }

            _currentDrawingPoints.Clear();
            // Drops the last mouse position as well, so the preview line to the cursor is not
            // drawn after the drawing has finished.
            _lastMouseMoveLocation = null; // 描画終了後にゴースト線をクリア
            _pictureBox.Invalidate();
        }

        /// <summary>
        /// Applies a drawn shape to a task, by adding an extra shape, replacing the selected task's
        /// main shape, or creating a new task, in that order of precedence.
        /// </summary>
        void AddTaskWithShape(PinShapeType shape, float centerX, float centerY, float width, float height, List<PointF>? points)
        {
            var selected = GetSelectedTask();
            // Markup is keyed per photo; with no zone photo the key is Guid.Empty. isPrimary is
            // true only when this photo is the pin's first photo.
            var key = _zonePhoto?.Id ?? Guid.Empty;
            var isPrimary = _pin.Photos.Count > 0 && _pin.Photos[0].Id == key;

            // In attach mode with a task selected, the shape is appended to that task's extra
            // shapes for this photo, and its main shape is left untouched.
            if (_chkAttachToZone.Checked && selected != null)
            {
                // 既存タスクへ: 図形を photo ごとに追加
                var pm = selected.EnsurePhotoMarkup(key, isPrimary);
                pm.ExtraMarkups.Add(new TaskMarkup
                {
                    ShapeType = shape,
                    PinX = centerX,
                    PinY = centerY,
                    RelWidth = width,
                    RelHeight = height,
                    RelPoints = points
                });
                // On the avatar photo, the task-level ExtraMarkups gets a separate copy of the
                // photo's list, so later edits to one list do not change the other.
                if (_zonePhoto != null && _zonePhoto.IsAvatar)
                    selected.ExtraMarkups = new List<TaskMarkup>(pm.ExtraMarkups);
                // Dirty-marking and the snapshot come after the mutation, so both see the edited
                // task.
                _project.MarkDirty();
                _project.RecordSnapshot();
                _pictureBox.Invalidate();
                return;
            }

            // Without attach mode, the drawn shape replaces the selected task's main shape on this
            // photo, including its points.
            if (selected != null)
            {
                var selectedPm = selected.EnsurePhotoMarkup(key, isPrimary);
                selectedPm.ShapeType = shape;
                selectedPm.PinX = centerX;
                selectedPm.PinY = centerY;
                selectedPm.RelWidth = width;
                selectedPm.RelHeight = height;
                selectedPm.RelPoints = points;
                if (_zonePhoto != null && _zonePhoto.IsAvatar)
                    selected.SyncLegacyMarkupFromPhoto(key);
                _project.MarkDirty();
                _project.RecordSnapshot();
                RefreshTaskMarkers();
                _pictureBox.Invalidate();
                SelectTaskInGrid(selected);
                return;
            }

            // Colour fallback: the selected task's colour, then the colour of the last task in the
            // pin, then the pin's own colour.
            string hex;
            if (selected != null && !string.IsNullOrEmpty(selected.HexColor))
            {
                hex = selected.HexColor;
            }
            else
            {
                hex = (_pin.Tasks.Count > 0 && !string.IsNullOrEmpty(_pin.Tasks[_pin.Tasks.Count - 1].HexColor))
                    ? _pin.Tasks[_pin.Tasks.Count - 1].HexColor
                    : _pin.HexColor;
            }

            // New tasks are numbered after the existing ones. With three tasks the title is "Task
            // 4" (or the Vietnamese word in non-English mode) and OrderIndex is 4.
            var task = new TaskItem
            {
                Title = $"{(LocalizationService.IsEnglish ? "Task" : "Công việc")} {_pin.Tasks.Count + 1}",
                OrderIndex = _pin.Tasks.Count + 1,
                HexColor = hex
            };
            // A new task always treats this photo as its first photo, whatever isPrimary says for
            // the pin.
            var newPm = task.EnsurePhotoMarkup(key, isFirstPhoto: true);
            newPm.ShapeType = shape;
            newPm.PinX = centerX;
            newPm.PinY = centerY;
            newPm.RelWidth = width;
            newPm.RelHeight = height;
            newPm.RelPoints = points;
            if (_zonePhoto != null && _zonePhoto.IsAvatar)
                task.SyncLegacyMarkupFromPhoto(key);

            _pin.Tasks.Add(task);
            _project.MarkDirty();
            _project.RecordSnapshot();

            // The row is added to the grid before renumbering and selection, so both can find it
            // by its Tag.
            AddTaskToGrid(task);
            RenumberTasks();
            UpdateShapeButtonLabel();

            SelectTaskInGrid(task);
            RefreshTaskMarkers();
            _pictureBox.Invalidate();
        }

        /// <summary>
        /// Builds and shows the right-click menu for a task's shape on the picture box at pt.
        /// extraMarkup is the clicked extra shape, or null when the task's main shape was clicked.
        /// </summary>
        void OpenShapeContextMenu(TaskItem task, TaskMarkup? extraMarkup, Point pt)
        {
            var menu = new ContextMenuStrip();
            menu.Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable());
            menu.BackColor = ThemeManager.Surface;
            menu.ForeColor = ThemeManager.Text;

            // The header number prefers OrderIndex. When OrderIndex is 0 or less, it uses the list
            // position plus one, so a task at index 2 shows as "#3".
            int idx = task.OrderIndex > 0 ? task.OrderIndex : _pin.Tasks.IndexOf(task) + 1;
            menu.Items.Add(new ToolStripLabel($"#{idx} {task.Title}") { Font = new Font(ZalrorenTheme.UIFontFamily, 8.5f, FontStyle.Bold) });
            menu.Items.Add(new ToolStripSeparator());

            menu.Items.Add((LocalizationService.IsEnglish ? "Edit shape..." : "Sửa hình..."), null, (s, x) => { EditTaskShape(task); });
            menu.Items.Add((LocalizationService.IsEnglish ? "Open notes..." : "Mở ghi chú..."), null, (s, x) => { OpenTaskMemoForWrite(task); });

            // key, isPrimary and pm are worked out once when the menu is built, and the delete
            // actions below capture them.
            var key = _zonePhoto?.Id ?? Guid.Empty;
            var isPrimary = _pin.Photos.Count > 0 && _pin.Photos[0].Id == key;
            var pm = task.GetPhotoMarkup(key, isPrimary);
            if (extraMarkup != null)
            {
                menu.Items.Add((LocalizationService.IsEnglish ? "Delete shape" : "Xóa hình"), null, (s, x) =>
                {
                    // Removes only the clicked extra shape; the main shape and other extras stay.
                    pm.ExtraMarkups.Remove(extraMarkup);
                    if (_zonePhoto != null && _zonePhoto.IsAvatar)
                        task.ExtraMarkups = new List<TaskMarkup>(pm.ExtraMarkups);
                    _project.MarkDirty();
                    _project.RecordSnapshot();
                    _pictureBox.Invalidate();
                });
            }
            else
            {
                menu.Items.Add((LocalizationService.IsEnglish ? "Delete shape" : "Xóa hình"), null, (s, x) =>
                {
                    // Deleting the main shape resets it to a point at -1,-1. Negative coordinates
                    // mean "no pin", which the mouse-down handler treats as an empty pin.
                    pm.ShapeType = PinShapeType.Point;
                    pm.PinX = -1; pm.PinY = -1;
                    pm.RelWidth = -1; pm.RelHeight = -1;
                    pm.RelPoints = null;
                    if (_zonePhoto != null && _zonePhoto.IsAvatar)
                        task.SyncLegacyMarkupFromPhoto(key);
                    _project.MarkDirty();
                    _project.RecordSnapshot();
                    _pictureBox.Invalidate();
                });
            }
            menu.Items.Add(new ToolStripSeparator());

            menu.Items.Add((LocalizationService.IsEnglish ? "Delete task" : "Xóa công việc"), null, (s, x) =>
            {
                DeleteTask(task);
            });

            // Theme colours are applied to all items after they are added, so the items created
            // above get them too.
            ThemeManager.ApplyMenuItems(menu.Items);
            menu.Show(_pictureBox, pt);
        }

        /// <summary>
        /// Handles a left click on the photo. It either finishes a drawing in progress or places,
        /// moves or hits a task pin at the click position.
        /// </summary>
        void OnPictureBoxMouseDown(object? sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Clicks are ignored while no photo is shown or a pin is being dragged.
            if (_currentPhoto == null || _isDraggingPin) return;

            // 図形描画中（線・多角形・雲）の場合、ダブルクリック等による誤クリック・多重登録を防止
            if (_drawingShape == PinShapeType.Line || _drawingShape == PinShapeType.Polygon || _drawingShape == PinShapeType.Cloud)
            {
                // クリックは折れ線の描画完了として扱う
                FinishTaskPolygonDrawing(false);
                return;
            }

            var imgRect = GetImageRect();
            if (imgRect.IsEmpty) return;
            // Clicks on the letterbox area outside the drawn image are ignored.
            if (e.X < imgRect.Left || e.X > imgRect.Right || e.Y < imgRect.Top || e.Y > imgRect.Bottom)
                return;

            // The position is stored relative to the image and clamped to 0.005–0.995, so a click
            // exactly on the left edge gives 0.005 rather than 0 and the pin stays inside the
            // image.
            float relX = Math.Clamp((e.X - imgRect.Left) / imgRect.Width, 0.005f, 0.995f);
            float relY = Math.Clamp((e.Y - imgRect.Top) / imgRect.Height, 0.005f, 0.995f);

            var selected = GetSelectedTask();
            string hex;
            if (selected != null && !string.IsNullOrEmpty(selected.HexColor))
            {
                hex = selected.HexColor;
            }
            else
            {
                hex = (_pin.Tasks.Count > 0 && !string.IsNullOrEmpty(_pin.Tasks[_pin.Tasks.Count - 1].HexColor))
                    ? _pin.Tasks[_pin.Tasks.Count - 1].HexColor
                    : _pin.HexColor;
            }

            // 単一クリック判定: タスク図形内を優先
            var hitTask = HitTestTask(e.Location);
            // Hitting an existing shape only selects that task and opens its dropdown; nothing is
            // placed or moved.
            if (hitTask != null)
            {
                SelectTaskInGrid(hitTask);
                // The grid row is found by reference through its Tag; if no row matches, the task
                // is still selected but no dropdown is shown.
                var row = _taskGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == hitTask);
                if (row != null) ShowTaskDropdown(hitTask, row);
                return;
            }

            var key = _zonePhoto?.Id ?? Guid.Empty;
            var isPrimary = _pin.Photos.Count > 0 && _pin.Photos[0].Id == key;

            if (_chkAttachToZone.Checked && selected != null)
            {
                // 図形として追加モード: タスクの内部リストへ保存
                var pm = selected.EnsurePhotoMarkup(key, isPrimary);
                // In attach mode, the click adds an extra point shape to the selected task instead
                // of moving its pin.
                pm.ExtraMarkups.Add(new TaskMarkup { ShapeType = PinShapeType.Point, PinX = relX, PinY = relY });
                if (_zonePhoto != null && _zonePhoto.IsAvatar)
                    selected.ExtraMarkups = new List<TaskMarkup>(pm.ExtraMarkups);
                _project.MarkDirty();
                _project.RecordSnapshot();
                _pictureBox.Invalidate();
                return;
            }

            if (selected != null)
            {
                // 選択中タスクの指定枚 photo のピンを移動（タスク本体は共有、座標のみ上書き）
                var pm = selected.EnsurePhotoMarkup(key, isPrimary);
                // A pin with a negative coordinate was never placed on this photo; the check is
                // made before the coordinates are overwritten.
                var wasEmpty = pm.PinX < 0 || pm.PinY < 0;
                pm.PinX = relX;
                pm.PinY = relY;
                // Re-placing a pin turns any line, polygon or cloud main shape back into a point.
                pm.ShapeType = PinShapeType.Point; // 点としてピンを再配置
                if (_zonePhoto != null && _zonePhoto.IsAvatar)
                {
                    // On the avatar photo, the task's own PinX/PinY are updated too, so they match
                    // the photo markup.
                    selected.PinX = relX;
                    selected.PinY = relY;
                }
                _project.MarkDirty();
                _project.RecordSnapshot();
                _pictureBox.Invalidate();
                RefreshTaskMarkers();

                // The first placement on this photo opens the task dropdown; moving an already
                // placed pin only reselects the row.
                if (wasEmpty)
                {
                    // ゼロ状態から初めてピンを置いた場合はドロップダウン提示
                    ShowTaskDropdownForTask(selected);
                }
                else
                {
                    SelectTaskInGrid(selected);
                }
                return;
            }

            // 新規タスクを追加(枚 photo として座標をセット)
            var newTask = new TaskItem
            {
                Title = $"{(LocalizationService.IsEnglish ? "Task" : "Công việc")} {_pin.Tasks.Count + 1}",
                OrderIndex = _pin.Tasks.Count + 1,
                HexColor = hex
            };
            // New tasks get a point pin at the click, stored the same way as in AddTaskWithShape,
            // with the same numbering and colour rules.
            var newPm = newTask.EnsurePhotoMarkup(key, isFirstPhoto: true);
            newPm.PinX = relX;
            newPm.PinY = relY;
            newPm.ShapeType = PinShapeType.Point;
            if (_zonePhoto != null && _zonePhoto.IsAvatar)
            {
                newTask.PinX = relX;
                newTask.PinY = relY;
            }

            _pin.Tasks.Add(newTask);
            _project.MarkDirty();
            _project.RecordSnapshot();

            AddTaskToGrid(newTask);
            RenumberTasks();
            UpdateShapeButtonLabel();

            SelectTaskInGrid(newTask);
            RefreshTaskMarkers();

            _pictureBox.Invalidate();
        }

        /// <summary>
        /// Selects the grid row whose Tag is this exact task object and scrolls it into view; if no
        /// row matches, nothing changes.
        /// </summary>
        public void SelectTaskInGrid(TaskItem task)
        {
            foreach (DataGridViewRow row in _taskGrid.Rows)
            {
                if (row.Tag == task)
                {
                    try
                    {
                        _taskGrid.ClearSelection();
                        row.Selected = true;
                        // Only visible cells are selected, so hidden columns do not take part in
                        // the selection.
                        foreach (DataGridViewCell cell in row.Cells)
                        {
                            if (cell.Visible) cell.Selected = true;
                        }
                        // The notes-icon cell becomes the current cell, so editing keys act on
                        // that column.
                        _taskGrid.CurrentCell = row.Cells[ColName.NotesIcon];

                        // 選択したタスク行をグリッドの上部付近にスクロール表示させる
                        if (row.Index >= 0 && row.Index < _taskGrid.RowCount)
                        {
                            // Scrolls so that two rows stay above the selected one: row 10 puts
                            // row 8 at the top, and rows 0–2 put row 0 at the top.
                            _taskGrid.FirstDisplayedScrollingRowIndex = Math.Max(0, row.Index - 2);
                        }
                    }
                    catch { }
                    // Exceptions from selection or scrolling are ignored, and the picture box is
                    // still redrawn so the selected task's shape is shown highlighted.
                    _pictureBox?.Invalidate();
                    break;
                }
            }
        }

        /// <summary>
        /// Creates the task grid with its theme styles, columns, event handlers and the hidden date
        /// picker. Columns are created before any handler is attached.
        /// </summary>
        void SetupTaskGrid()
        {
            _taskGrid = new ScrollableDataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText,
                AllowUserToOrderColumns = true,
                AllowDrop = true,
                SelectionMode = DataGridViewSelectionMode.RowHeaderSelect,
                ScrollBars = ScrollBars.Both,
                BackgroundColor = ThemeManager.Background,
                BorderStyle = BorderStyle.None,
                CellBorderStyle = DataGridViewCellBorderStyle.Single,
                GridColor = ThemeManager.Border,
                RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single,
                ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 52,
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None,
                RowTemplate = { Height = 28 },
                RowHeadersVisible = true,
                RowHeadersWidth = 40,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    WrapMode = DataGridViewTriState.True,
                    BackColor = ThemeManager.GridRow,
                    ForeColor = ThemeManager.Text,
                    SelectionBackColor = Color.FromArgb(52, 152, 219),
                    SelectionForeColor = Color.White
                },
                AlternatingRowsDefaultCellStyle = new DataGridViewCellStyle
                {
                    WrapMode = DataGridViewTriState.True,
                    BackColor = ThemeManager.GridRowAlt,
                    ForeColor = ThemeManager.Text,
                    SelectionBackColor = Color.FromArgb(52, 152, 219),
                    SelectionForeColor = Color.White
                },
                RowHeadersDefaultCellStyle = new DataGridViewCellStyle
                {
                    BackColor = ThemeManager.SurfaceAlt,
                    ForeColor = ThemeManager.TextMuted,
                    SelectionBackColor = ThemeManager.Primary,
                    SelectionForeColor = Color.White
                },
                ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
                {
                    WrapMode = DataGridViewTriState.True,
                    BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 64, 96) : Color.FromArgb(41, 128, 185),
                    ForeColor = Color.White,
                    Font = new Font(ZalrorenTheme.UIFontFamily, 8.5f, FontStyle.Bold),
                    SelectionBackColor = Color.FromArgb(41, 128, 185)
                },
                EnableHeadersVisualStyles = false
            };

            CreateColumns();
            _taskGrid.DefaultCellStyle.Font ??= _taskGrid.Font; // .NET's DefaultCellStyle fills an unset font from the grid; Mono's leaves it unset
            _taskGrid.ColumnWidthChanged += TaskGrid_ColumnWidthChanged;
            _taskGrid.RowsAdded += TaskGrid_RowsAdded;

            // Grid events
            _taskGrid.CellBeginEdit += TaskGrid_CellBeginEdit;
            _taskGrid.CellEndEdit += TaskGrid_CellEndEdit;
            _taskGrid.CellClick += TaskGrid_CellClick;
            _taskGrid.CellDoubleClick += TaskGrid_CellDoubleClick;
            _taskGrid.EditingControlShowing += TaskGrid_EditingControlShowing;
            _taskGrid.SelectionChanged += TaskGrid_SelectionChanged;
            _taskGrid.ColumnHeaderMouseClick += TaskGrid_ColumnHeaderMouseClick;
            _taskGrid.DataError += TaskGrid_DataError;
            _taskGrid.KeyDown += TaskGrid_KeyDown;
            _taskGrid.RowPrePaint += TaskGrid_RowPrePaint;
            _taskGrid.RowPostPaint += TaskGrid_RowPostPaint;
            // Enter on the last task's title opens that task's notes only when the notes already
            // have text.
            _taskGrid.EnterOnLastTaskTitle += () =>
            {
                if (_pin.Tasks.Count > 0 && _pin.Tasks.Last().Notes.Length > 0)
                    OpenTaskMemoForWrite(_pin.Tasks.Last());
            };
            _taskGrid.ShiftDeletePressed += DeleteSelectedTasks;

            // Grid drag-drop for reordering
            _taskGrid.MouseDown += TaskGrid_MouseDown;
            _taskGrid.MouseMove += TaskGrid_MouseMove;
            _taskGrid.DragOver += TaskGrid_DragOver;
            _taskGrid.DragLeave += TaskGrid_DragLeave;
            _taskGrid.DragDrop += TaskGrid_DragDrop;

            // Draws the drop-position line during a row drag. A downward drag inserts below the
            // hovered row. Dragging row 1 over row 3 gives insert index 4, drawn at the top of row
            // 4. If only four rows exist, it is drawn at the bottom of the last row instead.
            // Dragging row 3 over row 1 gives index 1.
            _taskGrid.Paint += (s, pe) =>
            {
                if (_dragSourceIndex >= 0 && _dragOverIndex >= 0 && _dragSourceIndex != _dragOverIndex)
                {
                    var insertIdx = _dragOverIndex > _dragSourceIndex ? _dragOverIndex + 1 : _dragOverIndex;
                    if (insertIdx >= 0 && insertIdx < _taskGrid.Rows.Count)
                    {
                        int y = _taskGrid.GetRowDisplayRectangle(insertIdx, true).Top;
                        using var pen = new Pen(ThemeManager.Primary, 2);
                        pe.Graphics.DrawLine(pen, 0, y, _taskGrid.Width, y);
                    }
                    else if (insertIdx >= _taskGrid.Rows.Count && _taskGrid.Rows.Count > 0)
                    {
                        var lastRect = _taskGrid.GetRowDisplayRectangle(_taskGrid.Rows.Count - 1, true);
                        int y = lastRect.Bottom - 1;
                        using var pen = new Pen(ThemeManager.Primary, 2);
                        pe.Graphics.DrawLine(pen, 0, y, _taskGrid.Width, y);
                    }
                }
            };

            _taskGrid.MouseUp += TaskGrid_MouseUp;
            _taskGrid.MouseLeave += TaskGrid_MouseLeave;
            _taskGrid.CellParsing += TaskGrid_CellParsing;
            // A second CellBeginEdit handler is attached; both handlers run on each edit, in the
            // order they were attached.
            _taskGrid.CellBeginEdit += TaskGrid_CellBeginEditTrackInitial;
            _taskGrid.CellPainting += TaskGrid_CellPainting;
            _taskGrid.CellMouseMove += TaskGrid_CellMouseMove;

            // Date picker for date column
            _datePicker = new DateTimePicker
            {
                Format = DateTimePickerFormat.Short,
                Visible = false,
                Width = 110
            };
            _datePicker.CloseUp += DatePicker_CloseUp;
            _datePicker.Leave += DatePicker_Leave;
            _datePicker.KeyDown += DatePicker_KeyDown;
            // The date picker is a hidden child of the grid, so it can be shown over a date cell
            // when needed.
            _taskGrid.Controls.Add(_datePicker);

        }

        /// <summary>
        /// Adjusts the editing control each time a cell goes into edit mode. The grid reuses these
        /// controls, so every handler is removed before being added again to avoid running it
        /// twice.
        /// </summary>
        void TaskGrid_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is ComboBox cb)
            {
                cb.BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White;
                cb.ForeColor = ThemeManager.Text;

                if (_taskGrid.CurrentCell?.OwningColumn.Name == ColName.Assignee)
                {
                    // The assignee combo uses the editable DropDown style, so text can be typed as
                    // well as picked from the list.
                    cb.DropDownStyle = ComboBoxStyle.DropDown;
                    cb.FlatStyle = FlatStyle.Standard;
                    cb.DrawMode = DrawMode.OwnerDrawFixed;
                    cb.DrawItem -= TeamComboBox_DrawItem;
                    cb.DrawItem += TeamComboBox_DrawItem;
                    cb.TextChanged -= TeamGridComboBox_TextChanged;
                    cb.TextChanged += TeamGridComboBox_TextChanged;
                }
                else if (_taskGrid.CurrentCell?.OwningColumn.Name == TripColumnName)
                {
                    cb.DropDownStyle = ComboBoxStyle.DropDown;
                    cb.FlatStyle = FlatStyle.Standard;
                    cb.DrawMode = DrawMode.OwnerDrawFixed;
                    cb.DrawItem -= TeamComboBox_DrawItem;
                    cb.DrawItem += TeamComboBox_DrawItem;
                    cb.Items.Clear();
                    if (_project.Project != null)
                    {
                        // Trip choices are the WorkType values of every task on every sheet,
                        // trimmed, with blanks dropped and case-insensitive duplicates removed,
                        // then sorted.
                        var trips = _project.Project.Sheets.SelectMany(s => s.Pins).SelectMany(p => p.Tasks)
                            .Select(t => t.WorkType?.Trim())
                            .Where(x => !string.IsNullOrWhiteSpace(x))
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .OrderBy(x => x)
                            .ToArray();
                        cb.Items.AddRange(trips);
                    }
                    // The cell's current value is added if it is missing, so it still appears in
                    // the list.
                    var cur = _taskGrid.CurrentCell.Value?.ToString()?.Trim();
                    if (!string.IsNullOrEmpty(cur) && !cb.Items.Contains(cur))
                        cb.Items.Add(cur);
                    cb.AutoCompleteMode = AutoCompleteMode.None;
                    cb.AutoCompleteSource = AutoCompleteSource.None;
                    cb.TextChanged -= TaskGridEditableComboBox_TextChanged;
                    cb.TextChanged += TaskGridEditableComboBox_TextChanged;
                }
                else
                {
                    // Other combo columns use DropDownList, which only lets the user pick an
                    // existing item.
                    cb.DropDownStyle = ComboBoxStyle.DropDownList;
                    cb.FlatStyle = FlatStyle.Flat;
                    cb.DrawMode = DrawMode.OwnerDrawFixed;
                    cb.DrawItem -= TeamComboBox_DrawItem;
                    cb.DrawItem += TeamComboBox_DrawItem;
                }
            }
            else if (e.Control is TextBox tb)
            {
                // AutoComplete disabled on all TaskGrid TextBoxes
                tb.AutoCompleteMode = AutoCompleteMode.None;
                // Every grid text box gets the shared key handler; the notes column also gets the
                // memo key handler.
                tb.KeyDown -= TaskGridTextBox_KeyDown;
                tb.KeyDown += TaskGridTextBox_KeyDown;
                
                if (_taskGrid.CurrentCell?.OwningColumn?.Name == ColName.NotesIcon)
                {
                    tb.KeyDown -= MemoTextBox_KeyDown;
                    tb.KeyDown += MemoTextBox_KeyDown;
                }
            }
        }

        /// <summary>
        /// Handles grid text-box shortcuts. Ctrl+Enter extends a date by a day. Ctrl+Z in the notes
        /// column falls back to project undo.
        /// </summary>
        void TaskGridTextBox_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.Enter)
            {
                // Outside the date columns, ExtendTaskByRightClick returns false and the
                // Ctrl+Enter key press is left unhandled.
                if (ExtendTaskByRightClick())
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }
            }
            else if (e.Control && e.KeyCode == Keys.Z)
            {
                if (sender is TextBox tb)
                {
                    if (_taskGrid.CurrentCell?.OwningColumn?.Name == ColName.NotesIcon)
                    {
                        // The text box keeps its own undo while it has changes. Project undo runs
                        // only when the box cannot undo, or its text still equals the content
                        // recorded when editing began.
                        if (!tb.CanUndo || tb.Text == _cellInitialContentOnEdit)
                        {
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                            PerformUndo();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extends the current row's task by one day when the current cell is in a start or end
        /// date column. Returns true only when a date was changed.
        /// </summary>
        bool ExtendTaskByRightClick()
        {
            var currentCell = _taskGrid.CurrentCell;
            if (currentCell == null) return false;

            int rowIndex = currentCell.RowIndex;
            if (rowIndex < 0 || rowIndex >= _taskGrid.RowCount) return false;

            var row = _taskGrid.Rows[rowIndex];
            var task = row.Tag as TaskItem;
            if (task == null) return false;

            string colName = currentCell.OwningColumn?.Name;

            // Each date is recognised under two column names. The pending edit is committed before
            // the date is changed.
            if (colName == StartDateColumnName || colName == StartDateColName)
            {
                _taskGrid.EndEdit();
                ExtendStartDateByDay(task, row);
                return true;
            }
            else if (colName == EndDateColumnName || colName == EndDateColName)
            {
                _taskGrid.EndEdit();
                ExtendEndDateByDay(task, row);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Undoes the last change, through the main form when there is one, or through the project
        /// otherwise.
        /// </summary>
        public void PerformUndo()
        {
            try
            {
                // Any uncommitted cell text is discarded first; an exception from cancelling is
                // ignored.
                _taskGrid.CancelEdit();
            }
            catch { }

            if (FindForm() is MainForm mainForm)
            {
                mainForm.Undo();
                return;
            }

            // After project undo, the pin is looked up again by Id in the active sheet, so the
            // control shows the instance that sheet now holds. If it is not found, the view is
            // left unchanged.
            if (_project.Undo() != null)
            {
                var pin = _project.ActiveSheet?.Pins?.FirstOrDefault(p => p.Id == _pin.Id);
                if (pin != null)
                {
                    this.UpdatePin(pin);
                }
            }
        }
    }
}
