using System;

namespace Zalroren.Services;

/// <summary>
/// result of a license check. UI reads this to show the status bar
/// and decide what the user can do.
///
/// tier is a string (and not an enum) - it is compared case-insensitively
/// against the known tier codes.
/// </summary>
public class LicenseInfo
{
    /// <summary>
    /// whether the license is currently active.
    /// </summary>
    public bool IsActive { get; set; }

    /// <summary>
    /// tier code the user currently sits on
    /// </summary>
    public string TierCode { get; set; } = "trial";

    /// <summary>
    /// tier display name for the UI.
    /// </summary>
    public string TierName { get; set; } = "Trial";

    /// <summary>
    /// when the current tier/license runs out. null means no expiry.
    /// </summary>
    public DateTime? ExpiryDate { get; set; }

    /// <summary>
    /// days left until expiry.
    /// </summary>
    public int DaysRemaining { get; set; }

    /// <summary>
    /// true once the license is past its expiry date.
    /// </summary>
    public bool IsExpired { get; set; }

    /// <summary>
    /// true when the system clock has been rolled back.
    /// </summary>
    public bool IsClockTampered { get; set; }

    /// <summary>
    /// true when the license has been revoked.
    /// </summary>
    public bool IsRevoked { get; set; }

    /// <summary>
    /// short human-readable line for the status bar.
    /// </summary>
    public string Message { get; set; } = AppText.LicenseDefaultStatus;

    /// <summary>
    /// only true for the trial tier. used so the trial-only UI paths don't have
    /// to compare strings everywhere.
    /// </summary>
    public bool IsTrial => string.Equals(TierCode, AppText.LicenseTrialTier, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// status line of the licence dialog.
    /// </summary>
    public string StatusText => Message;

    /// <summary>
    /// expiry line of the licence dialog: the date, "no expiry" for an active licence without one, else empty.
    /// </summary>
    public string ExpiryDateText => ExpiryDate.HasValue
        ? AppText.LicenseExpiryPrefix + ExpiryDate.Value.ToString(ZalrorenRes.fmtID)
        : IsActive ? AppText.LicenseNoExpiry : "";
}
