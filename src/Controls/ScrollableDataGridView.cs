/*
 * Extends the grid with two keyboard events and with horizontal scrolling by mouse. Shift+Delete,
 * and Enter in the ColAdditionalDesc column of the last row, close any active edit before raising
 * their events. Horizontal wheel messages reach ScrollHorizontal through an application-wide
 * message filter and through WndProc, and Shift with the vertical wheel reaches it through
 * OnMouseWheel. Under Mono, ScrollHorizontal moves only the scroll bar, and OnPaint turns the
 * bar's offset into the first column to draw; elsewhere it steps
 * FirstDisplayedScrollingColumnIndex.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zalroren.Controls
{
    public class ScrollableDataGridView : DataGridView, IMessageFilter
    {
        /// <summary>
        /// The signed wheel delta of this message sits in the high word of WParam.
        /// </summary>
        private const int WM_MOUSEHWHEEL = 0x020E;

        public event Action? EnterOnLastTaskTitle;
        public event Action? ShiftDeletePressed;

        /// <summary>
        /// The filter sees messages bound for any window of the application, so the window under
        /// the cursor decides whether this grid should scroll.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(Point p);

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shift+Delete → aktif edit modunu kapat, event fırlat
            if (keyData == (Keys.Shift | Keys.Delete))
            {
                // Ending the edit first commits the editor's text to the cell before handlers run.
                if (IsCurrentCellInEditMode)
                    EndEdit();
                ShiftDeletePressed?.Invoke();
                // Returning true consumes the key, so the grid's own Delete handling does not run.
                return true;
            }

            // Enter → Son satırın Ek Açıklama hücresindeyse event fırlat
            if ((keyData & Keys.KeyCode) == Keys.Enter && (keyData & (Keys.Control | Keys.Alt)) == Keys.None && CurrentCell != null)
            {
                if (CurrentCell.OwningColumn?.Name == "ColAdditionalDesc" &&
                    CurrentRow != null && CurrentRow.Index == RowCount - 1)
                {
                    // Event öncesi aktif edit modunu kapat
                    if (IsCurrentCellInEditMode)
                        EndEdit();
                    EnterOnLastTaskTitle?.Invoke();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        // As .NET's grid: Tab reaches KeyDown (Mono takes it as a dialog key) and a key that KeyDown handled goes no further
        protected override bool IsInputKey(Keys keyData) => (keyData & (Keys.KeyCode | Keys.Alt | Keys.Control)) == Keys.Tab && !StandardTab || base.IsInputKey(keyData);
        /// <summary>
        /// An already handled key stops here; a Left key that MonoLeftKey handled skips the base
        /// grid's handling.
        /// </summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e) => e.Handled || MonoLeftKey(e) || base.ProcessDataGridViewKey(e);

        // Mono's grid scrolls by whole columns and counts the hidden ones as shown: its scroll bar stops short of the last columns, a current cell
        // at the right end leaves only the last ones in view, Left stops at a hidden column and FirstDisplayedScrollingColumnIndex does not scroll.
        // Under Mono the grid paints from the first shown column that its scroll bar reaches, Left skips hidden columns, Shift+wheel moves the bar.
        private static readonly FieldInfo? MonoFirstColumn = typeof(DataGridView).GetField("first_col_index", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Recomputed on each access: only visible columns, in on-screen order.
        /// </summary>
        private DataGridViewColumn[] ShownColumns => Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToArray();
        /// <summary>
        /// This is the highest value a drag can reach. For example, Maximum 999 and LargeChange 300
        /// give 700.
        /// </summary>
        private int MonoScrollMax => Math.Max(0, HorizontalScrollBar.Maximum - HorizontalScrollBar.LargeChange + 1);

        protected override void OnPaint(PaintEventArgs e)
        {
            if (MonoFirstColumn != null && ShownColumns is { Length: > 0 } shown)
            {
                int offset = HorizontalScrollBar.Visible ? Math.Min(HorizontalScrollBar.Value, MonoScrollMax) : 0, first = 0;
                // The loop advances to the first column whose left edge is at or past the offset,
                // and it never goes past the last shown column. For example, widths 100, 150 and
                // 200 with offset 120 give first = 2.
                for (int left = 0; left < offset && first < shown.Length - 1; first++) left += shown[first].Width;
                // Written just before base painting, so the grid draws from that column.
                MonoFirstColumn.SetValue(this, shown[first].DisplayIndex);
            }
            base.OnPaint(e);
        }

        private bool MonoLeftKey(KeyEventArgs e)
        {
            // This is the nearest visible column left of the current cell; it is null at the
            // leftmost column, so base handling runs.
            var previous = MonoFirstColumn != null && e.KeyData == Keys.Left && CurrentCell != null ? ShownColumns.LastOrDefault(c => c.DisplayIndex < CurrentCell.OwningColumn.DisplayIndex) : null;
            if (previous != null) CurrentCell = CurrentRow!.Cells[previous.Index];
            return previous != null;
        }

        public ScrollableDataGridView()
        {
            DoubleBuffered = true;
            // Each change is clamped to MonoScrollMax and triggers a repaint, so OnPaint remaps
            // the first column.
            if (MonoFirstColumn != null) HorizontalScrollBar.ValueChanged += (_, _) => { HorizontalScrollBar.Value = Math.Min(HorizontalScrollBar.Value, MonoScrollMax); Invalidate(); };
            // Registration is application-wide and is paired with RemoveMessageFilter in Dispose.
            Application.AddMessageFilter(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEHWHEEL && IsHandleCreated && Visible)
            {
                IntPtr hWnd = WindowFromPoint(Cursor.Position);
                if (hWnd != IntPtr.Zero)
                {
                    // FromChildHandle also matches child windows such as an editing control; the
                    // loop then climbs parents to test whether the window lies inside this grid.
                    Control? ctrl = Control.FromChildHandle(hWnd) ?? Control.FromHandle(hWnd);
                    while (ctrl != null && ctrl != this)
                        ctrl = ctrl.Parent;

                    if (ctrl == this)
                    {
                        short delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                        ScrollHorizontal(delta > 0 ? 1 : -1);
                        // Returning true drops the message, so WndProc does not scroll a second
                        // time.
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEHWHEEL)
            {
                short delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                ScrollHorizontal(delta > 0 ? 1 : -1);
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                // The sign is reversed: wheel down (negative delta) scrolls right.
                ScrollHorizontal(e.Delta < 0 ? 1 : -1);
                // Marking the event handled keeps the wheel from also being passed on to the
                // parent.
                if (e is HandledMouseEventArgs hArgs)
                    hArgs.Handled = true;
                return;
            }
            base.OnMouseWheel(e);
        }

        public void ScrollHorizontal(int direction)
        {
            try
            {
                if (MonoFirstColumn != null)
                {
                    // The bar moves by SmallChange, clamped to the range 0 to MonoScrollMax; the
                    // ValueChanged handler then repaints.
                    HorizontalScrollBar.Value = Math.Max(0, Math.Min(MonoScrollMax, HorizontalScrollBar.Value + direction * HorizontalScrollBar.SmallChange));
                    return;
                }
                int currentIndex = FirstDisplayedScrollingColumnIndex;
                // The value is negative when no scrolling column is displayed.
                if (currentIndex < 0) return;

                int nextIndex = currentIndex;

                if (direction > 0)
                {
                    // Both loops step by column Index, not DisplayIndex, and skip hidden and
                    // frozen columns.
                    for (int i = currentIndex + 1; i < ColumnCount; i++)
                    {
                        if (Columns[i].Visible && !Columns[i].Frozen)
                        {
                            nextIndex = i;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = currentIndex - 1; i >= 0; i--)
                    {
                        if (Columns[i].Visible && !Columns[i].Frozen)
                        {
                            nextIndex = i;
                            break;
                        }
                    }
                }

                // At either end no other column is found, so nothing changes.
                if (nextIndex != currentIndex && Columns[nextIndex].Visible && !Columns[nextIndex].Frozen)
                {
                    FirstDisplayedScrollingColumnIndex = nextIndex;
                }
            }
            catch { }
        }
    }
}
