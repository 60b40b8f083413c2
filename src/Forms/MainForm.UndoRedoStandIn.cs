using Zalroren.Controls;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// Stand-in for MainForm.Undo / MainForm.Redo (Zalroren/Forms/MainForm.3.cs), which join the build with the main
/// window. A zone page hands undo and redo to the main window that hosts it; until the window's own methods are
/// built, these extension members step the project's history as they do and reload the window's zone pages.
/// Once MainForm.3.cs is built its instance methods take precedence over these and this file goes.
/// </summary>
internal static class MainFormUndoRedoStandIn
{
    extension(MainForm form)
    {
        public void Undo() => Restore(form, service => service.UndoRedo.CanUndo ? service.Undo() : null);
        public void Redo() => Restore(form, service => service.UndoRedo.CanRedo ? service.Redo() : null);
    }

    private static void Restore(Control root, Func<ProjectService, Models.ZalrorenProject?> step)
    {
        var pages = ZonePages(root).ToList();
        if (pages.Count == 0 || step(pages[0].Service) == null) return;
        foreach (var page in pages)
        {
            var pin = page.Service.ActiveSheet?.Pins?.FirstOrDefault(p => p.Id == page.Zone.Id);
            if (pin != null) page.UpdatePin(pin);
        }
    }

    private static IEnumerable<ZoneTabControl> ZonePages(Control root)
    {
        foreach (Control child in root.Controls)
        {
            if (child is ZoneTabControl page) yield return page;
            else foreach (var inner in ZonePages(child)) yield return inner;
        }
    }
}
