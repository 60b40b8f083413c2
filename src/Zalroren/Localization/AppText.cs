namespace Zalroren.Services;

/// <summary>Fixed texts and codes shared by the services.</summary>
public static class AppText
{
    public const string LicenseTrialTier = "trial";
    public static string LicenseDefaultStatus => LocalizationService.IsEnglish ? "No licence" : "Chưa có giấy phép";
}
