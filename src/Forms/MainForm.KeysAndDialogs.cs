/*
 * Handles the main form's keyboard shortcuts and opens the project-level dialogs. ProcessCmdKey
 * tests each key against a fixed sequence of checks, and the first branch that returns true
 * consumes the key. Many branches confirm the action through ShowFloatingHotkeyNotification, which
 * draws the notice on the current zone tab or on the plan control. The dialog methods first pass
 * through RequireLicense. After data changes they refresh the side panel, the zone list, the plan
 * pins and every ZoneTabControl, so each view shows the edited project. Tab index 0 is the plan
 * tab; higher indexes hold zone tabs or sheet tabs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Controls;
using Zalroren.Models;

using Zalroren.Services;

namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// Runs before the focused control sees the key. Returning true swallows the key, returning
    /// false hands it to the control, and keys no branch claims reach base.ProcessCmdKey. Because
    /// checks run top to bottom, moving a branch changes which shortcut wins for keys that match
    /// several conditions, Escape above all.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape)
        {
            // Escape during a hand move works as a toggle. A running animation is stopped and the
            // tool is left, which consumes the key. Otherwise the animation starts and Escape is
            // not consumed, so it falls through to the checks below.
            if (_isHandMovingPinSelection)
            {
                if (_isAnimatingSelection)
                {
                    _selectionAnimTimer?.Stop();
                    _isAnimatingSelection = false;
                    DisableHandMoveSheetPhotoTool();
                    return true;
                }
                else
                {
                    _isAnimatingSelection = true;
                    ApplyHandMoveVisuals(true);

                    // The timer is created once and reused on later presses.
                    if (_selectionAnimTimer == null)
                    {
                        _selectionAnimTimer = new System.Windows.Forms.Timer { Interval = 500 };
                    }
                    // Removing the handler before adding it keeps exactly one subscription,
                    // however many times this branch runs. Stop then Start restarts the 500 ms
                    // interval from zero.
                    _selectionAnimTimer.Tick -= OnSelectionAnimTimerTick;
                    _selectionAnimTimer.Tick += OnSelectionAnimTimerTick;
                    _selectionAnimTimer.Stop();
                    _selectionAnimTimer.Start();
                }
            }

            // An open G menu is closed before any other Escape meaning applies. Invalidate
            // repaints the strip so its open look goes away.
            if (_gMenuOpen)
            {
                _gMenuOpen = false;
                _menuStrip?.Invalidate();
                return true;
            }

            // Escape discards a grid edit, while Enter or Space below commits it. This check comes
            // before the tool reset, so leaving grid edit does not also change the pin tool.
            if (_floorPlanControl != null && _floorPlanControl.IsGridEditMode)
            {
                _floorPlanControl.DiscardGridEdit();
                return true;
            }

            // On the plan tab, Escape with any tool other than Pointer calls SetPinTool with the
            // Point shape and consumes the key.
            if (_tabControl != null && _tabControl.SelectedIndex == 0 && _floorPlanControl != null && _floorPlanControl.CurrentTool != FloorPlanControl.PinTool.Pointer)
            {
                SetPinTool(PinShapeType.Point, LocalizationService.T(AppStrings.SHARED_B4, AppStrings.SHARED_B4_EN));
                return true;
            }

            // On other tabs the page's first control gets the Escape if it is a ZoneTabControl.
            // When CancelDrawingOrResetToPoint returns false, the key goes on to the remaining
            // checks.
            if (_tabControl != null && _tabControl.SelectedIndex > 0 && _tabControl.SelectedTab?.Controls.Count > 0)
            {
                var ztc = _tabControl.SelectedTab.Controls[0] as ZoneTabControl;
                if (ztc != null && ztc.CancelDrawingOrResetToPoint())
                {
                    return true;
                }
            }
        }

        if (_floorPlanControl != null && _floorPlanControl.IsGridEditMode)
        {
            if (keyData == Keys.Enter || keyData == Keys.Space)
            {
                _floorPlanControl.CommitGridEdit();
                return true;
            }
        }

        // Ctrl+F4 ends the process at once with exit code 0. Application.Exit runs only if
        // Environment.Exit throws.
        if (keyData == (Keys.Control | Keys.F4))
        {
            try { Environment.Exit(0); } catch { Application.Exit(); }
            return true;
        }

        // Requires index above 0, so the plan tab can never be closed with Ctrl+W.
        if (keyData == (Keys.Control | Keys.W) && _tabControl != null && _tabControl.SelectedIndex > 0)
        {
            var selTab = _tabControl.SelectedTab;
            if (selTab != null)
            {
                ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.GEN_EN_9728 : AppStrings.GEN_9728, AppStrings.TREE_14243, AppStrings.COLOR_11961);
                RemoveZoneTab(selTab);
                return true;
            }
        }

        if (keyData == (Keys.Control | Keys.Tab) && _tabControl != null && _tabControl.TabCount > 1)
        {
            // Moves forward with wrap-around. With 4 tabs, index 3 becomes (3+1)%4 = 0, the plan
            // tab.
            _tabControl.SelectedIndex = (_tabControl.SelectedIndex + 1) % _tabControl.TabCount;
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.GEN_128_EN : AppStrings.GEN_128, AppStrings.CTXT_15349, AppStrings.DASH_16294);
            return true;
        }

        if (keyData == (Keys.Control | Keys.Shift | Keys.Tab) && _tabControl != null && _tabControl.TabCount > 1)
        {
            // Moves backward with wrap-around. Adding TabCount keeps the left operand
            // non-negative, because C# % keeps the dividend's sign. From index 0 with 4 tabs,
            // (0-1+4)%4 = 3.
            _tabControl.SelectedIndex = (_tabControl.SelectedIndex - 1 + _tabControl.TabCount) % _tabControl.TabCount;
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.GEN_33026_EN : AppStrings.GEN_33026, AppStrings.CTXT_15240, AppStrings.DASH_16294);
            return true;
        }

        // Two shortcuts share the same toggle. The hotkey label in the notice depends on which one
        // was pressed.
        if (keyData == (Keys.Control | Keys.Shift | Keys.B) || keyData == (Keys.Alt | Keys.Oemtilde))
        {
            ToggleSidePanel();
            var hotkeyLabel = keyData == (Keys.Control | Keys.Shift | Keys.B) ? AppStrings.GEN_15246 : AppStrings.GEN_37446;
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.GEN_33161_EN : AppStrings.GEN_33161, hotkeyLabel, AppStrings.CTXT_33068);
            return true;
        }

        // On the plan tab this pastes the sheet photo without a notice. On other tabs it pastes
        // into the current zone tab. With no zone tab the key is not consumed and continues down.
        if (keyData == (Keys.Control | Keys.Shift | Keys.V))
        {
            if (_tabControl != null && _tabControl.SelectedIndex == 0)
            {
                PasteActiveSheetPhotoFromClipboard();
                return true;
            }

            var ztc = GetCurrentZoneTabControl();
            if (ztc != null)
            {
                ztc.PasteZoneImageFromClipboard();
                ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.GEN_33021_EN : AppStrings.GEN_33021, AppStrings.HINT_PASTE, AppStrings.DASH_9902);
                return true;
            }
        }

        // Ctrl+Z is left to a text box only while it has something to undo, and to the grid
        // target. In every other case the application-level Undo runs.
        if (keyData == (Keys.Control | Keys.Z))
        {
            if (ActiveControl is TextBoxBase tb && tb.CanUndo)
            {
                return false;
            }
            if (IsGridDomUndoTarget()) return false;
            Undo();
            return true;
        }

        if (keyData == (Keys.Control | Keys.Y) || keyData == (Keys.Control | Keys.Shift | Keys.Z))
        {
            // Unlike Ctrl+Z, redo yields to any text box, whether or not it can undo.
            if (ActiveControl is TextBoxBase)
            {
                return false;
            }
            if (IsGridDomUndoTarget()) return false;
            Redo();
            return true;
        }

        if (keyData == Keys.F8 || keyData == Keys.F3)
        {
            ApplySelectionRotationStep();
            // Both keys apply the same rotation step. The notice text follows OrthoMode, and a
            // missing plan control counts as OrthoMode off.
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? (_floorPlanControl?.OrthoMode ?? false ? AppStrings.GEN_EN_33024 : AppStrings.GEN_EN_33025) : (_floorPlanControl?.OrthoMode ?? false ? AppStrings.GEN_33024 : AppStrings.GEN_33025), AppStrings.TDLG_16142, AppStrings.CTXT_33068);
            return true;
        }

        if (keyData == Keys.F1)
        {
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.APP_EN : AppStrings.APP, AppStrings.QTY_17926, AppStrings.BDG_12318);
            ShowHotkeyGuide();
            return true;
        }

        if (keyData == Keys.F11)
        {
            ToggleFullScreen();
            var hudTitle = LocalizationService.IsEnglish ? AppStrings.APP_EN_23742 : AppStrings.DASH_23761;
            ShowFloatingHotkeyNotification(hudTitle, AppStrings.LIB_19238, AppStrings.DASH_23742);
            return true;
        }

        // Space or Enter on a zone tab finishes task polygon drawing, unless a text box or the
        // grid target has focus. No return follows, so the key still travels through the checks
        // below and on to base.
        if (_tabControl != null && _tabControl.SelectedIndex > 0 && _tabControl.SelectedTab?.Controls.Count > 0)
        {
            var ztcActive = _tabControl.SelectedTab.Controls[0] as ZoneTabControl;
            if (ztcActive != null)
            {
                if (keyData == Keys.Space || keyData == Keys.Enter)
                {
                    if (!(ActiveControl is System.Windows.Forms.TextBoxBase) && !IsGridDomUndoTarget())
                    {
                        ztcActive.FinishTaskPolygonDrawing(false);
                    }
                }
            }
        }

        // Each Alt+Shift letter below picks a pin shape tool and shows its own notice. Q and L
        // both select Line, with different notice texts.
        if (keyData == (Keys.Alt | Keys.Shift | Keys.R))
        {
            SetPinTool(PinShapeType.Rectangle);
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.COLOR_22836 : AppStrings.GEN_22836, AppStrings.HINT_14558, AppStrings.HINT_5682);
            return true;
        }

        if (keyData == (Keys.Alt | Keys.Shift | Keys.C))
        {
            SetPinTool(PinShapeType.Circle);
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.BTN_EN : AppStrings.BTN, AppStrings.HINT_14735, AppStrings.HINT_5683);
            return true;
        }

        if (keyData == (Keys.Alt | Keys.Shift | Keys.Q))
        {
            SetPinTool(PinShapeType.Line);
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.GEN_EN_33814 : AppStrings.GEN_33814, AppStrings.MSD_26486, AppStrings.HINT_23878);
            return true;
        }

        if (keyData == (Keys.Alt | Keys.Shift | Keys.A))
        {
            SetPinTool(PinShapeType.Arrow);
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.DASH_EN_23030 : AppStrings.DASH_23030, AppStrings.HINT_13140, AppStrings.HINT_23865);
            return true;
        }

        if (keyData == (Keys.Alt | Keys.Shift | Keys.L))
        {
            SetPinTool(PinShapeType.Line);
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.APP_EN_16598 : AppStrings.APP_16598, AppStrings.HINT_22980, AppStrings.HINT_23878);
            return true;
        }

        if (keyData == (Keys.Alt | Keys.Shift | Keys.W))
        {
            SetPinTool(PinShapeType.Cloud);
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.GEN_EN : AppStrings.GEN, AppStrings.MSG_23932, AppStrings.HINT_23032);
            return true;
        }

        if (keyData == (Keys.Alt | Keys.Shift | Keys.P))
        {
            SetPinTool(PinShapeType.Point);
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.PRINT_EN : AppStrings.PRINT, AppStrings.HINT_24060, AppStrings.PRINT_17081);
            return true;
        }

        if (keyData == (Keys.Alt | Keys.Shift | Keys.D))
        {
            ToggleTheme();
            var themeTitle = LocalizationService.IsEnglish ?
                (ThemeManager.IsDark ? AppStrings.APP_EN_24070 : AppStrings.APP_EN_24071) :
                (ThemeManager.IsDark ? AppStrings.DASH_EN_24070 : AppStrings.DASH_24070);
            // ThemeManager.IsDark is read after ToggleTheme, so the notice and icon show the new
            // theme.
            ShowFloatingHotkeyNotification(themeTitle, AppStrings.COLOR_21071, ThemeManager.IsDark ? AppStrings.PATH_18527 : AppStrings.PATH_7644);
            return true;
        }

        if (keyData == (Keys.Control | Keys.E))
        {
            ToggleOrtho();
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.COLOR_24072 : AppStrings.GEN_24072, AppStrings.TASK_EN, AppStrings.CTXT_33068);
            return true;
        }

        if (keyData == (Keys.Control | Keys.Q))
        {
            TogglePinDonemState();
            // _isDonemMode is read after TogglePinDonemState, so the title reflects the new state.
            var planTitle = _isDonemMode
                ? (LocalizationService.IsEnglish ? AppStrings.GEN_EN_33798 : AppStrings.GEN_33798)
                : (LocalizationService.IsEnglish ? AppStrings.GEN_33673_EN : AppStrings.GEN_33673);
            ShowFloatingHotkeyNotification(planTitle, AppStrings.BTN_9840,
                _isDonemMode ? AppStrings.DASH_18386 : AppStrings.PROP_19686);
            return true;
        }

        if (keyData == (Keys.Control | Keys.B))
        {
            if (_floorPlanControl != null)
            {
                // The menu item is checked when callouts are hidden and the button is checked when
                // they are shown, so the two stay opposite. The key is consumed even when no plan
                // control exists.
                _floorPlanControl.ShowTaskCallouts = !_floorPlanControl.ShowTaskCallouts;
                if (_hideTaskCalloutsMenuItem != null)
                    _hideTaskCalloutsMenuItem.Checked = !_floorPlanControl.ShowTaskCallouts;
                if (_taskCalloutsButton != null)
                    _taskCalloutsButton.Checked = _floorPlanControl.ShowTaskCallouts;
                _floorPlanControl.Invalidate();
                var calloutTitle = LocalizationService.IsEnglish
                    ? (_floorPlanControl.ShowTaskCallouts ? AppStrings.CALLOUTS_SHOWN_EN : AppStrings.CALLOUTS_HIDDEN_EN)
                    : (_floorPlanControl.ShowTaskCallouts ? AppStrings.CALLOUTS_SHOWN : AppStrings.CALLOUTS_HIDDEN);
                ShowFloatingHotkeyNotification(calloutTitle, AppStrings.CALLOUTS_HOTKEY, AppStrings.CALLOUTS_ICON);
            }
            return true;
        }

        if (keyData == (Keys.Control | Keys.F))
        {
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.APP_EN_24076 : AppStrings.PROP_24076, AppStrings.FIELD_24076, AppStrings.PATH_9121);
            ShowQuickSearch();
            return true;
        }

        if (keyData == (Keys.Control | Keys.Shift | Keys.F))
        {
            ShowFloatingHotkeyNotification(AppStrings.LABEL_24073, AppStrings.SHARED_8806, AppStrings.PATH_9121);
            ShowDataFilterDialog();
            return true;
        }

        if (keyData == (Keys.Control | Keys.G))
        {
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.TRAY_EN_9729 : AppStrings.TRAY_9729, AppStrings.QTY_9163, AppStrings.QTY_9729);
            ShowSheetGantt();
            return true;
        }

        if (keyData == (Keys.Control | Keys.R))
        {
            ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.COLOR_30681 : AppStrings.RPT_25776, AppStrings.TYPE_24074, AppStrings.TYPE_24075);
            ShowProjectSpreadsheet();
            return true;
        }

        if (keyData == (Keys.Control | Keys.D0) || keyData == (Keys.Control | Keys.NumPad0))
        {
            // Without a plan control, Ctrl+0 is not consumed and passes on.
            if (_floorPlanControl != null)
            {
                _floorPlanControl.ResetView();
                ShowFloatingHotkeyNotification(LocalizationService.IsEnglish ? AppStrings.COLOR_30682 : AppStrings.GEN_30682, AppStrings.SHARED_B7, AppStrings.PATH_9121);
                return true;
            }
        }

        // Ctrl++ / Ctrl+- zoom the plan, as the View menu shows them (a zone page zooms its photo with + and - itself)
        if (_tabControl?.SelectedIndex == 0 && (keyData & ~Keys.Shift) is (Keys.Control | Keys.Oemplus) or (Keys.Control | Keys.Add))
        {
            // Masking out Shift lets Ctrl+key and Ctrl+Shift+key both match. These zoom branches
            // act only on the plan tab.
            _actions.ZoomIn_Click(this, EventArgs.Empty);
            return true;
        }
        if (_tabControl?.SelectedIndex == 0 && (keyData & ~Keys.Shift) is (Keys.Control | Keys.OemMinus) or (Keys.Control | Keys.Subtract))
        {
            // The minus branch reuses the handler named MenuAction24_Click on _actions.
            _actions.MenuAction24_Click(this, EventArgs.Empty);
            return true;
        }

        // Any Alt combination that reaches this point marks menu accelerators active. Alt+Shift
        // shortcuts handled above never get here.
        if ((keyData & Keys.Alt) == Keys.Alt)
        {
            _isMenuAccelActive = true;
            var keyOnly = keyData & Keys.KeyCode;
            int menuIndex = -1;
            // Digit keys map to a zero-based index: Alt+3 or Alt+NumPad3 gives 3-1 = 2. Other keys
            // leave -1, which skips ExecuteGMenuAction.
            if (keyOnly >= Keys.D1 && keyOnly <= Keys.D9) menuIndex = keyOnly - Keys.D1;
            else if (keyOnly >= Keys.NumPad1 && keyOnly <= Keys.NumPad9) menuIndex = keyOnly - Keys.NumPad1;

            // When ExecuteGMenuAction returns false, the letter checks still run. Each letter
            // opens its menu and closes the G menu. Unmatched Alt keys fall through to base.
            if (menuIndex >= 0 && ExecuteGMenuAction(menuIndex))
            {
                _gMenuOpen = false;
                _menuStrip?.Invalidate();
                return true;
            }

            if (keyOnly == Keys.F) { _fileMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyOnly == Keys.E) { _editMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyOnly == Keys.V) { _viewMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyOnly == Keys.D) { _dataMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyOnly == Keys.T) { _toolsMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
        }
        else if (_gMenuOpen)
        {
            // Without Alt, digits are compared with the whole keyData, so any modifier prevents a
            // match and the numpad is not accepted here.
            if (keyData >= Keys.D1 && keyData <= Keys.D9)
            {
                int index = (int)keyData - (int)Keys.D1;
                if (ExecuteGMenuAction(index))
                {
                    _gMenuOpen = false;
                    _menuStrip?.Invalidate();
                    return true;
                }
            }
            if (keyData == Keys.F) { _fileMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyData == Keys.E) { _editMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyData == Keys.V) { _viewMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyData == Keys.D) { _dataMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
            if (keyData == Keys.T) { _toolsMenuItem?.ShowDropDown(); _gMenuOpen = false; _menuStrip?.Invalidate(); return true; }
        }

        // Unclaimed keys get default Form handling, which includes mnemonics and the menu.
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Sends the notice to the current zone tab when one is selected. Otherwise it goes to the plan
    /// control, and nothing is shown when neither exists.
    /// </summary>
    public void ShowFloatingHotkeyNotification(string title, string hotkey, string? icon = null)
    {
        if (_tabControl != null && _tabControl.SelectedIndex > 0)
        {
            var ztc = GetCurrentZoneTabControl();
            if (ztc != null)
            {
                ztc.ShowHotkeyHud(title, hotkey, icon);
                return;
            }
        }
        _floorPlanControl?.ShowHotkeyHud(title, hotkey, icon);
    }

    /// <summary>
    /// The prompt serves as both the message and the caption, and the active form becomes the
    /// owner. Callers treat a null result as a cancel.
    /// </summary>
    private static string? ShowThemedInput(string prompt, string defaultValue = "")
    {
        return ThemedInputBox.Show(prompt, defaultValue, prompt, Form.ActiveForm);
    }

    /// <summary>
    /// Shows a fixed caption with the Error icon and only an OK button.
    /// </summary>
    private static void ShowInfo(string message)
    {
        ThemedMessageBox.Show(message, AppStrings.COLOR_30838, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// The loop starts at 1, so the plan tab has no close hit area. A left click inside the close
    /// rectangle or a middle click anywhere on a tab closes that tab. A Guid tag marks a sheet tab,
    /// and any other tab is removed as a zone tab. Only the first hit is handled.
    /// </summary>
    private void OnTabPageMouseDownToClose(object? sender, MouseEventArgs e)
    {
        for (int i = 1; i < _tabControl!.TabPages.Count; i++)
        {
            var tabRect  = _tabControl.GetTabRect(i);
            var closeRect = GetTabCloseRect(tabRect);
            bool hitClose  = e.Button == MouseButtons.Left  && closeRect.Contains(e.Location);
            bool hitMiddle = e.Button == MouseButtons.Middle && tabRect.Contains(e.Location);
            if (hitClose || hitMiddle)
            {
                var tabPage = _tabControl.TabPages[i];
                if (tabPage.Tag is Guid sheetId) { CloseSheetTab(sheetId); return; }
                RemoveZoneTab(tabPage);
                return;
            }
        }
    }

    /// <summary>
    /// The dialog can ask to jump to a task while it is still open, through TaskNavigateRequested.
    /// </summary>
    private void ShowDataFilterDialog()
    {
        if (!RequireLicense()) return;
        using var dlg = new DataFilterForm(_projectService);
        dlg.StartPosition = FormStartPosition.CenterParent;
        dlg.Owner = this;
        dlg.TaskNavigateRequested += (sheet, pin, task) =>
        {
            // SelectSheet runs before the pin is selected, so the pin is looked up on the sheet
            // that owns it. The earlier multi-selection is cleared so only this pin stays
            // selected. A pending callout is set only for a task with a real id.
            CloseInfoPopup(force: true, restoreParentFocus: false);
            SelectSheet(sheet);
            _floorPlanControl.SelectedPins.Clear();
            _floorPlanControl.SelectedPin = pin;
            _floorPlanControl.IsLocked    = false;
            _floorPlanControl.ActivePinId = pin.Id;
            if (task.Id != Guid.Empty)
                _floorPlanControl.PendingCalloutTaskId = task.Id;
            _sidePanel.RefreshPinGrid();
            SelectPinByReference(pin);
            RefreshLockToggleState();
            _floorPlanControl.Invalidate();
            _floorPlanControl.Focus();
        };
        dlg.ShowDialog(this);
        // After the dialog closes, a DataModified flag refreshes everything that may show changed
        // data. This includes a LoadData on every ZoneTabControl in every tab page, not just the
        // visible one.
        if (dlg.DataModified)
        {
            MarkDirty();
            _sidePanel.RefreshSheetCombo();
            RefreshZoneList();
            if (_projectService.ActiveSheet != null)
                _floorPlanControl.SetPins(_projectService.ActiveSheet.Pins);
            foreach (TabPage tp in _tabControl!.TabPages)
                foreach (Control c in tp.Controls)
                    if (c is ZoneTabControl ztc) ztc.LoadData();
            _floorPlanControl.Invalidate();
        }
    }

    private void ShowProjectSpreadsheet()
    {
        if (!RequireLicense()) return;
        using var dlg = new ProjectDataSpreadsheetForm(_projectService);
        // The refresh runs only when the dialog returns OK and reports saved data. Other outcomes
        // leave the views as they were.
        if (dlg.ShowDialog(this) == DialogResult.OK && dlg.DataSaved)
        {
            MarkDirty();
            _sidePanel.RefreshSheetCombo();
            RefreshZoneList();
            if (_projectService.ActiveSheet != null)
                _floorPlanControl.SetPins(_projectService.ActiveSheet.Pins);
            foreach (TabPage tp in _tabControl!.TabPages)
                foreach (Control c in tp.Controls)
                    if (c is ZoneTabControl ztc) ztc.LoadData();
            _floorPlanControl.Invalidate();
        }
    }

    private void ShowSheetGantt()
    {
        if (!RequireLicense()) return;
        // The Gantt view needs an active sheet and does nothing without one.
        if (_projectService.ActiveSheet == null) return;
        using var dlg = new SheetGanttForm(_projectService.ActiveSheet, _projectService.Project, _projectService);
        dlg.StartPosition = FormStartPosition.CenterParent;
        dlg.Owner = this;
        // The navigation handler does not switch sheets, since the Gantt covers only the active
        // sheet. Otherwise it selects the pin the same way ShowDataFilterDialog does.
        dlg.TaskNavigateRequested += (pin, task) =>
        {
            CloseInfoPopup(force: true, restoreParentFocus: false);
            _floorPlanControl.SelectedPins.Clear();
            _floorPlanControl.SelectedPin = pin!;
            _floorPlanControl.IsLocked    = false;
            _floorPlanControl.ActivePinId = pin!.Id;
            if (task.Id != Guid.Empty)
                _floorPlanControl.PendingCalloutTaskId = task.Id;
            _sidePanel.RefreshPinGrid();
            SelectPinByReference(pin);
            RefreshLockToggleState();
            _floorPlanControl.Invalidate();
            _floorPlanControl.Focus();
        };
        dlg.ShowDialog(this);
    }

    private void ShowFilesRegister()
    {
        if (!RequireLicense()) return;
        using var dlg = new DocsRegisterForm(_projectService);
        // Only an OK result flags unsaved changes.
        if (dlg.ShowDialog(this) == DialogResult.OK) NotifyUnsaved();
    }

    private void ManageZoneTemplates()
    {
        if (!RequireLicense()) return;
        using var form = new ZoneTemplateManagerForm(_projectService);
        // A template is applied only when the dialog returns OK and one was picked for applying.
        if (form.ShowDialog(this) == DialogResult.OK && form.SelectedTemplateForApply != null)
        {
            UpgradeZoneToTakimWithTemplate(form.SelectedTemplateForApply);
        }
    }

    /// <summary>
    /// Builds a new pin from the template together with its tasks, inserts it into the active sheet
    /// and selects it.
    /// </summary>
    private void UpgradeZoneToTakimWithTemplate(ZoneTemplate template)
    {
        if (!RequireLicense()) return;
        if (_projectService.ActiveSheet == null) return;

        // The suggested number counts only pins that are not linked, plus one. With 3 unlinked and
        // 2 linked pins it is 4, giving "<DefaultPinName> - 4".
        int currentZoneCount = _projectService.ActiveSheet.Pins.Count(p => !p.IsLinked) + 1;
        string suggestedName = $"{template.DefaultPinName} - {currentZoneCount}";

        string? zoneName = ShowThemedInput(
            LocalizationService.IsEnglish ? AppStrings.FRM_EN_8677 : AppStrings.FRM_8677,
            suggestedName);
        // Cancelling returns before RecordSnapshot, so no undo step is recorded for an aborted
        // creation.
        if (zoneName == null) return;

        // The snapshot is taken before any change, so one Undo removes the pin and all its tasks.
        _projectService.RecordSnapshot();

        var newPin = new Pin
        {
            Name = zoneName,
            RelX = -1f,
            RelY = -1f,
            HexColor = string.IsNullOrEmpty(template.HexColor) ? AppStrings.HINT_7514 : template.HexColor
        };

        // When a plan photo is active, the pin also gets a Point markup on that photo with the
        // same coordinates as the pin.
        if (_activePhoto != null)
        {
            var m = newPin.EnsurePlanMarkup(_activePhoto.Id, isAvatar: false);
            m.RelX = -1f;
            m.RelY = -1f;
            m.ShapeType = PinShapeType.Point;
        }

        var createdTasks = new List<TaskItem>();
        for (int i = 0; i < template.Tasks.Count; i++)
        {
            var tTpl = template.Tasks[i];
            var newTask = new TaskItem
            {
                Title = tTpl.Title,
                WorkType = tTpl.WorkType,
                DurationDays = tTpl.DurationDays,
                OrderIndex = i + 1,
                Notes = tTpl.Notes,
                Status = LocalizationService.IsEnglish ? AppStrings.FRM_EN_8678 : AppStrings.FRM_8678,
                Priority = LocalizationService.IsEnglish ? AppStrings.FRM_EN_8679 : AppStrings.FRM_8679
            };

            // A predecessor index counts only when it points to a task already created from this
            // template. Forward and self references fail the check and start today instead.
            if (tTpl.PredecessorIndex.HasValue && tTpl.PredecessorIndex.Value >= 0 && tTpl.PredecessorIndex.Value < createdTasks.Count)
            {
                var pred = createdTasks[tTpl.PredecessorIndex.Value];
                newTask.PredecessorTaskId = pred.Id;
                // The start date comes from the predecessor chain. The end date is start +
                // duration − 1, so a 1-day task ends on its start day and a 5-day task starting on
                // a Monday ends on Friday. A null start leaves the end date null.
                var predStart = newTask.GetEffectiveStartDate(createdTasks);
                newTask.StartDate = predStart;
                newTask.EndDate = predStart?.AddDays(tTpl.DurationDays - 1);
            }
            else
            {
                newTask.StartDate = DateTime.Today;
                newTask.EndDate = DateTime.Today.AddDays(tTpl.DurationDays - 1);
            }
            createdTasks.Add(newTask);
            newPin.Tasks.Add(newTask);
        }

        // The pin selected on the plan, or else in the side panel, decides the position. The new
        // pin goes right after it, or at the end when there is no selection or the pin is not on
        // this sheet.
        var current = _floorPlanControl.SelectedPin ?? _sidePanel.SelectedPin;
        if (current != null && _projectService.ActiveSheet != null)
        {
            int curIdx = _projectService.ActiveSheet.Pins.FindIndex(p => p == current);
            if (curIdx >= 0)
                _projectService.ActiveSheet.Pins.Insert(curIdx + 1, newPin);
            else
                _projectService.ActiveSheet.Pins.Add(newPin);
        }
        else
        {
            _projectService.ActiveSheet?.Pins.Add(newPin);
        }

        // Both the service and the form are marked dirty, matching the other editing paths in this
        // class.
        _projectService.MarkDirty();
        // A missing sheet hands the plan an empty list instead of null.
        _floorPlanControl.SetPins(_projectService.ActiveSheet?.Pins ?? new List<Pin>());
        _floorPlanControl.SelectedPins.Clear();
        _floorPlanControl.SelectedPins.Add(newPin);
        _floorPlanControl.SelectedPin  = newPin;
        _floorPlanControl.ActivePinId  = newPin.Id;

        _sidePanel.RefreshPinGrid();
        _sidePanel.SelectPin(newPin);
        _sidePanel.Refresh();
        MarkDirty();

        // The message shows the new pin's name, the number of template tasks and today's date
        // formatted dd.MM.yyyy.
        string successMsg = LocalizationService.IsEnglish
            ? $"{AppStrings.TRAY_EN_7687}{newPin.Name}{AppStrings.BACKUP_EN_4035}{template.Tasks.Count}{AppStrings.BACKUP_EN_4036}{DateTime.Today:dd.MM.yyyy}{AppStrings.BACKUP_4037}"
            : $"{AppStrings.TRAY_7687}{newPin.Name}{AppStrings.BACKUP_4035}{template.Tasks.Count}{AppStrings.BACKUP_4036}{DateTime.Today:dd.MM.yyyy}{AppStrings.TRAY_7688}";

        ThemedMessageBox.Show(successMsg, AppStrings.LICENSE_7689, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void ImportSheetPhoto()
    {
        if (!RequireLicense()) return;
        if (_projectService.ActiveSheet == null) return;

        using var dlg = new OpenFileDialog
        {
            Title = LocalizationService.IsEnglish ? AppStrings.SHEET_PHOTO_TITLE_EN : AppStrings.SHEET_PHOTO_TITLE,
            Filter = AppStrings.SHEET_PHOTO_FILTER
        };
        // The snapshot is taken only after a file is chosen, so a cancelled dialog leaves the undo
        // history alone.
        if (dlg.ShowDialog(this) != DialogResult.OK) return;

        _projectService.RecordSnapshot();

        // The image is saved under the project's data folder, and the subfolder is created when it
        // does not exist yet.
        string targetFolder = Path.Combine(_projectService.EnsureDataFolder(), AppStrings.SHEET_PHOTO_FOLDER);
        Directory.CreateDirectory(targetFolder);

        string baseName = Path.GetFileNameWithoutExtension(dlg.FileName);
        // The file stem joins the sheet id, the source file name and a timestamp. Re-importing the
        // same source file therefore produces a separately named file.
        string fileStem = $"{AppStrings.SHEET_PHOTO_PREFIX}{_projectService.ActiveSheet.Id}{AppStrings.SHEET_PHOTO_SEPARATOR}{baseName}{AppStrings.SHEET_PHOTO_SEPARATOR}{DateTime.Now.ToString(AppStrings.SHEET_PHOTO_STAMP_FORMAT)}";
        string savedPath = ImageHelper.CompressAndSaveImageFile(dlg.FileName, targetFolder, fileStem, true, 92L, 0);
        // The path is stored relative to the project.
        string relativePath = _projectService.MakeRelativePath(savedPath);

        // The sheet's image path is always updated. The photo that receives the new path is the
        // active photo, else the sheet's first photo. When the sheet has no photos, LoadPlanPhoto
        // loads the avatar photo instead.
        _projectService.ActiveSheet.ImagePath = relativePath;
        if (_activePhoto != null)
            _activePhoto.ImagePath = relativePath;
        else if (_projectService.ActiveSheet.Photos.Count > 0)
            _projectService.ActiveSheet.Photos[0].ImagePath = relativePath;
        else
            LoadPlanPhoto(_projectService.ActiveSheet.GetAvatarPhoto());

        _projectService.MarkDirty();
        // The sheet image is reloaded from the new relative path, and then the photo list is
        // refreshed.
        LoadSheetImage(_projectService.ActiveSheet, relativePath);
        MarkDirty();
        RefreshSheetPhotos();

        ThemedMessageBox.Show(
            LocalizationService.IsEnglish ? AppStrings.SHEET_PHOTO_IMPORTED_EN : AppStrings.SHEET_PHOTO_IMPORTED,
            AppStrings.LICENSE_7689, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void ShowProjectInfo()
    {
        // Marks the form dirty only when the dialog reports a change.
        if (ProjectInfoDialog.Show(this, _projectService))
            MarkDirty();
    }

    /// <summary>
    /// When unlicensed, opens the license tab and then checks again. The caller continues only if a
    /// license is active by then.
    /// </summary>
    private bool RequireLicense()
    {
        if (LicenseService.IsLicensed) return true;
        ShowLicenseTab(true);
        return LicenseService.IsLicensed;
    }
}
