/*
 * Builds the license dialog and runs project image optimization for the main form.
 * ShowLicenseDialog creates a modal form whose status panel is refreshed by a local function both
 * on open and after each activation attempt. Activation and trial eligibility come from
 * LicenseService, and button states are recomputed from LicenseService.CurrentLicense after each
 * attempt. OptimizeProjectImages asks for confirmation, runs ImageHelper over projectService,
 * reports the counts, and marks the project unsaved when any image changed.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// When closeOnActivate is true, a successful activation also sets this form's DialogResult to
    /// OK before the dialog is closed.
    /// </summary>
    private void ShowLicenseDialog(bool closeOnActivate = false)
    {
        var license = LicenseService.CurrentLicense;
        // The using declaration disposes the dialog and its controls once ShowDialog returns at
        // the end of the method.
        using var dialog = new Form
        {
            Text = LicenseService.IsDevMode ? aua.ben.afY() : aua.ben.afx(),
            Size = new Size(600, 540),
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false,
            BackColor = ThemeManager.Surface, ForeColor = ThemeManager.Text,
            Font = new Font(aua.ben.PV(), 9.5f),
        };
        // The title bar theme needs a native handle, so it is applied from HandleCreated rather
        // than right after construction.
        dialog.HandleCreated += (_, _) => ThemeManager.ApplyTitleBarTheme(dialog.Handle, ThemeManager.IsDark);
        var panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(22, 16, 22, 10) };

        var titleLabel = new Label { Text = aua.ben.afy(), Font = new Font(aua.ben.PV(), 12, FontStyle.Bold), ForeColor = ThemeManager.Primary, AutoSize = true, Location = new Point(20, 12) };
        panel.Controls.Add(titleLabel);

        var statusPanel = new Panel { Location = new Point(22, 44), Size = new Size(540, 54), BackColor = ThemeManager.SurfaceAlt, BorderStyle = BorderStyle.FixedSingle };
        var statusLabel = new Label { Font = new Font(aua.ben.PV(), 10, FontStyle.Bold), Location = new Point(10, 6), Size = new Size(520, 20) };
        var expiryLabel = new Label { Font = new Font(aua.ben.PV(), 9), ForeColor = ThemeManager.Text, Location = new Point(10, 28), Size = new Size(520, 20) };
        statusPanel.Controls.Add(statusLabel);
        statusPanel.Controls.Add(expiryLabel);
        panel.Controls.Add(statusPanel);

        // The local function captures the two labels, so the activate handler can refresh the same
        // status panel later.
        void ShowLicenseStatus(LicenseInfo info)
        {
            statusLabel.Text = info.StatusText;
            expiryLabel.Text = info.ExpiryDateText;
            // Any inactive license, including expired or revoked ones, shows its expiry text in
            // the danger color.
            expiryLabel.ForeColor = info.IsActive ? ThemeManager.Text : ThemeManager.DangerText;
        }

        ShowLicenseStatus(license);

        var requestGroup = new GroupBox { Text = aua.ben.afZ(), Location = new Point(22, 108), Size = new Size(540, 102), ForeColor = ThemeManager.Text, Font = new Font(aua.ben.PV(), 9, FontStyle.Bold) };
        // The machine code is read once, and the copy button copies this captured value, not the
        // text box contents.
        string machineCode = LicenseService.GetExportMachineCode();
        var machineCodeBox = new TextBox { Text = machineCode, ReadOnly = true, Location = new Point(14, 26), Size = new Size(510, 26), Font = new Font(aua.ben.afz(), 9.5f), BackColor = ThemeManager.Background, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle };
        requestGroup.Controls.Add(machineCodeBox);

        var btnCopyCode = new Button
        {
            Text = aua.ben.aGA(),
            Location = new Point(14, 58), Size = new Size(340, 32),
            FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(41, 128, 185), ForeColor = Color.White,
            Font = new Font(aua.ben.PV(), 9, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        btnCopyCode.FlatAppearance.BorderSize = 0;
        // Clipboard failures are swallowed, and the confirmation box appears only when both
        // clipboard calls succeed.
        btnCopyCode.Click += (_, _) => { try { Clipboard.Clear(); Clipboard.SetText(machineCode); MessageBox.Show(aua.ben.TranslateUiText("申请码已复制。"), aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information); } catch { } };
        requestGroup.Controls.Add(btnCopyCode);
        panel.Controls.Add(requestGroup);

        var approvalGroup = new GroupBox { Text = aua.ben.aGa(), Location = new Point(22, 218), Size = new Size(540, 126), ForeColor = ThemeManager.Text, Font = new Font(aua.ben.PV(), 9, FontStyle.Bold) };
        var approvalCodeBox = new TextBox { Location = new Point(14, 28), Size = new Size(510, 26), Font = new Font(aua.ben.afz(), 10.5f, FontStyle.Bold), BackColor = ThemeManager.Background, ForeColor = Color.FromArgb(0x2E, 0xCC, 0x71), BorderStyle = BorderStyle.FixedSingle, PlaceholderText = aua.ben.aGB() };
        approvalGroup.Controls.Add(approvalCodeBox);

        var btnActivate = new Button
        {
            Text = license.IsActive ? aua.ben.aGC() : aua.ben.aGb(),
            Location = new Point(14, 66), Size = new Size(168, 38),
            FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(0x27, 0xAE, 0x60), ForeColor = Color.White,
            Font = new Font(aua.ben.PV(), 9, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        btnActivate.FlatAppearance.BorderSize = 0;
        approvalGroup.Controls.Add(btnActivate);

        var btnStartTrial = new Button
        {
            Text = aua.ben.aGc(),
            Location = new Point(188, 66), Size = new Size(176, 38),
            FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(235, 150, 15), ForeColor = Color.White,
            Font = new Font(aua.ben.PV(), 9.5f, FontStyle.Bold),
            Cursor = Cursors.Hand,
            Enabled = LicenseService.CanActivateTrial() && !license.IsActive && !license.IsRevoked
        };
        btnStartTrial.FlatAppearance.BorderSize = 0;
        btnStartTrial.Click += (_, _) => bw();
        approvalGroup.Controls.Add(btnStartTrial);
        var btnClearRegister = new Button
        {
            Text = aua.ben.aGD(),
            Location = new Point(370, 66), Size = new Size(154, 38),
            FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(0xC0, 0x39, 0x2B), ForeColor = Color.White,
            Font = new Font(aua.ben.PV(), 9, FontStyle.Bold),
            Cursor = Cursors.Hand,
            Enabled = LicenseService.HasStoredLicense,
            UseCompatibleTextRendering = true
        };
        btnClearRegister.FlatAppearance.BorderSize = 0;
        btnClearRegister.Click += (_, _) => bx();
        approvalGroup.Controls.Add(btnClearRegister);

        btnActivate.Click += (_, _) =>
        {
            // Empty or whitespace-only input is rejected before the service is called.
            if (string.IsNullOrWhiteSpace(approvalCodeBox.Text)) { Zalroren.Controls.ThemedMessageBox.Show(aua.ben.TranslateUiText("请先粘贴批准码。"), aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            var result = LicenseService.ActivateLicenseCode(approvalCodeBox.Text);
            // The status shows the activation result, but the buttons are reset from
            // CurrentLicense, which is read again after the call.
            ShowLicenseStatus(result); var current = LicenseService.CurrentLicense;
            btnActivate.Text = current.IsActive ? aua.ben.aGC() : aua.ben.aGb();
            btnStartTrial.Enabled = LicenseService.CanActivateTrial() && !current.IsActive && !current.IsRevoked;
            btnClearRegister.Enabled = LicenseService.HasStoredLicense;
            if (result.IsActive)
            {
                // After a successful activation the template retention policy is enforced, and the
                // project is marked unsaved only when at least one entry was removed.
                int removedEntries = TemplateService.EnforceRetentionPolicy();
                if (removedEntries > 0)
                    NotifyUnsaved();
                // Setting DialogResult on a form shown with ShowDialog closes it, so both branches
                // end the dialog.
                if (closeOnActivate) { DialogResult = DialogResult.OK; dialog.Close(); }
                else dialog.DialogResult = DialogResult.OK;
            }
            else Zalroren.Controls.ThemedMessageBox.Show(TemplateService.BuildLicenseActivationFailureMessage(result), aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        };
        panel.Controls.Add(approvalGroup);

        var footer = new Panel { Dock = DockStyle.Bottom, Height = 48, BackColor = ThemeManager.SurfaceAlt, Padding = new Padding(0, 8, 22, 8) };
        // Because Close returns DialogResult.OK, the dialog reports OK however it is dismissed.
        var btnClose = new Button { Text = aua.ben.nN(), Dock = DockStyle.Right, Width = 90, FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.SurfaceAlt, ForeColor = ThemeManager.Text, Font = new Font(aua.ben.PV(), 9, FontStyle.Bold), DialogResult = DialogResult.OK };
        btnClose.FlatAppearance.BorderColor = ThemeManager.Border;
        footer.Controls.Add(btnClose);
        // The Fill panel is added before the bottom footer, so docking places the footer first and
        // the panel fills the remaining area.
        dialog.Controls.Add(panel);
        dialog.Controls.Add(footer);
        // With CancelButton set, pressing Escape triggers the close button.
        dialog.CancelButton = btnClose;
        dialog.ShowDialog(this);
    }

    private void OptimizeProjectImages()
    {
        // Returns immediately when aC() is false, before any prompt is shown.
        if (!aC()) return;
        if (Zalroren.Controls.ThemedMessageBox.Show(
            LocalizationService.IsEnglish ? aua.ben.aGE() : aua.ben.aGd(),
            aua.ben.g(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return;

        // The wait cursor is reset on both paths: before the result box on success, and in the
        // catch block on failure.
        Cursor = Cursors.WaitCursor;
        try
        {
            var (processed, optimized, bytesSaved) = ImageHelper.OptimizeProjectImages(projectService);
            Cursor = Cursors.Default;
            // Converts bytes to mebibytes, so 3,145,728 bytes saved becomes 3.0.
            double mbSaved = bytesSaved / 1048576.0;
            Zalroren.Controls.ThemedMessageBox.Show(
                LocalizationService.IsEnglish
                    ? aua.ben.aGG() + processed + aua.ben.aGg() + optimized + aua.ben.aGH() + mbSaved.ToString(aua.ben.DO()) + aua.ben.Do()
                    : aua.ben.aGe() + processed + aua.ben.aGF() + optimized + aua.ben.aGf() + mbSaved.ToString(aua.ben.DO()) + aua.ben.Do(),
                aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The active sheet is passed to A again only when at least one image was optimized,
            // with a null path when no photo is selected.
            if (optimized > 0) { A(projectService.ActiveSheet, currentPhoto?.ImagePath); NotifyUnsaved(); }
        }
        catch (Exception ex) { Cursor = Cursors.Default; b(aua.ben.aGh() + ex.Message); }
    }
}
