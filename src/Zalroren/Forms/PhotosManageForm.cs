/*
 * Edits the photo list of one Pin through a PhotoManagementPane. The constructor configures the
 * pane and wires its save handlers, which write images into a "photos" folder under the service's
 * data folder. It also wires the pane's events. Each reorder, delete, rename or avatar change is
 * written straight into _pin.Photos, then the pin's zone image is re-synced and the project is
 * marked dirty. Edits therefore take effect immediately rather than when OK is pressed. After the
 * dialog closes, callers read HasChanges and SelectedPhotoId. LoadPhotos fills the pane from the
 * pin's photos in OrderIndex order and keeps each ZonePhoto in the item's Tag.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms
{
    /// <summary>
    /// فرم مدیریت عکس‌های یک منطقه.
    /// از PhotoManagementPane برای نمایش و مدیریت عکس‌ها استفاده می‌کند.
    /// </summary>
    public class PhotosManageForm : Form
    {
        private readonly Pin _pin;
        private readonly ProjectService _svc;
        private readonly PhotoManagementPane _pane;
        /// <summary>
        /// Starts as the id passed in, which LoadPhotos uses to preselect a photo, and then follows
        /// the pane's selection.
        /// </summary>
        public Guid? SelectedPhotoId { get; private set; }
        /// <summary>
        /// Set to true by every pane edit event, even when the item id does not parse as a Guid.
        /// </summary>
        public bool HasChanges { get; private set; }

        public PhotosManageForm(Pin pin, ProjectService svc, Guid? currentPhotoId = null)
        {
            _pin = pin;
            _svc = svc;
            SelectedPhotoId = currentPhotoId;
            // Ensures _pin.Photos is initialised before the handlers below modify it.
            _pin.EnsurePhotosInitialized();

            Text = (LocalizationService.IsEnglish ? "Zone Photos" : "Ảnh khu vực") + ": " + _pin.Name;
            ClientSize = new Size(728, 620);
            MinimumSize = new Size(744, 480);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            MinimizeBox = false;
            ShowInTaskbar = false;
            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;
            Font = new Font(AppFonts.Primary, 9.5f);
            HandleCreated += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);

            // پنل اصلی مدیریت عکس
            _pane = new PhotoManagementPane(_svc)
            {
                Dock = DockStyle.Fill,
                HeaderTitle = LocalizationService.IsEnglish ? "Zone Photos" : "Ảnh khu vực",
                ThemeColor = Color.FromArgb(41, 128, 185),
                AllowPdfImport = false,
                ShowAvatarOption = true
            };

            // تنظیم مدیریت فایل
            _pane.SavePastedImageHandler = img =>
            {
                // The folder is created on each save, so a missing folder does not make the save
                // fail. Pasted images are named with the pin id and a timestamp to the second.
                var photosFolder = Path.Combine(_svc.EnsureDataFolder(), "photos");
                Directory.CreateDirectory(photosFolder);
                return ImageHelper.SaveCompressedImage(img, photosFolder, $"pin_{_pin.Id}_{DateTime.Now:yyyyMMddHHmmss}",
                    true);
            };
            _pane.SaveFileImageHandler = file =>
            {
                var photosFolder = Path.Combine(_svc.EnsureDataFolder(), "photos");
                Directory.CreateDirectory(photosFolder);
                // Imported files keep their original base name, prefixed with the pin id.
                return ImageHelper.CompressAndSaveImageFile(file, photosFolder, $"pin_{_pin.Id}_{Path.GetFileNameWithoutExtension(file)}",
                    true);
            };

            // Null items and non-Guid ids are ignored, so the previous selection stays.
            _pane.PhotoSelected += item => { if (item != null && Guid.TryParse(item.Id, out var id)) SelectedPhotoId = id; };
            _pane.PhotosReordered += items =>
            {
                // Safety sync: movement actions should be able to mark project dirty for undo/redo.
                HasChanges = true;
                // Rebuilds the whole list in the pane's order. An existing ZonePhoto is reused
                // from Tag; otherwise a new one is created with the item's id, or a fresh Guid if
                // that id does not parse.
                _pin.Photos.Clear();
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var photo = (item.Tag as Models.ZonePhoto) ?? new Models.ZonePhoto
                    {
                        Id = Guid.TryParse(item.Id, out var g) ? g : Guid.NewGuid(),
                        ImagePath = item.StoredPath,
                        Name = item.DisplayName,
                        IsAvatar = item.IsAvatar
                    };
                    // OrderIndex becomes the list position, so the first card is 0. The remaining
                    // fields are copied from the item, even for reused photos.
                    photo.OrderIndex = i;
                    photo.ImagePath = item.StoredPath;
                    photo.Name = item.DisplayName;
                    photo.IsAvatar = item.IsAvatar;
                    _pin.Photos.Add(photo);
                }
                _pin.SyncZoneImagePath();
                _svc.MarkDirty();
            };
            _pane.PhotoDeleted += item =>
            {
                HasChanges = true;
                if (Guid.TryParse(item.Id, out var id))
                {
                    // A non-Guid id leaves the model untouched, although HasChanges is already
                    // true.
                    _pin.Photos.RemoveAll(p => p.Id == id);
                    _pin.SyncZoneImagePath();
                    _svc.MarkDirty();
                }
            };
            _pane.PhotoRenamed += (item, name) =>
            {
                HasChanges = true;
                if (Guid.TryParse(item.Id, out var id))
                {
                    var photo = _pin.Photos.FirstOrDefault(p => p.Id == id);
                    if (photo != null) photo.Name = name;
                    // The project is marked dirty even if no photo with that id was found.
                    _svc.MarkDirty();
                }
            };
            _pane.PhotoSetAsAvatar += item =>
            {
                HasChanges = true;
                if (Guid.TryParse(item.Id, out var id))
                {
                    // Only the photo whose id matches becomes the avatar. If none matches, no
                    // photo remains the avatar.
                    foreach (var p in _pin.Photos) p.IsAvatar = p.Id == id;
                    _pin.SyncZoneImagePath();
                    _svc.MarkDirty();
                }
            };

            // پنل پایین
            var bottomPanel = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 50,
                Padding = new Padding(16, 10, 16, 10),
                BackColor = ThemeManager.SurfaceAlt
            };
            // Draws a one-pixel border along the top edge of the bottom panel.
            bottomPanel.Paint += (_, e) =>
            {
                using var pen = new Pen(ThemeManager.Border, 1);
                e.Graphics.DrawLine(pen, 0, 0, bottomPanel.Width, 0);
            };

            var btnOk = new Button
            {
                Text = LocalizationService.IsEnglish ? "OK" : "Đồng ý",
                Dock = DockStyle.Right,
                Width = 110,
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(41, 128, 185),
                ForeColor = Color.White,
                Font = new Font(AppFonts.Primary, 9.5f, FontStyle.Bold),
                Cursor = Cursors.Hand,
                FlatAppearance = { BorderSize = 0 }
            };
            // Changes are already applied to _pin, so OK only sets the result and closes.
            btnOk.Click += (_, _) => { DialogResult = DialogResult.OK; Close(); };

            var spacer = new Panel { Dock = DockStyle.Right, Width = 10 };

            var btnSetAvatar = new Button
            {
                Text = LocalizationService.IsEnglish ? "⭐ Set Selected as Avatar" : "★ Ảnh đại diện",
                Dock = DockStyle.Right,
                Width = 125,
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.Surface,
                ForeColor = Color.FromArgb(243, 156, 18),
                Font = new Font(AppFonts.Primary, 9.5f, FontStyle.Bold),
                Cursor = Cursors.Hand,
                FlatAppearance = { BorderColor = Color.FromArgb(243, 156, 18), BorderSize = 1 }
            };
            btnSetAvatar.Click += (_, _) =>
            {
                // Reads the pane's selection directly instead of SelectedPhotoId, so the button
                // acts on what is highlighted right now.
                var selected = _pane.SelectedItem;
                if (selected == null || !Guid.TryParse(selected.Id, out var selectedAvatarId))
                {
                    MessageBox.Show(
                        LocalizationService.IsEnglish ? "Please select an image first." : "Hãy chọn một ảnh trước.",
                        LocalizationService.IsEnglish ? "Notice" : "Thông báo",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                HasChanges = true;
                // Keep model and UI aligned on avatar state for sidebar/floating avatar updates.
                foreach (var p in _pin.Photos)
                    p.IsAvatar = p.Id == selectedAvatarId;
                // The pane items are updated and redrawn here as well. This path does not go
                // through PhotoSetAsAvatar, so the cards would otherwise show the old avatar.
                foreach (var item in _pane.Items)
                    item.IsAvatar = item.Id == selected.Id;

                _pin.SyncZoneImagePath();
                _svc.MarkDirty();
                _pane.RefreshCards();
            };

            // Right-docked controls that are added later sit further right, giving OK at the edge,
            // then the spacer, then the avatar button.
            bottomPanel.Controls.Add(btnSetAvatar);
            bottomPanel.Controls.Add(spacer);
            bottomPanel.Controls.Add(btnOk);

            // The bottom panel is added after the fill pane, so it is docked first and the pane
            // fills the remaining space.
            Controls.Add(_pane);
            Controls.Add(bottomPanel);

            // Runs after every handler is wired, so the pane starts with the pin's current photos.
            LoadPhotos();
        }

        private void LoadPhotos()
        {
            _pin.EnsurePhotosInitialized();
            // FullPath is resolved through the service for display, while StoredPath keeps the
            // value exactly as stored, which the reorder handler writes back.
            var items = _pin.Photos
                .OrderBy(p => p.OrderIndex)
                .ToList()
                .Select(p => new PhotoItemModel
                {
                    Id = p.Id.ToString(),
                    StoredPath = p.ImagePath,
                    FullPath = _svc.ResolveDataPath(p.ImagePath),
                    DisplayName = p.Name,
                    OrderIndex = p.OrderIndex,
                    IsAvatar = p.IsAvatar,
                    Tag = p
                })
                .ToList();

            _pane.SetPhotos(items);
            if (SelectedPhotoId.HasValue)
            {
                // Ids are compared as strings, matching the Guid.ToString form used for Id above.
                // If no item matches, nothing is preselected.
                var selected = items.FirstOrDefault(i => i.Id == SelectedPhotoId.Value.ToString());
                if (selected != null) _pane.SelectItem(selected, null);
            }
        }

    }
}
