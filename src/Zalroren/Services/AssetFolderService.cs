namespace Zalroren.Services;

/// <summary>Names of the image folders inside a project's data folder.</summary>
public static class AssetFolderService
{
    /// <summary>Zone and task photos (ProjectService.GetTaskImageFolder, ResolveDataPath).</summary>
    public const string TaskAssetFolder = "TaskImages";

    /// <summary>Plan images and plan photos (ResolveDataPath's second folder).</summary>
    public const string GeneralAssetFolder = "ZalrorenImages";

    /// <summary>Older plan-image folder (ProjectDataSpreadsheetForm saves replaced plan images there).</summary>
    public const string PlanAssetFolder = "sheets";

    /// <summary>Older zone/task photo folder (PhotosManageForm, ProjectDataSpreadsheetForm).</summary>
    public const string ZoneAssetFolder = "photos";
}
