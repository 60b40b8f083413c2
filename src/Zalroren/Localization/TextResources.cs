/*
 * Returns fixed default values for the inspection report models, one literal per method call.
 */
namespace Zalroren;

/// <summary>Default values of the inspection report models.</summary>
public static class TextResources
{
    public static string DefaultTolerance() => "";
    public static string DefaultWorkType() => "";
    /// <summary>
    /// The report number is text, so its leading zero stays. InspectionDateFormat gives
    /// day/month/year when used with .NET formatting.
    /// </summary>
    public static string DefaultReportNumber() => "01";
    public static string InspectionDateFormat() => "dd/MM/yyyy";
    public static string DefaultStandard() => "TCVN";
    public static string DefaultAttendeeStatus() => "CÓ MẶT";
    public static string AbsentAttendeeStatus() => "VẮNG MẶT";
    public static string LateAttendeeStatus() => "ĐẾN SAU";
}
