/*
 * Draws the keyplan image for the current pin's sheet, scaled to fit, with markers for the pins
 * placed on it. RefreshKeyplan reloads the image when none is loaded or in lightweight mode;
 * otherwise it only drops the scaled cache. DrawKeyplan calls LoadKeyplan(false) on every paint
 * and draws the cache if present, otherwise the display image. Zoom and pan from the control's
 * state apply only when drawing full screen.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class ZoneTabControl
{
    public void RefreshKeyplan()
    {
        if (_keyplanImage == null || _lightweightMode)
        {
            LoadKeyplan(true);
            _grpCanvas?.Invalidate();
            return;
        }
        // With an image already loaded, only the scaled cache is released; this branch requests no
        // repaint.
        _scaledKeyplanCache?.Dispose();
        _scaledKeyplanCache = null;
    }

    private void DrawKeyplan(Graphics g, Rectangle bounds, bool isFullScreen = false)
    {
        LoadKeyplan(false);
        // The scaled cache is preferred; when neither image exists, a centred message replaces the
        // plan.
        Image? imgToDraw = _scaledKeyplanCache ?? _keyplanDisplayImage;
        if (imgToDraw == null)
        {
            using var f = new Font(LocalizationService.K.UiFontFamily, 9.5f);
            string nmsg = LocalizationService.K.MsgNoProjectOpen;
            SizeF sz = g.MeasureString(nmsg, f, Math.Max(100, bounds.Width - 40));
            g.DrawString(nmsg, f, Brushes.Gray, new RectangleF(bounds.Left + 20, bounds.Top + (bounds.Height - sz.Height) / 2f, bounds.Width - 40, sz.Height));
            return;
        }

        // Fit-to-bounds scaling keeps the aspect ratio: an 800x400 image in 400x300 bounds gives
        // min(0.5, 0.75) = 0.5, so the image is drawn at 400x200 and centred 50 px down. Neither
        // side goes below 10 px.
        float baseScale = Math.Min((float)bounds.Width / imgToDraw.Width, (float)bounds.Height / imgToDraw.Height);
        float zoomFactor = isFullScreen ? _zoom : 1f;
        int sw = Math.Max(10, (int)(imgToDraw.Width * baseScale * zoomFactor));
        int sh = Math.Max(10, (int)(imgToDraw.Height * baseScale * zoomFactor));

        // Pan offsets are added after centring, and only in full screen.
        int dw = bounds.Left + (int)((bounds.Width - sw) / 2f + (isFullScreen ? _panOffset.X : 0));
        int dh = bounds.Top + (int)((bounds.Height - sh) / 2f + (isFullScreen ? _panOffset.Y : 0));

        var drawRect = new Rectangle(dw, dh, sw, sh);
        g.DrawImage(imgToDraw, drawRect);
        using (var borderPen = new Pen(ThemeManager.Border, 1f))
            g.DrawRectangle(borderPen, drawRect);

            // Draw mini pins for all pins on this specific drawing
            var mPins = _projectService.ActiveSheet?.Pins;
            // isAv is true when the plan attachment is the sheet's first photo or is flagged as an
            // avatar; together with the attachment Id it selects which markup each pin has on this
            // plan.
            var aPhotoId = _planAttachment?.Id ?? Guid.Empty;
            var isAv = _planAttachment != null
                && ((_projectService.ActiveSheet?.Photos.Count > 0 && _projectService.ActiveSheet.Photos[0].Id == _planAttachment.Id)
                    || _planAttachment.IsAvatar);
            // pList holds the highlighted pins, or only the current pin when the sheet has no pin
            // list; the current pin is always included.
            var pList = mPins != null
                ? mPins.Where(IsHighlightedOnKeyplan).ToList()
                : new List<Pin> { _pin };
            if (!pList.Any(x => x.Id == _pin.Id)) pList.Add(_pin);

            if (mPins != null)
            {
                foreach (var p in mPins)
                {
                    // Pins not in pList appear as plain grey 10 px dots with a shadow offset by 1
                    // px. Negative relative coordinates mean the pin has no position on this plan.
                    if (pList.Any(x => x.Id == p.Id)) continue;
                    if (!p.HasPinOnPlan(aPhotoId, isAv)) continue;
                    var pPl = p.GetPlanMarkup(aPhotoId, isAv);
                    if (pPl.RelX < 0 || pPl.RelY < 0) continue;
                    int rx = (int)(drawRect.Left + pPl.RelX * drawRect.Width);
                    int ry = (int)(drawRect.Top + pPl.RelY * drawRect.Height);
                    using var outerShadow = new SolidBrush(Color.FromArgb(40, 0, 0, 0));
                    g.FillEllipse(outerShadow, rx - 5 + 1, ry - 5 + 1, 10, 10);
                    using var halfGray = new SolidBrush(Color.FromArgb(140, 140, 140));
                    g.FillEllipse(halfGray, rx - 5, ry - 5, 10, 10);
                    using var borderPen = new Pen(Color.FromArgb(230, 230, 230), 1f);
                    g.DrawEllipse(borderPen, rx - 5, ry - 5, 10, 10);
                }
            }

            // Highlighted pins are drawn only when sequence numbers are shown. All shapes are
            // drawn in one pass before any badge, so the badges sit above every shape.
            if (_showSeqNos)
            {
                // Badges use size 10 once the drawn plan is wider than 250 px, and size 8
                // otherwise.
                int kfSz = sw > 250 ? 10 : 8;
                using var kFnt = new Font(LocalizationService.K.UiFontFamily, 8.5f, FontStyle.Bold);
                foreach (var px in pList)
                {
                    if (!px.HasPinOnPlan(aPhotoId, isAv)) continue;
                    var pl = px.GetPlanMarkup(aPhotoId, isAv);
                    if (pl.RelX < 0 || pl.RelY < 0) continue;
                    FloorPlanControl.DrawKeyplanShapeGeometry(g, drawRect, px, pl, 55);
                }
                foreach (var px in pList)
                {
                    if (!px.HasPinOnPlan(aPhotoId, isAv)) continue;
                    var pl = px.GetPlanMarkup(aPhotoId, isAv);
                    if (pl.RelX < 0 || pl.RelY < 0) continue;
                    FloorPlanControl.DrawKeyplanPinBadge(g, drawRect, px, pl, kfSz, kFnt, false);
                }
            }

        // The hint appears whenever no keyplan image is loaded outside lightweight mode, even if a
        // display image was drawn. Its background has alpha 190, so the plan shows faintly behind
        // the text.
        if (_keyplanImage == null && !_lightweightMode)
        {
            using var f2 = new Font(LocalizationService.K.UiFontFamily, 8.5f, FontStyle.Italic);
            string emsg = LocalizationService.IsEnglish ? LocalizationService.K.MsgKeyplanEmptyDoubleClickEn : LocalizationService.K.MsgKeyplanEmptyDoubleClickZh;
            SizeF esz = g.MeasureString(emsg, f2, bounds.Width - 20);
            var erect = new RectangleF(bounds.Left + 10, bounds.Bottom - esz.Height - 8, bounds.Width - 20, esz.Height);
            using var bgT = new SolidBrush(Color.FromArgb(190, ThemeManager.Surface.R, ThemeManager.Surface.G, ThemeManager.Surface.B));
            g.FillRectangle(bgT, erect);
            g.DrawString(emsg, f2, new SolidBrush(ThemeManager.TextMuted), erect);
        }
    }
}
