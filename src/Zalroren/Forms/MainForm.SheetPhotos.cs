/*
 * Imports plan photos into the active sheet from file paths, a pasted image, an open-file dialog
 * or a screen capture, and controls which sheet and plan photo the floor-plan view shows. Each
 * import method first calls ConfirmSheetSelected, stores the image under a "photos" folder in the
 * project data folder with the active sheet's Id in its name, and passes the stored path to
 * AddPhotoFromPath before refreshing with UpdateUI. Showing a sheet runs from OnSheetSelected
 * through LoadSheetImage, RestoreSheetLayout and SetPins, sharing _currentPlanPhoto,
 * _originalImage, _floorPlanControl and _pinListPanel. Pin edits and duplicates write back into
 * per-plan markup and mark the project dirty, and ApplyLanguage re-labels menus, toolbar items and
 * zone tabs.
 */
using System.Media;
using System.Drawing.Drawing2D;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>메인 폼 - 구역별 도면 관리</summary>
public partial class MainForm : Form
{
    /// <summary>여러 파일 경로로부터 도면 사진 추가</summary>
    private void AddPhotosFromPaths(string[] paths)
    {
        // The confirmation runs before the null check, so the user gets the sheet prompt even when
        // the call would otherwise do nothing.
        if (!ConfirmSheetSelected()) return;
        if (_projectService.ActiveSheet == null || paths == null || paths.Length == 0) return;

        // All imported photos share one folder; creating it is harmless when it already exists.
        var dir = Path.Combine(_projectService.EnsureDataFolder(), "photos");
        Directory.CreateDirectory(dir);

        foreach (var path in paths)
        {
            // Blank entries and paths that no longer exist are skipped without a message.
            if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
            {
                try
                {
                    string fileName = Path.GetFileNameWithoutExtension(path);
                    // The stored name joins the sheet Id and the source name, so files with the
                    // same name imported into different sheets do not collide in the shared
                    // folder.
                    var destPath = Zalroren.Services.ImageHelper.CompressAndSaveImageFile(path, dir, $"photos_{_projectService.ActiveSheet.Id}_{fileName}");
                    string photoName = Path.GetFileNameWithoutExtension(path);
                    // The fallback label numbers from the current photo count before the add, so a
                    // sheet with 3 photos gets the plan label followed by 4.
                    if (string.IsNullOrEmpty(photoName)) photoName = $"{LocalizationService.PlanLabel}{_projectService.ActiveSheet.Photos.Count + 1}";

                    // The empty catch below keeps one unreadable or failing file from stopping the
                    // rest of the batch.
                    AddPhotoFromPath(destPath, photoName);
                }
                catch { }
            }
        }

        // The UI refreshes once after the whole batch, including when no file was added.
        UpdateUI();
    }

    /// <summary>Image 객체로부터 도면 사진 추가</summary>
    private void AddPhotoFromImage(Image? image)
    {
        if (!ConfirmSheetSelected()) return;

        if (_projectService.ActiveSheet == null || image == null)
            return;

        try
        {
            // The pasted image has no source file, so it is compressed and written into the same
            // photos folder as file imports.
            string tempFolder = Path.Combine(_projectService.EnsureDataFolder(), "photos");
            Directory.CreateDirectory(tempFolder);
            // The stored name carries a timestamp to the second instead of a source file name.
            string savedPath = Zalroren.Services.ImageHelper.SaveCompressedImage(image,
                tempFolder, $"photos_{_projectService.ActiveSheet.Id}_pasted_{System.DateTime.Now:yyyyMMddHHmmss}");

            // The label number comes from the count before this photo is added, as in the path
            // import.
            AddPhotoFromPath(savedPath, $"{LocalizationService.PlanLabel}{_projectService.ActiveSheet.Photos.Count + 1}");
            // Any failure in saving or adding is swallowed by the catch below, and the UI is then
            // not refreshed.
            UpdateUI();
        }
        catch { }
    }

