/*
 * Holds one work item: descriptive text, photo paths with optional display names, tree placement,
 * schedule fields and shape markup. Markup is kept in two forms. The flat legacy fields sit on the
 * item, and per-photo TaskPhotoMarkup records sit in PhotoMarkups. GetPhotoMarkup and
 * EnsurePhotoMarkup can seed a first-photo record from the flat fields, and
 * SyncLegacyMarkupFromPhoto copies a record back. Effective dates are computed on demand from the
 * whole task list: the start and end methods call each other along the predecessor chain.
 */
using System.Drawing;
using System.Text.Json.Serialization;

namespace Zalroren.Models
{
    public class TaskItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Title { get; set; } = string.Empty;
        public string Assignee { get; set; } = string.Empty;
        /// <summary>
        /// GetStatusRank reads this: 100 or more ranks 2, 1 to 99 ranks 1, and 0 or any negative
        /// value ranks 0.
        /// </summary>
        public int Progress { get; set; } = 0;
        public string Status { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public string WorkType { get; set; } = string.Empty;
        public string Priority { get; set; } = Zalroren.Services.LocalizationService.LowText;
        public bool IsDefect { get; set; } = false;
        public List<string> ImagePaths { get; set; } = new List<string>();

        /// <summary>
        /// 完工照片路径列表（与 <see cref="ImagePaths"/> 中前置照片一一对应，可空）。
        /// </summary>
        public List<string> AfterImagePaths { get; set; } = new List<string>();

        /// <summary>
        /// 照片存储键到展示文件名的映射（重复导入副本可读名）。
        /// </summary>
        public Dictionary<string, string> ImageDisplayNames { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Returns the stored name only when one exists and is not blank. Otherwise it returns the
        /// file name part of the path, so "photos/a.jpg" shows as "a.jpg"; a null map counts as
        /// empty.
        /// </summary>
        public string GetImageDisplayName(string storedPath) =>
            ImageDisplayNames != null && ImageDisplayNames.TryGetValue(storedPath, out var n) && !string.IsNullOrWhiteSpace(n)
                ? n
                : Path.GetFileName(storedPath);

        /// <summary>
        /// Keeps the map sparse: a blank name, or one that equals the path's file name after
        /// trimming, removes the entry, because GetImageDisplayName would yield that file name
        /// anyway. Any other name is stored trimmed.
        /// </summary>
        public void SetImageDisplayName(string storedPath, string displayName)
        {
            ImageDisplayNames ??= new Dictionary<string, string>();
            var fn = Path.GetFileName(storedPath);
            if (string.IsNullOrWhiteSpace(displayName) || displayName.Trim() == fn)
                ImageDisplayNames.Remove(storedPath);
            else
                ImageDisplayNames[storedPath] = displayName.Trim();
        }
        public int OrderIndex { get; set; } = 0;

        /// <summary>
        /// 父任务 Id（null 表示顶层任务）。
        /// </summary>
        public Guid? ParentTaskId { get; set; } = null;

        /// <summary>
        /// 缩进层级（0 = 顶层，1 = 一级子任务，以此类推）。
        /// 配合 ParentTaskId：ParentTaskId 决定分组归属，IndentLevel 决定视觉深度。
        /// </summary>
        public int IndentLevel { get; set; } = 0;

        /// <summary>
        /// 运行时引用（不序列化）。
        /// </summary>
        [JsonIgnore]
        public Pin? Pin { get; set; } = null;

        /// <summary>
        /// 是否为子任务（由 ParentTaskId 或 IndentLevel 决定）。
        /// </summary>
        public bool IsSubTask => ParentTaskId.HasValue || IndentLevel > 0;

        // 扩展字段
        public string TotalQuantity { get; set; } = string.Empty;      // 总量
        public string ActualQuantity { get; set; } = string.Empty;      // 实际工作量（完工量）
        public string Workforce { get; set; } = string.Empty;            // 工种
        public string Method { get; set; } = string.Empty;               // 施工方式
        public string Material { get; set; } = string.Empty;             // 工料
        public string DesignSpec { get; set; } = string.Empty;           // 设计参数
        public string Supervisor { get; set; } = string.Empty;           // 监理参数
        public string Review { get; set; } = string.Empty;               // 审查


        /// <summary>
        /// A negative PinX or PinY means no legacy pin is placed; the first-photo migration below
        /// copies only when both are zero or greater.
        /// </summary>
        public float PinX { get; set; } = -1;
        public float PinY { get; set; } = -1;
        public string HexColor { get; set; } = Zalroren.Services.LocalizationService.DefaultPinColor;

        // --- 自由形状数据 ---
        public PinShapeType ShapeType { get; set; } = PinShapeType.Point;
        public float RelWidth { get; set; } = 0f;
        public float RelHeight { get; set; } = 0f;
        public List<System.Drawing.PointF> RelPoints { get; set; } = new List<System.Drawing.PointF>();
        public List<TaskMarkup> ExtraMarkups { get; set; } = new List<TaskMarkup>();

        /// <summary>
        /// 按 CommentPhoto Id 维护的照片全尺寸坐标系批注。
        /// <see cref="PinX"/>/<see cref="PinY"/>/<see cref="RelPoints"/> 保留为兼容路径。
        /// </summary>
        public List<TaskPhotoMarkup> PhotoMarkups { get; set; } = new List<TaskPhotoMarkup>();

        /// <summary>读取指定照片的批注；首张照片可从兼容字段迁移，否则无数据时返回空点（不创建记录）。</summary>
        public TaskPhotoMarkup GetPhotoMarkup(Guid photoId, bool isFirstPhoto = false)
        {
            PhotoMarkups ??= new List<TaskPhotoMarkup>();
            var existing = PhotoMarkups.FirstOrDefault(m => m.PhotoId == photoId);
            if (existing != null) return existing;

            // The migrated record is stored in PhotoMarkups, so later reads for this photo find it
            // and the legacy fields are copied only once.
            if (isFirstPhoto && PinX >= 0 && PinY >= 0)
            {
                // The point lists are copied into new lists, so editing one side's list leaves the
                // other unchanged. The TaskMarkup objects inside ExtraMarkups are the same
                // instances on both sides.
                var migrated = new TaskPhotoMarkup
                {
                    PhotoId = photoId,
                    PinX = PinX,
                    PinY = PinY,
                    ShapeType = ShapeType,
                    RelWidth = RelWidth,
                    RelHeight = RelHeight,
                    RelPoints = RelPoints != null ? new List<PointF>(RelPoints) : new(),
                    ExtraMarkups = ExtraMarkups != null ? new List<TaskMarkup>(ExtraMarkups) : new()
                };
                PhotoMarkups.Add(migrated);
                return migrated;
            }

            // With no record and no usable legacy pin, the returned unplaced point is not added to
            // PhotoMarkups, so changes made to it are not kept with the task.
            return new TaskPhotoMarkup { PhotoId = photoId, PinX = -1, PinY = -1, ShapeType = PinShapeType.Point };
        }

        /// <summary>读取或创建指定照片的批注记录（写入时调用）。</summary>
        public TaskPhotoMarkup EnsurePhotoMarkup(Guid photoId, bool isFirstPhoto = false)
        {
            PhotoMarkups ??= new List<TaskPhotoMarkup>();
            var existing = PhotoMarkups.FirstOrDefault(m => m.PhotoId == photoId);
            if (existing != null) return existing;

            if (isFirstPhoto && PinX >= 0 && PinY >= 0)
            {
                var migrated = new TaskPhotoMarkup
                {
                    PhotoId = photoId,
                    PinX = PinX,
                    PinY = PinY,
                    ShapeType = ShapeType,
                    RelWidth = RelWidth,
                    RelHeight = RelHeight,
                    RelPoints = RelPoints != null ? new List<PointF>(RelPoints) : new(),
                    ExtraMarkups = ExtraMarkups != null ? new List<TaskMarkup>(ExtraMarkups) : new()
                };
                PhotoMarkups.Add(migrated);
                return migrated;
            }

            // Unlike GetPhotoMarkup, this stores the empty unplaced record, so a caller's writes
            // into it stay with the task.
            var created = new TaskPhotoMarkup { PhotoId = photoId, PinX = -1, PinY = -1, ShapeType = PinShapeType.Point };
            PhotoMarkups.Add(created);
            return created;
        }

        /// <summary>将指定照片的批注同步回兼容字段。</summary>
        public void SyncLegacyMarkupFromPhoto(Guid avatarPhotoId)
        {
            // Nothing changes when there are no records, nor when no record matches the id; the
            // legacy fields then keep their values.
            if (PhotoMarkups == null || PhotoMarkups.Count == 0) return;
            var first = PhotoMarkups.FirstOrDefault(m => m.PhotoId == avatarPhotoId);
            if (first != null)
            {
                PinX = first.PinX;
                PinY = first.PinY;
                ShapeType = first.ShapeType;
                RelWidth = first.RelWidth;
                RelHeight = first.RelHeight;
                // The lists are copied so later edits to the record's lists don't reach the legacy
                // fields; the TaskMarkup objects are still shared.
                RelPoints = first.RelPoints != null ? new List<PointF>(first.RelPoints) : new();
                ExtraMarkups = first.ExtraMarkups != null ? new List<TaskMarkup>(first.ExtraMarkups) : new();
            }
        }

        // --- 工期字段 ---
        public DateTime? StartDate { get; set; } = null;   // 开始日期
        public int? DurationDays { get; set; } = null;  // 工期天数
        public DateTime? EndDate { get; set; } = null;   // 结束日期 (手动设置或自动计算)
        public Guid? PredecessorTaskId { get; set; } = null; // 前置任务 Id

        /// <summary>开始日期是否由前置任务推导得出。</summary>
        public bool IsStartDateLocked => PredecessorTaskId.HasValue;

        /// <summary>
        /// 结束日期现可手动输入，不再强制锁定。
        /// 保留此属性仅为避免外部调用编译报错。
        /// </summary>
        public bool IsEndDateLocked => false;

        /// <summary>
        /// 根据当前 AllTasks 计算本任务的有效开始日期：
        /// - 有前置：前置任务的有效结束日期 + 1 天（前置无结束日期时返回 null）
        /// - 无前置或前置不存在：直接返回 StartDate
        /// </summary>
        public DateTime? GetEffectiveStartDate(List<TaskItem> allTasks)
        {
            // Without a predecessor, or when its id is not in allTasks, the stored StartDate is
            // used unchanged.
            if (!PredecessorTaskId.HasValue) return StartDate;
            var prev = allTasks.Find(t => t.Id == PredecessorTaskId.Value);
            if (prev == null) return StartDate;
            // This calls the predecessor's GetEffectiveEndDate, which calls its own
            // GetEffectiveStartDate, so the chain is walked back to a task without a predecessor.
            var prevEnd = prev.GetEffectiveEndDate(allTasks);
            if (!prevEnd.HasValue) return null;
            // For example, if the predecessor's effective end is day 10, this task starts on day
            // 11.
            return prevEnd.Value.AddDays(1); // 前置结束次日开始
        }

        /// <summary>
        /// 根据当前 AllTasks 计算本任务的有效结束日期：
        /// - 有效开始日期 + 工期：有效开始 + DurationDays - 1
        /// - 否则：直接返回 EndDate（手动结束日期）
        /// </summary>
        public DateTime? GetEffectiveEndDate(List<TaskItem> allTasks)
        {
            var start = GetEffectiveStartDate(allTasks);
            // The duration counts both the start day and the end day: starting on day 11 with
            // DurationDays 5 gives 11 + 5 - 1 = day 15. A missing, zero or negative duration, or
            // no effective start, falls back to the stored EndDate.
            if (start.HasValue && DurationDays.HasValue && DurationDays > 0)
                return start.Value.AddDays(DurationDays.Value - 1);
            return EndDate;
        }

        /// <summary>Order of the status when sorting: not started, under way, done.</summary>
        public int GetStatusRank() => Progress >= 100 ? 2 : Progress > 0 ? 1 : 0;
    }
}
