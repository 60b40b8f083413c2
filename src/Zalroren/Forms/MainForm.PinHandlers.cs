/*
 * Propagates edits on a pin to its linked group: a rename or note goes to the master and to every
 * pin whose LinkedPinId names that master, while a colour change reaches only the direct children
 * of the pin passed in. It also inserts new pins into the active sheet, drives zoom and viewport
 * state on the plan canvas, and renders sheets for inspection and PDF output. Small sealed classes
 * hold the values a lambda would capture, such as the edited pin, its resolved master or a target
 * id. Their predicate methods are handed to FirstOrDefault, Where, FindIndex or Any. Several edits
 * call RecordSnapshot before changing the sheet, then MarkDirty, redraw and update the status bar.
 */
using System.Text.Json;
using ClosedXML.Excel;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// Per-call state for RenameLinkedPins. MasterPin must be assigned before IsLinkedChild runs.
    /// LinkedFilter caches the IsLinkedChild delegate once it is first built.
    /// </summary>
    private sealed class LinkedPinRenameScope
    {
        public Pin EditedPin;
        public Pin MasterPin;
        public Func<Pin, bool> LinkedFilter;

        /// <summary>
        /// Matches the pin that EditedPin's LinkedPinId names, comparing ids. It returns false when
        /// EditedPin has no link id. For example, a LinkedPinId of A and a pin.Id of A give true.
        /// </summary>
        internal bool IsLinkTarget(Pin pin)
        {
            var pinId = pin.Id;
            var masterId = EditedPin.LinkedPinId;
            if (masterId is null)
            { return false; }
            return pinId == masterId.GetValueOrDefault();
        }

        /// <summary>
        /// Matches pins whose LinkedPinId equals MasterPin.Id. Pins with no link id never match, so
        /// the master itself is excluded unless it links to its own id.
        /// </summary>
        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }
    }

    private sealed partial class UiHandlers
    {
        /// <summary>
        /// An unlinked pin is its own master. A linked pin is resolved to its target in the active
        /// sheet, falling back to the edited pin when no target is found. The name goes to the
        /// master and then to all of the master's children, so siblings of the edited pin are
        /// renamed too. No undo snapshot is taken here.
        /// </summary>
        internal void RenameLinkedPins(Pin editedPin)
        {
            var scope = new LinkedPinRenameScope
            {
                EditedPin = editedPin,
            };
            Pin masterPin;
            if (!scope.EditedPin.IsLinked)
            { masterPin = scope.EditedPin; }
            else
            { masterPin = dba._projectManager.ActiveSheet.Pins.FirstOrDefault(scope.IsLinkTarget) ?? scope.EditedPin; }
            // Assigned before the Where below, because IsLinkedChild reads MasterPin.Id when the
            // query is enumerated.
            scope.MasterPin = masterPin;
            scope.MasterPin.Name = scope.EditedPin.Name;
            foreach (var linkedPin in dba._projectManager.ActiveSheet.Pins.Where(scope.LinkedFilter ?? (scope.LinkedFilter = new Func<Pin, bool>(scope.IsLinkedChild))))
            { linkedPin.Name = scope.EditedPin.Name; }
            dba._projectManager.MarkDirty();
            dba._planCanvas.Refresh();
            // Only the first tab whose Tag is a Guid equal to the master's id is renamed. Tabs
            // with any other kind of tag are skipped.
            foreach (TabPage tab in dba._pinTabs.TabPages)
            {
                var tag = tab.Tag;
                if (tag is Guid tabPinId)
                {
                    if (tabPinId == scope.MasterPin.Id)
                    {
                        tab.Text = scope.MasterPin.Name;
                        break;
                    }
                }
            }
            dba.UpdateStatusBar();
        }

        /// <summary>
        /// The undo snapshot is recorded before the change. EnsurePlanMarkup supplies the pin's
        /// markup for the active plan photo and passes the avatar flag. For an avatar photo the
        /// legacy markup fields are synced from it. With no active photo nothing is reshaped, yet
        /// the project is still marked dirty and redrawn.
        /// </summary>
        internal void SetPinShape(Pin pin, PinShapeType shapeType)
        {
            dba._projectManager.RecordSnapshot();
            if (dba._activePlanPhoto is not null)
            {
                var isAvatar = dba._activePlanPhoto.IsAvatar;
                pin.EnsurePlanMarkup(dba._activePlanPhoto.Id, isAvatar).ShapeType = shapeType;
                if (isAvatar)
                { pin.SyncLegacyMarkupFromPlan(dba._activePlanPhoto.Id); }
            }
            dba._projectManager.MarkDirty();
            dba.UpdateStatusBar();
            dba._planCanvas.Refresh();
        }

        internal void StartGridEdit(Pin pin)
        {
            dba._planCanvas.StartGridEdit(pin);
        }

        internal void ShowQuickNotes()
        {
            dba.ShowQuickNotes(null);
        }

        /// <summary>
        /// Prompts for a name, defaulting to a localized prefix plus the number of blank-named pins
        /// plus one; two blank names give suffix 3. Cancelling the prompt returns before any
        /// snapshot is taken. The new pin is inserted right after the currently selected pin, or
        /// appended when there is none.
        /// </summary>
        internal void AddUnplacedPin()
        {
            // Created up front so its Matches method can serve as the FindIndex predicate once
            // Target is known.
            var anchor = new PinIdMatch();
            if (!dba.EnsureSheetExistsOrWarn())
            { return; }
            var sheet = dba._projectManager.ActiveSheet;
            // Only whitespace or empty names are counted. When no sheet exists the count is 0, so
            // the suggested number is 1.
            var unnamedCount = sheet is null ? 0 : sheet.Pins.Count(p => string.IsNullOrWhiteSpace(p.Name));
            var nextNumber = unnamedCount + 1;
            var prompt = aua.ben.abn();
            var name = MainForm.PromptForText(prompt, LocalizationService.T(aua.ben.kX(), aua.ben.bN()) + aua.ben.oP() + nextNumber);
            if (name is null)
            { return; }
            dba._projectManager.RecordSnapshot();
            // The pin is created with RelX and RelY of -1 instead of a position on the plan.
            var newPin = new Pin
            {
                Name = name,
                RelX = -1f,
                RelY = -1f,
                HexColor = aua.ben.Cj(),
            };
            // The canvas selection takes priority over the pin panel's selection.
            anchor.Target = dba._planCanvas.SelectedPin ?? dba._pinPanel.SelectedPin;
            if (anchor.Target is not null && dba._projectManager.ActiveSheet is not null)
            {
                // The match is by Id, not by reference. A result of -1 means the anchor is not in
                // the active sheet, and the pin is appended instead.
                var anchorIndex = dba._projectManager.ActiveSheet.Pins.FindIndex(new Predicate<Pin>(anchor.Matches));
                if (anchorIndex >= 0)
                { dba._projectManager.ActiveSheet.Pins.Insert(anchorIndex + 1, newPin); }
                else
                { dba._projectManager.ActiveSheet.Pins.Add(newPin); }
            }
            else
            { dba._projectManager.ActiveSheet?.Pins.Add(newPin); }
            dba._projectManager.MarkDirty();
            // An empty list is passed when there is no active sheet, so SetPins never receives
            // null.
            dba._planCanvas.SetPins(dba._projectManager.ActiveSheet?.Pins ?? new List<Pin>());
            // The selection is replaced on both the canvas and the panel, so the new pin is the
            // only one selected and is the active pin.
            dba._planCanvas.SelectedPins.Clear();
            dba._planCanvas.SelectedPins.Add(newPin);
            dba._planCanvas.SelectedPin = newPin;
            dba._planCanvas.ActivePinId = newPin.Id;
            dba._pinPanel.RefreshPinGrid();
            dba._pinPanel.SelectPin(newPin);
            dba.UpdateStatusBar();
        }

        internal void ApplyZoneTemplate(ZoneTemplate template)
        {
            dba.ApplyZoneTemplate(template);
        }

        internal void OpenTemplateMarkerList()
        {
            dba.OpenTemplateMarkerList();
        }

        /// <summary>
        /// Appends one Point pin per template item to the end of the active sheet. Each pin gets a
        /// note text: a header text, a default text when Tolerance is blank, or a prefix followed
        /// by the tolerance. The first added pin is selected, and a localized summary is shown
        /// afterwards.
        /// </summary>
        internal void ApplyChecklistTemplate(ChecklistWorkTypeTemplate template)
        {
            if (!dba.EnsureSheetExistsOrWarn())
            { return; }
            if (dba._projectManager.ActiveSheet is null)
            { return; }
            dba._projectManager.RecordSnapshot();
            Pin firstPin = null;
            // Row colours continue after the sheet's non-Point pins. With 3 such pins, a
            // non-header, a header and a non-header item take indices 3, the fixed header colour,
            // then 4. The index advances only in the non-header branch.
            var colorIndex = dba._projectManager.ActiveSheet.Pins.Count(p => p.ShapeType != PinShapeType.Point);
            foreach (var item in template.Items)
            {
                var color = item.IsHeader ? aua.ben.rH() : ThemedColorDialog.GetRow1Color(colorIndex++);
                var pin = new Pin
                {
                    Name = item.Title,
                    Code = item.Code,
                    ShapeType = PinShapeType.Point,
                    HexColor = color,
                    RelX = -1f,
                    RelY = -1f,
                    NoteContent = item.IsHeader ? aua.ben.aTc() : string.IsNullOrWhiteSpace(item.Tolerance) ? aua.ben.BG() : aua.ben.aTC() + item.Tolerance,
                };
                // The pin also gets markup for the active plan photo. It is created with isAvatar
                // false and given the same -1 coordinates and Point shape.
                if (dba._activePlanPhoto is not null)
                {
                    var markup = pin.EnsurePlanMarkup(dba._activePlanPhoto.Id, false);
                    markup.RelX = -1f;
                    markup.RelY = -1f;
                    markup.ShapeType = PinShapeType.Point;
                }
                dba._projectManager.ActiveSheet.Pins.Add(pin);
                if (firstPin is null)
                { firstPin = pin; }
            }
            dba._projectManager.MarkDirty();
            dba._planCanvas.SetPins(dba._projectManager.ActiveSheet.Pins);
            dba._pinPanel.RefreshPinGrid();
            // An empty template adds no pins and selects nothing, but the message below still
            // reports a count of 0.
            if (firstPin is not null)
            {
                dba._pinPanel.SelectPin(firstPin);
                dba._planCanvas.SelectedPin = firstPin;
            }
            dba.UpdateStatusBar();
            // The same facts go into either wording: the item count, work type name and standard.
            var message = !LocalizationService.IsEnglish
                ? aua.ben.aTD() + template.Items.Count + aua.ben.aTd() + template.WorkTypeName + aua.ben.db() + template.Standard + aua.ben.aTE()
                : aua.ben.aTe() + template.Items.Count + aua.ben.aTF() + template.WorkTypeName + aua.ben.db() + template.Standard + aua.ben.aTf();
            ThemedMessageBox.Show(message, aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Any zoom lock is released first so the canvas can move to the pin. The form flag, button
        /// text, canvas and active photo are all cleared. The sheet-level lock is cleared only when
        /// there is no photo or the photo is an avatar, so a non-avatar photo leaves the sheet's
        /// lock set.
        /// </summary>
        internal void ZoomToPin(Pin pin)
        {
            if (dba._zoomLocked)
            {
                dba._zoomLocked = false;
                if (dba._zoomLockButton is not null)
                { dba._zoomLockButton.Text = aua.ben.aBd(); }
                dba._planCanvas.ZoomLocked = false;
                if (dba._activePlanPhoto is not null)
                {
                    dba._activePlanPhoto.ZoomLocked = false;
                }
                if (dba._projectManager.ActiveSheet is not null)
                {
                    if (dba._activePlanPhoto is null || dba._activePlanPhoto.IsAvatar)
                    {
                        dba._projectManager.ActiveSheet.ZoomLocked = false;
                    }
                }
            }
            dba._planCanvas.ZoomToPin(pin);
        }

        /// <summary>
        /// Called after an edit: it stores an undo snapshot, marks the project dirty and repaints.
        /// </summary>
        internal void CommitEdit()
        {
            dba._projectManager.RecordSnapshot();
            dba._projectManager.MarkDirty();
            dba._planCanvas.Refresh();
            dba.UpdateStatusBar();
        }

        /// <summary>
        /// An active sheet is shown and the method returns at once. The image-name status update
        /// runs only on the overview branch.
        /// </summary>
        internal void OnSheetViewChanged(object s, EventArgs e)
        {
            if (dba._projectManager.ActiveSheet is not null)
            {
                dba.ShowFloorPlan(dba._projectManager.ActiveSheet);
                return;
            }
            dba.ShowProjectOverview();
            dba.UpdateStatusBarImageName();
        }
    }

    private sealed partial class ZoomPresetHandler
    {
        /// <summary>
        /// The zoom factor handed to SetZoom. Actions supplies the canvas through its dba field.
        /// </summary>
        public float ZoomLevel;
        public UiHandlers Actions;

        internal void OnClick(object sender, EventArgs e)
        {
            Actions.dba._planCanvas.SetZoom(ZoomLevel);
        }
    }

    private sealed partial class LinkedPinSelection
    {
        /// <summary>
        /// Must be assigned before either predicate runs, although it is declared nullable.
        /// </summary>
        public Pin? SourcePin;

        internal bool IsLinkTarget(Pin pin)
        {
            var pinId = pin.Id;
            var masterId = SourcePin.LinkedPinId;
            if (masterId is null)
            { return false; }
            return pinId == masterId.GetValueOrDefault();
        }

        /// <summary>
        /// Compares ids, so a different Pin instance with the same Id also matches.
        /// </summary>
        internal bool IsSamePin(Pin pin)
        {
            return pin.Id == SourcePin.Id;
        }
    }

    private sealed partial class LinkedChildFilter
    {
        /// <summary>
        /// Must be set before IsLinkedChild runs. A pin with no link id never matches.
        /// </summary>
        public Pin? MasterPin;

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }
    }

    /// <summary>
    /// Used by AddUnplacedPin to locate the anchor pin. Target must be non-null before Matches
    /// runs, which AddUnplacedPin checks first.
    /// </summary>
    private sealed class PinIdMatch
    {
        public Pin? Target;

        internal bool Matches(Pin pin)
        {
            return pin.Id == Target.Id;
        }
    }

    /// <summary>
    /// Opens quick notes for NoteKey. UiHandlers.ShowQuickNotes passes null instead.
    /// </summary>
    private sealed class QuickNoteHandler
    {
        public string NoteKey;
        public MainForm Owner;

        internal void OnClick(object sender, EventArgs e)
        {
            Owner.ShowQuickNotes(NoteKey);
        }
    }

    /// <summary>
    /// Activates Photo with suppressSaveOnSwitch false, unlike the rendering scopes, which pass
    /// true.
    /// </summary>
    private sealed class PlanPhotoMenuHandler
    {
        public PlanPhoto Photo;
        public MainForm Owner;

        internal void OnClick(object sender, EventArgs e)
        {
            Owner.ActivatePlanPhoto(Photo, suppressSaveOnSwitch: false);
        }
    }

    /// <summary>
    /// Matches by id against the manage form's selection. It is false when nothing is selected.
    /// </summary>
    private sealed class SelectedPlanPhotoMatch
    {
        public PlanPhotosManageForm ManageForm;

        internal bool Matches(PlanPhoto photo)
        {
            var photoId = photo.Id;
            var selectedId = ManageForm.SelectedPhotoId;
            if (selectedId is null)
            { return false; }
            return photoId == selectedId.GetValueOrDefault();
        }
    }

    /// <summary>
    /// Restores the saved viewport for Sheet and the active plan photo once the canvas has a size.
    /// </summary>
    private sealed class ViewportRestorer
    {
        public MainForm Owner;
        public FloorPlanSheet Sheet;

        /// <summary>
        /// The photo's viewport wins when it has one; otherwise the sheet's values are used. The
        /// custom viewport is applied only when its width and height are positive, or else the
        /// default fit-page viewport is used. After fitting, zoom and pan are written back to both
        /// the photo and the sheet.
        /// </summary>
        internal void Restore()
        {
            if (Owner._planCanvas is null || Owner._canvasHost is null)
            { return; }
            var photo = Owner._activePlanPhoto;
            // A photo without a custom viewport but a sheet with one gives true, and the sheet's
            // four values are used.
            var hasCustomViewport = (photo is not null && photo.HasCustomViewport) || Sheet.HasCustomViewport;
            var viewportX = photo is not null && photo.HasCustomViewport ? photo.ViewportX : Sheet.ViewportX;
            var viewportY = photo is not null && photo.HasCustomViewport ? photo.ViewportY : Sheet.ViewportY;
            var viewportW = photo is not null && photo.HasCustomViewport ? photo.ViewportW : Sheet.ViewportW;
            var viewportH = photo is not null && photo.HasCustomViewport ? photo.ViewportH : Sheet.ViewportH;
            if (hasCustomViewport && viewportW > 0f && viewportH > 0f)
            {
                Owner._planCanvas.SetNormalizedReportViewport(viewportX, viewportY, viewportW, viewportH, true);
            }
            else
            {
                var fit = Owner._planCanvas.GetDefaultFitPageNormalizedViewport();
                Owner._planCanvas.SetNormalizedReportViewport(fit.Item1, fit.Item2, fit.Item3, fit.Item4, false);
            }
            // A canvas with zero width or height cannot be fitted yet.
            if (Owner._planCanvas.Width > 0 && Owner._planCanvas.Height > 0)
            {
                Owner._planCanvas.ZoomFitViewport();
                if (photo is not null)
                {
                    photo.Zoom = Owner._planCanvas.Zoom;
                    photo.PanX = Owner._planCanvas.Pan.X;
                    photo.PanY = Owner._planCanvas.Pan.Y;
                }
                Sheet.Zoom = Owner._planCanvas.Zoom;
                Sheet.PanX = Owner._planCanvas.Pan.X;
                Sheet.PanY = Owner._planCanvas.Pan.Y;
            }
            else
            {
                // Restore is re-posted to the message loop and returns before the zoom lock is
                // applied. It retries this way until the canvas has a size.
                Owner.BeginInvoke(new Action(this.Restore));
                return;
            }
            // The lock is on when either the photo or the sheet is locked.
            Owner._zoomLocked = photo?.ZoomLocked == true || Sheet.ZoomLocked;
            if (Owner._zoomLockButton is not null)
            { Owner._zoomLockButton.Text = Owner._zoomLocked ? aua.ben.aBx() : aua.ben.aBd(); }
            Owner._planCanvas.ZoomLocked = Owner._zoomLocked;
            Owner._planCanvas.Invalidate();
        }
    }

    /// <summary>
    /// Matches by Id against Target, which must be set first.
    /// </summary>
    private sealed class SelectedPinMatch
    {
        public Pin Target;

        internal bool Matches(Pin pin)
        {
            return pin.Id == Target.Id;
        }
    }

    /// <summary>
    /// Resolves the master of SourcePin by id. It is false when SourcePin has no link id.
    /// </summary>
    private sealed class MasterPinLookup
    {
        public Pin SourcePin;

        internal bool IsLinkTarget(Pin pin)
        {
            var pinId = pin.Id;
            var masterId = SourcePin.LinkedPinId;
            if (masterId is null)
            { return false; }
            return pinId == masterId.GetValueOrDefault();
        }
    }

    /// <summary>
    /// Reading .Value throws InvalidOperationException when SourcePin.LinkedPinId is null, so this
    /// predicate is only meaningful for linked pins.
    /// </summary>
    private sealed class MasterPinById
    {
        public Pin? SourcePin;

        internal bool IsLinkTarget(Pin pin)
        {
            return pin.Id == SourcePin.LinkedPinId.Value;
        }
    }

    /// <summary>
    /// Groups a source pin with its master. IsLinkTarget needs a non-null LinkedPinId, and
    /// IsLinkedChild needs MasterPin set first.
    /// </summary>
    private sealed class LinkedGroupScope
    {
        public Pin SourcePin;
        public Pin MasterPin;
        public Func<Pin, bool> LinkedFilter;

        internal bool IsLinkTarget(Pin pin)
        {
            return pin.Id == SourcePin.LinkedPinId.Value;
        }

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }
    }

    /// <summary>
    /// Same id comparison as MasterPinLookup, returning false for an unlinked SourcePin.
    /// </summary>
    private sealed class MasterPinFinder
    {
        public Pin SourcePin;

        internal bool IsLinkTarget(Pin pin)
        {
            var pinId = pin.Id;
            var masterId = SourcePin.LinkedPinId;
            if (masterId is null)
            { return false; }
            return pinId == masterId.GetValueOrDefault();
        }
    }

    /// <summary>
    /// Both predicates read their pin field at call time, so SourcePin or MasterPin must be set
    /// before the matching query runs.
    /// </summary>
    private sealed class LinkedPairScope
    {
        public Pin? SourcePin;
        public Pin? MasterPin;

        internal bool IsLinkTarget(Pin pin)
        {
            var pinId = pin.Id;
            var masterId = SourcePin.LinkedPinId;
            if (masterId is null)
            { return false; }
            return pinId == masterId.GetValueOrDefault();
        }

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }
    }

    /// <summary>
    /// Same shape as LinkedPinRenameScope, with LinkedFilter caching the IsLinkedChild delegate.
    /// </summary>
    private sealed class LinkedRenameScope
    {
        public Pin SourcePin;
        public Pin MasterPin;
        public Func<Pin, bool> LinkedFilter;

        internal bool IsLinkTarget(Pin pin)
        {
            var pinId = pin.Id;
            var masterId = SourcePin.LinkedPinId;
            if (masterId is null)
            { return false; }
            return pinId == masterId.GetValueOrDefault();
        }

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }
    }

    /// <summary>
    /// Shared by the callbacks of one pin editor. MasterPin must be set before ApplyNameToLinked,
    /// OnZonePhotoChanged or OnMouseUp run. IsLinkTarget needs EditedPin to have a link id.
    /// </summary>
    private sealed class PinEditScope
    {
        public Pin EditedPin;
        public MainForm Owner;
        public Pin MasterPin;
        public Func<Pin, bool> LinkedFilter;

        internal bool IsLinkTarget(Pin pin)
        {
            return pin.Id == EditedPin.LinkedPinId.Value;
        }

        /// <summary>
        /// Copies the given pin's colour to the pins whose LinkedPinId equals that pin's id. No
        /// master is looked up, so editing a child does not reach its siblings. No undo snapshot is
        /// recorded.
        /// </summary>
        internal void ApplyColorToLinked(Pin pin)
        {
            var scope = new ColorPropagationScope();
            scope.SourcePin = pin;
            foreach (var linkedPin in Owner._projectManager.ActiveSheet.Pins.Where(scope.LinkedFilter ?? (scope.LinkedFilter = new Func<Pin, bool>(scope.IsLinkedChild))))
            { linkedPin.HexColor = scope.SourcePin.HexColor; }
            Owner._planCanvas.InvalidateThumbnail(scope.SourcePin.Id);
            Owner._planCanvas.Refresh();
            Owner._pinPanel.RefreshPinGrid();
            Owner._projectManager.MarkDirty();
            Owner.UpdateStatusBar();
        }

        /// <summary>
        /// Pushes MasterPin's name to its children, refreshes the thumbnail and grid, and renames
        /// the first tab tagged with the master's id.
        /// </summary>
        internal void ApplyNameToLinked()
        {
            foreach (var linkedPin in Owner._projectManager.ActiveSheet.Pins.Where(LinkedFilter ?? (LinkedFilter = new Func<Pin, bool>(IsLinkedChild))))
            { linkedPin.Name = MasterPin.Name; }
            Owner._planCanvas.InvalidateThumbnail(MasterPin.Id);
            Owner._planCanvas.Refresh();
            Owner._pinPanel.RefreshPinGrid();
            foreach (TabPage tab in Owner._pinTabs.TabPages)
            {
                var tag = tab.Tag;
                if (tag is Guid tabPinId)
                {
                    if (tabPinId == MasterPin.Id)
                    {
                        tab.Text = MasterPin.Name;
                        break;
                    }
                }
            }
            Owner.UpdateStatusBar();
        }

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }

        /// <summary>
        /// The master is resolved as in RenameLinkedPins, also tolerating a missing sheet. Content,
        /// background colour and text colour are copied to the master and then to all of its
        /// children.
        /// </summary>
        internal void ApplyNoteToLinked(Pin pin)
        {
            var scope = new NotePropagationScope();
            scope.EditedPin = pin;
            Pin? masterPin;
            if (!scope.EditedPin.IsLinked || scope.EditedPin.LinkedPinId is null)
            { masterPin = scope.EditedPin; }
            else
            {
                var sheet = Owner._projectManager.ActiveSheet;
                // Reached only when LinkedPinId is non-null, which keeps the .Value read in
                // IsLinkTarget from throwing.
                masterPin = sheet is null ? null : sheet.Pins.FirstOrDefault(scope.IsLinkTarget);
                if (masterPin is null)
                { masterPin = scope.EditedPin; }
            }
            scope.MasterPin = masterPin;
            scope.MasterPin.NoteContent = scope.EditedPin.NoteContent;
            scope.MasterPin.NoteBgColor = scope.EditedPin.NoteBgColor;
            scope.MasterPin.NoteTextColor = scope.EditedPin.NoteTextColor;
            if (Owner._projectManager.ActiveSheet is not null)
            {
                foreach (var linkedPin in Owner._projectManager.ActiveSheet.Pins.Where(scope.LinkedFilter ?? (scope.LinkedFilter = new Func<Pin, bool>(scope.IsLinkedChild))))
                {
                    linkedPin.NoteContent = scope.EditedPin.NoteContent;
                    linkedPin.NoteBgColor = scope.EditedPin.NoteBgColor;
                    linkedPin.NoteTextColor = scope.EditedPin.NoteTextColor;
                }
            }
            Owner._planCanvas.Refresh();
            Owner._projectManager.MarkDirty();
            Owner.UpdateStatusBar();
        }

        internal void OnZonePhotoChanged(ZonePhoto photo)
        {
            Owner._planCanvas.InvalidateThumbnail(MasterPin.Id);
            Owner._planCanvas.Refresh();
            Owner.UpdateStatusBarImageName();
        }

        /// <summary>
        /// Does nothing when the status label does not exist.
        /// </summary>
        internal void SetAutosaveStatus(string status)
        {
            if (Owner._autosaveStatusLabel is not null)
            { Owner._autosaveStatusLabel.Text = status; }
        }

        /// <summary>
        /// A middle-button release returns from the back view to the master pin.
        /// </summary>
        internal void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle)
            { Owner.ReturnFromBackViewToPin(MasterPin.Id); }
        }
    }

    /// <summary>
    /// Children are matched against SourcePin's own id rather than a resolved master.
    /// </summary>
    private sealed class ColorPropagationScope
    {
        public Pin? SourcePin;
        public Func<Pin, bool> LinkedFilter;

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var sourceId = SourcePin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == sourceId;
        }
    }

    /// <summary>
    /// IsLinkTarget needs EditedPin.LinkedPinId to be non-null, and IsLinkedChild needs MasterPin
    /// set.
    /// </summary>
    private sealed class NotePropagationScope
    {
        public Pin EditedPin;
        public Pin? MasterPin;
        public Func<Pin, bool> LinkedFilter;

        internal bool IsLinkTarget(Pin pin)
        {
            return pin.Id == EditedPin.LinkedPinId.Value;
        }

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }
    }

    /// <summary>
    /// Matches by a stored Guid rather than by a Pin reference.
    /// </summary>
    private sealed class PinGuidMatch
    {
        public Guid PinId;

        internal bool Matches(Pin pin)
        {
            return pin.Id == PinId;
        }
    }

    /// <summary>
    /// IsLinkTarget throws when SourcePin is unlinked, and MasterPin must be set before
    /// IsLinkedChild.
    /// </summary>
    private sealed class LinkedPinPair
    {
        public Pin? SourcePin;
        public Pin MasterPin;

        internal bool IsLinkTarget(Pin pin)
        {
            return pin.Id == SourcePin.LinkedPinId.Value;
        }

        internal bool IsLinkedChild(Pin pin)
        {
            var linkedId = pin.LinkedPinId;
            var masterId = MasterPin.Id;
            if (linkedId is null)
            { return false; }
            return linkedId.GetValueOrDefault() == masterId;
        }
    }

    private sealed class InspectionRenderScope
    {
        public PrintReportDialog Dialog;
        public MainForm Owner;

        /// <summary>
        /// Switches to the sheet when it is not already active, by setting ActiveSheetIndex from
        /// IndexOf and showing it. The photo is activated with saving suppressed. The sheet and
        /// photo are left active after rendering with the dialog's numbering and black-and-white
        /// options.
        /// </summary>
        internal Bitmap RenderSheet(FloorPlanSheet sheet, PlanPhoto? photo)
        {
            if (!ReferenceEquals(Owner._projectManager.ActiveSheet, sheet))
            {
                Owner._projectManager.Project.ActiveSheetIndex = Owner._projectManager.Project.Sheets.IndexOf(sheet);
                Owner.ShowFloorPlan(sheet);
            }
            if (photo is not null)
            { Owner.ActivatePlanPhoto(photo, true); }
            return Owner._planCanvas.RenderInternalInspectionView(Dialog.InspectionOptions.NumberPins, Dialog.InspectionOptions.BlackAndWhite);
        }
    }

    /// <summary>
    /// Callbacks for PDF export: progress, cancellation, page rendering and overlays, with editable
    /// callouts collected into Annotations.
    /// </summary>
    private sealed class PdfExportScope
    {
        public PdfExportProgressForm Progress;
        public PdfExportOptions Options;
        public List<FloorPlanPageAnnotationData> Annotations;
        public InspectionRenderScope RenderScope;

        internal void ReportProgress(int current, int total, string message)
        {
            Progress.UpdateProgress(current, total, message);
        }

        internal bool IsCancelled()
        {
            return Progress.IsCancelled;
        }

        /// <summary>
        /// Switches sheet and photo the same way as RenderSheet. The second argument is true only
        /// when callouts are not exported as editable.
        /// </summary>
        internal Bitmap? RenderPage(FloorPlanSheet sheet, PlanPhoto? photo)
        {
            if (!ReferenceEquals(RenderScope.Owner._projectManager.ActiveSheet, sheet))
            {
                RenderScope.Owner._projectManager.Project.ActiveSheetIndex = RenderScope.Owner._projectManager.Project.Sheets.IndexOf(sheet);
                RenderScope.Owner.ShowFloorPlan(sheet);
            }
            if (photo is not null)
            { RenderScope.Owner.ActivatePlanPhoto(photo, true); }
            return RenderScope.Owner._planCanvas.RenderCurrentView(false, !Options.EditablePdfCallouts);
        }

        /// <summary>
        /// In editable mode it records annotation data with a zero-based page index, so page 1
        /// gives 0, and draws nothing. Otherwise it draws callouts only when the canvas shows task
        /// callouts.
        /// </summary>
        internal void DrawPageOverlay(Graphics graphics, Rectangle pageBounds, Rectangle imageBounds, FloorPlanSheet sheet, PlanPhoto? photo, int pageNumber)
        {
            if (Options.EditablePdfCallouts)
            {
                var annotation = RenderScope.Owner._planCanvas.CollectAnnotationData(pageNumber - 1, pageBounds, imageBounds);
                Annotations.Add(annotation);
                return;
            }
            if (RenderScope.Owner._planCanvas.ShowTaskCallouts)
            { RenderScope.Owner._planCanvas.DrawCalloutsToPdfPage(graphics, pageBounds); }
        }
    }

    private sealed class QuickAccessToggle
    {
        public string Command;
        public MainForm Owner;
        public Predicate<string>? CommandMatcher;

        /// <summary>
        /// Entries are trimmed and empty ones dropped. If Command is present in any casing, every
        /// such entry is removed; otherwise it is appended. For example, "Save, print" with Command
        /// "Print" leaves "Save". The toolbar is then rebuilt.
        /// </summary>
        internal void OnClick(object sender, EventArgs e)
        {
            var commands = AppSettings.QuickAccessCommands.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            if (commands.Contains(Command, StringComparer.OrdinalIgnoreCase))
            { commands.RemoveAll(CommandMatcher ?? (CommandMatcher = new Predicate<string>(MatchesCommand))); }
            else
            { commands.Add(Command); }
            AppSettings.QuickAccessCommands = string.Join(aua.ben.be(), commands);
            Owner.RefreshQuickAccessToolbar();
        }

        internal bool MatchesCommand(string command)
        {
            return command.Equals(Command, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// ContainsPin is true when any pin on the sheet has TargetPin's id. The predicate delegate is
    /// cached after first use.
    /// </summary>
    private sealed class SheetContainsPin
    {
        public Pin TargetPin;
        public Func<Pin, bool> PinMatcher;

        internal bool ContainsPin(FloorPlanSheet sheet)
        {
            return sheet.Pins.Any(PinMatcher ?? (PinMatcher = new Func<Pin, bool>(this.IsTargetPin)));
        }

        internal bool IsTargetPin(Pin pin)
        {
            return pin.Id == TargetPin.Id;
        }
    }

    /// <summary>
    /// Id match against Target, which must be set before Matches runs.
    /// </summary>
    private sealed class PinByIdMatch
    {
        public Pin Target;

        internal bool Matches(Pin pin)
        {
            return pin.Id == Target.Id;
        }
    }

    private sealed partial class LicenseDialogScope
    {
        /// <summary>
        /// State shared by the license dialog's event handlers.
        /// </summary>
        public Form Dialog;
        public Label StatusLabel;
        public Label DetailLabel;
        public bool IsActivated;
        public string ActivationCode;
        public MainForm Owner;
        public Button ActivateButton;
        public Button CloseButton;
        public TextBox CodeTextBox;
        public Button CopyButton;

        /// <summary>
        /// Theming waits for handle creation because it needs the window handle.
        /// </summary>
        internal void OnHandleCreated(object sender, EventArgs e)
        {
            ThemeManager.ApplyTitleBarTheme(Dialog.Handle, ThemeManager.IsDark);
        }

        /// <summary>
        /// The title depends on whether LicenseService reports dev mode.
        /// </summary>
        internal void UpdateTitle()
        {
            Dialog.Text = LicenseService.IsDevMode ? aua.ben.afY() : aua.ben.afx();
        }
    }
}
