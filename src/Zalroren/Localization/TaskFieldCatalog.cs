namespace Zalroren;

/// <summary>Task field names as the task grid heads them in Vietnamese.</summary>
public static class TaskFieldCatalog
{
    public static string WorkType => aua.ben.bT();
    public static string TotalQuantity => aua.ben.bz();
    public static string ActualCompleted => aua.ben.Ca();
    public static string Supervisor => aua.ben.CF();
    public static string Notes => aua.ben.CG();
}
