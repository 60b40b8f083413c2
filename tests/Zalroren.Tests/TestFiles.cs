/*
 * Gives each test its own folder under the system temp path, named with a new GUID, and deletes
 * the folder with everything in it on Dispose. PlanImage writes a generated image into that folder
 * and returns its path.
 */
using System.Drawing.Imaging;

namespace Zalroren.Tests;

/// <summary>A temporary folder for one test, with a generated plan image.</summary>
internal sealed class TestFiles : IDisposable
{
    public string Folder { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zalroren-test-" + Guid.NewGuid().ToString("N"));

    public TestFiles() => Directory.CreateDirectory(Folder);

    public string Path(string name) => System.IO.Path.Combine(Folder, name);

    public string PlanImage(string name = "plan.png", int width = 1200, int height = 800)
    {
        string path = Path(name);
        // The 32-bit ARGB format keeps the half-transparent fill colour.
        using var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        using (var g = Graphics.FromImage(bmp))
        {
            // The fill is red at alpha 128, with a black line from corner to corner across it.
            g.Clear(Color.FromArgb(128, 255, 0, 0));
            g.DrawLine(Pens.Black, 0, 0, width, height);
        }
        // The image is always saved as PNG, whatever extension the name has, so a name such as
        // "san.jpg" still holds PNG data.
        bmp.Save(path, ImageFormat.Png);
        return path;
    }

    public void Dispose()
    {
        // A folder that is still in use is left behind rather than failing the test.
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
