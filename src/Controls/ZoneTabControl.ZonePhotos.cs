/*
 * Manages the photo set of the zone pin behind this tab: adding photos from a file dialog, the
 * clipboard or a screen capture, deleting them, switching between them, and loading the selected
 * one into the picture box with its stored zoom and pan. Photos are stored as relative paths in
 * the project's data folder and added through AddZonePhotoFromFile, which makes the new photo
 * current and calls LoadZoneImage. LoadZoneImage rebuilds _zoneImage, restores view state, may
 * refresh the keyplan background and updates the nav bar and photo-changed callback. The same file
 * also holds the shape tool selection, which resets in-progress markup state, and wheel zoom/pan,
 * which writes back to the current photo or, without one, the pin.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// هر تب = یک زون با عکس و پین‌های خودش.
/// </summary>
public partial class ZoneTabControl : UserControl
{
    /// <summary>
    /// Builds a popup listing every zone photo in OrderIndex order, numbered from 1, with the
    /// current photo checked by Id, followed by an add-photo entry; it opens just below the anchor
    /// control.
    /// </summary>
    private void ShowZonePhotoListMenu(Control anchor)
    {
        _pin!.EnsurePhotosInitialized();
        var menu = new ContextMenuStrip
        {
            Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable()),
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Text
        };
        // Sorting by OrderIndex rather than list order keeps the menu numbering in step with the
        // nav bar, which sorts the same way.
        var ordered = _pin.Photos.OrderBy(p => p.OrderIndex).ToList();

        for (int i = 0; i < ordered.Count; i++)
        {
            var itemPhoto = ordered[i];
            var suffix = itemPhoto.IsAvatar ? aua.ben.aqm() : aua.ben.BG();
            var title = $"{i + 1}{aua.ben.pH()}{itemPhoto.Name}{suffix}";
            var item = new ToolStripMenuItem(title)
            {
                Checked = _currentPhoto?.Id == itemPhoto.Id
            };
            // itemPhoto is declared inside the loop, so each handler captures its own photo rather
            // than the last one.
            item.Click += (_, _) => SelectPhoto(itemPhoto);
            menu.Items.Add(item);
        }

        menu.Items.Add(new ToolStripSeparator());
        var add = new ToolStripMenuItem(LocalizationService.T(aua.ben.MB(), aua.ben.Mb()), null, (_, _) => AddPhoto());
        menu.Items.Add(add);
        ThemeManager.ApplyMenuItems(menu.Items);
        menu.Show(anchor, new Point(0, anchor.Height));
    }
    /// <summary>
    /// Shows "position/count" and a shortened name for the current photo, hiding the bar when the
    /// pin has no photos and disabling prev/next when there is only one.
    /// </summary>
    private void RefreshZoneNavBar()
    {
        if (_zoneNavBar == null) return;
        var count = _pin!.Photos?.Count ?? 0;
        if (count == 0)
        {
            _zoneNavBar.Visible = false;
            return;
        }
        _zoneNavBar.Visible = true;
        var ordered = _pin.Photos.OrderBy(p => p.OrderIndex).ToList();
        // IndexOf returns -1 if the current photo is not in the sorted list; that case is shown as
        // the first photo.
        var idx = _currentPhoto != null ? ordered.IndexOf(_currentPhoto) : 0;
        if (idx < 0) idx = 0;
        var displayName = _currentPhoto?.Name ?? $"{aua.ben.aqN()}{idx + 1}";
        // Names longer than 10 characters are cut to their first 8 plus a suffix, e.g. a
        // 12-character name keeps 8 characters.
        if (displayName.Length > 10) displayName = displayName.Substring(0, 8) + aua.ben.bd();
        _zonePicBtn.Text = $"{aua.ben.aap()}{idx + 1}{aua.ben.IK()}{count}{aua.ben.BJ()}{displayName}{aua.ben.aBz()}";
        _zonePrevBtn.Enabled = count > 1;
        _zoneNextBtn.Enabled = count > 1;
    }

    // Adds a zone photo from a file path with the given caption
    private void AddZonePhotoFromFile(string imagePath, string caption)
    {
        _pin!.EnsurePhotosInitialized();
        var rel = _projectService.MakeRelativePath(imagePath);
        var newPhoto = new ZonePhoto
        {
            Id = Guid.NewGuid(),
            ImagePath = rel,
            Name = caption,
            OrderIndex = _pin.Photos.Count,
            IsAvatar = _pin.Photos.Count == 0
        };
        _pin.Photos.Add(newPhoto);
        // Keeps the pin's single zone image path in step with the photo list after it changes.
        _pin.SyncZoneImagePath();
        _currentPhoto = newPhoto;
        _projectService.MarkDirty();
        _projectService.RecordSnapshot();
        // Clearing the toggle before LoadZoneImage means the plan background is only refreshed
        // there if the new image fails to load.
        _isTogglingImage = false;
        UpdateImageToggleButton();
        LoadZoneImage();
    }

    /// <summary>
    /// Switches the drawing shape and discards any half-drawn markup so points from the previous
    /// tool do not carry over; the shape button text and a status hint are updated to match.
    /// </summary>
    public void SetTool(PinShapeType shape)
    {
        _selectedShape = shape;
        _markupPoints.Clear();
        _tracking = null;
        _isDrawing = false;
        var label = shape switch
        {
            PinShapeType.Rectangle => aua.ben.zB(),
            PinShapeType.Circle => aua.ben.zC(),
            PinShapeType.Polygon => aua.ben.aDq(),
            PinShapeType.Arrow => aua.ben.adb(),
            PinShapeType.Line => aua.ben.adE(),
            PinShapeType.Cloud => aua.ben.adi(),
            _ => aua.ben.VW()
        };
        var prefix = shape switch
        {
            PinShapeType.Rectangle => LocalizationService.IsEnglish ? aua.ben.aqO() : aua.ben.aqn(),
            PinShapeType.Circle => LocalizationService.IsEnglish ? aua.ben.kR() : aua.ben.kq(),
            PinShapeType.Polygon => LocalizationService.IsEnglish ? aua.ben.kv() : aua.ben.kV(),
            PinShapeType.Arrow => LocalizationService.IsEnglish ? aua.ben.ks() : aua.ben.kS(),
            PinShapeType.Line => LocalizationService.IsEnglish ? aua.ben.kU() : aua.ben.kt(),
            PinShapeType.Cloud => LocalizationService.IsEnglish ? aua.ben.aqo() : aua.ben.afC(),
            _ => LocalizationService.IsEnglish ? aua.ben.aqF() : aua.ben.aqe()
        };
        if (_shapeBtn != null) _shapeBtn.Text = $"{label}{aua.ben.oP()}{prefix}";
        // Only Line, Polygon and Cloud get a status message; other shapes leave the status
        // unchanged.
        if (shape == PinShapeType.Line)
            _onStatusMessage?.Invoke(LocalizationService.IsEnglish ? aua.ben.aCd() : aua.ben.aCD());
        else if (shape == PinShapeType.Polygon || shape == PinShapeType.Cloud)
            _onStatusMessage?.Invoke(LocalizationService.IsEnglish ? aua.ben.aCe() : aua.ben.aCE());
        _pictureBox?.Invalidate();
    }

    /// <summary>
    /// Offers the six shape tools, with the active one checked; each item routes through SetTool so
    /// the button text and drawing state stay consistent.
    /// </summary>
    private void ShowShapeMenu(Control anchor)
    {
        var menu = new ContextMenuStrip
        {
            Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable()),
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Text
        };
        var p = new ToolStripMenuItem(aua.ben.wt() + (LocalizationService.IsEnglish ? aua.ben.aqp() : aua.ben.aqP()), null, (_, _) => SetTool(PinShapeType.Point))
            { Checked = _selectedShape == PinShapeType.Point };
        var r = new ToolStripMenuItem(aua.ben.aqQ() + (LocalizationService.IsEnglish ? aua.ben.aqR() : aua.ben.aqq()), null, (_, _) => SetTool(PinShapeType.Rectangle))
            { Checked = _selectedShape == PinShapeType.Rectangle };
        var c = new ToolStripMenuItem(aua.ben.aqr() + (LocalizationService.IsEnglish ? aua.ben.aqs() : aua.ben.aqS()), null, (_, _) => SetTool(PinShapeType.Circle))
            { Checked = _selectedShape == PinShapeType.Circle };
        var a = new ToolStripMenuItem(aua.ben.aqT() + (LocalizationService.IsEnglish ? aua.ben.aqU() : aua.ben.aqt()), null, (_, _) => SetTool(PinShapeType.Arrow))
            { Checked = _selectedShape == PinShapeType.Arrow };
        var l = new ToolStripMenuItem(aua.ben.aqu() + (LocalizationService.IsEnglish ? aua.ben.aqv() : aua.ben.aqV()), null, (_, _) => SetTool(PinShapeType.Line))
            { Checked = _selectedShape == PinShapeType.Line };
        var cl = new ToolStripMenuItem(aua.ben.aqW() + (LocalizationService.IsEnglish ? aua.ben.aqX() : aua.ben.aqw()), null, (_, _) => SetTool(PinShapeType.Cloud))
            { Checked = _selectedShape == PinShapeType.Cloud };
        menu.Items.AddRange(new ToolStripItem[] { p, r, c, a, l, cl });
        ThemeManager.ApplyMenuItems(menu.Items);
        menu.Show(anchor, new Point(0, anchor.Height));
    }

    /// <summary>
    /// Returns true when it changed something: either the tool was switched back to Point or an
    /// in-progress drawing was discarded; false means there was nothing to cancel.
    /// </summary>
    public bool CancelDrawingOrResetToPoint()
    {
        // Captured before the fields are cleared below, otherwise it would always be false.
        var hadState = _isDrawing || _markupPoints.Count > 0;
        _isDrawing = false;
        _drawStart = null;
        _drawCurrentCursor = null;
        _markupPoints.Clear();
        _tracking = null;
        if (_selectedShape != PinShapeType.Point)
        {
            _selectedShape = PinShapeType.Point;
            if (_shapeBtn != null) _shapeBtn.Text = $"{aua.ben.wt()}{(LocalizationService.IsEnglish ? aua.ben.aqF() : aua.ben.aqe())}";
            _pictureBox?.Invalidate();
            return true;
        }
        if (hadState)
        {
            _pictureBox?.Invalidate();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes file paths and raw images from the clipboard, compresses each into the data folder and
    /// adds it as a new photo; a warning is shown when the clipboard holds neither.
    /// </summary>
    public void PasteZoneImageFromClipboard()
    {
        ImageHelper.ExtractImagesFromClipboard(out var paths, out var clipboardImages);
        if (paths.Count == 0 && clipboardImages.Count == 0)
        {
            ThemedMessageBox.Show(LocalizationService.IsEnglish ? aua.ben.abE() : aua.ben.aqx(), aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        var pastedDir = Path.Combine(_projectService.EnsureDataFolder(), aua.ben.DJ());
        Directory.CreateDirectory(pastedDir);

        // File paths are handled first; a file that fails to copy is skipped without a message and
        // the loop continues with the next one.
        foreach (var sourcePath in paths)
        {
            try
            {
                var original = Path.GetFileNameWithoutExtension(sourcePath);
                var saved = ImageHelper.CompressAndSaveImageFile(
                    sourcePath,
                    pastedDir,
                    $"{aua.ben.Dj()}{_pin!.Id}{aua.ben.ck()}{original}");
                AddZonePhotoFromFile(saved, original);
            }
            catch
            {
                // fall through to clipboard image path
            }
        }

        // Each clipboard image is disposed after saving; a failure reports the exception and moves
        // on to the next image.
        foreach (var sourceImage in clipboardImages)
        {
            try
            {
                using (sourceImage)
                {
                    var saved = ImageHelper.SaveCompressedImage(
                        sourceImage,
                        pastedDir,
                        $"{aua.ben.Dj()}{_pin!.Id}{aua.ben.aIn()}{DateTime.Now.ToString(aua.ben.Dh())}");
                    // Photos.Count + 1 is read before the add, so the caption number matches the
                    // photo's 1-based position, e.g. 3 existing photos give 4.
                    AddZonePhotoFromFile(saved, $"{aua.ben.aqN()}{_pin!.Photos.Count + 1}");
                }
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show($"{aua.ben.aPK()}{ex.Message}", aua.ben.QZ(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
    /// <summary>
    /// Captures a screen region relative to the parent form and adds it as a new zone photo; a null
    /// capture ends the method with no change.
    /// </summary>
    private void PasteImageFromScreenRegion()
    {
        using var capturedBitmap = ScreenCaptureHelper.CaptureScreenRegion(this.FindForm());
        if (capturedBitmap == null)
        {
            return;
        }

        try
        {
            var screenshotDir = Path.Combine(_projectService.EnsureDataFolder(), aua.ben.DJ());
            Directory.CreateDirectory(screenshotDir);
            var saved = ImageHelper.SaveCompressedImage(
                capturedBitmap,
                screenshotDir,
                $"{aua.ben.Dj()}{_pin!.Id}{aua.ben.abl()}{DateTime.Now.ToString(aua.ben.Dh())}");
            capturedBitmap.Dispose();
            AddZonePhotoFromFile(saved, $"{aua.ben.aqY()}{_pin!.Photos.Count + 1}");
        }
        catch (Exception ex)
        {
            ThemedMessageBox.Show($"{aua.ben.aqy()}{ex.Message}", aua.ben.QZ(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }



    /// <summary>
    /// Ctrl+wheel pans horizontally by a fixed 30 pixels per event; a plain wheel zooms about the
    /// cursor between 1x and 10x. The resulting view is written to the current photo, or to the pin
    /// when no photo is current, so it is restored on the next load.
    /// </summary>
    private void PictureBox_MouseWheel(object? sender, MouseEventArgs e)
    {
        // Ctrl+Scroll = horizontal pan
        if ((ModifierKeys & Keys.Control) == Keys.Control)
        {
            _zonePan.X += e.Delta > 0 ? 30 : -30;
            if (_currentPhoto != null)
                _currentPhoto.PanX = _zonePan.X;
            else
                _pin!.ZonePanX = _zonePan.X;
            _pictureBox!.Invalidate();
            return;
        }

        if (_zoneImage == null || _pictureBox!.Width <= 0 || _pictureBox.Height <= 0)
            return;

        var drawRect = GetImageDrawRect();
        if (drawRect.Width <= 0 || drawRect.Height <= 0)
            return;

        // Cursor position as a fraction of the current drawn image, taken before zooming so the
        // same image point can be put back under the cursor.
        float mouseRatioX = (e.X - drawRect.X) / drawRect.Width;
        float mouseRatioY = (e.Y - drawRect.Y) / drawRect.Height;

        float zoomStep = e.Delta > 0 ? 1.15f : 0.85f;
        float newZoom = Math.Clamp(_zoneZoom * zoomStep, 1f, 10f);

        // At a clamp limit the zoom does not change, so nothing is updated.
        if (Math.Abs(newZoom - _zoneZoom) < 0.0001f)
            return;

        // Zoom that falls to within 3% of fit snaps to exactly 1 and recentres; e.g. 1.15 × 0.85 =
        // 0.9775 clamps to 1 and lands here.
        if (newZoom <= 1.03f)
        {
            newZoom = 1f;
            _zonePan = PointF.Empty;
        }
        else
        {
            float fitScale = Math.Min((float)_pictureBox.Width / _zoneImage.Width,
                                        (float)_pictureBox.Height / _zoneImage.Height);
            float newDrawWidth = _zoneImage.Width * fitScale * newZoom;
            float newDrawHeight = _zoneImage.Height * fitScale * newZoom;

            // Pan is measured from the centred position. Example: a 800×600 box, a 1600×1200 image
            // (fit 0.5) and zoom 2 give a 1600×1200 draw size; a cursor at (400,300) with ratio
            // 0.5 yields pan X = 400 − 800 − (800 − 1600)/2 = 0.
            _zonePan.X = e.X - mouseRatioX * newDrawWidth - (_pictureBox.Width - newDrawWidth) / 2f;
            _zonePan.Y = e.Y - mouseRatioY * newDrawHeight - (_pictureBox.Height - newDrawHeight) / 2f;
        }

        _zoneZoom = newZoom;
        if (_currentPhoto != null)
        {
            _currentPhoto.Zoom = _zoneZoom;
            _currentPhoto.PanX = _zonePan.X;
            _currentPhoto.PanY = _zonePan.Y;
        }
        else
        {
            _pin!.ZoneZoom = _zoneZoom;
            _pin.ZonePanX = _zonePan.X;
            _pin.ZonePanY = _zonePan.Y;
        }
        _pictureBox.Invalidate();
    }
    /// <summary>
    /// Lets the user pick an image file, compresses a copy into the data folder under a name built
    /// from the pin Id and the original name, and adds it with the file name as caption.
    /// </summary>
    private void BrowseAndAttachZoneImage()
    {
        using var dlg = new OpenFileDialog
        {
            Title = LocalizationService.IsEnglish ? aua.ben.aqz() : aua.ben.aqZ(),
            Filter = aua.ben.abc()
        };
        var result = dlg.ShowDialog(this);
        Application.DoEvents();
        if (result != DialogResult.OK)
            return;

        var pastedDir = Path.Combine(_projectService.EnsureDataFolder(), aua.ben.DJ());
        Directory.CreateDirectory(pastedDir);

        var original = Path.GetFileNameWithoutExtension(dlg.FileName);
        var saved = ImageHelper.CompressAndSaveImageFile(
            dlg.FileName,
            pastedDir,
            $"{aua.ben.Dj()}{_pin!.Id}{aua.ben.ck()}{original}");
        AddZonePhotoFromFile(saved, Path.GetFileNameWithoutExtension(dlg.FileName));
    }

    /// <summary>
    /// With a current photo and more than one photo, deletes only that photo after confirmation;
    /// otherwise, after a separate confirmation, removes every photo and clears the zone image.
    /// </summary>
    private void OnDeleteCurrentZonePhoto()
    {
        if (_currentPhoto != null && _pin!.Photos.Count > 1)
        {
            var confirm = ThemedMessageBox.Show(LocalizationService.T(aua.ben.Mq(), aua.ben.MR()),
                                                aua.ben.yj(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (confirm == DialogResult.Yes)
            {
                var toDel = _currentPhoto;
                _pin!.Photos.Remove(toDel);
                // Task markups tied to the deleted photo's Id are dropped so no markup points at a
                // missing photo.
                foreach (var t in _pin.Tasks)
                    t.PhotoMarkups?.RemoveAll(m => m.PhotoId == toDel.Id);
                // The avatar role passes to the first photo in list order, not the lowest
                // OrderIndex.
                if (toDel.IsAvatar && _pin.Photos.Count > 0) _pin.Photos[0].IsAvatar = true;
                _pin.SyncZoneImagePath();
                // The avatar becomes current, so LoadZoneImage shows it.
                _currentPhoto = _pin.GetAvatarPhoto();
                _projectService.MarkDirty();
                _projectService.RecordSnapshot();
                LoadZoneImage();
            }
            return;
        }

        if (ThemedMessageBox.Show(aua.ben.aRA(), aua.ben.Og(),
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;
        _pin!.Photos.Clear();
        _pin.ZoneImagePath = aua.ben.BG();
        _currentPhoto = null;
        _projectService.MarkDirty();
        _projectService.RecordSnapshot();
        // The bitmap is disposed and the picture box cleared here directly, since LoadZoneImage is
        // not called on this path.
        _zoneImage?.Dispose();
        _zoneImage = null;
        _pictureBox!.Image = null;
        UpdateZoneTooltipLabel();
        RefreshZoneNavBar();
        _pictureBox.Invalidate();
    }

    /// <summary>
    /// Replaces _zoneImage with the current photo's image (falling back to the avatar, then to the
    /// pin's zone path), restores that photo's zoom and pan, and refreshes labels, nav bar and the
    /// photo-changed callback.
    /// </summary>
    private void LoadZoneImage()
    {
        _zoneImage?.Dispose();
        _zoneImage = null;

        _pin!.EnsurePhotosInitialized();

        // Show currentPhoto's image, fall back to avatar
        if (_currentPhoto == null)
            _currentPhoto = _pin.GetAvatarPhoto();

        var path = _currentPhoto?.ImagePath ?? _pin.ZoneImagePath;

        if (!string.IsNullOrEmpty(path))
        {
            // A path is tried first against the project data folder and then as a full path; if
            // neither exists, no image is loaded.
            var resolved = _projectService.ResolveDataPath(path);
            if (!File.Exists(resolved))
                resolved = ProjectService.ResolveFullPath(path);
            if (File.Exists(resolved))
            {
                try
                {
                    // The file is opened with shared read/write and copied into a new Bitmap, so
                    // the stream can close and the file is not kept open by the image.
                    using var fs = new FileStream(resolved, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using (var img = Image.FromStream(fs)) _zoneImage = new Bitmap(img);
                }
                catch { }
            }
            else
            {
                _zoneImage = null;
            }
        }

        // Restore zoom/pan from the active photo
        if (_currentPhoto != null && _currentPhoto.Zoom > 0.05f)
        {
            _zoneZoom = _currentPhoto.Zoom;
            _zonePan = new PointF(_currentPhoto.PanX, _currentPhoto.PanY);
        }
        else
        {
            _zoneZoom = 1f;
            _zonePan = PointF.Empty;
        }

        // The keyplan background is loaded when the zone has no image of its own or the image
        // toggle is active.
        if (_zoneImage == null || _isTogglingImage)
            RefreshZonePlanBackground();
        _pictureBox!.Image = null;
        UpdateZoneTooltipLabel();
        RefreshZoneNavBar();
        _pictureBox.Invalidate();
        _onPhotoChanged?.Invoke(_currentPhoto);
    }
    /// <summary>
    /// Loads the keyplan image and its markup for this zone from the active sheet; unless force is
    /// set it does nothing once a plan image exists. State is reset first, so with no active sheet
    /// or no matching photo the fields stay cleared.
    /// </summary>
    private void RefreshZonePlanBackground(bool force = false)
    {
        if (!force && _planImage != null) return;
        _planImage?.Dispose();
        _planImage = null;
        _planImageShown = false;
        _planMarkup = null;
        _planPinOwner = _pin;
        _planAttachment = null;

        if (_projectService?.ActiveSheet == null) return;
        // Returns the sheet photo for this zone, whether a plan is attached and which pin owns it;
        // _planPinOwner defaults to this pin until this call replaces it.
        var photo = _projectService.ActiveSheet.SyncKeyplanForZone(
            _pin!, out var attached, out var owner);
        _planAttachment = photo;
        _planImageShown = attached;
        _planPinOwner = owner;
        if (photo == null) return;

        // The photo counts as the avatar if it is the sheet's first photo or carries the avatar
        // flag; that flag is passed to the markup lookup.
        var isAvatar = (_projectService.ActiveSheet.Photos.Count > 0
            && _projectService.ActiveSheet.Photos[0].Id == photo.Id) || photo.IsAvatar;
        // Markup is only fetched when a plan is attached; the image itself is still loaded below
        // either way.
        if (attached) _planMarkup = owner.GetPlanMarkup(photo.Id, isAvatar);
        var path = photo.ImagePath;
        // A photo without its own path falls back to the sheet's image path.
        if (string.IsNullOrEmpty(path))
            path = _projectService.ActiveSheet.ImagePath;
        if (!string.IsNullOrEmpty(path))
        {
            var resolved = _projectService.ResolveDataPath(path);
            if (!File.Exists(resolved))
                resolved = ProjectService.ResolveFullPath(path);
            if (File.Exists(resolved))
            {
                try
                {
                    using var fs = new FileStream(resolved, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using (var img = Image.FromStream(fs)) _planImage = new Bitmap(img);
                }
                catch { }
            }
        }
    }
}
