/*
 * Holds one task's markup on one photo: a main shape with the same fields as TaskItem's legacy
 * markup, plus extra shapes. TaskItem finds these by PhotoId and creates them when writing.
 */
using System.Drawing;

namespace Zalroren.Models
{
    /// <summary>
    /// 按照片存储的精确形状坐标系（图像坐标 0~1）。
    /// 每张照片对应一套独立批注，不跨照片共享。
    /// </summary>
    public class TaskPhotoMarkup
    {
        public Guid PhotoId { get; set; } // 对应 CommentPhoto.Id
        public float PinX { get; set; } = -1;
        public float PinY { get; set; } = -1;
        public PinShapeType ShapeType { get; set; } = PinShapeType.Point;
        public float RelWidth { get; set; } = 0f;
        public float RelHeight { get; set; } = 0f;
        public List<PointF> RelPoints { get; set; } = new List<PointF>();
        public List<TaskMarkup> ExtraMarkups { get; set; } = new List<TaskMarkup>();
    }
}
