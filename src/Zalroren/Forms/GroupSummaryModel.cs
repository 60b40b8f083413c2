namespace Zalroren.Forms
{
    /// <summary>
    /// 按施工类型统计结果
    /// </summary>
    public class WorkTypeGroupSummary
    {
        /// <summary>
        /// 施工类型名称
        /// </summary>
        public string WorkType { get; set; } = "Tất cả";

        /// <summary>
        /// 任务总数
        /// </summary>
        public int TaskCount { get; set; } = 0;

        /// <summary>
        /// 平均完成度(%)
        /// </summary>
        public float AvgProgress { get; set; } = 0;

        /// <summary>
        /// 缺陷数量
        /// </summary>
        public int DefectCount { get; set; } = 0;

        /// <summary>
        /// 超期数量
        /// </summary>
        public int OverdueCount { get; set; } = 0;

        /// <summary>
        /// 是否为合计行
        /// </summary>
        public bool IsAll { get; set; } = false;
    }

    /// <summary>
    /// 按责任人统计结果
    /// </summary>
    public class AssigneeGroupSummary
    {
        /// <summary>
        /// 责任人名称
        /// </summary>
        public string Assignee { get; set; } = "Tất cả";

        /// <summary>
        /// 任务总数
        /// </summary>
        public int TotalCount { get; set; } = 0;

        /// <summary>
        /// 已完成数量
        /// </summary>
        public int DoneCount { get; set; } = 0;

        /// <summary>
        /// 进行中数量
        /// </summary>
        public int DoingCount { get; set; } = 0;

        /// <summary>
        /// 超期数量
        /// </summary>
        public int OverdueCount { get; set; } = 0;

        /// <summary>
        /// 缺陷数量
        /// </summary>
        public int DefectCount { get; set; } = 0;

        /// <summary>
        /// 是否为合计行
        /// </summary>
        public bool IsAll { get; set; } = false;
    }
}
