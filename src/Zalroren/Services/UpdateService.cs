/*
 * Checks a configured HTTP endpoint for a newer release and shows the outcome in two modal
 * WinForms dialogs. ShowUpdateDialog starts CheckForUpdatesAsync, opens a waiting form, and once
 * that form is shown awaits the check, closes it and hands the UpdateCheckResult to
 * ShowUpdateResult. CheckForUpdatesAsync folds every failure into the result with Success false
 * instead of throwing. ProductWebsite is the fallback target whenever no usable download address
 * is available.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using System.Windows.Forms;
using V = aua.ben;

namespace Zalroren.Services
{
    /// <summary>
    /// Kiểm tra phiên bản mới từ server
    /// </summary>
    public static class UpdateService
    {
        /// <summary>
        /// Phiên bản hiện tại của app - cập nhật tại đây khi release
        /// </summary>
        public const string CurrentVersion = "1.01 Beta";

        /// <summary>
        /// Ngày build - cập nhật tại đây khi release
        /// </summary>
        public const string BuildDate = "2026-10-01";

        /// <summary>
        /// Used as DownloadUrl when no server is configured or the server's downloadUrl is null or
        /// not absolute http/https, and by the download button when DownloadUrl is empty.
        /// </summary>
        public const string ProductWebsite = "https://product.example/";

        /// <summary>
        /// Kiểm tra có phiên bản mới không
        /// </summary>
        public static async System.Threading.Tasks.Task<UpdateCheckResult> CheckForUpdatesAsync()
        {
            // The defaults describe a successful check with no update, so any path that ends
            // without reading a version reports the current version as the latest.
            var result = new UpdateCheckResult
            {
                CurrentVersion = CurrentVersion,
                LatestVersion = CurrentVersion,
                Success = true,
                HasUpdate = false
            };

            try
            {
                // An empty or whitespace setting means no server is configured; the method returns
                // before any network call, still carrying ProductWebsite so the result dialog
                // offers a website button.
                var updateUrl = AppSettings.Get(V.asL(), "");
                
                if (string.IsNullOrWhiteSpace(updateUrl))
                {
                    // Chưa cấu hình server, bỏ qua kiểm tra
                    result.Success = true;
                    result.HasUpdate = false;
                    result.LatestVersion = CurrentVersion;
                    result.ReleaseNotes = "Server cập nhật chưa được cấu hình. Quản trị viên có thể thiết lập trong Cài đặt.";
                    result.DownloadUrl = ProductWebsite;
                    return result;
                }

                // One client per check, disposed when the method ends; a timeout after 8 seconds
                // throws into the catch block, so a slow server reports failure instead of leaving
                // the wait dialog open indefinitely.
                using var http = new HttpClient();
                http.Timeout = TimeSpan.FromSeconds(8);
                // This user-agent literal is separate from CurrentVersion and does not change when
                // that constant does.
                http.DefaultRequestHeaders.UserAgent.ParseAdd("Zalroren/1.01 Beta");

                var json = await http.GetStringAsync(updateUrl);
                using var doc = JsonDocument.Parse(json);
                var root = doc.RootElement;

                // Release notes and the download URL are read only when a version property exists;
                // without it the defaults above are returned unchanged.
                if (root.TryGetProperty("version", out var versionEl))
                {
                    // GetString throws when version is neither a JSON string nor null, which lands
                    // in the catch block; a JSON null keeps the current version.
                    var latestVersion = versionEl.GetString() ?? CurrentVersion;
                    result.LatestVersion = latestVersion;

                    // So sánh version
                    if (Version.TryParse(latestVersion.Split(' ')[0], out var latest) && 
                        Version.TryParse(CurrentVersion.Split(' ')[0], out var current))
                    {
                        // Only the text before the first space is compared, so a suffix such as
                        // Beta is ignored: 1.2 Beta against 1.01 Beta compares 1.2 with 1.1 and
                        // sets HasUpdate, while 1.01 and 1.1 parse as equal. If either side fails
                        // to parse, HasUpdate stays false.
                        result.HasUpdate = latest > current;
                    }

                    // Lấy thông tin release notes
                    if (root.TryGetProperty("releaseNotes", out var notesEl))
                    {
                        result.ReleaseNotes = notesEl.GetString() ?? "";
                    }

                    // Lấy download URL
                    if (root.TryGetProperty("downloadUrl", out var urlEl))
                    {
                        var downloadUrl = urlEl.GetString();
                        // A server value reaches the result only if it is an absolute http or
                        // https address; anything else, such as a file path, becomes
                        // ProductWebsite.
                        result.DownloadUrl = downloadUrl != null && IsWebUrl(downloadUrl)
                            ? downloadUrl
                            : ProductWebsite;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a non-success status, malformed JSON or an error reading
                // settings, becomes Success false with the exception message, and the notes get a
                // fixed failure text.
                result.Success = false;
                result.ErrorMessage = ex.Message;
                result.ReleaseNotes = "Không thể kiểm tra cập nhật.";
            }

            return result;
        }

        private static bool IsWebUrl(string url)
        {
            // Relative paths fail TryCreate with UriKind.Absolute, and other schemes fail the
            // scheme test.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Hiển thị dialog kiểm tra cập nhật
        /// </summary>
        public static void ShowUpdateDialog(IWin32Window parent)
        {
            using var waitForm = new Form
            {
                Text = "Kiểm tra cập nhật",
                Size = new System.Drawing.Size(380, 140),
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text,
                Font = new System.Drawing.Font(V.PV(), 9.5f)
            };
            // The title bar theme needs a native window handle, so it is applied when the handle
            // is created rather than at construction.
            waitForm.HandleCreated += (_, _) =>
                ThemeManager.ApplyTitleBarTheme(waitForm.Handle, ThemeManager.IsDark);

            var waitLabel = new Label
            {
                Text = "Đang kiểm tra cập nhật...",
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font = new System.Drawing.Font(V.PV(), 10f)
            };
            waitForm.Controls.Add(waitLabel);

            // The check starts before the dialog opens; its code up to the first await runs
            // synchronously here on the UI thread.
            var task = CheckForUpdatesAsync();

            // Closing from Shown means the form is already visible in its modal loop when Close
            // ends it; since CheckForUpdatesAsync catches its own exceptions, this await yields a
            // result rather than throwing.
            waitForm.Shown += async (_, _) =>
            {
                var result = await task;
                waitForm.Close();
                ShowUpdateResult(parent, result);
            };

            waitForm.ShowDialog(parent);
        }

        private static void ShowUpdateResult(IWin32Window parent, UpdateCheckResult result)
        {
            using var resultForm = new Form
            {
                Text = "Kết quả cập nhật",
                Size = new System.Drawing.Size(520, 420),
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text,
                Font = new System.Drawing.Font(V.PV(), 9.5f)
            };
            resultForm.HandleCreated += (_, _) =>
                ThemeManager.ApplyTitleBarTheme(resultForm.Handle, ThemeManager.IsDark);

            var panel = new Panel { Dock = DockStyle.Fill, Padding = new System.Windows.Forms.Padding(20) };

            // Header text and colour depend only on HasUpdate, not Success, so a failed check
            // shows the up-to-date header with the failure text as notes.
            var headerLabel = new Label
            {
                Text = result.HasUpdate
                    ? "?? PHIÊN BẢN MỚI KHẢ DỤNG!"
                    : "? ĐÃ LÀ PHIÊN BẢN MỚI NHẤT",
                Font = new System.Drawing.Font(V.PV(), 12f, System.Drawing.FontStyle.Bold),
                ForeColor = result.HasUpdate ? System.Drawing.Color.FromArgb(41, 128, 185) : System.Drawing.Color.FromArgb(46, 204, 113),
                Dock = DockStyle.Top,
                Height = 32
            };
            panel.Controls.Add(headerLabel);

            var versionLabel = new Label
            {
                Text = $"Phiên bản hiện tại: {result.CurrentVersion}\r\n{V.rd()}\r\nPhiên bản mới nhất: {result.LatestVersion}",
                Font = new System.Drawing.Font(V.PV(), 9.5f),
                Dock = DockStyle.Top,
                Height = 46
            };
            panel.Controls.Add(versionLabel);

            var notesTitle = new Label
            {
                Text = "Nội dung cập nhật:",
                Font = new System.Drawing.Font(V.PV(), 9f, System.Drawing.FontStyle.Bold),
                Dock = DockStyle.Top,
                Height = 26
            };
            panel.Controls.Add(notesTitle);

            var notesBox = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Text = string.IsNullOrEmpty(result.ReleaseNotes) ? "Không có thông tin" : result.ReleaseNotes,
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                BorderStyle = BorderStyle.FixedSingle,
                Font = new System.Drawing.Font(V.PV(), 9.5f)
            };
            panel.Controls.Add(notesBox);

            var buttonsPanel = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 48,
                Padding = new System.Windows.Forms.Padding(0, 10, 0, 0)
            };

            var closeBtn = new Button
            {
                Text = V.nN(),
                Dock = DockStyle.Right,
                Width = 90,
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text
            };
            closeBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            closeBtn.DialogResult = DialogResult.OK;
            buttonsPanel.Controls.Add(closeBtn);

            // The button also appears with no update whenever DownloadUrl is set, for instance
            // after the no-server early return, and then reads as a website link.
            if (result.HasUpdate || !string.IsNullOrEmpty(result.DownloadUrl))
            {
                var downloadBtn = new Button
                {
                    Text = result.HasUpdate ? "?? Tải cập nhật" : "?? Vào trang web",
                    Dock = DockStyle.Left,
                    Width = 180,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = System.Drawing.Color.FromArgb(41, 128, 185),
                    ForeColor = System.Drawing.Color.White,
                    Font = new System.Drawing.Font(V.PV(), 9f, System.Drawing.FontStyle.Bold)
                };
                downloadBtn.FlatAppearance.BorderSize = 0;
                downloadBtn.Click += (_, _) =>
                {
                    try
                    {
                        // An empty DownloadUrl falls back to ProductWebsite; UseShellExecute lets
                        // the shell open the URL with its default handler, and a failed launch is
                        // swallowed, leaving the dialog open without a message.
                        var url = string.IsNullOrEmpty(result.DownloadUrl)
                            ? ProductWebsite
                            : result.DownloadUrl;
                        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                    }
                    catch { }
                };
                buttonsPanel.Controls.Add(downloadBtn);
            }

            panel.Controls.Add(buttonsPanel);
            // WinForms docks controls from the back of the z-order forward, so bringing the button
            // strip and then the notes box to the front lets the Fill box take only the space left
            // by the Top labels and the Bottom strip.
            buttonsPanel.BringToFront();
            notesBox.BringToFront();

            resultForm.Controls.Add(panel);
            resultForm.ShowDialog(parent);
        }
    }
}
