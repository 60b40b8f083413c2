/*
 * These constant Vietnamese texts are used whatever the interface language. Being const, they are
 * fixed at compile time.
 */
namespace Zalroren.Services;

/// <summary>Texts of MultiLevelTransferService: default names and the conflict summaries.</summary>
public static class Txt
{
    public const string TransferDefaultName = "Không tên";
    public const string TransferDefaultTask = "Công việc không tên";
    /// <summary>
    /// Each summary suffix starts with a space so it can follow a count: 3 +
    /// TransferSummZonesSuffix gives "3 khu vực". The suffixes ending in ", " leave room for the
    /// next count.
    /// </summary>
    public const string TransferSummItemsSuffix = " ảnh mặt bằng, ";
    public const string TransferSummZonesSuffix = " khu vực";
    public const string TransferSummNoteSuffix = " ảnh, ";
    public const string TransferSummTasksSuffix = " công việc";
    public const string TransferProgressLabel = "Tiến độ:";
    public const string TransferWorktypeLabel = "Loại công việc:";
    public const string TransferAssigneeLabel = "Người đảm nhiệm:";
}
