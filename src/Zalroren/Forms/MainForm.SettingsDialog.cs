/*
 * Builds and shows a modal settings window for the main form, with groups for theme, plan-panel
 * background, interface language, callout text appearance, branch email and backup actions. The
 * controls start from the values in AppSettings, and slider moves are copied into the form's
 * pending fields and repaint a small callout preview. The combo boxes, sliders and text boxes are
 * kept in form fields such as cmbTheme and trkFontScale, so other members of the partial class can
 * read them while the dialog is open. This method writes no setting itself: Save hands the dialog
 * to ApplySettingsFromDialog, and Cancel asks before discarding when HasUnsavedChanges reports
 * edits. The dialog is disposed once ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalroren.Forms
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds the whole control tree on every call, so each opening starts from the saved
        /// settings with new control instances, and the form fields it assigns point at the
        /// controls of the latest dialog.
        /// </summary>
        private void ShowSettingsDialog()
        {
            // Fixed-size dialog that cannot be maximized or minimized and has no taskbar entry.
            // Its colours are read from ThemeManager once, at the moment of opening.
            var dialog = new Form
            {
                Text = Services.LocalizationService.T("قاعدة البيانات", "Database Backup"),
                Size = new Size(530, 710),
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,
                BackColor = Services.ThemeManager.Surface,
                ForeColor = Services.ThemeManager.Text,
                Font = new Font("Segoe UI", 9.5f)
            };

            // The try/finally makes sure Dispose runs even if building a control or showing the
            // dialog throws. A form shown with ShowDialog is not disposed automatically when it
            // closes.
            try
            {
                // LocalizeControl runs when the window handle is created. That happens inside
                // ShowDialog at the end, after every control below has been added, so it sees the
                // complete tree.
                dialog.HandleCreated += (_, _) => LocalizeControl(dialog);

                // Scrolling body that holds every group at an absolute position. AutoScroll lets
                // content that extends past the area above the footer still be reached.
                var body = new Panel
                {
                    Dock = DockStyle.Fill,
                    Padding = new Padding(22, 14, 22, 10),
                    AutoScroll = true
                };

                // Title label at the top of the body. It is the only body item with no group
                // around it.
                var cardHeader = new Label
                {
                    Text = Services.LocalizationService.T("إعدادات البرنامج", "Program Settings"),
                    Font = new Font("Segoe UI Semibold", 11f, FontStyle.Bold),
                    ForeColor = Services.ThemeManager.Primary,
                    AutoSize = true,
                    Location = new Point(20, 12)
                };
                body.Controls.Add(cardHeader);

                var themeGroup = new GroupBox
                {
                    Text = Services.LocalizationService.T("المظهر والتصميم", "Theme & Design"),
                    Location = new Point(20, 40),
                    Size = new Size(465, 66),
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold)
                };
                // Items are added in the fixed order Light, Warm, Dark, and the index mapping
                // below depends on that order.
                cmbTheme = new ComboBox
                {
                    DropDownStyle = ComboBoxStyle.DropDownList,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI", 9.5f),
                    Width = 260,
                    Location = new Point(16, 24)
                };
                cmbTheme.Items.Add(Services.LocalizationService.T("مشرق", "Light"));
                cmbTheme.Items.Add(Services.LocalizationService.T("دافئ", "Warm"));
                cmbTheme.Items.Add(Services.LocalizationService.T("داكن", "Dark"));
                // Maps the saved theme name to an index without regard to case. "Dark" or "dark"
                // gives 2 and "warm" gives 1. Any other value, including an unknown name, falls
                // back to 0 (Light).
                var cur = Services.AppSettings.Theme.ToLowerInvariant();
                cmbTheme.SelectedIndex = cur == "dark" ? 2 : cur == "warm" ? 1 : 0;
                themeGroup.Controls.Add(cmbTheme);
                body.Controls.Add(themeGroup);

                var bgGroup = new GroupBox
                {
                    Text = Services.LocalizationService.T("خلفية لوحة المشروع", "Plan Panel Background"),
                    Location = new Point(20, 114),
                    Size = new Size(465, 66),
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold)
                };
                // The background choice is staged in _pendingPlanCanvasBg, starting from the saved
                // value. The preview paint handler reads this field rather than AppSettings.
                _pendingPlanCanvasBg = Services.AppSettings.PlanCanvasBgColor;
                var bgFlow = new FlowLayoutPanel
                {
                    Location = new Point(14, 24),
                    Size = new Size(446, 34),
                    FlowDirection = FlowDirection.LeftToRight,
                    Padding = new Padding(0)
                };

                // A new list is made on every opening, replacing whatever the previous opening
                // left in the field.
                _bgSwatchButtons = new System.Collections.Generic.List<(Button Button, string Color)>();
                // Cleared before the swatches are made. It is assigned only once the preview box
                // exists further down, and the slider handlers reach it through ?. so a null field
                // is skipped.
                _calloutPreview = null;

                // Each swatch label is the colour code followed by an English name when
                // LocalizationService.IsEnglish is true, and by a Vietnamese name otherwise. The
                // second argument is the bare code for that swatch.
                bgFlow.Controls.Add(MakeBgSwatch(CODE_PICO_TERRACOTTA + (Services.LocalizationService.IsEnglish ? " Terracotta" : " Đất nung"), CODE_PICO_TERRACOTTA));
                bgFlow.Controls.Add(MakeBgSwatch(CODE_PICO_CREAM + (Services.LocalizationService.IsEnglish ? " Cream" : " Màu kem"), CODE_PICO_CREAM));
                bgFlow.Controls.Add(MakeBgSwatch(CODE_PICO_GRAPHITE + (Services.LocalizationService.IsEnglish ? " Graphite" : " Than chì"), CODE_PICO_GRAPHITE));
                bgFlow.Controls.Add(MakeBgSwatch(CODE_PICO_LIGHT_GRAY + (Services.LocalizationService.IsEnglish ? " Gray" : " Xám nhạt"), CODE_PICO_LIGHT_GRAY));
                // Runs after all four swatches exist, with the pending value read from settings
                // above.
                UpdateBgSwatchSelection(_pendingPlanCanvasBg);

                bgGroup.Controls.Add(bgFlow);
                body.Controls.Add(bgGroup);

                var langGroup = new GroupBox
                {
                    Text = Services.LocalizationService.T("لغة الواجهة", "Interface Language"),
                    Location = new Point(20, 188),
                    Size = new Size(465, 66),
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold)
                };
                // Lists Vietnamese first and English second. The SelectedIndex rule and its
                // handler below rely on that order.
                cmbLanguage = new ComboBox
                {
                    DropDownStyle = ComboBoxStyle.DropDownList,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI", 9.5f),
                    Width = 260,
                    Location = new Point(16, 24)
                };
                cmbLanguage.Items.Add("Tiếng Việt");
                cmbLanguage.Items.Add("English");
                // Index 1 (English) is chosen only when the saved language equals
                // AppSettings.LanguageEnglish; any other value shows index 0. This runs before the
                // SelectedIndexChanged handler is attached, so the initial selection does not fire
                // it.
                cmbLanguage.SelectedIndex = Services.AppSettings.Language == Services.AppSettings.LanguageEnglish ? 1 : 0;
                langGroup.Controls.Add(cmbLanguage);
                body.Controls.Add(langGroup);

                var calloutGroup = new GroupBox
                {
                    Text = Services.LocalizationService.T("نصوص الـ Callout", "Callout Text"),
                    Location = new Point(20, 262),
                    Size = new Size(465, 142),
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold)
                };

                // These captions choose between English and Vietnamese through IsEnglish directly
                // instead of going through T.
                var lblFont = new Label
                {
                    Text = Services.LocalizationService.IsEnglish ? "Text size:" : "Cỡ chữ:",
                    Location = new Point(14, 26),
                    AutoSize = true,
                    Font = new Font("Segoe UI", 9f),
                    ForeColor = Services.ThemeManager.Text
                };
                // The slider works in hundredths. A saved scale of 1.5 becomes 150, inside the
                // 50..200 range that stands for 0.5× to 2.0×.
                trkFontScale = new Zalroren.Services.ThemedTrackBar
                {
                    Location = new Point(88, 22),
                    Width = 145,
                    Height = 34,
                    Minimum = 50,
                    Maximum = 200,
                    Value = (int)(Services.AppSettings.CalloutFontScale * 100),
                    TickStyle = TickStyle.None,
                    SmallChange = 10,
                    LargeChange = 25,
                    Margin = new Padding(0, 2, 0, 0)
                };
                // Shows the saved scale with one decimal and a × sign, so 1.5 appears as "1.5×".
                // The Scroll handler below and SyncTrack on Leave keep the box and the slider in
                // step.
                txtFontScale = new TextBox
                {
                    Text = $"{Services.AppSettings.CalloutFontScale:F1}×",
                    Location = new Point(238, 23),
                    Width = 42,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    ForeColor = Services.ThemeManager.Primary,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    BorderStyle = BorderStyle.FixedSingle,
                    TextAlign = HorizontalAlignment.Center
                };
                // All three numeric boxes share the same KeyPress filter.
                txtFontScale.KeyPress += _DigitInputFilter;
                // When the box loses focus, SyncTrack gets the slider, the box, the slider's own
                // 50..200 range and the further value 50. The opacity row passes 0..255 with 128,
                // and the task row passes 1..30 with 5.
                txtFontScale.Leave += (_, _) => SyncTrack(trkFontScale!, txtFontScale!, 50, 200, 50);

                var lblOpacity = new Label
                {
                    Text = Services.LocalizationService.IsEnglish ? "Background opacity:" : "Độ đục nền:",
                    Location = new Point(14, 62),
                    AutoSize = true,
                    Font = new Font("Segoe UI", 9f),
                    ForeColor = Services.ThemeManager.Text
                };
                // Opacity is taken straight from settings as a whole number in 0..255, with no
                // scaling, unlike the font slider.
                trkOpacity = new Zalroren.Services.ThemedTrackBar
                {
                    Location = new Point(88, 58),
                    Width = 145,
                    Height = 34,
                    Minimum = 0,
                    Maximum = 255,
                    Value = Services.AppSettings.CalloutOpacity,
                    TickStyle = TickStyle.None,
                    SmallChange = 10,
                    LargeChange = 25,
                    Margin = new Padding(0, 2, 0, 0)
                };
                txtOpacity = new TextBox
                {
                    Text = $"{Services.AppSettings.CalloutOpacity}",
                    Location = new Point(238, 59),
                    Width = 42,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    ForeColor = Services.ThemeManager.Primary,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    BorderStyle = BorderStyle.FixedSingle,
                    TextAlign = HorizontalAlignment.Center
                };
                txtOpacity.KeyPress += _DigitInputFilter;
                txtOpacity.Leave += (_, _) => SyncTrack(trkOpacity!, txtOpacity!, 0, 255, 128);

                var lblMaxTasks = new Label
                {
                    Text = Services.LocalizationService.T("عدد النشاطات في الـ Callout:", "Tasks per Callout:"),
                    Location = new Point(14, 98),
                    AutoSize = true,
                    Font = new Font("Segoe UI", 9f),
                    ForeColor = Services.ThemeManager.Text
                };
                // The saved task count is clamped to 1..30 before it becomes the slider value, so
                // 0 starts the slider at 1 and 45 starts it at 30. The text box below shows the
                // saved number unchanged.
                trkMaxTasks = new Zalroren.Services.ThemedTrackBar
                {
                    Location = new Point(88, 94),
                    Width = 145,
                    Height = 34,
                    Minimum = 1,
                    Maximum = 30,
                    Value = Math.Clamp(Services.AppSettings.CalloutMaxTasks, 1, 30),
                    TickStyle = TickStyle.None,
                    SmallChange = 1,
                    LargeChange = 5,
                    Margin = new Padding(0, 2, 0, 0)
                };
                txtMaxTasks = new TextBox
                {
                    Text = $"{Services.AppSettings.CalloutMaxTasks}",
                    Location = new Point(238, 95),
                    Width = 42,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    ForeColor = Services.ThemeManager.Primary,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    BorderStyle = BorderStyle.FixedSingle,
                    TextAlign = HorizontalAlignment.Center
                };
                txtMaxTasks.KeyPress += _DigitInputFilter;
                txtMaxTasks.Leave += (_, _) => SyncTrack(trkMaxTasks!, txtMaxTasks!, 1, 30, 5);

                // The preview is drawn entirely in its Paint handler, and every slider move
                // invalidates it so it redraws.
                _calloutPreview = new PictureBox
                {
                    Location = new System.Drawing.Point(288, 22),
                    Size = new Size(165, 106),
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    BorderStyle = BorderStyle.FixedSingle,
                    Cursor = Cursors.Default
                };
                _calloutPreview.Paint += (_, pe) =>
                {
                    // The palette is parsed from the pending background string when
                    // TryParsePicoFromString returns one. Otherwise it is derived from the theme's
                    // primary colour.
                    PicoPaletteColors fallback = PicoPaletteColors.FromPrimary(Services.ThemeManager.Primary);
                    PicoPaletteColors pal = TryParsePicoFromString(_pendingPlanCanvasBg) ?? fallback;
                    // The fill uses the pending colour itself only when it is non-null and
                    // TryParsePico accepts it. Otherwise it uses the palette's Surface colour.
                    System.Drawing.Color bg = _pendingPlanCanvasBg != null && TryParsePico(_pendingPlanCanvasBg, out _)
                        ? ColorFromPico(_pendingPlanCanvasBg)
                        : pal.Surface;
                    pe.Graphics.Clear(bg);

                    // Only the background and _pendingFontScale affect the drawing; opacity and
                    // task count are not read here. In this method, _pendingFontScale is written
                    // only by the font slider's Scroll handler.
                    float scale = _pendingFontScale;
                    // Row height and font size scale with the factor but have floors. At 2.0 they
                    // are 30 and 18. At 0.5 the products 7 and 4 are lifted to 14 and 8.
                    int rowH = Math.Max(14, (int)(15 * scale));
                    int fontSize = Math.Max(8, (int)(9 * scale));

                    var header = new RectangleF(12f, 8f, 140f, rowH);
                    // using var disposes each brush and font at the end of every paint call.
                    using var headerBrush = new SolidBrush(pal.Shadow);
                    using var headerFont = new Font("Segoe UI Semibold", fontSize, FontStyle.Bold);
                    pe.Graphics.DrawString("Khu vực A1:", headerFont, headerBrush, header);

                    // The sample item row starts one row height below the header's offset and is
                    // indented to x 26, so it sits under the header text.
                    float y = 12f + rowH;
                    using var itemBrush = new SolidBrush(pal.Primary);
                    using var itemFont = new Font("Segoe UI", fontSize, FontStyle.Regular);
                    pe.Graphics.DrawString("Công việc 1", itemFont, itemBrush, new PointF(26f, y));
                };

                // Fires when the user moves the slider. A value of 120 shows "1.2×" and stages 1.2
                // as the pending scale before the preview redraws.
                trkFontScale.Scroll += (_, _) =>
                {
                    txtFontScale!.Text = $"{trkFontScale.Value / 100f:F1}×";
                    _pendingFontScale = trkFontScale.Value / 100f;
                    _calloutPreview?.Invalidate();
                };
                // Stores the raw 0..255 value as the pending opacity. The preview redraw does not
                // use it.
                trkOpacity.Scroll += (_, _) =>
                {
                    txtOpacity!.Text = $"{trkOpacity.Value}";
                    _pendingOpacity = trkOpacity.Value;
                    _calloutPreview?.Invalidate();
                };
                // Copies the task count into the box and the pending field. The preview does not
                // draw it.
                trkMaxTasks.Scroll += (_, _) =>
                {
                    txtMaxTasks!.Text = $"{trkMaxTasks.Value}";
                    _pendingMaxTasks = trkMaxTasks.Value;
                    _calloutPreview?.Invalidate();
                };

                // The preview is added after the three label, slider and box rows. It sits beside
                // them at x 288, inside the group's 465-pixel width.
                calloutGroup.Controls.AddRange(new Control[]
                {
                    lblFont, trkFontScale, txtFontScale,
                    lblOpacity, trkOpacity, txtOpacity,
                    lblMaxTasks, trkMaxTasks, txtMaxTasks,
                    _calloutPreview
                });
                body.Controls.Add(calloutGroup);

                // The email and backup groups only route button clicks to other members of the
                // form. Nothing from them is staged here.
                var emailGroup = new GroupBox
                {
                    Text = Services.LocalizationService.T("البريد الإلكتروني للفرع", "Branch Email"),
                    Location = new Point(20, 420),
                    Size = new Size(465, 76),
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold)
                };
                var btnSendEmail = new Button
                {
                    Text = Services.LocalizationService.T("إرسال إيميل", "Send Email"),
                    Location = new Point(16, 26),
                    Size = new Size(205, 34),
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    Cursor = Cursors.Hand
                };
                btnSendEmail.FlatAppearance.BorderColor = Services.ThemeManager.Border;
                btnSendEmail.FlatAppearance.BorderSize = 1;
                // SendBranchEmailDirect runs on click while the settings dialog stays open.
                btnSendEmail.Click += (_, _) => SendBranchEmailDirect();
                emailGroup.Controls.Add(btnSendEmail);

                var btnSetEmail = new Button
                {
                    Text = Services.LocalizationService.T("تغيير الإيميل", "Change Email"),
                    Location = new Point(235, 26),
                    Size = new Size(215, 34),
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    Cursor = Cursors.Hand
                };
                btnSetEmail.FlatAppearance.BorderColor = Services.ThemeManager.Border;
                btnSetEmail.FlatAppearance.BorderSize = 1;
                // SetBranchEmail is called on click, also with the dialog still open.
                btnSetEmail.Click += (_, _) => SetBranchEmail();
                emailGroup.Controls.Add(btnSetEmail);
                body.Controls.Add(emailGroup);

                var backupGroup = new GroupBox
                {
                    Text = Services.LocalizationService.T("نسخ وصناديق إلكترونية", "Database Backup"),
                    Location = new Point(20, 498),
                    Size = new Size(465, 76),
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold)
                };
                var btnCreateBackup = new Button
                {
                    Text = Services.LocalizationService.T("إرسال ب直接", "Send Directly"),
                    Location = new Point(16, 26),
                    Size = new Size(205, 34),
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    ForeColor = Services.ThemeManager.Primary,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    Cursor = Cursors.Hand
                };
                btnCreateBackup.FlatAppearance.BorderColor = Services.ThemeManager.Border;
                btnCreateBackup.FlatAppearance.BorderSize = 1;
                // The backup button calls CreateBackup directly from within the dialog.
                btnCreateBackup.Click += (_, _) => CreateBackup();
                backupGroup.Controls.Add(btnCreateBackup);

                // The text colour here is fixed rather than taken from ThemeManager, so it stays
                // the same under every theme. The click calls OpenRestoreTab.
                var btnOpenBackupTab = new Button
                {
                    Text = Services.LocalizationService.T("إرسال بإذن", "Send with Approval"),
                    Location = new Point(235, 26),
                    Size = new Size(215, 34),
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    ForeColor = Color.FromArgb(192, 57, 43),
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    Cursor = Cursors.Hand
                };
                btnOpenBackupTab.FlatAppearance.BorderColor = Services.ThemeManager.Border;
                btnOpenBackupTab.FlatAppearance.BorderSize = 1;
                btnOpenBackupTab.Click += (_, _) => OpenRestoreTab();
                backupGroup.Controls.Add(btnOpenBackupTab);
                body.Controls.Add(backupGroup);

                // Bottom strip for the Save and Cancel buttons. Its right padding keeps the
                // buttons away from the dialog edge.
                var footer = new Panel
                {
                    Dock = DockStyle.Bottom,
                    Height = 50,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    Padding = new Padding(0, 8, 20, 8)
                };

                // Primary-coloured Save button with no border. Its click handler is attached
                // further down.
                var btnOk = new Button
                {
                    Text = Services.LocalizationService.T("حفظ", "Save"),
                    Dock = DockStyle.Right,
                    Width = 140,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.Primary,
                    ForeColor = Color.White,
                    Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold),
                    Cursor = Cursors.Hand
                };
                btnOk.FlatAppearance.BorderSize = 0;

                // Narrower Cancel button in theme colours. Its click handler below guards against
                // discarding unsaved changes.
                var btnCancel = new Button
                {
                    Text = Services.LocalizationService.T("إلغاء", "Cancel"),
                    Dock = DockStyle.Right,
                    Width = 85,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Services.ThemeManager.SurfaceAlt,
                    ForeColor = Services.ThemeManager.Text,
                    Font = new Font("Segoe UI", 9f),
                    Margin = new Padding(0, 0, 8, 0),
                    Cursor = Cursors.Hand
                };
                btnCancel.FlatAppearance.BorderColor = Services.ThemeManager.Border;
                // Runs on a click and also on Esc, because this button is the dialog's
                // CancelButton.
                btnCancel.Click += (_, _) =>
                {
                    // HasUnsavedChanges decides whether to ask at all. With no changes, the dialog
                    // closes at once.
                    if (HasUnsavedChanges())
                    {
                        var result = Zalroren.Controls.ThemedMessageBox.Show(
                            Services.LocalizationService.T("توجد تغييرات غير محفوظة. هل تريد إغلاق النافذة وفقدانها؟", "There are unsaved changes. Close and discard them?"),
                            Services.LocalizationService.T("تغييرات غير محفوظة", "Unsaved Changes"),
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning);

                        // Any answer other than Yes keeps the dialog open. DialogResult None keeps
                        // the modal loop running, and return skips the Close call.
                        if (result != DialogResult.Yes)
                        {
                            dialog.DialogResult = DialogResult.None!;
                            return;
                        }
                    }

                    // Setting Cancel on a modal form already ends ShowDialog, and Close follows
                    // with the same outcome.
                    dialog.DialogResult = DialogResult.Cancel;
                    dialog.Close();
                };

                // Rewrites every caption from LocalizationService. It changes no setting itself,
                // so the text only switches language if the service already reports the new choice
                // when this runs.
                cmbLanguage.SelectedIndexChanged += (_, _) =>
                {
                    themeGroup.Text = Services.LocalizationService.T("المظهر والتصميم", "Theme & Design");
                    langGroup.Text = Services.LocalizationService.T("لغة الواجهة", "Interface Language");
                    bgGroup.Text = Services.LocalizationService.T("خلفية لوحة المشروع", "Plan Panel Background");
                    // _UpdateBgSwatchLabels handles the swatch buttons, which are not held in
                    // locals here.
                    _UpdateBgSwatchLabels();
                    lblFont.Text = Services.LocalizationService.IsEnglish ? "Text size:" : "Cỡ chữ:";
                    lblOpacity.Text = Services.LocalizationService.IsEnglish ? "Background opacity:" : "Độ đục nền:";
                    lblMaxTasks.Text = Services.LocalizationService.T("عدد النشاطات في الـ Callout:", "Tasks per Callout:");
                    calloutGroup.Text = Services.LocalizationService.T("نصوص الـ Callout", "Callout Text");
                    emailGroup.Text = Services.LocalizationService.T("البريد الإلكتروني للفرع", "Branch Email");
                    btnSendEmail.Text = Services.LocalizationService.T("إرسال إيميل", "Send Email");
                    btnSetEmail.Text = Services.LocalizationService.T("تغيير الإيميل", "Change Email");
                    backupGroup.Text = Services.LocalizationService.T("نسخ وصناديق إلكترونية", "Database Backup");
                    btnCreateBackup.Text = Services.LocalizationService.T("إرسال بdirectly", "Send Directly");
                    btnOpenBackupTab.Text = Services.LocalizationService.T("إرسال بإذن", "Send with Approval");
                    btnOk.Text = Services.LocalizationService.T("حفظ", "Save");
                    btnCancel.Text = Services.LocalizationService.T("إلغاء", "Cancel");
                    dialog.Text = Services.LocalizationService.T("قاعدة البيانات", "Database Backup");
                };

                // Save passes this dialog instance to ApplySettingsFromDialog. Enter triggers the
                // same handler through AcceptButton.
                btnOk.Click += (_, _) => ApplySettingsFromDialog(dialog);

                // The order of these two calls matters for docking. Body (Fill) goes in before
                // footer (Bottom), so the footer takes the bottom strip and body fills the space
                // above it.
                dialog.Controls.Add(body);
                dialog.Controls.Add(footer);

                // The three Right-docked items keep their Add order, and the empty 8-pixel panel
                // spaces Save and Cancel apart.
                footer.Controls.Add(btnOk);
                footer.Controls.Add(new Panel { Dock = DockStyle.Right, Width = 8 });
                footer.Controls.Add(btnCancel);

                // Wires Enter to Save and Esc to Cancel, so keyboard use follows the same paths as
                // the clicks.
                dialog.AcceptButton = btnOk;
                dialog.CancelButton = btnCancel;

                // Blocks until the dialog closes. The main form is its owner, which CenterParent
                // uses to place it.
                dialog.ShowDialog(this);
            }
            finally
            {
                // Releases the dialog and all the controls built above, whichever way the dialog
                // was closed.
                dialog.Dispose();
            }
        }
    }
}
