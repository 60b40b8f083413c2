/*
 * Picture box set to paint itself fully double-buffered, ignoring background erase and redrawing
 * whenever it is resized.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Zalroren.Controls;

internal sealed class ZoneCanvasBox : PictureBox
{
    public ZoneCanvasBox()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, value: true);
        DoubleBuffered = true;
    }
}
