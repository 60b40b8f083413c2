namespace Zalroren.Localization;

public static class AppLanguage
{
}
