namespace Zalroren.Services;

/// <summary>Follow-up steps of the licence dialog (MainForm.ShowLicenseDialog).</summary>
public static class TemplateService
{
    /// <summary>
    /// Keeps only the recent-project entries whose files still exist (at most ten, as AddRecentProject keeps).
    /// Returns how many entries were removed; the caller refreshes the window when any were.
    /// </summary>
    public static int EnforceRetentionPolicy()
    {
        var recent = AppSettings.GetRecentProjects();
        var kept = recent.Where(File.Exists).Take(10).ToList();
        int removed = recent.Count - kept.Count;
        if (removed > 0)
        {
            AppSettings.RecentProjects = string.Join("|", kept);
            AppSettings.Save();
        }
        return removed;
    }

    /// <summary>The message shown when an approval code did not activate: why, then the licence's own status.</summary>
    public static string BuildLicenseActivationFailureMessage(LicenseInfo info) =>
        string.IsNullOrWhiteSpace(info.StatusText)
            ? AppText.LicenseActivationFailed
            : AppText.LicenseActivationFailed + Environment.NewLine + Environment.NewLine + info.StatusText;
}
