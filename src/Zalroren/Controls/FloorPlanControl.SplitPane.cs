/*
 * Holds a captured prefix and tests whether a string starts with it.
 */
using System.Windows.Forms;
namespace Zalroren.Controls
{
 public partial class FloorPlanControl : UserControl
 {
  private sealed class bbn
  {public string dxl;public bbn(){}internal bool A(string l){return l.StartsWith(dxl);}}
 }
}
