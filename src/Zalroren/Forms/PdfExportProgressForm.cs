/*
 * Shows the progress of a PDF export in a small dialog with a bold status line, a detail line, a
 * percent-and-page caption, a 0–100 bar and a cancel button. The exporting code calls
 * UpdateProgress (or its alias SetProgress), SetStatus and finally SetCompleted. When called from
 * another thread, each of these re-queues itself onto the UI thread and returns at once. Each then
 * pumps pending window messages so the dialog repaints and stays clickable. Cancelling only sets
 * IsCancelled, through the button or by closing before completion, so the exporting code must poll
 * it to stop.
 */
using Zalroren.Services;

namespace Zalroren.Forms
{
    /// <summary>
    /// فرم نمایش پیشرفت تهیه فایل PDF.
    /// شامل ProgressBar با مقدار نسبی و لیبل‌های نمایش می‌باشد.
    /// </summary>
    public class PdfExportProgressForm : Form
    {
        private readonly ProgressBar _progressBar;
        private readonly Label _lblStatus;
        private readonly Label _lblDetail;
        private readonly Label _lblPercent;
        private readonly Button _btnCancel;

        /// <summary>
        /// Becomes true from the cancel button or from closing the form before the bar reaches 100,
        /// and is never set back to false.
        /// </summary>
        public bool IsCancelled { get; private set; }

        /// <summary>
        /// سازنده فرم پیشرفت PDF با پشتیبانی از تم تاریک و روشن.
        /// </summary>
        public PdfExportProgressForm()
        {
            Text = LocalizationService.IsEnglish ? "Report Progress" : "Tiến trình xuất báo cáo";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // Manual placement lets OnLoad centre the dialog on its Owner.
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(520, 200);
            DoubleBuffered = true;
            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;

            // The dark or light title bar is applied once the window handle exists and again when
            // the form is first shown.
            HandleCreated += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
            Shown += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);

            // The panel's Padding does not move the children below, because they use absolute
            // Locations rather than docking.
            var content = new Panel { Dock = DockStyle.Fill, Padding = new Padding(24, 20, 24, 18) };

            _lblStatus = new Label
            {
                Text = LocalizationService.IsEnglish ? "Generating file..." : "Đang tạo tệp...",
                Font = new Font(AppFonts.Primary, 11.5f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary,
                Location = new Point(24, 18),
                Size = new Size(472, 26),
                TextAlign = ContentAlignment.MiddleLeft
            };

            _lblDetail = new Label
            {
                Text = LocalizationService.IsEnglish ? "Starting..." : "Đang bắt đầu...",
                Font = new Font(AppFonts.Primary, 9f),
                ForeColor = ThemeManager.Text,
                Location = new Point(24, 48),
                Size = new Size(472, 38),
                AutoEllipsis = true
            };

            _lblPercent = new Label
            {
                Text = "0%",
                Font = new Font(AppFonts.Primary, 9f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary,
                Location = new Point(24, 90),
                Size = new Size(472, 20),
                TextAlign = ContentAlignment.MiddleRight
            };

            // The range is 0–100, so the computed percentage is written to Value directly.
            _progressBar = new ProgressBar
            {
                Location = new Point(24, 114),
                Size = new Size(472, 22),
                Style = ProgressBarStyle.Continuous,
                Minimum = 0,
                Maximum = 100,
                Value = 0
            };

            _btnCancel = new Button
            {
                Text = LocalizationService.IsEnglish ? "Cancel" : "Hủy",
                Font = new Font(AppFonts.Primary, 9f),
                Size = new Size(100, 30),
                Location = new Point(396, 150),
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                FlatAppearance = { BorderColor = ThemeManager.Border }
            };
            // Clicking does not close the form or stop any work; it only records the request and
            // disables the button so it cannot be pressed twice.
            _btnCancel.Click += (_, _) =>
            {
                IsCancelled = true;
                _btnCancel.Enabled = false;
                _btnCancel.Text = LocalizationService.IsEnglish ? "Cancelling..." : "Đang hủy...";
                _lblDetail.Text = LocalizationService.IsEnglish ? "Cancellation has been requested..." : "Đã yêu cầu hủy...";
            };

            content.Controls.Add(_lblStatus);
            content.Controls.Add(_lblDetail);
            content.Controls.Add(_lblPercent);
            content.Controls.Add(_progressBar);
            content.Controls.Add(_btnCancel);
            Controls.Add(content);
        }

        /// <summary>
        /// بروزرسانی وضعیت پیشرفت حین تهیه PDF.
        /// </summary>
        public void UpdateProgress(int currentPage, int totalPages, string statusText)
        {
            // From a worker thread, the call is queued with BeginInvoke and the method returns
            // before the update is applied. Exceptions from queuing, for example when the handle
            // no longer exists, are swallowed.
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action(() => UpdateProgress(currentPage, totalPages, statusText)));
                }
                catch { }
                return;
            }

