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
        private void B()
        {
            egv = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.Surface,
                Padding = new Padding(0)
            };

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

            ehg = new Button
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
            ehg.FlatAppearance.BorderColor = ThemeManager.Border;
            ehg.FlatAppearance.BorderSize = 1;
            ehj.SetToolTip(ehg, LocalizationService.IsEnglish ? AppIcon.ArrowLeft : AppIcon.PreviousPin);
            ehg.Click += d;

            ehf = new Button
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
            ehf.FlatAppearance.BorderColor = ThemeManager.Border;
            ehf.FlatAppearance.BorderSize = 1;
            ehf.Click += E;

            switchArrows.Controls.AddRange(new Control[] { ehg, ehf });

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

            ehr = new Panel
            {
                Dock = DockStyle.Right,
                Width = 174,
                Height = 32,
                BackColor = Color.Transparent,
                Visible = false
            };

            ehs = new Button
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
            ehs.FlatAppearance.BorderColor = ThemeManager.Border;
            ehs.Click += e;

            eht = new Button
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
            eht.FlatAppearance.BorderColor = ThemeManager.Border;
            eht.Click += F;

            ehu = new Button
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
            ehu.FlatAppearance.BorderColor = ThemeManager.Border;
            ehu.Click += f;

            ehr.Controls.AddRange(new Control[] { ehs, eht, ehu });

            name.Controls.Add(ehb);
            name.Controls.Add(switchArrows);
            name.Controls.Add(ehr);
            ehb.BringToFront();

            // Info bar
            Panel bar = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 34,
                BackColor = ThemeManager.SurfaceAlt,
                Padding = new Padding(4, 3, 4, 3)
            };

            ehe = new Button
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
            ehe.FlatAppearance.BorderColor = ThemeManager.Border;
            ehe.FlatAppearance.BorderSize = 1;
            ehe.MouseEnter += G;
            ehe.MouseLeave += g;
            ehe.Click += H;

            Panel detailBar = new Panel
            {
                Dock = DockStyle.Right,
                Width = 125,
                Height = 28
            };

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

            egj = new Button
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
            egj.FlatAppearance.BorderColor = ThemeManager.Border;
            egj.FlatAppearance.BorderSize = 1;
            egj.Click += i;

            Panel leftSpacer = new Panel
            {
                Dock = DockStyle.Left,
                Width = 4
            };

            ehi = new CheckBox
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
            ehi.FlatAppearance.BorderColor = ThemeManager.Border;
            ehj.SetToolTip(ehi, LocalizationService.IsEnglish ? AppIcon.ShowTasksToggle : AppIcon.ShowAssignedTasksTooltip);

            bar.Controls.Add(ehi);
            bar.Controls.Add(leftSpacer);
            bar.Controls.Add(egj);
            bar.Controls.Add(detailBar);
            Panel rightSpacer = new Panel
            {
                Dock = DockStyle.Right,
                Width = 4
            };
            bar.Controls.Add(rightSpacer);
            bar.Controls.Add(ehe);

            egu = new ZoneCanvasBox
            {
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.CanvasBg,
                TabStop = true,
                AllowDrop = true
            };
            egu.Resize += J;
            egu.MouseEnter += j;
            egu.Paint += A;
            egu.MouseDown += a;
            egu.MouseMove += B;
            egu.MouseUp += b;
            egu.MouseDoubleClick += C;
            egu.MouseWheel += A;
            egu.KeyDown += A;

            // Drag & Drop on the image area
            egu.DragEnter += A;
            egu.DragOver += a;
            egu.DragLeave += A;
            egu.DragDrop += B;

            // Also accept drops on the content panel (header area too)
            egw.AllowDrop = true;
            egw.Resize += K;
            egw.DragEnter += A;
            egw.DragOver += a;
            egw.DragLeave += A;
            egw.DragDrop += B;

            egw.Controls.Add(egu);
            egw.Controls.Add(name);
            egw.Controls.Add(bar);
            egv.Controls.Add(egw);
            egv.Controls.Add(egx);
        }

        private void b()
        {
            egx = new Panel
            {
                Dock = DockStyle.Right,
                Width = 16,
                BackColor = ThemeManager.SurfaceAlt,
                Cursor = Cursors.Hand
            };
            egx.Paint += B;

            egy = new Label
            {
                Text = AppIcon.ExpandHorizontal,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill,
                Font = new Font(AppIcon.FontFamilyName, 8.5f, FontStyle.Bold),
                ForeColor = ThemeManager.TextMuted,
                Cursor = Cursors.Hand
            };
            egy.Click += k;

            egx.Click += L;
            egy.MouseEnter += l;
            egy.MouseLeave += M;

            egx.Controls.Add(egy);

        }

        /// <summary>
        /// Toggle the content area to a very thin strip when collapsed.
        /// </summary>
        public void ToggleZonePane()
        {
            if (!egz)
            {
                // Collapse content
                eha = Math.Max(150, efo.SplitterDistance);
                egz = true;
                egw.Visible = false;
                efo.SplitterDistance = 18;
                if (egy != null) egy.Text = AppIcon.Collapse;
            }
            else
            {
                // Expand
                egz = false;
                egw.Visible = true;
                efo.SplitterDistance = Math.Max(200, eha);
                if (egy != null) egy.Text = AppIcon.ExpandHorizontal;
            }
        }

        public void FitImage(bool persist = true)
        {
            ehz = 1f;
            eia = PointF.Empty;
            if (ehq != null)
            {
                ehq.Zoom = 1f;
                ehq.PanX = 0f;
                ehq.PanY = 0f;
            }
            if (efe != null)
            {
                efe.ZoneZoom = 1f;
                efe.ZonePanX = 0f;
                efe.ZonePanY = 0f;
            }
            if (persist)
                efg?.MarkDirty();
            egu?.Invalidate();
        }

        public void ResetView() => FitImage();

        private void A(float y)
        {
            if (efi == null || egu.Width <= 0 || egu.Height <= 0)
                return;

            Point zoomPoint = new Point(egu.Width / 2, egu.Height / 2);
            MouseEventArgs argMouse = new MouseEventArgs(MouseButtons.None, 0, zoomPoint.X, zoomPoint.Y, y > 1f ? 120 : -120);
            this.A(egu, argMouse);
        }

        private void C()
        {
            if (ehb == null) return;
            if (ehh || efi == null)
            {
                ehb.Text = LocalizationService.IsEnglish ? AppIcon.NoImageHeader : AppIcon.WithoutAttachmentHeader;
                return;
            }
            Guid selected = ehq?.Id ?? Guid.Empty;
            bool isAvatar = efe.Photos.Count > 0 && efe.Photos[0].Id == selected;
            int assigned = efe.Tasks.Count(t => t.GetPhotoMarkup(selected, isAvatar).PinX >= 0);
            string pName = ehq?.Name ?? AppIcon.Avatar;
            string baseText = LocalizationService.IsEnglish ? AppIcon.NoImage : AppIcon.WithoutAttachment;
            if (!string.IsNullOrEmpty(pName)) baseText += AppIcon.OpenParen + pName + AppIcon.CloseParen;
            string taskText = LocalizationService.IsEnglish
                ? $"{AppIcon.TaskCountPrefix}{assigned}{AppIcon.Slash}{efe.Tasks.Count}{AppIcon.TasksSuffix}"
                : $"{AppIcon.TaskCountPrefix}{assigned}{AppIcon.Slash}{efe.Tasks.Count}{AppIcon.SubtasksSuffix}";
            ehb.Text = baseText + AppIcon.Separator + taskText;
        }

        private void c()
        {
            ehh = !ehh;

            if (ehh)
            {
                A(false);
            }

            D();
            C();
            egu.Invalidate();
        }

        private void D()
        {
            if (ehf == null) return;
            ehf.Text = AppIcon.Next;
            if (ehh)
            {
                ehf.ForeColor = Color.FromArgb(46, 204, 113);
                ehf.BackColor = ThemeManager.IsDark ? Color.FromArgb(40, 70, 50) : Color.FromArgb(215, 245, 225);
                ehf.FlatAppearance.BorderColor = Color.FromArgb(46, 204, 113);
            }
            else
            {
                ehf.ForeColor = ThemeManager.Text;
                ehf.BackColor = ThemeManager.SurfaceAlt;
                ehf.FlatAppearance.BorderColor = ThemeManager.Border;
            }

            ehj.SetToolTip(ehf, ehh
                ? (LocalizationService.IsEnglish ? AppIcon.OriginalImageSize : AppIcon.RestoreOriginalImageSize)
                : (LocalizationService.IsEnglish ? AppIcon.CompleteImage : AppIcon.FitWholeImage));
        }


        private void A(Control y)
        {
            efe.EnsurePhotosInitialized();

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
            toggleItem.Enabled = efe.Photos != null && efe.Photos.Count >= 2;
            z.Items.Add(toggleItem);

            ThemeManager.ApplyMenuItems(z.Items);

            z.Show(y, new Point(0, y.Height));
        }


        private void d()
        {
            efe.EnsurePhotosInitialized();

            // Save current zoom of active photo before opening manager
            if (ehq != null)
            {
                ehq.Zoom = ehz;
                ehq.PanX = eia.X;
                ehq.PanY = eia.Y;
            }

            using var mgr = new PhotosManageForm(efe, efg, ehq?.Id);
            mgr.ShowDialog(this);

            if (mgr.HasChanges || mgr.SelectedPhotoId != ehq?.Id)
            {
                if (mgr.SelectedPhotoId.HasValue)
                    ehq = efe.Photos.FirstOrDefault(p => p.Id == mgr.SelectedPhotoId.Value);

                if (ehq == null)
                    ehq = efe.GetAvatarPhoto();

                efg.MarkDirty();
                efg.RecordSnapshot();
                G();
            }

        }


        private void A(ZonePhoto? y)
        {
            if (ehq == y) return;

            // Save current zoom state of active photo
            if (ehq != null)
            {
                ehq.Zoom = ehz;
                ehq.PanX = eia.X;
                ehq.PanY = eia.Y;
            }

            ehq = y;
            G();
        }



        private void A(int y)
        {
            efe.EnsurePhotosInitialized();
            if (efe.Photos.Count <= 1) return;

            // Use ordered list for cycle
            var ordered = efe.Photos.OrderBy(p => p.SortOrder).ToList();
            int currentIdx = ehq != null ? ordered.IndexOf(ehq) : 0;
            if (currentIdx < 0) currentIdx = 0;

            int step = y;
            int newIdx = (currentIdx + step + ordered.Count) % ordered.Count;

            A(ordered[newIdx]);
        }
    }
}
