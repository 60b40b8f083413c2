/*
 * Small helper classes nested in ZoneTabControl hold values as fields, so their instance methods
 * can be handed out as predicates, comparisons and event handlers. The match classes feed searches
 * over tasks, grid rows, columns, pins and register items. TaskComparers supplies one comparison
 * method per task property, with Ascending and Owner set before sorting. The handler classes
 * forward menu, toolbar and dialog events to ZoneTabControl members, or edit the owner's pin, its
 * column headers and the project's dirty state directly. Fields must be assigned before any method
 * runs, because the methods read them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ClosedXML.Excel;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class ZoneTabControl : UserControl
{
    /// <summary>
    /// Finds the grid row whose Tag is this exact task; Tag is typed object, so == compares
    /// references, not task Ids.
    /// </summary>
    private sealed class RowTagMatch
    {
        public TaskItem Task;
        internal bool Matches(DataGridViewRow row)
        {
            return row.Tag == Task;
        }
    }
    /// <summary>
    /// Predicate for the direct children of Task, the tasks whose ParentTaskId equals Task.Id.
    /// </summary>
    private sealed class ChildTaskMatch1
    {
        public TaskItem Task;
        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            // A task with no parent never matches: a null ParentTaskId gives false, and one equal
            // to Task.Id gives true. Grandchildren do not match, because only the immediate parent
            // Id is compared.
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }
    /// <summary>
    /// Same direct-child test as ChildTaskMatch1, applied against this class's own Task field.
    /// </summary>
    private sealed class ChildTaskMatch2
    {
        public TaskItem Task;
        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }
    /// <summary>
    /// Both methods apply the identical direct-child test to the same Task, so either one can be
    /// passed where a predicate is expected.
    /// </summary>
    private sealed class ChildTaskMatchPair
    {
        public TaskItem Task;
        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
        internal bool IsChildOther(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }
    /// <summary>
    /// Direct-child test again, identical in result to ChildTaskMatch1.
    /// </summary>
    private sealed class ChildTaskMatch3
    {
        public TaskItem Task;
        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }
    /// <summary>
    /// Each OnClickN forwards a menu click to one ZoneTabControl method. Only OnClick6 passes the
    /// captured Task; the others ignore it and the event arguments.
    /// </summary>
    private sealed class TaskMenuHandlers
    {
        public ZoneTabControl Owner;

        public TaskItem Task;

        internal void OnClick1(object sender, EventArgs e)
        {
            Owner.k();
        }

        internal void OnClick2(object sender, EventArgs e)
        {
            Owner.L();
        }

        internal void OnClick3(object sender, EventArgs e)
        {
            Owner.J();
        }

        internal void OnClick4(object sender, EventArgs e)
        {
            Owner.q();
        }

        internal void OnClick5(object sender, EventArgs e)
        {
            Owner.r();
        }

        internal void OnClick6(object sender, EventArgs e)
        {
            Owner.b(Task);
        }

        internal void OnClick7(object sender, EventArgs e)
        {
            Owner.j();
        }

        internal void OnClick8(object sender, EventArgs e)
        {
            Owner.K();
        }
    }

    private sealed class TaskIdMatch
    {
        public Guid? Id;
        public Predicate<TaskItem> Predicate;
        /// <summary>
        /// Id must have a value when this runs: Id.Value throws InvalidOperationException on a null
        /// Id instead of returning false.
        /// </summary>
        internal bool Matches(TaskItem item)
        {
            return item.Id == Id.Value;
        }
    }

    /// <summary>
    /// Non-nullable counterpart of TaskIdMatch that matches the task whose Id equals Id, with no
    /// null case to handle.
    /// </summary>
    private sealed class GuidTaskMatch
    {
        public Guid Id;
        internal bool Matches(TaskItem item)
        {
            return item.Id == Id;
        }
    }

    /// <summary>
    /// Direct-child predicate with the same null rule, where a parentless task gives false.
    /// </summary>
    private sealed class ChildTaskMatch4
    {
        public TaskItem Task;
        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }

    private sealed class ChildTaskMatch5
    {
        public TaskItem Task;
        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }

    /// <summary>
    /// Index is the column's position in the grid's Columns collection and does not change when the
    /// user drags columns.
    /// </summary>
    private sealed class ColumnIndexMatch
    {
        public int Index;
        internal bool Matches(DataGridViewColumn column)
        {
            return column.Index == Index;
        }
    }

    /// <summary>
    /// DisplayIndex is the on-screen order, which changes when columns are reordered; this finds
    /// the column currently shown at that position.
    /// </summary>
    private sealed class ColumnDisplayIndexMatch
    {
        public int DisplayIndex;
        internal bool Matches(DataGridViewColumn column)
        {
            return column.DisplayIndex == DisplayIndex;
        }
    }

    private sealed class ColumnAfterMatch
    {
        public DataGridViewColumn Column;
        internal bool Matches(DataGridViewColumn column)
        {
            // The >= test includes Column itself: with Column at display index 3, columns at 3, 4
            // and 5 match, while those at 0 to 2 do not.
            return column.DisplayIndex >= Column.DisplayIndex;
        }
    }

    private sealed class ChildTaskMatch6
    {
        public TaskItem Task;
        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }

    /// <summary>
    /// Matches by Id rather than by reference, so a different Pin object carrying the same Id is
    /// also found.
    /// </summary>
    private sealed class PinIdMatch
    {
        public Pin Pin;
        internal bool Matches(Pin item)
        {
            return item.Id == Pin.Id;
        }
    }

    /// <summary>
    /// Three tests relative to one Task: whether an item is its parent, its predecessor or one of
    /// its direct children.
    /// </summary>
    private sealed class TaskRelationMatch
    {
        public TaskItem Task;
        internal bool IsParent(TaskItem item)
        {
            // Requires Task.ParentTaskId to have a value, since Value throws
            // InvalidOperationException on null.
            return item.Id == Task.ParentTaskId.Value;
        }

        internal bool IsPredecessor(TaskItem item)
        {
            Guid id = item.Id;
            Guid? predecessorTaskId = Task.PredecessorTaskId;
            // A task without a predecessor matches nothing here, whereas IsParent throws when the
            // parent Id is missing.
            if (!predecessorTaskId.HasValue)
            {
                return false;
            }
            return id == predecessorTaskId.GetValueOrDefault();
        }

        internal bool IsChild(TaskItem item)
        {
            Guid? parentTaskId = item.ParentTaskId;
            Guid id = Task.Id;
            if (!parentTaskId.HasValue)
            {
                return false;
            }
            return parentTaskId.GetValueOrDefault() == id;
        }
    }

    private sealed class WorkTypeMatch
    {
        public string WorkType;
        internal bool Matches(DocsRegisterItem item)
        {
            // Trimmed, case-insensitive comparison, so " Concrete " matches "concrete". A null
            // item WorkType stays null and never equals the trimmed filter. The WorkType field
            // itself must not be null, because Trim is called on it directly.
            return string.Equals(item.WorkType?.Trim(), WorkType.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Keyboard and title-bar wiring for a modal dialog; Dialog and OkButton must be set before any
    /// handler runs.
    /// </summary>
    private sealed class DialogKeyHandlers
    {
        public Form Dialog;
        public Button OkButton;

        internal void OnHandleCreated(object sender, EventArgs e)
        {
            // Runs once the native window exists, so Dialog.Handle refers to the real window when
            // the title bar theme from ThemeManager.IsDark is applied.
            ThemeManager.ApplyTitleBarTheme(Dialog.Handle, ThemeManager.IsDark);
        }

        internal void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // SuppressKeyPress keeps Escape from reaching the focused control, and the dialog
                // then closes with Cancel as its result.
                e.SuppressKeyPress = true;
                Dialog.DialogResult = DialogResult.Cancel;
                Dialog.Close();
            }
        }

        internal void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter submits through OkButton.PerformClick, so the button's own Click handlers
            // run as if it were clicked. Suppression keeps the keystroke out of the editor, and
            // plain Enter falls through to it.
            if (e.Control && e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                OkButton.PerformClick();
                return;
            }
            // Escape raised by the editor gets the same Cancel-and-close handling as OnKeyDown.
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Dialog.DialogResult = DialogResult.Cancel;
                Dialog.Close();
            }
        }
    }

    /// <summary>
    /// Same Escape, Ctrl+Enter and title bar behaviour as DialogKeyHandlers, bound to its own
    /// Dialog and OkButton.
    /// </summary>
    private sealed class DialogKeyHandlers2
    {
        public Form Dialog;
        public Button OkButton;

        internal void OnHandleCreated(object sender, EventArgs e)
        {
            ThemeManager.ApplyTitleBarTheme(Dialog.Handle, ThemeManager.IsDark);
        }

        internal void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Dialog.DialogResult = DialogResult.Cancel;
                Dialog.Close();
            }
        }

        internal void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                OkButton.PerformClick();
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Dialog.DialogResult = DialogResult.Cancel;
                Dialog.Close();
            }
        }
    }

    /// <summary>
    /// Per-column context menu state; Owner, Column and HeaderText must be set before the menu's
    /// handlers fire.
    /// </summary>
    private sealed class ColumnHeaderMenu
    {
        public ZoneTabControl Owner;
        public DataGridViewColumn Column;
        public string HeaderText;
        internal string GetHeader(string key, string fallback)
        {
            string value;
            // A header the user renamed is stored in the pin's ColumnHeaders under key and takes
            // precedence. Only when none exists is localized text used, looked up by a fixed
            // prefix plus key, with fallback as the default.
            if (!Owner._pin.ColumnHeaders.TryGetValue(key, out value))
            {
                return Zalroren.Services.LocalizationService.T(aua.ben.VE() + key, fallback);
            }
            return value;
        }

        internal void OnSortAscending(object sender, EventArgs e)
        {
            // Both sort handlers pass the column's Name rather than its header text, so sorting
            // keeps working after a rename.
            Owner.A(Column.Name, asc: true);
        }

        internal void OnSortDescending(object sender, EventArgs e)
        {
            Owner.A(Column.Name, asc: false);
        }

        internal void OnCommand1(object sender, EventArgs e)
        {
            Owner.U();
        }

        internal void OnCommand2(object sender, EventArgs e)
        {
            Owner.U();
        }

        internal void OnRename(object sender, EventArgs e)
        {
            string text2 = ZoneTabControl.B((Zalroren.Services.LocalizationService.IsEnglish ? aua.ben.aUb() : aua.ben.aUB()) + HeaderText + aua.ben.wf(), HeaderText);
            // A null result from B leaves everything unchanged; any other string, even an empty
            // one, becomes the header.
            if (text2 != null)
            {
                // Keyed by Column.Name, the same key GetHeader reads, so the new text overrides
                // the localized header from then on. The project is marked dirty before l() runs.
                Owner._pin.ColumnHeaders[Column.Name] = text2;
                Owner._projectService.MarkDirty();
                Owner.l();
            }
        }
    }

    /// <summary>
    /// Pairs one value with its ColumnHeaderMenu; a click passes that menu's column Name and this
    /// Value to Owner.a.
    /// </summary>
    private sealed class ColumnValueMenuItem
    {
        public string Value;
        public ColumnHeaderMenu Menu;

        internal void OnClick(object sender, EventArgs e)
        {
            Menu.Owner.a(Menu.Column.Name, Value);
        }
    }

    /// <summary>
    /// Comparison methods for sorting tasks by one property. Ascending picks the order by swapping
    /// the operands rather than negating the result. Text properties use current-culture,
    /// case-insensitive comparison, in which null sorts before any string when ascending.
    /// </summary>
    private sealed class TaskComparers
    {
        public bool Ascending;
        public ZoneTabControl Owner;
        internal int CompareTitle(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Title, first.Title, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Title, second.Title, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Sorts by the parent task's Title. A task without ParentTaskId, or whose parent Id is not
        /// found in the pin's Tasks, gets the same fallback text, so all such tasks sort together.
        /// </summary>
        internal int CompareParent(TaskItem first, TaskItem second)
        {
            // ParentLookupPair carries both tasks so that Find can take its IsFirstParent and
            // IsSecondParent methods as predicates; the HasValue checks guard their
            // ParentTaskId.Value reads.
            ParentLookupPair lookup = new ParentLookupPair();
            lookup.First = first;
            lookup.Second = second;
            string text = !lookup.First.ParentTaskId.HasValue ? aua.ben.BG() : (Owner._pin.Tasks.Find(lookup.IsFirstParent)?.Title ?? aua.ben.BG());
            string text2 = !lookup.Second.ParentTaskId.HasValue ? aua.ben.BG() : (Owner._pin.Tasks.Find(lookup.IsSecondParent)?.Title ?? aua.ben.BG());
            if (!Ascending)
            {
                return string.Compare(text2, text, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(text, text2, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareWorkType(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.WorkType, first.WorkType, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.WorkType, second.WorkType, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareAssignee(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Assignee, first.Assignee, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Assignee, second.Assignee, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareStatus(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Status, first.Status, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Status, second.Status, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareStart(TaskItem first, TaskItem second)
        {
            // Effective dates are computed against the pin's whole task list, so one task's sort
            // position can depend on other tasks.
            DateTime? effectiveStartDate = first.GetEffectiveStartDate(Owner._pin.Tasks);
            DateTime? effectiveStartDate2 = second.GetEffectiveStartDate(Owner._pin.Tasks);
            // Missing dates count as later than any date, so they sort last when ascending and
            // first when descending. For example, ascending with first null and second set returns
            // 1, moving first after second; two nulls compare equal.
            if (!effectiveStartDate.HasValue && !effectiveStartDate2.HasValue)
            {
                return 0;
            }
            if (!effectiveStartDate.HasValue)
            {
                if (!Ascending)
                {
                    return -1;
                }
                return 1;
            }
            if (!effectiveStartDate2.HasValue)
            {
                if (!Ascending)
                {
                    return 1;
                }
                return -1;
            }
            if (!Ascending)
            {
                return effectiveStartDate2.Value.CompareTo(effectiveStartDate.Value);
            }
            return effectiveStartDate.Value.CompareTo(effectiveStartDate2.Value);
        }

        internal int CompareDuration(TaskItem first, TaskItem second)
        {
            // A missing duration counts as 0. Ascending, null versus 3 gives 0.CompareTo(3) = -1,
            // so the task without a duration comes first, tied with any task of 0 days.
            int num = first.DurationDays ?? 0;
            int num2 = second.DurationDays ?? 0;
            if (!Ascending)
            {
                return num2.CompareTo(num);
            }
            return num.CompareTo(num2);
        }

        internal int CompareEnd(TaskItem first, TaskItem second)
        {
            DateTime? effectiveEndDate = first.GetEffectiveEndDate(Owner._pin.Tasks);
            DateTime? effectiveEndDate2 = second.GetEffectiveEndDate(Owner._pin.Tasks);
            // Same null handling as CompareStart: tasks with no effective end date sort after
            // dated ones when ascending and before them when descending.
            if (!effectiveEndDate.HasValue && !effectiveEndDate2.HasValue)
            {
                return 0;
            }
            if (!effectiveEndDate.HasValue)
            {
                if (!Ascending)
                {
                    return -1;
                }
                return 1;
            }
            if (!effectiveEndDate2.HasValue)
            {
                if (!Ascending)
                {
                    return 1;
                }
                return -1;
            }
            if (!Ascending)
            {
                return effectiveEndDate2.Value.CompareTo(effectiveEndDate.Value);
            }
            return effectiveEndDate.Value.CompareTo(effectiveEndDate2.Value);
        }

        internal int CompareTotalQuantity(TaskItem first, TaskItem second)
        {
            // Quantities are compared as text, not as numbers, so "10" sorts before "9" when
            // ascending.
            if (!Ascending)
            {
                return string.Compare(second.TotalQuantity, first.TotalQuantity, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.TotalQuantity, second.TotalQuantity, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareActualQuantity(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.ActualQuantity, first.ActualQuantity, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.ActualQuantity, second.ActualQuantity, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareWorkforce(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Workforce, first.Workforce, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Workforce, second.Workforce, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareMethod(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Method, first.Method, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Method, second.Method, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareMaterial(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Material, first.Material, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Material, second.Material, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareDesignSpec(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.DesignSpec, first.DesignSpec, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.DesignSpec, second.DesignSpec, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareSupervisor(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Supervisor, first.Supervisor, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Supervisor, second.Supervisor, StringComparison.CurrentCultureIgnoreCase);
        }

        internal int CompareNotes(TaskItem first, TaskItem second)
        {
            if (!Ascending)
            {
                return string.Compare(second.Notes, first.Notes, StringComparison.CurrentCultureIgnoreCase);
            }
            return string.Compare(first.Notes, second.Notes, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Holds the two tasks CompareParent is comparing. Each method reads ParentTaskId.Value, so it
    /// requires that task to have a parent.
    /// </summary>
    private sealed class ParentLookupPair
    {
        public TaskItem First;
        public TaskItem Second;
        internal bool IsFirstParent(TaskItem item)
        {
            return item.Id == First.ParentTaskId.Value;
        }

        internal bool IsSecondParent(TaskItem item)
        {
            return item.Id == Second.ParentTaskId.Value;
        }
    }

    /// <summary>
    /// Single-task form of the parent test, with the same requirement that Task.ParentTaskId has a
    /// value.
    /// </summary>
    private sealed class ParentLookup
    {
        public TaskItem Task;
        internal bool IsParent(TaskItem item)
        {
            return item.Id == Task.ParentTaskId.Value;
        }
    }

    /// <summary>
    /// Header and toolbar handlers share HeaderPanel, ToolbarPanel, Toolbar and Owner, which must
    /// be set before the first paint, resize or click event.
    /// </summary>
    private sealed class HeaderHandlers
    {
        public Panel HeaderPanel;

        public ZoneTabControl Owner;

        public Panel ToolbarPanel;

        public ToolStrip Toolbar;

        internal void OnHeaderPaint(object sender, PaintEventArgs e)
        {
            using Pen pen = new Pen(ThemeManager.Border);
            // Draws a one-pixel bottom border at Height - 1, the last row inside the panel; a line
            // at Height would fall outside the client area.
            e.Graphics.DrawLine(pen, 0, HeaderPanel.Height - 1, HeaderPanel.Width, HeaderPanel.Height - 1);
        }

        internal void OnColorSwatchPaint(object sender, PaintEventArgs e)
        {
            // Fills a 19 by 19 square, inset 2 pixels, with the pin's color and outlines it: a
            // translucent white edge in the dark theme, translucent black otherwise. Any
            // exception, such as a HexColor that ColorTranslator cannot parse, is swallowed, so
            // the swatch goes unpainted and the control's paint does not fail.
            try
            {
                using SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml(Owner._pin.HexColor));
                e.Graphics.FillRectangle(brush, 2, 2, 19, 19);
                using Pen pen = new Pen(ThemeManager.IsDark ? Color.FromArgb(200, 255, 255, 255) : Color.FromArgb(120, 0, 0, 0));
                e.Graphics.DrawRectangle(pen, 2, 2, 19, 19);
            }
            catch
            {
            }
        }

        internal void OnColorClick(object sender, EventArgs e)
        {
            using ThemedColorDialog themedColorDialog = new ThemedColorDialog(ColorTranslator.FromHtml(Owner._pin.HexColor), LocalizationService.IsEnglish ? aua.ben.aUc() : aua.ben.aUC());
            // Opens the themed picker on the pin's current color; only an OK result changes
            // anything.
            if (themedColorDialog.ShowDialog(Owner) == DialogResult.OK)
            {
                // Stores the choice as an HTML color string, the same format the swatch parses.
                // The pin is updated before the toggle button is invalidated, efa is raised and
                // _pictureBox repaints, so all of them see the new color.
                Owner._pin.HexColor = ColorTranslator.ToHtml(themedColorDialog.SelectedColor);
                Owner._projectService.MarkDirty();
                Owner._toggleButton.Invalidate();
                Owner.efa?.Invoke(Owner._pin);
                Owner._pictureBox?.Invalidate();
            }
        }

        internal void OnNameChanged(object sender, EventArgs e)
        {
            // Trims the name before storing it, marks the project dirty, and then raises efb if
            // anything is subscribed.
            Owner._pin.Name = Owner.txtZoneName.Text.Trim();
            Owner._projectService.MarkDirty();
            Owner.efb?.Invoke();
        }

        internal void OnNotesClick(object sender, EventArgs e)
        {
            Owner.ShowNotePlanEditor();
        }

        internal void OnHeaderResize(object sender, EventArgs e)
        {
            if (Owner._filterButton != null)
            {
                // Keeps the filter button right-aligned 6 pixels from the header's edge at y 36,
                // never left of x 180. For example, width 400 with an 80-pixel button gives x 314,
                // while width 200 gives 114, clamped to 180.
                Owner._filterButton.Location = new Point(Math.Max(180, HeaderPanel.Width - Owner._filterButton.Width - 6), 36);
            }
        }

        internal void OnToolbarPaint(object sender, PaintEventArgs e)
        {
            using Pen pen = new Pen(ThemeManager.Border);
            e.Graphics.DrawLine(pen, 0, ToolbarPanel.Height - 1, ToolbarPanel.Width, ToolbarPanel.Height - 1);
        }

        /// <summary>
        /// Creates a text-only toolbar button whose click runs action, appends it to Toolbar, and
        /// returns it so the caller can keep a reference.
        /// </summary>
        internal ToolStripButton AddButton(string text, Action action)
        {
            ToolStripButton item = new ToolStripButton(text, null, delegate
            {
                action();
            })
            {
                DisplayStyle = ToolStripItemDisplayStyle.Text
            };
            Toolbar.Items.Add(item);
            return item;
        }

        internal void OnClickJ1(object sender, EventArgs e)
        {
            Owner.j();
        }

        internal void OnClickJ2(object sender, EventArgs e)
        {
            Owner.j();
        }

        internal void OnClickK(object sender, EventArgs e)
        {
            Owner.K();
        }

        internal void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            // A zoom at or below 1.02 counts as unzoomed: 1.01 snaps to 1 and eia resets to
            // PointF.Empty, while 1.5 is kept. The picture box repaints either way.
            if (Owner._zoneZoom <= 1.02f)
            {
                Owner._zoneZoom = 1f;
                Owner.eia = PointF.Empty;
            }
            Owner._pictureBox?.Invalidate();
        }
    }

    /// <summary>
    /// Static holder for a shared string predicate; StringFilter stays null until something assigns
    /// it.
    /// </summary>
    private static class DelegateCache
    {
        public static Func<string, bool> StringFilter;
    }
}