            // The total is raised to the current page so the ratio never exceeds 1. For example,
            // page 7 of a reported 5 is shown as 7 of 7. The clamp caps the value at 99, so 5 of 5
            // also shows 99%, and only SetCompleted shows 100. With both values at 0 the result is
            // 0% and a caption without a total.
            var effectiveTotal = Math.Max(totalPages, currentPage);
            var pct = effectiveTotal > 0 ? Math.Clamp((int)((currentPage * 100.0) / effectiveTotal), 0, 99) : 0;
            _progressBar.Value = pct;
            var pageText = effectiveTotal > 0
                ? (LocalizationService.IsEnglish ? $"Page {currentPage} of {effectiveTotal}" : $"Trang số {currentPage}/{effectiveTotal}")
                : (LocalizationService.IsEnglish ? $"Page {currentPage}" : $"Trang số {currentPage}");
            _lblPercent.Text = $"{pct}% - {pageText}";
            _lblDetail.Text = statusText;
            // DoEvents processes queued messages, including a cancel click, inside this call, so
            // the dialog updates even when the export runs on the UI thread.
            Application.DoEvents();
        }

        public void SetProgress(int currentPage, int totalPages, string statusText) => UpdateProgress(currentPage, totalPages, statusText);

        /// <summary>
        /// تنظیم متن وضعیت فرم.
        /// </summary>
        public void SetStatus(string statusText)
        {
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action(() => SetStatus(statusText)));
                }
                catch { }
                return;
            }

            _lblDetail.Text = statusText;
            Application.DoEvents();
        }

        /// <summary>
        /// نمایش نوار پیشرفت به صورت ۱۰۰٪ به عنوان تکمیل عملیات.
        /// </summary>
        public void SetCompleted()
        {
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action(() => SetCompleted()));
                }
                catch { }
                return;
            }

            // This is the only place the bar reaches 100, and OnFormClosing relies on that to tell
            // a finished export from an interrupted one.
            _progressBar.Value = 100;
            _lblPercent.Text = LocalizationService.IsEnglish ? "100% - done" : "100% - hoàn tất";
            _lblDetail.Text = LocalizationService.IsEnglish ? "Export completed successfully." : "Đã xuất tệp PDF thành công.";
            _btnCancel.Enabled = false;
            Application.DoEvents();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without an owner, the form keeps the position it was given.
            if (Owner is null) return;
            // Centres the form on the owner. Math.Max stops the form from starting left of or
            // above the owner's corner when it is larger than the owner; for an owner 400 pixels
            // wide, a negative offset becomes 0.
            Location = new Point(
                Owner.Location.X + Math.Max(0, (Owner.Width - Width) / 2),
                Owner.Location.Y + Math.Max(0, (Owner.Height - Height) / 2));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing mid-export counts as cancelling. The close itself is not blocked, because
            // e.Cancel is left unchanged.
            if (!IsCancelled && _progressBar.Value < 100)
            {
                IsCancelled = true;
                _btnCancel.Enabled = false;
                _btnCancel.Text = LocalizationService.IsEnglish ? "Cancelling..." : "Đang hủy...";
            }
            base.OnFormClosing(e);
        }
    }
}
