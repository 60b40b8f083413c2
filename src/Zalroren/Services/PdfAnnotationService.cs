/*
 * Writes the program's markups and callouts into an existing PDF as native annotation
 * dictionaries, then saves the result over the same path. InjectAnnotations walks each page entry
 * and derives per-page scale factors. It maps screen-space points and rectangles into PDF user
 * space through ConvertScreenPointToPdfPoint and ConvertScreenRectToPdfRect, then fills in
 * annotation keys taken from DwgCadStandards. Each callout gets plain text, XHTML rich text from
 * ConvertToPdfRichText, and a drawn appearance built with XGraphics on an XForm, where ToXPoint
 * and ToYPoint move into the form's top-left origin. The only shared state is the one-time font
 * resolver setup, guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Drawing;
using Zalroren.Models;

namespace Zalroren.Services
{
    /// <summary>
    /// All members are static, and apart from the font-resolver flag every call works only on the
    /// document it opens.
    /// </summary>
    public static class PdfAnnotationService
    {
        /// <summary>
        /// Opens the PDF for modification, appends annotations page by page and saves back to
        /// pdfFilePath. A missing path or file, or a null or empty list, makes it return without
        /// touching the file. The two flags switch markup and callout export off independently;
        /// with both off the file is still rewritten by Save.
        /// </summary>
        public static void InjectAnnotations(string pdfFilePath, List<FloorPlanPageAnnotationData> pageDataList, bool exportCallouts = true, bool exportMarkups = true)
        {
            if (string.IsNullOrEmpty(pdfFilePath) || !File.Exists(pdfFilePath)) return;
            if (pageDataList == null || pageDataList.Count == 0) return;

            // Exceptions from reading, parsing, converting or saving reach the caller; only the
            // callout appearance step below swallows its own errors.
            try
            {
                // Read all bytes first to prevent file lock conflicts when overwriting pdfFilePath with Save()
                byte[] pdfBytes = File.ReadAllBytes(pdfFilePath);
                using (var memoryStream = new MemoryStream(pdfBytes))
                using (PdfDocument document = PdfReader.Open(memoryStream, PdfDocumentOpenMode.Modify))
                {
                    // Entries are handled in list order, and several entries with the same
                    // PageIndex just add their annotations to the same page.
                    foreach (var pageData in pageDataList)
                    {
                        int pageIndex = pageData.PageIndex;
                        // An out-of-range page index skips that entry quietly instead of failing
                        // the whole export.
                        if (pageIndex < 0 || pageIndex >= document.PageCount) continue;

                        // Screen points are first mapped from ViewportRect onto DrawBounds, and
                        // the result is then treated as being in PageBounds units and scaled to
                        // PDF points.
                        var drawRect = pageData.DrawBounds;
                        var pageRectScreen = pageData.ViewportRect;
                        var pageRectPdf = pageData.PageBounds;

                        // A zero or negative draw or viewport size would make the screen scale
                        // zero or infinite, so such pages are skipped.
                        if (drawRect.Width <= 0 || drawRect.Height <= 0 || pageRectScreen.Width <= 0 || pageRectScreen.Height <= 0) continue;

                        PdfPage pdfPage = document.Pages[pageIndex];
                        double pdfWidth = pdfPage.Width.Point;
                        double pdfHeight = pdfPage.Height.Point;

                        // Ratio of PDF points to PageBounds units; for example, a 1000-unit wide
                        // PageBounds on a 500 pt page gives 0.5. Math.Max treats a width below 1,
                        // including 0, as 1 so the division can't blow up.
                        double scaleX = pdfWidth / Math.Max(1, pageRectPdf.Width);
                        double scaleY = pdfHeight / Math.Max(1, pageRectPdf.Height);

                        // Ratio of draw-rectangle size to viewport size; for example, a 1000-wide
                        // draw rectangle shown in a 500-wide viewport gives 2.0.
                        double screenScaleX = (double)drawRect.Width / pageRectScreen.Width;
                        double screenScaleY = (double)drawRect.Height / pageRectScreen.Height;

                        // --- Markups ---
                        if (exportMarkups)
                        {
                        // Each markup becomes at most one annotation, picked by ShapeType; shapes
                        // that fail their size or vertex checks are dropped without a trace.
                        foreach (var mk in pageData.Markups)
                        {
                            // Colour channels are scaled to the 0..1 range that PDF colour arrays
                            // use; for example, R 128 becomes about 0.502.
                            double r = mk.Color.R / 255.0;
                            double g = mk.Color.G / 255.0;
                            double b = mk.Color.B / 255.0;

                            // Rectangles and circles need a positive screen width and height; a
                            // zero-sized shape produces no annotation.
                            if (mk.ShapeType == PinShapeType.Rectangle && mk.ShapeRectScreen.Width > 0 && mk.ShapeRectScreen.Height > 0)
                            {
                                // The converter returns min/max-sorted bounds, so the Rect array
                                // is in the order PDF expects even though the Y axis flips.
                                var rect = ConvertScreenRectToPdfRect(mk.ShapeRectScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);

                                var rectAnnot = new CustomPdfAnnotation(document);
                                // Each annotation is a CustomPdfAnnotation whose Type, Subtype and
                                // other keys are written straight into its element dictionary.
                                rectAnnot.Elements[PdfAnnotation.Keys.Type] = new PdfName(DwgCadStandards.PdfContract.AnnotTypeName);
                                rectAnnot.Elements[PdfAnnotation.Keys.Subtype] = new PdfName(DwgCadStandards.RectangleExportSubtype);
                                rectAnnot.Elements[PdfAnnotation.Keys.Rect] = new PdfArray(document, new PdfItem[] { new PdfReal(rect.minX), new PdfReal(rect.minY), new PdfReal(rect.maxX), new PdfReal(rect.maxY) });
                                rectAnnot.Elements[PdfAnnotation.Keys.C] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                rectAnnot.Elements[DwgCadStandards.PdfContract.ContentsKeyName] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                // Rectangles, circles and polygons use 0.5 opacity, while arrows
                                // and lines use 0.9.
                                rectAnnot.Elements[DwgCadStandards.PdfContract.FillOpacityKeyName] = new PdfReal(0.5);
                                rectAnnot.Elements[DwgCadStandards.PdfContract.AppearanceOpacityKeyName] = new PdfReal(0.5);

                                var rectBorderDict = new PdfDictionary(document);
                                // A non-positive StrokeWidth falls back to 2.0 points.
                                rectBorderDict.Elements[DwgCadStandards.PdfContract.BorderWidthKeyName] = new PdfReal(mk.StrokeWidth > 0 ? mk.StrokeWidth : 2.0);
                                rectBorderDict.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(DwgCadStandards.PdfContract.DashedStyleName);
                                // Dash pattern of 4 on and 3 off; among the markups only the
                                // rectangle border gets a dash array.
                                rectBorderDict.Elements["/D"] = new PdfArray(document, new PdfItem[] { new PdfInteger(4), new PdfInteger(3) });
                                rectAnnot.Elements[PdfAnnotation.Keys.BS] = rectBorderDict;

                                // Annotations are appended to the page's annotation list, so
                                // anything already on the page stays.
                                pdfPage.Annotations.Add(rectAnnot);
                            }
                            else if (mk.ShapeType == PinShapeType.Circle && mk.ShapeRectScreen.Width > 0 && mk.ShapeRectScreen.Height > 0)
                            {
                                var rect = ConvertScreenRectToPdfRect(mk.ShapeRectScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);

                                var circAnnot = new CustomPdfAnnotation(document);
                                circAnnot.Elements[PdfAnnotation.Keys.Type] = new PdfName(DwgCadStandards.PdfContract.AnnotTypeName);
                                circAnnot.Elements[PdfAnnotation.Keys.Subtype] = new PdfName(DwgCadStandards.CircleExportSubtype);
                                circAnnot.Elements[PdfAnnotation.Keys.Rect] = new PdfArray(document, new PdfItem[] { new PdfReal(rect.minX), new PdfReal(rect.minY), new PdfReal(rect.maxX), new PdfReal(rect.maxY) });
                                circAnnot.Elements[PdfAnnotation.Keys.C] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                circAnnot.Elements[DwgCadStandards.PdfContract.ContentsKeyName] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                circAnnot.Elements[DwgCadStandards.PdfContract.FillOpacityKeyName] = new PdfReal(0.5);
                                circAnnot.Elements[DwgCadStandards.PdfContract.AppearanceOpacityKeyName] = new PdfReal(0.5);
                                var circBorderDict = new PdfDictionary(document);
                                circBorderDict.Elements[DwgCadStandards.PdfContract.BorderWidthKeyName] = new PdfReal(mk.StrokeWidth > 0 ? mk.StrokeWidth : 2.0);
                                circBorderDict.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(DwgCadStandards.PdfContract.StyleKeyName);
                                circAnnot.Elements[PdfAnnotation.Keys.BS] = circBorderDict;

                                pdfPage.Annotations.Add(circAnnot);
                            }
                            else if (mk.ShapeType == PinShapeType.Arrow)
                            {
                                // An arrow always exports as one straight segment from
                                // StartPointScreen to EndPointScreen; any vertices are ignored for
                                // this shape.
                                var start = ConvertScreenPointToPdfPoint(mk.StartPointScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
                                var end = ConvertScreenPointToPdfPoint(mk.EndPointScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);

                                // The 5-point margin keeps the Rect from having zero area for
                                // horizontal or vertical segments; for example, (10,100) to
                                // (50,100) gives Rect [5, 95, 55, 105].
                                double minX = Math.Min(start.X, end.X) - 5.0;
                                double minY = Math.Min(start.Y, end.Y) - 5.0;
                                double maxX = Math.Max(start.X, end.X) + 5.0;
                                double maxY = Math.Max(start.Y, end.Y) + 5.0;

                                var lineAnnot = new CustomPdfAnnotation(document);
                                lineAnnot.Elements[PdfAnnotation.Keys.Type] = new PdfName(DwgCadStandards.PdfContract.AnnotTypeName);
                                lineAnnot.Elements[PdfAnnotation.Keys.Subtype] = new PdfName(DwgCadStandards.LineExportSubtype);
                                lineAnnot.Elements[PdfAnnotation.Keys.Rect] = new PdfArray(document, new PdfItem[] { new PdfReal(minX), new PdfReal(minY), new PdfReal(maxX), new PdfReal(maxY) });
                                lineAnnot.Elements[DwgCadStandards.PdfContract.LineKeyName] = new PdfArray(document, new PdfItem[] { new PdfReal(start.X), new PdfReal(start.Y), new PdfReal(end.X), new PdfReal(end.Y) });
                                // Endings apply to the start and end in that order, so the start
                                // gets the open style and the end the closed style.
                                lineAnnot.Elements[DwgCadStandards.PdfContract.LineEndingsKeyName] = new PdfArray(document, new PdfItem[] { new PdfName(DwgCadStandards.PdfContract.LineEndingOpenArrow), new PdfName(DwgCadStandards.PdfContract.LineEndingClosedArrow) });
                                lineAnnot.Elements[PdfAnnotation.Keys.C] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                lineAnnot.Elements[DwgCadStandards.PdfContract.FillOpacityKeyName] = new PdfReal(0.9);
                                lineAnnot.Elements[DwgCadStandards.PdfContract.AppearanceOpacityKeyName] = new PdfReal(0.9);
                                var lineBorderDict = new PdfDictionary(document);
                                // The arrow border width is fixed at 1.2 and ignores StrokeWidth.
                                lineBorderDict.Elements[DwgCadStandards.PdfContract.BorderWidthKeyName] = new PdfReal(1.2);
                                lineBorderDict.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(DwgCadStandards.PdfContract.StyleKeyName);
                                lineAnnot.Elements[PdfAnnotation.Keys.BS] = lineBorderDict;

                                pdfPage.Annotations.Add(lineAnnot);
                            }
                            else if (mk.ShapeType == PinShapeType.Line)
                            {
                                // With two or more vertices the line exports as a polyline;
                                // otherwise it falls back to the start/end pair, like an arrow but
                                // without line endings.
                                if (mk.VerticesScreen != null && mk.VerticesScreen.Count >= 2)
                                {
                                    var lineAnnot = new CustomPdfAnnotation(document);
                                    lineAnnot.Elements[PdfAnnotation.Keys.Type] = new PdfName(DwgCadStandards.PdfContract.AnnotTypeName);
                                    lineAnnot.Elements[PdfAnnotation.Keys.Subtype] = new PdfName(DwgCadStandards.PolyLineExportSubtype);

                                    var verticesPdf = new PdfArray(document);
                                    // The bounds start at the extremes so the first vertex
                                    // replaces them; the count check above guarantees at least two
                                    // vertices.
                                    double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
                                    foreach (var vScreen in mk.VerticesScreen)
                                    {
                                        var vPdf = ConvertScreenPointToPdfPoint(vScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
                                        // Vertices are stored flat as x1 y1 x2 y2 and so on, in
                                        // the order given.
                                        verticesPdf.Elements.Add(new PdfReal(vPdf.X));
                                        verticesPdf.Elements.Add(new PdfReal(vPdf.Y));
                                        if (vPdf.X < minX) minX = vPdf.X;
                                        if (vPdf.Y < minY) minY = vPdf.Y;
                                        if (vPdf.X > maxX) maxX = vPdf.X;
                                        if (vPdf.Y > maxY) maxY = vPdf.Y;
                                    }

                                    lineAnnot.Elements[DwgCadStandards.PdfContract.VerticesKeyName] = verticesPdf;
                                    // The same 5-point margin used for straight lines is applied
                                    // around the vertex bounds.
                                    lineAnnot.Elements[PdfAnnotation.Keys.Rect] = new PdfArray(document, new PdfItem[] { new PdfReal(minX - 5.0), new PdfReal(minY - 5.0), new PdfReal(maxX + 5.0), new PdfReal(maxY + 5.0) });
                                    lineAnnot.Elements[PdfAnnotation.Keys.C] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                    lineAnnot.Elements[DwgCadStandards.PdfContract.FillOpacityKeyName] = new PdfReal(0.9);
                                    lineAnnot.Elements[DwgCadStandards.PdfContract.AppearanceOpacityKeyName] = new PdfReal(0.9);
                                    var lineBorderDict = new PdfDictionary(document);
                                    lineBorderDict.Elements[DwgCadStandards.PdfContract.BorderWidthKeyName] = new PdfReal(mk.StrokeWidth > 0 ? mk.StrokeWidth : 2.0);
                                    lineBorderDict.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(DwgCadStandards.PdfContract.StyleKeyName);
                                    lineAnnot.Elements[PdfAnnotation.Keys.BS] = lineBorderDict;
                                    pdfPage.Annotations.Add(lineAnnot);
                                }
                                else
                                {
                                    // A Line with fewer than two vertices relies on
                                    // StartPointScreen and EndPointScreen instead.
                                    var start = ConvertScreenPointToPdfPoint(mk.StartPointScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
                                    var end = ConvertScreenPointToPdfPoint(mk.EndPointScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);

                                    double minX = Math.Min(start.X, end.X) - 5.0;
                                    double minY = Math.Min(start.Y, end.Y) - 5.0;
                                    double maxX = Math.Max(start.X, end.X) + 5.0;
                                    double maxY = Math.Max(start.Y, end.Y) + 5.0;

                                    var lineAnnot = new CustomPdfAnnotation(document);
                                    lineAnnot.Elements[PdfAnnotation.Keys.Type] = new PdfName(DwgCadStandards.PdfContract.AnnotTypeName);
                                    lineAnnot.Elements[PdfAnnotation.Keys.Subtype] = new PdfName(DwgCadStandards.LineExportSubtype);
                                    lineAnnot.Elements[PdfAnnotation.Keys.Rect] = new PdfArray(document, new PdfItem[] { new PdfReal(minX), new PdfReal(minY), new PdfReal(maxX), new PdfReal(maxY) });
                                    lineAnnot.Elements[DwgCadStandards.PdfContract.LineKeyName] = new PdfArray(document, new PdfItem[] { new PdfReal(start.X), new PdfReal(start.Y), new PdfReal(end.X), new PdfReal(end.Y) });
                                    lineAnnot.Elements[PdfAnnotation.Keys.C] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                    lineAnnot.Elements[DwgCadStandards.PdfContract.FillOpacityKeyName] = new PdfReal(0.9);
                                    lineAnnot.Elements[DwgCadStandards.PdfContract.AppearanceOpacityKeyName] = new PdfReal(0.9);
                                    var lineBorderDict = new PdfDictionary(document);
                                    lineBorderDict.Elements[DwgCadStandards.PdfContract.BorderWidthKeyName] = new PdfReal(mk.StrokeWidth > 0 ? mk.StrokeWidth : 2.0);
                                    lineBorderDict.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(DwgCadStandards.PdfContract.StyleKeyName);
                                    lineAnnot.Elements[PdfAnnotation.Keys.BS] = lineBorderDict;

                                    pdfPage.Annotations.Add(lineAnnot);
                                }
                            }
                            else if (mk.ShapeType == PinShapeType.Polygon || mk.ShapeType == PinShapeType.Cloud)
                            {
                                // Polygons and clouds need at least three vertices; with fewer,
                                // nothing is written for this markup.
                                if (mk.VerticesScreen != null && mk.VerticesScreen.Count >= 3)
                                {
                                    var polyAnnot = new CustomPdfAnnotation(document);
                                    polyAnnot.Elements[PdfAnnotation.Keys.Type] = new PdfName(DwgCadStandards.PdfContract.AnnotTypeName);
                                    polyAnnot.Elements[PdfAnnotation.Keys.Subtype] = new PdfName(DwgCadStandards.PolygonExportSubtype);

                                    var verticesPdf = new PdfArray(document);
                                    double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
                                    foreach (var vScreen in mk.VerticesScreen)
                                    {
                                        var vPdf = ConvertScreenPointToPdfPoint(vScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
                                        verticesPdf.Elements.Add(new PdfReal(vPdf.X));
                                        verticesPdf.Elements.Add(new PdfReal(vPdf.Y));
                                        if (vPdf.X < minX) minX = vPdf.X;
                                        if (vPdf.Y < minY) minY = vPdf.Y;
                                        if (vPdf.X > maxX) maxX = vPdf.X;
                                        if (vPdf.Y > maxY) maxY = vPdf.Y;
                                    }

                                    polyAnnot.Elements[DwgCadStandards.PdfContract.VerticesKeyName] = verticesPdf;
                                    polyAnnot.Elements[PdfAnnotation.Keys.Rect] = new PdfArray(document, new PdfItem[] { new PdfReal(minX - 5.0), new PdfReal(minY - 5.0), new PdfReal(maxX + 5.0), new PdfReal(maxY + 5.0) });
                                    polyAnnot.Elements[PdfAnnotation.Keys.C] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                    polyAnnot.Elements[DwgCadStandards.PdfContract.ContentsKeyName] = new PdfArray(document, new PdfItem[] { new PdfReal(r), new PdfReal(g), new PdfReal(b) });
                                    polyAnnot.Elements[DwgCadStandards.PdfContract.FillOpacityKeyName] = new PdfReal(0.5);
                                    polyAnnot.Elements[DwgCadStandards.PdfContract.AppearanceOpacityKeyName] = new PdfReal(0.5);

                                    // A cloud is written as the same polygon plus a border-effect
                                    // dictionary with intensity 1.2.
                                    if (mk.ShapeType == PinShapeType.Cloud)
                                    {
                                        var borderEffect = new PdfDictionary(document);
                                        borderEffect.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(PdfAnnotation.Keys.C);
                                        borderEffect.Elements[DwgCadStandards.PdfContract.IntensityKeyName] = new PdfReal(1.2);
                                        polyAnnot.Elements[DwgCadStandards.PdfContract.BorderEffectKeyName] = borderEffect;
                                    }

                                    var polyBorderDict = new PdfDictionary(document);
                                    polyBorderDict.Elements[DwgCadStandards.PdfContract.BorderWidthKeyName] = new PdfReal(mk.StrokeWidth > 0 ? mk.StrokeWidth : 2.0);
                                    polyBorderDict.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(DwgCadStandards.PdfContract.StyleKeyName);
                                    polyAnnot.Elements[PdfAnnotation.Keys.BS] = polyBorderDict;

                                    pdfPage.Annotations.Add(polyAnnot);
                                }
                            }
                        }
                        } // end if (exportMarkups)

                        // --- Callouts ---
                        if (exportCallouts)
                        {
                        // For each callout, the pin point, the edge point and the box are
                        // converted first, and everything else is derived from those three in PDF
                        // space.
                        foreach (var c in pageData.Callouts)
                        {
                            // PinPointScreen becomes the anchor the arrow points at, and
                            // EdgePointScreen becomes the end of the leader at the text box.
                            var anchor = ConvertScreenPointToPdfPoint(c.PinPointScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
                            var leader = ConvertScreenPointToPdfPoint(c.EdgePointScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
                            var boxRect = ConvertScreenRectToPdfRect(c.BoxRectScreen, pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
                            // The knee is the midpoint of anchor and leader, so the three
                            // callout-line points lie on one straight segment.
                            var knee = new PointD((anchor.X + leader.X) / 2.0, (anchor.Y + leader.Y) / 2.0);

                            // The annotation Rect is the union of anchor, knee, leader and box,
                            // padded by 8 points. For example, anchor (100,100), leader (200,150)
                            // and a box spanning 200..300 by 140..200 give Rect [92, 92, 308,
                            // 208].
                            double pad = 8.0;
                            double minXPdf = Math.Min(Math.Min(Math.Min(anchor.X, knee.X), leader.X), boxRect.minX) - pad;
                            double minYPdf = Math.Min(Math.Min(Math.Min(anchor.Y, knee.Y), leader.Y), boxRect.minY) - pad;
                            double maxXPdf = Math.Max(Math.Max(Math.Max(anchor.X, knee.X), leader.X), boxRect.maxX) + pad;
                            double maxYPdf = Math.Max(Math.Max(Math.Max(anchor.Y, knee.Y), leader.Y), boxRect.maxY) + pad;
                            // Only MinX and MaxY are kept, because they are the origin for the
                            // shift and flip into form coordinates.
                            var bounds = new CalloutBounds { MinX = minXPdf, MaxY = maxYPdf };

                            // The appearance form has the Rect's size; in the example above that
                            // is 216 by 116.
                            double apW = maxXPdf - minXPdf;
                            double apH = maxYPdf - minYPdf;
                            // These gaps between the Rect and the box are written to the
                            // rect-differences entry in the order left, bottom, right, top; in the
                            // example they are 108, 48, 8 and 8.
                            double boxOffsetX = boxRect.minX - minXPdf;
                            double boxOffsetY = boxRect.minY - minYPdf;
                            double boxOffsetTop = maxYPdf - boxRect.maxY;
                            double boxOffsetRight = maxXPdf - boxRect.maxX;

                            var calloutAnnot = new CustomPdfAnnotation(document);
                            calloutAnnot.Elements[PdfAnnotation.Keys.Type] = new PdfName(DwgCadStandards.PdfContract.AnnotTypeName);
                            calloutAnnot.Elements[PdfAnnotation.Keys.Subtype] = new PdfName(DwgCadStandards.FreeTextExportSubtype);
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.IntentKeyName] = new PdfName(DwgCadStandards.FreeTextCalloutIntent);
                            calloutAnnot.Elements[PdfAnnotation.Keys.Rect] = new PdfArray(document, new PdfItem[] { new PdfReal(minXPdf), new PdfReal(minYPdf), new PdfReal(maxXPdf), new PdfReal(maxYPdf) });
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.RectDifferencesKeyName] = new PdfArray(document, new PdfItem[] { new PdfReal(boxOffsetX), new PdfReal(boxOffsetY), new PdfReal(boxOffsetRight), new PdfReal(boxOffsetTop) });
                            // The callout line runs anchor, knee, leader, so the single ending
                            // style applies at the anchor, the first point.
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.CalloutLineKeyName] = new PdfArray(document, new PdfItem[] {
                                new PdfReal(anchor.X), new PdfReal(anchor.Y),
                                new PdfReal(knee.X), new PdfReal(knee.Y),
                                new PdfReal(leader.X), new PdfReal(leader.Y) });
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.LineEndingsKeyName] = new PdfName(DwgCadStandards.PdfContract.LineEndingClosedArrow);

                            // Plain-text contents are the title, the separator, the optional
                            // trimmed note, then one line per task.
                            var sb = new StringBuilder();
                            sb.AppendLine(c.Title);
                            sb.AppendLine(DwgCadStandards.Callout.Separator);
                            if (!string.IsNullOrWhiteSpace(c.Note))
                                sb.AppendLine(c.Note.Trim());

                            foreach (var task in c.Tasks)
                            {
                                // Plain text indents six spaces per IndentLevel, with negatives
                                // counted as zero; for example, level 2 gives 12 spaces.
                                var taskIndent = new string(' ', Math.Max(0, task.IndentLevel) * 6);
                                var assignee = !string.IsNullOrWhiteSpace(task.Assignee) ? DwgCadStandards.Callout.TaskAssigneePrefix + task.Assignee.Trim() : DwgCadStandards.Callout.TaskNoAssignee;
                                // The due text is the prefix, the formatted date and a closing
                                // bracket, or the no-date constant when EffectiveEndDate is null.
                                var dueDate = task.EffectiveEndDate.HasValue ? $"{DwgCadStandards.Callout.TaskDuePrefix}{task.EffectiveEndDate.Value.ToString(DwgCadStandards.Callout.TaskDueFormat)}]" : DwgCadStandards.Callout.TaskNoDueDate;
                                sb.AppendLine($"{taskIndent}{DwgCadStandards.Callout.TaskCheckBoxChar}{task.Title}{assignee}{dueDate}");
                            }
                            // TrimEnd drops the newline left by the last AppendLine, so the
                            // contents don't end in an empty line.
                            calloutAnnot.Elements[PdfAnnotation.Keys.Contents] = new PdfString(sb.ToString().TrimEnd());

                            // The rich text is built separately with XML escaping, while the plain
                            // text above uses the raw title and assignee.
                            var richText = ConvertToPdfRichText(c);
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.RichContentsKeyName] = new PdfString(richText);

                            double bgR = c.BorderColor.R / 255.0;
                            double bgG = c.BorderColor.G / 255.0;
                            double bgB = c.BorderColor.B / 255.0;
                            string htmlColor = System.Drawing.ColorTranslator.ToHtml(c.BorderColor);

                            calloutAnnot.Elements["/DA"] = new PdfString($"{bgR.ToString(DwgCadStandards.PdfContract.DaValueFormat)} {bgG.ToString(DwgCadStandards.PdfContract.DaValueFormat)} {bgB.ToString(DwgCadStandards.PdfContract.DaValueFormat)} {DwgCadStandards.PdfContract.DaRgFillOperator}");
                            calloutAnnot.Elements["/DS"] = new PdfString(
                                $"{DwgCadStandards.PdfContract.DsColorDirectiveOpen}{htmlColor}{DwgCadStandards.PdfContract.DsColorDirectiveClose}");

                            calloutAnnot.Elements[PdfAnnotation.Keys.C] = new PdfArray(document, new PdfItem[] { new PdfReal(bgR), new PdfReal(bgG), new PdfReal(bgB) });
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.ContentsKeyName] = new PdfArray(document, new PdfItem[] { new PdfReal(1), new PdfReal(1), new PdfReal(1) });

                            var borderDict = new PdfDictionary(document);
                            // A non-positive BorderWidth falls back to 1.0 in this border
                            // dictionary but to 1.2 for the drawn pen below.
                            borderDict.Elements[DwgCadStandards.PdfContract.BorderWidthKeyName] = new PdfReal(c.BorderWidth > 0 ? c.BorderWidth : 1.0);
                            borderDict.Elements[DwgCadStandards.PdfContract.StyleKeyName] = new PdfName(DwgCadStandards.PdfContract.StyleKeyName);
                            calloutAnnot.Elements[PdfAnnotation.Keys.BS] = borderDict;

                            // Opacity is clamped to 0.2..1.0; for example, 0.05 becomes 0.2 and
                            // 1.5 becomes 1.0.
                            double opacity = Math.Clamp(c.FillOpacity, 0.2, 1.0);
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.FillOpacityKeyName] = new PdfReal(opacity);
                            calloutAnnot.Elements[DwgCadStandards.PdfContract.AppearanceOpacityKeyName] = new PdfReal(opacity);
                            // Flag value 4 is the Print bit of the PDF annotation flags.
                            calloutAnnot.Elements[PdfAnnotation.Keys.F] = new PdfInteger(4);
                            calloutAnnot.Elements["/DS"] = new PdfString(DwgCadStandards.PdfContract.DefaultStyleString);
                            calloutAnnot.Elements["/DA"] = new PdfString(DwgCadStandards.PdfContract.TimesRomanLabel);

                            // Any exception while building the appearance is swallowed; the
                            // annotation is still added below, only without an /AP entry.
                            try
                            {
                                // The resolver has to be in place before the XFont objects below
                                // are created.
                                EnsureFontResolverInitialized();
                                // The form is sized to the annotation Rect, so its top-left corner
                                // matches the Rect's top-left after the Y flip.
                                var xForm = new XForm(document, XUnit.FromPoint(apW), XUnit.FromPoint(apH));
                                using (var xgfx = XGraphics.FromForm(xForm))
                                {
                                    // XGraphics puts the origin at the top left with Y growing
                                    // downward, so PDF points are shifted by MinX and flipped
                                    // against MaxY. In the example the anchor (100,100) becomes
                                    // (8,108).
                                    XPoint anchorXPdf = new XPoint(ToXPoint(anchor.X, ref bounds), ToYPoint(anchor.Y, ref bounds));
                                    XPoint kneeXPdf = new XPoint(ToXPoint(knee.X, ref bounds), ToYPoint(knee.Y, ref bounds));
                                    XPoint leaderXPdf = new XPoint(ToXPoint(leader.X, ref bounds), ToYPoint(leader.Y, ref bounds));

                                    // The box's top edge comes from maxY because of the flip; in
                                    // the example the box lands at (108, 8) with a size of 100 by
                                    // 60.
                                    double boxLeftX = ToXPoint(boxRect.minX, ref bounds);
                                    double boxTopY = ToYPoint(boxRect.maxY, ref bounds);
                                    double boxWidth = boxRect.maxX - boxRect.minX;
                                    double boxHeight = boxRect.maxY - boxRect.minY;

                                    XRect xBoxRect = new XRect(boxLeftX, boxTopY, boxWidth, boxHeight);

                                    XColor xBorderColor = XColor.FromArgb(c.BorderColor.R, c.BorderColor.G, c.BorderColor.B);
                                    double strokeW = c.BorderWidth > 0 ? c.BorderWidth : 1.2;
                                    XPen xPen = new XPen(xBorderColor, strokeW);

                                    // The leader is drawn as two segments through the knee,
                                    // matching the callout-line points.
                                    xgfx.DrawLine(xPen, leaderXPdf, kneeXPdf);
                                    xgfx.DrawLine(xPen, kneeXPdf, anchorXPdf);

                                    // The arrowhead points along the knee-to-anchor direction. The
                                    // length check skips it when anchor and leader coincide, since
                                    // the knee then equals the anchor and the direction is
                                    // undefined.
                                    double vecX = anchorXPdf.X - kneeXPdf.X;
                                    double vecY = anchorXPdf.Y - kneeXPdf.Y;
                                    double len = Math.Sqrt(vecX * vecX + vecY * vecY);
                                    if (len > 0.001)
                                    {
                                        double normX = vecX / len;
                                        double normY = vecY / len;
                                        // The arrowhead is a triangle 5 long and 5 wide: the base
                                        // sits 5 back from the tip, and the two corners sit 2.5 to
                                        // each side along the perpendicular. For example,
                                        // direction (0.6, 0.8) puts the base at tip minus (3, 4)
                                        // and the corners at base plus or minus (-2, 1.5).
                                        double arrowLen = 5.0;
                                        double arrowHalf = 2.5;
                                        double perpX = -normY;
                                        double perpY = normX;

                                        XPoint arrowTip = anchorXPdf;
                                        XPoint arrowBase = new XPoint(arrowTip.X - normX * arrowLen, arrowTip.Y - normY * arrowLen);
                                        XPoint arrowLeft = new XPoint(arrowBase.X + perpX * arrowHalf, arrowBase.Y + perpY * arrowHalf);
                                        XPoint arrowRight = new XPoint(arrowBase.X - perpX * arrowHalf, arrowBase.Y - perpY * arrowHalf);

                                        XSolidBrush arrowBrush = new XSolidBrush(xBorderColor);
                                        xgfx.DrawPolygon(arrowBrush, new XPoint[] { arrowTip, arrowLeft, arrowRight }, XFillMode.Winding);
                                    }

                                    // The white fill is drawn after the leader, so any part of the
                                    // leader inside the box is covered; the border is then stroked
                                    // on top.
                                    XSolidBrush fillBrush = new XSolidBrush(XColor.FromArgb(255, 255, 255));
                                    xgfx.DrawRectangle(fillBrush, xBoxRect);
                                    xgfx.DrawRectangle(xPen, xBoxRect);

                                    // Clipping to the box inset by one point per side keeps text
                                    // off the border, and Save/Restore limit the clip to the text
                                    // drawing. Math.Max keeps the clip size non-negative for boxes
                                    // under two points.
                                    var state = xgfx.Save();
                                    xgfx.IntersectClip(new XRect(boxLeftX + 1.0, boxTopY + 1.0, Math.Max(0, boxWidth - 2.0), Math.Max(0, boxHeight - 2.0)));

                                    // Font sizes and line spacing scale with CalloutFontScale; for
                                    // example, 1.5 gives 12.75 pt bold and 11.25 pt regular.
                                    float calloutScale = AppSettings.CalloutFontScale;
                                    var fontBold = new XFont(DwgCadStandards.Callout.FontFamily, 8.5 * calloutScale, XFontStyleEx.Bold);
                                    var fontRegular = new XFont(DwgCadStandards.Callout.FontFamily, 7.5 * calloutScale, XFontStyleEx.Regular);
                                    // The title brush uses the border colour.
                                    var blackBrush = new XSolidBrush(xBorderColor);

                                    double innerInset = 6.0;
                                    double drawX = boxLeftX + innerInset;
                                    // At scale 1 the title baseline is 12 below the box top, the
                                    // rule 4 below that, the note 10 further, and each task
                                    // another 10. For example, top 8 gives title 20, rule 24, note
                                    // 34 and first task 44, or 34 when there is no note.
                                    double drawY = boxTopY + 12.0 * calloutScale;

                                    xgfx.DrawString(c.Title, fontBold, blackBrush, drawX, drawY);
                                    drawY += 4.0;

                                    XPen rulePen = new XPen(XColor.FromArgb(210, 210, 210), 0.6);
                                    xgfx.DrawLine(rulePen, boxLeftX + innerInset, drawY, xBoxRect.Right - innerInset, drawY);

                                    if (!string.IsNullOrWhiteSpace(c.Note))
                                    {
                                        drawY += 10.0 * calloutScale;
                                        // Empty, DarkGray or Gray text colours are drawn as black;
                                        // any other TextColor is used as it is.
                                        XBrush noteBrush = (c.TextColor.IsEmpty || c.TextColor == Color.DarkGray || c.TextColor == Color.Gray) 
                                            ? (XBrush)XBrushes.Black 
                                            : new XSolidBrush(XColor.FromArgb(c.TextColor.R, c.TextColor.G, c.TextColor.B));
                                        xgfx.DrawString(c.Note.Trim(), fontRegular, noteBrush, drawX, drawY);
                                    }

                                    foreach (var task in c.Tasks)
                                    {
                                        drawY += 10.0 * calloutScale;
                                        // Drawn indentation is 12 points per IndentLevel, not the
                                        // six spaces used in the plain text.
                                        double indentX = Math.Max(0, task.IndentLevel) * 12.0;

                                        string isoDate = task.EffectiveEndDate.HasValue ? $"{DwgCadStandards.Callout.TaskDuePrefix}{task.EffectiveEndDate.Value.ToString(DwgCadStandards.Callout.TaskDueFormat)}]" : DwgCadStandards.Callout.TaskNoDueDate;
                                        string assigneeText = !string.IsNullOrWhiteSpace(task.Assignee) ? DwgCadStandards.Callout.TaskAssigneePrefix + task.Assignee.Trim() : DwgCadStandards.Callout.TaskNoAssignee;
                                        string checkbox = DwgCadStandards.Callout.TaskCheckBoxChar;
                                        string titleText = checkbox + task.Title + assigneeText + isoDate;

                                        // Task lines are drawn in black on a single line each;
                                        // text past the box edge is cut off by the clip.
                                        xgfx.DrawString(titleText, fontRegular, XBrushes.Black, drawX + indentX, drawY);
                                    }

                                    xgfx.Restore(state);
                                }

                                // The PDF form object behind the XForm is read by reflection using
                                // a property name from DwgCadStandards. If that property is absent
                                // or isn't a PdfDictionary, no appearance is attached.
                                var pdfFormTemplate = xForm.GetType().GetProperty(DwgCadStandards.PdfContract.FormPdfFormPropertyName, 
                                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)?.GetValue(xForm) as PdfDictionary;

                                // The appearance dictionary refers to the form by its indirect
                                // reference, so a form without one isn't used.
                                if (pdfFormTemplate != null && pdfFormTemplate.Reference != null)
                                {
                                    var apDict = new PdfDictionary(document);
                                    apDict.Elements[DwgCadStandards.PdfContract.NormalGlyph] = pdfFormTemplate.Reference;
                                    calloutAnnot.Elements[PdfAnnotation.Keys.AP] = apDict;
                                }
                            }
                            catch (Exception) { }

                            // The callout annotation is added whether or not the appearance step
                            // succeeded.
                            pdfPage.Annotations.Add(calloutAnnot);
                        }
                        } // end if (exportCallouts)
                    }

                    // Overwrites the source path in a single save after all pages, so an exception
                    // anywhere earlier leaves the file on disk as it was.
                    document.Save(pdfFilePath);
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Set once the resolver setup has been attempted, even if it threw, so later calls skip
        /// the lock entirely.
        /// </summary>
        private static bool _fontResolverInitialized;
        private static readonly object _fontInitLock = new object();

        /// <summary>
        /// Double-checked: the unlocked test is the fast path, and the second test inside the lock
        /// stops two threads from both running the setup.
        /// </summary>
        private static void EnsureFontResolverInitialized()
        {
            if (_fontResolverInitialized) return;
            lock (_fontInitLock)
            {
                if (_fontResolverInitialized) return;
                try
                {
                    // A resolver installed elsewhere is kept; JapaneseFontResolver is installed
                    // only when none is set.
                    if (PdfSharp.Fonts.GlobalFontSettings.FontResolver == null)
                    {
                        PdfSharp.Fonts.GlobalFontSettings.FontResolver = new JapaneseFontResolver();
                    }
                }
                catch { }
                _fontResolverInitialized = true;
            }
        }

        /// <summary>
        /// Maps a screen point into the draw rectangle, then into PDF points with a Y flip against
        /// the PageBounds height. For example, with the viewport at (100,50), the draw rectangle at
        /// (0,0), screen scale 2, PageBounds height 1400 and scale 0.5, point (350,400) gives
        /// canvas (500,700) and PDF (250,350).
        /// </summary>
        private static PointD ConvertScreenPointToPdfPoint(
            PointF screenPoint,
            FloorPlanPageAnnotationData pageData,
            PdfPage pdfPage,
            Rectangle drawRect,
            Rectangle pageRectScreen,
            double scaleX,
            double scaleY,
            double screenScaleX,
            double screenScaleY)
        {
            // drawRect's offset is added before scaling, so the intermediate value is in the draw
            // rectangle's space, which the scale factors treat as PageBounds units.
            double pdfCanvasX = drawRect.X + (screenPoint.X - pageRectScreen.X) * screenScaleX;
            double pdfCanvasYTop = drawRect.Y + (screenPoint.Y - pageRectScreen.Y) * screenScaleY;
            
            double pdfXPoint = pdfCanvasX * scaleX;
            // PDF Y grows upward, so the distance from the bottom of PageBounds is used; canvas Y
            // 0 lands at the top of the page.
            double pdfYPoint = ((double)pageData.PageBounds.Height - pdfCanvasYTop) * scaleY;
            return new PointD(pdfXPoint, pdfYPoint);
        }

        /// <summary>
        /// Converts two opposite corners and re-sorts them, because the Y flip turns the screen top
        /// into the larger PDF Y. For example, corners that map to (10,300) and (60,250) return
        /// (10, 250, 60, 300).
        /// </summary>
        private static (double minX, double minY, double maxX, double maxY) ConvertScreenRectToPdfRect(
            Rectangle rectScreen,
            FloorPlanPageAnnotationData pageData,
            PdfPage pdfPage,
            Rectangle drawRect,
            Rectangle pageRectScreen,
            double scaleX,
            double scaleY,
            double screenScaleX,
            double screenScaleY)
        {
            var topLeft = ConvertScreenPointToPdfPoint(new PointF(rectScreen.Left, rectScreen.Top), pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);
            var bottomRight = ConvertScreenPointToPdfPoint(new PointF(rectScreen.Right, rectScreen.Bottom), pageData, pdfPage, drawRect, pageRectScreen, scaleX, scaleY, screenScaleX, screenScaleY);

            double minX = Math.Min(topLeft.X, bottomRight.X);
            double maxX = Math.Max(topLeft.X, bottomRight.X);
            double minY = Math.Min(topLeft.Y, bottomRight.Y);
            double maxY = Math.Max(topLeft.Y, bottomRight.Y);

            return (minX, minY, maxX, maxY);
        }

        /// <summary>
        /// Shifts an X into the callout form, measured from the Rect's left edge.
        /// </summary>
        private static double ToXPoint(double pdfX, ref CalloutBounds bounds)
        {
            return pdfX - bounds.MinX;
        }

        /// <summary>
        /// Flips a Y into the callout form, measured downward from the Rect's top edge.
        /// </summary>
        private static double ToYPoint(double pdfY, ref CalloutBounds bounds)
        {
            return bounds.MaxY - pdfY;
        }

        /// <summary>
        /// Builds the XHTML body for the rich-text entry: a bold title in the border colour, a grey
        /// 6 pt rule of 14 repeated characters, an optional italic note, then one paragraph per
        /// task. Title, note, task title and assignee go through XmlEscapeText.
        /// ColorTranslator.ToHtml may return a colour name such as Red rather than a hex value.
        /// </summary>
        private static string ConvertToPdfRichText(NativeCalloutData c)
        {
            string htmlColor = System.Drawing.ColorTranslator.ToHtml(c.BorderColor);
            string safeTitle = XmlEscapeText(c.Title);

            var rt = new StringBuilder();
            rt.Append(@"<?xml version=""1.0""?><body xmlns=""http://www.w3.org/1999/xhtml"" xmlns:xfa=""http://www.xfa.org/schema/xfa-data/1.0/"" xfa:APIVersion=""Acrobat:24.2.0"" xfa:spec=""2.1"" style=""text-align:top;font-style:italic;font-weight:normal;color:#000000;font-variant:normal;font-stretch:normal;"">");
            // Line 1: Bold Title in border color
            rt.Append($@"<p style=""font-weight:bold;font-style:normal;color:{htmlColor};"">{safeTitle}</p>");
            // Line 2: Separator rule
            string rule = string.Concat(System.Linq.Enumerable.Repeat("─", 14));
            rt.Append($@"<p style=""font-weight:normal;font-style:normal;color:#b4b4b4;font-size:6.0pt;"">{rule}</p>");

            // Line 3: Note
            if (!string.IsNullOrWhiteSpace(c.Note))
            {
                var safeNote = XmlEscapeText(c.Note.Trim());
                // The note colour follows the same rule as the drawn appearance: empty, DarkGray
                // or Gray switch to the NoteColor constant.
                var noteColor = (c.TextColor.IsEmpty || c.TextColor == Color.DarkGray || c.TextColor == Color.Gray) ? DwgCadStandards.RichText.NoteColor : System.Drawing.ColorTranslator.ToHtml(c.TextColor);
                rt.Append($@"<p style=""font-weight:normal;font-style:italic;color:{noteColor};""><span style=""font-style:italic;"">{safeNote}</span></p>");
            }

            // Task lines
            foreach (var task in c.Tasks)
            {
                // Rich text indents one non-breaking-space entity per IndentLevel, with negatives
                // counted as zero.
                var taskIndent = string.Concat(System.Linq.Enumerable.Repeat("&#160;", Math.Max(0, task.IndentLevel)));
                var title = XmlEscapeText(task.Title);
                var assignee = !string.IsNullOrWhiteSpace(task.Assignee) ? DwgCadStandards.Callout.TaskAssigneePrefix + XmlEscapeText(task.Assignee.Trim()) : DwgCadStandards.Callout.TaskNoAssignee;
                // The due date isn't escaped; it comes from the fixed format in DwgCadStandards.
                var dueDate = task.EffectiveEndDate.HasValue ? $"{DwgCadStandards.Callout.TaskDuePrefix}{task.EffectiveEndDate.Value.ToString(DwgCadStandards.Callout.TaskDueFormat)}]" : DwgCadStandards.Callout.TaskNoDueDate;
                rt.Append($@"<p style=""font-weight:normal;font-style:italic;color:#000000;margin-top:1pt;margin-bottom:1pt;"">{taskIndent}<span style=""font-variant:normal;font-stretch:normal;vertical-align:baseline;color:#000000;"">&#9744;</span><span style=""font-style:normal;"">{title}</span>{assignee}{dueDate}</p>");
            }

            rt.Append("</body>");
            return rt.ToString();
        }

        /// <summary>
        /// Escapes the five XML special characters and writes each character above 127 as a decimal
        /// character reference, for example é becomes &amp;#233;; other ASCII characters pass
        /// through unchanged.
        /// </summary>
        private static string XmlEscapeText(string raw)
        {
            if (string.IsNullOrEmpty(raw)) return DwgCadStandards.Callout.TaskNoDueDate;
            var sb = new StringBuilder();
            foreach (var ch in raw)
            {
                switch (ch)
                {
                    case '&': sb.Append("&amp;"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '"': sb.Append("&quot;"); break;
                    case '\'': sb.Append("&apos;"); break;
                    default:
                        if (ch > 127)
                        {
                            sb.Append("&#").Append((int)ch).Append(';');
                        }
                        else
                        {
                            sb.Append(ch);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Holds just the two Rect edges that the X shift and Y flip need, and is passed by ref to
        /// both converters.
        /// </summary>
        private struct CalloutBounds
        {
            public double MinX;
            public double MaxY;
        }
    }
}
