/*
 * Toolbar, menu and palette actions of the main window: moving data in and out, choosing drawing
 * tools, zoom lock, orthogonal mode, focusing a pin, the command palette, collapsing the pin list,
 * switching theme and full screen. Most actions read or change state held by projectService (its
 * Project and ActiveSheet) and then push that state into floorPlanControl and pinListPanel, so
 * those two views show the same sheet. User-facing text is picked per call from
 * LocalizationService.IsEnglish or LocalizationService.T. Entering and leaving full screen share
 * the savedWindowState, savedBorderStyle and savedBounds fields, so EnterFullScreen has to run
 * before ExitFullScreen can restore anything meaningful.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// Opens the modal data-transfer dialog on projectService, optionally preset to initialSection.
    /// Only an OK result counts as a change. The pin list, floor plan and status bar are then
    /// rebuilt from projectService and the project is flagged unsaved. Cancel leaves every view
    /// untouched.
    /// </summary>
    private void ShowDataTransferDialog(string initialSection = null)
    {
        // Nothing is opened when aC() returns false.
        if (!aC())
            return;
        try
        {
            using DataTransferDialog dialog = new DataTransferDialog(projectService, initialSection);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Re-initializing with projectService.Project, rather than only refreshing, binds
                // the panel to whatever project object the service now holds after the dialog.
                pinListPanel.Initialize(projectService.Project, projectService);
                if (projectService.ActiveSheet != null)
                {
                    // With an active sheet, the sheet is passed to A. Without one, the combo and
                    // grid are refreshed directly so the panel does not keep showing rows from
                    // before the dialog.
                    A(projectService.ActiveSheet);
                }
                else
                {
                    pinListPanel.RefreshSheetCombo();
                    pinListPanel.RefreshPinGrid();
                }

                // With no active sheet an empty list is passed, so the floor plan is cleared
                // rather than handed null.
                floorPlanControl.SetPins(projectService.ActiveSheet?.Pins ?? new List<Pin>());
                floorPlanControl.Refresh();
                F();
                UpdateStatusBarImageName();
                // The project is flagged unsaved on every OK result, even if the dialog changed
                // nothing. The confirmation box follows, with its text and caption both picked by
                // language.
                NotifyUnsaved();
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? aua.ben.abY() : aua.ben.abx(), LocalizationService.IsEnglish ? aua.ben.abZ() : aua.ben.aby(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            // Any exception from the dialog or the refresh steps is shown through b as a fixed
            // prefix plus the exception message. It is not rethrown, so the views may be left
            // partly refreshed.
            b(aua.ben.abz() + ex.Message);
        }
    }
    /// <summary>
    /// Puts the tool on the floor plan, shows label on the add-pin split button, and sets a
    /// per-shape hint in the status bar. Polygon and Cloud share one hint. Any other value,
    /// including a plain pin tool, gets the generic T() text.
    /// </summary>
    private void ApplyDrawingTool(PinShapeType tool, string label)
    {
        floorPlanControl.CurrentTool = tool;
        _addPinSplitBtn.Text = label;
        if (tool == PinShapeType.Rectangle)
            _statusLabel.Text = (LocalizationService.IsEnglish ? aua.ben.aCa() : aua.ben.aCA());
        else if (tool == PinShapeType.Circle)
            _statusLabel.Text = (LocalizationService.IsEnglish ? aua.ben.aCb() : aua.ben.aCB());
        else if (tool == PinShapeType.Arrow)
            _statusLabel.Text = (LocalizationService.IsEnglish ? aua.ben.aCc() : aua.ben.aCC());
        else if (tool == PinShapeType.Line)
            _statusLabel.Text = (LocalizationService.IsEnglish ? aua.ben.aCd() : aua.ben.aCD());
        else if (tool == PinShapeType.Polygon || tool == PinShapeType.Cloud)
            _statusLabel.Text = (LocalizationService.IsEnglish ? aua.ben.aCe() : aua.ben.aCE());
        else
            _statusLabel.Text = LocalizationService.T(aua.ben.kc(), aua.ben.aax());
    }
    /// <summary>
    /// Routes a tool choice by tab. On tab index 0 it builds the localized button label and calls
    /// ApplyDrawingTool. On any other tab, or when tabControl is null, the tool goes to the
    /// ZoneTabControl returned by l() instead.
    /// </summary>
    private void SelectDrawingTool(PinShapeType tool)
    {
        if (tabControl != null && tabControl.SelectedIndex == 0)
        {
            string label;
            switch (tool)
            {
                case PinShapeType.Rectangle:
                    label = LocalizationService.T(aua.ben.kf(), aua.ben.kG());
                    break;
                case PinShapeType.Circle:
                    label = LocalizationService.T(aua.ben.kH(), aua.ben.kh());
                    break;
                case PinShapeType.Polygon:
                    label = LocalizationService.T(aua.ben.kl(), aua.ben.kM());
                    break;
                case PinShapeType.Arrow:
                    label = LocalizationService.T(aua.ben.ki(), aua.ben.aCF());
                    break;
                case PinShapeType.Line:
                    label = LocalizationService.T(aua.ben.kK(), aua.ben.kk());
                    break;
                case PinShapeType.Cloud:
                    label = LocalizationService.T(aua.ben.kN(), aua.ben.aCf());
                    break;
                // Every PinShapeType not listed above gets the default label. ApplyDrawingTool
                // also falls back to its generic hint for such values.
                default:
                    label = LocalizationService.T(aua.ben.kE(), aua.ben.kb());
                    break;
            }
            ApplyDrawingTool(tool, label);
        }
        else
        {
            // When l() returns null the choice is dropped silently and no tool is set anywhere.
            ZoneTabControl zoneTabs = l();
            if (zoneTabs != null)
            {
                zoneTabs.SetTool(tool);
            }
        }
    }

    /// <summary>
    /// Flips _zoomLocked and copies it to the lock button caption, the floor plan and the current
    /// photo. The active sheet's own ZoomLocked is written only when no photo is shown or the shown
    /// photo IsAvatar. In every other case the sheet keeps its previous value and the lock lives on
    /// the photo alone.
    /// </summary>
    private void ToggleZoomLock()
    {
        // Returning before the flip keeps _zoomLocked from drifting away from
        // floorPlanControl.ZoomLocked when the control is absent.
        if (floorPlanControl == null) return;
        _zoomLocked = !_zoomLocked;
        if (_zoomLockButton != null)
        {
            _zoomLockButton.Text = _zoomLocked ? aua.ben.aBx() : aua.ben.aBd();
        }

        floorPlanControl.ZoomLocked = _zoomLocked;
        if (currentPhoto != null)
        {
            currentPhoto.ZoomLocked = _zoomLocked;
        }

        if (projectService.ActiveSheet != null)
        {
            if (currentPhoto == null || currentPhoto.IsAvatar)
            {
                projectService.ActiveSheet.ZoomLocked = _zoomLocked;
            }
        }
    }
    /// <summary>
    /// Opens the task search palette over the whole project. A is handed in as the callback that
    /// receives the chosen sheet, pin and task. Owner is this form, and StartPosition is Manual, so
    /// the form's own layout code or the palette decides where it appears.
    /// </summary>
    private void ShowTaskSearchPalette()
    {
        using TaskSearchPaletteForm palette = new TaskSearchPaletteForm(projectService.Project, new Action<FloorPlanSheet, Pin, TaskItem>(A))
        {
            StartPosition = FormStartPosition.Manual,
            Owner = this
        };
        // Modal. The using declaration disposes the palette once ShowDialog returns.
        palette.ShowDialog(this);
    }
    /// <summary>
    /// Writes the floor plan zoom into the toolbar box as a whole percentage plus a suffix string,
    /// for example Zoom 1.25 becomes 125 and 0.5 becomes 50.
    /// </summary>
    private void UpdateZoomTextBox()
    {
        if (floorPlanControl == null)
            return;
        // Skipped while the box has focus, so a value the user is still typing is not overwritten
        // by a zoom update.
        if (_zoomTextBox != null && !_zoomTextBox.Focused)
        {
            ToolStripTextBox toolStripTextBox = _zoomTextBox;
            toolStripTextBox.Text = $"{(int)Math.Round(floorPlanControl.Zoom * 100f)}{aua.ben.bp()}";
        }
    }
    /// <summary>
    /// Flips the floor plan's OrthoMode and mirrors the new state on the ortho button and in the
    /// status bar.
    /// </summary>
    private void ToggleOrthoMode()
    {
        if (floorPlanControl == null)
            return;
        floorPlanControl.OrthoMode = !floorPlanControl.OrthoMode;
        bool orthoOn = floorPlanControl.OrthoMode;
        if (orthoButton != null)
        {
            // Checked is always cleared. The on/off state is shown only by the green text colour
            // and a tinted background: dark or light green depending on ThemeManager.IsDark, and
            // Transparent when off.
            orthoButton.Checked = false;
            orthoButton.ForeColor = orthoOn ? Color.FromArgb(46, 204, 113) : ThemeManager.Text;
            orthoButton.BackColor = orthoOn ? (ThemeManager.IsDark ? Color.FromArgb(40, 70, 50) : Color.FromArgb(215, 245, 225)) : Color.Transparent;
        }

        if (_statusLabel != null)
        {
            // The on message is picked by IsEnglish. The off message goes through T() with a
            // shared key, the same kc() key ApplyDrawingTool uses for its generic hint.
            _statusLabel.Text = orthoOn
                ? (LocalizationService.IsEnglish ? aua.ben.aCg() : aua.ben.aCG())
                : LocalizationService.T(aua.ben.kc(), aua.ben.abN());
        }

        // Repaints so any ortho guides on the plan match the new mode at once.
        floorPlanControl.Invalidate();
    }
    /// <summary>
    /// Focuses a pin in both views. A linked pin is first resolved to the pin on the active sheet
    /// whose Id equals its LinkedPinId; it stays itself when there is no link, no active sheet or
    /// no match. That target is selected in the list. When a photo is shown, the target and every
    /// pin linked to it are multi-selected on the plan if their active markup is placed there.
    /// Otherwise the target alone becomes the single selection.
    /// </summary>
    private void FocusPin(Pin pin)
    {
        Pin target = ((!pin.IsLinked || !pin.LinkedPinId.HasValue) ? pin : ((projectService.ActiveSheet?.Pins.FirstOrDefault((Pin candidate) => candidate.Id == pin.LinkedPinId.Value)) ?? pin));
        pinListPanel.SelectPin(target);
        List<Pin> visiblePins = new List<Pin>();
        // Without a current photo, visiblePins stays empty and control drops to the
        // single-selection branch below.
        if (currentPhoto != null)
        {
            PinPlanMarkup targetMarkup = floorPlanControl.GetActiveMarkup(target);
            // Only markups with both RelX and RelY non-negative count as placed. For example, a
            // target at (0.4, 0.2) plus one linked pin at (-1, 0.3) selects the target alone.
            if (targetMarkup.RelX >= 0f && targetMarkup.RelY >= 0f)
            {
                visiblePins.Add(target);
            }

            // Collects every pin on the active sheet that links back to target, snapshotted with
            // ToList before the loop.
            foreach (Pin linkedPin in projectService.ActiveSheet.Pins.Where((Pin candidate) => candidate.IsLinked && candidate.LinkedPinId == target.Id).ToList())
            {
                PinPlanMarkup linkedMarkup = floorPlanControl.GetActiveMarkup(linkedPin);
                if (linkedMarkup.RelX >= 0f && linkedMarkup.RelY >= 0f)
                {
                    visiblePins.Add(linkedPin);
                }
            }
        }

        // With at least one placed pin, SelectPins handles the multi-selection.
        if (visiblePins.Count > 0)
        {
            floorPlanControl.SelectPins(visiblePins);
        }
        else
        {
            // Fallback: the multi-selection is cleared and the target is set as both SelectedPin
            // and ActivePinId. Refresh repaints at once, even though the pin may have no placed
            // markup.
            floorPlanControl.SelectedPins.Clear();
            floorPlanControl.SelectedPin = target;
            floorPlanControl.ActivePinId = target.Id;
            floorPlanControl.Refresh();
        }
    }
    /// <summary>
    /// Builds the full command list on every call and shows it in a modal CommandPaletteForm. Each
    /// item carries an Id, an icon, Vietnamese and English titles and categories, an optional
    /// Shortcut and an Action bound to a method of this form. Several methods appear twice under
    /// different categories, for example ShowSheetGantt, ToggleTheme, ShowDataFilterDialog,
    /// ToggleSimulation and ShowProjectSpreadsheet. Items without a Shortcut leave that property at
    /// its default.
    /// </summary>
    private void ShowCommandPalette()
    {
        List<CommandItem> commands = new List<CommandItem>
        {
            new CommandItem
            {
                // Items sharing the same CategoryVi/CategoryEn pair form one group. Item order
                // inside the list is the order they are declared here.
                Id = aua.ben.aCH(),
                Icon = aua.ben.aCh(),
                TitleVi = aua.ben.aCI(),
                TitleEn = aua.ben.Oc(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Shortcut = aua.ben.aCj(),
                Action = new Action(aI)
            },
            new CommandItem
            {
                Id = aua.ben.aCK(),
                Icon = aua.ben.aCk(),
                TitleVi = aua.ben.aCL(),
                TitleEn = aua.ben.aCl(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Shortcut = aua.ben.aCM(),
                Action = new Action(ai)
            },
            new CommandItem
            {
                Id = aua.ben.aCm(),
                Icon = aua.ben.aBV(),
                TitleVi = aua.ben.aBt(),
                TitleEn = aua.ben.aBU(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Shortcut = aua.ben.aBu(),
                Action = new Action(SaveFile)
            },
            new CommandItem
            {
                Id = aua.ben.aCN(),
                Icon = aua.ben.aBV(),
                TitleVi = aua.ben.aBW(),
                TitleEn = aua.ben.aCn(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Shortcut = aua.ben.aBX(),
                Action = new Action(SaveFileAs)
            },
            new CommandItem
            {
                Id = aua.ben.aCO(),
                Icon = aua.ben.aCo(),
                TitleVi = aua.ben.aCP(),
                TitleEn = aua.ben.aCp(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Shortcut = aua.ben.aCQ(),
                Action = new Action(aK)
            },
            new CommandItem
            {
                Id = aua.ben.aCq(),
                Icon = aua.ben.aCR(),
                TitleVi = aua.ben.aCr(),
                TitleEn = aua.ben.aCS(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Shortcut = aua.ben.aCs(),
                Action = new Action(ak)
            },
            new CommandItem
            {
                Id = aua.ben.aCT(),
                Icon = aua.ben.aCt(),
                TitleVi = aua.ben.aCU(),
                TitleEn = aua.ben.aCu(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Action = new Action(ShowProjectInfo)
            },
            new CommandItem
            {
                Id = aua.ben.aCV(),
                Icon = aua.ben.aCv(),
                TitleVi = aua.ben.aCW(),
                TitleEn = aua.ben.aCw(),
                CategoryVi = aua.ben.aCi(),
                CategoryEn = aua.ben.aCJ(),
                Action = new Action(Close)
            },
            new CommandItem
            {
                Id = aua.ben.aCX(),
                Icon = aua.ben.abr(),
                TitleVi = aua.ben.aCx(),
                TitleEn = aua.ben.abq(),
                CategoryVi = aua.ben.aCY(),
                CategoryEn = aua.ben.aCy(),
                Shortcut = aua.ben.abR(),
                Action = new Action(Undo)
            },
            new CommandItem
            {
                Id = aua.ben.aCZ(),
                Icon = aua.ben.abt(),
                TitleVi = aua.ben.aCz(),
                TitleEn = aua.ben.abs(),
                CategoryVi = aua.ben.aCY(),
                CategoryEn = aua.ben.aCy(),
                Shortcut = aua.ben.abT(),
                Action = new Action(Redo)
            },
            new CommandItem
            {
                Id = aua.ben.acA(),
                Icon = aua.ben.aCR(),
                TitleVi = aua.ben.aca(),
                TitleEn = aua.ben.acB(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.acc(),
                Action = new Action(ShowSheetGantt)
            },
            new CommandItem
            {
                Id = aua.ben.acD(),
                Icon = aua.ben.acd(),
                TitleVi = aua.ben.acE(),
                TitleEn = aua.ben.ace(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.acF(),
                Action = new Action(an)
            },
            new CommandItem
            {
                Id = aua.ben.acf(),
                Icon = aua.ben.acG(),
                TitleVi = aua.ben.acg(),
                TitleEn = aua.ben.acH(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.ach(),
                Action = new Action(aO)
            },
            new CommandItem
            {
                Id = aua.ben.acI(),
                Icon = aua.ben.aci(),
                TitleVi = aua.ben.acJ(),
                TitleEn = aua.ben.acj(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.acK(),
                Action = new Action(TogglePinList)
            },
            new CommandItem
            {
                Id = aua.ben.ack(),
                Icon = aua.ben.acL(),
                TitleVi = aua.ben.acl(),
                TitleEn = aua.ben.acM(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.acm(),
                Action = new Action(ToggleSimulation)
            },
            new CommandItem
            {
                Id = aua.ben.acN(),
                Icon = aua.ben.Vq(),
                TitleVi = aua.ben.acn(),
                TitleEn = aua.ben.acO(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.aco(),
                Action = new Action(ToggleOrthoMode)
            },
            new CommandItem
            {
                Id = aua.ben.acP(),
                Icon = aua.ben.acp(),
                TitleVi = aua.ben.acQ(),
                TitleEn = aua.ben.acq(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.acR(),
                Action = new Action(ToggleTheme)
            },
            new CommandItem
            {
                Id = aua.ben.acr(),
                Icon = aua.ben.ze(),
                TitleVi = aua.ben.acS(),
                TitleEn = aua.ben.acs(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Action = new Action(ToggleFullScreen)
            },
            new CommandItem
            {
                Id = aua.ben.acT(),
                Icon = aua.ben.VG(),
                TitleVi = aua.ben.act(),
                TitleEn = aua.ben.acU(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.acu(),
                Action = new Action(aR)
            },
            new CommandItem
            {
                Id = aua.ben.acV(),
                Icon = aua.ben.acv(),
                TitleVi = aua.ben.acW(),
                TitleEn = aua.ben.acw(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Action = new Action(ar)
            },
            new CommandItem
            {
                Id = aua.ben.acX(),
                Icon = aua.ben.zB(),
                TitleVi = aua.ben.Le(),
                TitleEn = aua.ben.acx(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Action = new Action(aS)
            },
            new CommandItem
            {
                Id = aua.ben.acY(),
                Icon = aua.ben.acy(),
                TitleVi = aua.ben.LG(),
                TitleEn = aua.ben.acZ(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Action = new Action(@as)
            },
            new CommandItem
            {
                Id = aua.ben.acz(),
                Icon = aua.ben.aBx(),
                TitleVi = aua.ben.aDA(),
                TitleEn = aua.ben.aDa(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Action = new Action(ToggleZoomLock)
            },
            new CommandItem
            {
                Id = aua.ben.aDB(),
                Icon = aua.ben.Vq(),
                TitleVi = aua.ben.aDb(),
                TitleEn = aua.ben.aDC(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.aDc(),
                Action = new Action(ShowTaskSearchPalette)
            },
            new CommandItem
            {
                Id = aua.ben.aDD(),
                Icon = aua.ben.aDd(),
                TitleVi = aua.ben.aDE(),
                TitleEn = aua.ben.aDe(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(aU)
            },
            new CommandItem
            {
                Id = aua.ben.aDf(),
                Icon = aua.ben.Vq(),
                TitleVi = aua.ben.aDG(),
                TitleEn = aua.ben.aDg(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(au)
            },
            new CommandItem
            {
                Id = aua.ben.aDH(),
                Icon = aua.ben.aDh(),
                TitleVi = aua.ben.aDI(),
                TitleEn = aua.ben.aDi(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(aV)
            },
            new CommandItem
            {
                Id = aua.ben.aDJ(),
                Icon = aua.ben.aDj(),
                TitleVi = aua.ben.aDK(),
                TitleEn = aua.ben.aDk(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(av)
            },
            new CommandItem
            {
                Id = aua.ben.aDL(),
                Icon = aua.ben.aDl(),
                TitleVi = aua.ben.aDM(),
                TitleEn = aua.ben.aDm(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(aW)
            },
            new CommandItem
            {
                Id = aua.ben.aDN(),
                Icon = aua.ben.xh(),
                TitleVi = aua.ben.aDn(),
                TitleEn = aua.ben.aDO(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(aw)
            },
            new CommandItem
            {
                Id = aua.ben.aDo(),
                Icon = aua.ben.xI(),
                TitleVi = aua.ben.aDP(),
                TitleEn = aua.ben.aDp(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(aX)
            },
            new CommandItem
            {
                Id = aua.ben.aDQ(),
                Icon = aua.ben.aDq(),
                TitleVi = aua.ben.aDR(),
                TitleEn = aua.ben.aDr(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Action = new Action(AddPlan)
            },
            new CommandItem
            {
                Id = aua.ben.aDS(),
                Icon = aua.ben.aDs(),
                TitleVi = aua.ben.aDT(),
                TitleEn = aua.ben.aDt(),
                CategoryVi = aua.ben.Kh(),
                CategoryEn = aua.ben.aDF(),
                Shortcut = aua.ben.aDU(),
                Action = new Action(PastePlan)
            },
            new CommandItem
            {
                Id = aua.ben.aDu(),
                Icon = aua.ben.aaO(),
                TitleVi = aua.ben.aDV(),
                TitleEn = aua.ben.aDv(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Action = new Action(ay)
            },
            new CommandItem
            {
                Id = aua.ben.aDX(),
                Icon = aua.ben.zB(),
                TitleVi = aua.ben.aDx(),
                TitleEn = aua.ben.aDY(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Shortcut = aua.ben.aDy(),
                Action = new Action(ShowProjectSpreadsheet)
            },
            new CommandItem
            {
                Id = aua.ben.aDZ(),
                Icon = aua.ben.zC(),
                TitleVi = aua.ben.aDz(),
                TitleEn = aua.ben.adA(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Shortcut = aua.ben.ada(),
                Action = new Action(ShowDataFilterDialog)
            },
            new CommandItem
            {
                Id = aua.ben.adB(),
                Icon = aua.ben.adb(),
                TitleVi = aua.ben.adC(),
                TitleEn = aua.ben.adc(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Shortcut = aua.ben.adD(),
                Action = new Action(ImportCsvToRoot)
            },
            new CommandItem
            {
                Id = aua.ben.@add(),
                Icon = aua.ben.adE(),
                TitleVi = aua.ben.ade(),
                TitleEn = aua.ben.adF(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Shortcut = aua.ben.adf(),
                Action = new Action(ExportCsvFromRoot)
            },
            new CommandItem
            {
                Id = aua.ben.adG(),
                Icon = aua.ben.aDq(),
                TitleVi = aua.ben.adg(),
                TitleEn = aua.ben.adH(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Shortcut = aua.ben.adh(),
                Action = new Action(OptimizeProjectImages)
            },
            new CommandItem
            {
                Id = aua.ben.adI(),
                Icon = aua.ben.adi(),
                TitleVi = aua.ben.adJ(),
                TitleEn = aua.ben.adj(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Shortcut = aua.ben.adK(),
                Action = new Action(ShowFilesRegister)
            },
            new CommandItem
            {
                Id = aua.ben.adk(),
                Icon = aua.ben.adL(),
                TitleVi = aua.ben.adl(),
                TitleEn = aua.ben.adM(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Action = new Action(ManageZoneTemplates)
            },
            new CommandItem
            {
                Id = aua.ben.adm(),
                Icon = aua.ben.adN(),
                TitleVi = aua.ben.adn(),
                TitleEn = aua.ben.adO(),
                CategoryVi = aua.ben.aDW(),
                CategoryEn = aua.ben.aDw(),
                Action = new Action(ExportData)
            },
            new CommandItem
            {
                Id = aua.ben.ado(),
                Icon = aua.ben.VG(),
                TitleVi = aua.ben.adP(),
                TitleEn = aua.ben.adp(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Shortcut = aua.ben.adR(),
                Action = new Action(BD)
            },
            new CommandItem
            {
                Id = aua.ben.adr(),
                Icon = aua.ben.aCR(),
                TitleVi = aua.ben.adS(),
                TitleEn = aua.ben.ads(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Action = new Action(ShowDataFilterDialog)
            },
            new CommandItem
            {
                Id = aua.ben.adT(),
                Icon = aua.ben.adt(),
                TitleVi = aua.ben.adU(),
                TitleEn = aua.ben.adu(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Action = new Action(ShowKanban)
            },
            new CommandItem
            {
                Id = aua.ben.adV(),
                Icon = aua.ben.adv(),
                TitleVi = aua.ben.adW(),
                TitleEn = aua.ben.adw(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Action = new Action(ShowSheetGantt)
            },
            new CommandItem
            {
                Id = aua.ben.adX(),
                Icon = aua.ben.zi(),
                TitleVi = aua.ben.adx(),
                TitleEn = aua.ben.adY(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Action = new Action(ExportCsvForActiveZone)
            },
            new CommandItem
            {
                Id = aua.ben.ady(),
                Icon = aua.ben.adv(),
                TitleVi = aua.ben.adZ(),
                TitleEn = aua.ben.adz(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Action = new Action(ToggleSimulation)
            },
            new CommandItem
            {
                Id = aua.ben.aEA(),
                Icon = aua.ben.zi(),
                TitleVi = aua.ben.aEa(),
                TitleEn = aua.ben.aEB(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Action = new Action(BG)
            },
            new CommandItem
            {
                Id = aua.ben.aEb(),
                Icon = aua.ben.aEC(),
                TitleVi = aua.ben.aEc(),
                TitleEn = aua.ben.aED(),
                CategoryVi = aua.ben.adQ(),
                CategoryEn = aua.ben.adq(),
                Action = new Action(ShowProjectSpreadsheet)
            },
            new CommandItem
            {
                Id = aua.ben.aEd(),
                Icon = aua.ben.aEE(),
                TitleVi = aua.ben.aEe(),
                TitleEn = aua.ben.aEF(),
                CategoryVi = aua.ben.VF(),
                CategoryEn = aua.ben.Vf(),
                Action = new Action(ShowSettingsDialog)
            },
            new CommandItem
            {
                Id = aua.ben.aEf(),
                Icon = aua.ben.acp(),
                TitleVi = aua.ben.aEG(),
                TitleEn = aua.ben.acq(),
                CategoryVi = aua.ben.VF(),
                CategoryEn = aua.ben.Vf(),
                Shortcut = aua.ben.aEg(),
                Action = new Action(ToggleTheme)
            },
            new CommandItem
            {
                Id = aua.ben.aEH(),
                Icon = aua.ben.aEh(),
                TitleVi = aua.ben.aEI(),
                TitleEn = aua.ben.aEi(),
                CategoryVi = aua.ben.VF(),
                CategoryEn = aua.ben.Vf(),
                Action = new Action(BI)
            },
            new CommandItem
            {
                Id = aua.ben.aEJ(),
                Icon = aua.ben.aEj(),
                TitleVi = aua.ben.aEK(),
                TitleEn = aua.ben.aEk(),
                CategoryVi = aua.ben.acb(),
                CategoryEn = aua.ben.acC(),
                Shortcut = aua.ben.aEL(),
                Action = new Action(ToggleHoldPinMode)
            },
            new CommandItem
            {
                Id = aua.ben.aEl(),
                Icon = aua.ben.aEM(),
                TitleVi = aua.ben.aEm(),
                TitleEn = aua.ben.aEN(),
                CategoryVi = aua.ben.VF(),
                CategoryEn = aua.ben.Vf(),
                Action = new Action(BJ)
            },
            new CommandItem
            {
                Id = aua.ben.aEn(),
                Icon = aua.ben.aEO(),
                TitleVi = aua.ben.aEo(),
                TitleEn = aua.ben.aEP(),
                CategoryVi = aua.ben.VF(),
                CategoryEn = aua.ben.Vf(),
                Action = new Action(ShowShortcuts)
            },
            new CommandItem
            {
                Id = aua.ben.aEp(),
                Icon = aua.ben.aCt(),
                TitleVi = aua.ben.aEQ(),
                TitleEn = aua.ben.aEq(),
                CategoryVi = aua.ben.VF(),
                CategoryEn = aua.ben.Vf(),
                Action = new Action(ShowAbout)
            }
        };
        using CommandPaletteForm palette = new CommandPaletteForm(commands);
        // Modal. The palette is disposed when it closes, and the local list is dropped, so no
        // command state carries over between openings.
        palette.ShowDialog(this);
    }

    /// <summary>
    /// Collapses or restores the right-hand panel (Panel2) of splitContainer. On collapse, the
    /// panel's current width is stored in panelWidth. On expand, the splitter is put back to leave
    /// that width on the right.
    /// </summary>
    public void TogglePinList()
    {
        if (!_pinListCollapsed)
        {
            // Width is measured from the splitter to the right edge, with a minimum of 180. For
            // example, Width 1200 and distance 900 store 300, while Width 1000 and distance 950
            // store 180.
            panelWidth = Math.Max(180, splitContainer.Width - splitContainer.SplitterDistance);
            _pinListCollapsed = true;
            splitContainer.Panel2Collapsed = true;
            if (_collapseLabel != null)
                _collapseLabel.Text = aua.ben.xh();
        }
        else
        {
            _pinListCollapsed = false;
            splitContainer.Panel2Collapsed = false;
            try
            {
                // Restores distance as Width minus the stored width, floored at 100. For example,
                // 1200 - 300 gives 900, and a window shrunk to 250 wide gives 100.
                splitContainer.SplitterDistance = Math.Max(100, splitContainer.Width - panelWidth);
            }
            catch { }
            if (_collapseLabel != null)
                _collapseLabel.Text = aua.ben.xI();
        }
    }

    /// <summary>
    /// Switches the theme through ThemeManager, then shows a floating notice. IsDark is read after
    /// ToggleDark, so the message and icon describe the new theme. The shortcut text passed is the
    /// same aEg() string listed as the theme command's shortcut in the palette.
    /// </summary>
    public void ToggleTheme()
    {
        ThemeManager.ToggleDark();
        ShowFloatingHotkeyNotification(
            LocalizationService.IsEnglish
                ? (ThemeManager.IsDark ? aua.ben.aEs() : aua.ben.aES())
                : (ThemeManager.IsDark ? aua.ben.aEr() : aua.ben.aER()),
            aua.ben.aEg(),
            ThemeManager.IsDark ? aua.ben.aEt() : aua.ben.aET());
    }

    /// <summary>
    /// Dispatches on isFullScreen, which EnterFullScreen and ExitFullScreen each set at their end.
    /// </summary>
    public void ToggleFullScreen()
    {
        if (!isFullScreen)
        {
            EnterFullScreen();
        }
        else
        {
            ExitFullScreen();
        }
    }

    /// <summary>
    /// Saves window state, border style and bounds before changing them. ExitFullScreen restores
    /// from exactly these fields, so entering twice without exiting would overwrite them with
    /// full-screen values.
    /// </summary>
    private void EnterFullScreen()
    {
        savedWindowState = base.WindowState;
        savedBorderStyle = base.FormBorderStyle;
        savedBounds = base.Bounds;
        // Leaves the maximized state first, so the borderless bounds set below apply to a normal
        // window.
        if (base.WindowState == FormWindowState.Maximized)
        {
            base.WindowState = FormWindowState.Normal;
        }

        base.FormBorderStyle = FormBorderStyle.None;
        // Uses the full bounds of the monitor showing the form, not its working area, so the
        // window also covers the taskbar region.
        base.Bounds = Screen.FromControl(this).Bounds;
        menuStrip.Visible = false;

        // Hides every ToolStrip that is a direct child of the form, apart from the status strip.
        // The menu strip is excluded here because it was hidden just above. Tool strips nested
        // inside other containers are not touched.
        foreach (ToolStrip item in base.Controls.OfType<ToolStrip>())
        {
            if (item != statusStrip && item != menuStrip)
            {
                item.Visible = false;
            }
        }

        // The status strip stays visible in full screen.
        statusStrip.Visible = true;

        isFullScreen = true;
        if (_fullScreenMenuItem != null)
        {
            _fullScreenMenuItem.Checked = true;
        }

        A(false);
    }

    /// <summary>
    /// Leaves full screen: restores the menu, the tool strips, the border style and the saved size
    /// or maximized state. It also resets the autosave flag and stops the autosave and toast
    /// timers.
    /// </summary>
    private void ExitFullScreen()
    {
        _autosaveInProgress = false;
        _autosaveTimer?.Stop();
        menuStrip.Visible = true;

        // Every direct ToolStrip child is made visible, whatever its visibility was before full
        // screen was entered.
        foreach (ToolStrip item in base.Controls.OfType<ToolStrip>())
        {
            item.Visible = true;
        }

        statusStrip.Visible = true;

        base.FormBorderStyle = savedBorderStyle;
        // A window that was maximized is re-maximized. Otherwise the saved bounds from
        // EnterFullScreen are applied directly.
        if (savedWindowState == FormWindowState.Maximized)
        {
            base.WindowState = FormWindowState.Maximized;
        }
        else
        {
            base.Bounds = savedBounds;
        }

        isFullScreen = false;
        if (_fullScreenMenuItem != null)
        {
            _fullScreenMenuItem.Checked = false;
        }

        // Stops the toast timer, then removes every direct child whose Name matches the aEU() key.
        // Find with false does not search nested controls.
        _toastTimer?.Stop();
        Control[] array = base.Controls.Find(aua.ben.aEU(), false);
        foreach (Control value in array)
        {
            base.Controls.Remove(value);
        }

        if (_statusLabel != null)
        {
            // Resets the status bar to its default text for the current language.
            _statusLabel.Text = LocalizationService.T(aua.ben.kc(), aua.ben.kD());
        }
    }
}
