#pragma warning disable CS0169
#pragma warning disable CS0414
#pragma warning disable CS8600
#pragma warning disable CS8602
#pragma warning disable CS8604
#pragma warning disable CS8618
#pragma warning disable CS8620
using Zalroren.Models; using Zalroren.Controls; using Zalroren.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
namespace Zalroren.Forms;
public partial class MainForm : Form
{
    private sealed partial class UiHandlers
    {
        public MainForm Host;

        public Panel ToggleButtonPanel;

        internal void MenuAction1_Click(object sender, EventArgs e)
        {
            Host.b();
        }

        internal void MenuAction2_Click(object sender, EventArgs e)
        {
            Host.C();
        }

        internal void MenuAction3_Click(object sender, EventArgs e)
        {
            Host.c();
        }

        internal void MenuAction4_Click(object sender, EventArgs e)
        {
            Host.d();
        }

        internal void MenuAction5_Click(object sender, EventArgs e)
        {
            Host.E();
        }

        internal void MenuAction6_Click(object sender, EventArgs e)
        {
            Host.q();
        }

        internal void Exit_Click(object sender, EventArgs e)
        {
            Host.Close();
        }

        internal void Undo_Click(object sender, EventArgs e)
        {
            Host.Undo();
        }

        internal void Redo_Click(object sender, EventArgs e)
        {
            Host.Redo();
        }

        internal void ToggleHeatmap_Click(object sender, EventArgs e)
        {
            Host.cwo.HeatmapMode = !Host.cwo.HeatmapMode;
            Host.cxn.Checked = Host.cwo.HeatmapMode;
            Host.cwo.Refresh();
        }

        internal void MenuAction7_Click(object sender, EventArgs e)
        {
            Host.V();
        }

        internal void ToggleTaskCallouts_Click(object sender, EventArgs e)
        {
            Host.cwo.ShowTaskCallouts = !Host.cwo.ShowTaskCallouts;
            Host.cxp.Checked = !Host.cwo.ShowTaskCallouts;
            if (Host.czg != null)
            {
                Host.czg.Checked = Host.cwo.ShowTaskCallouts;
            }

            Host.k();
            Host.cwo.Refresh();
        }

        internal void FitView_Click(object sender, EventArgs e)
        {
            ZoneTabControl zoneTab = Host.l();
            if (zoneTab != null)
            {
                zoneTab.FitImage(true);
            }
            else
            {
                Host.cwo.ResetView();
            }
        }

        internal void MenuAction8_Click(object sender, EventArgs e)
        {
            Host.ae();
        }

        internal void MenuAction9_Click(object sender, EventArgs e)
        {
            Host.z();
        }

        internal void MenuAction10_Click(object sender, EventArgs e)
        {
            Host.aF();
        }

        internal void MenuAction11_Click(object sender, EventArgs e)
        {
            Host.af();
        }

        internal void ToggleFullScreen_Click(object sender, EventArgs e)
        {
            Host.ToggleFullScreen();
        }

        internal void MenuAction12_Click(object sender, EventArgs e)
        {
            Host.a((string)null);
        }

        internal void MenuAction13_Click(object sender, EventArgs e)
        {
            Host.Z();
        }

        internal void MenuAction14_Click(object sender, EventArgs e)
        {
            Host.aA();
        }

        internal void MenuAction15_Click(object sender, EventArgs e)
        {
            Host.aa();
        }

        internal void MenuAction16_Click(object sender, EventArgs e)
        {
            Host.y();
        }

        internal void MenuAction17_Click(object sender, EventArgs e)
        {
            Host.ab();
        }

        internal void MenuAction18_Click(object sender, EventArgs e)
        {
            Host.aD();
        }

        internal void MenuAction19_Click(object sender, EventArgs e)
        {
            Host.a(close_after: false);
        }

        internal void MenuAction20_Click(object sender, EventArgs e)
        {
            Host.ad();
        }

        internal void MenuAction21_Click(object sender, EventArgs e)
        {
            Host.aE();
        }

