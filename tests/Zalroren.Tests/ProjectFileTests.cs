/*
 * Round-trips projects through the .pnp container and its related services. A project with a
 * stored plan image is saved, read back through the metadata and thumbnail readers, then reopened
 * and compared byte for byte. Other tests build a version 2 container by hand, convert a plain
 * JSON project to version 3, and cover undo and redo, image compression and the settings file.
 * ZipOf builds the in-memory archive used as the version 2 payload.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class ProjectFileTests
{
    /// <summary>
    /// NewProject already creates one sheet, so after AddSheet the project has two and the new
    /// sheet sits at index 1. Quality 92 with a size of 0 saves the plan without scaling.
    /// </summary>
    private static ProjectService NewProjectWithPlan(TestFiles files)
    {
        var service = new ProjectService();
        service.NewProject("Nhà xưởng B");
        var sheet = service.AddSheet("Tầng 1");
        string saved = ImageHelper.CompressAndSaveImageFile(files.PlanImage(), Path.Combine(service.EnsureDataFolder(), "ZalrorenImages"), "plan", true, 92L, 0);
        sheet.ImagePath = service.MakeRelativePath(saved);
        var pin = service.AddPin(sheet, 0.25f, 0.75f, "Khu A");
        pin.Tasks.Add(new TaskItem { Title = "Đổ bê tông", Progress = 40, Assignee = "Bình" });
        return service;
    }

    [Fact]
    public void SavedProjectOpensAgainWithItsPlanImageAndThumbnail()
    {
        using var files = new TestFiles();
        string pnp = files.Path("site.pnp");
        string imageBytes;
        using (var service = NewProjectWithPlan(files))
        {
            // The plan image bytes are kept as Base64 before saving so the image extracted on
            // reopen can be compared exactly.
            imageBytes = Convert.ToBase64String(File.ReadAllBytes(service.ResolveDataPath(service.Project.Sheets[1].ImagePath)));
            service.SaveProjectAs(pnp);
            Assert.False(service.IsDirty);
        }

        Assert.True(FileEncryptionService.IsEncryptedPnp(pnp));
        // Quick metadata is read from the file without opening it: the name, a sheet count of 2
        // and a not-missing flag.
        var meta = ProjectService.ExtractQuickMetadata(pnp);
        Assert.Equal(("Nhà xưởng B", 2, false), (meta.Name, meta.SheetsCount, meta.IsMissing));
        using (var stream = File.OpenRead(pnp))
        {
            var thumbnail = FileEncryptionService.ExtractThumbnail(stream);
            Assert.NotNull(thumbnail);
            using var image = Image.FromStream(new MemoryStream(thumbnail!));
            // The thumbnail is 256 pixels wide whatever the 1200 pixel plan's own width is.
            Assert.Equal(256, image.Width);
        }

        using var reopened = new ProjectService();
        var project = reopened.OpenProject(pnp);
        Assert.NotNull(project);
        Assert.Equal("Nhà xưởng B", project!.Name);
        var sheet = project.Sheets.Single(s => s.Name == "Tầng 1");
        var task = sheet.Pins.Single(p => p.Name == "Khu A").Tasks.Single();
        Assert.Equal(("Đổ bê tông", 40, "Bình"), (task.Title, task.Progress, task.Assignee));
        string imagePath = reopened.ResolveDataPath(sheet.ImagePath);
        Assert.True(File.Exists(imagePath));
        Assert.Equal(imageBytes, Convert.ToBase64String(File.ReadAllBytes(imagePath)));

        // A file that fails to open leaves the open project, its path and its images as they were.
        File.WriteAllText(files.Path("broken.pnp"), "not a project");
        // A file that is not a container or JSON makes OpenProject return null instead of
        // throwing.
        Assert.Null(reopened.OpenProject(files.Path("broken.pnp")));
        Assert.Equal(pnp, reopened.CurrentFilePath);
        Assert.True(File.Exists(imagePath));
    }

    [Fact]
    public void UndoAndRedoRestoreTheProject()
    {
        using var service = new ProjectService();
        service.NewProject();
        var sheet = service.AddSheet("Tầng 3");
        // The snapshot is taken before the pin exists, so Undo returns the project as it was with
        // an empty sheet.
        service.RecordSnapshot();
        service.AddPin(sheet, 0.5f, 0.5f, "Khu C");
        Assert.True(service.UndoRedo.CanUndo);

        var undone = service.Undo()!;
        Assert.Empty(undone.Sheets.Single(s => s.Name == "Tầng 3").Pins);
        Assert.True(service.UndoRedo.CanRedo);

        var redone = service.Redo()!;
        Assert.Equal("Khu C", redone.Sheets.Single(s => s.Name == "Tầng 3").Pins.Single().Name);
        // After one Redo the redo stack is empty, so a second Redo returns null.
        Assert.Null(service.Redo());
    }

    [Fact]
    public void VersionTwoContainerOpens()
    {
        byte[] zip = ZipOf("project.json", "{\"Name\":\"Cũ v2\",\"Sheets\":[{\"Name\":\"T1\"}]}");
        // The AES-GCM nonce is 12 bytes and the tag 16 bytes. The key is the SHA-256 hash of the
        // UTF-8 bytes of the string from aua.ben.Br().
        var nonce = new byte[12];
        var tag = new byte[16];
        var cipher = new byte[zip.Length];
        using (var sha = SHA256.Create())
        using (var aes = new AesGcm(sha.ComputeHash(Encoding.UTF8.GetBytes(aua.ben.Br())), 16))
            aes.Encrypt(nonce, zip, cipher, tag, null);
        // Layout: 5 bytes of magic and version 2, a 12-byte gap the size of the nonce (ending at
        // offset 17), the ciphertext, then the 16-byte tag.
        var v2 = new byte[17 + cipher.Length + 16];
        Buffer.BlockCopy(new byte[] { (byte)'P', (byte)'L', (byte)'N', (byte)'T', 2 }, 0, v2, 0, 5);
        Buffer.BlockCopy(cipher, 0, v2, 17, cipher.Length);
        Buffer.BlockCopy(tag, 0, v2, 17 + cipher.Length, 16);

        using var files = new TestFiles();
        File.WriteAllBytes(files.Path("old.pnp"), v2);
        using var service = new ProjectService();
        Assert.Equal("Cũ v2", service.OpenProject(files.Path("old.pnp"))!.Name);

        // Offset 20 lies inside the ciphertext, so flipping one bit there makes GCM tag
        // verification fail and decryption throw.
        v2[20] ^= 1;
        Assert.Throws<CryptographicException>(() => FileEncryptionService.DecryptPnpBytes(v2));
    }

    [Fact]
    public void LegacyJsonProjectIsSavedAsVersionThreeWithThumbnail()
    {
        using var files = new TestFiles();
        string legacy = files.Path("legacy.pnp");
        // A bare JSON file with no container header; the image path is relative, with escaped
        // backslashes.
        File.WriteAllText(legacy, "{\"Name\":\"Dự án cũ\",\"Sheets\":[{\"Name\":\"T1\",\"ImagePath\":\"Data\\\\ZalrorenImages\\\\plan.png\"}]}");
        // The image is placed in legacy_Data beside the project file so the stored Data path can
        // be resolved from it.
        Directory.CreateDirectory(files.Path("legacy_Data/ZalrorenImages"));
        File.Copy(files.PlanImage(), files.Path("legacy_Data/ZalrorenImages/plan.png"));

        using (var service = new ProjectService())
        {
            Assert.Equal("Dự án cũ", service.OpenProject(legacy)!.Name);
            service.SaveProject();
        }

        byte[] raw = File.ReadAllBytes(legacy);
        // SaveProject rewrites the same path as a container with magic PLNT and version 3, plus a
        // thumbnail.
        Assert.Equal(new byte[] { (byte)'P', (byte)'L', (byte)'N', (byte)'T', 3 }, raw.Take(5).ToArray());
        Assert.NotNull(FileEncryptionService.ExtractThumbnail(new MemoryStream(raw)));
        using var archive = new ZipArchive(new MemoryStream(FileEncryptionService.DecryptPnpBytes(raw)));
        // The decrypted payload is a zip that bundles the plan image under its folder name.
        Assert.Contains(archive.Entries, e => e.FullName == "ZalrorenImages/plan.png");
    }

    [Fact]
    public void ImagesAreCompressedToJpegAndScaled()
    {
        using var files = new TestFiles();
        string source = files.PlanImage();

        string full = ImageHelper.CompressAndSaveImageFile(source, files.Folder, "full", true, 92L, 0);
        // A size of 600 with a 1200 by 800 source gives 600 by 400, keeping the 3:2 ratio; a size
        // of 0 keeps the full size.
        string scaled = ImageHelper.CompressAndSaveImageFile(source, files.Folder, "scaled", true, 82L, 600);

        Assert.EndsWith(".jpg", full);
        using (var image = Image.FromFile(full)) Assert.Equal((1200, 800), (image.Width, image.Height));
        using (var image = Image.FromFile(scaled)) Assert.Equal((600, 400), (image.Width, image.Height));
    }

    [Fact]
    public void SettingsAreSavedAndLoadedAgain()
    {
        string path = Path.Combine(AppSettings.AppDataFolder, "settings.json");
        // The real settings file is saved first and restored in finally, because AppSettings
        // writes to the shared application data folder.
        string? before = File.Exists(path) ? File.ReadAllText(path) : null;
        try
        {
            AppSettings.ResetDefault();
            AppSettings.Language = AppSettings.LanguageEnglish;
            AppSettings.CalloutOpacity = 70;
            AppSettings.AddRecentProject("/tmp/a.pnp");
            AppSettings.AddRecentProject("/tmp/b.pnp");
            // Adding a again after b gives a then b, with a not kept twice.
            AppSettings.AddRecentProject("/tmp/a.pnp");

            // Resetting alone returns to the non-English default, so the asserts after Load show
            // the values came from the file.
            AppSettings.ResetDefault();
            Assert.False(LocalizationService.IsEnglish);
            AppSettings.Load();

            Assert.True(LocalizationService.IsEnglish);
            Assert.Equal(70, AppSettings.CalloutOpacity);
            Assert.Equal(new[] { "/tmp/a.pnp", "/tmp/b.pnp" }, AppSettings.GetRecentProjects());
        }
        finally
        {
            if (before == null) File.Delete(path); else File.WriteAllText(path, before);
            AppSettings.Load();
        }
    }

    internal static byte[] ZipOf(string name, string text)
    {
        using var ms = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the archive closes. The archive must be
        // disposed before ToArray so the zip is complete.
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
            writer.Write(text);
        return ms.ToArray();
    }
}
