/*
 * Event handlers for the main form's menus, toolbar, zoom box, status strip, simulation panel,
 * pin-list toggle strip and canvas and pin-list callbacks, most of which forward to methods on
 * Host. Every handler reaches the form through Host, so Host (and ToggleButtonPanel for the
 * toggle-strip handlers) must be assigned before any event is wired. Handlers that change pins
 * follow one order: RecordSnapshot before the change, then MarkDirty and NotifyUnsaved after it,
 * and sometimes a legacy-markup sync when the shown photo is an avatar. OnShapeDrawn has three
 * outcomes. It places an unplaced selected pin, passes the shape on in hold-pin mode, or creates a
 * new pin and inserts it right after the selection.
 */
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
        /// <summary>
        /// Form whose controls and services every handler reads and changes; if it is unset, the
        /// first event throws NullReferenceException.
        /// </summary>
        public MainForm Host;

        /// <summary>
        /// Strip that toggles the pin list; the paint and hover handlers below draw on it and
        /// recolor it.
        /// </summary>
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
            Host.ShowProjectInfo();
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
            // Flips heatmap mode and copies the new state to the menu check, so the two never
            // drift; Refresh repaints at once instead of waiting for the next paint.
            Host.floorPlanControl.HeatmapMode = !Host.floorPlanControl.HeatmapMode;
            Host.menuHeatmap.Checked = Host.floorPlanControl.HeatmapMode;
            Host.floorPlanControl.Refresh();
        }

        internal void MenuAction7_Click(object sender, EventArgs e)
        {
            Host.ToggleSimulation();
        }

        internal void ToggleTaskCallouts_Click(object sender, EventArgs e)
        {
            Host.floorPlanControl.ShowTaskCallouts = !Host.floorPlanControl.ShowTaskCallouts;
            // The menu item is a "hide" item, so its check is the inverse of ShowTaskCallouts,
            // while the toolbar button mirrors the flag directly. The button may not exist, hence
            // the null check.
            Host._hideTaskCalloutsMenuItem.Checked = !Host.floorPlanControl.ShowTaskCallouts;
            if (Host._taskCalloutsButton != null)
            {
                Host._taskCalloutsButton.Checked = Host.floorPlanControl.ShowTaskCallouts;
            }

            Host.k();
            Host.floorPlanControl.Refresh();
        }

        internal void FitView_Click(object sender, EventArgs e)
        {
            // When Host.l() returns a zone tab, only that tab's image is fitted; otherwise the
            // main floor plan view is reset.
            ZoneTabControl zoneTab = Host.l();
            if (zoneTab != null)
            {
                zoneTab.FitImage(true);
            }
            else
            {
                Host.floorPlanControl.ResetView();
            }
        }

        internal void MenuAction8_Click(object sender, EventArgs e)
        {
            Host.TogglePinList();
        }

        internal void MenuAction9_Click(object sender, EventArgs e)
        {
            Host.ToggleTheme();
        }

        internal void MenuAction10_Click(object sender, EventArgs e)
        {
            Host.ToggleOrthoMode();
        }

        internal void MenuAction11_Click(object sender, EventArgs e)
        {
            Host.ShowTaskSearchPalette();
        }

        internal void ToggleFullScreen_Click(object sender, EventArgs e)
        {
            Host.ToggleFullScreen();
        }

        internal void MenuAction12_Click(object sender, EventArgs e)
        {
            // The cast to string picks the overload of a that takes a string while passing null.
            Host.a((string)null);
        }

        internal void MenuAction13_Click(object sender, EventArgs e)
        {
            Host.ImportCsvToRoot();
        }

        internal void MenuAction14_Click(object sender, EventArgs e)
        {
            Host.ExportCsvFromRoot();
        }

        internal void MenuAction15_Click(object sender, EventArgs e)
        {
            Host.ImportCsvForActiveZone();
        }

        internal void MenuAction16_Click(object sender, EventArgs e)
        {
            Host.ExportCsvForActiveZone();
        }

        internal void MenuAction17_Click(object sender, EventArgs e)
        {
            Host.ExportData();
        }

        internal void MenuAction18_Click(object sender, EventArgs e)
        {
            Host.ImportData();
        }

        internal void MenuAction19_Click(object sender, EventArgs e)
        {
            Host.a(close_after: false);
        }

        internal void MenuAction20_Click(object sender, EventArgs e)
        {
            Host.ShowKanban();
        }

        internal void MenuAction21_Click(object sender, EventArgs e)
        {
            Host.OptimizeProjectImages();
        }

        internal void Panel_Paint(object sender, PaintEventArgs e)
        {
            Host.A(e.Graphics);
        }

        internal void Tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the floor plan tab. Returning to it drops cached thumbnails and reloads
            // the zone list so changes made on other tabs show up; the calls after this block run
            // on every tab change.
            if (Host.tabControl.SelectedIndex == 0 && Host.floorPlanControl != null)
            {
                Host.floorPlanControl.ClearThumbnailCache();
                Host.floorPlanControl.Invalidate();
                Host.RefreshZoneList();
            }

            Host.h();
            Host.L();
            Host.F();
            Host.UpdateStatusBarImageName();
        }

        internal void StepBack_Click(object sender, EventArgs e)
        {
            // Steps by -1 here and by +1 in StepForward_Click, through the same Host.A(int).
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

        /// <summary>
        /// Commits the zoom box text as a percentage. The suffix string the box itself appends
        /// (aua.ben.bp()) is replaced before parsing, the value is clamped to 5–1000 and divided by
        /// 100. For example, "250" gives zoom 2.5 and text "250" plus suffix, "2000" is clamped to
        /// 1000 (zoom 10), and "3" is raised to 5 (zoom 0.05).
        /// </summary>
        internal void ApplyZoomText()
        {
            if (Host.floorPlanControl == null)
            {
                return;
            }

            string text = Host._zoomTextBox.Text.Trim().Replace(aua.ben.bp(), aua.ben.BG());
            // Invariant culture is tried first so "1.5" parses everywhere; the second TryParse
            // uses the current culture, so "1,5" parses where comma is the decimal separator.
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) || float.TryParse(text, out result))
            {
                result = Math.Clamp(result, 5f, 1000f);
                Host.floorPlanControl.SetZoom(result / 100f);
                Host._zoomTextBox.Text = $"{(int)Math.Round(result)}{aua.ben.bp()}";
            }
            else
            {
                // Unparsable text is discarded and the box shows the real zoom again, e.g. Zoom
                // 1.234 becomes 123.
                Host._zoomTextBox.Text = $"{(int)Math.Round(Host.floorPlanControl.Zoom * 100f)}{aua.ben.bp()}";
            }
        }

        internal void ZoomBox_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // SuppressKeyPress keeps Enter from reaching the text box. Moving focus to the
                // canvas then raises Leave, which runs ApplyZoomText a second time on text that is
                // already normalized, so the zoom does not change again.
                e.SuppressKeyPress = true;
                ApplyZoomText();
                Host.floorPlanControl?.Focus();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                // Escape throws away the typed text by rewriting the box from the current zoom,
                // without calling SetZoom.
                if (Host.floorPlanControl != null)
                {
                    Host._zoomTextBox.Text = $"{(int)Math.Round(Host.floorPlanControl.Zoom * 100f)}{aua.ben.bp()}";
                }

                Host.floorPlanControl?.Focus();
            }
        }

        internal void ZoomBox_Leave(object s, EventArgs e)
        {
            // Leaving the box also commits, so clicking elsewhere applies what was typed.
            ApplyZoomText();
        }

        internal void ZoomBox_Enter(object s, EventArgs e)
        {
            // Selecting all means the next keystroke replaces the whole value.
            Host._zoomTextBox.SelectAll();
        }

        internal void AddZoomPreset(string text, float zoom)
        {
            // Each preset gets its own handler object holding this instance and its zoom, so each
            // menu item keeps its own value. The handler's A method is the item's click handler
            // through the ToolStripMenuItem constructor.
            ZoomPresetHandler preset = new ZoomPresetHandler();
            preset.dbd = this;
            preset.dbc = zoom;
            ToolStripMenuItem value = new ToolStripMenuItem(text, null, preset.A);
            Host._zoomPresetBtn.DropDownItems.Add(value);
        }

        internal void ActualSize_Click(object sender, EventArgs e)
        {
            Host.floorPlanControl.SetZoomActualSize();
        }

        internal void FitPage_Click(object sender, EventArgs e)
        {
            Host.floorPlanControl.FitPage();
        }

        internal void FitWidth_Click(object sender, EventArgs e)
        {
            Host.floorPlanControl.FitWidth();
        }

        internal void MenuAction24_Click(object sender, EventArgs e)
        {
            Host.R();
        }

        internal void ZoomIn_Click(object sender, EventArgs e)
        {
            // While zoom is locked the click is ignored; otherwise each click multiplies by 1.2,
            // e.g. 1.0 to 1.2 to 1.44.
            if (!Host._zoomLocked)
            {
                Host.floorPlanControl.Zoom *= 1.2f;
            }
        }

        internal void MenuAction25_Click(object sender, EventArgs e)
        {
            Host.ToggleZoomLock();
        }

        internal void StatusStrip_Layout(object sender, LayoutEventArgs e)
        {
            int width = Host.statusStrip.ClientSize.Width;
            // With the photo navigator hidden, the labels return to normal sizing and the
            // peripheral label springs to fill the rest.
            if (!Host._planPhotoDropdown.Visible)
            {
                Host._statusLabel.AutoSize = true;
                Host._peripheralStatusLabel.Spring = true;
                return;
            }

            // Sums the visible navigator widths, then gives the status label half of what is left
            // minus 6 (at least 20), and shrinks the spring label to zero so the navigator sits
            // near the center. For example, width 800 with 24+200+24 gives side 276 and label 270.
            // If the navigator is wider than the strip, side is 0 and the label is 20.
            int centerWidth = ((Host._planPrevBtn.Visible ? Host._planPrevBtn.Width : 0) + (Host._planPhotoDropdown.Visible ? Host._planPhotoDropdown.Width : 0) + (Host._planNextBtn.Visible ? Host._planNextBtn.Width : 0));
            int sideWidth = Math.Max(0, (width - centerWidth) / 2);
            Host._statusLabel.AutoSize = false;
            Host._statusLabel.Width = Math.Max(20, sideWidth - 6);
            Host._peripheralStatusLabel.Spring = false;
            Host._peripheralStatusLabel.Width = 0;
        }

        internal void AdjustSplitter(object sender, EventArgs e)
        {
            try
            {
                // Only on splits wider than 400 px: it keeps about 320 px for the right panel,
                // with at least 100 on the left, e.g. width 1000 gives 680. SplitterDistance
                // throws when the value conflicts with the panel minimum sizes, and the empty
                // catch leaves the previous distance in place.
                if (Host.splitContainer.Width > 400)
                {
                    Host.splitContainer.SplitterDistance = Math.Max(100, Host.splitContainer.Width - 320);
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
            // This is evaluated each time the menu opens; photo management is enabled only when
            // the active sheet has two or more photos.
            Host._managePlanPhotosMenuItem.Enabled = Host.projectService.ActiveSheet != null && Host.projectService.ActiveSheet.Photos.Count >= 2;
        }

        internal void AddPoint_Click(object sender, EventArgs e)
        {
            // The menu and toolbar entries for a point pass the same shape and label, so both
            // behave the same way.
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
            // Only the point tool resets the split button caption and status hint; other shapes
            // leave them unchanged.
            if (shapeType == PinShapeType.Point)
            {
                Host._addPinSplitBtn.Text = LocalizationService.T(aua.ben.kB(), aua.ben.kb());
                Host._statusLabel.Text = LocalizationService.T(aua.ben.kc(), aua.ben.kD());
            }
        }

        internal void OnCanvasChanged()
        {
            Host.UpdateStatusIndicators();
            Host.h();
        }

        internal void OnCanvasRefreshed()
        {
            Host.h();
        }

        internal void OnPinSelected(Pin pin)
        {
            Host.OnPinSelected(pin);
        }

        internal void OnPinActivated(Pin pin)
        {
            Host.b(pin);
        }

        internal void OnPinHovered(Pin pin)
        {
            // A null hover (leaving all pins) is ignored, so the last thumbnail stays on screen.
            if (pin != null)
            {
                Host.pinListPanel.ShowPinThumbnail(pin);
            }
        }

        internal void OnBeforePinEdit()
        {
            // The snapshot is taken before the canvas edits the pin, so undo restores the state as
            // it was before the change; OnPinEdited therefore records none itself.
            Host.projectService.RecordSnapshot();
        }

        internal void OnBeforePinMove()
        {
            Host.projectService.RecordSnapshot();
        }

        internal void OnPinEdited(Pin pin)
        {
            // On an avatar photo the plan markup is copied back into the pin's legacy fields so
            // both stay consistent.
            if (Host.currentPhoto != null && Host.currentPhoto.IsAvatar)
            {
                pin.SyncLegacyMarkupFromPlan(Host.currentPhoto.Id);
            }

            Host.projectService.MarkDirty();
            Host.NotifyUnsaved();
        }

        internal void OnPinChanged(Pin pin)
        {
            // Unlike OnPinEdited, this path has no earlier snapshot, so it records one before the
            // sync and the dirty flag.
            Host.projectService.RecordSnapshot();
            if (Host.currentPhoto != null && Host.currentPhoto.IsAvatar)
            {
                pin.SyncLegacyMarkupFromPlan(Host.currentPhoto.Id);
            }

            Host.projectService.MarkDirty();
            Host.NotifyUnsaved();
            Host.pinListPanel.ShowPinThumbnail(pin);
        }

        internal void ShowPinThumbnail(Pin pin)
        {
            Host.pinListPanel.ShowPinThumbnail(pin);
        }

        internal void OnShapeDrawn(PinShapeType shapeType, float relX, float relY, float relWidth, float relHeight, List<PointF> relPoints)
        {
            // The closure object carries the selected pin in dbe; its A and a methods serve as the
            // predicates for FirstOrDefault and FindIndex below.
            LinkedPinSelection selection = new LinkedPinSelection();
            // When Host.aC() returns false the drawn shape is dropped before any snapshot or
            // change.
            if (!Host.aC())
            {
                return;
            }

            // The canvas selection wins, and the pin-list selection is the fallback.
            selection.dbe = Host.floorPlanControl.SelectedPin ?? Host.pinListPanel.SelectedPin;
            selection.dbe = Host.floorPlanControl.SelectedPin ?? Host.pinListPanel.SelectedPin;
            // Placing or holding applies only outside duplicate mode, with a selected pin and a
            // shown photo; anything else creates a new pin.
            if (!Host.floorPlanControl.DuplicateMode && selection.dbe != null && Host.currentPhoto != null)
            {
                Guid id = Host.currentPhoto.Id;
                // The current photo counts as the primary plan when it is an avatar or is the
                // first photo of the active sheet. For example, with photos [P0, P1], P0 is
                // primary and P1 is primary only if it is an avatar.
                bool isPrimaryPlan = Host.currentPhoto.IsAvatar || (Host.projectService.ActiveSheet?.Photos?.Count > 0 && Host.projectService.ActiveSheet.Photos[0].Id == id);
                PinPlanMarkup planMarkup = selection.dbe.GetPlanMarkup(id, isPrimaryPlan);
                // A negative position means the selected pin has no markup on this plan yet (new
                // pins are created with -1 below), so the drawn shape places that pin instead of
                // creating another.
                if (planMarkup.RelX < 0f || planMarkup.RelY < 0f)
                {
                    Host.projectService.RecordSnapshot();
                    PinPlanMarkup pinPlanMarkup = selection.dbe.EnsurePlanMarkup(id, isPrimaryPlan);
                    pinPlanMarkup.RelX = relX;
                    pinPlanMarkup.RelY = relY;
                    pinPlanMarkup.ShapeType = shapeType;
                    pinPlanMarkup.RelWidth = relWidth;
                    pinPlanMarkup.RelHeight = relHeight;
                    // The point list is copied so the pin does not share the list the canvas
                    // passed in.
                    pinPlanMarkup.RelPoints = ((relPoints != null) ? new List<PointF>(relPoints) : new List<PointF>());
                    if (isPrimaryPlan)
                    {
                        selection.dbe.SyncLegacyMarkupFromPlan(id);
                    }

                    Host.projectService.MarkDirty();
                    // The selection is narrowed to just the placed pin on both canvas and list, so
                    // the user sees which pin received the shape.
                    Host.floorPlanControl.SelectedPins.Clear();
                    Host.floorPlanControl.SelectedPins.Add(selection.dbe);
                    Host.floorPlanControl.SelectedPin = selection.dbe;
                    Host.floorPlanControl.ActivePinId = selection.dbe.Id;
                    Host.floorPlanControl.Refresh();
                    Host.pinListPanel.RefreshPinGrid();
                    Host.pinListPanel.SelectPin(selection.dbe);
                    Host.NotifyUnsaved();
                    return;
                }

                // In hold-pin mode a linked selection is replaced by the first active-sheet pin
                // matched by selection.A, falling back to the selection itself; the shape then
                // goes to Host.A for that pin.
                if (Host.floorPlanControl.HoldPinMode)
                {
                    Pin targetPin;
                    if (!selection.dbe.IsLinked)
                    {
                        targetPin = selection.dbe;
                    }
                    else
                    {
                        FloorPlanSheet activeSheet = Host.projectService.ActiveSheet;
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

            // New-pin path; the snapshot comes before the sheet's pin list changes so undo removes
            // the pin.
            Host.projectService.RecordSnapshot();
            // Only unlinked pins are counted, so with 3 unlinked and 2 linked pins the new name
            // ends in 4; with no active sheet the number is 1.
            int existingCount = Host.projectService.ActiveSheet?.Pins.Count((Pin p) => !p.IsLinked) ?? 0;
            int pinNumber = existingCount + 1;
            // Name is a localized prefix chosen by shape, a separator and the number; Point and
            // any unlisted shape share the default prefix.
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
            // Color is chosen by shape; Polygon has no case here, so it takes the default color
            // even though it has its own name.
            string hexColor = shapeType switch
            {
                PinShapeType.Rectangle => aua.ben.Cj(), 
                PinShapeType.Circle => aua.ben.aNy(), 
                PinShapeType.Arrow => aua.ben.pg(), 
                PinShapeType.Line => aua.ben.aNx(), 
                PinShapeType.Cloud => aua.ben.rH(), 
                _ => aua.ben.aNz(), 
            };
            // With no photo, or an avatar photo, the drawn position also goes into the pin's
            // top-level fields; otherwise those are -1 and the pin is placed only through its
            // per-plan markup.
            bool usesLegacyMarkup = Host.currentPhoto?.IsAvatar ?? true;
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
            if (Host.currentPhoto != null)
            {
                // The per-plan markup is created with isPrimaryPlan false and filled with the same
                // geometry, then mirrored to the legacy fields only in the avatar case.
                PinPlanMarkup newMarkup = newPin.EnsurePlanMarkup(Host.currentPhoto.Id, false);
                newMarkup.RelX = relX;
                newMarkup.RelY = relY;
                newMarkup.ShapeType = shapeType;
                newMarkup.RelWidth = relWidth;
                newMarkup.RelHeight = relHeight;
                newMarkup.RelPoints = ((relPoints != null) ? new List<PointF>(relPoints) : new List<PointF>());
                if (usesLegacyMarkup)
                {
                    newPin.SyncLegacyMarkupFromPlan(Host.currentPhoto.Id);
                }
            }

            // The new pin goes right after the selected pin (selection at index 2 puts it at 3),
            // and is appended when there is no selection or it is not found on the sheet.
            if (selection.dbe != null)
            {
                int selectedIndex = Host.projectService.ActiveSheet.Pins.FindIndex(selection.a);
                if (selectedIndex >= 0)
                {
                    Host.projectService.ActiveSheet.Pins.Insert(selectedIndex + 1, newPin);
                }
                else
                {
                    Host.projectService.ActiveSheet.Pins.Add(newPin);
                }
            }
            else
            {
                Host.projectService.ActiveSheet.Pins.Add(newPin);
            }

            Host.projectService.MarkDirty();
            // SetPins hands the updated list to the canvas before the new pin is selected, so the
            // selection refers to a pin the canvas knows.
            Host.floorPlanControl.SetPins(Host.projectService.ActiveSheet.Pins);
            Host.floorPlanControl.SelectedPin = newPin;
            Host.floorPlanControl.ActivePinId = newPin.Id;
            Host.pinListPanel.RefreshPinGrid();
            Host.NotifyUnsaved();
        }

        internal void ToggleButtonPanel_Paint(object s, PaintEventArgs e)
        {
            using Pen pen = new Pen(ThemeManager.Border, 1f);
            // Draws a 1 px theme border line down the strip's left edge; the using statement
            // disposes the pen after painting.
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
            // Hover highlight; MouseLeave restores the muted label and alternate surface colors.
            Host._collapseLabel.ForeColor = ThemeManager.Primary;
            ToggleButtonPanel.BackColor = ThemeManager.Surface;
        }

        internal void ToggleButton_MouseLeave(object sender, EventArgs e)
        {
            Host._collapseLabel.ForeColor = ThemeManager.TextMuted;
            ToggleButtonPanel.BackColor = ThemeManager.SurfaceAlt;
        }

        internal void MenuAction34_Click(object sender, EventArgs e)
        {
            Host.ShowShortcuts();
        }

        internal void CloseSimulation_Click(object sender, EventArgs e)
        {
            // Stops playback, clears SimulationDate so the canvas draws without a date filter,
            // hides the panel, unchecks the menu and resets the play button text.
            Host._simPlaying = false;
            Host._simTimer.Stop();
            Host.floorPlanControl.SimulationDate = null;
            Host._simPanel.Visible = false;
            if (Host._simulationMenu != null)
            {
                Host._simulationMenu.Checked = false;
            }

            Host._simPlayButton.Text = aua.ben.xI();
            Host.floorPlanControl.Refresh();
        }

        internal void SimulationSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Host._simTimer != null)
            {
                // Speed index 1 ticks every 200 ms and index 2 every 80 ms; index 0, no selection
                // (-1) or any other index use 400 ms.
                Host._simTimer.Interval = Host._simSpeedCombo.SelectedIndex switch
                {
                    1 => 200, 
                    2 => 80, 
                    _ => 400, 
                };
            }
        }

        internal void SimulationTrack_ValueChanged(object sender, EventArgs e)
        {
            // The track value is a day offset from firstDate, e.g. value 10 shows firstDate plus
            // 10 days. Nothing happens when the range is reversed or the value is negative.
            if (!(Host.firstDate > Host.secondDate) && Host._simTrackBar.Value >= 0)
            {
                DateTime dateTime = Host.firstDate.AddDays(Host._simTrackBar.Value);
                Host.floorPlanControl.SimulationDate = dateTime;
                Host._simCurrentDateLabel.Text = $"{aua.ben.Vm()}{dateTime.ToString(aua.ben.bQ())}";
                Host.floorPlanControl.Refresh();
            }
        }

        internal void SimulationTimer_Tick(object sender, EventArgs e)
        {
            if (Host._simTrackBar.Value < Host._simTrackBar.Maximum)
            {
                // Raising Value fires ValueChanged, which moves the simulation date; at Maximum
                // playback stops and the play button text is reset.
                Host._simTrackBar.Value++;
                return;
            }

            Host._simPlaying = false;
            Host._simTimer.Stop();
            Host._simPlayButton.Text = aua.ben.xI();
        }

        internal PinPlanMarkup GetActiveMarkup(Pin pin)
        {
            return Host.floorPlanControl.GetActiveMarkup(pin);
        }

        internal void OnSheetSelected(FloorPlanSheet sheet)
        {
            // Switching sheets goes ahead only when Host.aC() returns true.
            if (Host.aC())
            {
                Host.a(sheet);
            }
        }

        internal void OnSheetChanged(FloorPlanSheet sheet)
        {
            Host.NotifyUnsaved();
        }

        internal void OnSheetRenamed(FloorPlanSheet sheet, string name)
        {
            Host.i();
        }

        internal void OnSheetImageChanged(FloorPlanSheet sheet, string path)
        {
            Host.AddPlan();
        }

        internal void OnSheetAdded(FloorPlanSheet sheet)
        {
            Host.NotifyUnsaved();
            Host.A(sheet);
        }

        internal void OnPinListSelected(Pin pin)
        {
            // Collects the clicked pin and the active-sheet pins matched by closure.A, keeping
            // only those placed on the current plan (non-negative position). With no photo shown
            // the list stays empty.
            LinkedChildFilter closure = new LinkedChildFilter();
            closure.dbf = pin;
            List<Pin> list = new List<Pin>();
            if (Host.currentPhoto != null)
            {
                PinPlanMarkup planMarkup = Host.floorPlanControl.GetActiveMarkup(closure.dbf);
                if (planMarkup.RelX >= 0f && planMarkup.RelY >= 0f)
                {
                    list.Add(closure.dbf);
                }

                // The matches are copied with ToList before the loop.
                foreach (Pin item in Host.projectService.ActiveSheet.Pins.Where(closure.A).ToList())
                {
                    PinPlanMarkup itemMarkup = Host.floorPlanControl.GetActiveMarkup(item);
                    if (itemMarkup.RelX >= 0f && itemMarkup.RelY >= 0f)
                    {
                        list.Add(item);
                    }
                }
            }

            // When some pins are placed they are multi-selected on the canvas; otherwise the pin
            // becomes the single selection without being placed, so the list and canvas still
            // agree on the active pin.
            if (list.Count > 0)
            {
                Host.floorPlanControl.SelectPins(list);
            }
            else
            {
                Host.floorPlanControl.SelectedPins.Clear();
                Host.floorPlanControl.SelectedPin = closure.dbf;
                Host.floorPlanControl.ActivePinId = closure.dbf.Id;
                Host.floorPlanControl.Refresh();
            }

            Host.pinListPanel.ShowPinThumbnail(closure.dbf);
        }

        internal void OnPinListActivated(Pin pin)
        {
            Host.OnPinSelected(pin);
        }

        internal void OnPinDeleteRequested(Pin pin)
        {
            // Deletion happens only when Host.aC() returns true.
            if (Host.aC())
            {
                Host.C(pin);
            }
        }

        internal void OnPinListEdited(Pin pin)
        {
            // No snapshot is taken here; the pin list handles the change, and this only repaints,
            // flags unsaved changes and calls Host.L().
            Host.floorPlanControl.Refresh();
            Host.projectService.MarkDirty();
            Host.NotifyUnsaved();
            Host.L();
        }

        internal void OnPinPropertiesChanged(Pin pin)
        {
            // The snapshot is taken before the legacy sync, so undo also reverts the synced
            // fields.
            Host.projectService.RecordSnapshot();
            if (Host.currentPhoto != null && Host.currentPhoto.IsAvatar)
            {
                pin.SyncLegacyMarkupFromPlan(Host.currentPhoto.Id);
            }

            Host.projectService.MarkDirty();
            Host.floorPlanControl.Refresh();
            Host.NotifyUnsaved();
        }
    }
}
