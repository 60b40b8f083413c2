/*
 * Edits the project's docs register as a grid of five text columns inside a modal dialog. Loading
 * copies the project's DocsRegister items into _items and adds one grid row for each, with each
 * row's Tag pointing at its item; an empty register is seeded with built-in default rows without a
 * message. Every data cell draws a small arrow button on its right edge, and clicking that button,
 * pressing F2 or pressing Shift+Enter opens DocsTextEditorDialog for the cell. Enter on the last
 * row appends a row. Save rebuilds the list from the grid rows rather than from _items, replaces
 * the project's list after RecordSnapshot and then calls MarkDirty.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;
using System.Drawing;

namespace Zalroren.Forms
{
    /// <summary>
    /// Modal dialog that returns DialogResult.OK after a save and Cancel on Escape or the Cancel
    /// button; until save, edits touch only the grid and the copied items.
    /// </summary>
    public class DocsRegisterForm : Form
    {
        /// <summary>
        /// Supplies the project whose DocsRegister is read on load and replaced on save, and takes
        /// the snapshot and dirty calls.
        /// </summary>
        private readonly ProjectService _svc;
        private readonly ScrollableDataGridView _grid;

        /// <summary>
        /// Working copies, one per grid row and shared by reference with that row's Tag. They are
        /// used for duplicate checks when defaults are merged and are removed on delete, but cell
        /// edits change only the grid, and save reads the grid.
        /// </summary>
        private readonly List<DocsRegisterItem> _items = new();

        /// <summary>
        /// Width in pixels of the arrow button painted in every cell, also used for the hit zone in
        /// the mouse move and mouse down handlers.
        /// </summary>
        private const int DropdownBtnSize = 22;
        /// <summary>
        /// Column (X) and row (Y) of the cell whose arrow button the pointer is over; (-1, -1)
        /// means none. Painting highlights only this cell's button.
        /// </summary>
        private Point _hoveredDropdownCell = new Point(-1, -1);

        public DocsRegisterForm(ProjectService svc)
        {
            _svc = svc;
            Text = LocalizationService.IsEnglish ? Strings.DocsRegisterTitle : Strings.DocsRegisterTitle_TR;
            Size = new Size(1060, 600);
            MinimumSize = new Size(800, 450);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            MinimizeBox = false;
            ShowInTaskbar = false;
            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;
            Font = new Font(Strings.FontDefault, 9.5f);

            // The title bar theme is applied when the window handle is created and again when the
            // form is first shown.
            HandleCreated += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
            Shown += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);

            // ── Header ──
            var headerPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 60,
                BackColor = ThemeManager.SurfaceAlt,
                Padding = new Padding(16, 8, 16, 8)
            };
            // Draws a one-pixel line in the border color along the header's bottom edge.
            headerPanel.Paint += (s, e) =>
            {
                using var pen = new Pen(ThemeManager.Border);
                e.Graphics.DrawLine(pen, 0, headerPanel.Height - 1, headerPanel.Width, headerPanel.Height - 1);
            };
            var lblTitle = new Label
            {
                Text = LocalizationService.IsEnglish ? Strings.DocsRegisterTitle : Strings.DocsRegisterTitle_TR,
                Font = new Font(Strings.FontDefault, 11f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary,
                Location = new Point(14, 8),
                AutoSize = true
            };
            var lblDesc = new Label
            {
                Text = LocalizationService.IsEnglish
                    ? "Work types and materials used in the project."
                    : "Sổ ghi các công tác và vật liệu dùng trong dự án.",
                Font = new Font(Strings.FontDefault, 8.5f),
                ForeColor = ThemeManager.TextMuted,
                Location = new Point(14, 32),
                AutoSize = true
            };
            headerPanel.Controls.Add(lblTitle);
            headerPanel.Controls.Add(lblDesc);

            // ── Toolbar ──
            var toolStrip = new ToolStrip
            {
                GripStyle = ToolStripGripStyle.Hidden,
                BackColor = ThemeManager.Surface,
                Renderer = new DarkToolStripRenderer(),
                Padding = new Padding(12, 4, 12, 4),
                Height = 36
            };
            // Each toolbar button only runs the given action, because CreateToolBtn wraps it in a
            // Click handler.
            var btnAddRow = CreateToolBtn(LocalizationService.IsEnglish ? Strings.DocsRegisterAddRow : Strings.DocsRegisterAddRow_TR, AddNewRow);
            var btnDeleteRow = CreateToolBtn(LocalizationService.IsEnglish ? Strings.DocsRegisterDeleteRow : Strings.DocsRegisterDeleteRow_TR, DeleteSelectedRow);
            var btnImportTemplate = CreateToolBtn(LocalizationService.IsEnglish ? Strings.ImportMainTemplate : Strings.ImportMainTemplate_TR, ImportTemplate);
            toolStrip.Items.Add(btnAddRow);
            toolStrip.Items.Add(new ToolStripSeparator());
            toolStrip.Items.Add(btnDeleteRow);
            toolStrip.Items.Add(new ToolStripSeparator());
            toolStrip.Items.Add(btnImportTemplate);

            // ── Main DataGridView ──
            _grid = new ScrollableDataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ScrollBars = System.Windows.Forms.ScrollBars.Both,
                BackgroundColor = ThemeManager.Background,
                BorderStyle = BorderStyle.None,
                CellBorderStyle = DataGridViewCellBorderStyle.Single,
                GridColor = ThemeManager.Border,
                RowHeadersVisible = true,
                RowHeadersWidth = 38,
                SelectionMode = DataGridViewSelectionMode.CellSelect,
                RowHeadersDefaultCellStyle = new DataGridViewCellStyle
                {
                    BackColor = ThemeManager.IsDark ? Color.FromArgb(30, 33, 40) : ThemeManager.SurfaceAlt,
                    ForeColor = ThemeManager.TextMuted,
                    SelectionBackColor = ThemeManager.IsDark ? Color.FromArgb(45, 60, 80) : Color.FromArgb(200, 220, 240),
                    SelectionForeColor = ThemeManager.Text
                },
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    WrapMode = DataGridViewTriState.True,
                    BackColor = ThemeManager.GridRow,
                    ForeColor = ThemeManager.Text,
                    SelectionBackColor = Color.FromArgb(52, 152, 219),
                    SelectionForeColor = Color.White,
                    Font = new Font(Strings.FontDefault, 9.5f)
                },
                ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
                {
                    BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 64, 96) : Color.FromArgb(41, 128, 185),
                    ForeColor = Color.White,
                    Font = new Font(Strings.FontDefault, 9f, FontStyle.Bold)
                },
                EnableHeadersVisualStyles = false,
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None,
                RowTemplate = { Height = 32 }
            };
            // The corner cell above the row numbers gets the same back color as the row headers.
            _grid.TopLeftHeaderCell.Style.BackColor = ThemeManager.IsDark ? Color.FromArgb(30, 33, 40) : ThemeManager.SurfaceAlt;
            // RowPostPaint draws the row numbers and CellPainting draws the arrow buttons. The
            // mouse handlers track hover and clicks on those buttons, and the key handlers add
            // rows, copy, paste and open the popup editor.
            _grid.RowPostPaint += Grid_RowPostPaint;
            _grid.CellPainting += Grid_CellPainting;
            _grid.CellMouseDown += Grid_CellMouseDown;
            _grid.CellMouseMove += Grid_CellMouseMove;
            _grid.CellMouseLeave += Grid_CellMouseLeave;
            _grid.KeyDown += Grid_KeyDown;
            _grid.EditingControlShowing += Grid_EditingControlShowing;

            // Columns must exist before LoadRows adds rows by value position; save and the popup
            // look up cells by the column names set here.
            InitializeColumns();

            // ── Bottom Bar ──
            var bottomPanel = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 52,
                BackColor = ThemeManager.SurfaceAlt,
                Padding = new Padding(16, 8, 16, 8)
            };
            bottomPanel.Paint += (s, e) =>
            {
                using var pen = new Pen(ThemeManager.Border);
                e.Graphics.DrawLine(pen, 0, 0, bottomPanel.Width, 0);
            };
            var btnCancel = new Button
            {
                Text = LocalizationService.IsEnglish ? Strings.Cancel : Strings.Cancel_TR,
                DialogResult = DialogResult.Cancel,
                Width = 90,
                Height = 34,
                Dock = DockStyle.Right,
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text,
                Font = new Font(Strings.FontDefault, 9f),
                Cursor = Cursors.Hand
            };
            btnCancel.FlatAppearance.BorderColor = ThemeManager.Border;

            var spacer1 = new Panel { Dock = DockStyle.Right, Width = 10 };

            var btnSave = new Button
            {
                Text = LocalizationService.IsEnglish ? Strings.DocsRegisterSave : Strings.DocsRegisterSave_TR,
                Width = 140,
                Height = 34,
                Dock = DockStyle.Right,
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.Primary,
                ForeColor = Color.White,
                Font = new Font(Strings.FontDefault, 9f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.Click += BtnSave_Click;

            // With right docking, the control added last takes the rightmost slot, so Cancel sits
            // at the far right, then the 10 px spacer, then Save.
            bottomPanel.Controls.Add(btnSave);
            bottomPanel.Controls.Add(spacer1);
            bottomPanel.Controls.Add(btnCancel);

            // ── Wrap datagrid ──
            var gridWrap = new Panel { Dock = DockStyle.Fill, BackColor = ThemeManager.Background };
            // The tool strip is added after the grid, so it docks along the top of the wrapper
            // first and the filling grid takes only the space below it.
            gridWrap.Controls.Add(_grid);
            gridWrap.Controls.Add(toolStrip);

            // The header and bottom panel are added after the filling wrapper, so they claim the
            // top and bottom edges first and the grid area gets the rest.
            Controls.Add(gridWrap);
            Controls.Add(bottomPanel);
            Controls.Add(headerPanel);

            CancelButton = btnCancel;

            // Rows load last, after the columns exist and every grid handler is attached.
            LoadRows();
        }

        /// <summary>
        /// Escape is intercepted here, before the grid or the form's CancelButton sees it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // While a cell is being edited, Escape goes to the grid so it can cancel the edit.
            // Otherwise the dialog closes with Cancel, and returning true stops further handling
            // of the key.
            if (keyData == Keys.Escape)
            {
                if (_grid != null && _grid.IsCurrentCellInEditMode)
                {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
                
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Column Name values are the Strings.Prop_* keys, while the header text follows the
        /// language setting; renaming a Name breaks the cell lookups in save and the popup. Only
        /// the work type column is frozen, so it stays visible when scrolling sideways. No column
        /// sorts, so the displayed order is the saved order.
        /// </summary>
        private void InitializeColumns()
        {
            _grid.Columns.Clear();

            _grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = Strings.Prop_WorkType,
                HeaderText = LocalizationService.IsEnglish ? Strings.Prop_WorkType : Strings.Prop_WorkType_TR,
                Width = 180,
                Frozen = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
            });
            _grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = Strings.Prop_Material,
                HeaderText = LocalizationService.IsEnglish ? Strings.Prop_Material : Strings.Prop_Material_TR,
                Width = 260,
                SortMode = DataGridViewColumnSortMode.NotSortable,
            });
            _grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = Strings.Prop_Method,
                HeaderText = LocalizationService.IsEnglish ? Strings.Prop_Method : Strings.Prop_Method_TR,
                Width = 300,
                SortMode = DataGridViewColumnSortMode.NotSortable,
            });
            _grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = Strings.Prop_DesignSpec,
                HeaderText = LocalizationService.IsEnglish ? Strings.Prop_DesignSpec : Strings.Prop_DesignSpec_TR,
                Width = 280,
                SortMode = DataGridViewColumnSortMode.NotSortable,
            });
            _grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = Strings.Prop_Notes,
                HeaderText = LocalizationService.IsEnglish ? Strings.Prop_Notes : Strings.Prop_Notes_TR,
                Width = 320,
                SortMode = DataGridViewColumnSortMode.NotSortable,
            });
        }

        /// <summary>
        /// Rebuilds _items and the grid from the project. New DocsRegisterItem objects are created,
        /// so grid edits and deletes never touch the project's own list, and a null DocsRegister
        /// counts as empty.
        /// </summary>
        private void LoadRows()
        {
            _items.Clear();
            _grid.Rows.Clear();

            var currentList = _svc.Project.DocsRegister ?? new List<DocsRegisterItem>();
            foreach (var item in currentList)
            {
                _items.Add(new DocsRegisterItem
                {
                    Id = item.Id,
                    WorkType = item.WorkType,
                    Material = item.Material,
                    Method = item.Method,
                    DesignSpec = item.DesignSpec,
                    Notes = item.Notes
                });
            }

            // An empty register gets the default rows without a message. Those rows are already
            // added to the grid by the call, hence the early return.
            if (_items.Count == 0)
            {
                ApplyDefaultWorkMaterialRows(silent: true);
                return;
            }

            foreach (var item in _items)
            {
                // Cell values go in column order: work type, material, method, design spec, notes.
                // The Tag links the row back to its item, so delete can remove the item and save
                // can keep its Id.
                int rowIdx = _grid.Rows.Add(item.WorkType, item.Material, item.Method, item.DesignSpec, item.Notes);
                _grid.Rows[rowIdx].Tag = item;
                _grid.Rows[rowIdx].Height = 32;
            }
        }

        /// <summary>
        /// Appends a row whose work type is Strings.DefaultWorkType, selects it and starts editing
        /// its first cell. BeginEdit(true) selects all of the cell's text, so typing replaces the
        /// default.
        /// </summary>
        private void AddNewRow()
        {
            var newItem = new DocsRegisterItem { WorkType = Strings.DefaultWorkType };
            _items.Add(newItem);

            int rowIdx = _grid.Rows.Add(newItem.WorkType, newItem.Material, newItem.Method, newItem.DesignSpec, newItem.Notes);
            _grid.Rows[rowIdx].Tag = newItem;
            _grid.Rows[rowIdx].Height = 32;

            _grid.ClearSelection();
            _grid.Rows[rowIdx].Selected = true;
            _grid.CurrentCell = _grid.Rows[rowIdx].Cells[0];
            _grid.BeginEdit(true);
        }

        /// <summary>
        /// Deletes the row that holds the current cell, not every selected cell's row. The item is
        /// removed from _items by reference through the Tag before the row leaves the grid, so a
        /// later default merge no longer sees its work type.
        /// </summary>
        private void DeleteSelectedRow()
        {
            if (_grid.CurrentRow == null || _grid.CurrentRow.Index < 0) return;
            int idx = _grid.CurrentRow.Index;
            if (_grid.CurrentRow.Tag is DocsRegisterItem item)
                _items.Remove(item);
            _grid.Rows.RemoveAt(idx);
        }

        private void ImportTemplate()
        {
            ApplyDefaultWorkMaterialRows(silent: false);
        }

        /// <summary>
        /// Merges eight default rows, adding each one only if no item already has that work type.
        /// The check trims the item's WorkType and ignores case, but it reads _items rather than
        /// the grid, so it sees work types as they were at load or row creation. Example: with an
        /// empty register all eight are added and added ends at 8; importing again right after adds
        /// 0.
        /// </summary>
        private void ApplyDefaultWorkMaterialRows(bool silent = false)
        {
            var defaults = new List<(string, string, string, string, string)>
            {
                (Strings.W_Hub_Shield_Title, Strings.M_Hub_Shield_Mat, Strings.M_Hub_Shield_Method, Strings.M_Hub_Shield_Spec, Strings.M_Hub_Shield_Note),
                (Strings.W_Final_Sedimentation_Title, Strings.M_Final_Sedimentation_Mat, Strings.M_Final_Sedimentation_Method, Strings.M_Final_Sedimentation_Spec, Strings.M_Final_Sedimentation_Note),
                (Strings.W_Excavation_Title, Strings.M_Excavation_Mat, Strings.M_Excavation_Method, Strings.M_Excavation_Spec, Strings.M_Excavation_Note),
                (Strings.W_Hydrant_System_Title, Strings.M_Hydrant_System_Mat, Strings.M_Hydrant_System_Method, Strings.M_Hydrant_System_Spec, Strings.M_Hydrant_System_Note),
                (Strings.W_Sewer_Title, Strings.M_Sewer_Mat, Strings.M_Sewer_Method, Strings.M_Sewer_Spec, Strings.M_Sewer_Note),
                (Strings.W_Drinking_Water_Title, Strings.M_Drinking_Water_Mat, Strings.M_Drinking_Water_Method, Strings.M_Drinking_Water_Spec, Strings.M_Drinking_Water_Note),
                (Strings.W_Storm_Drain_Title, Strings.M_Storm_Drain_Mat, Strings.M_Storm_Drain_Method, Strings.M_Storm_Drain_Spec, Strings.M_Storm_Drain_Note),
                (Strings.W_Backfill_Title, Strings.M_Backfill_Mat, Strings.M_Backfill_Method, Strings.M_Backfill_Spec, Strings.M_Backfill_Note)
            };

            int added = 0;
            foreach (var d in defaults)
            {
                if (!_items.Any(x => string.Equals(x.WorkType?.Trim(), d.Item1, StringComparison.OrdinalIgnoreCase)))
                {
                    var newItem = new DocsRegisterItem { WorkType = d.Item1, Material = d.Item2, Method = d.Item3, DesignSpec = d.Item4, Notes = d.Item5 };
                    _items.Add(newItem);
                    int rowIdx = _grid.Rows.Add(newItem.WorkType, newItem.Material, newItem.Method, newItem.DesignSpec, newItem.Notes);
                    _grid.Rows[rowIdx].Tag = newItem;
                    _grid.Rows[rowIdx].Height = 32;
                    added++;
                }
            }

            // When called from LoadRows the merge is silent; from the toolbar it reports how many
            // rows were added, which can be 0.
            if (!silent)
            {
                string msg = LocalizationService.IsEnglish ? Strings.DocsRegisterTemplateLoaded(added) : Strings.DocsRegisterTemplateLoaded_TR(added);
                ThemedMessageBox.Show(msg, Strings.MessageTitleInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Takes over painting of every data cell. The default content and border are drawn first,
        /// then the arrow button is laid over the right edge, and Handled keeps the grid from
        /// painting the cell again. Header cells, with index -1, are left to the grid.
        /// </summary>
        private void Grid_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Graphics != null)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.Border);
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);

                int btnSize = DropdownBtnSize;
                // The button height is capped at 22 and leaves at least 3 px above and below.
                // Example: a 32 px row gives Min(22, 26) = 22 and a top offset of (32 - 22) / 2 =
                // 5, and the button spans horizontally from Right - 25 to Right - 3.
                int buttonHeight = Math.Min(22, e.CellBounds.Height - 6);
                Rectangle dropdownRect = new Rectangle(e.CellBounds.Right - btnSize - 3, e.CellBounds.Top + (e.CellBounds.Height - buttonHeight) / 2, btnSize, buttonHeight);

                // hasActiveEditor is true only when this cell matches _hoveredDropdownCell. That
                // cell's button gets the primary fill and border and a white arrow.
                bool hasActiveEditor = (_hoveredDropdownCell.X == e.ColumnIndex && _hoveredDropdownCell.Y == e.RowIndex);
                // Selected cells that are not hovered get a faint primary tint instead of the
                // muted gray.
                bool isRowSelected = ((e.State & DataGridViewElementStates.Selected) != 0);

                using var dropBrush = new SolidBrush(hasActiveEditor ? ThemeManager.Primary : (isRowSelected ? Color.FromArgb(50, ThemeManager.Primary) : Color.FromArgb(30, ThemeManager.TextMuted)));
                e.Graphics.FillRectangle(dropBrush, dropdownRect);
                using var borderPen = new Pen(hasActiveEditor ? ThemeManager.Primary : ThemeManager.Border, 1f);
                e.Graphics.DrawRectangle(borderPen, dropdownRect);

                using var arrowFont = new Font(Strings.FontDefault, 7.5f, FontStyle.Bold);
                using var arrowBrush = new SolidBrush(hasActiveEditor ? Color.White : ThemeManager.TextMuted);
                var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                e.Graphics.DrawString("▼", arrowFont, arrowBrush, dropdownRect, sf);

                e.Handled = true;
            }
        }

        /// <summary>
        /// The hit zone is measured from the cell's left edge using the column width and a 6 px
        /// margin. Example: the 260 px material column gives 260 - 22 - 6 = 232, so X values from
        /// 232 up show the hand cursor. The cell is repainted only when the hovered cell changes,
        /// not on every move within one button.
        /// </summary>
        private void Grid_CellMouseMove(object? sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var col = _grid.Columns[e.ColumnIndex];
                int padding = 6;
                int buttonWidth = DropdownBtnSize;
                int buttonOuterLeft = col.Width - buttonWidth - padding;

                if (e.X >= buttonOuterLeft)
                {
                    _grid.Cursor = Cursors.Hand;
                    if (_hoveredDropdownCell.X != e.ColumnIndex || _hoveredDropdownCell.Y != e.RowIndex)
                    {
                        _hoveredDropdownCell = new Point(e.ColumnIndex, e.RowIndex);
                        _grid.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    }
                    return;
                }
            }

            // Leaving the zone clears the hover and repaints the old cell, but only if its indexes
            // are still inside the grid, since rows can be deleted while a hover is recorded.
            if (_hoveredDropdownCell.X != -1 || _hoveredDropdownCell.Y != -1)
            {
                int oldX = _hoveredDropdownCell.X;
                int oldY = _hoveredDropdownCell.Y;
                _hoveredDropdownCell = new Point(-1, -1);
                if (oldX >= 0 && oldY >= 0 && oldY < _grid.RowCount && oldX < _grid.ColumnCount)
                {
                    _grid.InvalidateCell(oldX, oldY);
                }
            }
            _grid.Cursor = Cursors.Default;
        }

        /// <summary>
        /// A left click inside the same hit zone as the hover test opens the popup editor for that
        /// cell; clicks elsewhere keep the grid's normal behavior.
        /// </summary>
        private void Grid_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var col = _grid.Columns[e.ColumnIndex];
                int padding = 6;
                int buttonWidth = DropdownBtnSize;
                int buttonOuterLeft = col.Width - buttonWidth - padding;

                if (e.X >= buttonOuterLeft)
                {
                    OpenTextEditorPopup(e.RowIndex, e.ColumnIndex);
                }
            }
        }

        /// <summary>
        /// Runs when the grid itself has focus. While a cell is being edited, its TextBox receives
        /// the keys, and EditingControl_KeyDown handles Enter there.
        /// </summary>
        private void Grid_KeyDown(object? sender, KeyEventArgs e)
        {
            // Shift+Enter or F2 opens the popup for the current cell and marks the key handled, so
            // the grid does not also act on it.
            if ((e.Shift && e.KeyCode == Keys.Return) || e.KeyCode == Keys.F2)
            {
                if (_grid.CurrentCell != null)
                {
                    OpenTextEditorPopup(_grid.CurrentCell.RowIndex, _grid.CurrentCell.ColumnIndex);
                    e.Handled = true;
                    return;
                }
            }

            // Plain Enter on the last row ends any edit and appends a new row; on other rows the
            // grid's own Enter handling continues.
            if (e.KeyCode == Keys.Return && !e.Control && !e.Alt && !e.Shift)
            {
                if (_grid.CurrentRow != null && _grid.CurrentRow.Index == _grid.RowCount - 1)
                {
                    if (_grid.IsCurrentCellInEditMode)
                    {
                        _grid.EndEdit();
                    }
                    AddNewRow();
                    e.Handled = true;
                }
            }

            // Ctrl+C copies the current cell's text only when it is not empty. An empty value
            // leaves the clipboard unchanged but still marks the key handled.
            if (e.Control && e.KeyCode == Keys.C)
            {
                if (_grid.CurrentCell?.Value != null)
                {
                    string text = _grid.CurrentCell.Value.ToString() ?? string.Empty;
                    if (text.Length > 0)
                        Clipboard.SetText(text);
                    e.Handled = true;
                }
            }
            else if (e.Control && e.KeyCode == Keys.V)
            {
                // Ctrl+V replaces the whole cell value with the clipboard text, writing straight
                // to Value without entering edit mode.
                if (_grid.CurrentCell != null && Clipboard.ContainsText())
                {
                    _grid.CurrentCell.Value = Clipboard.GetText();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Applies the grid's Enter-on-last-row rule while the TextBox editor has focus: the edit
        /// is committed first, then a row is appended.
        /// </summary>
        private void EditingControl_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && !e.Control && !e.Alt && !e.Shift)
            {
                if (_grid.CurrentRow != null && _grid.CurrentRow.Index == _grid.RowCount - 1)
                {
                    _grid.EndEdit();
                    AddNewRow();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription, because the grid
        /// can hand back the same TextBox for later edits; otherwise one Enter could add several
        /// rows.
        /// </summary>
        private void Grid_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is TextBox tb)
            {
                tb.KeyDown -= EditingControl_KeyDown;
                tb.KeyDown += EditingControl_KeyDown;
            }
        }

        /// <summary>
        /// Returns silently for out-of-range indexes. Any open edit is ended first, so the cell's
        /// Value holds the typed text before it is read. The dialog receives the column header, the
        /// row's work type and the current value. Only an OK result writes ResultText back, and the
        /// using block disposes the dialog either way.
        /// </summary>
        private void OpenTextEditorPopup(int rowIdx, int colIdx)
        {
            if (rowIdx < 0 || rowIdx >= _grid.RowCount || colIdx < 0 || colIdx >= _grid.ColumnCount) return;

            if (_grid.IsCurrentCellInEditMode)
            {
                _grid.EndEdit();
            }

            string headerName = _grid.Columns[colIdx].HeaderText;
            string workType = _grid.Rows[rowIdx].Cells[Strings.Prop_WorkType].Value?.ToString() ?? string.Empty;
            string currentVal = _grid.Rows[rowIdx].Cells[colIdx].Value?.ToString() ?? string.Empty;

            using var popup = new DocsTextEditorDialog(headerName, workType, currentVal);
            if (popup.ShowDialog(this) == DialogResult.OK)
            {
                _grid.Rows[rowIdx].Cells[colIdx].Value = popup.ResultText;
                _grid.InvalidateCell(colIdx, rowIdx);
            }
        }

        /// <summary>
        /// EndEdit first commits a cell that is still being edited, so its text is saved. Rows are
        /// read in grid order, each value is trimmed and null becomes empty, and rows whose work
        /// type is blank after trimming are dropped.
        /// </summary>
        private void BtnSave_Click(object? sender, EventArgs e)
        {
            _grid.EndEdit();
            
            var updatedList = new List<DocsRegisterItem>();
            for (int i = 0; i < _grid.Rows.Count; i++)
            {
                var row = _grid.Rows[i];
                string workType = row.Cells[Strings.Prop_WorkType].Value?.ToString()?.Trim() ?? string.Empty;
                if (string.IsNullOrEmpty(workType)) continue;

                string material = row.Cells[Strings.Prop_Material].Value?.ToString()?.Trim() ?? string.Empty;
                string method = row.Cells[Strings.Prop_Method].Value?.ToString()?.Trim() ?? string.Empty;
                string design = row.Cells[Strings.Prop_DesignSpec].Value?.ToString()?.Trim() ?? string.Empty;
                string notes = row.Cells[Strings.Prop_Notes].Value?.ToString()?.Trim() ?? string.Empty;

                var savedItem = new DocsRegisterItem
                {
                    WorkType = workType,
                    Material = material,
                    Method = method,
                    DesignSpec = design,
                    Notes = notes
                };
                // Each saved item keeps the Id of the item in its row's Tag. Every row this form
                // adds sets a Tag, including default and new rows.
                if (row.Tag is DocsRegisterItem sourceItem)
                    savedItem.Id = sourceItem.Id;
                updatedList.Add(savedItem);
            }

            // RecordSnapshot runs before the project's list is replaced, and MarkDirty follows the
            // replacement. The confirmation message appears before the dialog closes with OK.
            _svc.RecordSnapshot();
            _svc.Project.DocsRegister = updatedList;
            _svc.MarkDirty();

            ThemedMessageBox.Show(LocalizationService.IsEnglish ? Strings.DocsRegisterSaved : Strings.DocsRegisterSaved_TR,
                Strings.MessageTitleInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Draws the 1-based row number right-aligned in the row header, inset 4 px from its right
        /// edge, so row index 0 shows 1. Example: with RowHeadersWidth 38, the text area is 34 px
        /// wide.
        /// </summary>
        private void Grid_RowPostPaint(object? s, DataGridViewRowPostPaintEventArgs e)
        {
            Rectangle hdr = new Rectangle(
                e.RowBounds.Location.X,
                e.RowBounds.Location.Y,
                _grid.RowHeadersWidth - 4,
                e.RowBounds.Height);
            TextRenderer.DrawText(
                e.Graphics,
                (e.RowIndex + 1).ToString(),
                _grid.Font,
                hdr,
                ThemeManager.TextMuted,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        /// <summary>
        /// Leaving any cell clears the hover and repaints the whole grid, which removes the
        /// highlighted button wherever it was; CellMouseMove sets the hover again in the next cell.
        /// </summary>
        private void Grid_CellMouseLeave(object? s, DataGridViewCellEventArgs e)
        {
            _hoveredDropdownCell = new Point(-1, -1);
            _grid.Invalidate();
        }

        /// <summary>
        /// Creates a text-only toolbar button in the theme's text color whose Click invokes onClick
        /// with no arguments.
        /// </summary>
        internal static ToolStripButton CreateToolBtn(string text, Action onClick)
        {
            var btn = new ToolStripButton(text)
            {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                Font = new Font(Strings.FontDefault, 9f),
                ForeColor = ThemeManager.Text
            };
            btn.Click += (_, _) => onClick();
            return btn;
        }
    }
}
