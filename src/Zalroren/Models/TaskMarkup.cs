/*
 * Holds one shape: its own Id, position, shape kind, size and point list. TaskItem and
 * TaskPhotoMarkup keep these in ExtraMarkups beside their main shape.
 */
using System.Drawing;

namespace Zalroren.Models
{
    /// <summary>
    /// 单个形状的落点数据模型，用于支持包含 1 个主形状及若干附加形状的任务集合。
    /// </summary>
    public class TaskMarkup
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public float PinX { get; set; } = -1;
        public float PinY { get; set; } = -1;
        public PinShapeType ShapeType { get; set; } = PinShapeType.Point;
        public float RelWidth { get; set; } = 0f;
        public float RelHeight { get; set; } = 0f;
        public List<System.Drawing.PointF> RelPoints { get; set; } = new List<System.Drawing.PointF>();
    }
}
