namespace Zalroren.Services
{
    /// <summary>
    /// Names and texts of the editable PDF annotations that PdfAnnotationService writes: PDF dictionary keys,
    /// annotation subtypes (PDF 1.7, 12.5) and the text of a callout.
    /// </summary>
    public static class DwgCadStandards
    {
        public const string RectangleExportSubtype = "/Square";
        public const string CircleExportSubtype = "/Circle";
        public const string LineExportSubtype = "/Line";
        public const string PolyLineExportSubtype = "/PolyLine";
        public const string PolygonExportSubtype = "/Polygon";
        public const string FreeTextExportSubtype = "/FreeText";
        public const string FreeTextCalloutIntent = "/FreeTextCallout";

        public static class PdfContract
        {
            public const string AnnotTypeName = "/Annot";
            // interior colour of squares, circles, polygons and the callout box
            public const string ContentsKeyName = "/IC";
            public const string FillOpacityKeyName = "/CA";
            public const string AppearanceOpacityKeyName = "/ca";
            public const string BorderWidthKeyName = "/W";
            // the border style key, and also its value "solid"
            public const string StyleKeyName = "/S";
            public const string DashedStyleName = "/D";
            public const string BorderEffectKeyName = "/BE";
            public const string IntensityKeyName = "/I";
            public const string IntentKeyName = "/IT";
            public const string RectDifferencesKeyName = "/RD";
            public const string CalloutLineKeyName = "/CL";
            public const string LineKeyName = "/L";
            public const string LineEndingsKeyName = "/LE";
            public const string LineEndingOpenArrow = "/OpenArrow";
            public const string LineEndingClosedArrow = "/ClosedArrow";
            public const string VerticesKeyName = "/Vertices";
            public const string RichContentsKeyName = "/RC";
            public const string NormalGlyph = "/N";
            // the default appearance (/DA) colour: "r g b rg"
            public const string DaValueFormat = "0.###";
            public const string DaRgFillOperator = "rg";
            // the default style (/DS) of the callout text
            public const string DsColorDirectiveOpen = "font: 9pt Helvetica; text-align:left; color:";
            public const string DsColorDirectiveClose = ";";
            public const string DefaultStyleString = "font: 9pt Times New Roman; text-align:left; color:#000000";
            public const string TimesRomanLabel = "/TiRo 9 Tf 0 0 0 rg";
            // non-public property of PDFsharp's XForm that holds its form XObject
            public const string FormPdfFormPropertyName = "PdfForm";
        }

        public static class Callout
        {
            // resolved by JapaneseFontResolver
            public const string FontFamily = "DejaVu Sans";
            public const string Separator = "──────────────";
            public const string TaskCheckBoxChar = "☐ ";
            public const string TaskAssigneePrefix = " @";
            public const string TaskNoAssignee = "";
            // followed by the date and "]"
            public const string TaskDuePrefix = " [";
            public const string TaskDueFormat = "dd/MM/yyyy";
            public const string TaskNoDueDate = "";
        }

        public static class RichText
        {
            public const string NoteColor = "#555555";
        }
    }
}
