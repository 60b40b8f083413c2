namespace Zalroren.Services;

/// <summary>Options of the Excel report: the same choices as the PDF report (ExcelService reads the sheets, report parts and meeting minutes).</summary>
public class ExcelExportOptions : PdfExportOptions
{
}
