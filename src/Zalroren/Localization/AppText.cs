namespace Zalroren.Services;

/// <summary>Fixed texts and codes shared by the services.</summary>
public static class AppText
{
    public const string LicenseTrialTier = ZalrorenRes.hwidk;
    public static string LicenseDefaultStatus => LocalizationService.IsEnglish ? "No licence" : "Chưa có giấy phép";

    // The program assembly of this (net48) build is its executable.
    public const string IntegrityAssemblyFileName = "Zalroren.exe";
    public const string IntegrityExecutableFileName = IntegrityAssemblyFileName;
    public static string LicenseExpiryPrefix => LocalizationService.IsEnglish ? "Expires: " : "Hết hạn: ";
    public static string LicenseNoExpiry => LocalizationService.IsEnglish ? "No expiry" : "Không thời hạn";
    public static string LicenseActivationFailed => LocalizationService.IsEnglish
        ? "The approval code was not accepted. Check that it was issued for this machine's request code."
        : "Mã phê duyệt không được chấp nhận. Hãy kiểm tra mã có đúng cho mã yêu cầu của máy này không.";
}
