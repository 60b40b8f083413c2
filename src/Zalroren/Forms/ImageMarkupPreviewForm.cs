/*
 * Shows a list of stored photo paths one at a time, wrapping at both ends, and records freehand
 * strokes over the shown photo as points relative to the image (0..1). Because strokes are
 * relative, the same list is drawn scaled onto the canvas in Canvas_Paint and at full resolution
 * onto the bitmap in SaveMarkup, which then overwrites the photo file. Changing photo, Clear or a
 * successful save empties the strokes. UpdateState refreshes the caption, the Save button and the
 * canvas after each change.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// Photo viewer with markup: shows a list of stored photos one at a time (buttons or arrow keys), lets the user
/// draw freehand strokes on the shown photo and saves them into the photo file; <see cref="ImageSaved"/> then
/// gets the photo's stored path.
/// </summary>
public class ImageMarkupPreviewForm : Form
{
    private readonly List<string> _paths;
    private readonly ProjectService _svc;
    private readonly Func<string, string>? _displayName;
    /// <summary>
    /// One list per stroke in relative image coordinates; while drawing, the last one is the stroke
    /// in progress.
    /// </summary>
    private readonly List<List<PointF>> _strokes = new();
    private readonly Panel _canvas;
    private readonly Label _caption;
    private readonly Button _saveButton;
    private Image? _image;
    /// <summary>
    /// Non-null only between a MouseDown inside the image and the next MouseUp; it is the same list
    /// as the last entry of _strokes, so points added on MouseMove extend that stroke.
    /// </summary>
    private List<PointF>? _currentStroke;
    private int _index;

    public event Action<string>? ImageSaved;

    public ImageMarkupPreviewForm(List<string> storedPaths, int index, ProjectService svc, TaskItem? task, Func<string, string>? displayName)
    {
        // A null list behaves as an empty one, which shows the no-photos caption.
        _paths = storedPaths ?? new List<string>();
        _svc = svc;
        _displayName = displayName;
        bool en = LocalizationService.IsEnglish;

        Text = task != null && !string.IsNullOrEmpty(task.Title) ? task.Title : (en ? "Photos" : "Ảnh");
        StartPosition = FormStartPosition.CenterParent;
        Size = new Size(1000, 720);
        MinimizeBox = false;
        ShowInTaskbar = false;
        KeyPreview = true;
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
        Font = new Font(AppFonts.Primary, 9.5f);

        var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(6, 5, 6, 0), BackColor = ThemeManager.SurfaceAlt, WrapContents = false };
        Button MakeButton(string text, Action onClick)
        {
            var b = new Button { Text = text, AutoSize = true, Height = 28, FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.Surface, ForeColor = ThemeManager.Text, Margin = new Padding(0, 0, 6, 0) };
            b.FlatAppearance.BorderColor = ThemeManager.Border;
            b.Click += (_, _) => onClick();
            // Arrow keys would otherwise move focus between the buttons; marking them as input
            // keys lets them reach the form's KeyDown handler for photo navigation.
            b.PreviewKeyDown += (_, e) => { if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right) e.IsInputKey = true; };
            bar.Controls.Add(b);
            return b;
        }
        MakeButton("◀", () => ShowAt(_index - 1));
        MakeButton("▶", () => ShowAt(_index + 1));
        // Removes only the most recent stroke; does nothing when none are left.
        MakeButton(en ? "Undo stroke" : "Hoàn tác nét vẽ", () => { if (_strokes.Count > 0) { _strokes.RemoveAt(_strokes.Count - 1); UpdateState(); } });
        MakeButton(en ? "Clear" : "Xóa nét vẽ", () => { _strokes.Clear(); UpdateState(); });
        _saveButton = MakeButton(en ? "Save markup" : "Lưu ghi chú", SaveMarkup);
        _caption = new Label { AutoSize = true, Margin = new Padding(10, 6, 0, 0), ForeColor = ThemeManager.TextMuted };
        bar.Controls.Add(_caption);

        // Double buffering keeps the canvas from flickering when it is repainted on every mouse
        // move.
        _canvas = new DoubleBufferedPanel { Dock = DockStyle.Fill, BackColor = ThemeManager.CanvasBg, Cursor = Cursors.Cross };
        _canvas.Paint += Canvas_Paint;
        _canvas.MouseDown += (_, e) =>
        {
            if (e.Button != MouseButtons.Left || _image == null) return;
            var p = ToImage(e.Location);
            // Strokes can only start inside the drawn image.
            if (p == null) return;
            _currentStroke = new List<PointF> { p.Value };
            _strokes.Add(_currentStroke);
        };
        _canvas.MouseMove += (_, e) =>
        {
            if (_currentStroke == null) return;
            var p = ToImage(e.Location);
            // Points outside the image are skipped, so leaving and re-entering the image joins the
            // two points with a straight segment.
            if (p == null) return;
            _currentStroke.Add(p.Value);
            _canvas.Invalidate();
        };
        // Ends the stroke and enables Save once there is at least one stroke.
        _canvas.MouseUp += (_, _) => { _currentStroke = null; UpdateState(); };
        _canvas.Resize += (_, _) => _canvas.Invalidate();

        Controls.Add(_canvas);
        Controls.Add(bar);

        // KeyPreview lets these keys reach the form before the focused control.
        KeyDown += (_, e) =>
        {
            if (e.KeyCode == Keys.Left) { ShowAt(_index - 1); e.Handled = true; }
            else if (e.KeyCode == Keys.Right) { ShowAt(_index + 1); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) Close();
            else if (e.Control && e.KeyCode == Keys.S) { SaveMarkup(); e.Handled = true; }
        };
        HandleCreated += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);

        ShowAt(index);
    }

    private string FullPath(string stored)
    {
        var full = _svc.ResolveDataPath(stored);
        // Falls back to the other resolution when no file exists under the project data path.
        return File.Exists(full) ? full : ProjectService.ResolveFullPath(stored);
    }

    private void ShowAt(int index)
    {
        if (_paths.Count == 0) { UpdateState(); return; }
        // Wraps in both directions, because the C# remainder keeps the dividend's sign: with 3
        // photos, -1 gives (-1 + 3) % 3 = 2 and 3 gives (0 + 3) % 3 = 0.
        _index = (index % _paths.Count + _paths.Count) % _paths.Count;
        // Unsaved strokes of the previous photo are dropped.
        _strokes.Clear();
        _image?.Dispose();
        _image = null;
        var full = FullPath(_paths[_index]);
        try
        {
            if (File.Exists(full))
            {
                // The bytes are loaded into memory and copied into a new Bitmap, so neither the
                // file nor the stream stays in use and SaveMarkup can overwrite the file.
                using var stream = new MemoryStream(File.ReadAllBytes(full));
                using var loaded = Image.FromStream(stream);
                _image = new Bitmap(loaded);
            }
        }
        catch { _image = null; }
        // Missing or unreadable files show a placeholder instead.
        _image ??= ProjectService.CreateNotFoundPhoto();
        UpdateState();
    }

    private void UpdateState()
    {
        if (_paths.Count == 0)
            _caption.Text = LocalizationService.IsEnglish ? "No photos" : "Không có ảnh";
        else
        {
            var stored = _paths[_index];
            var name = _displayName?.Invoke(stored) ?? Path.GetFileName(stored);
            _caption.Text = $"{name}  ({_index + 1}/{_paths.Count})";
        }
        _saveButton.Enabled = _strokes.Count > 0;
        _canvas.Invalidate();
    }

    private RectangleF ImageRect()
    {
        if (_image == null || _image.Width <= 0 || _image.Height <= 0) return RectangleF.Empty;
        // Fits the whole image into the canvas, centred: an 800x600 canvas and a 4000x2000 image
        // give scale min(0.2, 0.3) = 0.2, an 800x400 rectangle at y = 100.
        float scale = Math.Min((float)_canvas.ClientSize.Width / _image.Width, (float)_canvas.ClientSize.Height / _image.Height);
        float w = _image.Width * scale, h = _image.Height * scale;
        return new RectangleF((_canvas.ClientSize.Width - w) / 2f, (_canvas.ClientSize.Height - h) / 2f, w, h);
    }

    /// <summary>A canvas point as a point of the image (relative 0..1), or null outside the image.</summary>
    private PointF? ToImage(Point p)
    {
        var r = ImageRect();
        if (r.Width <= 0 || !r.Contains(p)) return null;
        // With that rectangle, the canvas point (400, 300) maps to (0.5, 0.5).
        return new PointF((p.X - r.X) / r.Width, (p.Y - r.Y) / r.Height);
    }

    /// <summary>
    /// Thickness follows the target width with a floor of 3: an 800-wide display gives 3.2 and the
    /// 4000-wide file 16, so saved strokes keep the thickness they had on screen relative to the
    /// photo.
    /// </summary>
    private static float StrokeWidth(float imageWidth) => Math.Max(3f, imageWidth / 250f);

    private static void DrawStrokes(Graphics g, RectangleF target, IEnumerable<List<PointF>> strokes, float width)
    {
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using var pen = new Pen(Color.FromArgb(231, 76, 60), width) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round };
        foreach (var stroke in strokes)
        {
            var pts = stroke.Select(p => new PointF(target.X + p.X * target.Width, target.Y + p.Y * target.Height)).ToArray();
            // A click without movement leaves a single point, drawn as a round dot, since
            // DrawLines needs at least two points.
            if (pts.Length == 1) g.FillEllipse(pen.Brush, pts[0].X - width / 2, pts[0].Y - width / 2, width, width);
            else if (pts.Length > 1) g.DrawLines(pen, pts);
        }
    }

    private void Canvas_Paint(object? sender, PaintEventArgs e)
    {
        if (_image == null) return;
        var r = ImageRect();
        e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        e.Graphics.DrawImage(_image, r);
        DrawStrokes(e.Graphics, r, _strokes, StrokeWidth(r.Width));
    }

    private void SaveMarkup()
    {
        if (_image == null || _strokes.Count == 0 || _paths.Count == 0) return;
        var stored = _paths[_index];
        var full = FullPath(stored);
        try
        {
            // Strokes are drawn at full resolution onto the in-memory bitmap, which is what gets
            // saved.
            using (var g = Graphics.FromImage(_image))
                DrawStrokes(g, new RectangleF(0, 0, _image.Width, _image.Height), _strokes, StrokeWidth(_image.Width));
            var ext = Path.GetExtension(full).ToLowerInvariant();
            // The format is chosen by extension; anything other than png, bmp or gif, including
            // jpg, is written as JPEG.
            var format = ext == ".png" ? ImageFormat.Png : ext == ".bmp" ? ImageFormat.Bmp : ext == ".gif" ? ImageFormat.Gif : ImageFormat.Jpeg;
            _image.Save(full, format);
            // Strokes are cleared only after a successful write, and ImageSaved receives the
            // stored path, not the resolved one.
            _strokes.Clear();
            _svc.MarkDirty();
            UpdateState();
            ImageSaved?.Invoke(stored);
        }
        catch (Exception ex)
        {
            // Any failure is reported with the exception text, and the form stays open.
            Zalroren.Controls.ThemedMessageBox.Show(this, (LocalizationService.IsEnglish ? "Could not save the photo: " : "Không lưu được ảnh: ") + ex.Message,
                LocalizationService.IsEnglish ? "Error" : "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) _image?.Dispose();
        base.Dispose(disposing);
    }

    private sealed class DoubleBufferedPanel : Panel
    {
        /// <summary>
        /// DoubleBuffered is protected, so setting it needs a subclass.
        /// </summary>
        public DoubleBufferedPanel() => DoubleBuffered = true;
    }
}

/// <summary>The viewer over a task's photos (before, then after).</summary>
public class ImageGalleryForm : ImageMarkupPreviewForm
{
    /// <summary>
    /// Before photos come first, then after photos; a null after list counts as empty, and captions
    /// use the task's display names.
    /// </summary>
    public ImageGalleryForm(TaskItem task, ProjectService svc)
        : base(task.ImagePaths.Concat(task.AfterImagePaths ?? new List<string>()).ToList(), 0, svc, task, task.GetImageDisplayName)
    {
    }
}
