/*
 * Tests the zone template catalogue, which keeps its templates in a data file beside the program,
 * and the built-in inspection checklist catalogue. WithTemplateFile saves the real catalogue file
 * before a test and puts it, or its absence, back afterwards. One test makes a template from a
 * zone, reloads it and checks what was kept; another shows that a file that cannot be parsed gives
 * the built-in templates and is left as it was. The checklist test checks its category counts and
 * the uniqueness of item and work-type codes.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class TemplateTests
{
    /// <summary>Runs <paramref name="test"/> against the catalogue's own file beside the program, then puts back what was there.</summary>
    private static void WithTemplateFile(Action<string> test)
    {
        string path = ZoneTemplateCatalog.GetDataFilePath();
        string dir = Path.GetDirectoryName(path)!;
        bool dirExisted = Directory.Exists(dir);
        // The whole file is kept as bytes, so it can be written back exactly.
        byte[]? original = File.Exists(path) ? File.ReadAllBytes(path) : null;
        try
        {
            test(path);
        }
        finally
        {
            if (original != null)
            {
                // The saved file is written back and reloaded so the in-memory catalogue matches
                // it again.
                File.WriteAllBytes(path, original);
                ZoneTemplateCatalog.Load();
            }
            else
            {
                ZoneTemplateCatalog.ResetToDefaults();
                // The delete runs after the reset, so any file the reset leaves behind is also
                // removed.
                File.Delete(path);
                // The folder is removed only if the test created it and it is now empty.
                if (!dirExisted && !Directory.EnumerateFileSystemEntries(dir).Any())
                    Directory.Delete(dir);
            }
        }
    }

    [Fact]
    public void ZoneTemplateMadeFromAZoneIsSavedAndLoadedAgain()
    {
        WithTemplateFile(path =>
        {
            ZoneTemplateCatalog.ResetToDefaults();
            var pin = new Pin { Name = "Khu B", HexColor = "#123456" };
            var first = new TaskItem { Title = "Cốp pha", WorkType = "Cốp pha", DurationDays = 3, Notes = "Kiểm tra cây chống" };
            // The second task names the first as its predecessor by id, and its duration is 0.
            var second = new TaskItem { Title = "Đổ bê tông", WorkType = "Bê tông", DurationDays = 0, PredecessorTaskId = first.Id };
            pin.Tasks.AddRange(new[] { first, second });

            // The name has spaces around it and the category is empty.
            ZoneTemplateCatalog.CreateFromZone(pin, "  Sàn tầng 3  ", "");
            ZoneTemplateCatalog.Load();

            Assert.True(File.Exists(path));
            // The saved name has been trimmed.
            var loaded = ZoneTemplateCatalog.Templates.Single(t => t.Name == "Sàn tầng 3");
            // An empty category is saved as the custom category.
            Assert.Equal(ConstructionI18n.Get("Template.Category.Custom"), loaded.Category);
            Assert.Equal("#123456", loaded.HexColor);
            Assert.Equal(new[] { "Cốp pha", "Đổ bê tông" }, loaded.Tasks.Select(t => t.Title));
            Assert.Equal("Kiểm tra cây chống", loaded.Tasks[0].Notes);
            Assert.Null(loaded.Tasks[0].PredecessorIndex);
            // The predecessor id has been turned into the index of the first task in the template.
            Assert.Equal(0, loaded.Tasks[1].PredecessorIndex);
            // A duration of 0 is stored as 1 day.
            Assert.Equal(1, loaded.Tasks[1].DurationDays);
            // The built-in categories are still listed next to the new custom template.
            Assert.Contains(ConstructionI18n.Get("Template.Category.StandardApartment"), ZoneTemplateCatalog.GetCategories());
        });
    }

    [Fact]
    public void UnreadableTemplateFileGivesTheBuiltInTemplatesAndIsKept()
    {
        WithTemplateFile(path =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            // The file holds text that cannot be parsed as JSON.
            File.WriteAllText(path, "{ not json");

            ZoneTemplateCatalog.Load();

            // The catalogue falls back to its 10 built-in templates, each with an upper-case
            // six-digit hex colour.
            Assert.Equal(10, ZoneTemplateCatalog.Templates.Count);
            Assert.All(ZoneTemplateCatalog.Templates, t => Assert.Matches("^#[0-9A-F]{6}$", t.HexColor));
            // The unreadable file is not overwritten.
            Assert.Equal("{ not json", File.ReadAllText(path));
        });
    }

    [Fact]
    public void InspectionChecklistCatalogGivesItsTemplatesByCategory()
    {
        var structure = InspectionChecklistCatalog.GetByCategory(aua.ben.dC()).ToList();
        // The second category name is upper-cased, so the lookup is expected to ignore case.
        var architecture = InspectionChecklistCatalog.GetByCategory(aua.ben.Fu().ToUpperInvariant()).ToList();

        Assert.Equal(8, structure.Count);
        Assert.Equal(9, architecture.Count);
        // The two categories together hold every template, so no template falls outside them.
        Assert.Equal(InspectionChecklistCatalog.AllTemplates.Count, structure.Count + architecture.Count);
        foreach (var template in InspectionChecklistCatalog.AllTemplates)
        {
            Assert.NotEmpty(template.Items);
            // Item codes are unique within each template.
            Assert.Equal(template.Items.Count, template.Items.Select(i => i.Code).Distinct().Count());
            Assert.All(template.Items, i => Assert.False(string.IsNullOrWhiteSpace(i.Title)));
        }
        // Each template has its own WorkTypeCode.
        Assert.Equal(InspectionChecklistCatalog.AllTemplates.Count, InspectionChecklistCatalog.AllTemplates.Select(t => t.WorkTypeCode).Distinct().Count());
        var excavation = structure[0];
        Assert.Equal("1 - " + aua.ben.de(), excavation.Items[0].DisplayTitle);
        Assert.True(excavation.Items[0].IsHeader);
        // The menu title puts the second text in full-width brackets after the first.
        Assert.Equal(aua.ben.dD() + "（" + aua.ben.dd() + "）", excavation.MenuTitle);
    }
}
