/*
 * Builds a modal dialog that edits one pin's floor-plan note: its title, body, text and background
 * colours and the hide-callout flag, with a photo pane beside them. The constructor sets the
 * colour defaults, then BuildUI creates the controls, and only then does LoadData fill the pane
 * from the pin's photos. Photo edits in the pane are written back to the pin's photo list as each
 * event fires, through SyncListToPinPhotos. Text, colour and callout edits stay in the controls
 * and in the two colour fields until Save copies them onto the pin and closes the form with OK.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Zalroren.Forms
{
    public class NotePlanEditorForm : Form
    {
        private readonly Pin _pin;
        private readonly ProjectService _projectService;
        private readonly Image? _floorImage;

        private TextBox titleBox   = null!;
        private TextBox contentBox = null!;
        private Button textColorBtn = null!;
        private Button bgColorBtn   = null!;
        private CheckBox hideCalloutCheck = null!;
        private Button saveBtn     = null!;
        private Button cancelBtn   = null!;
        /// <summary>
        /// Pending colours as HTML colour strings. The colour dialogs fill them through
        /// ColorTranslator.ToHtml, and they reach the pin and its markups only in Save.
        /// </summary>
        private string textColor;
        private string bgColor;
        private PhotoManagementPane photoManagementPane = null!;

        /// <summary>
        /// Throws on a null pin or service. BuildUI must run before LoadData, because LoadData
        /// calls SetPhotos on the pane that BuildUI creates.
        /// </summary>
        public NotePlanEditorForm(Pin pin, ProjectService svc, Image? floorImage = null)
        {
            _pin          = pin     ?? throw new ArgumentNullException(nameof(pin));
            _projectService   = svc     ?? throw new ArgumentNullException(nameof(svc));
            _floorImage   = floorImage;
            // A null or empty stored colour starts as "Black" for text and "White" for the
            // background.
            textColor = string.IsNullOrEmpty(_pin.NoteTextColor) ? "Black" : _pin.NoteTextColor!;
            bgColor = string.IsNullOrEmpty(_pin.NoteBgColor) ? "White" : _pin.NoteBgColor!;
            BuildUI();
            LoadData();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Shift+V is offered to the photo pane even while a text box has focus, so an
            // image can be pasted from anywhere in the form. If the pane declines it, the key
            // falls through to the normal handling.
            if (keyData == (Keys.V | Keys.Control | Keys.Shift) && photoManagementPane.HandleKeyDown(keyData))
            {
                return true;
            }
            
            // Other keys go to the pane only when neither text box is focused, so typing, arrows
            // or Delete in the title or body are never taken by the pane. Because this check runs
            // before the Enter and Escape checks, a pane that handles Escape keeps the form open.
            if (!titleBox.Focused && !contentBox.Focused)
            {
                if (photoManagementPane.HandleKeyDown(keyData))
                {
                    return true;
                }
            }

            // Ctrl+Enter saves from any control, including the multiline body.
            if (keyData == (Keys.Enter | Keys.Control)) { Save(); return true; }
            if (keyData == Keys.Escape) { DialogResult = DialogResult.Cancel; Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── Build UI ──
        private void BuildUI()
        {
            // The caption shows the pin name as it was when the form opened. It is not updated
            // while the title box is edited.
            Text            = (LocalizationService.IsEnglish ? "Edit Note" : "Sửa ghi chú") + " : " + _pin.Name;
            Size            = new Size(1000, 620);
            MinimumSize     = new Size(840, 500);
            StartPosition   = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox     = true;
            MinimizeBox     = false;
            ShowInTaskbar   = false;
            BackColor       = ThemeManager.Surface;
            ForeColor       = ThemeManager.Text;
            Font            = new Font(AppFonts.Primary, 9.5f);
            // Makes the form see keys before the focused control does, alongside the ProcessCmdKey
            // override.
            KeyPreview      = true;

            // 전체를 DockStyle.Fill 로 감싸 Tab 순서 상위 배치
            var split = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = Orientation.Vertical,
                SplitterWidth = 6,
                FixedPanel = FixedPanel.Panel1,
                BackColor = ThemeManager.Border
            };

            // ── 좌측 구간 : 텍스트 편집 ──
            var mainPanel = new Panel
            {
                Dock      = DockStyle.Fill,
                BackColor = ThemeManager.Surface,
                Padding   = new Padding(16, 14, 16, 14)
            };

            // ── 상단 헤더 + 입력 ──
            var headerPanel = new Panel { Dock = DockStyle.Top, Height = 135, BackColor = Color.Transparent };

            var lTitle = new Label
            {
                Text = LocalizationService.IsEnglish ? "Edit Floor Plan Note" : "Sửa ghi chú trên bản vẽ", Dock = DockStyle.Top, Height = 28,
                Font = new Font(AppFonts.Primary, 10.5f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary
            };
            var lName  = new Label { Text = LocalizationService.IsEnglish ? "Title" : "Tiêu đề", Dock = DockStyle.Top, Height = 22,
                                     Font = new Font(AppFonts.Primary, 9f, FontStyle.Bold),
                                     ForeColor = ThemeManager.Text };
            titleBox   = new TextBox { Text = _pin.Name, Dock = DockStyle.Top, Height = 26,
                                       Font = new Font(AppFonts.Primary, 10f),
                                       BackColor = ThemeManager.Background, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle };
            var lBody  = new Label { Text = LocalizationService.IsEnglish ? "Body" : "Nội dung", Dock = DockStyle.Top, Height = 28,
                                     TextAlign = System.Drawing.ContentAlignment.BottomLeft,
                                     Font = new Font(AppFonts.Primary, 9f, FontStyle.Bold),
                                     ForeColor = ThemeManager.Text };
            // Top-docked controls dock from the back of the z-order, and each Add puts the new
            // control at the back. So lTitle, added last, docks first and sits at the top,
            // followed by lName, titleBox and lBody.
            headerPanel.Controls.Add(lBody);
            headerPanel.Controls.Add(titleBox);
            headerPanel.Controls.Add(lName);
            headerPanel.Controls.Add(lTitle);

            // ── 스타일 + 버튼 + 말풍선 숨김 영역 ──
            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 84, BackColor = Color.Transparent };

            // 행 1 : 색상 선택 [텍스트 색상] [배경 색상] [말풍선 숨김]
            var colorRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 36, FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false, BackColor = Color.Transparent,
                Margin = new Padding(0), Padding = new Padding(0, 4, 0, 0)
            };

            var lTextClr = new Label
            {
                Text = LocalizationService.IsEnglish ? "Text Color:" : "Màu chữ:", AutoSize = true,
                Margin = new Padding(0,6,6,0),
                Font = new Font(AppFonts.Primary, 9f, FontStyle.Bold),
                ForeColor = ThemeManager.Text
            };
            textColorBtn = new Button
            {
                Text = "", Size = new Size(32, 26), Margin = new Padding(0,2,16,0),
                FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.SurfaceAlt, Cursor = Cursors.Hand
            };
            textColorBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            textColorBtn.FlatAppearance.BorderSize = 1;
            // Draws a swatch inset 3 px inside the button. For the 32×26 button that is a 25×19
            // rectangle at (3,3). FromHtml throws on an unparseable string, and the empty catch
            // then leaves the button without a swatch instead of failing the paint.
            textColorBtn.Paint += (s, e) =>
            {
                try
                {
                    using var b = new SolidBrush(ColorTranslator.FromHtml(textColor));
                    e.Graphics.FillRectangle(b, 3, 3, textColorBtn.Width - 7, textColorBtn.Height - 7);
                    using var p = new Pen(ThemeManager.IsDark ? Color.FromArgb(200, 255, 255, 255) : Color.FromArgb(120, 0, 0, 0), 1);
                    e.Graphics.DrawRectangle(p, 3, 3, textColorBtn.Width - 7, textColorBtn.Height - 7);
                }
                catch { }
            };
            // Opens the colour dialog on the current colour, or on black if the string cannot be
            // parsed. Only an OK result replaces textColor, and Invalidate makes the Paint handler
            // redraw the swatch.
            textColorBtn.Click += (_, _) =>
            {
                Color initialColor;
                try { initialColor = ColorTranslator.FromHtml(textColor); } catch { initialColor = Color.Black; }
                using var dlg = new ThemedColorDialog(initialColor, LocalizationService.IsEnglish ? "Text Color" : "Màu chữ");
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    textColor = ColorTranslator.ToHtml(dlg.SelectedColor);
                    textColorBtn.Invalidate();
                }
            };

            var lBgClr = new Label
            {
                Text = LocalizationService.IsEnglish ? "BG Color:" : "Màu nền:", AutoSize = true,
                Margin = new Padding(0,6,6,0),
                Font = new Font(AppFonts.Primary, 9f, FontStyle.Bold),
                ForeColor = ThemeManager.Text
            };
            bgColorBtn = new Button
            {
                Text = "", Size = new Size(32, 26), Margin = new Padding(0,2,16,0),
                FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.SurfaceAlt, Cursor = Cursors.Hand
            };
            bgColorBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            bgColorBtn.FlatAppearance.BorderSize = 1;
            bgColorBtn.Paint += (s, e) =>
            {
                try
                {
                    Color drawColor;
                    // An empty background string paints as white.
                    if (!string.IsNullOrEmpty(bgColor)) drawColor = ColorTranslator.FromHtml(bgColor);
                    else drawColor = Color.White;

                    using var b = new SolidBrush(drawColor);
                    e.Graphics.FillRectangle(b, 3, 3, bgColorBtn.Width - 7, bgColorBtn.Height - 7);
                    using var p = new Pen(ThemeManager.IsDark ? Color.FromArgb(200, 255, 255, 255) : Color.FromArgb(120, 0, 0, 0), 1);
                    e.Graphics.DrawRectangle(p, 3, 3, bgColorBtn.Width - 7, bgColorBtn.Height - 7);
                }
                catch { }
            };
            // Same flow as the text-colour button, but the fallback is white for both an empty and
            // an unparseable string.
            bgColorBtn.Click += (_, _) =>
            {
                Color initialColor;
                if (!string.IsNullOrEmpty(bgColor))
                {
                    try { initialColor = ColorTranslator.FromHtml(bgColor); } catch { initialColor = Color.White; }
                }
                else
                {
                    initialColor = Color.White;
                }
                using var dlg = new ThemedColorDialog(initialColor, LocalizationService.IsEnglish ? "Background Color" : "Màu nền");
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    bgColor = ColorTranslator.ToHtml(dlg.SelectedColor);
                    bgColorBtn.Invalidate();
                }
            };

            // Starts from the pin's current flag. Save copies it back to the pin and to the
            // existing markups.
            hideCalloutCheck = new CheckBox
            {
                Text = LocalizationService.IsEnglish ? "Hide Callout (Text Only)" : "Ẩn khung chú thích (chỉ hiện chữ)", AutoSize = true,
                Margin = new Padding(0, 5, 0, 0),
                Font = new Font(AppFonts.Primary, 9f),
                ForeColor = ThemeManager.Text, Checked = _pin.HideCallout
            };

            colorRow.Controls.AddRange(new Control[] { lTextClr, textColorBtn, lBgClr, bgColorBtn, hideCalloutCheck });

            // 행 2 : 버튼
            var btnRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false, BackColor = Color.Transparent,
                Margin = new Padding(0), Padding = new Padding(0, 4, 0, 0)
            };
            saveBtn = new Button
            {
                Text = LocalizationService.IsEnglish ? "Save" : "Lưu", Size = new Size(130, 32), Margin = new Padding(0,0,10,0),
                FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.Primary,
                ForeColor = Color.White, Font = new Font(AppFonts.Primary, 9.5f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            saveBtn.FlatAppearance.BorderSize = 0;
            saveBtn.Click += (_, _) => Save();
            // Setting DialogResult on the button makes a click close the modal form with Cancel
            // without a handler. Photo changes already synced to the pin are not undone by this.
            cancelBtn = new Button
            {
                Text = LocalizationService.IsEnglish ? "Cancel" : "Hủy", Size = new Size(90, 32), Margin = new Padding(0),
                FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text, Font = new Font(AppFonts.Primary, 9.5f),
                DialogResult = DialogResult.Cancel, Cursor = Cursors.Hand
            };
            cancelBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            btnRow.Controls.AddRange(new Control[] { saveBtn, cancelBtn });

            bottomPanel.Controls.Add(btnRow);
            bottomPanel.Controls.Add(colorRow);
            // colorRow goes to the back, so it docks first at the top of bottomPanel. btnRow goes
            // to the front, so it docks at the bottom of the space left. The 84 px panel holds 36
            // + 38 px rows with a 10 px gap.
            colorRow.SendToBack();
            btnRow.BringToFront();

            var contentTop = new Panel { Dock = DockStyle.Fill, Padding = new Padding(0, 4, 0, 8), BackColor = Color.Transparent };
            // A null NoteContent shows as an empty body.
            contentBox = new TextBox
            {
                Text = _pin.NoteContent ?? "", Dock = DockStyle.Fill,
                Multiline = true, ScrollBars = ScrollBars.Vertical,
                Font = new Font(AppFonts.Primary, 10f),
                BackColor = ThemeManager.Background, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle
            };
            contentTop.Controls.Add(contentBox);

            mainPanel.Controls.Add(contentTop);
            mainPanel.Controls.Add(bottomPanel);
            mainPanel.Controls.Add(headerPanel);
            
            // The Fill panel has to be at the front of the z-order so it docks last. It then takes
            // only the space left between the top header and the bottom panel. Otherwise it would
            // fill the whole area and overlap them.
            headerPanel.SendToBack();
            bottomPanel.SendToBack();
            contentTop.BringToFront();

            split.Panel1.Controls.Add(mainPanel);

            // ── 우측 구간 : 사진 관리 창 ──
            photoManagementPane = new PhotoManagementPane(_projectService)
            {
                Dock = DockStyle.Fill,
                HeaderTitle = LocalizationService.IsEnglish ? "Photo Manage" : "Quản lý ảnh",
                ThemeColor = Color.FromArgb(52, 152, 219),
                ShowAvatarOption = true,
                SavePastedImageHandler = image =>
                {
                    // Pasted images are saved under the project's data folder in zone_photos. The
                    // base name combines the pin id with the local time to the second.
                    string dir = Path.Combine(_projectService.EnsureDataFolder(), "zone_photos");
                    Directory.CreateDirectory(dir);
                    string safeTitle = $"note_{_pin.Id}_{DateTime.Now:yyyyMMdd_HHmmss}";
                    return ImageHelper.SaveCompressedImage(image, dir, safeTitle, true);
                },
                SaveFileImageHandler = filePath =>
                {
                    // Imported files keep their original base name after the pin id. For example,
                    // a file named site.jpg becomes note_<pin id>_site before the helper
                    // compresses and saves it.
                    string dir = Path.Combine(_projectService.EnsureDataFolder(), "zone_photos");
                    Directory.CreateDirectory(dir);
                    string baseName = Path.GetFileNameWithoutExtension(filePath);
                    string safeTitle = $"note_{_pin.Id}_{baseName}";
                    return ImageHelper.CompressAndSaveImageFile(filePath, dir, safeTitle, true);
                }
            };
            // Reorder, delete, rename and avatar events each rewrite the pin's photo list at once
            // and mark the project dirty, independent of Save or Cancel.
            photoManagementPane.PhotosReordered += list =>
            {
                SyncListToPinPhotos();
            };
            photoManagementPane.PhotoDeleted += item =>
            {
                SyncListToPinPhotos();
            };
            photoManagementPane.PhotoRenamed += (item, title) =>
            {
                SyncListToPinPhotos();
            };
            photoManagementPane.PhotoSetAsAvatar += item =>
            {
                SyncListToPinPhotos();
            };
            // Opens a viewer over every photo in the pane's current order, starting at the clicked
            // photo, or the first photo if the item is not found.
            photoManagementPane.PhotoDoubleClicked += item =>
            {
                var allPaths = photoManagementPane.Items.Select(i => i.StoredPath).ToList();
                int idx = photoManagementPane.Items.ToList().IndexOf(item);
                if (idx < 0) idx = 0;

                // The viewer needs a task. The pin's first task is used, or a throwaway TaskItem
                // titled with the pin name that is never added to the pin.
                var taskItem = _pin.Tasks.Count > 0 ? _pin.Tasks[0] : new TaskItem { Title = _pin.Name };
                
                using var viewer = new ImageMarkupPreviewForm(
                    allPaths,
                    idx,
                    _projectService,
                    taskItem,
                    sp => {
                        // The viewer titles each image with the pane's display name for that
                        // stored path, or with the bare file name if no item matches.
                        var matching = photoManagementPane.Items.FirstOrDefault(i => i.StoredPath == sp);
                        return matching?.DisplayName ?? Path.GetFileName(sp);
                    }
                );

                // Cards are refreshed after each save in the viewer and once more after it closes,
                // so edited images show their new content.
                viewer.ImageSaved += newPath =>
                {
                    photoManagementPane.RefreshCards();
                };
                viewer.ShowDialog(this);
                photoManagementPane.RefreshCards();
            };
            split.Panel2.Controls.Add(photoManagementPane);

            Controls.Add(split);

            // After the form is shown, places the splitter so the photo pane gets 386 px. Both
            // minimum sizes are cleared first, because SplitterDistance throws when it conflicts
            // with them.
            Shown += (_, _) =>
            {
                ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
                try
                {
                    int totalWidth = split.Width;
                    int expandedWidth = 386;
                    split.Panel1MinSize = 0;
                    split.Panel2MinSize = 0;

                    int dist = totalWidth - expandedWidth;
                    // The distance is applied only if each side keeps more than 150 px. For
                    // example, a split 984 px wide gives 598, which is between 150 and 834, so it
                    // is used and the 200/250 minimums are set. Any exception leaves the default
                    // split.
                    if (dist > 150 && dist < totalWidth - 150)
                    {
                        split.SplitterDistance = dist;
                        split.Panel1MinSize = 200;
                        split.Panel2MinSize = 250;
                    }
                }
                catch { }
                // BeginInvoke runs ActivatePane after the Shown handling finishes, once layout has
                // settled.
                BeginInvoke(new Action(photoManagementPane.ActivatePane));
            };

            // The title-bar theme is applied both when the window handle is created and again on
            // Shown.
            HandleCreated += (_, _) =>
                ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
        }

        // ── 데이터 로드 ──
        private void LoadData()
        {
            // Makes sure the photo collection is ready before it is read.
            _pin.EnsurePhotosInitialized();

            // Photos are listed by OrderIndex. Each UI item keeps its ZonePhoto in Tag, so later
            // syncs reuse the same objects.
            var uiItems = _pin.Photos
                .OrderBy(p => p.OrderIndex)
                .ToList()
                .Select(p => MapToUiItem(p))
                .ToList();

            photoManagementPane.SetPhotos(uiItems);
        }

        // ── 사진 목록 UI <-> ZonePhoto 동기화 ──
        private void SyncListToPinPhotos()
        {
            // Rebuilds the pin's photo list from the pane's items in display order. Photos removed
            // in the pane drop out because the list is cleared first.
            var uiItems = photoManagementPane.Items;

            _pin.Photos.Clear();
            for (int i = 0; i < uiItems.Count; i++)
            {
                var ui = uiItems[i];
                var zp = ui.Tag as ZonePhoto;
                // An item with no ZonePhoto in Tag, such as a new paste or import, gets a new one.
                // Its Id is taken from the item's Id when that parses as a Guid, and otherwise a
                // fresh Guid is used.
                if (zp == null)
                {
                    zp = new ZonePhoto
                    {
                        Id = Guid.TryParse(ui.Id, out var g) ? g : Guid.NewGuid(),
                        ImagePath = ui.StoredPath,
                        Name = ui.DisplayName,
                        IsAvatar = ui.IsAvatar
                    };
                }
                // Order indexes are renumbered from the position in the list, so three items
                // become 0, 1 and 2 whatever their earlier values were. Path, name and avatar flag
                // are copied from the UI even for reused photos.
                zp.OrderIndex = i;
                zp.ImagePath = ui.StoredPath;
                zp.Name = ui.DisplayName;
                zp.IsAvatar = ui.IsAvatar;
                _pin.Photos.Add(zp);
            }

            _pin.SyncZoneImagePath();
            _projectService.MarkDirty();
        }

        private void Save()
        {
            // ★ 정밀한 스냅샷 복구 지점을 저장 이전에 선제 보관
            _projectService.RecordSnapshot();

            // A blank or whitespace-only title keeps the existing name. The body is stored
            // untrimmed.
            string inputTitle = titleBox.Text.Trim();
            if (!string.IsNullOrEmpty(inputTitle))
                _pin.Name = inputTitle;

            _pin.NoteContent = contentBox.Text;
            _pin.NoteTextColor = textColor;
            _pin.NoteBgColor = bgColor;
            _pin.HideCallout = hideCalloutCheck.Checked;

            // 현재 도면의 마킹을 포함하여 PinPlanMarkup을 모두 갱신
            if (_projectService.ActiveSheet?.Photos != null)
            {
                // Copies the style onto the pin's markup for each photo of the active sheet that
                // already has one. Missing markups are not created, and nothing is done when there
                // is no active sheet.
                foreach (var photo in _projectService.ActiveSheet.Photos)
                {
                    var mk = _pin.GetExistingPlanMarkup(photo.Id);
                    if (mk != null)
                    {
                        mk.NoteTextColor = textColor;
                        mk.NoteBgColor = bgColor;
                        mk.HideCallout = hideCalloutCheck.Checked;
                    }
                }
            }

            // Photos are synced once more, so the pin matches the pane even if no photo event
            // fired. The note task is then ensured and the zone image path refreshed before the
            // project is marked dirty.
            SyncListToPinPhotos();
            _pin.EnsureNoteTask();
            _pin.SyncZoneImagePath();
            _projectService.MarkDirty();

            // Setting DialogResult before Close lets the caller see OK from ShowDialog.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// StoredPath keeps the path as the pin stores it, and FullPath is that path resolved by
        /// the service for loading the image. Tag links the item back to its ZonePhoto for
        /// SyncListToPinPhotos.
        /// </summary>
        private PhotoItemModel MapToUiItem(ZonePhoto zp)
        {
            string fullPath = _projectService.ResolveDataPath(zp.ImagePath);
            return new PhotoItemModel
            {
                Id = zp.Id.ToString(),
                StoredPath = zp.ImagePath,
                FullPath = fullPath,
                DisplayName = zp.Name,
                OrderIndex = zp.OrderIndex,
                IsAvatar = zp.IsAvatar,
                Tag = zp
            };
        }
    }
}
