using System.Drawing;
using System.Drawing.Printing;

namespace Zalroren.Services;

public partial class PdfPrintService
{
	// Mono prints through libgdiplus, whose printer graphics leave out text drawn into a layout rectangle (every
	// table cell), place other text in points instead of 1/100 inch, and keep the document's first orientation
	// for every page. There each page is drawn into a 200 dpi bitmap, as on any Graphics, and printed as an
	// image, turned a quarter when the page's orientation is not the document's. Mono hands CUPS the document's
	// orientation only as the job ends; CUPS turns every page of a landscape job, and the PostScript's own page size
	// undoes that on the first page only: so the job goes out unturned, its pages laid out in the first orientation.
	private static bool PrintsThroughLibgdiplus => Type.GetType("Mono.Runtime") != null;

	private static PrintPageEventHandler PrintedThroughBitmap(PrintPageEventHandler printPage, bool documentLandscape)
	{
		return (sender, e) =>
		{
			if (sender is PrintDocument document) document.DefaultPageSettings.Landscape = false;
			const float scale = 2f;
			int shortSide = Math.Min(e.PageBounds.Width, e.PageBounds.Height);
			int longSide = Math.Max(e.PageBounds.Width, e.PageBounds.Height);
			bool landscape = e.PageSettings.Landscape;
			var page = landscape ? new Rectangle(0, 0, longSide, shortSide) : new Rectangle(0, 0, shortSide, longSide);

			using var bitmap = new Bitmap((int)(page.Width * scale), (int)(page.Height * scale));
			bitmap.SetResolution(100 * scale, 100 * scale);
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				g.ScaleTransform(scale, scale);
				var m = e.PageSettings.Margins;
				var margins = new Rectangle(m.Left, m.Top, page.Width - m.Left - m.Right, page.Height - m.Top - m.Bottom);
				var args = new PrintPageEventArgs(g, margins, page, e.PageSettings);
				printPage(sender, args);
				e.HasMorePages = args.HasMorePages;
				e.Cancel = args.Cancel;
			}
			if (landscape != documentLandscape)
				bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
			e.Graphics!.DrawImage(bitmap, documentLandscape ? new Rectangle(0, 0, longSide, shortSide) : new Rectangle(0, 0, shortSide, longSide));
		};
	}
}
