/*
 * Drives two editor dialogs through UiTestHelper, filling their controls and clicking their
 * buttons while each runs modal, then checks what the dialogs left in the models. The template
 * test changes the catalog's real data file, so it keeps the file's bytes and puts them back in
 * finally, then reloads the catalog so later tests see the old templates. The note test checks
 * both the pin and the plan markup that EnsurePlanMarkup made for one plan photo, and that the
 * editor marked the project dirty.
 */
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class EditorScreenTests
{
    [Fact]
    public void TemplateManagerAddsEditsDeletesAndPicksATemplateToApply()
    {
        string file = ZoneTemplateCatalog.GetDataFilePath();
        // Null when no data file existed, so finally deletes the file the test created instead of
        // restoring it.
        byte[]? original = File.Exists(file) ? File.ReadAllBytes(file) : null;
        try
        {
            // Resetting gives a known set of built-in templates, so the first one's name can be
            // deleted later and checked as gone after the reload.
            ZoneTemplateCatalog.ResetToDefaults();
            string deleted = ZoneTemplateCatalog.Templates[0].Name;
            using var service = new ProjectService();
            service.NewProject();
            var pin = service.AddPin(service.ActiveSheet!, 0.4f, 0.4f, "Sàn tầng 3");
            var rebar = new TaskItem { Title = "Cốt thép sàn", WorkType = "Cốt thép", DurationDays = 3 };
            // The second task points at the first by Id; the captured template keeps this link as
            // a list position, which is why PredecessorIndex is expected to be 0.
            pin.Tasks.AddRange(new[] { rebar, new TaskItem { Title = "Đổ bê tông sàn", DurationDays = 1, PredecessorTaskId = rebar.Id } });

            using var manager = new ZoneTemplateManagerForm(service);
            var result = UiTestHelper.WhileModal(manager.ShowDialog, form =>
            {
                // The template list is picked as the first grid whose column headers are hidden.
                var grid = UiTestHelper.All(form).OfType<DataGridView>().First(g => !g.ColumnHeadersVisible);
                void Select(string name) =>
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == name).Cells[0];

                // Add: capture the zone as a template (its own dialog, then a message).
                using (UiTestHelper.NextModals(capture => UiTestHelper.Click(capture, "📸 Lưu"), message => UiTestHelper.Click(message, "OK")))
                    UiTestHelper.Click(form, "📸 Lưu mẫu từ khu vực hiện tại");

                // Edit the selected (new) template's name and category.
                UiTestHelper.All(form).OfType<TextBox>().Single().Text = "Sàn điển hình";
                // The category box is found as the combo box that lists the translated category,
                // so the test does not depend on the box's position.
                UiTestHelper.All(form).OfType<ComboBox>().Single(c => c.Items.Contains(Sl.T("ELECTRICAL"))).SelectedItem = Sl.T("ELECTRICAL");

                // Delete a built-in one, confirming.
                Select(deleted);
                // Delete asks for confirmation in its own modal, so the click runs inside
                // WhileModal; the lambda returns 0 only because WhileModal takes a function that
                // gives a result, as ShowDialog does.
                UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, "🗑 Xóa"); return 0; }, ask => UiTestHelper.Click(ask, "Có"));

                Select("Sàn điển hình");
                UiTestHelper.Click(form, "✓ Áp dụng cho khu vực đang chọn");
            });

            Assert.Equal(DialogResult.OK, result);
            var picked = manager.SelectedTemplateForApply!;
            // The default pin name is expected to equal the edited template name, not the pin's
            // original name.
            Assert.Equal(("Sàn điển hình", "Sàn điển hình", Sl.T("ELECTRICAL")), (picked.Name, picked.DefaultPinName, picked.Category));
            Assert.Equal(new[] { "Cốt thép sàn", "Đổ bê tông sàn" }, picked.Tasks.Select(t => t.Title));
            Assert.Equal(0, picked.Tasks[1].PredecessorIndex);

            // Reloading reads the data file again, so the checks below show that the add, edit and
            // delete were saved, not only held in memory.
            ZoneTemplateCatalog.Load();
            Assert.Contains(ZoneTemplateCatalog.Templates, t => t.Name == "Sàn điển hình" && t.Category == Sl.T("ELECTRICAL"));
            Assert.DoesNotContain(ZoneTemplateCatalog.Templates, t => t.Name == deleted);
        }
        finally
        {
            if (original != null) File.WriteAllBytes(file, original);
            else File.Delete(file);
            ZoneTemplateCatalog.Load();
        }
    }

    [Fact]
    public void NoteEditorSavesTheNoteTextColourAndCalloutIntoThePinAndItsPlanMarkup()
    {
        using var service = new ProjectService();
        service.NewProject();
        var sheet = service.ActiveSheet!;
        var plan = new PlanPhoto { Name = "Mặt bằng" };
        sheet.Photos.Add(plan);
        var note = service.AddPin(sheet, 0.3f, 0.6f, "Ghi chú");
        note.IsNote = true;
        var markup = note.EnsurePlanMarkup(plan.Id);
        // Cleared so the final assertion shows that saving the note set the flag.
        service.IsDirty = false;

        using var editor = new NotePlanEditorForm(note, service);
        using var fonts = new FontResets();
        var result = UiTestHelper.WhileModal(editor.ShowDialog, form => fonts.After(1000, () =>
        {
            var boxes = UiTestHelper.All(form).OfType<TextBox>().ToList();
            boxes.Single(b => b.Text == "Ghi chú").Text = "Lưu ý trục 3";
            var content = boxes.Single(b => b.Multiline);
            // The multiline content box must fill its parent's display area.
            Assert.Equal(content.Parent!.DisplayRectangle.Size, content.Size);
            content.Text = "Kiểm tra thép chờ cột C3";
            var hideCallout = UiTestHelper.All(form).OfType<CheckBox>().Single(c => c.Text.StartsWith("Ẩn khung chú thích"));
            hideCallout.Checked = true;
            var style = hideCallout.Parent!;
            UiTestHelper.WhileModal(() => { style.Controls.OfType<Button>().First().PerformClick(); return 0; }, colours =>
            {
                // The colour dialog's hex box is the text box not inside a numeric up-down, whose
                // inner text boxes the filter skips.
                UiTestHelper.All(colours).OfType<TextBox>().Single(b => b.Parent is not UpDownBase).Text = "#C0392B";
                UiTestHelper.Click(colours, "Áp dụng");
            });
            UiTestHelper.Click(form, "Lưu");
        }));

        Assert.Equal(DialogResult.OK, result);
        Assert.DoesNotContain(fonts.Resets.Values, n => n > 1);
        Assert.Equal(("Lưu ý trục 3", "Kiểm tra thép chờ cột C3", "#C0392B", true),
            (note.Name, note.NoteContent, note.NoteTextColor, note.HideCallout));
        // The plan markup takes the same text colour and callout flag as the pin; its background
        // is expected to stay White.
        Assert.Equal(("#C0392B", "White", true), (markup.NoteTextColor, markup.NoteBgColor, markup.HideCallout));
        Assert.True(service.IsDirty);
    }
}
