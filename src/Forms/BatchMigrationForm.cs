/*
 * Lets the user pick a folder, lists the planner files under it with their encryption state, and
 * converts the unencrypted ones in place. Scanning fills _files off the UI thread, then builds one
 * row per file whose Tag holds the full path. Migration walks those rows rather than _files, one
 * file at a time in list order, updating rows and progress on the UI thread after each await.
 */
using Zalroren.Services;

namespace Zalroren.Forms
{
    public class BatchMigrationForm : Form
    {
        private TextBox txtFolder = null!;
        private Button btnBrowse = null!, btnScan = null!;
        private ListView lvFiles = null!;
        private CheckBox chkBackup = null!;
        private Button btnMigrate = null!;
        private ProgressBar prog = null!;
        private Label lblStatus = null!;
        /// <summary>
        /// Paths from the last scan. Cleared at the start of each scan and used only to build rows
        /// and the found count.
        /// </summary>
        private readonly List<string> _files = new();

        public BatchMigrationForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it colours controls created there. The theme
            // is read once, so a later theme change does not recolour an open form.
            ApplyTheme();
        }

        /// <summary>
        /// The list is added before the panels, so WinForms docks both panels first and the Fill
        /// list takes the space left between them.
        /// </summary>
        private void InitializeComponent()
        {
            Text = Loc.BatchTitle; Size = new Size(720, 520); StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;

            var topP = new Panel { Dock = DockStyle.Top, Height = 95, Padding = new Padding(12) };
            var lbl = new Label { Text = Loc.BatchDesc, Dock = DockStyle.Top, Height = 35, ForeColor = Color.FromArgb(180, 190, 205) };
            var rowP = new Panel { Dock = DockStyle.Bottom, Height = 34 };
            txtFolder = new TextBox { Location = new Point(0, 4), Width = 480 };
            btnBrowse = new Button { Text = Loc.CommonBrowse, Location = new Point(488, 3), Width = 110, Height = 27 }; btnBrowse.Click += BtnBrowse_Click;
            btnScan = new Button { Text = Loc.BatchScan, Location = new Point(604, 3), Width = 80, Height = 27 }; btnScan.Click += async (s, e) => await ScanAsync();
            rowP.Controls.AddRange(new Control[] { txtFolder, btnBrowse, btnScan });
            topP.Controls.AddRange(new Control[] { lbl, rowP });

            lvFiles = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
            lvFiles.Columns.Add(Loc.ColFile, 250); lvFiles.Columns.Add(Loc.ColFormat, 160); lvFiles.Columns.Add(Loc.ColSize, 100); lvFiles.Columns.Add(Loc.ColStatus, 160);

            var botP = new Panel { Dock = DockStyle.Bottom, Height = 80, Padding = new Padding(12) };
            chkBackup = new CheckBox { Text = Loc.BatchBackup, Checked = true, Location = new Point(12, 10), AutoSize = true };
            lblStatus = new Label { Text = Loc.BatchPickStatus, Location = new Point(12, 45), AutoSize = true, ForeColor = Color.FromArgb(140, 155, 175) };
            prog = new ProgressBar { Location = new Point(320, 42), Width = 240, Height = 22, Visible = false };
            btnMigrate = new Button { Text = Loc.BatchMigrateAll, Location = new Point(570, 38), Width = 120, Height = 30, Enabled = false, BackColor = Color.FromArgb(41, 128, 185), ForeColor = Color.White };
            btnMigrate.Click += BtnMigrate_Click;
            botP.Controls.AddRange(new Control[] { chkBackup, lblStatus, prog, btnMigrate });

            Controls.Add(lvFiles); Controls.Add(topP); Controls.Add(botP);
        }

        private void ApplyTheme()
        {
            bool dk = ThemeManager.IsDark;
            BackColor = dk ? Color.FromArgb(32, 34, 40) : SystemColors.Control;
            ForeColor = dk ? Color.White : Color.Black;
            lvFiles.BackColor = dk ? Color.FromArgb(24, 26, 31) : Color.White;
            lvFiles.ForeColor = dk ? Color.FromArgb(230, 235, 245) : Color.Black;
            txtFolder.BackColor = dk ? Color.FromArgb(40, 44, 52) : Color.White;
            txtFolder.ForeColor = dk ? Color.White : Color.Black;
        }

        private void BtnBrowse_Click(object? sender, EventArgs e)
        {
            using var f = new FolderBrowserDialog { Description = Loc.BatchSelectFolder };
            if (f.ShowDialog() == DialogResult.OK) { txtFolder.Text = f.SelectedPath; _ = ScanAsync(); }
        }

