using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

public class PlanPhotosManageForm : Form
{
    /// <summary>
    /// The sheet whose Photos list this form edits in place; every handler changes it directly, so
    /// edits are already applied before OK is pressed.
    /// </summary>
    private readonly FloorPlanSheet _sheet;
    private readonly ProjectService _svc;
    private readonly PhotoManagementPane _pane;

    /// <summary>
    /// Starts as the photo passed in, then follows the pane's PhotoSelected event, changing only
    /// when the selected item's Id parses as a Guid.
    /// </summary>
    public Guid? SelectedPhotoId { get; private set; }
    /// <summary>
    /// Set by the import, reorder, delete, rename and avatar paths so the caller can tell whether
    /// the sheet was touched; it is never reset to false.
    /// </summary>
    public bool HasChanges { get; private set; }

    public PlanPhotosManageForm(FloorPlanSheet sheet, ProjectService svc, Guid? currentPhotoId = null)
    {
        _sheet = sheet;
        _svc = svc;
        SelectedPhotoId = currentPhotoId;
        // Runs before anything reads the sheet, so the Photos list exists when RefreshItems and
        // the PDF import use it and its Count.
        _sheet.EnsurePhotosInitialized();

        Text = $"{(LocalizationService.IsEnglish ? I18nKeys.FloorPlanPhotos_en : I18nKeys.FloorPlanPhotos)} - {_sheet.Name}";
        ClientSize = new Size(728, 620);
        MinimumSize = new Size(744, 480);
        StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox = true;
        MinimizeBox = false;
        ShowInTaskbar = false;
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
        Font = new Font(AppFontManager.GetSystemFontName(), 9.5f);

        // The title bar theme needs a native window handle, so it is applied once the handle
        // exists rather than directly in the constructor.
        HandleCreated += (s, e) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);

        _pane = new PhotoManagementPane(_svc)
        {
            Dock = DockStyle.Fill,
            HeaderTitle = (LocalizationService.IsEnglish ? I18nKeys.FloorPlanPhotos_en : I18nKeys.FloorPlanPhotos),
            ThemeColor = Color.FromArgb(41, 128, 185),
            AllowPdfImport = true,
            ShowAvatarOption = true
        };

        // The pane hands storage to these two methods; each writes into the project's photo folder
        // and returns the saved path.
        _pane.SavePastedImageHandler = SavePastedClipboardImage;
        _pane.SaveFileImageHandler = SaveFileToDataStore;

