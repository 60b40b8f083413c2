/*
 * Drives the shared WinForms controls and dialogs as a user would: message and input boxes, the
 * tab control's close rectangle, the pin list, the photo pane and the photo markup viewer.
 * Controls are placed on a real shown form by Host so they get handles and a layout. Events that
 * need real mouse or drag input are raised by calling the controls' protected On... methods
 * through reflection in Raise. Modal dialogs are answered through UiTestHelper.WhileModal, which
 * runs the call that opens the dialog and then acts on the dialog it opened.
 */
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class SharedUiTests
{
    /// <summary>
    /// The handler is looked up by name with a parameter of exactly the runtime type of args, so
    /// the args must be the exact type the On... method takes.
    /// </summary>
    private static void Raise(Control control, string handler, EventArgs args) =>
        control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)!
            .Invoke(control, new object[] { args });

    private static Form Host(Control control)
    {
        // A fixed size at the screen origin gives the controls a known layout for the hit tests
        // and pixel reads below.
        var form = new Form { Size = new Size(420, 760), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
        form.Controls.Add(control);
        form.Show();
        // DoEvents lets the new form finish creating handles and laying out before the test reads
        // positions.
        Application.DoEvents();
        return form;
    }

    [Fact]
    public void ThemedMessageBoxReturnsTheButtonPressed()
    {
        var result = UiTestHelper.WhileModal(
            () => ThemedMessageBox.Show("Xóa khu vực?", "Zalroren", MessageBoxButtons.YesNo, MessageBoxIcon.Question),
            form => UiTestHelper.Click(form, "Không"));
        Assert.Equal(DialogResult.No, result);
    }

    [Fact]
    public void ThemedInputBoxReturnsWhatWasTypedAndNullOnCancel()
    {
        var typed = UiTestHelper.WhileModal(() => ThemedInputBox.Show("Tên bản vẽ:", "Bản vẽ mới"), form =>
        {
            // The typed name has surrounding spaces, and the expected result shows they are
            // trimmed.
            UiTestHelper.All(form).OfType<TextBox>().Single().Text = "  Tầng 2 ";
            UiTestHelper.Click(form, "OK");
        });
        // Clicking "Hủy" must make Show return null rather than an empty string.
        var cancelled = UiTestHelper.WhileModal(() => ThemedInputBox.Show("Tên bản vẽ:", "Bản vẽ mới"), form => UiTestHelper.Click(form, "Hủy"));

        Assert.Equal("Tầng 2", typed);
        Assert.Null(cancelled);
    }

    [Fact]
    public void DarkTabControlReportsTheCloseRectangleOfItsTabs()
    {
        // ItemSize fixes each tab at 190 by 40 pixels, giving the close rectangle a known tab to
        // sit in.
        var tabs = new DarkTabControl { Dock = DockStyle.Fill, ItemSize = new Size(190, 40) };
        tabs.TabPages.Add("Mặt bằng");
        tabs.TabPages.Add("Khu A");
        using var form = Host(tabs);

        var tab = tabs.GetTabRect(1);
        // CloseRectResolver is a delegate that the assertion on the next lines expects to compute
        // the same rectangle as MainForm.GetTabCloseRect.
        var close = tabs.CloseRectResolver!(tab);

        Assert.True(tabs.ShowCloseButtons);
        Assert.Equal(MainForm.GetTabCloseRect(tab), close);
        Assert.True(tab.Contains(close));
        // The close rectangle must lie inside the tab and reach into its right half.
        Assert.True(close.Right > tab.Left + tab.Width / 2);
    }

    [Fact]
    public void PinListShowsSheetsAndPinsAndRaisesThePinEvents()
    {
        using var service = new ProjectService();
        service.NewProject();
        var ground = service.AddSheet("Tầng 1");
        // Three pins are placed on the first sheet at x = 0.2, 0.4 and 0.6, in that order; pins[i]
        // keeps each one for the checks below.
        var pins = new[] { "Khu A", "Khu B", "Khu C" }.Select((n, i) => service.AddPin(ground, 0.2f + i * 0.2f, 0.5f, n)).ToList();
        var upper = service.AddSheet("Tầng 2");
        service.AddPin(upper, 0.5f, 0.5f, "Sảnh");
        // The first sheet is made active so the panel starts by showing its three pins.
        service.SetActiveSheet(service.Project.Sheets.IndexOf(ground));

        var panel = new PinListPanel();
        var selected = new List<Pin>();
        var renamed = new List<Pin>();
        var deleted = new List<Pin>();
        int reordered = 0;
        FloorPlanSheet? changedTo = null;
        panel.PinSelected += selected.Add;
        panel.PinRenamed += renamed.Add;
        panel.PinDeleteRequested += deleted.Add;
        panel.PinsReordered += () => reordered++;
        panel.SheetChanged += s => changedTo = s;
        using var form = Host(panel);
        panel.Initialize(service.Project, service);
        Application.DoEvents();

        var combo = UiTestHelper.All(panel).OfType<ComboBox>().Single();
        var grid = UiTestHelper.All(panel).OfType<DataGridView>().Single();
        // Each grid row carries its Pin in Tag, so the names are read from the pins, not from the
        // cells.
        string[] Names() => grid.Rows.Cast<DataGridViewRow>().Select(r => ((Pin)r.Tag).Name).ToArray();
        // The combo lists every sheet of the project by name, in project order.
        Assert.Equal(service.Project.Sheets.Select(s => s.Name), combo.Items.Cast<string>());
        Assert.Equal("Tầng 1", combo.SelectedItem);
        Assert.Equal(new[] { "Khu A", "Khu B", "Khu C" }, Names());

        // Moving the current cell to row 1 must raise PinSelected with the second pin.
        grid.CurrentCell = grid.Rows[1].Cells[1];
        Assert.Equal(pins[1], selected.Last());
        using (var shot = new Bitmap(grid.Width, grid.Height))
        {
            grid.DrawToBitmap(shot, new Rectangle(Point.Empty, grid.Size));
            var cell = grid.GetCellDisplayRectangle(1, 1, false);   // the selected name is drawn on the selection colour
            // The pixel 4 px inside the right edge of the selected name cell, at mid-height, must
            // have the selection back colour.
            Assert.Equal(grid.Rows[1].Cells[1].InheritedStyle.SelectionBackColor.ToArgb(), shot.GetPixel(cell.Right - 4, cell.Top + cell.Height / 2).ToArgb());
        }

        grid.BeginEdit(true);
        grid.EditingControl.Text = "Khu B mới";
        // Ending the edit must rename the pin itself and raise PinRenamed exactly once.
        grid.EndEdit();
        Assert.Equal(new[] { pins[1] }, renamed);
        Assert.Equal("Khu B mới", pins[1].Name);

        var target = grid.GetRowDisplayRectangle(0, false);
        // The drop point lies 2 px below the top of row 0, which places the dragged row above the
        // first row.
        var drop = grid.PointToScreen(new Point(target.Left + 40, target.Top + 2));
        // The data object carries row 2, so the third pin is dragged to the top.
        Raise(grid, "OnDragDrop", new DragEventArgs(new DataObject(grid.Rows[2]), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
        Assert.Equal(1, reordered);
        Assert.Equal(new[] { "Khu C", "Khu A", "Khu B mới" }, Names());
        // The reorder changes the order of the sheet's own Pins list, not only the order of the
        // grid rows.
        Assert.Equal(new[] { pins[2], pins[0], pins[1] }, ground.Pins);

        // A click on column 5 of row 0 asks to delete the pin now in row 0, which after the move
        // is the third pin.
        Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(5, 0));
        Assert.Equal(new[] { pins[2] }, deleted);

        // Picking the second sheet in the combo raises SheetChanged and reloads the grid with that
        // sheet's one pin.
        combo.SelectedIndex = combo.Items.IndexOf("Tầng 2");
        Assert.Equal(upper, changedTo);
        Assert.Equal(new[] { "Sảnh" }, Names());
    }

    [Fact]
    public void PhotoPaneAddsPhotosOrdersThemAndRemovesOne()
    {
        using var files = new TestFiles();
        using var service = new ProjectService();
        service.NewProject();
        var pane = new PhotoManagementPane(service);
        var reorders = new List<List<string>>();
        var deleted = new List<PhotoItemModel>();
        pane.PhotosReordered += items => reorders.Add(items.Select(i => i.DisplayName).ToList());
        pane.PhotoDeleted += deleted.Add;
        using var form = Host(pane);

        // The card container is found as the FlowLayoutPanel that accepts drops.
        var cards = UiTestHelper.All(pane).OfType<FlowLayoutPanel>().Single(f => f.AllowDrop);
        // Two images and a text file are dropped together; only the images become photos.
        var dropped = new DataObject(DataFormats.FileDrop, new[] { files.PlanImage("tuong.png"), files.PlanImage("san.jpg"), files.Path("notes.txt") });
        Raise(cards, "OnDragDrop", new DragEventArgs(dropped, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        Application.DoEvents();

        // Display names are the file names without extension, kept in drop order.
        Assert.Equal(new[] { "tuong", "san" }, pane.Items.Select(i => i.DisplayName));
        Assert.All(pane.Items, i => Assert.True(File.Exists(service.ResolveDataPath(i.StoredPath))));
        // Each photo is copied into the project, with a stored path under Data that
        // ResolveDataPath turns into an existing file.
        Assert.All(pane.Items, i => Assert.StartsWith("Data", i.StoredPath));

        var first = cards.Controls.OfType<Panel>().First(c => c.Tag == pane.Items[0]);
        var second = cards.Controls.OfType<Panel>().First(c => c.Tag == pane.Items[1]);
        // The point (10, 20) in the first card lies in its left half, so the dragged card goes in
        // before it.
        var leftHalf = first.PointToScreen(new Point(10, 20));
        // The drag data names the photo, its card and the pane, the way a drag between cards in
        // the same pane carries them.
        var drag = new DataObject(new PhotoPaneDragData(pane.Items[1], second, pane));
        Raise(first, "OnDragOver", new DragEventArgs(drag, 0, leftHalf.X, leftHalf.Y, DragDropEffects.Move, DragDropEffects.Move));
        // DragOver is raised first, as a real drag would, before the drop at the same point.
        Raise(first, "OnDragDrop", new DragEventArgs(drag, 0, leftHalf.X, leftHalf.Y, DragDropEffects.Move, DragDropEffects.Move));
        Application.DoEvents();

        Assert.Equal(new[] { "san", "tuong" }, pane.Items.Select(i => i.DisplayName));
        // OrderIndex is renumbered from 0 to follow the new order.
        Assert.Equal(new[] { 0, 1 }, pane.Items.Select(i => i.OrderIndex));
        Assert.Equal(new[] { "san", "tuong" }, reorders.Last());

        var card = cards.Controls.OfType<Panel>().First(c => c.Tag == pane.Items[0]);
        // The card's single button opens a confirmation box, and clicking "Có" confirms the
        // delete.
        UiTestHelper.WhileModal(() => { card.Controls.OfType<Button>().Single().PerformClick(); return 0; }, box => UiTestHelper.Click(box, "Có"));

        Assert.Equal(new[] { "tuong" }, pane.Items.Select(i => i.DisplayName));
        Assert.Equal("san", Assert.Single(deleted).DisplayName);
        // Deleting a photo marks the project as changed.
        Assert.True(service.IsDirty);
    }

    [Fact]
    public void PhotoViewerSavesTheDrawnMarkupIntoThePhoto()
    {
        using var files = new TestFiles();
        using var service = new ProjectService();
        service.NewProject();
        // The photo is 400 by 300 pixels; the black diagonal of the generated image passes through
        // its centre (200, 150).
        string photo = files.PlanImage("tuong.png", 400, 300);
        var saved = new List<string>();
        // The last argument gives the caption for each photo path; the viewer is expected to show
        // it in its label.
        using var viewer = new ImageMarkupPreviewForm(new List<string> { photo }, 0, service, null, p => "Tường trục A");
        viewer.ImageSaved += saved.Add;
        UiTestHelper.WhileModal(viewer.ShowDialog, form =>
        {
            // The drawing canvas is the panel docked to fill the viewer.
            var canvas = UiTestHelper.All(form).OfType<Panel>().Single(p => p.Dock == DockStyle.Fill);
            var mid = new Point(canvas.ClientSize.Width / 2, canvas.ClientSize.Height / 2);
            // A left-button drag from 40 px left of the canvas centre to 40 px right of it draws
            // one horizontal stroke.
            Raise(canvas, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, mid.X - 40, mid.Y, 0));
            Raise(canvas, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, mid.X + 40, mid.Y, 0));
            Raise(canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, mid.X + 40, mid.Y, 0));
            Assert.Contains("Tường trục A", UiTestHelper.All(form).OfType<Label>().Single().Text);
            // Clicking "Lưu ghi chú" writes the markup into the photo file; closing the form then
            // ends the modal loop.
            UiTestHelper.Click(form, "Lưu ghi chú");
            form.Close();
        });

        Assert.Equal(new[] { photo }, saved);
        using var marked = new Bitmap(photo);
        var pixel = marked.GetPixel(200, 150);
        // The centre pixel was black before; an opaque reddish pixel there shows the stroke was
        // drawn over it and saved.
        Assert.True(pixel.A == 255 && pixel.R > 200 && pixel.G is > 40 and < 110, pixel.ToString());
    }
}
