using System.Drawing;
using System.Windows.Forms;
using Zalroren.Models;
namespace Zalroren.Controls
{
 public partial class FloorPlanControl : UserControl
 {
  private sealed partial class bbk
  {internal bool b(Zalroren.Models.Pin l){return l.IsLinked==false;}internal float A(System.Drawing.PointF l){return l.X;}internal float a(System.Drawing.PointF l){return l.X;}internal float B(System.Drawing.PointF l){return l.Y;}internal float b(System.Drawing.PointF l){return l.Y;}internal float C(System.Drawing.PointF l){return l.X;}internal float c(System.Drawing.PointF l){return l.Y;}internal float D(System.Drawing.PointF l){return l.X;}internal float d(System.Drawing.PointF l){return l.Y;}internal System.Drawing.PointF a(System.Drawing.Point l){return new System.Drawing.PointF(l.X,l.Y);}internal bool C(Zalroren.Models.Pin l){return l.IsLinked==false;}internal bool c(Zalroren.Models.Pin l){return l.IsLinked==false;}internal float E(System.Drawing.PointF l){return l.X;}internal float e(System.Drawing.PointF l){return l.Y;}internal float F(System.Drawing.PointF l){return l.X;}internal float f(System.Drawing.PointF l){return l.Y;}}
  }
}
