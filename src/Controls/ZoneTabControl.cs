/*
 * Builds the zone tab's interface in code and keeps its view state in step with the pin and its
 * photos. B lays out the control: a fill panel egv holds the content panel egw and a narrow side
 * strip from b. egw holds a header bar, a bottom action bar and the ZoneCanvasBox, and B wires
 * their events to handlers. The other methods work on shared fields (_pin, _currentPhoto,
 * _zoneZoom, _zonePan, _isTogglingImage): they collapse or restore the pane through
 * _splitContainer, reset zoom and pan, switch or cycle the active photo, open the photo manager
 * and rebuild the header text. B has to run before any of them, because they use the controls it
 * creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalroren.Models;
using Zalroren.Services;
using Zalroren.Forms;
using Zalroren.Controls;
using System.Linq;
using System.Collections.Generic;

namespace Zalroren.Controls
{
    public partial class ZoneTabControl : UserControl
    {
        /// <summary>
        /// Creates every child control in one pass. Handler names such as A, a and B are overloads,
        /// and C# picks the right one from each event's delegate type.
        /// </summary>
        private void B()
        {
            egv = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.Surface,
                Padding = new Padding(0)
            };

            // Creates _leftPane and _toggleLabel, which are attached to egv at the end of this
            // method.
            b();

            // --- Content ---
            egw = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.Surface,
                Padding = new Padding(2)
            };

            // Zone name bar with switcher
            Panel name = new Panel
            {
                Dock = DockStyle.Top,
                Height = 32,
                BackColor = ThemeManager.SurfaceAlt
            };

            Panel switchArrows = new Panel
            {
                Dock = DockStyle.Left,
                Width = 72,
                Height = 32,
                BackColor = Color.Transparent
            };

            // The two 32-px buttons sit at x=2 and x=38 (2 + 32 + 4 px gap), so the second ends at
            // 70 and both fit inside the 72-px switchArrows panel.
            _btnPrevZone = new Button
            {
                Text = AppIcon.Previous,
                Location = new Point(2, 2),
                Size = new Size(32, 28),
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppIcon.FontFamilyName, 9f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            _btnPrevZone.FlatAppearance.BorderColor = ThemeManager.Border;
            _btnPrevZone.FlatAppearance.BorderSize = 1;
            // _btnAddTaskTooltip is a single shared ToolTip that several controls in this class
            // use; the text depends on the active language.
            _btnAddTaskTooltip.SetToolTip(_btnPrevZone, LocalizationService.IsEnglish ? AppIcon.ArrowLeft : AppIcon.PreviousPin);
            _btnPrevZone.Click += d;

            btnLegend = new Button
            {
                Text = AppIcon.Next,
                Location = new Point(38, 2),
                Size = new Size(32, 28),
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppIcon.FontFamilyName, 9f, FontStyle.Regular),
                Cursor = Cursors.Hand
            };
            btnLegend.FlatAppearance.BorderColor = ThemeManager.Border;
            btnLegend.FlatAppearance.BorderSize = 1;
            btnLegend.Click += E;

            switchArrows.Controls.AddRange(new Control[] { _btnPrevZone, btnLegend });

            // Fills whatever header width the docked side panels leave; its initial text is later
            // replaced by C.
            ehb = new Label
            {
                Text = LocalizationService.IsEnglish ? AppIcon.NoImage : AppIcon.WithoutAttachment,
                Dock = DockStyle.Fill,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(AppIcon.FontFamilyName, 8.5f, FontStyle.Bold),
                ForeColor = ThemeManager.Text,
                Padding = new Padding(6, 0, 0, 0)
            };

            // Width 174 matches the buttons inside it: 0–24, 26–148 and 150–174. The bar starts
            // hidden.
            _zoneNavBar = new Panel
            {
                Dock = DockStyle.Right,
                Width = 174,
                Height = 32,
                BackColor = Color.Transparent,
                Visible = false
            };

            _zonePrevBtn = new Button
            {
                Text = AppIcon.ExpandHorizontal,
                Location = new Point(0, 2),
                Size = new Size(24, 28),
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppIcon.FontFamilyName, 7.5f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            _zonePrevBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            _zonePrevBtn.Click += e;

            _zonePicBtn = new Button
            {
                Text = AppIcon.Fit,
                Location = new Point(26, 2),
                Size = new Size(122, 28),
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppIcon.FontFamilyName, 8f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            _zonePicBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            _zonePicBtn.Click += F;

            _zoneNextBtn = new Button
            {
                Text = AppIcon.Collapse,
                Location = new Point(150, 2),
                Size = new Size(24, 28),
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppIcon.FontFamilyName, 7.5f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            _zoneNextBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            _zoneNextBtn.Click += f;

            _zoneNavBar.Controls.AddRange(new Control[] { _zonePrevBtn, _zonePicBtn, _zoneNextBtn });

            // WinForms docks the control at the back of the z-order first, and Controls.Add puts
            // each new control at the back.
            name.Controls.Add(ehb);
            name.Controls.Add(switchArrows);
            name.Controls.Add(_zoneNavBar);
            // Moving ehb to the front makes it dock last, so its Fill takes only the space between
            // switchArrows on the left and _zoneNavBar on the right.
            ehb.BringToFront();

            // Info bar
            Panel bar = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 34,
                BackColor = ThemeManager.SurfaceAlt,
                Padding = new Padding(4, 3, 4, 3)
            };

            // Docks at the far right of the info bar, because it is the last control added there
            // and is therefore docked first.
            _removeZoneImageButton = new Button
            {
                Text = AppIcon.Add,
                Dock = DockStyle.Right,
                Width = 28,
                FlatStyle = FlatStyle.Flat,
                Font = new Font(AppIcon.FontFamilyName, 8.5f, FontStyle.Bold),
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.TextMuted,
                Cursor = Cursors.Hand
            };
            _removeZoneImageButton.FlatAppearance.BorderColor = ThemeManager.Border;
            _removeZoneImageButton.FlatAppearance.BorderSize = 1;
            _removeZoneImageButton.MouseEnter += G;
            _removeZoneImageButton.MouseLeave += g;
            _removeZoneImageButton.Click += H;

            Panel detailBar = new Panel
            {
                Dock = DockStyle.Right,
                Width = 125,
                Height = 28
            };

            // Inside the 125-px detailBar, ehd takes 22 px on the right and ehc fills the other
            // 103 px. ehc is added first so it stays in front and is docked last.
            ehd = new Button
            {
                Text = AppIcon.Delete,
                Dock = DockStyle.Right,
                Width = 22,
                FlatStyle = FlatStyle.Flat,
                Font = new Font(AppIcon.FontFamilyName, 8.5f, FontStyle.Bold),
                BackColor = Color.FromArgb(32, 105, 155),
                ForeColor = Color.White,
                Cursor = Cursors.Hand
            };
            ehd.FlatAppearance.BorderSize = 0;
            ehd.Click += h;

            ehc = new Button
            {
                Text = LocalizationService.T(AppIcon.LinkBreak, AppIcon.Link),

                Dock = DockStyle.Fill,
                FlatStyle = FlatStyle.Flat,
                Font = new Font(AppIcon.FontFamilyName, 8.5f, FontStyle.Bold),
                BackColor = Color.FromArgb(41, 128, 185),
                ForeColor = Color.White,
                Cursor = Cursors.Hand
            };
            ehc.FlatAppearance.BorderSize = 0;
            ehc.Click += I;

            detailBar.Controls.Add(ehc);
            detailBar.Controls.Add(ehd);

            btnAddTask = new Button
            {
                Text = AppIcon.AddPrefix + (LocalizationService.IsEnglish ? AppIcon.TaskShort : AppIcon.Subtask),
                Dock = DockStyle.Left,
                Width = 96,
                FlatStyle = FlatStyle.Flat,
                Font = new Font(AppIcon.FontFamilyName, 8.5f, FontStyle.Bold),
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Cursor = Cursors.Hand
            };
            btnAddTask.FlatAppearance.BorderColor = ThemeManager.Border;
            btnAddTask.FlatAppearance.BorderSize = 1;
            btnAddTask.Click += i;

            Panel leftSpacer = new Panel
            {
                Dock = DockStyle.Left,
                Width = 4
            };

            _chkShowSeqNos = new CheckBox
            {
                Text = AppIcon.Show,
                Dock = DockStyle.Left,
                AutoSize = true,
                Font = new Font(AppIcon.FontFamilyName, 8.5f),
                ForeColor = ThemeManager.Text,
                BackColor = Color.Transparent,
                FlatStyle = FlatStyle.Flat,
                Padding = new Padding(6, 4, 0, 0),
                Cursor = Cursors.Hand
            };
            _chkShowSeqNos.FlatAppearance.BorderColor = ThemeManager.Border;
            _btnAddTaskTooltip.SetToolTip(_chkShowSeqNos, LocalizationService.IsEnglish ? AppIcon.ShowTasksToggle : AppIcon.ShowAssignedTasksTooltip);

            // With reverse-z-order docking, this order gives, from left to right: btnAddTask, a
            // 4-px spacer, the checkbox, free space, detailBar, a 4-px spacer, then
            // _removeZoneImageButton.
            bar.Controls.Add(_chkShowSeqNos);
            bar.Controls.Add(leftSpacer);
            bar.Controls.Add(btnAddTask);
            bar.Controls.Add(detailBar);
            Panel rightSpacer = new Panel
            {
                Dock = DockStyle.Right,
                Width = 4
            };
            bar.Controls.Add(rightSpacer);
            bar.Controls.Add(_removeZoneImageButton);

            _pictureBox = new ZoneCanvasBox
            {
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.CanvasBg,
                TabStop = true,
                AllowDrop = true
            };
            // The canvas takes focus (TabStop) so KeyDown reaches it. It also accepts drops
            // itself.
            _pictureBox.Resize += J;
            _pictureBox.MouseEnter += j;
            _pictureBox.Paint += A;
            _pictureBox.MouseDown += a;
            _pictureBox.MouseMove += B;
            _pictureBox.MouseUp += b;
            _pictureBox.MouseDoubleClick += C;
            _pictureBox.MouseWheel += A;
            _pictureBox.KeyDown += A;

            // Drag & Drop on the image area
            _pictureBox.DragEnter += A;
            _pictureBox.DragOver += a;
            _pictureBox.DragLeave += A;
            _pictureBox.DragDrop += B;

            // Also accept drops on the content panel (header area too)
            egw.AllowDrop = true;
            egw.Resize += K;
            egw.DragEnter += A;
            egw.DragOver += a;
            egw.DragLeave += A;
            egw.DragDrop += B;

            // The canvas is added first so that name (Top) and bar (Bottom) dock before it and its
            // Fill takes the remaining middle.
            egw.Controls.Add(_pictureBox);
            egw.Controls.Add(name);
            egw.Controls.Add(bar);
            egv.Controls.Add(egw);
            // _leftPane is added after egw, so it docks first on the right and egw fills the rest
            // of egv.
            egv.Controls.Add(_leftPane);
        }

        /// <summary>
        /// Builds the 16-px strip docked on the right, with a label that fills it.
        /// </summary>
        private void b()
        {
            _leftPane = new Panel
            {
                Dock = DockStyle.Right,
                Width = 16,
                BackColor = ThemeManager.SurfaceAlt,
                Cursor = Cursors.Hand
            };
            _leftPane.Paint += B;

            _toggleLabel = new Label
            {
                Text = AppIcon.ExpandHorizontal,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill,
                Font = new Font(AppIcon.FontFamilyName, 8.5f, FontStyle.Bold),
                ForeColor = ThemeManager.TextMuted,
                Cursor = Cursors.Hand
            };
            // Clicks on the child label do not reach the parent panel in WinForms, so the label
            // and the panel each get their own Click handler.
            _toggleLabel.Click += k;

            _leftPane.Click += L;
            _toggleLabel.MouseEnter += l;
            _toggleLabel.MouseLeave += M;

            _leftPane.Controls.Add(_toggleLabel);

        }

        /// <summary>
        /// Toggle the content area to a very thin strip when collapsed.
        /// </summary>
        public void ToggleZonePane()
        {
            // egz records whether the pane is collapsed; eha keeps the splitter distance to
            // restore.
            if (!egz)
            {
                // Collapse content
                eha = Math.Max(150, _splitContainer.SplitterDistance);
                egz = true;
                egw.Visible = false;
                _splitContainer.SplitterDistance = 18;
                // The null check lets the toggle run before b has created the label.
                if (_toggleLabel != null) _toggleLabel.Text = AppIcon.Collapse;
            }
            else
            {
                // Expand
                egz = false;
                egw.Visible = true;
                _splitContainer.SplitterDistance = Math.Max(200, eha);
                if (_toggleLabel != null) _toggleLabel.Text = AppIcon.ExpandHorizontal;
            }
        }

        /// <summary>
        /// Resets zoom to 1 and pan to zero in three places at once: the live view fields, the
        /// current photo and the pin's zone settings. They must agree, because the photo-switching
        /// methods copy the live fields back into the photo.
        /// </summary>
        public void FitImage(bool persist = true)
        {
            _zoneZoom = 1f;
            _zonePan = PointF.Empty;
            if (_currentPhoto != null)
            {
                _currentPhoto.Zoom = 1f;
                _currentPhoto.PanX = 0f;
                _currentPhoto.PanY = 0f;
            }
            if (_pin != null)
            {
                _pin.ZoneZoom = 1f;
                _pin.ZonePanX = 0f;
                _pin.ZonePanY = 0f;
            }
            // Passing persist=false resets the view without marking the project dirty; ResetView
            // always persists.
            if (persist)
                _projectService?.MarkDirty();
            _pictureBox?.Invalidate();
        }

        public void ResetView() => FitImage();

        /// <summary>
        /// Turns a zoom factor into a synthetic wheel event at the canvas centre. It passes it to
        /// the A overload that takes mouse arguments (the one subscribed to MouseWheel), so zooming
        /// runs through the wheel path.
        /// </summary>
        private void A(float y)
        {
            if (_zoneImage == null || _pictureBox.Width <= 0 || _pictureBox.Height <= 0)
                return;

            Point zoomPoint = new Point(_pictureBox.Width / 2, _pictureBox.Height / 2);
            // Only the direction of y matters: a value above 1 sends +120 and anything else,
            // including exactly 1, sends -120.
            MouseEventArgs argMouse = new MouseEventArgs(MouseButtons.None, 0, zoomPoint.X, zoomPoint.Y, y > 1f ? 120 : -120);
            this.A(_pictureBox, argMouse);
        }

        /// <summary>
        /// Rebuilds the header label text from the current photo and task counts.
        /// </summary>
        private void C()
        {
            if (ehb == null) return;
            // While _isTogglingImage is set or no image is loaded, the header shows only the fixed
            // header text, without counts.
            if (_isTogglingImage || _zoneImage == null)
            {
                ehb.Text = LocalizationService.IsEnglish ? AppIcon.NoImageHeader : AppIcon.WithoutAttachmentHeader;
                return;
            }
            // With no current photo the id is Guid.Empty. isAvatar is true only when the first
            // photo in _pin.Photos has that id.
            Guid selected = _currentPhoto?.Id ?? Guid.Empty;
            bool isAvatar = _pin.Photos.Count > 0 && _pin.Photos[0].Id == selected;
            // A task counts as assigned when its markup for this photo has PinX >= 0, so a
            // negative PinX means the task is not placed.
            int assigned = _pin.Tasks.Count(t => t.GetPhotoMarkup(selected, isAvatar).PinX >= 0);
            // When no photo is current, the name falls back to AppIcon.Avatar; a non-empty name is
            // wrapped in AppIcon.OpenParen and CloseParen.
            string pName = _currentPhoto?.Name ?? AppIcon.Avatar;
            string baseText = LocalizationService.IsEnglish ? AppIcon.NoImage : AppIcon.WithoutAttachment;
            if (!string.IsNullOrEmpty(pName)) baseText += AppIcon.OpenParen + pName + AppIcon.CloseParen;
            // For example, 3 placed tasks out of 5 produce TaskCountPrefix + "3" + Slash + "5" +
            // the suffix for the active language.
            string taskText = LocalizationService.IsEnglish
                ? $"{AppIcon.TaskCountPrefix}{assigned}{AppIcon.Slash}{_pin.Tasks.Count}{AppIcon.TasksSuffix}"
                : $"{AppIcon.TaskCountPrefix}{assigned}{AppIcon.Slash}{_pin.Tasks.Count}{AppIcon.SubtasksSuffix}";
            ehb.Text = baseText + AppIcon.Separator + taskText;
        }

        /// <summary>
        /// Flips _isTogglingImage and refreshes everything that depends on it.
        /// </summary>
        private void c()
        {
            _isTogglingImage = !_isTogglingImage;

            if (_isTogglingImage)
            {
                A(false);
            }

            // D and C read the new flag value, so they must run after the flip; Invalidate then
            // repaints the canvas with the new state.
            D();
            C();
            _pictureBox.Invalidate();
        }

        /// <summary>
        /// Restyles btnLegend and its tooltip to match _isTogglingImage: a green highlight
        /// (different background for dark and light themes) when the flag is set, and the normal
        /// theme colours otherwise.
        /// </summary>
        private void D()
        {
            if (btnLegend == null) return;
            btnLegend.Text = AppIcon.Next;
            if (_isTogglingImage)
            {
                btnLegend.ForeColor = Color.FromArgb(46, 204, 113);
                btnLegend.BackColor = ThemeManager.IsDark ? Color.FromArgb(40, 70, 50) : Color.FromArgb(215, 245, 225);
                btnLegend.FlatAppearance.BorderColor = Color.FromArgb(46, 204, 113);
            }
            else
            {
                btnLegend.ForeColor = ThemeManager.Text;
                btnLegend.BackColor = ThemeManager.SurfaceAlt;
                btnLegend.FlatAppearance.BorderColor = ThemeManager.Border;
            }

            _btnAddTaskTooltip.SetToolTip(btnLegend, _isTogglingImage
                ? (LocalizationService.IsEnglish ? AppIcon.OriginalImageSize : AppIcon.RestoreOriginalImageSize)
                : (LocalizationService.IsEnglish ? AppIcon.CompleteImage : AppIcon.FitWholeImage));
        }


        /// <summary>
        /// Builds a themed context menu and shows it just below the control y.
        /// </summary>
        private void A(Control y)
        {
            _pin.EnsurePhotosInitialized();

            ContextMenuStrip z = new ContextMenuStrip
            {
                Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable()),
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text
            };

            z.Items.Add(LocalizationService.IsEnglish ? AppIcon.AddTask : AppIcon.AddNewTask, null, m);
            z.Items.Add(LocalizationService.IsEnglish ? AppIcon.Image : AppIcon.AddAttachment, null, N);
            z.Items.Add(LocalizationService.IsEnglish ? AppIcon.RemoveImage : AppIcon.RemoveAttachment, null, n);
            z.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem toggleItem = new ToolStripMenuItem(LocalizationService.T(AppIcon.VisibleTasks, AppIcon.VisibleTasksInverted), null, O);
            // The fourth entry is enabled only when the pin has two or more photos.
            toggleItem.Enabled = _pin.Photos != null && _pin.Photos.Count >= 2;
            z.Items.Add(toggleItem);

            // Theming runs after all items are added, so every entry, including the separator,
            // gets the theme colours.
            ThemeManager.ApplyMenuItems(z.Items);

            z.Show(y, new Point(0, y.Height));
        }


        /// <summary>
        /// Opens PhotosManageForm modally and re-syncs the view afterwards.
        /// </summary>
        private void d()
        {
            _pin.EnsurePhotosInitialized();

            // Save current zoom of active photo before opening manager
            if (_currentPhoto != null)
            {
                _currentPhoto.Zoom = _zoneZoom;
                _currentPhoto.PanX = _zonePan.X;
                _currentPhoto.PanY = _zonePan.Y;
            }

            // With `using var`, the form is disposed when this method returns, after its result
            // properties have been read.
            using var mgr = new PhotosManageForm(_pin, _projectService, _currentPhoto?.Id);
            mgr.ShowDialog(this);

            // Nothing is reloaded or marked dirty unless the dialog reports changes or a different
            // selected photo.
            if (mgr.HasChanges || mgr.SelectedPhotoId != _currentPhoto?.Id)
            {
                // If the selected id is not found among the photos, or the current photo is null,
                // the avatar photo from GetAvatarPhoto is used.
                if (mgr.SelectedPhotoId.HasValue)
                    _currentPhoto = _pin.Photos.FirstOrDefault(p => p.Id == mgr.SelectedPhotoId.Value);

                if (_currentPhoto == null)
                    _currentPhoto = _pin.GetAvatarPhoto();

                // The project is marked dirty and an undo snapshot is recorded before the view is
                // rebuilt.
                _projectService.MarkDirty();
                _projectService.RecordSnapshot();
                G();
            }

        }


        /// <summary>
        /// Makes y the active photo. Null is allowed, and selecting the photo that is already
        /// active does nothing.
        /// </summary>
        private void A(ZonePhoto? y)
        {
            if (_currentPhoto == y) return;

            // Save current zoom state of active photo
            if (_currentPhoto != null)
            {
                _currentPhoto.Zoom = _zoneZoom;
                _currentPhoto.PanX = _zonePan.X;
                _currentPhoto.PanY = _zonePan.Y;
            }

            _currentPhoto = y;
            G();
        }



        /// <summary>
        /// Moves y steps through the pin's photos in SortOrder order, wrapping at both ends; one or
        /// zero photos means nothing to cycle.
        /// </summary>
        private void A(int y)
        {
            _pin.EnsurePhotosInitialized();
            if (_pin.Photos.Count <= 1) return;

            // Use ordered list for cycle
            var ordered = _pin.Photos.OrderBy(p => p.SortOrder).ToList();
            // A null current photo, or one missing from the ordered list (IndexOf gives -1),
            // starts from index 0.
            int currentIdx = _currentPhoto != null ? ordered.IndexOf(_currentPhoto) : 0;
            if (currentIdx < 0) currentIdx = 0;

            int step = y;
            // Adding Count keeps the value non-negative for a step of -1. With 3 photos: from
            // index 0, step -1 gives (0 - 1 + 3) % 3 = 2, the last photo; from index 2, step +1
            // gives (2 + 1 + 3) % 3 = 0.
            int newIdx = (currentIdx + step + ordered.Count) % ordered.Count;

            // Goes through A(ZonePhoto) so the outgoing photo's zoom and pan are saved before the
            // switch.
            A(ordered[newIdx]);
        }
    }
}
