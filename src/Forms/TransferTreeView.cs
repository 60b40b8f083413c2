/*
 * A TreeView that keeps its own set of multi-selected nodes and draws over the native painting
 * after each WM_PAINT. The set changes on Ctrl-clicks and plain clicks, or through
 * SetMultiSelectedNodes; every change calls Invalidate, which leads to the next paint. The same
 * pass draws an insertion line at DragTargetNode, above or below it as DragInsertBelow says.
 * Outside code sets those two properties, and setting them does not repaint by itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zalroren.Forms
{
    public class TransferTreeView : TreeView
    {
        /// <summary>
        /// The Win32 paint message, which WndProc checks for.
        /// </summary>
        private const int WM_PAINT = 15;

        public TreeNode DragTargetNode { get; set; }
        public bool DragInsertBelow { get; set; }

        public TransferTreeView()
        {
            DoubleBuffered = true;
        }

        // Multi-selection support — drawn as highlighted bars overlay
        private readonly HashSet<TreeNode> _multiSelected = new HashSet<TreeNode>();
        public IReadOnlyCollection<TreeNode> MultiSelectedNodes => _multiSelected;

        /// <summary>
        /// Replaces the whole set, keeping only non-null nodes of this tree; the HashSet drops
        /// duplicates.
        /// </summary>
        public void SetMultiSelectedNodes(IEnumerable<TreeNode> nodes)
        {
            _multiSelected.Clear();
            foreach (var n in nodes)
                if (n != null && n.TreeView == this)
                    _multiSelected.Add(n);
            Invalidate();
        }

        public void ClearMultiSelection()
        {
            // Skips the repaint when there is nothing to clear.
            if (_multiSelected.Count > 0)
            {
                _multiSelected.Clear();
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var hit = GetNodeAt(e.Location);
            if (hit != null)
            {
                // Ctrl+click: toggle node in/out of multi-selection
                if (ModifierKeys.HasFlag(Keys.Control))
                {
                    // Ctrl-click toggles the node and leaves the other selected nodes alone.
                    if (_multiSelected.Contains(hit))
                        _multiSelected.Remove(hit);
                    else
                        _multiSelected.Add(hit);
                    Invalidate();
                }
                // Shift+click: do NOT clear the multi-selection.
                // Plain click on unselected node (or with several selected): reset to the clicked node.
                else if (!ModifierKeys.HasFlag(Keys.Shift))
                {
                    // A plain click on the only selected node changes nothing and does not
                    // repaint; otherwise the set becomes just that node.
                    if (_multiSelected.Count > 1 || !_multiSelected.Contains(hit))
                    {
                        _multiSelected.Clear();
                        _multiSelected.Add(hit);
                        Invalidate();
                    }
                }
            }
            // Runs after the set is updated, so the native selection and events still happen for
            // every click.
            base.OnMouseDown(e);
        }

        protected override void WndProc(ref Message m)
        {
            // The native paint runs first so the overlay is drawn on top of it.
            base.WndProc(ref m);

            // An empty tree gets no overlay or drag line.
            if (m.Msg == WM_PAINT && Nodes.Count > 0)
            {
                try
                {
                    using (var g = Graphics.FromHwnd(Handle))
                    {
                        // Multi-selection overlay — translucent blue full-row highlight
                        if (_multiSelected.Count > 0)
                        {
                            using (var selBrush = new SolidBrush(Color.FromArgb(85, 41, 128, 185)))
                            using (var selPen = new Pen(Color.FromArgb(180, 41, 128, 185), 1f))
                            using (var accentBrush = new SolidBrush(Color.FromArgb(41, 128, 185)))
                            {
                                foreach (var n in _multiSelected)
                                {
                                    // Nodes removed from the tree or hidden by collapsing stay in
                                    // the set but are not drawn.
                                    if (n.TreeView != this || !n.IsVisible) continue;
                                    var b = n.Bounds;
                                    int left = Math.Max(2, b.Left - 4);
                                    // The bar widens to reach near the right edge, e.g. Left 40,
                                    // Width 100, client width 300 gives left 36 and width 260,
                                    // ending at 296.
                                    int width = Math.Max(b.Width + 8, ClientRectangle.Width - left - 4);
                                    var rect = new Rectangle(left, b.Top, width, b.Height);
                                    g.FillRectangle(selBrush, rect);
                                    g.DrawRectangle(selPen, rect);
                                    // Left accent bar
                                    g.FillRectangle(accentBrush, left, b.Top, 3, b.Height);
                                }
                            }
                        }
                        if (DragTargetNode != null && DragTargetNode.TreeView == this)
                        {
                            var bounds = DragTargetNode.Bounds;
                            // An insert-below line sits on the node's bottom edge, otherwise on
                            // its top edge.
                            int y = DragInsertBelow ? bounds.Bottom : bounds.Top;
                            // Skip when the insert line would fall outside the client area.
                            if (y < 0 || y > ClientRectangle.Height) return;
                            // Starts 14 px left of the node but never closer than 6 px to the
                            // edge, e.g. Left 20 gives 6 and Left 50 gives 36.
                            int x = Math.Max(6, bounds.Left - 14);
                            int right = ClientRectangle.Width - 6;
                            using var pen = new Pen(Color.FromArgb(41, 128, 185), 2.5f);
                            g.DrawLine(pen, x, y, right, y);
                            // Small filled circle at the left end of the line
                            using var dot = new SolidBrush(Color.FromArgb(41, 128, 185));
                            int r = 4;
                            // Circle of radius 4 centred on the line's left end.
                            g.FillEllipse(dot, x - r, y - r, r * 2, r * 2);
                        }
                    }
                }
                catch { }
            }
        }
    }
}