        private async Task ScanAsync()
        {
            var folder = txtFolder.Text.Trim();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            { MessageBox.Show(Loc.BatchInvalidFolder, Loc.CommonError, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            lvFiles.Items.Clear(); _files.Clear(); lblStatus.Text = Loc.BatchScanning; btnScan.Enabled = false;
            // Counts plaintext files; a nonzero count is what enables the migrate button.
            int encCount = 0;

            await Task.Run(() =>
            {
                // Any exception while listing, such as an unreadable subfolder, is swallowed
                // before anything is added, so the scan reports zero files.
                try { foreach (var f in Directory.GetFiles(folder, MainForm.OpenPlannerFileFilter, SearchOption.AllDirectories)) _files.Add(f); }
                catch { }
            });

            foreach (var fp in _files)
            {
                var fi = new FileInfo(fp);
                bool isEnc = FileEncryptionService.IsEncryptedPnp(fp);
                string fmt = isEnc ? Loc.BatchFormatEncrypted : Loc.BatchFormatPlaintext;
                // Size in KB to one decimal, e.g. 2560 bytes gives 2.5 before the KB suffix.
                string size = (fi.Length / 1024.0).ToString("F1") + Loc.CommonKB;
                string status = isEnc ? Loc.BatchStatusAlreadyDone : Loc.BatchStatusNeedsMigration;
                var item = new ListViewItem(new[] { fi.Name, fmt, size, status }) { Tag = fp };
                if (isEnc) item.ForeColor = Color.FromArgb(46, 204, 113);
                else { item.ForeColor = Color.FromArgb(243, 156, 18); encCount++; }
                lvFiles.Items.Add(item);
            }

            btnScan.Enabled = true;
            btnMigrate.Enabled = encCount > 0;
            lblStatus.Text = $"{Loc.BatchFound} {_files.Count} {Loc.BatchFiles}, {encCount} {Loc.BatchNeedImprove}";
        }

        private async void BtnMigrate_Click(object? sender, EventArgs e)
        {
            btnMigrate.Enabled = false; btnScan.Enabled = false;
            prog.Visible = true; prog.Minimum = 0; prog.Maximum = lvFiles.Items.Count; prog.Value = 0;

            int success = 0;
            // Read once on the UI thread so the worker lambda does not touch the check box.
            bool backup = chkBackup.Checked;

            for (int i = 0; i < lvFiles.Items.Count; i++)
            {
                var item = lvFiles.Items[i];
                string fp = (string)item.Tag!;

                // The state is checked again here, so files already encrypted are skipped but
                // still advance the progress bar, which ends at the row count.
                if (FileEncryptionService.IsEncryptedPnp(fp)) { prog.Value = i + 1; continue; }

                lblStatus.Text = $"{Loc.BatchProcessing} {Path.GetFileName(fp)}...";

                // Any failure in backup, read, wrapping or write makes the task return false and
                // marks the row as an error, without stopping the loop.
                bool ok = await Task.Run(() =>
                {
                    try
                    {
                        if (backup) File.Copy(fp, fp + Loc.BatchBakExt, true);
                        byte[] data = File.ReadAllBytes(fp);

                        // Content starting with '{' is wrapped as the single entry of a new zip
                        // archive first. Anything else goes to EncryptZipBytes as if it were
                        // already zip bytes.
                        if (data.Length > 0 && data[0] == '{')
                        {
                            using var ms = new MemoryStream();
                            // leaveOpen keeps ms usable after the archive's disposal writes the
                            // zip directory. The bytes are complete only once both using blocks
                            // end.
                            using (var za = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
                            using (var entry = za.CreateEntry(Loc.BatchZipEntry).Open())
                                entry.Write(data, 0, data.Length);
                            ms.Position = 0;
                            byte[] enc = FileEncryptionService.EncryptZipBytes(ms.ToArray());
                            File.WriteAllBytes(fp, enc);
                        }
                        else
                        {
                            byte[] enc = FileEncryptionService.EncryptZipBytes(data);
                            File.WriteAllBytes(fp, enc);
                        }
                        return true;
                    }
                    catch { return false; }
                });

                if (ok) { item.SubItems[1].Text = Loc.BatchFormatEncrypted; item.SubItems[3].Text = Loc.BatchDone; item.ForeColor = Color.FromArgb(46, 204, 113); success++; }
                else { item.SubItems[3].Text = Loc.BatchError; item.ForeColor = Color.FromArgb(231, 76, 60); }

                prog.Value = i + 1;
            }

            prog.Visible = false; btnScan.Enabled = true;
            lblStatus.Text = $"{Loc.BatchComplete} {success} {Loc.BatchSuccess}";
            MessageBox.Show($"{Loc.BatchCompleted} {success} {Loc.BatchFilesEncrypted}",
                Loc.BatchCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