        // Asks for a PDF, pulls out the largest embedded JPEG by scanning raw bytes rather than
        // rendering pages, and appends it to the sheet as a new photo.
        _pane.RequestPdfImportHandler = () =>
        {
            using var dlg = new OpenFileDialog
            {
                Title = LocalizationService.IsEnglish ? I18nKeys.ImportPdfPlan_en : I18nKeys.ImportPdfPlan,
                Filter = I18nKeys.PdfFilter
            };
            
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            
            try
            {
                var pdfBytes = System.IO.File.ReadAllBytes(dlg.FileName);
                
                int maxSize = 0;
                byte[]? largestImage = null;

                // Looks for JPEG start markers; for each one, the inner loop finds the next end
                // marker and treats the bytes between as one image. A start at offset 100 with an
                // end marker at 5000 gives len = 5000 + 2 - 100 = 4902 bytes, both markers
                // included.
                for (int i = 0; i < pdfBytes.Length - 3; i++)
                {
                    if (pdfBytes[i] == 0xFF && pdfBytes[i + 1] == 0xD8 && pdfBytes[i + 2] == 0xFF)
                    {
                        int start = i;
                        for (int j = i + 2; j < pdfBytes.Length - 1; j++)
                        {
                            if (pdfBytes[j] == 0xFF && pdfBytes[j + 1] == 0xD9)
                            {
                                int len = j + 2 - start;
                                // Only a candidate bigger than every earlier one is copied out, so
                                // smaller images cost no allocation.
                                if (len > maxSize)
                                {
                                    maxSize = len;
                                    largestImage = new byte[len];
                                    Array.Copy(pdfBytes, start, largestImage, 0, len);
                                }
                                // Resumes the outer scan past the end marker, since the loop's i++
                                // adds one more, so bytes inside an image already taken are not
                                // scanned again. If no end marker follows a start, the outer loop
                                // just moves on to i + 1.
                                i = j + 1;
                                break;
                            }
                        }
                    }
                }
                
                if (largestImage == null || largestImage.Length == 0)
                {
                    ThemedMessageBox.Show(
                        LocalizationService.IsEnglish ? I18nKeys.NoImageInPdf_en : I18nKeys.NoImageInPdf,
                        I18nKeys.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                var folderPath = System.IO.Path.Combine(_svc.EnsureDataFolder(), I18nKeys.PFolder);
                System.IO.Directory.CreateDirectory(folderPath);
                // The name joins the sheet id, the PDF's base name and a fresh Guid, so importing
                // the same PDF twice never overwrites the first file.
                var fileName = $"{I18nKeys.PhotoPlanFolderPrefix}{_sheet.Id}_{System.IO.Path.GetFileNameWithoutExtension(dlg.FileName)}_{Guid.NewGuid():N}{I18nKeys.ExportJpgExt}";
                var fullImgPath = System.IO.Path.Combine(folderPath, fileName);
                System.IO.File.WriteAllBytes(fullImgPath, largestImage);

                // The photo stores a path relative to the data folder; RefreshItems turns it back
                // into a full path with ResolveDataPath for display.
                var relImg = _svc.MakeRelativePath(fullImgPath);
                // Using the current count as OrderIndex appends the photo at the end, and it
                // becomes the avatar only when the sheet had no photos yet.
                var photo = new PlanPhoto
                {
                    Id = Guid.NewGuid(),
                    ImagePath = relImg,
                    Name = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName),
                    OrderIndex = _sheet.Photos.Count,
                    IsAvatar = _sheet.Photos.Count == 0
                };
                
                _sheet.Photos.Add(photo);
                // Called after adds, removals, reorders and avatar changes, but not after renames.
                _sheet.SyncSheetImagePath();
                _svc.MarkDirty();
                HasChanges = true;
                RefreshItems();
            }
            catch (Exception ex)
            {
                // A failure to read, write or save the file is shown to the user; if it happens
                // before the Add, the sheet is left unchanged.
                ThemedMessageBox.Show(ex.Message, I18nKeys.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        };

        _pane.PhotoSelected += p => 
        { 
            // An item whose Id doesn't parse leaves the previous selection in place.
            if (p != null && Guid.TryParse(p.Id, out var pid)) SelectedPhotoId = pid; 
        };
        
        // Rebuilds the sheet's list from scratch in the pane's new order. A PlanPhoto is recovered
        // through the item's Tag so the same object is kept; an item without one becomes a new
        // PlanPhoto, keeping its Id when it parses and otherwise getting a fresh Guid.
        _pane.PhotosReordered += items =>
        {
            HasChanges = true;
            _sheet.Photos.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                var model = items[i];
                var existing = model.Tag as PlanPhoto ?? 
                    new PlanPhoto { Id = Guid.TryParse(model.Id, out var g) ? g : Guid.NewGuid(), ImagePath = model.StoredPath, Name = model.DisplayName, IsAvatar = model.IsAvatar };
                // OrderIndex becomes the list position, so the third item gets 2; the other fields
                // are copied back from the pane's model, which may differ from the recovered
                // PlanPhoto.
                existing.OrderIndex = i;
                existing.ImagePath = model.StoredPath;
                existing.Name = model.DisplayName;
                existing.IsAvatar = model.IsAvatar;
                _sheet.Photos.Add(existing);
            }
            _sheet.SyncSheetImagePath();
            _svc.MarkDirty();
        };
        
        _pane.PhotoDeleted += model =>
        {
            HasChanges = true;
            if (Guid.TryParse(model.Id, out var id))
            {
                // RemoveAll drops every photo with this Id, duplicates included.
                _sheet.Photos.RemoveAll(p => p.Id == id);
                _sheet.SyncSheetImagePath();
                _svc.MarkDirty();
            }
        };
        
        _pane.PhotoRenamed += (model, newName) =>
        {
            HasChanges = true;
            if (Guid.TryParse(model.Id, out var id))
            {
                // Renaming a photo that isn't in the sheet still marks the project dirty but
                // changes no data.
                var photo = _sheet.Photos.FirstOrDefault(p => p.Id == id);
                if (photo != null) photo.Name = newName;
                _svc.MarkDirty();
            }
        };

        _pane.PhotoSetAsAvatar += model =>
        {
            HasChanges = true;
            if (Guid.TryParse(model.Id, out var id))
            {
                // Only the matching photo keeps IsAvatar; if no Id matches, every flag is cleared.
                foreach (var p in _sheet.Photos) p.IsAvatar = (p.Id == id);
                _sheet.SyncSheetImagePath();
                _svc.MarkDirty();
            }
        };

        var bottomPanel = new Panel
        {
            Dock = DockStyle.Bottom,
            Height = 50,
            Padding = new Padding(16, 10, 16, 10),
            BackColor = ThemeManager.SurfaceAlt
        };
        // Draws a one-pixel line along the panel's top edge to divide the buttons from the pane.
        bottomPanel.Paint += (s, e) =>
        {
            using var pen = new Pen(ThemeManager.Border, 1);
            e.Graphics.DrawLine(pen, 0, 0, bottomPanel.Width, 0);
        };

        var btnOk = new Button
        {
            Text = LocalizationService.IsEnglish ? I18nKeys.MoveConfirm_en : I18nKeys.MoveConfirm,
            Dock = DockStyle.Right,
            Width = 110,
            FlatStyle = FlatStyle.Flat,
            BackColor = Color.FromArgb(41, 128, 185),
            ForeColor = Color.White,
            Font = new Font(AppFontManager.GetSystemFontName(), 9.5f, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        btnOk.FlatAppearance.BorderSize = 0;
        // Setting DialogResult before Close makes ShowDialog return OK to the caller.
        btnOk.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };

        var panelSep = new Panel { Dock = DockStyle.Right, Width = 10 };

        var btnSetAvatar = new Button
        {
            Text = LocalizationService.IsEnglish ? I18nKeys.SetActiveThumbnail_en : I18nKeys.SetActiveThumbnail,
            Dock = DockStyle.Right,
            Width = 125,
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.Surface,
            ForeColor = Color.FromArgb(243, 156, 18),
            Font = new Font(AppFontManager.GetSystemFontName(), 9.5f, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        btnSetAvatar.FlatAppearance.BorderColor = Color.FromArgb(243, 156, 18);
        btnSetAvatar.FlatAppearance.BorderSize = 1;
        btnSetAvatar.Click += BtnSetThumbSetAvatar_Click;

        // Docking lays out the last-added control first, so btnOk sits at the far right, then the
        // spacer, then btnSetAvatar.
        bottomPanel.Controls.Add(btnSetAvatar);
        bottomPanel.Controls.Add(panelSep);
        bottomPanel.Controls.Add(btnOk);

        // The bottom panel, added last, is docked first, leaving the Fill pane the rest of the
        // client area.
        Controls.Add(_pane);
        Controls.Add(bottomPanel);

        // Fills the pane only after every handler is wired, and reselects currentPhotoId when one
        // was passed.
        RefreshItems();
    }

    /// <summary>
    /// Maps the sheet's photos, sorted by OrderIndex, into the pane's view models; each model's Tag
    /// holds its PlanPhoto so the reorder handler can reuse the same object.
    /// </summary>
    private void RefreshItems()
    {
        _sheet.EnsurePhotosInitialized();
        var items = _sheet.Photos.OrderBy(p => p.OrderIndex).ToList()
            .Select(p => new PhotoItemModel
            {
                Id = p.Id.ToString(),
                StoredPath = p.ImagePath,
                FullPath = _svc.ResolveDataPath(p.ImagePath),
                DisplayName = p.Name,
                OrderIndex = p.OrderIndex,
                IsAvatar = p.IsAvatar,
                Tag = p
            }).ToList();
        
        _pane.SetPhotos(items);
        
        if (SelectedPhotoId.HasValue)
        {
            // Ids are compared as strings, the form the models store; if the photo is gone,
            // nothing is selected.
            var sel = items.FirstOrDefault(i => i.Id == SelectedPhotoId.Value.ToString());
            if (sel != null) _pane.SelectItem(sel, null);
        }
    }

    /// <summary>
    /// Pasted images have no source file name, so the saved name is the sheet id plus a millisecond
    /// timestamp.
    /// </summary>
    private string SavePastedClipboardImage(Image img)
    {
        var folderPath = System.IO.Path.Combine(_svc.EnsureDataFolder(), I18nKeys.PFolder);
        System.IO.Directory.CreateDirectory(folderPath);
        return ImageHelper.SaveCompressedImage(
            img,
            folderPath,
            $"{I18nKeys.PhotoPlanFolderPrefix}{_sheet.Id}_{DateTime.Now:yyyyMMddHHmmssfff}",
            overwrite: true,
            quality: 92,
            maxDimension: 0);
    }

    /// <summary>
    /// Like the paste path, but the name comes from the source file's base name plus a fresh Guid,
    /// so adding the same file twice keeps both copies.
    /// </summary>
    private string SaveFileToDataStore(string srcPath)
    {
        var folderPath = System.IO.Path.Combine(_svc.EnsureDataFolder(), I18nKeys.PFolder);
        System.IO.Directory.CreateDirectory(folderPath);
        var baseName = System.IO.Path.GetFileNameWithoutExtension(srcPath);
        return ImageHelper.CompressAndSaveImageFile(
            srcPath,
            folderPath,
            $"{I18nKeys.PhotoPlanFolderPrefix}{_sheet.Id}_{baseName}_{Guid.NewGuid():N}",
            overwrite: true,
            quality: 92,
            maxDimension: 0);
    }

    /// <summary>
    /// Marks the pane's selected item as the avatar. Both the sheet's PlanPhoto flags and the
    /// pane's item models are updated and RefreshCards redraws, because the pane's items are not
    /// rebuilt from the sheet here; with no usable selection the user is told to pick a photo
    /// first.
    /// </summary>
    private void BtnSetThumbSetAvatar_Click(object? sender, EventArgs e)
    {
        var sel = _pane.SelectedItem;
        if (sel != null && Guid.TryParse(sel.Id, out var id))
        {
            HasChanges = true;
            foreach (var p in _sheet.Photos) p.IsAvatar = (p.Id == id);
            foreach (var itm in _pane.Items) itm.IsAvatar = (itm.Id == sel.Id);
            _sheet.SyncSheetImagePath();
            _svc.MarkDirty();
            _pane.RefreshCards();
        }
        else
        {
            ThemedMessageBox.Show(
                LocalizationService.IsEnglish ? I18nKeys.SelectPhotoThumbAlert_en : I18nKeys.SelectPhotoThumbAlert,
                LocalizationService.IsEnglish ? I18nKeys.NoticeTitle_en : I18nKeys.NoticeTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
    }
}