        internal void Panel_Paint(object sender, PaintEventArgs e)
        {
            Host.A(e.Graphics);
        }

        internal void Tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Host.cwl.SelectedIndex == 0 && Host.cwo != null)
            {
                Host.cwo.ClearThumbnailCache();
                Host.cwo.Invalidate();
                Host.RefreshZoneList();
            }

            Host.h();
            Host.L();
            Host.F();
            Host.UpdateStatusBarImageName();
        }

        internal void StepBack_Click(object sender, EventArgs e)
        {
            Host.A(-1);
        }

        internal void MenuAction22_Click(object sender, EventArgs e)
        {
            Host.e();
        }

        internal void StepForward_Click(object sender, EventArgs e)
        {
            Host.A(1);
        }

        internal void MenuAction23_Click(object sender, EventArgs e)
        {
            Host.f();
        }

        internal void ApplyZoomText()
        {
            if (Host.cwo == null)
            {
                return;
            }

            string text = Host.czl.Text.Trim().Replace(aua.ben.bp(), aua.ben.BG());
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) || float.TryParse(text, out result))
            {
                result = Math.Clamp(result, 5f, 1000f);
                Host.cwo.SetZoom(result / 100f);
                Host.czl.Text = $"{(int)Math.Round(result)}{aua.ben.bp()}";
            }
            else
            {
                Host.czl.Text = $"{(int)Math.Round(Host.cwo.Zoom * 100f)}{aua.ben.bp()}";
            }
        }

        internal void ZoomBox_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                ApplyZoomText();
                Host.cwo?.Focus();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                if (Host.cwo != null)
                {
                    Host.czl.Text = $"{(int)Math.Round(Host.cwo.Zoom * 100f)}{aua.ben.bp()}";
                }

                Host.cwo?.Focus();
            }
        }

        internal void ZoomBox_Leave(object s, EventArgs e)
        {
            ApplyZoomText();
        }

        internal void ZoomBox_Enter(object s, EventArgs e)
        {
            Host.czl.SelectAll();
        }

        internal void AddZoomPreset(string text, float zoom)
        {
            ZoomPresetHandler preset = new ZoomPresetHandler();
            preset.dbd = this;
            preset.dbc = zoom;
            ToolStripMenuItem value = new ToolStripMenuItem(text, null, preset.A);
            Host.czm.DropDownItems.Add(value);
        }

        internal void ActualSize_Click(object sender, EventArgs e)
        {
            Host.cwo.SetZoomActualSize();
        }

        internal void FitPage_Click(object sender, EventArgs e)
        {
            Host.cwo.FitPage();
        }

        internal void FitWidth_Click(object sender, EventArgs e)
        {
            Host.cwo.FitWidth();
        }

        internal void MenuAction24_Click(object sender, EventArgs e)
        {
            Host.R();
        }

        internal void ZoomIn_Click(object sender, EventArgs e)
        {
            if (!Host.czs)
            {
                Host.cwo.Zoom *= 1.2f;
            }
        }

        internal void MenuAction25_Click(object sender, EventArgs e)
        {
            Host.s();
        }

        internal void StatusStrip_Layout(object sender, LayoutEventArgs e)
        {
            int width = Host.czh.ClientSize.Width;
            if (!Host.cyz.Visible)
            {
                Host.czi.AutoSize = true;
                Host.czj.Spring = true;
                return;
            }

            int centerWidth = ((Host.cyy.Visible ? Host.cyy.Width : 0) + (Host.cyz.Visible ? Host.cyz.Width : 0) + (Host.cza.Visible ? Host.cza.Width : 0));
            int sideWidth = Math.Max(0, (width - centerWidth) / 2);
            Host.czi.AutoSize = false;
            Host.czi.Width = Math.Max(20, sideWidth - 6);
            Host.czj.Spring = false;
            Host.czj.Width = 0;
        }

        internal void AdjustSplitter(object sender, EventArgs e)
        {
            try
            {
                if (Host.cwn.Width > 400)
                {
                    Host.cwn.SplitterDistance = Math.Max(100, Host.cwn.Width - 320);
                }
            }
            catch
            {
            }
        }

        internal void MenuAction26_Click(object sender, EventArgs e)
        {
            Host.i();
        }

        internal void MenuAction27_Click(object sender, EventArgs e)
        {
            Host.i();
        }

        internal void MenuAction28_Click(object sender, EventArgs e)
        {
            Host.J();
        }

        internal void MenuAction29_Click(object sender, EventArgs e)
        {
            Host.j();
        }

        internal void MenuAction30_Click(object sender, EventArgs e)
        {
            Host.K();
        }

        internal void MenuAction31_Click(object sender, EventArgs e)
        {
            Host.I();
        }

        internal void SheetMenu_DropDownOpening(object sender, EventArgs e)
        {
            Host.cyw.Enabled = Host.cwi.ActiveSheet != null && Host.cwi.ActiveSheet.Photos.Count >= 2;
        }

        internal void AddPoint_Click(object sender, EventArgs e)
        {
            Host.A(PinShapeType.Point, LocalizationService.T(aua.ben.kE(), aua.ben.kb()));
        }

        internal void AddPointTool_Click(object sender, EventArgs e)
        {
            Host.A(PinShapeType.Point, LocalizationService.T(aua.ben.kE(), aua.ben.kb()));
        }

        internal void AddRectangle_Click(object sender, EventArgs e)
        {
            Host.A(PinShapeType.Rectangle, LocalizationService.T(aua.ben.kf(), aua.ben.kG()));
        }

        internal void AddCircle_Click(object sender, EventArgs e)
        {
            Host.A(PinShapeType.Circle, LocalizationService.T(aua.ben.kH(), aua.ben.kh()));
        }

        internal void AddArrow_Click(object sender, EventArgs e)
        {
            Host.A(PinShapeType.Arrow, LocalizationService.T(aua.ben.ki(), aua.ben.aCF()));
        }

        internal void AddLine_Click(object sender, EventArgs e)
        {
            Host.A(PinShapeType.Line, LocalizationService.T(aua.ben.kK(), aua.ben.aTB()));
        }

        internal void AddCloud_Click(object sender, EventArgs e)
        {
            Host.A(PinShapeType.Cloud, LocalizationService.T(aua.ben.kN(), aua.ben.aCf()));
        }

        internal void MenuAction32_Click(object sender, EventArgs e)
        {
            Host.G();
        }

        internal void MenuAction33_Click(object sender, EventArgs e)
        {
            Host.g();
        }

        internal void OnShapeToolChanged(PinShapeType shapeType)
        {
            if (shapeType == PinShapeType.Point)
            {
                Host.czc.Text = LocalizationService.T(aua.ben.kB(), aua.ben.kb());
                Host.czi.Text = LocalizationService.T(aua.ben.kc(), aua.ben.kD());
            }
        }

        internal void OnCanvasChanged()
        {
            Host.S();
            Host.h();
        }

        internal void OnCanvasRefreshed()
        {
            Host.h();
        }

        internal void OnPinSelected(Pin pin)
        {
            Host.B(pin);
        }

        internal void OnPinActivated(Pin pin)
        {
            Host.b(pin);
        }

        internal void OnPinHovered(Pin pin)
        {
            if (pin != null)
            {
                Host.cwp.ShowPinThumbnail(pin);
            }
        }

        internal void OnBeforePinEdit()
        {
            Host.cwi.RecordSnapshot();
        }

        internal void OnBeforePinMove()
        {
            Host.cwi.RecordSnapshot();
        }

        internal void OnPinEdited(Pin pin)
        {
            if (Host.cyx != null && Host.cyx.IsAvatar)
            {
                pin.SyncLegacyMarkupFromPlan(Host.cyx.Id);
            }

            Host.cwi.MarkDirty();
            Host.W();
        }

        internal void OnPinChanged(Pin pin)
        {
            Host.cwi.RecordSnapshot();
            if (Host.cyx != null && Host.cyx.IsAvatar)
            {
                pin.SyncLegacyMarkupFromPlan(Host.cyx.Id);
            }

            Host.cwi.MarkDirty();
            Host.W();
            Host.cwp.ShowPinThumbnail(pin);
        }

        internal void ShowPinThumbnail(Pin pin)
        {
            Host.cwp.ShowPinThumbnail(pin);
        }

        internal void OnShapeDrawn(PinShapeType shapeType, float relX, float relY, float relWidth, float relHeight, List<PointF> relPoints)
        {
            LinkedPinSelection selection = new LinkedPinSelection();
            if (!Host.aC())
            {
                return;
            }

            selection.dbe = Host.cwo.SelectedPin ?? Host.cwp.SelectedPin;
            selection.dbe = Host.cwo.SelectedPin ?? Host.cwp.SelectedPin;
            if (!Host.cwo.DuplicateMode && selection.dbe != null && Host.cyx != null)
            {
                Guid id = Host.cyx.Id;
                bool isPrimaryPlan = Host.cyx.IsAvatar || (Host.cwi.ActiveSheet?.Photos?.Count > 0 && Host.cwi.ActiveSheet.Photos[0].Id == id);
                PinPlanMarkup planMarkup = selection.dbe.GetPlanMarkup(id, isPrimaryPlan);
                if (planMarkup.RelX < 0f || planMarkup.RelY < 0f)
                {
                    Host.cwi.RecordSnapshot();
                    PinPlanMarkup pinPlanMarkup = selection.dbe.EnsurePlanMarkup(id, isPrimaryPlan);
                    pinPlanMarkup.RelX = relX;
                    pinPlanMarkup.RelY = relY;
                    pinPlanMarkup.ShapeType = shapeType;
                    pinPlanMarkup.RelWidth = relWidth;
                    pinPlanMarkup.RelHeight = relHeight;
                    pinPlanMarkup.RelPoints = ((relPoints != null) ? new List<PointF>(relPoints) : new List<PointF>());
                    if (isPrimaryPlan)
                    {
                        selection.dbe.SyncLegacyMarkupFromPlan(id);
                    }

                    Host.cwi.MarkDirty();
                    Host.cwo.SelectedPins.Clear();
                    Host.cwo.SelectedPins.Add(selection.dbe);
                    Host.cwo.SelectedPin = selection.dbe;
                    Host.cwo.ActivePinId = selection.dbe.Id;
                    Host.cwo.Refresh();
                    Host.cwp.RefreshPinGrid();
                    Host.cwp.SelectPin(selection.dbe);
                    Host.W();
                    return;
                }

                if (Host.cwo.HoldPinMode)
                {
                    Pin targetPin;
                    if (!selection.dbe.IsLinked)
                    {
                        targetPin = selection.dbe;
                    }
                    else
                    {
                        FloorPlanSheet activeSheet = Host.cwi.ActiveSheet;
                        targetPin = activeSheet?.Pins.FirstOrDefault(selection.A);
                        if (targetPin == null)
                        {
                            targetPin = selection.dbe;
                        }
                    }

                    Pin holdPin = targetPin;
                    Host.A(holdPin, relX, relY, shapeType, relWidth, relHeight, relPoints);
                    return;
                }
            }

            Host.cwi.RecordSnapshot();
            int existingCount = Host.cwi.ActiveSheet?.Pins.Count((Pin p) => !p.IsLinked) ?? 0;
            int pinNumber = existingCount + 1;
            string name = shapeType switch
            {
                PinShapeType.Rectangle => $"{LocalizationService.T(aua.ben.ko(), aua.ben.kP())}{aua.ben.oP()}{pinNumber}", 
                PinShapeType.Circle => $"{LocalizationService.T(aua.ben.kQ(), aua.ben.kq())}{aua.ben.oP()}{pinNumber}", 
                PinShapeType.Arrow => $"{LocalizationService.T(aua.ben.kr(), aua.ben.kS())}{aua.ben.oP()}{pinNumber}", 
                PinShapeType.Line => $"{LocalizationService.T(aua.ben.kT(), aua.ben.aTb())}{aua.ben.oP()}{pinNumber}", 
                PinShapeType.Polygon => $"{LocalizationService.T(aua.ben.ku(), aua.ben.kV())}{aua.ben.oP()}{pinNumber}", 
                PinShapeType.Cloud => $"{LocalizationService.T(aua.ben.kW(), aua.ben.CG())}{aua.ben.oP()}{pinNumber}", 
                _ => $"{LocalizationService.T(aua.ben.kX(), aua.ben.bN())}{aua.ben.oP()}{pinNumber}", 
            };
            string hexColor = shapeType switch
            {
                PinShapeType.Rectangle => aua.ben.Cj(), 
                PinShapeType.Circle => aua.ben.aNy(), 
                PinShapeType.Arrow => aua.ben.pg(), 
                PinShapeType.Line => aua.ben.aNx(), 
                PinShapeType.Cloud => aua.ben.rH(), 
                _ => aua.ben.aNz(), 
            };
            bool usesLegacyMarkup = Host.cyx?.IsAvatar ?? true;
            Pin newPin = new Pin
            {
                Name = name,
                RelX = (usesLegacyMarkup ? relX : (-1f)),
                RelY = (usesLegacyMarkup ? relY : (-1f)),
                ShapeType = shapeType,
                RelWidth = relWidth,
                RelHeight = relHeight,
                RelPoints = ((relPoints != null) ? new List<PointF>(relPoints) : new List<PointF>()),
                HexColor = hexColor
            };
            if (Host.cyx != null)
            {
                PinPlanMarkup newMarkup = newPin.EnsurePlanMarkup(Host.cyx.Id, false);
                newMarkup.RelX = relX;
                newMarkup.RelY = relY;
                newMarkup.ShapeType = shapeType;
                newMarkup.RelWidth = relWidth;
                newMarkup.RelHeight = relHeight;
                newMarkup.RelPoints = ((relPoints != null) ? new List<PointF>(relPoints) : new List<PointF>());
                if (usesLegacyMarkup)
                {
                    newPin.SyncLegacyMarkupFromPlan(Host.cyx.Id);
                }
            }

            if (selection.dbe != null)
            {
                int selectedIndex = Host.cwi.ActiveSheet.Pins.FindIndex(selection.a);
                if (selectedIndex >= 0)
                {
                    Host.cwi.ActiveSheet.Pins.Insert(selectedIndex + 1, newPin);
                }
                else
                {
                    Host.cwi.ActiveSheet.Pins.Add(newPin);
                }
            }
            else
            {
                Host.cwi.ActiveSheet.Pins.Add(newPin);
            }

            Host.cwi.MarkDirty();
            Host.cwo.SetPins(Host.cwi.ActiveSheet.Pins);
            Host.cwo.SelectedPin = newPin;
            Host.cwo.ActivePinId = newPin.Id;
            Host.cwp.RefreshPinGrid();
            Host.W();
        }

        internal void ToggleButtonPanel_Paint(object s, PaintEventArgs e)
        {
            using Pen pen = new Pen(ThemeManager.Border, 1f);
            e.Graphics.DrawLine(pen, 0, 0, 0, ToggleButtonPanel.Height);
        }

        internal void ToggleButtonPanel_Click(object sender, EventArgs e)
        {
            Host.TogglePinList();
        }

        internal void ToggleButtonLabel_Click(object sender, EventArgs e)
        {
            Host.TogglePinList();
        }

        internal void ToggleButton_MouseEnter(object sender, EventArgs e)
        {
            Host.czv.ForeColor = ThemeManager.Primary;
            ToggleButtonPanel.BackColor = ThemeManager.Surface;
        }

        internal void ToggleButton_MouseLeave(object sender, EventArgs e)
        {
            Host.czv.ForeColor = ThemeManager.TextMuted;
            ToggleButtonPanel.BackColor = ThemeManager.SurfaceAlt;
        }

        internal void MenuAction34_Click(object sender, EventArgs e)
        {
            Host.v();
        }

        internal void CloseSimulation_Click(object sender, EventArgs e)
        {
            Host.dag = false;
            Host.dad.Stop();
            Host.cwo.SimulationDate = null;
            Host.czw.Visible = false;
            if (Host.cxo != null)
            {
                Host.cxo.Checked = false;
            }

            Host.czx.Text = aua.ben.xI();
            Host.cwo.Refresh();
        }

        internal void SimulationSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Host.dad != null)
            {
                Host.dad.Interval = Host.dab.SelectedIndex switch
                {
                    1 => 200, 
                    2 => 80, 
                    _ => 400, 
                };
            }
        }

        internal void SimulationTrack_ValueChanged(object sender, EventArgs e)
        {
            if (!(Host.dae > Host.daf) && Host.czy.Value >= 0)
            {
                DateTime dateTime = Host.dae.AddDays(Host.czy.Value);
                Host.cwo.SimulationDate = dateTime;
                Host.czz.Text = $"{aua.ben.Vm()}{dateTime.ToString(aua.ben.bQ())}";
                Host.cwo.Refresh();
            }
        }

        internal void SimulationTimer_Tick(object sender, EventArgs e)
        {
            if (Host.czy.Value < Host.czy.Maximum)
            {
                Host.czy.Value++;
                return;
            }

            Host.dag = false;
            Host.dad.Stop();
            Host.czx.Text = aua.ben.xI();
        }

        internal PinPlanMarkup GetActiveMarkup(Pin pin)
        {
            return Host.cwo.GetActiveMarkup(pin);
        }

        internal void OnSheetSelected(FloorPlanSheet sheet)
        {
            if (Host.aC())
            {
                Host.a(sheet);
            }
        }

        internal void OnSheetChanged(FloorPlanSheet sheet)
        {
            Host.W();
        }

        internal void OnSheetRenamed(FloorPlanSheet sheet, string name)
        {
            Host.i();
        }

        internal void OnSheetImageChanged(FloorPlanSheet sheet, string path)
        {
            Host.aB();
        }

        internal void OnSheetAdded(FloorPlanSheet sheet)
        {
            Host.W();
            Host.A(sheet);
        }

        internal void OnPinListSelected(Pin pin)
        {
            LinkedChildFilter closure = new LinkedChildFilter();
            closure.dbf = pin;
            List<Pin> list = new List<Pin>();
            if (Host.cyx != null)
            {
                PinPlanMarkup planMarkup = Host.cwo.GetActiveMarkup(closure.dbf);
                if (planMarkup.RelX >= 0f && planMarkup.RelY >= 0f)
                {
                    list.Add(closure.dbf);
                }

                foreach (Pin item in Host.cwi.ActiveSheet.Pins.Where(closure.A).ToList())
                {
                    PinPlanMarkup itemMarkup = Host.cwo.GetActiveMarkup(item);
                    if (itemMarkup.RelX >= 0f && itemMarkup.RelY >= 0f)
                    {
                        list.Add(item);
                    }
                }
            }

            if (list.Count > 0)
            {
                Host.cwo.SelectPins(list);
            }
            else
            {
                Host.cwo.SelectedPins.Clear();
                Host.cwo.SelectedPin = closure.dbf;
                Host.cwo.ActivePinId = closure.dbf.Id;
                Host.cwo.Refresh();
            }

            Host.cwp.ShowPinThumbnail(closure.dbf);
        }

        internal void OnPinListActivated(Pin pin)
        {
            Host.B(pin);
        }

        internal void OnPinDeleteRequested(Pin pin)
        {
            if (Host.aC())
            {
                Host.C(pin);
            }
        }

        internal void OnPinListEdited(Pin pin)
        {
            Host.cwo.Refresh();
            Host.cwi.MarkDirty();
            Host.W();
            Host.L();
        }

        internal void OnPinPropertiesChanged(Pin pin)
        {
            Host.cwi.RecordSnapshot();
            if (Host.cyx != null && Host.cyx.IsAvatar)
            {
                pin.SyncLegacyMarkupFromPlan(Host.cyx.Id);
            }

            Host.cwi.MarkDirty();
            Host.cwo.Refresh();
            Host.W();
        }
    }
}
