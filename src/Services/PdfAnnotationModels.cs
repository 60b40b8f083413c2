/*
 * Plain data holders for drawing callouts and shape markups onto PDF pages: a per-page record
 * gathers callout and markup lists, and each callout carries its own task rows. Positions are kept
 * as System.Drawing points and rectangles, with PointD as a double-precision point. No code here
 * converts or draws anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Zalroren.Models;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;

namespace Zalroren.Services
{
    /// <summary>
    /// Forwards the owning document to the PdfAnnotation base constructor and adds no members of
    /// its own.
    /// </summary>
    public class CustomPdfAnnotation : PdfAnnotation
    {
        public CustomPdfAnnotation(PdfDocument doc) : base(doc)
        {
        }
    }

    public class NativeCalloutTaskData
    {
        public string Title { get; set; } = aua.ben.BG();
        public string Assignee { get; set; }
        /// <summary>
        /// Nullable, so a task may have no end date.
        /// </summary>
        public DateTime? EffectiveEndDate { get; set; }
        public int IndentLevel { get; set; } = 0;
    }

    public class NativeCalloutData
    {
        public string Title { get; set; } = aua.ben.BG();
        public string Note { get; set; }

        /// <summary>
        /// Starts as an empty list, so tasks can be added without a null check.
        /// </summary>
        public List<NativeCalloutTaskData> Tasks { get; set; } = new List<NativeCalloutTaskData>();

        public PointF PinPointScreen { get; set; }
        public Rectangle BoxRectScreen { get; set; }
        public PointF EdgePointScreen { get; set; }

        public Color BorderColor { get; set; } = Color.FromArgb(231, 76, 60);
        public Color BackgroundColor { get; set; } = Color.White;
        public Color TextColor { get; set; } = Color.Black;
        public float BorderWidth { get; set; } = 1.0f;
        public double FillOpacity { get; set; } = 0.85;
    }

    public class NativeMarkupData
    {
        public PinShapeType ShapeType { get; set; }
        public string Title { get; set; } = aua.ben.BG();
        public Color Color { get; set; } = Color.FromArgb(231, 76, 60);
        /// <summary>
        /// Defaults to the same RGB value as Color, so an unset fill matches the outline.
        /// </summary>
        public Color FillColor { get; set; } = Color.FromArgb(231, 76, 60);
        public float StrokeWidth { get; set; } = 2.0f;

        /// <summary>
        /// Rectangle, start/end pair and vertex list all coexist; nothing here ties which one is
        /// used to ShapeType.
        /// </summary>
        public Rectangle ShapeRectScreen { get; set; }
        public PointF StartPointScreen { get; set; }
        public PointF EndPointScreen { get; set; }
        public List<PointF> VerticesScreen { get; set; } = new List<PointF>();
    }

    public class FloorPlanPageAnnotationData
    {
        public int PageIndex { get; set; }
        public Rectangle DrawBounds { get; set; }
        public Rectangle PageBounds { get; set; }
        public Rectangle ViewportRect { get; set; }

        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<NativeCalloutData> Callouts { get; set; } = new List<NativeCalloutData>();
        public List<NativeMarkupData> Markups { get; set; } = new List<NativeMarkupData>();
    }

    /// <summary>
    /// Mutable value type: changing X or Y on a copy leaves the original unchanged.
    /// </summary>
    public struct PointD
    {
        public double X;
        public double Y;
        public PointD(double x, double y) { X = x; Y = y; }
    }
}
