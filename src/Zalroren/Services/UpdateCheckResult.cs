/*
 * Plain settable result of an update check; the strings start empty rather than null, and Success
 * and HasUpdate default to false.
 */
namespace Zalroren.Services;

/// <summary>Outcome of <see cref="UpdateService.CheckForUpdatesAsync"/>.</summary>
public class UpdateCheckResult
{
    public string CurrentVersion { get; set; } = "";
    public string LatestVersion { get; set; } = "";
    public bool Success { get; set; }
    public bool HasUpdate { get; set; }
    public string ReleaseNotes { get; set; } = "";
    public string DownloadUrl { get; set; } = "";
    public string ErrorMessage { get; set; } = "";
}
