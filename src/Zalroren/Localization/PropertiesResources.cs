/*
 * Supplies the settings dialog's labels and messages as static properties. Only SettingsMenu and
 * SettingsResetTitle choose a language themselves, through LocalizationService.IsEnglish on each
 * read. Every other text comes as a separate English and Vietnamese member, and the caller picks
 * which one to read.
 */
using Zalroren.Services;

namespace Zalroren.Properties;

/// <summary>Texts of the settings dialog: X_En in English, X_Ja in the program's own language (Vietnamese).</summary>
public static class Resources
{
    /// <summary>
    /// The choice is made on every read and nothing is cached, so a change to IsEnglish shows the
    /// next time the text is fetched.
    /// </summary>
    public static string SettingsMenu => LocalizationService.IsEnglish ? SettingsMenu_En : SettingsMenu_Ja;
    public static string SettingsMenu_En => "Settings";
    public static string SettingsMenu_Ja => "Cài đặt";
    /// <summary>
    /// SettingsSavedEn/Ja and the reset messages leave out the underscore before the language mark,
    /// so callers must use each name exactly as it is spelled here.
    /// </summary>
    public static string SettingsSavedEn => "The settings were saved.";
    public static string SettingsSavedJa => "Đã lưu cài đặt.";
    /// <summary>
    /// SettingsResetTitle keeps both texts inline and has no _En or _Ja members to read directly.
    /// </summary>
    public static string SettingsResetTitle => LocalizationService.IsEnglish ? "Reset settings" : "Đặt lại cài đặt";
    /// <summary>
    /// SettingsResetConfirmEn/Ja is a yes/no question that goes with the title in
    /// SettingsResetTitle.
    /// </summary>
    public static string SettingsResetConfirmEn => "Put every setting back to its default?";
    public static string SettingsResetConfirmJa => "Đưa mọi cài đặt về mặc định?";
    public static string SettingsResetedEn => "The settings are back to their defaults.";
    public static string SettingsResetedJa => "Cài đặt đã về mặc định.";
    public static string SettingsTab_Theme_En => "Appearance";
    public static string SettingsTab_Theme_Ja => "Giao diện";
    public static string SettingsGroup_Lang_En => "Interface language";
    public static string SettingsGroup_Lang_Ja => "Ngôn ngữ giao diện";
    public static string SettingsGroup_Theme_En => "Theme";
    public static string SettingsGroup_Theme_Ja => "Chủ đề màu";
    public static string SettingsGroup_Canvas_En => "Plan background";
    public static string SettingsGroup_Canvas_Ja => "Nền bản vẽ";
    public static string SettingsGroup_Callout_En => "Task callouts";
    public static string SettingsGroup_Callout_Ja => "Chú thích công việc";
    /// <summary>
    /// The three callout labels end in a colon, so a value or control can follow them.
    /// </summary>
    public static string SettingsCalloutFontScale_En => "Text size:";
    public static string SettingsCalloutFontScale_Ja => "Cỡ chữ:";
    public static string SettingsCalloutOpacity_En => "Background opacity:";
    public static string SettingsCalloutOpacity_Ja => "Độ đục nền:";
    public static string SettingsCalloutMaxTasks_En => "Tasks per callout:";
    public static string SettingsCalloutMaxTasks_Ja => "Số công việc mỗi chú thích:";
    public static string SettingsGroup_Quick_En => "Quick-access bar";
    public static string SettingsGroup_Quick_Ja => "Thanh truy cập nhanh";
    public static string SettingsGroup_Guide_En => "Help";
    public static string SettingsGroup_Guide_Ja => "Trợ giúp";
    public static string SettingsBtn_Save_En => "Save";
    public static string SettingsBtn_Save_Ja => "Lưu";
    public static string SettingsBtn_Close_En => "Close";
    public static string SettingsBtn_Close_Ja => "Đóng";
    public static string SettingsBtn_OpenHelp_En => "Keyboard shortcuts";
    public static string SettingsBtn_OpenHelp_Ja => "Phím tắt";
    public static string SettingsBtn_QuickSettings_En => "Customize...";
    public static string SettingsBtn_QuickSettings_Ja => "Tùy chỉnh...";
    public static string SettingsBtn_OpenRepo_En => "Product website";
    public static string SettingsBtn_OpenRepo_Ja => "Trang web sản phẩm";
    public static string SettingsBtn_ResetDefaults_En => "Reset to defaults";
    public static string SettingsBtn_ResetDefaults_Ja => "Về mặc định";
}
