/*
 * Routes quick-access toolbar and menu events to existing form actions, and moves the view to a
 * given pin's task in the tab grid. The navigation methods follow one sequence. If the pin's sheet
 * is not the active one, they set ActiveSheetIndex, refresh the sheet combo and load the sheet.
 * Then they select the pin, pick the Guid of the pin it links to (or its own), find the tab whose
 * Tag holds that Guid, and select the task in that tab's ZoneTabControl. DrawBadge paints a small
 * labelled box under a toolstrip item using brushes, pens and fonts supplied in a shared overlay
 * state.
 */
using System.Diagnostics;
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
    /// The caller supplies the sheet, and the method brings that sheet to the front before
    /// selecting the pin's task row, switching to the pin's tab as well.
    /// </summary>
    private void GoToTaskOnSheet(FloorPlanSheet sheet, Pin pin, TaskItem task)
    {
        // Compares by identity, so a different sheet object with equal content still counts as not
        // active.
        if (!ReferenceEquals(projectService.ActiveSheet, sheet))
        {
            var idx = projectService.Project.Sheets.IndexOf(sheet);
            // A sheet missing from the project gives -1, so no switch happens and the pin is still
            // selected on whatever sheet is loaded.
            if (idx >= 0)
            {
                // The index is set first, so the combo refresh and LoadSheet both run against the
                // new active sheet.
                projectService.Project.ActiveSheetIndex = idx;
                pinListPanel.RefreshSheetCombo();
                LoadSheet(sheet);
            }
        }

        SelectPinByReference(pin);
        
        // Pin'in linked olup olmadığını ve hangi ID'yi aradığımızı belirle
        Guid taskStatusToFind;
        // Linked pins share the tab of the pin they point to: for pin A linked to pin B, the
        // search looks for the tab tagged with B's Id.
        if (pin.IsLinked && pin.LinkedPinId.HasValue)
            taskStatusToFind = pin.LinkedPinId.Value;
        else
            taskStatusToFind = pin.Id;

        
        // If no tab carries the target Guid, the method ends after selecting the pin, with the tab
        // and grid unchanged.
        foreach (TabPage tab in tabControl.TabPages)
            if (tab.Tag is Guid id && id == taskStatusToFind) 
            {
                tabControl.SelectedTab = tab;
                
                // Only the first ZoneTabControl on the tab receives the selection.
                foreach (Control c in tab.Controls.OfType<ZoneTabControl>())
                {
                    (c as ZoneTabControl)?.SelectTaskInGrid(task);
                    break;
                }

                // Stops at the first matching tab, so duplicate tags beyond it are never reached.
                break;
            }
    }

    /// <summary>
    /// Does nothing for a null or hidden item.
    /// </summary>
    private static void DrawBadge(ToolStripItem item, string text, ref VellazaContextOverlayService.State state)
    {
        if (item == null || !item.Visible) return;

        var bounds = item.Bounds;
        // Width is the measured text plus 6 px of padding, with a 16 px minimum: text 5 px wide
        // gives 11, raised to 16, while text 20 px wide gives 26.
        var overlayWidth = Math.Max(16, (int)state.Graphics.MeasureString(text, state.Font).Width + 6);
        const int overlayHeight = 16;
        // Centres the badge on the item using integer division: Left 100, Width 24 and badge 26
        // give x = 100 + (-2)/2 = 99.
        var x = bounds.Left + (bounds.Width - overlayWidth) / 2;
        // The badge starts 8 px above the item's bottom edge and is 16 high, so half of it hangs
        // below the item.
        var y = bounds.Bottom - 8;
        var rect = new Rectangle(x, y, overlayWidth, overlayHeight);

        state.Graphics.FillRectangle(state.Background, rect);
        state.Graphics.DrawRectangle(state.Border, rect);
        // The text rectangle is raised by 1 px relative to the box; alignment comes from
        // state.Format.
        state.Graphics.DrawString(text, state.Font, state.Text, new RectangleF(rect.X, rect.Y - 1, rect.Width, rect.Height), state.Format);
    }

    private void OnCustomizeQuickAccess(object? sender, EventArgs e)
    {
        // The dialog is disposed when the method exits, and the toolbar is rebuilt only when the
        // user confirms with OK.
        using var dialog = new QuickAccessCustomizeDialog();
        if (dialog.ShowDialog(this) == DialogResult.OK)
            UpdateQuickAccessToolbar();
    }
    /// <summary>
    /// These quick handlers ignore sender and arguments and forward to the matching form action.
    /// </summary>
    private void OnQuickSave(object? sender, EventArgs e) => SaveExcel();
    private void OnQuickUndo(object? sender, EventArgs e) => Undo();
    private void OnQuickRedo(object? sender, EventArgs e) => Redo();
    private void OnQuickNewPin(object? sender, EventArgs e) => AddNewPinAndTask();
    private void OnQuickExportPdf(object? sender, EventArgs e) => ExportPdf();
    private void OnQuickExportExcel(object? sender, EventArgs e) => ExportExcel();
    private void OnQuickOpen(object? sender, EventArgs e) => OpenFileDialogAndLoad();
    private void OnQuickImportImage(object? sender, EventArgs e) => ImportImage();
    private void OnQuickAddSheet(object? sender, EventArgs e) => AddSheet();

    /// <summary>
    /// Does nothing while no floor plan is loaded; otherwise flips the mode, mirrors it on the menu
    /// check and repaints.
    /// </summary>
    private void OnToggleHeatmap(object? sender, EventArgs e)
    {
        if (floorPlan != null)
        {
            floorPlan.HeatmapMode = !floorPlan.HeatmapMode;
            if (menuHeatmap != null) menuHeatmap.Checked = floorPlan.HeatmapMode;
            floorPlan.Refresh();
        }
    }

    private void OnQuickSettings(object? sender, EventArgs e) => ShowSettings();

    /// <summary>
    /// Flips callout display, syncs the menu and toolbar checks and label buttons, then repaints so
    /// the drawing uses the new flag.
    /// </summary>
    private void OnToggleLabels(object? sender, EventArgs e)
    {
        if (floorPlan != null)
        {
            floorPlan.ShowTaskCallouts = !floorPlan.ShowTaskCallouts;
            if (menuLabels != null) menuLabels.Checked = !floorPlan.ShowTaskCallouts;
            if (toolbarLabels != null) toolbarLabels.Checked = floorPlan.ShowTaskCallouts;
            UpdateToolbarLabelButtons();
            floorPlan.Refresh();
        }
    }
    /// <summary>
    /// The null-conditional call makes this a no-op when no floor plan exists.
    /// </summary>
    private void OnResetZoom(object? sender, EventArgs e)
    {
        floorPlan?.ResetView();
    }

    private void OnToggleFullScreen(object? sender, EventArgs e) => ToggleFullScreen();

    private void OnExportKrokiReport(object? sender, EventArgs e) => ExportSheetKrokiCommentExcel();
    private void OnExportKrokiPhoto(object? sender, EventArgs e) => ExportSheetKrokiCommentPhoto();
    private void OnUploadGoogleDrive(object? sender, EventArgs e) => UploadExcelToDrive();
    private void OnExportBeyanname(object? sender, EventArgs e) => ExportVehicleDeclaration();
    private void OnShowStatistics(object? sender, EventArgs e) => ShowStatistics();
    private void OnShowKanban(object? sender, EventArgs e) => ShowKanban();
    private void OnShowTimeline(object? sender, EventArgs e) => ShowTimeline();
    private void OnShowReport(object? sender, EventArgs e) => ShowReport();
    private void OnShowAbout(object? sender, EventArgs e) => ShowAbout();
    private void OnCheckUpdates(object? sender, EventArgs e) => CheckForUpdates(false);
    private void OnShowShortcuts(object? sender, EventArgs e) => ShowShortcuts();

    /// <summary>
    /// Same steps as GoToTaskOnSheet, but it finds the grid control with a type pattern over all of
    /// the tab's controls.
    /// </summary>
    private void OpenTaskOnSheet(FloorPlanSheet sheet, Pin pin, TaskItem task)
    {
        if (!ReferenceEquals(projectService.ActiveSheet, sheet))
        {
            var idx = projectService.Project.Sheets.IndexOf(sheet);
            if (idx >= 0)
            {
                projectService.Project.ActiveSheetIndex = idx;
                pinListPanel.RefreshSheetCombo();
                LoadSheet(sheet);
            }
        }

        SelectPinByReference(pin);
        Guid target = pin.IsLinked && pin.LinkedPinId.HasValue ? pin.LinkedPinId.Value : pin.Id;

        foreach (TabPage tab in tabControl.TabPages)
        {
            if (tab.Tag is not Guid id || id != target) continue;

            tabControl.SelectedTab = tab;
            foreach (Control c in tab.Controls)
                if (c is ZoneTabControl z) { z.SelectTaskInGrid(task); break; }
            break;
        }
    }

    /// <summary>
    /// Finds the pin's sheet by searching every sheet's pin list and taking the first one that
    /// contains it. Unlike the sheet-taking variants, it never changes the selected tab and only
    /// selects the row in that tab's grid.
    /// </summary>
    private void SelectTaskForPin(Pin pin, TaskItem task)
    {
        var sheet = projectService.Project.Sheets.FirstOrDefault(s => s.Pins.Contains(pin));
        // When no sheet contains the pin, no switch happens and the rest runs against the current
        // sheet.
        if (sheet != null && !ReferenceEquals(projectService.ActiveSheet, sheet))
        {
            var idx = projectService.Project.Sheets.IndexOf(sheet);
            if (idx >= 0)
            {
                projectService.Project.ActiveSheetIndex = idx;
                pinListPanel.RefreshSheetCombo();
                LoadSheet(sheet);
            }
        }

        SelectPinByReference(pin);
        Guid target = pin.IsLinked && pin.LinkedPinId.HasValue ? pin.LinkedPinId.Value : pin.Id;

        foreach (TabPage tab in tabControl.TabPages)
        {
            if (tab.Tag is not Guid id || id != target) continue;

            foreach (Control c in tab.Controls)
                if (c is ZoneTabControl z) { z.SelectTaskInGrid(task); return; }
            // A matching tab with no ZoneTabControl ends the search, since any later tabs are not
            // checked.
            return;
        }
    }

    internal static void OpenProductWebsite()
    {
        try
        {
            // UseShellExecute lets the operating system open the target with its default handler
            // rather than treating it as an executable path.
            Process.Start(new ProcessStartInfo(aua.ben.ahU()) { UseShellExecute = true });
        }
        catch
        {
            // Default browser may be unavailable; keep the app responsive.
        }
    }

    /// <summary>
    /// Skips any sheet switch, so the pin's tab is found only if it belongs to the sheet already
    /// loaded.
    /// </summary>
    private void SelectTaskOnActiveSheet(Pin pin, TaskItem task)
    {
        SelectPinByReference(pin);
        Guid target = pin.IsLinked && pin.LinkedPinId.HasValue ? pin.LinkedPinId.Value : pin.Id;

        foreach (TabPage tab in tabControl.TabPages)
        {
            if (tab.Tag is not Guid id || id != target) continue;

            foreach (Control c in tab.Controls)
                if (c is ZoneTabControl z) { z.SelectTaskInGrid(task); return; }
            return;
        }
    }

    /// <summary>
    /// Same lookup and sheet switch as SelectTaskForPin; the selected tab is likewise left
    /// unchanged.
    /// </summary>
    private void FocusTaskForPin(Pin pin, TaskItem task)
    {
        var sheet = projectService.Project.Sheets.FirstOrDefault(s => s.Pins.Contains(pin));
        if (sheet != null && !ReferenceEquals(projectService.ActiveSheet, sheet))
        {
            var idx = projectService.Project.Sheets.IndexOf(sheet);
            if (idx >= 0)
            {
                projectService.Project.ActiveSheetIndex = idx;
                pinListPanel.RefreshSheetCombo();
                LoadSheet(sheet);
            }
        }

        SelectPinByReference(pin);
        Guid target = pin.IsLinked && pin.LinkedPinId.HasValue ? pin.LinkedPinId.Value : pin.Id;

        foreach (TabPage tab in tabControl.TabPages)
        {
            if (tab.Tag is not Guid id || id != target) continue;

            foreach (Control c in tab.Controls)
                if (c is ZoneTabControl z) { z.SelectTaskInGrid(task); return; }
            return;
        }
    }

    /// <summary>
    /// Same sequence as SelectTaskForPin and FocusTaskForPin: locate the sheet, switch if needed,
    /// select the pin, then select the task in the matching tab's grid.
    /// </summary>
    private void ShowTaskForPin(Pin pin, TaskItem task)
    {
        var sheet = projectService.Project.Sheets.FirstOrDefault(s => s.Pins.Contains(pin));
        if (sheet != null && !ReferenceEquals(projectService.ActiveSheet, sheet))
        {
            var idx = projectService.Project.Sheets.IndexOf(sheet);
            if (idx >= 0)
            {
                projectService.Project.ActiveSheetIndex = idx;
                pinListPanel.RefreshSheetCombo();
                LoadSheet(sheet);
            }
        }

        SelectPinByReference(pin);
        Guid target = pin.IsLinked && pin.LinkedPinId.HasValue ? pin.LinkedPinId.Value : pin.Id;

        foreach (TabPage tab in tabControl.TabPages)
        {
            if (tab.Tag is not Guid id || id != target) continue;

            foreach (Control c in tab.Controls)
                if (c is ZoneTabControl z) { z.SelectTaskInGrid(task); return; }
            return;
        }
    }

    /// <summary>
    /// Reloads the kanban view by passing the value returned from aua.ben.tl() to
    /// LoadKanbanGrouped.
    /// </summary>
    private void OnKanbanGroupingRequested(KanbanGroupBy groupBy, FloorPlanSheet sheet) => LoadKanbanGrouped(aua.ben.tl());
}
