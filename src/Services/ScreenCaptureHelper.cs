/*
 * Lets the user drag a rectangle over a frozen snapshot of the screen and returns that area as a
 * new bitmap, or null when nothing is selected. CaptureScreenRegion makes a Form owner fully
 * transparent, waits, and copies the screen into one bitmap. It then shows a borderless topmost
 * overlay modally. The overlay's mouse handlers share startPoint, selectionRect and isDrawing
 * through closures, Paint redraws from the same snapshot, and MouseUp crops from it. The finally
 * block restores the owner's opacity whether the overlay ends by a selection, by Escape or by an
 * exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalroren.Services
{
    /// <summary>
    /// Statische helper voor het maken van schermfoto's van een door de gebruiker getekende rechthoek, waarbij het app-venster tijdelijk verborgen wordt.
    /// </summary>
    public static class ScreenCaptureHelper
    {
        /// <summary>
        /// Only a Form owner is hidden; any other IWin32Window stays visible and can appear in the
        /// snapshot. The returned bitmap is newly created here and is not disposed by this method.
        /// </summary>
        public static Bitmap CaptureScreenRegion(IWin32Window parentWindow)
        {
            // 1. Verberg het app-venster visueel
            if (parentWindow is Form parentForm)
            {
                // Opacity is changed rather than visibility, so the form stays shown and the
                // finally block only has to set Opacity back to 1.
                parentForm.Opacity = 0;
            }

            // 2. Pauzeer 220ms zodat het OS het venster verborgen heeft voor de schermfoto
            System.Threading.Thread.Sleep(220);

            // This stays null unless MouseUp accepts a selection, so Escape or any other way of
            // closing the overlay makes the method return null.
            Bitmap? finalCrop = null;

            try
            {
                // Falls back to the first screen when PrimaryScreen is null; the snapshot is sized
                // to that single screen's bounds.
                Rectangle bounds = Screen.PrimaryScreen?.Bounds ?? Screen.AllScreens[0].Bounds;
                using Bitmap fullScreenShot = new Bitmap(bounds.Width, bounds.Height);
                
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(fullScreenShot))
                {
                    // Haal de pixels 1:1 rechtstreeks van het scherm
                    g.CopyFromScreen(Point.Empty, Point.Empty, bounds.Size);
                }

                // 3. Opent de selectie overlay
                using var overlay = new OverlayForm
                {
                    FormBorderStyle = FormBorderStyle.None,
                    WindowState = FormWindowState.Maximized,
                    TopMost = true,
                    Cursor = Cursors.Cross,
                    ShowInTaskbar = false, // Overlay niet in de taakbalk tonen
                    StartPosition = FormStartPosition.Manual,
                    Location = bounds.Location,
                    Size = bounds.Size
                };

                // Selectie status variabelen
                Point startPoint = Point.Empty;
                // The rectangle is in overlay client coordinates, and Paint and MouseUp use it
                // directly as pixel coordinates in the snapshot.
                System.Drawing.Rectangle selectionRect = System.Drawing.Rectangle.Empty;
                bool isDrawing = false;

                overlay.MouseDown += (s, e) =>
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        isDrawing = true;
                        startPoint = e.Location;
                        // A zero-size rectangle at the press point means Paint draws no selection
                        // until the mouse moves.
                        selectionRect = new System.Drawing.Rectangle(e.Location, System.Drawing.Size.Empty);
                    }
                };

                overlay.MouseMove += (s, e) =>
                {
                    if (isDrawing)
                    {
                        // Min and Abs normalise the rectangle so a drag in any direction has a
                        // positive size: a start of (100,50) and a mouse at (40,80) gives x=40,
                        // y=50, width 60, height 30.
                        int x = Math.Min(startPoint.X, e.X);
                        int y = Math.Min(startPoint.Y, e.Y);
                        int width = Math.Abs(startPoint.X - e.X);
                        int height = Math.Abs(startPoint.Y - e.Y);
                        selectionRect = new System.Drawing.Rectangle(x, y, width, height);
                        // Invalidate triggers the Paint handler, which redraws the whole overlay
                        // from the snapshot.
                        overlay.Invalidate();
                    }
                };

                overlay.MouseUp += (s, e) =>
                {
                    if (isDrawing)
                    {
                        isDrawing = false;
                        // A selection 15 pixels or less in either direction is ignored: isDrawing
                        // is already reset and the overlay stays open for a new drag, so 16×16 is
                        // accepted but 15×100 is not.
                        if (selectionRect.Width > 15 && selectionRect.Height > 15)
                        {
                            // Knip de selectie uit de schermfoto
                            finalCrop = new Bitmap(selectionRect.Width, selectionRect.Height);
                            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(finalCrop))
                            {
                                // Copies the selected source area to (0,0) of the crop at the same
                                // size, so no scaling takes place.
                                g.DrawImage(
                                    fullScreenShot,
                                    new System.Drawing.Rectangle(0, 0, selectionRect.Width, selectionRect.Height),
                                    selectionRect,
                                    GraphicsUnit.Pixel);
                            }
                            overlay.DialogResult = DialogResult.OK;
                            overlay.Close();
                        }
                    }
                };

                // Escape closes the overlay without setting finalCrop.
                overlay.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Escape)
                    {
                        overlay.DialogResult = DialogResult.Cancel;
                        overlay.Close();
                    }
                };

                // Paint draws the full snapshot, darkens all of it, and then draws the selected
                // area again undarkened with a border.
                overlay.Paint += (s, e) =>
                {
                    // 1. Schrijf de snapshot op het scherm
                    e.Graphics.DrawImage(fullScreenShot, 0, 0);

                    // 2. Teken een semi-transparante donkere laag voor contrast buiten de selectie
                    using (var shadeBrush = new SolidBrush(System.Drawing.Color.FromArgb(130, 0, 0, 0)))
                    {
                        // An alpha of 130 out of 255 lets about half of the snapshot show through
                        // the black layer.
                        e.Graphics.FillRectangle(shadeBrush, overlay.ClientRectangle);

                        // 3. Projecteer de pixels uit de snapshot terug in de selectie (wanneer de muis sleept)
                        if (!selectionRect.IsEmpty && selectionRect.Width > 0 && selectionRect.Height > 0)
                        {
                            // The same rectangle is used as source and destination, so the
                            // selection shows the snapshot's original pixels on top of the shade.
                            e.Graphics.DrawImage(fullScreenShot, selectionRect, selectionRect, GraphicsUnit.Pixel);
                            using (var borderPen = new Pen(System.Drawing.Color.FromArgb(41, 128, 185), 2.0f))
                            {
                                e.Graphics.DrawRectangle(borderPen, selectionRect);
                            }
                        }
                    }
                };

                // ShowDialog blocks until Close is called, so any crop written by MouseUp is in
                // finalCrop before the method continues.
                overlay.ShowDialog();
            }
            finally
            {
                // 4. Toon het app-venster weer en breng het naar voren
                if (parentWindow is Form wf)
                {
                    wf.Opacity = 1;
                    wf.BringToFront();
                }
            }

            return finalCrop;
        }

        // Private overlay Form subklasse met DoubleBuffered ingeschakeld
        private class OverlayForm : Form
        {
            public OverlayForm()
            {
                // DoubleBuffered is protected on Control, so it can only be set from a subclass
                // like this one.
                this.DoubleBuffered = true;
            }
        }
    }
}
