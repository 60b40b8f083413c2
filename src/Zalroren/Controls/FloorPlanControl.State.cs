/*
 * Closure classes that each capture one or two values for pin predicates, point projections and
 * menu handlers used by the floor plan control. Most compare a pin's Id with a captured Guid, or
 * with a captured pin's Id or LinkedPinId. Two map normalized points into a captured rectangle.
 * bbu holds the control and one pin and routes menu clicks: toggling the callout flag, starting
 * grid edit, or passing the pin to an optional callback field on the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Compression;
using System.Text.Json;
using Zalroren.Models;
namespace Zalroren.Controls
{
 public partial class FloorPlanControl : UserControl
 {
  private sealed class bbo
  {public System.Guid dxm;public bbo(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxm;}}
  private sealed class bbp
  {public System.Guid dxn;public bbp(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxn;}}
  /// <summary>
  /// Besides the linked-pin match, both projections pass a point's X and Y to the captured
  /// control's A and return the resulting integer Point.
  /// </summary>
  private sealed class bbq
  {public Zalroren.Models.Pin dxo;public FloorPlanControl dxp;public bbq(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxo.LinkedPinId.Value;}internal System.Drawing.Point A(System.Drawing.PointF l){return dxp.A(l.X,l.Y);}internal System.Drawing.Point a(System.Drawing.PointF l){return dxp.A(l.X,l.Y);}}
  private sealed class bbr
  {public Zalroren.Models.Pin dxq;public FloorPlanControl dxr;public bbr(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxq.LinkedPinId.Value;}internal System.Drawing.Point A(System.Drawing.PointF l){return dxr.A(l.X,l.Y);}}
  private sealed class bbs
  {public Zalroren.Models.Pin dxs;public bbs(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxs.LinkedPinId.Value;}}
  private sealed class bbt
  {public System.Guid dxt;public bbt(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxt;}}
  /// <summary>
  /// The callout toggle flips HideCallout on the markup from GetActiveMarkup when there is one and
  /// copies the result onto the pin, so both flags agree; with no markup only the pin's flag flips,
  /// and the control is then invalidated to repaint. Each callback handler copies the field into a
  /// local before the null check, so a callback cleared between the check and the call is never
  /// invoked as null.
  /// </summary>
  private sealed class bbu
  {public FloorPlanControl dxu;public Zalroren.Models.Pin dxv;public bbu(){}internal void A(object l,System.EventArgs m){Zalroren.Models.PinPlanMarkup n=dxu.GetActiveMarkup(dxv);if(n!=null){n.HideCallout=!n.HideCallout;dxv.HideCallout=n.HideCallout;}else{dxv.HideCallout=!dxv.HideCallout;}dxu.Invalidate();}internal void a(object l,System.EventArgs m){dxu.StartGridEdit(dxv);}internal void B(object l,System.EventArgs m){System.Action<Zalroren.Models.Pin> n=dxu.dua;if(n!=null){n(dxv);}}internal void b(object l,System.EventArgs m){System.Action<Zalroren.Models.Pin> n=dxu.dub;if(n!=null){n(dxv);}}internal void C(object l,System.EventArgs m){System.Action<Zalroren.Models.Pin> n=dxu.d;if(n!=null){n(dxv);}}internal void c(object l,System.EventArgs m){System.Action<Zalroren.Models.Pin> n=dxu.D;if(n!=null){n(dxv);}}internal void D(object l,System.EventArgs m){System.Action<Zalroren.Models.Pin> n=dxu.due;if(n!=null){n(dxv);}}internal void d(object l,System.EventArgs m){dxu.a(dxv);}internal void E(object l,System.EventArgs m){System.Action<Zalroren.Models.Pin> n=dxu.dug;if(n!=null){n(dxv);}}}
  /// <summary>
  /// A matches the captured pin, the pin it links to, or any pin linked to the same anchor, where
  /// the anchor is the captured pin's link target or, if it is unlinked, the pin itself. Example:
  /// if B and C both link to A, capturing B matches B, A and C; capturing A matches A, B and C.
  /// </summary>
  private sealed class bbv
  {public Zalroren.Models.Pin dxw;public bbv(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxw.Id||(dxw.LinkedPinId.HasValue&&l.Id==dxw.LinkedPinId.Value)||(l.LinkedPinId.HasValue&&l.LinkedPinId.Value==(dxw.LinkedPinId??dxw.Id));}internal bool a(Zalroren.Models.Pin l){return l.Id==dxw.Id;}}
  private sealed class bbw
  {public Zalroren.Models.Pin dxx;public bbw(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxx.Id;}}
  /// <summary>
  /// A keeps float precision, while a truncates each coordinate with an int cast: (0.5, 0.5) in a
  /// rectangle at (0, 0) sized 3x3 gives (1.5, 1.5) and (1, 1).
  /// </summary>
  private sealed class bbx
  {public System.Drawing.Rectangle dxy;public bbx(){}internal System.Drawing.PointF A(System.Drawing.PointF l){return new System.Drawing.PointF(dxy.Left+(l.X*dxy.Width),dxy.Top+(l.Y*dxy.Height));}internal System.Drawing.Point a(System.Drawing.PointF l){return new System.Drawing.Point((int)(dxy.Left+(l.X*dxy.Width)),(int)(dxy.Top+(l.Y*dxy.Height)));}}
  private sealed class bby
  {public Zalroren.Models.Pin dxz;public bby(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dxz.LinkedPinId.Value;}}
  private sealed class bbz
  {public System.Guid dya;public bbz(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dya;}}
  private sealed class bca
  {public Zalroren.Models.Pin dyb;public bca(){}internal bool A(Zalroren.Models.Pin l){return l.Id==dyb.Id;}}
 }
}
