/*
 * Two captured-value helpers: bbl matches the pin a captured pin links to, and bbm scales unit
 * coordinates into a captured rectangle.
 */
using System.Drawing;
using System.Windows.Forms;
using Zalroren.Models;
namespace Zalroren.Controls
{
 public partial class FloorPlanControl : UserControl
 {
  private sealed class bbl
  {public Zalroren.Models.Pin dxj;public bbl(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxj.LinkedPinId.Value;}}
  /// <summary>
  /// Example: point (0.5, 0.25) in a rectangle at (10, 20) sized 100x40 maps to (60, 30).
  /// </summary>
  private sealed class bbm
  {public System.Drawing.RectangleF dxk;public bbm(){}internal System.Drawing.PointF A(System.Drawing.PointF l){return new System.Drawing.PointF(dxk.Left+(l.X*dxk.Width),dxk.Top+(l.Y*dxk.Height));}}
 }
}
