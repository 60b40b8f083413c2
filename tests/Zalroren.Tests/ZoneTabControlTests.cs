using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class ZoneTabControlTests
{
    [Fact]
    public void Explore()
    {
        using var files = new TestFiles();
        using var service = new ProjectService();
        service.NewProject("Dự án");
        var sheet = service.AddSheet("Tầng 1");
        var pin = service.AddPin(sheet, 0.5f, 0.5f, "Khu A");
        pin.Tasks.Add(new TaskItem { Title = "Đổ bê tông", Progress = 40, Assignee = "Bình" });
        pin.Tasks.Add(new TaskItem { Title = "Xây tường", Progress = 0 });
        Application.ThreadException += (_, ev) => File.AppendAllText("/tmp/ztc1.log", ev.Exception + "\n");
        using var form = new Form { Size = new Size(1200, 800) };
        var page = new ZoneTabControl(pin, service, null);
        File.WriteAllText("/tmp/ztc0.log", page.Controls.Count + " " + UiTestHelper.All(page).Count() + " font=" + (UiTestHelper.All(page).OfType<DataGridView>().Single().DefaultCellStyle.Font?.Name ?? "null") + " inh=" + (UiTestHelper.All(page).OfType<DataGridView>().Single().Rows[0].Cells[0].InheritedStyle.Font?.Name ?? "null"));
        form.Controls.Add(page);
        File.AppendAllText("/tmp/ztc0.log", " afterAdd=" + form.Controls.Count);
        form.Show();
        File.AppendAllText("/tmp/ztc0.log", " afterShow=" + form.Controls.Count + " disposed=" + page.IsDisposed + " parent=" + page.Parent);
        Application.DoEvents();
        File.AppendAllText("/tmp/ztc0.log", " afterDo=" + form.Controls.Count + " fdisp=" + form.IsDisposed + " pdisp=" + page.IsDisposed + " pagechildren=" + page.Controls.Count + " all=" + UiTestHelper.All(page).Count() + " allform=" + UiTestHelper.All(form).Count());
        File.WriteAllLines("/tmp/ztc.log", UiTestHelper.All(form).Select(c => c.GetType().Name + " parent=" + c.Parent?.GetType().Name + " vis=" + c.Visible));
        var grid = UiTestHelper.All(page).OfType<DataGridView>().Single();
        Assert.Equal(2, grid.Rows.Count);
        Assert.Equal("Đổ bê tông", grid.Rows[0].Cells["Title"].Value);
    }
}
