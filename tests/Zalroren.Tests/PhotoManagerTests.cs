/*
 * Drives the photo manager forms end to end through their shared photo pane, with each test's
 * project holding one photo that is already stored. AddReorderRenameDelete runs inside the modal
 * dialog: it drops files, reorders, renames and deletes through the pane's own handlers, then
 * closes the form. Raise reaches the protected event handlers by reflection so drag and drop can
 * run without a real mouse. Each test then checks the model the form left behind: the order, the
 * names, the kept Id and the files on disk.
 */
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class PhotoManagerTests
{
    /// <summary>
    /// Looks up the non-public instance method by name and by the exact runtime type of args, so
    /// DragEventArgs picks the DragEventArgs overload, and calls it on control.
    /// </summary>
    private static void Raise(Control control, string handler, EventArgs args) =>
        control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)!
            .Invoke(control, new object[] { args });

    /// <summary>A photo already in the project's data folder, as the project stores it.</summary>
    private static string StoredPhoto(ProjectService service, TestFiles files, string name)
    {
        // Creates a 60 by 40 image under the data folder's photos subfolder and returns the path
        // relative to the project, which is the form a photo's ImagePath holds.
        string folder = Path.Combine(service.EnsureDataFolder(), "photos");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, name);
        File.Copy(files.PlanImage(name, 60, 40), path);
        return service.MakeRelativePath(path);
    }

    /// <summary>Through the manager's photo pane: drops two files on it, drags the last before the first, renames
    /// the first photo, deletes the other new one (confirming), then closes with the given button.</summary>
    private static void AddReorderRenameDelete(Form form, TestFiles files, string okButton)
    {
        // The card container is the only FlowLayoutPanel with AllowDrop set, which tells it apart
        // from other panels inside the pane.
        var pane = UiTestHelper.All(form).OfType<PhotoManagementPane>().Single();
        var cards = UiTestHelper.All(pane).OfType<FlowLayoutPanel>().Single(f => f.AllowDrop);
        // Cards are found through their Tag model's DisplayName, so a card can be looked up again
        // after the pane rebuilds its controls.
        Panel Card(string name) => cards.Controls.OfType<Panel>().First(c => (c.Tag as PhotoItemModel)?.DisplayName == name);

        var dropped = new DataObject(DataFormats.FileDrop, new[] { files.PlanImage("tuong.png"), files.PlanImage("san.png") });
        // Dropping two files appends them after the existing photo in drop order, giving cu,
        // tuong, san.
        Raise(cards, "OnDragDrop", new DragEventArgs(dropped, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        Application.DoEvents();
        Assert.Equal(new[] { "cu", "tuong", "san" }, pane.Items.Select(i => i.DisplayName));

        var first = Card("cu");
        // Point (10, 20) falls in the left half of the first card, so san is dropped before cu:
        // the order becomes san, cu, tuong.
        var leftHalf = first.PointToScreen(new Point(10, 20));
        var drag = new DataObject(new PhotoPaneDragData(pane.Items[2], Card("san"), pane));
        // DragOver is raised at the same screen point before DragDrop, as a real drag would do.
        Raise(first, "OnDragOver", new DragEventArgs(drag, 0, leftHalf.X, leftHalf.Y, DragDropEffects.Move, DragDropEffects.Move));
        Raise(first, "OnDragDrop", new DragEventArgs(drag, 0, leftHalf.X, leftHalf.Y, DragDropEffects.Move, DragDropEffects.Move));
        Application.DoEvents();

        // Until the commit the card still shows cu, so Card("cu") finds the inline edit box that
        // RenameItem opened.
        pane.RenameItem(pane.Items.Single(i => i.DisplayName == "cu"));
        Card("cu").Controls.OfType<TextBox>().Single().Text = "Cột C1";
        pane.CommitInlineRename();

        // The delete button opens a modal confirmation, so the click runs under WhileModal and the
        // box is answered with Có.
        UiTestHelper.WhileModal(() => { Card("tuong").Controls.OfType<Button>().Single().PerformClick(); return 0; },
            box => UiTestHelper.Click(box, "Có"));
        Assert.Equal(new[] { "san", "Cột C1" }, pane.Items.Select(i => i.DisplayName));
        UiTestHelper.Click(form, okButton);
    }

    [Fact]
    public void ZonePhotoManagerAddsReordersRenamesAndDeletesPhotos()
    {
        using var files = new TestFiles();
        using var service = new ProjectService();
        service.NewProject();
        var pin = service.AddPin(service.Project.Sheets[0], 0.5f, 0.5f, "Khu A");
        var old = new ZonePhoto { ImagePath = StoredPhoto(service, files, "cu.png"), Name = "cu", IsAvatar = true };
        pin.Photos.Add(old);
        service.IsDirty = false;

        using var manager = new PhotosManageForm(pin, service);
        var result = UiTestHelper.WhileModal(manager.ShowDialog, form => AddReorderRenameDelete(form, files, "Đồng ý"));

        Assert.Equal(DialogResult.OK, result);
        Assert.True(manager.HasChanges && service.IsDirty);
        // Sorting by OrderIndex checks the stored order and not just the list order; the renamed
        // photo keeps old's Id, so it was edited in place rather than replaced.
        var photos = pin.Photos.OrderBy(p => p.OrderIndex).ToList();
        Assert.Equal(new[] { "san", "Cột C1" }, photos.Select(p => p.Name));
        Assert.Equal(old.Id, photos[1].Id);
        // Every remaining ImagePath must resolve to an existing file, which covers the dropped
        // photos that were copied into the data folder.
        Assert.All(photos, p => Assert.True(File.Exists(service.ResolveDataPath(p.ImagePath)), p.ImagePath));
    }

    [Fact]
    public void PlanPhotoManagerAddsReordersRenamesAndDeletesPhotos()
    {
        using var files = new TestFiles();
        using var service = new ProjectService();
        service.NewProject();
        var sheet = service.Project.Sheets[0];
        var old = new PlanPhoto { ImagePath = StoredPhoto(service, files, "cu.png"), Name = "cu", IsAvatar = true };
        sheet.Photos.Add(old);
        service.IsDirty = false;

        using var manager = new PlanPhotosManageForm(sheet, service);
        var result = UiTestHelper.WhileModal(manager.ShowDialog, form => AddReorderRenameDelete(form, files, "Xong"));

        Assert.Equal(DialogResult.OK, result);
        Assert.True(manager.HasChanges && service.IsDirty);
        var photos = sheet.Photos.OrderBy(p => p.OrderIndex).ToList();
        Assert.Equal(new[] { "san", "Cột C1" }, photos.Select(p => p.Name));
        Assert.Equal(old.Id, photos[1].Id);
        Assert.All(photos, p => Assert.True(File.Exists(service.ResolveDataPath(p.ImagePath)), p.ImagePath));
    }
}
