using System.Text.RegularExpressions;

// The program keeps its state in statics (settings, the current project service): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalroren.Tests
{
    /// <summary>
    /// Runs once when the test assembly loads, before any test opens a dialog.
    /// </summary>
    internal static class AssemblySetup
    {
        // Mono's file dialogs open in the folder they showed last (kept in ~/.mono/mwf_config); when that folder is gone
        // (another checkout's), they fall back to ~/Desktop and, where that is missing too, wait on a message box.
        // A folder that is gone is forgotten before the tests start, so the dialogs open in the current folder.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ForgetAMissingFileDialogFolder()
        {
            string config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "mwf_config");
            // Without the file there is no remembered folder to forget.
            if (!File.Exists(config)) return;
            string text = File.ReadAllText(config);
            // Only the first LastFolder element is looked at; its inner text is the remembered
            // path.
            var folder = Regex.Match(text, "<value name=\"LastFolder\" type=\"string\">([^<]*)</value>");
            // The whole element goes, not just its text, so the dialogs have no folder to return
            // to.
            if (folder.Success && !Directory.Exists(folder.Groups[1].Value))
                File.WriteAllText(config, text.Remove(folder.Index, folder.Length));
        }
    }
}

namespace System.Runtime.CompilerServices
{
    // net48 lacks the attribute; the compiler needs only its name.
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
