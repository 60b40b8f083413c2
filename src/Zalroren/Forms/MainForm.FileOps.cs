/*
 * Runs the main form's project lifecycle (new, open, recent-project menu, save and save-as) and
 * manages the set of plan photos on the active sheet: adding them from a file or the clipboard,
 * switching between them, drawing the switcher toolbar, editing the report viewport and toggling
 * the pin placement modes. The shared state is _currentPlanPhoto. Before the view changes, the
 * floor plan control's zoom and pan are written back to that photo, and also to the sheet's
 * top-level fields when the photo is the avatar or there is none. LoadPlanPhoto is the central
 * route for showing a photo: it makes the photo current, loads its image, applies its viewport,
 * fits the view, and refreshes the pins, the pin list, the toolbar and the explorer. Opening or
 * creating a project clears cached images before the service's new active sheet is bound.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Services;
using Zalroren.Models;
using Zalroren.Controls;

namespace Zalroren.Forms
{
    public partial class MainForm
    {
        #region File Operations

        /// <summary>
        /// Creates an empty project in the service, then removes every trace of the old one from
        /// the views before binding the new active sheet. SetPins and Initialize read ActiveSheet
        /// and Project, so they must run after _projectService.NewProject() has replaced them.
        /// </summary>
        private void NewProject()
        {
            _projectService.NewProject();
            UpdateTitle();

            // 清除缩略图缓存，避免新项目显示旧项目的图片
            _floorPlanControl.ClearThumbnailCache();

            // 清除旧的图片资源
            _currentFloorPlanImage?.Dispose();
            // The bitmap is disposed and the field nulled here, and ClearImage is called below, so
            // that neither the form nor the control keeps a reference to the disposed image.
            _currentFloorPlanImage = null;

            // 清除参考底图
            if (_pinListPanel != null)
            {
                _pinListPanel.FloorPlanImage = null;
            }

            // 清除平面图控件中的旧图片引用
            _floorPlanControl.ClearImage();
            // Nulling the current photo means a later SyncCurrentPlanPhotoViewToModel cannot write
            // zoom or pan into a photo from the previous project. It also keeps LoadPlanPhoto's
            // early-return check from matching a stale photo.
            _currentPlanPhoto = null;

            // 绑定数据
            _floorPlanControl.SetPins(_projectService.ActiveSheet.Pins);
            _pinListPanel.Initialize(_projectService.Project, _projectService);
            // Shows the thumbnail of whichever pin the control reports as selected after the pins
            // are rebound.
            _pinListPanel.ShowPinThumbnail(_floorPlanControl.SelectedPin);

            // 更新底部平面图切换工具栏
            UpdatePlanPhotoToolbar();
            UpdateStatusBarImageName();
            RefreshExplorer();
        }

        private void New_Click()
        {
            // Starting a new project is refused while any dialog checked by CheckAllDialogsClosed
            // is still open.
            if (!CheckAllDialogsClosed()) return;

            NewProject();
        }

        /// <summary>
        /// 打开文件对话框
        /// </summary>
        private void OpenFileDialogAndLoad()
        {
            // The guard runs before the file dialog, so nothing is shown while other dialogs are
            // open.
            if (!CheckAllDialogsClosed()) return;


            using var dialog = new OpenFileDialog
            {
                DefaultExt = ExtProject,
                Filter = LocalizationService.ProjectFilter
            };
            DialogResult dr = dialog.ShowDialog(this);
            // Processes pending window messages so the form can repaint after the dialog closes
            // and before the slower loading work below.
            Application.DoEvents();
            if (dr != DialogResult.OK) return;
            // Zone tabs are closed only after the user confirms a file, so cancelling leaves them
            // untouched. They stay closed if the load then fails.
            CloseAllZoneTabs();

            // 清除缩略图缓存
            _floorPlanControl.ClearThumbnailCache();

            // A null project means the load failed. The method stops after showing the error, and
            // the recent list and sheet selection are left unchanged.
            var project = _projectService.OpenProject(dialog.FileName);
            if (project == null)
            {
                ShowError(LocalizationService.LoadProjectFailed);
                return;
            }

            // 加载成功后记录最近项目
            AppSettings.AddRecentProject(dialog.FileName);
            UpdateRecentProjectsMenu();

            // 加载第一个平面图
            OnSheetSelected(_projectService.ActiveSheet!);

            _pinListPanel.Initialize(project, _projectService);
            RefreshExplorer();
        }



        /// <summary>
        /// 打开指定路径的项目
        /// </summary>
        private void OpenProject(string filePath)
        {
            // The missing-file check runs before the dialog guard. This means a stale recent entry
            // is removed even if other dialogs are open. For example, clicking a recent entry
            // whose file was deleted shows an error, drops that path and rebuilds the menu.
            if (!File.Exists(filePath))
            {
                ShowError(LocalizationService.FileNotFoundOrDeleted);

                // 从最近列表移除
                var recent = AppSettings.GetRecentProjects();
                recent.Remove(filePath);
                // The remaining paths are written back to the setting as one string joined by '|'.
                AppSettings.RecentProjects = string.Join("|", recent);
                UpdateRecentProjectsMenu();
                return;
            }

            if (!CheckAllDialogsClosed()) return;
            // From here on, the steps are the same as in OpenFileDialogAndLoad: close zone tabs,
            // clear the thumbnail cache, load, record the path as recent, select the first sheet
            // and rebind the pin panel.
            CloseAllZoneTabs();

            // 清除缩略图缓存
            _floorPlanControl.ClearThumbnailCache();

            var project = _projectService.OpenProject(filePath);
            if (project == null)
            {
                ShowError(LocalizationService.LoadProjectFailed);
                return;
            }

            // 加载成功后记录最近项目
            AppSettings.AddRecentProject(filePath);
            UpdateRecentProjectsMenu();

            // 加载第一个平面图
            OnSheetSelected(_projectService.ActiveSheet!);

            _pinListPanel.Initialize(project, _projectService);
            RefreshExplorer();
        }

        /// <summary>
        /// 新建项目
        /// </summary>
        private void NewProject_Click()
        {
            // Same guard as New_Click: no new project while a tracked dialog is open.
            if (!CheckAllDialogsClosed()) return;

            NewProject();
        }

        /// <summary>
        /// 更新最近项目菜单
        /// </summary>
        private void UpdateRecentProjectsMenu()
        {
            // The menu is rebuilt from scratch on each call, so entries and their click handlers
            // never pile up across calls.
            _recentProjectsMenu.DropDownItems.Clear();

            var recentProjects = AppSettings.GetRecentProjects();

            // With no recent projects, a single disabled placeholder item is shown instead of an
            // empty submenu.
            if (recentProjects.Count == 0)
            {
                var noRecentItem = new ToolStripMenuItem(LocalizationService.NoRecentFiles)
                {
                    Enabled = false
                };
                _recentProjectsMenu.DropDownItems.Add(noRecentItem);
                return;
            }

            foreach (var path in recentProjects)
            {
                string menuText;
                try
                {
                    // Only the title and the empty flag of the metadata tuple are used. The menu
                    // text falls back to the file name without extension when the project is
                    // marked empty, the title is blank, or reading the metadata throws. For
                    // example, a file named site.ext with a blank title shows as "site".
                    var (projectTitle, _, _, _, isEmpty) = ProjectService.ExtractQuickMetadata(path);
                    menuText = (isEmpty || string.IsNullOrWhiteSpace(projectTitle))
                        ? Path.GetFileNameWithoutExtension(path)
                        : projectTitle;
                }
                catch
                {
                    menuText = Path.GetFileNameWithoutExtension(path);
                }

                // Each loop iteration has its own path variable, so each item opens its own file.
                // The click asks ConfirmDiscard first, and OpenProject then handles files that
                // have since disappeared.
                var item = new ToolStripMenuItem(menuText, null, (s, args) => { if (ConfirmDiscard()) OpenProject(path); })
                {
                    // The tooltip shows the file name on the first line and the full path on the
                    // second.
                    ToolTipText = $"{Path.GetFileName(path)}\n{path}"
                };
                _recentProjectsMenu.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        private void SaveFile()
        {
            // 保存前写回当前画面的缩放及平移状态
            SyncCurrentPlanPhotoViewToModel();

            // A project with no file path has never been saved. It goes to SaveFileAs, which syncs
            // the view again and asks for a location.
            if (!string.IsNullOrEmpty(_projectService.CurrentFilePath))
            {
                // The refresh and the notification follow only if SaveProject returns. No
                // exception is caught here.
                _projectService.SaveProject();
                RefreshExplorer();

                var noteTitle = LocalizationService.SaveFileSavedTitle;
                var noteDesc = LocalizationService.SaveFileSuccessDescription;
                var noteIcon = "💾";
                ShowFloatingHotkeyNotification(noteTitle, noteDesc, noteIcon);
            }
            else
            {
                SaveFileAs();
            }
        }

        /// <summary>
        /// 另存为文件
        /// </summary>
        private void SaveFileAs()
        {
            // 另存前写回当前画面的缩放及平移状态
            SyncCurrentPlanPhotoViewToModel();

            // The dialog suggests the project name plus ExtProject. Cancelling returns without
            // saving, although the view state was already written into the model above.
            using (var dialog = new SaveFileDialog
            {
                DefaultExt = ExtProject,
                Filter = LocalizationService.ProjectFilter,
                FileName = _projectService.Project.Name + ExtProject
            })
            {
                DialogResult dr = dialog.ShowDialog(this);
                Application.DoEvents();
                if (dr != DialogResult.OK) return;

                // The new path is recorded as recent only after SaveProjectAs returns.
                _projectService.SaveProjectAs(dialog.FileName);

                // 另存成功后也记录最近项目
                AppSettings.AddRecentProject(dialog.FileName);
                UpdateRecentProjectsMenu();
                RefreshExplorer();

                var noteTitle = LocalizationService.SaveFileSavedTitle;
                var noteDesc = LocalizationService.SaveFileSuccessDescription;
                var noteIcon = "💾";
                ShowFloatingHotkeyNotification(noteTitle, noteDesc, noteIcon);
            }
        }

        // ==========================================
        // 多平面图图片与工具栏
        // ==========================================
        private void AddPlanPhotoToSheet(string savedPath, string baseName)
        {
            // Makes sure the Photos collection exists before its Count is read below.
            _projectService.ActiveSheet.EnsurePhotosInitialized();

            // Stores the outgoing photo's zoom and pan so that switching back to it later starts
            // from the view it had.
            if (_currentPlanPhoto != null)
            {
                _currentPlanPhoto.Zoom = _floorPlanControl.Zoom;
                _currentPlanPhoto.PanX = _floorPlanControl.Pan.X;
                _currentPlanPhoto.PanY = _floorPlanControl.Pan.Y;
            }

            // OrderIndex is the count before the add, so the new photo goes to the end. For
            // example, with 3 photos the new one gets index 3. IsAvatar is true only for the first
            // photo added to an empty sheet. ImagePath is stored relative to the project.
            var newPlan = new Zalroren.Models.PlanPhoto
            {
                Id = Guid.NewGuid(),
                ImagePath = _projectService.MakeRelativePath(savedPath),
                Name = baseName,
                OrderIndex = _projectService.ActiveSheet.Photos.Count,
                IsAvatar = _projectService.ActiveSheet.Photos.Count == 0
            };

            _projectService.ActiveSheet.Photos.Add(newPlan);
            // Runs after the add so the sheet-level image path sees the new photo.
            _projectService.ActiveSheet.SyncSheetImagePath();

            _projectService.MarkDirty();
            // The sheet is marked dirty and the snapshot is recorded before loading, so the
            // snapshot already contains the new photo. Its new Id never matches the current photo,
            // so LoadPlanPhoto does not return early.
            _projectService.RecordSnapshot();
            LoadPlanPhoto(newPlan);
        }

        private void LoadPlanPhoto(Zalroren.Models.PlanPhoto photo, bool force = false)
        {
            if (photo == null) return;

            // Skips the reload when this photo is already current and an image is loaded. Passing
            // force reloads the same photo anyway.
            if (!force && _currentPlanPhoto != null && _currentPlanPhoto.Id == photo.Id && _floorPlanControl != null && _currentFloorPlanImage != null)
                return;

            // 切换前写回当前平面图的视图状态
            SyncCurrentPlanPhotoViewToModel();

            // Assigned only after the sync above, so the outgoing view state is stored on the
            // previous photo and not on this one.
            _currentPlanPhoto = photo;

            // A photo counts as the avatar if it is flagged, or if it sits at position 0 of the
            // unsorted Photos list, even when that photo has no flag.
            bool isAvatar = photo.IsAvatar || (_projectService.ActiveSheet?.Photos?.Count > 0 && _projectService.ActiveSheet.Photos[0].Id == photo.Id);
            _floorPlanControl.CurrentPlanId = photo.Id;
            _floorPlanControl.IsAvatarPlan = isAvatar;
            _pinListPanel.ActivePlanPhotoId = photo.Id;

            // The image is loaded before the viewport is applied, and the viewport is applied
            // before ZoomFitViewport fits the view to it.
            LoadFloorPlanImage(_projectService.ActiveSheet!, photo.ImagePath);

            // Item1 to Item4 of the default tuple are passed in the same x, y, width, height order
            // as the stored custom viewport. The final argument is true only for a stored custom
            // viewport.
            if (photo.HasCustomViewport)
            {
                _floorPlanControl.SetNormalizedReportViewport(photo.ViewportX, photo.ViewportY, photo.ViewportW, photo.ViewportH, true);
            }
            else
            {
                var defaultVP = _floorPlanControl.GetDefaultFitPageNormalizedViewport();
                _floorPlanControl.SetNormalizedReportViewport(defaultVP.Item1, defaultVP.Item2, defaultVP.Item3, defaultVP.Item4, false);
            }

            _floorPlanControl.ZoomFitViewport();

            // The stored zoom and pan are replaced by the fitted view. A photo therefore always
            // opens fitted to its viewport and not at its last saved zoom.
            photo.Zoom = _floorPlanControl.Zoom;
            photo.PanX = _floorPlanControl.Pan.X;
            photo.PanY = _floorPlanControl.Pan.Y;

            // The zoom lock is stored per photo and mirrored in three places: the form field, the
            // lock button's text and the control.
            _isManualLocked = photo.ZoomLocked;
            if (_btnFixedZoom != null) _btnFixedZoom.Text = _isManualLocked ? LocalizationService.UnlockZoom : LocalizationService.LockZoom;
            _floorPlanControl.ZoomLocked = _isManualLocked;

            if (_projectService.ActiveSheet != null)
            {
                // Pins belong to the sheet, so they are rebound on every photo load.
                _floorPlanControl.SetPins(_projectService.ActiveSheet.Pins);
            }

            _floorPlanControl.Refresh();
            _pinListPanel?.RefreshPinGrid();
            _pinListPanel?.ShowPinThumbnail(_floorPlanControl.SelectedPin);
            UpdatePlanPhotoToolbar();
            UpdateStatusBarImageName();
            RefreshExplorer();
        }

        private void SwitchPlanPhoto(int offset)
        {
            // Does nothing without a sheet, or with fewer than two photos after sorting by
            // OrderIndex.
            if (_projectService.ActiveSheet == null) return;

            _projectService.ActiveSheet.EnsurePhotosInitialized();

            var sorted = _projectService.ActiveSheet.Photos.OrderBy(p => p.OrderIndex).ToList();
            if (sorted.Count <= 1) return;

            // If the current photo is missing from the list, it is treated as index 0.
            int currentIndex = _currentPlanPhoto != null ? sorted.FindIndex(p => p.Id == _currentPlanPhoto.Id) : 0;
            if (currentIndex < 0) currentIndex = 0;

            // The offset is clamped, not wrapped. With 3 photos and the current one at index 2, an
            // offset of +1 gives 3, which is clamped to 2. That equals the current index, so
            // nothing is loaded.
            int nextIndex = currentIndex + offset;
            if (nextIndex < 0) nextIndex = 0;
            if (nextIndex >= sorted.Count) nextIndex = sorted.Count - 1;

            if (nextIndex != currentIndex)
            {
                LoadPlanPhoto(sorted[nextIndex]);
            }
        }

        private void InitPlanPhotoSwitcherMenu()
        {
            // The dropdown is cleared even when there is no sheet, which leaves it empty in that
            // case.
            _planPhotoDropdown.DropDownItems.Clear();
            if (_projectService.ActiveSheet == null) return;

            _projectService.ActiveSheet.EnsurePhotosInitialized();

            var sorted = _projectService.ActiveSheet.Photos.OrderBy(p => p.OrderIndex).ToList();

            for (int i = 0; i < sorted.Count; i++)
            {
                var p = sorted[i];
                string prefix = p.IsAvatar ? $" ({LocalizationService.Avatar})" : "";
                // Items are numbered from 1 in OrderIndex order, and the avatar gets a suffix. p
                // is declared inside the loop body, so each item's handler loads its own photo.
                var item = new ToolStripMenuItem($"{i + 1}. {p.Name}{prefix}", null, (s, e) => LoadPlanPhoto(p))
                {
                    Checked = (_currentPlanPhoto?.Id == p.Id)
                };
                _planPhotoDropdown.DropDownItems.Add(item);
            }

            // The separator and the manage entry are added even when the sheet has no photos.
            _planPhotoDropdown.DropDownItems.Add(new ToolStripSeparator());
            var manageItem = new ToolStripMenuItem(LocalizationService.IsEnglish ? "Manage plan photos" : "Quản lý ảnh bản vẽ", null, MenuPlanManage_Click);
            _planPhotoDropdown.DropDownItems.Add(manageItem);
        }

        private void UpdatePlanPhotoToolbar()
        {
            // The switcher and the viewport button appear only on the first tab (index 0) and only
            // when a sheet is active. Otherwise all four controls are hidden.
            if (_sheetTabControl == null || _sheetTabControl.SelectedIndex != 0 || _projectService.ActiveSheet == null)
            {
                if (_planPrevBtn != null) _planPrevBtn.Visible = false;
                if (_planPhotoDropdown != null) _planPhotoDropdown.Visible = false;
                if (_planNextBtn != null) _planNextBtn.Visible = false;
                // 入口2：参考底图工具栏
                if (_btnManageViewport != null) _btnManageViewport.Visible = false;
                return;
            }

            _projectService.ActiveSheet.EnsurePhotosInitialized();

            var sortedPlans = _projectService.ActiveSheet.Photos.OrderBy(p => p.OrderIndex).ToList();
            int planCount = sortedPlans.Count;

            // A sheet with no photos hides the same controls as the branch above.
            if (planCount == 0)
            {
                if (_planPrevBtn != null) _planPrevBtn.Visible = false;
                if (_planPhotoDropdown != null) _planPhotoDropdown.Visible = false;
                if (_planNextBtn != null) _planNextBtn.Visible = false;
                // 入口2：参考底图工具栏
                if (_btnManageViewport != null) _btnManageViewport.Visible = false;
                return;
            }

            int currentIndex = _currentPlanPhoto != null ? sortedPlans.FindIndex(p => p.Id == _currentPlanPhoto.Id) : 0;
            if (currentIndex < 0) currentIndex = 0;

            // The previous and next buttons need at least two photos, while the dropdown shows for
            // one or more.
            bool showSwitcher = planCount >= 2;

            if (_planPrevBtn != null)
            {
                _planPrevBtn.Visible = showSwitcher;
                // The enabled states match SwitchPlanPhoto's clamping: previous is off at the
                // first photo and next is off at the last.
                _planPrevBtn.Enabled = currentIndex > 0;
            }
            if (_planNextBtn != null)
            {
                _planNextBtn.Visible = showSwitcher;
                _planNextBtn.Enabled = currentIndex < planCount - 1;
            }

            // Falls back to the first sorted photo's name when no photo is current.
            string currentName = _currentPlanPhoto?.Name ?? (planCount > 0 ? sortedPlans[0].Name : _projectService.ActiveSheet.Name ?? LocalizationService.New);

            // Names longer than 28 characters are cut to 26 characters plus "..", giving 28 in
            // total. For example, a 30-character name keeps its first 26 characters.
            if (currentName.Length > 28)
            {
                currentName = currentName.Substring(0, 26) + "..";
            }

            if (_planPhotoDropdown != null)
            {
                _planPhotoDropdown.Visible = true;
                // For the second of five photos, the text reads PlanLabel, then 2, then PlanSlash,
                // then 5, then the name and the arrow.
                _planPhotoDropdown.Text = $"{LocalizationService.PlanLabel}{currentIndex + 1}{LocalizationService.PlanSlash}{planCount}：{currentName} ▼";
            }

            // 入口2：参考底图工具栏"手动框选底图"——仅在图纸tab（SelectedIndex==0）可见
            if (_btnManageViewport != null)
            {
                _btnManageViewport.Visible = true; // tab守卫已在顶部判断
                bool isEditing = _floorPlanControl != null && _floorPlanControl.IsEditingViewport;
                // Checked is always false. Edit mode is shown through a dark-theme or light-theme
                // color pair instead. When not editing, the button uses a transparent background
                // and the theme text color, the same pattern as the toggle buttons below.
                _btnManageViewport.Checked = false;
                _btnManageViewport.BackColor = isEditing
                    ? (ThemeManager.IsDark ? System.Drawing.Color.FromArgb(70, 50, 20) : System.Drawing.Color.FromArgb(254, 245, 220))
                    : System.Drawing.Color.Transparent;
                _btnManageViewport.ForeColor = isEditing
                    ? (ThemeManager.IsDark ? System.Drawing.Color.FromArgb(243, 156, 18) : System.Drawing.Color.FromArgb(180, 100, 0))
                    : ThemeManager.Text;
            }
        }

        #endregion

        #region Floor Plan Overview Functions

        /// <summary>
        /// 切换参考底图视口编辑状态
        /// </summary>
        private void ToggleCustomFloorPlanViewport()
        {
            if (_floorPlanControl == null) return;

            // The state is flipped first, and everything below branches on the new value.
            _floorPlanControl.IsEditingViewport = !_floorPlanControl.IsEditingViewport;

            // 更新按钮视觉
            if (_btnManageViewport != null)
            {
                _btnManageViewport.Checked = false;
                _btnManageViewport.BackColor = _floorPlanControl.IsEditingViewport 
                    ? (ThemeManager.IsDark ? Color.FromArgb(70, 50, 20) : Color.FromArgb(254, 245, 220))
                    : Color.Transparent;
                _btnManageViewport.ForeColor = _floorPlanControl.IsEditingViewport 
                    ? (ThemeManager.IsDark ? Color.FromArgb(243, 156, 18) : Color.FromArgb(180, 100, 0))
                    : ThemeManager.Text;
            }

            // On entry, the control shows the current photo's stored viewport, or the default
            // fit-page viewport if the photo has no custom one.
            if (_floorPlanControl.IsEditingViewport)
            {
                // 进入视口编辑：载入当前底图的视口设定
                if (_currentPlanPhoto != null && _currentPlanPhoto.HasCustomViewport)
                {
                    _floorPlanControl.SetNormalizedReportViewport(
                        _currentPlanPhoto.ViewportX, _currentPlanPhoto.ViewportY,
                        _currentPlanPhoto.ViewportW, _currentPlanPhoto.ViewportH, true);
                }
                else
                {
                    var defaultVP = _floorPlanControl.GetDefaultFitPageNormalizedViewport();
                    _floorPlanControl.SetNormalizedReportViewport(
                        defaultVP.Item1, defaultVP.Item2, defaultVP.Item3, defaultVP.Item4, false);
                }

                // 进编辑态后解除缩放锁定
                _isManualLocked = false;
                if (_btnFixedZoom != null) _btnFixedZoom.Text = LocalizationService.LockZoom;
                _floorPlanControl.ZoomLocked = false;
                _statusBarFloorPlanName.Text = LocalizationService.IsEnglish ? "Viewport Edit Mode - Resize crop box to save" : "Chỉnh khung báo cáo - kéo khung đỏ rồi bấm lại nút để lưu";
            }
            else
            {
                // 退出并保存视口裁量范围
                var vp = _floorPlanControl.GetNormalizedReportViewport();
                if (_currentPlanPhoto != null)
                {
                    _currentPlanPhoto.ViewportX = vp.Item1;
                    _currentPlanPhoto.ViewportY = vp.Item2;
                    _currentPlanPhoto.ViewportW = vp.Item3;
                    _currentPlanPhoto.ViewportH = vp.Item4;
                    _currentPlanPhoto.HasCustomViewport = true;
                }

                // ★ 同步写回 activeSheet 的顶层字段（单图纸场景）
                if (_projectService.ActiveSheet != null)
                {
                    // The sheet's top-level viewport fields mirror the avatar photo, or are set
                    // directly when there is no current photo.
                    if (_currentPlanPhoto == null || _currentPlanPhoto.IsAvatar)
                    {
                        _projectService.ActiveSheet.ViewportX = vp.Item1;
                        _projectService.ActiveSheet.ViewportY = vp.Item2;
                        _projectService.ActiveSheet.ViewportW = vp.Item3;
                        _projectService.ActiveSheet.ViewportH = vp.Item4;
                        _projectService.ActiveSheet.HasCustomViewport = true;
                    }
                }

                // The view is fitted to the new viewport and the resulting zoom and pan are
                // stored. Leaving edit mode always ends with zoom locked.
                _floorPlanControl.ZoomFitViewport();
                if (_currentPlanPhoto != null)
                {
                    _currentPlanPhoto.Zoom = _floorPlanControl.Zoom;
                    _currentPlanPhoto.PanX = _floorPlanControl.Pan.X;
                    _currentPlanPhoto.PanY = _floorPlanControl.Pan.Y;
                    _currentPlanPhoto.ZoomLocked = true;
                }

                // ★ 同步写回锁定状态到顶层字段
                if (_projectService.ActiveSheet != null)
                {
                    if (_currentPlanPhoto == null || _currentPlanPhoto.IsAvatar)
                    {
                        _projectService.ActiveSheet.ZoomLocked = true;
                    }
                }

                _isManualLocked = true;
                if (_btnFixedZoom != null) _btnFixedZoom.Text = LocalizationService.UnlockZoom;
                _floorPlanControl.ZoomLocked = true;

                // 保存项目状态
                _projectService.MarkDirty();
                // Only leaving edit mode marks the project dirty and records a snapshot. Entering
                // it changes nothing that is saved.
                _projectService.RecordSnapshot();

                _statusBarFloorPlanName.Text = LocalizationService.IsEnglish ? "Viewport Locked & Saved" : "Đã lưu và khóa khung báo cáo";
            }

            // Repaints the control so the new viewport state shows at once.
            _floorPlanControl.Invalidate();
        }

        /// <summary>
        /// 切换钉子放置锁定模式
        /// </summary>
        private void ToggleHoldPinMode()
        {
            if (_floorPlanControl == null) return;
            // CheckDrawingModeAllowed is consulted only when turning the mode on, so it can always
            // be turned off. Turning hold mode on switches duplicate mode off, so at most one of
            // the two is active.
            if (!_floorPlanControl.HoldPinMode && !CheckDrawingModeAllowed()) return;
            _floorPlanControl.HoldPinMode = !_floorPlanControl.HoldPinMode;
            if (_floorPlanControl.HoldPinMode) _floorPlanControl.DuplicateMode = false;
            UpdateToolButtonsState();
        }

        /// <summary>
        /// 切换复制钉子模式
        /// </summary>
        private void ToggleDuplicateMode()
        {
            if (_floorPlanControl == null) return;
            // Mirrors ToggleHoldPinMode: only turning on is checked, and turning duplicate mode on
            // clears hold mode.
            if (!_floorPlanControl.DuplicateMode && !CheckDrawingModeAllowed()) return;
            _floorPlanControl.DuplicateMode = !_floorPlanControl.DuplicateMode;
            if (_floorPlanControl.DuplicateMode) _floorPlanControl.HoldPinMode = false;
            UpdateToolButtonsState();
        }

        /// <summary>
        /// 更新工具按钮状态
        /// </summary>
        private void UpdateToolButtonsState()
        {
            // Both buttons use the same scheme as the viewport button: Checked stays false and an
            // active mode gets the highlight color pair for the current theme.
            if (_floorPlanControl == null) return;

            // 更新钉子放置锁定按钮
            if (_btnHoldPinMode != null)
            {
                bool active = _floorPlanControl.HoldPinMode;
                _btnHoldPinMode.Checked = false;
                _btnHoldPinMode.BackColor = active
                    ? (ThemeManager.IsDark ? Color.FromArgb(70, 50, 20) : Color.FromArgb(254, 245, 220))
                    : Color.Transparent;
                _btnHoldPinMode.ForeColor = active
                    ? (ThemeManager.IsDark ? Color.FromArgb(243, 156, 18) : Color.FromArgb(180, 100, 0))
                    : ThemeManager.Text;
            }

            // 更新复制钉子按钮
            if (_btnDuplicateMode != null)
            {
                bool active = _floorPlanControl.DuplicateMode;
                _btnDuplicateMode.Checked = false;
                _btnDuplicateMode.BackColor = active
                    ? (ThemeManager.IsDark ? Color.FromArgb(70, 50, 20) : Color.FromArgb(254, 245, 220))
                    : Color.Transparent;
                _btnDuplicateMode.ForeColor = active
                    ? (ThemeManager.IsDark ? Color.FromArgb(243, 156, 18) : Color.FromArgb(180, 100, 0))
                    : ThemeManager.Text;
            }
        }

        /// <summary>
        /// 将当前画面的缩放和平移写回当前平面图（及头像图纸对应的工作表）
        /// </summary>
        private void SyncCurrentPlanPhotoViewToModel()
        {
            // Called before saving, before save-as and before switching photos. When no photo is
            // current, only the sheet-level fields are updated.
            if (_floorPlanControl == null) return;

            if (_currentPlanPhoto != null)
            {
                _currentPlanPhoto.Zoom = _floorPlanControl.Zoom;
                _currentPlanPhoto.PanX = _floorPlanControl.Pan.X;
                _currentPlanPhoto.PanY = _floorPlanControl.Pan.Y;
            }

            if (_projectService.ActiveSheet != null)
            {
                // The sheet's top-level zoom and pan track the avatar photo, or the view itself
                // when no photo is current.
                if (_currentPlanPhoto == null || _currentPlanPhoto.IsAvatar)
                {
                    _projectService.ActiveSheet.Zoom = _floorPlanControl.Zoom;
                    _projectService.ActiveSheet.PanX = _floorPlanControl.Pan.X;
                    _projectService.ActiveSheet.PanY = _floorPlanControl.Pan.Y;
                }
            }
        }

        // 管理当前工作表的平面图图片
        private void ManageSheetPhotosFromStatusBar_Click()
        {
            // Needs drawing mode to be allowed and an active sheet. The Photos collection is
            // initialized before the dialog reads it.
            if (!CheckDrawingModeAllowed()) return;
            if (_projectService.ActiveSheet is null) return;

            _projectService.ActiveSheet.EnsurePhotosInitialized();

            // Only the photo gets the live zoom and pan here, not the sheet-level fields, before
            // the dialog opens.
            if (_currentPlanPhoto != null)
            {
                _currentPlanPhoto.Zoom = _floorPlanControl.Zoom;
                _currentPlanPhoto.PanX = _floorPlanControl.Pan.X;
                _currentPlanPhoto.PanY = _floorPlanControl.Pan.Y;
            }

            // A form shown with ShowDialog is not disposed when it closes, so the finally block
            // disposes it.
            var manageForm = new PlanPhotosManageForm(_projectService.ActiveSheet, _projectService, _currentPlanPhoto?.Id);
            try
            {
                manageForm.ShowDialog(this);

                // Reloads only when the dialog reports changes or a different photo was selected.
                // A null current Id compares unequal to any selected Id.
                if (manageForm.HasChanges || manageForm.SelectedPhotoId != _currentPlanPhoto?.Id)
                {
                    // Zone keyplans are synced before a photo is chosen, so they reflect any
                    // photos added or removed.
                    _projectService.ActiveSheet.SyncAllZoneKeyplans();

                    // If the selected Id no longer exists, for example because that photo was
                    // deleted, the avatar photo is used. If there is no avatar either, only the
                    // toolbar and the control are refreshed.
                    var selected = _projectService.ActiveSheet.Photos
                        .FirstOrDefault(p => p.Id == manageForm.SelectedPhotoId) ?? _projectService.ActiveSheet.GetAvatarPhoto();

                    if (selected != null)
                    {
                        // Not forced: if the selected photo is already current and its image is
                        // loaded, LoadPlanPhoto returns early, and only the undo state and pin
                        // grid updates below take effect.
                        LoadPlanPhoto(selected);
                    }
                    else
                    {
                        UpdatePlanPhotoToolbar();
                        UpdateStatusBarImageName();
                        _floorPlanControl.Refresh();
                    }

                    SaveUndoState();
                    _pinListPanel.RefreshPinGrid();
                }
            }
            finally
            {
                manageForm.Dispose();
            }
        }

        /// <summary>
        /// 刷新状态栏显示的当前图纸名称
        /// </summary>
        public void UpdateStatusBarImageName()
        {
            // 更新选择平面的按钮状态
            UpdatePlanPhotoToolbar();
        }

        /// <summary>
        /// 添加图纸
        /// </summary>
        private void AddPlan()
        {
            // The whole action is refused when drawing mode is not allowed.
            if (!CheckDrawingModeAllowed()) return;

            using var dialog = new OpenFileDialog
            {
                Title = LocalizationService.AddIndependentDrawingImage,
                Filter = LocalizationService.ImageFilter
            };
            DialogResult dr = dialog.ShowDialog(this);
            Application.DoEvents();
            if (dr != DialogResult.OK) return;

            // Despite its name, relativePath holds the full image folder under the project's data
            // folder. CreateDirectory does nothing if the folder already exists.
            string relativePath = Path.Combine(_projectService.EnsureDataFolder(), ImageSubfolder);
            Directory.CreateDirectory(relativePath);

            // Compress and save using ImageHelper
            string fileName = Path.GetFileNameWithoutExtension(dialog.FileName);
            // The stored file name combines the backup prefix, the sheet Id, the separator and the
            // source name. AddPlanPhotoToSheet later turns the returned path into a relative one.
            string savedRelPath = ImageHelper.CompressAndSaveImageFile(dialog.FileName, relativePath, $"{ImageBackupPrefix}{_projectService.ActiveSheet.Id}{ImageFileSeparator}{fileName}", true);

            string baseName = Path.GetFileNameWithoutExtension(dialog.FileName);
            // A source with an empty name falls back to New followed by count plus one. For
            // example, with 2 photos the name becomes New 3.
            if (string.IsNullOrEmpty(baseName))
            {
                baseName = $"{LocalizationService.New} {_projectService.ActiveSheet.Photos.Count + 1}";
            }

            AddPlanPhotoToSheet(savedRelPath, baseName);
            RefreshExplorer();
        }

        /// <summary>
        /// 粘贴图纸
        /// </summary>
        private void PastePlan()
        {
            if (!CheckDrawingModeAllowed()) return;

            // The clipboard can yield file paths and in-memory images at once. Both kinds are
            // processed, files first.
            ImageHelper.ExtractImagesFromClipboard(out var filePaths, out var images);

            // With nothing usable, a warning is shown and the method returns before any folder is
            // created.
            if (filePaths.Count == 0 && images.Count == 0)
            {
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Clipboard contains no valid image data." : "Bộ nhớ tạm không có dữ liệu ảnh hợp lệ.", LocalizationService.Hint, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string relativePath = Path.Combine(_projectService.EnsureDataFolder(), ImageSubfolder);
            Directory.CreateDirectory(relativePath);

            int successCount = 0;

            // Each file is handled on its own. A failing file is skipped without a message and not
            // counted. Each successful add makes that photo current, so the last one added ends up
            // active.
            foreach (var filePath in filePaths)
            {
                try
                {
                    string fileName = Path.GetFileNameWithoutExtension(filePath);
                    string savedRelPath = ImageHelper.CompressAndSaveImageFile(filePath, relativePath, $"{ImageBackupPrefix}{_projectService.ActiveSheet.Id}{ImageFileSeparator}{fileName}", true);

                    string baseName = Path.GetFileNameWithoutExtension(filePath);
                    if (string.IsNullOrEmpty(baseName))
                    {
                        baseName = $"{LocalizationService.New} {_projectService.ActiveSheet.Photos.Count + 1}";
                    }

                    AddPlanPhotoToSheet(savedRelPath, baseName);
                    successCount++;
                }
                catch
                {
                }
            }

            foreach (var image in images)
            {
                try
                {
                    // Each clipboard image is disposed once handled, whether saving it succeeded
                    // or threw.
                    using (image)
                    {
                        // The stored name uses a timestamp formatted with DateTimeFileFormat in
                        // place of a source file name.
                        string suffix = $"{ImageBackupPrefix}{_projectService.ActiveSheet.Id}{ImageFileSeparator}clipboard_{DateTime.Now.ToString(DateTimeFileFormat)}";
                        string savedRelPath = ImageHelper.SaveCompressedImage(image, relativePath, suffix);

                        // The name uses the photo count before the add. For example, 4 existing
                        // photos give New 5.
                        string baseName = $"{LocalizationService.New} {_projectService.ActiveSheet.Photos.Count + 1}";
                        AddPlanPhotoToSheet(savedRelPath, baseName);
                        successCount++;
                    }
                }
                catch
                {
                }
            }

            // The explorer is refreshed even when nothing was added.
            RefreshExplorer();

            // Both the floating notification and the message box appear only if at least one image
            // was added. If every item failed, no message is shown.
            if (successCount > 0)
            {
                var noteTitle = LocalizationService.IsEnglish ? "Clipboard image pasted as drawing" : "Đã dán ảnh bản vẽ từ bộ nhớ tạm";
                var noteDesc = LocalizationService.IsEnglish ? "Image has been added and is now active." : "Ảnh đã được thêm và đang hiển thị";
                var noteIcon = "✅";
                ShowFloatingHotkeyNotification(noteTitle, noteDesc, noteIcon);

                ThemedMessageBox.Show(LocalizationService.PasteSuccess, LocalizationService.Hint, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion
    }
}
