/*
 * Handles the zone side of the main form: placing, linking, selecting, note-editing, renaming and
 * deleting pins on the current plan photo, and keeping the zone tabs that show a pin's page. A
 * linked pin holds the source pin's Id in LinkedPinId, and most handlers resolve a clicked pin to
 * its source before acting, then copy shared fields out to every pin whose LinkedPinId matches.
 * Mutating handlers take an undo snapshot first, change the model, call MarkDirty, hand the pin
 * list back to _planControl, refresh _pinPanel and end with NotifyUnsaved. Zone tabs are keyed by
 * source pin Id in TabPage.Tag, tab index 0 is left alone by bulk closing and by undo restore, and
 * removals go through RemoveZoneTab. Undo and Redo rebuild the views through
 * RestoreFromProjectSnapshot, which also closes tabs whose pins no longer exist.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Resources;
using Zalroren.Services;
using System.Drawing;

namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// Builds a new pin whose LinkedPinId is source.Id, copying the source's name, color, note,
    /// zone image and view settings, and inserts it right after the source. ColumnHeaders gets a
    /// fresh dictionary, so header changes on one pin don't show on the other; the point list is
    /// copied for the same reason.
    /// </summary>
    private void InsertLinkedPin(Pin source, float relX, float relY, PinShapeType shapeType, float width, float height, List<PointF>? pts)
    {
        // The snapshot is taken before anything changes, so one undo removes the new pin again.
        if (!EnsureProject()) return;
        _projectService.RecordSnapshot();

        // With no current photo this is true, so the pin-level RelX/RelY get the click. On a
        // non-avatar photo they are -1 and the position lives only in the per-photo markup: a
        // click at (0.4, 0.6) gives RelX -1 on the pin and 0.4 on the markup.
        bool isAvatar = _currentPhoto?.IsAvatar ?? true;

        // Create a new linked pin
        var linked = new Pin
        {
            Name = source.Name,
            HexColor = source.HexColor,
            NoteContent = source.NoteContent,
            RelX = isAvatar ? relX : -1,
            RelY = isAvatar ? relY : -1,
            ShapeType = shapeType,
            RelWidth = width,
            RelHeight = height,
            RelPoints = pts != null ? new List<PointF>(pts) : new List<PointF>(),
            LinkedPinId = source.Id,
            ZoneImagePath = source.ZoneImagePath,
            ZoneZoom = source.ZoneZoom,
            ZonePanX = source.ZonePanX,
            ZonePanY = source.ZonePanY,
            Tasks = source.Tasks,
            ColumnHeaders = new Dictionary<string, string>(source.ColumnHeaders),
            HideCallout = true
        };

            // Properly initialize markup for the current photo context
        if (_currentPhoto != null)
        {
            // The markup for this photo gets the full geometry, with its own copy of pts so later
            // changes to the caller's list don't move this pin.
            var markup = linked.EnsurePlanMarkup(_currentPhoto.Id, false);
            markup.RelX = relX;
            markup.RelY = relY;
            markup.ShapeType = shapeType;
            markup.RelWidth = width;
            markup.RelHeight = height;
            markup.RelPoints = pts != null ? new List<PointF>(pts) : new List<PointF>();
            markup.HideCallout = true;

            // On an avatar photo the pin-level legacy fields are refreshed from the markup just
            // written.
            if (isAvatar)
            {
                linked.SyncLegacyMarkupFromPlan(_currentPhoto!.Id);
            }
        }

        // Insert directly after the original pin in the list
        var sourceIdx = _projectService.ActiveSheet.Pins.FindIndex(p => p == source);
        // FindIndex compares by reference; when the source isn't in the active sheet's list the
        // result is -1 and the new pin is appended at the end.
        if (sourceIdx >= 0)
        {
            _projectService.ActiveSheet.Pins.Insert(sourceIdx + 1, linked);
        }
        else
        {
            _projectService.ActiveSheet.Pins.Add(linked);
        }

        _projectService.MarkDirty();
        // The plan control gets the updated list before the new pin is selected, so the selection
        // refers to a pin the control holds; the plan, grid and panel selection then follow.
        _planControl.SetPins(_projectService.ActiveSheet.Pins);
        _planControl.SelectedPins.Clear();
        _planControl.SelectedPins.Add(linked);
        _planControl.SelectedPin = linked;
        _planControl.ActivePinId = linked.Id;
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();
        _pinPanel.SelectPin(linked);
        NotifyUnsaved();
    }

    /// <summary>
    /// When the source already has a pin on this photo, a new linked pin is added at the click
    /// instead of moving it; otherwise the source's own markup for this photo becomes a point at
    /// the click and no pin is created.
    /// </summary>
    private void TryCreateLinkedPinOnPlan(Pin source, float relX, float relY)
    {
        // Without a current photo there is no plan to place on, so nothing happens and no snapshot
        // is taken.
        if (_currentPhoto is null) return;

        bool firstPlan = _planControl.IsFirstPlan;

        if (source.HasPinOnPlan(_currentPhoto.Id, firstPlan))
        {
            Zalroren.Models.Pin originalPin;
            // For a linked source the root is looked up as an unlinked pin (LinkedPinId null)
            // whose Id matches, so links don't chain; if none matches, the clicked pin itself
            // becomes the source.
            if (source.IsLinked)
            {
                // Link to the source pin of a linked pin
                originalPin = _projectService.ActiveSheet.Pins.FirstOrDefault(p => p.LinkedPinId == default && p.Id == source.LinkedPinId) ?? source;
            }
            else
            {
                originalPin = source;
            }
            
            InsertLinkedPin(originalPin, relX, relY, PinShapeType.Point, 0, 0, null);
            return;
        }

        // Reached only when the source has no pin on this photo yet.
        _projectService.RecordSnapshot();
        var markup = source.EnsurePlanMarkup(_currentPhoto.Id, false);
        markup.RelX = relX;
        markup.RelY = relY;
        markup.ShapeType = PinShapeType.Point;

        // Sync to legacy fields for "Avatar Attachment"
        if (_currentPhoto.IsAvatar)
        {
            source.SyncLegacyMarkupFromPlan(_currentPhoto.Id);
        }

        // The two out results are discarded; with no active sheet the call is skipped.
        _projectService.ActiveSheet?.SyncKeyplanForZone(source, out _, out _);

        _projectService.MarkDirty();
        // Every open zone tab's keyplan is redrawn, since the zone's place on this plan changed.
        RefreshKeyplanEverywhere();
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();
        NotifyUnsaved();
    }

    /// <summary>
    /// The clicked pin is what gets selected on the plan and in the panel, but the tab opened is
    /// its source's, so all linked copies share one tab. If the source Id isn't found the clicked
    /// pin is used.
    /// </summary>
    private void HandleSelect(Pin pin)
    {
        if (!EnsureProject()) return;

        var sourcePin = pin.IsLinked && pin.LinkedPinId.HasValue
            ? _projectService.ActiveSheet.Pins.FirstOrDefault(p => p.Id == pin.LinkedPinId) ?? pin
            : pin;

        _planControl.SelectedPin = pin;
        _planControl.ActivePinId = pin.Id;
        _planControl.Refresh();
        _pinPanel.SelectPin(pin);

        OpenZonePage(sourcePin);
    }

    /// <summary>
    /// Opens the note editor on the source pin and, on OK, pushes its name, note colors and callout
    /// flag to every linked pin.
    /// </summary>
    private void HandleNoteEdited(Pin pin)
    {
        if (!EnsureProject()) return;

        // Use the source pin's data for the editor
        var sourcePin = pin.IsLinked && pin.LinkedPinId.HasValue
            ? _projectService.ActiveSheet.Pins.FirstOrDefault(p => p.Id == pin.LinkedPinId) ?? pin
            : pin;

        // Select the pin
        _planControl.SelectedPin = pin;
        // ActivePinId tracks the clicked pin, not the source the editor works on.
        _planControl.ActivePinId = pin.Id;
        _planControl.Refresh();
        _pinPanel.SelectPin(pin);

        // Capture pre-edit state for undo
        var preEditJson = _projectService.GetSnapshotJson();

        using var editor = new NotePlanEditorForm(sourcePin, _projectService, _keyplanImage);
        if (editor.ShowDialog(this) == DialogResult.OK)
        {
            _projectService.RecordExplicitSnapshot(preEditJson);
            // Sync zone tab note editor
            foreach (TabPage tab in _zoneTabs.TabPages)
            {
                // Tabs are matched by source Id; OpenZonePage keeps one tab per source, so the
                // first match ends the search.
                if (tab.Tag is Guid tabId && tabId == sourcePin.Id)
                {
                    tab.Text = sourcePin.Name;
                    // Reload zone note editor from model
                    if (tab.Controls.OfType<ZoneTabControl>().FirstOrDefault() is ZoneTabControl ztc)
                        ztc.ReloadNoteData();
                    break;
                }
            }

            // Sync all linked pins' Name and NoteContent from source
            if (_projectService.ActiveSheet != null)
            {
                // Name, note text, both note colors and the callout flag are copied from the
                // source to each linked pin.
                foreach (var linked in _projectService.ActiveSheet.Pins.Where(p => p.LinkedPinId == sourcePin.Id))
                {
                    linked.Name = sourcePin.Name;
                    linked.NoteContent = sourcePin.NoteContent;
                    linked.NoteBgColor = sourcePin.NoteBgColor;
                    linked.NoteTextColor = sourcePin.NoteTextColor;
                    linked.HideCallout = sourcePin.HideCallout;
                    
                    // Sync to per-photo markups if they exist in the current context
                    if (_projectService.ActiveSheet?.Photos != null)
                    {
                        foreach (var p in _projectService.ActiveSheet.Photos)
                        {
                            // Only photos where the linked pin already has a markup are updated;
                            // none are created here.
                            var markup = linked.GetExistingPlanMarkup(p.Id);
                            if (markup != null)
                            {
                                markup.NoteTextColor = sourcePin.NoteTextColor;
                                markup.NoteBgColor = sourcePin.NoteBgColor;
                                markup.HideCallout = sourcePin.HideCallout;
                            }
                        }
                    }
                }
            }

            // The cached thumbnail of the source is dropped so the edited note is drawn fresh in
            // the plan and the panel.
            _planControl.InvalidateThumbnail(sourcePin.Id);
            _planControl.Refresh();
            _pinPanel.RefreshPinGrid();
            _pinPanel.ShowPinThumbnail(sourcePin);
            _projectService.MarkDirty();
            NotifyUnsaved();
        }
    }


    /// <summary>
    /// Walks every control of every tab, not just the selected one, so each ZoneTabControl redraws
    /// its keyplan.
    /// </summary>
    private void RefreshKeyplanEverywhere()
    {
        foreach (TabPage tab in _zoneTabs.TabPages)
        {
            foreach (Control ctrl in tab.Controls)
            {
                if (ctrl is ZoneTabControl ztc)
                    ztc.RefreshKeyplan();
            }
        }
    }

    /// <summary>
    /// A click on the plan takes one of three paths: in hold mode, link the selected pin here; if
    /// the selected pin has no position on this photo yet, place it; otherwise ask for a name and
    /// add a new pin.
    /// </summary>
    private void TryCreateOrMovePinOnPlan(float relX, float relY)
    {
        if (!EnsureProject()) return;

        // The plan control's selection wins over the panel's.
        var selected = _planControl.SelectedPin ?? _pinPanel.SelectedPin;

        // HOLD PIN LOGIC: duplicate/link pin to a specific plan
        if (_planControl.HoldPinMode && selected != null && _currentPhoto != null)
        {
            Zalroren.Models.Pin originalPin;
            // This lookup accepts any pin with the matching Id, unlike the unlinked-only lookup in
            // TryCreateLinkedPinOnPlan.
            if (selected.IsLinked)
            {
                // Link to the source pin of a linked pin
                originalPin = _projectService?.ActiveSheet?.Pins.FirstOrDefault(p => p.Id == selected.LinkedPinId) ?? selected;
            }
            else
            {
                originalPin = selected;
            }

            bool firstPlan = _planControl.IsFirstPlan;
            // Only duplicate if the original is already on this specific plan
            if (selected.HasPinOnPlan(_currentPhoto.Id, firstPlan))
            {
                InsertLinkedPin(originalPin, relX, relY, PinShapeType.Point, 0, 0, null);
                return;
            }
            // otherwise fall through to move logic (drop it as a new pin)
        }

        // Place the selected pin on this plan if it has no markup here yet
        if (!_planControl.DuplicateMode && selected != null && _currentPhoto != null)
        {
            var targetPhotoIds = _currentPhoto.Id;
            // True for an avatar photo or for the first photo of the sheet: with photos [A, B], A
            // gives true, while a non-avatar B gives false.
            bool firstPlan = _currentPhoto.IsAvatar || (_projectService?.ActiveSheet?.Photos?.Count > 0 && _projectService.ActiveSheet.Photos[0].Id == targetPhotoIds);
            var existingMarkup = selected.GetPlanMarkup(targetPhotoIds, firstPlan);

            // A negative coordinate means "not placed here", the -1 that InsertLinkedPin and
            // DeletePin write. A markup at (-1, -1) is placed at the click; one at (0.2, 0.5)
            // falls through and a new pin is added.
            if (existingMarkup.RelX < 0 || existingMarkup.RelY < 0)
            {
                // First time placing on this photo — record undo, mutate, don't create a new pin
                _projectService.RecordSnapshot();

                // The markup is reset to a bare point: zero size, no polygon points and the
                // callout shown.
                var m = selected.EnsurePlanMarkup(targetPhotoIds, firstPlan);
                m.RelX = relX;
                m.RelY = relY;
                m.ShapeType = PinShapeType.Point;
                m.RelWidth = 0;
                m.RelHeight = 0;
                m.RelPoints = new List<PointF>();
                m.HideCallout = false;

                // Initial placement on a plan: markup-level HideCallout starts false
                selected.HideCallout = false;

                // Sync to legacy fields for "Avatar Attachment"
                if (firstPlan) selected.SyncLegacyMarkupFromPlan(targetPhotoIds);

                _projectService.MarkDirty();
                _planControl.SelectedPins.Clear();
                _planControl.SelectedPins.Add(selected);
                _planControl.SelectedPin = selected;
                _planControl.ActivePinId = selected.Id;
                _planControl.Refresh();
                _pinPanel.RefreshPinGrid();
                _pinPanel.SelectPin(selected);
                NotifyUnsaved();
                return;
            }
        }

        // STANDARD ADD: Open name dialog for a brand-new pin
        var name = PromptPinName(Resources.Strings.AddPin, "");
        if (name == null) return;

        _projectService.RecordSnapshot();

        // The new pin takes the color of the plan's selected pin, which may be null, and that
        // pin's Id is passed to AddPin too.
        var selColor = _planControl.SelectedPin?.HexColor;
        // Same first-plan rule as above, with checks so a missing photo gives false.
        bool firstPlan2 = _currentPhoto?.IsAvatar == true || (_currentPhoto != null && _projectService?.ActiveSheet?.Photos?.Count > 0 && _projectService.ActiveSheet.Photos[0].Id == _currentPhoto.Id);
        var pin = _projectService!.AddPin(_projectService.ActiveSheet!, relX, relY, name, selColor, _planControl.SelectedPin?.Id, firstPlan2);
        
        // Explicitly reset callout settings on the new pin
        pin.HideCallout = false;

        // Record markup (using unified EnsurePlanMarkup)
        if (_currentPhoto != null)
        {
            // The new pin's markup for this photo is set to a point at the click, and the legacy
            // fields follow on the first plan.
            var markup = pin.EnsurePlanMarkup(_currentPhoto.Id, firstPlan2);
            markup.RelX = relX;
            markup.RelY = relY;
            markup.ShapeType = PinShapeType.Point;
            markup.HideCallout = false;
            if (firstPlan2) pin.SyncLegacyMarkupFromPlan(_currentPhoto.Id);
        }

        _projectService.MarkDirty();
        _planControl.SetPins(_projectService.ActiveSheet.Pins);
        _planControl.SelectedPins.Clear();
        _planControl.SelectedPins.Add(pin);
        _planControl.SelectedPin = pin;
        _planControl.ActivePinId = pin.Id;
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();
        _pinPanel.SelectPin(pin);
        NotifyUnsaved();
    }

    /// <summary>
    /// Places at a small offset from the clicked pin, clamped to 1: a pin at (0.98, 0.5) gives
    /// (1.0, 0.53).
    /// </summary>
    private void OnKeyplanClicked(Pin pin)
    {
        TryCreateOrMovePinOnPlan(MathF.Min(pin.RelX + 0.03f, 1f), MathF.Min(pin.RelY + 0.03f, 1f));
    }

    /// <summary>
    /// A linked pin is removed outright together with its tab. A source pin stays in the sheet and
    /// is only taken off the current photo; with no photo its pin-level position is cleared, which
    /// hides it.
    /// </summary>
    private void DeletePin(Pin pin)
    {
        _projectService.RecordSnapshot();

        // Close any open zone tab for a linked pin first
        if (pin.IsLinked)
        {
            CloseZoneTab(pin.Id);
            _projectService.RemovePin(_projectService.ActiveSheet!, pin.Id);
        }
        else
        {
            if (_currentPhoto != null)
            {
                // The markup's coordinates and points are cleared before the markup is removed
                // from the list.
                var markup = pin.GetExistingPlanMarkup(_currentPhoto.Id);
                if (markup != null)
                {
                    markup.RelX = -1;
                    markup.RelY = -1;
                    markup.RelPoints?.Clear();
                }

                // Fixed coordinate mode for Avatar Plan
                if (_currentPhoto.IsAvatar)
                {
                    pin.RelX = -1;
                    pin.RelY = -1;
                    pin.RelPoints?.Clear();
                }

                // Remove this plan's markup
                pin.PlanMarkups?.RemoveAll(m => m.PlanId == _currentPhoto.Id);
            }
            else
            {
                // Fallback: hide globally
                pin.RelX = -1;
                pin.RelY = -1;
                pin.RelPoints?.Clear();
            }
        }

        // The deleted pin leaves the selection; if it was the main selected pin, the first
        // remaining selected pin takes its place, or null, and ActivePinId follows.
        _planControl.SelectedPins.Remove(pin);
        if (_planControl.SelectedPin == pin)
        {
            _planControl.SelectedPin = _planControl.SelectedPins.FirstOrDefault();
        }
        _planControl.ActivePinId = _planControl.SelectedPin?.Id;
        _planControl.SetPins(_projectService.ActiveSheet!.Pins);
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();
        NotifyUnsaved();
    }

    /// <summary>
    /// Deletes the source zone and every pin linked to it, closing their tabs, after a Yes on the
    /// confirmation box.
    /// </summary>
    private void ConfirmDeleteZone(Pin pin)
    {
        // Use source pin data
        var sourcePin = pin.IsLinked ? _projectService.ActiveSheet!.Pins.FirstOrDefault(p => p.Id == pin.LinkedPinId) ?? pin : pin;
        var result = ThemedMessageBox.Show(
            $"{string.Format(Strings.DeleteZoneConfirm, sourcePin.Name)}", Strings.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        // Any answer other than Yes returns before a snapshot is taken.
        if (result != DialogResult.Yes) return;

        _projectService.RecordSnapshot();
        CloseZoneTab(sourcePin.Id);

        // Delete all linked pins and close their tabs
        var linkedPins = _projectService.ActiveSheet!.Pins.Where(p => p.LinkedPinId == sourcePin.Id).ToList();
        foreach (var lp in linkedPins)
        {
            CloseZoneTab(lp.Id);
            _projectService.RemovePin(_projectService.ActiveSheet!, lp.Id);
        }

        // Remove the source pin
        _projectService.RemovePin(_projectService.ActiveSheet!, sourcePin.Id);

        // The whole selection is cleared, since the deleted pins may have been in it.
        _planControl.SelectedPins.Clear();
        _planControl.SelectedPin = null;
        _planControl.ActivePinId = null;
        _planControl.SetPins(_projectService.ActiveSheet!.Pins);
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();
        _pinPanel.ShowPinThumbnail(null);
        NotifyUnsaved();
    }

    /// <summary>
    /// Renames the source zone and all pins linked to it; a cancelled prompt or an unchanged name
    /// does nothing and records no snapshot.
    /// </summary>
    private void RenameZone(Pin pin)
    {
        var newName = PromptPinName(Resources.Strings.ConfirmRename, pin.Name);
        // The prompt starts from the clicked pin's name, which may be a linked copy's.
        if (newName == null || newName == pin.Name) return;

        _projectService.RecordSnapshot();

        // Use source pin data
        var sourcePin = pin.IsLinked ? _projectService.ActiveSheet!.Pins.FirstOrDefault(p => p.Id == pin.LinkedPinId) ?? pin : pin;
        sourcePin.Name = newName;

        // Rename all pins linked to the source pin
        var linkedPins = _projectService.ActiveSheet!.Pins
                    .Where(p => p.LinkedPinId == sourcePin.Id);
        foreach (var linked in linkedPins)
            linked.Name = newName;

        _projectService.MarkDirty();
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();

        foreach (TabPage tab in _zoneTabs.TabPages)
        {
            if (tab.Tag is Guid tabId && tabId == sourcePin.Id)
            {
                // Only the tab title is updated here; the tab is keyed by the source Id.
                tab.Text = sourcePin.Name;
                break;
            }
        }

        NotifyUnsaved();
    }

    /// <summary>
    /// Returns the first ZoneTabControl on the selected tab, or null when no tab is selected or it
    /// holds none.
    /// </summary>
    private ZoneTabControl? GetActiveZoneTabControl()
    {
        if (_zoneTabs.SelectedTab != null)
        {
            foreach (var ctrl in _zoneTabs.SelectedTab.Controls)
            {
                if (ctrl is ZoneTabControl ztc)
                    return ztc;
            }
        }
        return null;
    }

    /// <summary>
    /// Import needs a zone tab in front; otherwise the user is told to pick a zone first.
    /// </summary>
    private void ImportCsvForActiveZone()
    {
        var ztc = GetActiveZoneTabControl();
        if (ztc == null)
        {
            ThemedMessageBox.Show(Strings.SelectZoneFirst,
                Strings.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        ztc.ImportCsv();
    }

    /// <summary>
    /// Same guard as the import before export.
    /// </summary>
    private void ExportCsvForActiveZone()
    {
        var ztc = GetActiveZoneTabControl();
        if (ztc == null)
        {
            ThemedMessageBox.Show(Strings.SelectZoneFirst,
                Strings.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        ztc.ExportCsv();
    }


    /// <summary>
    /// Opens or selects the tab for the pin's source zone; a new tab hosts a ZoneTabControl bound
    /// to the source and forwards its events to the handlers here.
    /// </summary>
    private void OpenZonePage(Pin pin)
    {
        // Use source pin data for the tab — if this pin is linked to a source zone,
        // open the SOURCE zone's page (not an empty linked pin page)
        var sourcePin = pin.IsLinked && pin.LinkedPinId.HasValue
            ? _projectService.ActiveSheet!.Pins.FirstOrDefault(p => p.Id == pin.LinkedPinId) ?? pin
            : pin;

        // Check if tab already exists (match by source zone id — linked pins share the source zone's tab)
        foreach (TabPage tab in _zoneTabs.TabPages)
        {
            // A tab for this source already exists, so it is only brought to the front.
            if (tab.Tag is Guid tabId && tabId == sourcePin.Id)
            {
                _zoneTabs.SelectedTab = tab;
                return;
            }
        }

        // Create new tab — always show the SOURCE zone's name
        var page = new TabPage(sourcePin.Name)
        {
            Tag = sourcePin.Id,
            Padding = new Padding(0),
            BackColor = ThemeManager.Surface
        };

        var zonePage = new ZoneTabControl(sourcePin, _projectService, _keyplanImage)
        {
            Dock = DockStyle.Fill
        };
        // Forward events from the embedded zone page.
        zonePage.PinDeleted += (p) => ConfirmDeleteZone(p);
        // Color, delete and note changes from the page go through the same handlers the plan uses,
        // so linked pins stay in step.
        zonePage.PinColorChanged += (p) => ApplyColorToLinkedPins(p);
        zonePage.PinNameChanged += () =>
        {
            // Uses the page's own Tag when it holds a Guid, otherwise the source Id captured when
            // the tab was made; the title is read from that captured source pin.
            var srcId = (zonePage.Tag as Guid?) ?? sourcePin.Id;
            foreach (TabPage t in _zoneTabs.TabPages)
            {
                if (t.Tag is Guid tid && tid == srcId)
                {
                    t.Text = sourcePin.Name;
                    break;
                }
            }
        };
        zonePage.NoteContentChanged += (p) => SyncNoteTabToOtherPages(p);
        // Photo changes in the page go to a scope object holding this form and the source pin as
        // MasterPin.
        zonePage.CurrentPhotoChanged += new PinEditScope { Owner = this, MasterPin = sourcePin }.OnZonePhotoChanged;
        zonePage.StatusPromptRequested += (msg) =>
        {
            ThemedMessageBox.Show(msg, Strings.ZoneImportTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        };
        page.Controls.Add(zonePage);
        // Theming is applied after the page is placed on the tab.
        ThemeManager.Apply(zonePage);

        _zoneTabs.TabPages.Add(page);
        _zoneTabs.SelectedTab = page;
        // Per-pin context menu
        page.MouseUp += (_, e) =>
        {
            if (e.Button != MouseButtons.Right) return;

            // A right-click builds a new menu for the pin found under the pointer; with no pin hit
            // there is no menu.
            var hitPin = _planControl.HitTestTabStrip(page.TabIndex, e.Location);
            if (hitPin == null) return;

            var ctxMenu = new ContextMenuStrip();
            ctxMenu.RenderMode = ToolStripRenderMode.Professional;
            ctxMenu.Renderer = new Controls.ThemedToolStripRenderer();
            ctxMenu.BackColor = ThemeManager.MenuBg;

            var debugDll = new ToolStripMenuItem("Debug: DLL Path (Click to Copy)")
            {
                BackColor = ThemeManager.MenuBg,
                ForeColor = ThemeManager.Secondary
            };
            // Copies the application's base directory to the clipboard.
            debugDll.Click += (_, _) => System.Windows.Forms.Clipboard.SetText(System.AppDomain.CurrentDomain.BaseDirectory);
            ctxMenu.Items.Add(debugDll);

            ctxMenu.Items.Add(new ToolStripSeparator());

            // Note Edit Pin
            var noteEditPin = new ToolStripMenuItem(Resources.Strings.PinNoteEditCtx) { BackColor = ThemeManager.MenuBg, ForeColor = ThemeManager.TextPrimary };
            // Each menu action works on the hit pin, and those handlers resolve it to its source.
            noteEditPin.Click += (_, _) => HandleNoteEdited(hitPin);
            ctxMenu.Items.Add(noteEditPin);

            var rename = new ToolStripMenuItem(Resources.Strings.RenamePin) { BackColor = ThemeManager.MenuBg, ForeColor = ThemeManager.TextPrimary };
            rename.Click += (_, _) => RenameZone(hitPin);
            ctxMenu.Items.Add(rename);

            var delete = new ToolStripMenuItem(Resources.Strings.DeletePin) { BackColor = ThemeManager.MenuBg, ForeColor = ThemeManager.TextPrimary };
            delete.Click += (_, _) => ConfirmDeleteZone(hitPin);
            ctxMenu.Items.Add(delete);

            ctxMenu.Show(page.PointToScreen(e.Location));
        };
    }

    /// <summary>
    /// Removes the first tab whose Tag equals the Id; with no match nothing happens.
    /// </summary>
    private void CloseZoneTab(Guid zoneId)
    {
        foreach (TabPage tab in _zoneTabs.TabPages)
        {
            if (tab.Tag is Guid tabId && tabId == zoneId)
            {
                RemoveZoneTab(tab);
                break;
            }
        }
    }

    private void CloseAllZoneTabs()
    {
        // Runs from the last tab down to index 1, so tab 0 stays and each removal leaves the
        // indexes still to visit unchanged.
        for (int i = _zoneTabs.TabPages.Count - 1; i >= 1; i--)
        {
            RemoveZoneTab(_zoneTabs.TabPages[i]);
        }
    }

    // Mono cannot remove the selected tab while a control inside it has the focus: the tab strip takes it first, once the
    // page's grid has ended its cell edit (Mono's grid takes the focus back while editing). Mono also keeps the selected
    // index when a page before the last one is removed, and leaves the page that comes to that index hidden. A removed
    // page is disposed at once: Mono would dispose its controls from the finalizer thread, which ends the process.
    private void RemoveZoneTab(TabPage tab)
    {
        if (tab == _zoneTabs.SelectedTab)
        {
            foreach (var page in tab.Controls.OfType<ZoneTabControl>()) page.EndTaskEdit();
            _zoneTabs.Focus();
        }
        _zoneTabs.TabPages.Remove(tab);
        tab.Dispose();
        _zoneTabs.SelectedTab?.Show();
    }

    /// <summary>
    /// Copies only the source's HexColor to its linked pins, then redraws the plan and grid.
    /// </summary>
    private void ApplyColorToLinkedPins(Pin sourcePin)
    {
        if (_projectService.ActiveSheet == null) return;

        foreach (var pin in _projectService.ActiveSheet.Pins.Where(p => p.LinkedPinId == sourcePin.Id))
        {
            pin.HexColor = sourcePin.HexColor;
        }
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();
    }

    /// <summary>
    /// Copies name, note text, note colors and the zone image with its zoom and pan to each linked
    /// pin; per-photo markups are not touched.
    /// </summary>
    private void SyncNoteTabToOtherPages(Pin sourcePin)
    {
        if (_projectService.ActiveSheet == null) return;

        foreach (var pin in _projectService.ActiveSheet.Pins.Where(p => p.LinkedPinId == sourcePin.Id))
        {
            pin.Name = sourcePin.Name;
            pin.NoteContent = sourcePin.NoteContent;
            pin.NoteBgColor = sourcePin.NoteBgColor;
            pin.NoteTextColor = sourcePin.NoteTextColor;
            pin.ZoneImagePath = sourcePin.ZoneImagePath;
            pin.ZoneZoom = sourcePin.ZoneZoom;
            pin.ZonePanX = sourcePin.ZonePanX;
            pin.ZonePanY = sourcePin.ZonePanY;
        }
        _planControl.Refresh();
        _pinPanel.RefreshPinGrid();
    }

    /// <summary>
    /// Enables the undo and redo menu items and buttons from the undo history; a call from another
    /// thread is re-run on the UI thread through Invoke once the handle exists.
    /// </summary>
    private void UpdateUndoRedoState()
    {
        // A disposed form has no controls to update.
        if (IsDisposed) return;
        if (IsHandleCreated && InvokeRequired)
        {
            Invoke(UpdateUndoRedoState);
            return;
        }

        // Each control is checked for null and set on its own.
        if (_undoMenuItem is not null)
            _undoMenuItem.Enabled = _projectService.UndoRedo.CanUndo;
        if (_redoMenuItem is not null)
            _redoMenuItem.Enabled = _projectService.UndoRedo.CanRedo;
        if (_undoButton is not null)
            _undoButton.Enabled = _projectService.UndoRedo.CanUndo;
        if (_redoButton is not null)
            _redoButton.Enabled = _projectService.UndoRedo.CanRedo;
    }

    /// <summary>
    /// Does nothing when there is nothing to undo; a null snapshot leaves the views as they are.
    /// The notice text is English or Vietnamese depending on IsEnglish.
    /// </summary>
    public void Undo()
    {
        if (!_projectService.UndoRedo.CanUndo) return;
        var snapshot = _projectService.Undo();
        if (snapshot != null)
        {
            RestoreFromProjectSnapshot();
            ShowFloatingHotkeyNotification(
                Services.LocalizationService.IsEnglish ? "Undo: Restored previous state." : "Hoàn tác: đã trở lại trạng thái trước.",
                Strings.UndoLabel,
                Assets.Icons.Undo);
        }
    }

    public void Redo()
    {
        // Mirrors Undo on the redo side.
        if (!_projectService.UndoRedo.CanRedo) return;
        var snapshot = _projectService.Redo();
        if (snapshot != null)
        {
            RestoreFromProjectSnapshot();
            ShowFloatingHotkeyNotification(
                Services.LocalizationService.IsEnglish ? "Redo: Restored next state." : "Làm lại: đã chuyển tới trạng thái sau.",
                Strings.RedoLabel,
                Assets.Icons.Redo);
        }
    }

    /// <summary>
    /// Rebuilds the views from the restored sheet: plan selection cleared, panel re-initialized,
    /// zone tabs retargeted or closed, then undo state and keyplans refreshed.
    /// </summary>
    private void RestoreFromProjectSnapshot()
    {
        _planControl.SetPins(_projectService.ActiveSheet!.Pins);
        _planControl.SelectedPin = null;
        _planControl.ActivePinId = null;
        _planControl.Refresh();
        _pinPanel.Initialize(_projectService.Project, _projectService);
        _pinPanel.ShowPinThumbnail(null);

        // Update zone tabs: close tabs for pins that no longer exist, update names for rest
        var tabsToRemove = new List<TabPage>();
        // Starts at 1, leaving tab 0 alone. Tabs whose pin is gone are collected and removed after
        // the loop so removal doesn't shift the indexes being walked.
        for (int i = 1; i < _zoneTabs.TabPages.Count; i++)
        {
            var tab = _zoneTabs.TabPages[i];
            if (tab.Tag is Guid zoneId)
            {
                var pin = _projectService.ActiveSheet!.Pins.FirstOrDefault(p => p.Id == zoneId);
                if (pin != null)
                {
                    tab.Text = pin.Name;
                    foreach (var ctrl in tab.Controls)
                    {
                        if (ctrl is ZoneTabControl ztc)
                        {
                            // An open tab is pointed at the pin found by its Id in the restored
                            // sheet.
                            ztc.UpdatePin(pin);
                            break;
                        }
                    }
                }
                else
                {
                    tabsToRemove.Add(tab);
                }
            }
        }
        foreach (var tab in tabsToRemove)
            RemoveZoneTab(tab);

        NotifyUnsaved();
        UpdateUndoRedoState();
        RefreshKeyplanEverywhere();
    }

    /// <summary>
    /// Follows the ActiveControl chain down through nested containers and reports true once it
    /// reaches a grid in cell edit mode or a grid editing control.
    /// </summary>
    private bool IsAnyZoneEditing()
    {
        var active = ActiveControl;
        while (active is not null)
        {
            if (active is DataGridView dgv && dgv.IsCurrentCellInEditMode) return true;
            if (active is IDataGridViewEditingControl) return true;

            // The walk stops when a container has no active control or reports itself, so it can't
            // loop forever.
            if (active is ContainerControl { ActiveControl: not null } container && container.ActiveControl != active)
                active = container.ActiveControl;
            else
                break;
        }
        return false;
    }

    private void ExportData()
    {
        if (!EnsureProject()) return;

        using var dialog = new SaveFileDialog
        {
            Filter = Strings.ZalrorenFilter,
            FileName = _projectService.Project.Name + Strings.DataExtension
        };

        var result = dialog.ShowDialog(this);
        // DoEvents runs pending window messages before the export starts.
        System.Windows.Forms.Application.DoEvents();
        if (result != DialogResult.OK) return;

        // The index initializer sets Pins on Sheets[0] of a new project, so that project must
        // already hold a first sheet; only the active sheet's pins are exported.
        var data = new ZalrorenProject { Sheets = { [0] = { Pins = _projectService.ActiveSheet!.Pins } } };
        _csv.ExportAll(data, dialog.FileName);
        ThemedMessageBox.Show(Strings.DataExportDone,
            Strings.ExportDataTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void ImportData()
    {
        if (!EnsureProject()) return;

        using var dialog = new OpenFileDialog
        {
            Filter = Strings.ZalrorenFilter
        };

        var result = dialog.ShowDialog(this);
        System.Windows.Forms.Application.DoEvents();
        if (result != DialogResult.OK) return;

        try
        {
            // The file is parsed before the snapshot, so a failed parse leaves no undo entry and
            // no partial change; parsed pins are appended after the existing ones.
            var imported = _csv.ImportPins(dialog.FileName);
            _projectService.RecordSnapshot();
            _projectService.ActiveSheet!.Pins.AddRange(imported);
            _projectService.MarkDirty();
            _planControl.SetPins(_projectService.ActiveSheet.Pins);
            _planControl.Refresh();
            _pinPanel.RefreshPinGrid();
            // The "{0}" in the message is replaced with the number of pins imported.
            ThemedMessageBox.Show($"{Resources.Strings.ImportDataSuccess.Replace("{0}", imported.Count.ToString())}",
                Strings.ExportDataTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Any exception from parsing or adding is reported through HandleLoadError with its
            // message.
            HandleLoadError(Strings.DataImportFailed + ex.Message);
        }
    }

    private void ImportCsvToRoot()
    {
        // Both root CSV commands go through ExecuteRootCsvAction; the title string passed is all
        // that tells them apart here.
        ExecuteRootCsvAction(Strings.ImportCsvToRootTitle);
    }

    private void ExportCsvFromRoot()
    {
        ExecuteRootCsvAction(Strings.ExportCsvFromRootTitle);
    }
}