    /// <summary>
    /// Imports one user-chosen file by first scanning its bytes for an embedded JPEG and, when none
    /// is found, falling back to ImageHelper's compress-and-save; the result is added as a plan
    /// photo and confirmed with a message.
    /// </summary>
    private void BrowsePhotoAndImport()
    {
        if (!ConfirmSheetSelected()) return;

        using (var ofd = new OpenFileDialog())
        {
            // The dialog title is chosen directly from IsEnglish rather than through the string
            // table.
            ofd.Title = Zalroren.Services.LocalizationService.IsEnglish
                ? "Select images to add as plan photos"
                : "Chọn tệp có ảnh JPEG để thêm làm ảnh bản vẽ";
            ofd.Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.heic;*.heif|All Files|*.*";
            var result = ofd.ShowDialog(this);
            // Pending window messages are processed so the form repaints where the dialog was
            // before the file is read.
            Application.DoEvents();
            if (result != DialogResult.OK) return;

            try
            {
                // The whole file is read into memory for the marker scan, so very large files cost
                // their full size in memory.
                byte[] jpegBytes = File.ReadAllBytes(ofd.FileName);
                
                // maxLen and bestBytes hold the longest slice found so far between a start marker
                // and an end marker.
                int maxLen = 0;
                byte[]? bestBytes = null;

                // The bound Length - 3 keeps i + 2 inside the array when reading the three
                // start-marker bytes.
                for (int i = 0; i < jpegBytes.Length - 3; i++)
                {
                    // FF D8 FF is the JPEG start-of-image marker followed by the first segment's
                    // marker byte.
                    if (jpegBytes[i] == 0xFF && jpegBytes[i + 1] == 0xD8 && jpegBytes[i + 2] == 0xFF)
                    {
                        int start = i;
                        // The search runs backward from the last valid pair, so it finds the last
                        // FF D9 end marker in the file, not the first one after this start.
                        for (int j = jpegBytes.Length - 2; j >= i + 2; j--)
                        {
                            if (jpegBytes[j] == 0xFF && jpegBytes[j + 1] == 0xD9)
                            {
                                // Example: a start at index 512 and the last FF D9 at index 9,990
                                // give len = 9,992 - 512 = 9,480, which covers bytes 512 through
                                // 9,991 including both end-marker bytes.
                                int len = (j + 2) - start;
                                if (len > maxLen)
                                {
                                    maxLen = len;
                                    bestBytes = new byte[len];
                                    Array.Copy(jpegBytes, start, bestBytes, 0, len);
                                }
                                // Moving i past the end marker means no start marker inside the
                                // copied slice is examined again; after the loop's i++ the scan
                                // resumes at j + 2.
                                i = j + 1; // Skip to end
                                break;
                            }
                        }
                    }
                }

                // convertedPath is set only when no JPEG slice was found, for example a PNG or BMP
                // with no start marker.
                string? convertedPath = null;
                if (bestBytes == null || bestBytes.Length == 0)
                {
                    try
                    {
                        var cDir = Path.Combine(_projectService.EnsureDataFolder(), "photos");
                        Directory.CreateDirectory(cDir);
                        // A failed conversion is swallowed here and reported by the warning below
                        // instead.
                        convertedPath = ImageHelper.CompressAndSaveImageFile(ofd.FileName, cDir, $"photos_{_projectService.ActiveSheet!.Id}_{Path.GetFileNameWithoutExtension(ofd.FileName)}");
                    }
                    catch { }
                }

                // The warning is shown only when neither the byte scan nor the conversion produced
                // an image.
                if ((bestBytes == null || bestBytes.Length == 0) && convertedPath == null)
                {
                    ThemedMessageBox.Show(Zalroren.Services.LocalizationService.IsEnglish
                        ? "Failed to extract JPEG image."
                        : "Không tìm thấy ảnh JPEG hợp lệ trong tệp.",
                        LocalizationService.IsEnglish ? "Import photo" : "Nhập ảnh",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                var bDir = Path.Combine(_projectService.EnsureDataFolder(), "photos");
                Directory.CreateDirectory(bDir);
                // The raw slice is saved with a .jpg extension under the sheet Id and source name,
                // and File.WriteAllBytes replaces any file already at that path.
                var bFileName = $"photos_{_projectService.ActiveSheet!.Id}_{Path.GetFileNameWithoutExtension(ofd.FileName)}.jpg";
                var bPath = Path.Combine(bDir, bFileName);
                // When conversion ran, its own saved path is used and bestBytes is not written.
                if (convertedPath != null) bPath = convertedPath;
                else File.WriteAllBytes(bPath, bestBytes!);

                // The title falls back to the numbered plan label only when the source name has no
                // text.
                string bTitle = Path.GetFileNameWithoutExtension(ofd.FileName);
                if (string.IsNullOrEmpty(bTitle))
                {
                    bTitle = $"{LocalizationService.PlanLabel}{_projectService.ActiveSheet!.Photos.Count + 1}";
                }

                AddPhotoFromPath(bPath, bTitle);
                UpdateUI();
                ThemedMessageBox.Show(Zalroren.Services.LocalizationService.IsEnglish
                    ? "Images added as plan photos."
                    : "Đã thêm ảnh làm ảnh bản vẽ.",
                    LocalizationService.IsEnglish ? "Import photo" : "Nhập ảnh",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Errors from reading or writing the chosen file are shown through ShowError;
                // conversion errors were already caught above.
                ShowError(ex.Message);
            }
        }
    }

    /// <summary>
    /// Lets the user capture a screen region and stores it as a plan photo; when the capture helper
    /// returns null, nothing is saved or shown.
    /// </summary>
    private void BrowseScreenshotAndImport()
    {
        if (!ConfirmSheetSelected()) return;

        var bmp = ScreenCaptureHelper.CaptureScreenRegion(this);
        if (bmp != null)
        {
            var bDir = Path.Combine(_projectService.EnsureDataFolder(), "photos");
            Directory.CreateDirectory(bDir);
            // The bitmap is disposed right after it is saved, because the photo is added by path
            // and the in-memory capture is not needed after that.
            var bPath = ImageHelper.SaveCompressedImage(bmp, bDir, $"photos_{_projectService.ActiveSheet!.Id}_screenshot_{DateTime.Now:yyyyMMddHHmmss}");
            bmp.Dispose();
            AddPhotoFromPath(bPath, $"{LocalizationService.PlanLabel}{_projectService.ActiveSheet!.Photos.Count + 1}");
            UpdateUI();
            ThemedMessageBox.Show(Zalroren.Services.LocalizationService.IsEnglish ? "Screenshot captured and added as a plan photo." : "Đã chụp màn hình và thêm làm ảnh bản vẽ.", LocalizationService.IsEnglish ? "Import photo" : "Nhập ảnh", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>작업 말풍선 표시 상태에 맞춰 툴바 버튼 텍스트 갱신</summary>
    private void UpdateTaskCalloutsButtonText()
    {
        // Without the button there is nothing to relabel.
        if (_taskCalloutsButton == null) return;
        // The label names the action the button will perform, so callouts currently shown produce
        // the hide text; a missing floor-plan control counts as hidden.
        if (_floorPlanControl != null && _floorPlanControl.ShowTaskCallouts)
        {
            _taskCalloutsButton.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_HideCallouts, Zalroren.Services.AppStrings.Toolbar_HideCallouts_Ko);
            return;
        }
        _taskCalloutsButton.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_ShowCallouts, Zalroren.Services.AppStrings.Toolbar_ShowCallouts_Ko);
    }

    /// <summary>
    /// Re-labels every menu item, toolbar item, status label and zone tab that exists from the
    /// current language setting; each field is null-checked so the method can run before all
    /// controls are built.
    /// </summary>
    public void ApplyLanguage()
    {
        // Update Menus
        if (_mEditSearch != null) _mEditSearch.Text = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Menu_Edit_Search : Zalroren.Services.AppStrings.Menu_Edit_Search_Ko;
        // Most labels go through LocalizationService.T with a string pair, while some use an
        // IsEnglish choice between the two strings directly.
        if (_mFileNew != null) _mFileNew.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_File_New, Zalroren.Services.AppStrings.Menu_File_New_Ko);
        if (_mFileOpen != null) _mFileOpen.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_File_Open, Zalroren.Services.AppStrings.Menu_File_Open_Ko);
        if (_mFileRecent != null) _mFileRecent.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_File_RecentFolders, Zalroren.Services.AppStrings.Menu_File_RecentFolders_Ko);
        if (_mFileSave != null) _mFileSave.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_File_Save, Zalroren.Services.AppStrings.Menu_File_Save_Ko);
        if (_mFileSaveAs != null) _mFileSaveAs.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_File_SaveAs, Zalroren.Services.AppStrings.Menu_File_SaveAs_Ko);
        if (_mFileExit != null) _mFileExit.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_File_Exit, Zalroren.Services.AppStrings.Menu_File_Exit_Ko);

        if (_mEditUndo != null) _mEditUndo.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Undo, Zalroren.Services.AppStrings.Menu_Undo_Ko);
        if (_mEditRedo != null) _mEditRedo.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Redo, Zalroren.Services.AppStrings.Menu_Redo_Ko);
        if (_mEditDuplPin != null) _mEditDuplPin.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_DuplicatePin, Zalroren.Services.AppStrings.Menu_DuplicatePin_Ko);
        if (_mEditDeletePin != null) _mEditDeletePin.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_DeletePin, Zalroren.Services.AppStrings.Menu_DeletePin_Ko);

        if (_mViewZoomIn != null) _mViewZoomIn.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_ZoomIn, Zalroren.Services.AppStrings.Menu_View_ZoomIn_Ko);
        if (_mViewZoomOut != null) _mViewZoomOut.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_ZoomOut, Zalroren.Services.AppStrings.Menu_View_ZoomOut_Ko);
        if (_mViewFit != null) _mViewFit.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_FitMarkup, Zalroren.Services.AppStrings.Menu_View_FitMarkup_Ko);
        if (_mViewTheme != null) _mViewTheme.Text = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Menu_View_Theme : Zalroren.Services.AppStrings.Menu_View_Theme_Ko;
        if (_mViewLightTheme != null) _mViewLightTheme.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_LightTheme, Zalroren.Services.AppStrings.Menu_View_LightTheme_Ko);
        if (_mViewDarkTheme != null) _mViewDarkTheme.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_DarkTheme, Zalroren.Services.AppStrings.Menu_View_DarkTheme_Ko);
        if (_mViewShapes != null) _mViewShapes.Text = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Menu_View_Shapes : Zalroren.Services.AppStrings.Menu_View_Shapes_Ko;
        if (_mViewShapeCircle != null) _mViewShapeCircle.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Shape_Circle, Zalroren.Services.AppStrings.Menu_View_Shape_Circle_Ko);
        if (_mViewShapePin != null) _mViewShapePin.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Shape_Pin, Zalroren.Services.AppStrings.Menu_View_Shape_Pin_Ko);
        if (_mViewShapeArrow != null) _mViewShapeArrow.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Shape_Arrow, Zalroren.Services.AppStrings.Menu_View_Shape_Arrow_Ko);
        if (_mViewShapeFreehand != null) _mViewShapeFreehand.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Shape_Rectangle, Zalroren.Services.AppStrings.Menu_View_Shape_Rectangle_Ko);
        if (_mViewShapeCross != null) _mViewShapeCross.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Shape_Cross, Zalroren.Services.AppStrings.Menu_View_Shape_Cross_Ko);
        if (_mEditDuplPin != null) _mEditDuplPin.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_DuplicatePin, Zalroren.Services.AppStrings.Menu_DuplicatePin_Ko);
        if (_mViewLineThin != null) _mViewLineThin.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Thickness_Thin, Zalroren.Services.AppStrings.Menu_View_Thickness_Thin_Ko);
        if (_mViewLineMedium != null) _mViewLineMedium.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Thickness_Medium, Zalroren.Services.AppStrings.Menu_View_Thickness_Medium_Ko);
        if (_mViewLineThick != null) _mViewLineThick.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Thickness_Thick, Zalroren.Services.AppStrings.Menu_View_Thickness_Thick_Ko);
        if (_mViewLineExtraThick != null) _mViewLineExtraThick.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_Thickness_ExtraThick, Zalroren.Services.AppStrings.Menu_View_Thickness_ExtraThick_Ko);

        if (_mExportPhotos != null) _mExportPhotos.Text = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Menu_Export_Photos : Zalroren.Services.AppStrings.Menu_Export_Photos_Ko;
        if (_mExportPhotoAll != null) _mExportPhotoAll.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Export_All, Zalroren.Services.AppStrings.Menu_Export_All_Ko);
        if (_mEditRedo != null) _mEditRedo.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Redo, Zalroren.Services.AppStrings.Menu_Redo_Ko);
        if (_mEditDeletePin != null) _mEditDeletePin.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_DeletePin, Zalroren.Services.AppStrings.Menu_DeletePin_Ko);
        if (_mExportPhotoOne != null) _mExportPhotoOne.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Export_Current, Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Menu_Export_Current_En : Zalroren.Services.AppStrings.Menu_Export_Current_Ko);
        if (_mEditUndo != null) _mEditUndo.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Undo, Zalroren.Services.AppStrings.Menu_Undo_Ko);
        if (_mViewZoomIn != null) _mViewZoomIn.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_View_ZoomIn, Zalroren.Services.AppStrings.Menu_View_ZoomIn_Ko);

        if (_mHelpShortcuts != null) _mHelpShortcuts.Text = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Menu_Help_Shortcuts : Zalroren.Services.AppStrings.Menu_Help_Shortcuts_Ko;
        if (_mHelpManual != null) _mHelpManual.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Help_Manual, Zalroren.Services.AppStrings.Menu_Help_Manual_Ko);
        if (_mHelpUpdate != null) _mHelpUpdate.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Help_CheckUpdate, Zalroren.Services.AppStrings.Menu_Help_CheckUpdate_Ko);
        if (_mHelpSupport != null) _mHelpSupport.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Help_Support, Zalroren.Services.AppStrings.Menu_Help_Support_Ko);
        if (_mHelpAbout != null) _mHelpAbout.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Help_About, Zalroren.Services.AppStrings.Menu_Help_About_Ko);

        // Menu enabled states are refreshed once the menu texts are in place.
        UpdateMenuState();

        if (_introTab != null) _introTab.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Tab_Intro, Zalroren.Services.AppStrings.Tab_Intro_Ko);
        if (_addPinSplitBtn != null) _addPinSplitBtn.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_AddPin, Zalroren.Services.AppStrings.Toolbar_AddPin_Ko);
        if (_menuPhotoImport != null) _menuPhotoImport.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Photo_Import, Zalroren.Services.AppStrings.Menu_Photo_Import_Ko);
        if (_menuPhotoImportClipboard != null) _menuPhotoImportClipboard.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Photo_ImportClipboard, Zalroren.Services.AppStrings.Menu_Photo_ImportClipboard_Ko);
        if (_menuPhotoFromScreenshot != null) _menuPhotoFromScreenshot.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Photo_FromScreenshot, Zalroren.Services.AppStrings.Menu_Photo_FromScreenshot_Ko);
        if (_menuPhotoExportAll != null) _menuPhotoExportAll.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Menu_Photo_ExportAll, Zalroren.Services.AppStrings.Menu_Photo_ExportAll_Ko);
        if (_toolStripImages != null) _toolStripImages.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_Images, Zalroren.Services.AppStrings.Toolbar_Images_Ko);

        if (_tsbZoomIn != null)
        {
            _tsbZoomIn.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_ZoomIn, Zalroren.Services.AppStrings.Toolbar_ZoomIn_Ko);
            _tsbZoomIn.ToolTipText = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Toolbar_ZoomIn_Tooltip : Zalroren.Services.AppStrings.Toolbar_ZoomIn_Tooltip_Ko;
        }
        if (_tsbZoomOut != null)
        {
            _tsbZoomOut.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_ZoomOut, Zalroren.Services.AppStrings.Toolbar_ZoomOut_Ko);
            _tsbZoomOut.ToolTipText = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Toolbar_ZoomOut_Tooltip : Zalroren.Services.AppStrings.Toolbar_ZoomOut_Tooltip_Ko;
        }

        // The callouts button text depends on the current callout state as well as the language,
        // so it goes through its own helper instead of a fixed string pair.
        UpdateTaskCalloutsButtonText();

        if (_statusSheet != null) _statusSheet.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Status_Sheet, Zalroren.Services.AppStrings.Status_Sheet_Ko);
        if (_tsbFit != null) _tsbFit.ToolTipText = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Toolbar_Fit_Tooltip : Zalroren.Services.AppStrings.Toolbar_Fit_Tooltip_Ko;
        if (_tsbPanPhoto != null) _tsbPanPhoto.ToolTipText = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Toolbar_PanPhoto_Tooltip : Zalroren.Services.AppStrings.Toolbar_PanPhoto_Tooltip_Ko;
        if (_tsbSearch != null) _tsbSearch.ToolTipText = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Toolbar_Search_Tooltip : Zalroren.Services.AppStrings.Toolbar_Search_Tooltip_Ko;
        if (_searchBox != null) _searchBox.ToolTipText = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Toolbar_SearchBox_Tooltip : Zalroren.Services.AppStrings.Toolbar_SearchBox_Tooltip_Ko;

        if (_tsbSettings != null)
        {
            _tsbSettings.ToolTipText = Zalroren.Services.LocalizationService.IsEnglish ? Zalroren.Services.AppStrings.Toolbar_Settings_Tooltip : Zalroren.Services.AppStrings.Toolbar_Settings_Tooltip_Ko;
            
            // The settings drop-down items are relabeled only when the settings button itself
            // exists.
            if (_tsMenuResetSize != null) _tsMenuResetSize.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_Settings_ResetSize, Zalroren.Services.AppStrings.Toolbar_Settings_ResetSize_Ko);
            if (_tsMenuHelp != null) _tsMenuHelp.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_Settings_Help, Zalroren.Services.AppStrings.Toolbar_Settings_Help_Ko);
            if (_tsMenuCheckUpdate != null) _tsMenuCheckUpdate.Text = Zalroren.Services.LocalizationService.T(Zalroren.Services.AppStrings.Toolbar_Settings_Update, Zalroren.Services.AppStrings.Toolbar_Settings_Update_Ko);
        }

        // The pin list panel handles its own labels.
        _pinListPanel?.ApplyLanguage();

        // Update Tabs
        if (_zoneTabs != null)
        {
            // Only ZoneTabControl instances placed directly on each tab page are relabeled;
            // controls nested deeper are not searched.
            foreach (TabPage tab in _zoneTabs.TabPages)
            {
                foreach (Control c in tab.Controls)
                {
                    if (c is ZoneTabControl zTab)
                    {
                        zTab.ApplyLanguage();
                    }
                }
            }
        }

        // A final UpdateUI re-applies any text UpdateUI itself sets from the new language.
        UpdateUI();
    }

    /// <summary>도면 이미지를 불러와 표시하고 저장된 확대/이동 상태를 복원</summary>
    private void LoadSheetImage(FloorPlanSheet? sheet, string? overridePath = null)
    {
        // The previous image is disposed before anything is loaded, so _originalImage is null if
        // every branch below fails to set it.
        _originalImage?.Dispose();
        _originalImage = null;

        // A non-blank overridePath, which callers pass as a plan photo's path, wins over the
        // sheet's own ImagePath.
        string? imagePath = string.IsNullOrWhiteSpace(overridePath) ? sheet?.ImagePath : overridePath;
        string? fullPath = null;
        if (!string.IsNullOrWhiteSpace(imagePath))
        {
            // Resolution falls through three options: the path relative to the project data
            // folder, then ProjectService.ResolveFullPath, then the path as given; each is used
            // only when the previous one does not exist.
            fullPath = _projectService.ResolveDataPath(imagePath);
            if (!File.Exists(fullPath))
                fullPath = ProjectService.ResolveFullPath(imagePath);
            if (!File.Exists(fullPath) && File.Exists(imagePath))
                fullPath = imagePath;
        }

        if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
        {
            try
            {
                // Opening with FileShare.ReadWrite and copying into a new Bitmap lets the stream
                // close at once, because an Image from Image.FromStream needs its stream kept
                // open; the file then stays unlocked.
                using (var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var img = Image.FromStream(fs))
                {
                    _originalImage = new Bitmap(img);
                }
                // The control gets its own copy, so disposing or replacing _originalImage later
                // does not touch the displayed bitmap.
                _floorPlanControl.SetImage(new Bitmap(_originalImage));

                // A plan photo's saved view wins when its zoom is above 0.05; a zoom of 0 means no
                // view was ever stored.
                if (_currentPlanPhoto != null && _currentPlanPhoto.Zoom > 0.05f)
                {
                    _floorPlanControl.SetZoomAndPan(_currentPlanPhoto.Zoom, _currentPlanPhoto.PanX, _currentPlanPhoto.PanY);
                }
                else if (sheet != null && (_currentPlanPhoto == null || _currentPlanPhoto.IsAvatar) && sheet.Zoom > 0.05f)
                {
                    _floorPlanControl.SetZoomAndPan(sheet.Zoom, sheet.PanX, sheet.PanY);
                }
                else
                {
                    // With no usable saved view the image is fitted, and the fitted zoom and pan
                    // are stored on the plan photo so the next load takes the first branch.
                    _floorPlanControl.FitToControl();
                    if (_currentPlanPhoto != null)
                    {
                        _currentPlanPhoto.Zoom = _floorPlanControl.Zoom;
                        _currentPlanPhoto.PanX = _floorPlanControl.Pan.X;
                        _currentPlanPhoto.PanY = _floorPlanControl.Pan.Y;
                    }
                }
            }
            catch
            {
                // A decode failure shows a 1200 by 800 placeholder instead of leaving the view
                // empty.
                _originalImage = ProjectService.CreateNotFoundPhoto(1200, 800);
                _floorPlanControl.SetImage(new Bitmap(_originalImage));
            }
        }
        else if (!string.IsNullOrEmpty(imagePath))
        {
            // A path that was set but resolves to no existing file also shows the placeholder, so
            // a missing file looks different from a sheet with no image.
            _originalImage = ProjectService.CreateNotFoundPhoto(1200, 800);
            _floorPlanControl.SetImage(new Bitmap(_originalImage));
        }
        else
        {
            // Only a sheet with no image path at all clears the view.
            _floorPlanControl.ClearImage();
        }

        // The pin list receives the same _originalImage, which may be the placeholder or null.
        if (_pinListPanel != null)
            _pinListPanel.FloorPlanImage = _originalImage;
    }

    /// <summary>도면 선택 시 대표 사진 기준으로 핀 위치를 맞추고 화면 갱신</summary>
    private void OnSheetSelected(FloorPlanSheet sheet)
    {
        // Cached thumbnails belong to the previous sheet and are dropped first.
        _floorPlanControl?.ClearThumbnailCache();
        // The outgoing sheet's view is saved only when switching to a different sheet, so
        // reselecting the same sheet does not overwrite its state.
        if (_projectService.ActiveSheet != null && _projectService.ActiveSheet != sheet)
            SaveCurrentViewState();
        // Editing state is kept while onboarding is in progress.
        if (!_onboarding)
            ResetEditingState();

        _currentPlanPhoto = null;
        // Photos are initialized before the avatar is looked up so GetAvatarPhoto has a list to
        // search.
        sheet.EnsurePhotosInitialized();
        _currentPlanPhoto = sheet.GetAvatarPhoto();
        if (_currentPlanPhoto != null)
        {
            // isFirstPlan is true only when the avatar is also the first entry in Photos, and it
            // is passed to GetPlanMarkup for each pin.
            bool isFirstPlan = sheet.Photos.Count > 0 && sheet.Photos[0].Id == _currentPlanPhoto.Id;
            foreach (var pin in sheet.Pins)
            {
                // Each pin's working fields are overwritten with its markup for the avatar plan,
                // so the canvas draws pins where they sit on that photo.
                var markup = pin.GetPlanMarkup(_currentPlanPhoto.Id, isFirstPlan);
                pin.RelX = markup.RelX;
                pin.RelY = markup.RelY;
                pin.ShapeType = markup.ShapeType;
                pin.RelWidth = markup.RelWidth;
                pin.RelHeight = markup.RelHeight;
                // The point list is copied so later edits to the pin's points do not change the
                // markup's own list.
                pin.RelPoints = markup.RelPoints != null ? new List<PointF>(markup.RelPoints) : new List<PointF>();
                pin.CalloutOffsetX = markup.CalloutOffsetX;
                pin.CalloutOffsetY = markup.CalloutOffsetY;
            }
        }

        _floorPlanControl.CurrentPlanId = _currentPlanPhoto?.Id;
        // The control's flag comes from IsAvatar rather than the index check above, and defaults
        // to true when the sheet has no plan photo.
        _floorPlanControl.IsFirstPlan = _currentPlanPhoto?.IsAvatar ?? true;
        _pinListPanel.ActivePlanPhotoId = _currentPlanPhoto?.Id ?? Guid.Empty;
        // The image is loaded before the layout is restored and pins are set, so the pins are
        // placed against the new image and view.
        LoadSheetImage(sheet, _currentPlanPhoto?.ImagePath);
        RestoreSheetLayout(sheet);
        // Selection and the active pin are cleared so nothing from the previous sheet stays
        // selected.
        _floorPlanControl.SelectedPin = null;
        _floorPlanControl.ActivePinId = null;
        _floorPlanControl.SetPins(sheet.Pins);
        _pinListPanel.SelectPin(null);
        RefreshPlanPhotoStrip();
        UpdateStatusBarImageName();
        UpdateUI();
    }

    /// <summary>이미지 없이 도면의 핀만 표시</summary>
    private void ShowSheetWithoutImage(FloorPlanSheet sheet)
    {
        // Editing state is reset and the plan photo dropped, so pins are shown over an empty
        // canvas.
        ResetEditingState();
        _currentPlanPhoto = null;
        _floorPlanControl.ClearImage();
        _floorPlanControl.SelectedPin = null;
        _floorPlanControl.ActivePinId = null;
        _floorPlanControl.SetPins(sheet.Pins);
        _pinListPanel.SelectPin(null);
        RefreshPlanPhotoStrip();
        UpdateStatusBarImageName();
    }

    /// <summary>현재 활성 도면을 대표 사진 기준으로 다시 표시</summary>
    private void ReloadActiveSheet(FloorPlanSheet sheet)
    {
        // Requires a non-null ActiveSheet; the view is rebuilt from that sheet's avatar photo, not
        // from the sheet argument.
        ResetEditingState();
        _currentPlanPhoto = null;
        // Unlike OnSheetSelected, pin fields are not reloaded from per-plan markup here and the
        // sheet layout is not restored.
        _projectService.ActiveSheet!.EnsurePhotosInitialized();
        _currentPlanPhoto = _projectService.ActiveSheet.GetAvatarPhoto();
        _pinListPanel.ActivePlanPhotoId = _currentPlanPhoto?.Id ?? Guid.Empty;
        LoadSheetImage(_projectService.ActiveSheet, _currentPlanPhoto?.ImagePath);
        _floorPlanControl.SelectedPin = null;
        _floorPlanControl.ActivePinId = null;
        _floorPlanControl.SetPins(_projectService.ActiveSheet.Pins);
        _pinListPanel.SelectPin(null);
        RefreshPlanPhotoStrip();
        UpdateStatusBarImageName();
    }

    /// <summary>
    /// Keeps the pin list's selection in step with a pin picked on the canvas.
    /// </summary>
    private void OnPinSelected(Pin pin)
    {
        _pinListPanel.SelectPin(pin);
    }

    private void OnPinChanged(Pin pin)
    {
        // Only edits made on the avatar plan are copied back into the pin's legacy markup fields.
        if (_currentPlanPhoto != null && _currentPlanPhoto.IsAvatar)
            pin.SyncLegacyMarkupFromPlan(_currentPlanPhoto.Id);

        // The two out values from the keyplan sync are discarded, and the call is skipped when no
        // sheet is active.
        _projectService.ActiveSheet?.SyncKeyplanForZone(pin, out _, out _);
        // Marking dirty before refreshing lets the window title show the unsaved change.
        _projectService.MarkDirty();
        UpdateUI();
        UpdateWindowTitle();
    }

    /// <summary>핀을 복제하여 지정 위치에 배치</summary>
    private void OnPinDuplicated(Pin pin, float relX, float relY)
    {
        if (!ConfirmSheetSelected()) return;

        // The duplicate is created through the project service, which returns the new pin used
        // below.
        var newPin = _projectService.DuplicatePin(_projectService.ActiveSheet!, pin.Id);
        // With no current plan photo this counts as the first plan, so the drop point goes into
        // the legacy fields.
        bool isFirstPlan = _currentPlanPhoto?.IsAvatar ?? true;
        // On a non-avatar plan the legacy position is set to -1 rather than the drop point, which
        // is recorded only in that plan's markup.
        newPin.RelX = isFirstPlan ? relX : -1f;
        newPin.RelY = isFirstPlan ? relY : -1f;
        if (_currentPlanPhoto != null)
        {
            // The markup for the current plan is created or fetched and given the drop point plus
            // the shape copied from the duplicate.
            var markup = newPin.EnsurePlanMarkup(_currentPlanPhoto.Id, false);
            markup.RelX = relX;
            markup.RelY = relY;
            markup.ShapeType = newPin.ShapeType;
            markup.RelWidth = newPin.RelWidth;
            markup.RelHeight = newPin.RelHeight;
            // The point list is copied so the markup and the pin do not share one list.
            markup.RelPoints = newPin.RelPoints != null ? new List<PointF>(newPin.RelPoints) : new List<PointF>();
            // On the avatar plan the legacy fields are then re-synced from this markup.
            if (isFirstPlan)
                newPin.SyncLegacyMarkupFromPlan(_currentPlanPhoto.Id);
        }

        // The canvas gets the full pin list again so the duplicate appears, and it is selected
        // both on the canvas and in the pin list.
        _floorPlanControl.SetPins(_projectService.ActiveSheet!.Pins);
        _floorPlanControl.SelectedPin = newPin;
        _floorPlanControl.ActivePinId = newPin.Id;
        _floorPlanControl.Refresh();
        _pinListPanel.RefreshPinGrid();
        _pinListPanel.SelectPin(newPin);
        UpdateUI();
        UpdateWindowTitle();
    }
}
