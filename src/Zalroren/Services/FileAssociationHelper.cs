/*
 * Writes keys under HKCU\Software\Classes that map .pnp to a ProgId whose open command runs this
 * executable with the file path. Any exception gives false instead of being thrown.
 */
using Microsoft.Win32;

namespace Zalroren.Services;

/// <summary>Registers the .pnp file type for the current user so that a project opens with this program.</summary>
public static class FileAssociationHelper
{
    private const string Extension = ".pnp";
    private const string ProgId = "Zalroren.Project";

    public static bool EnsureAssociation(bool force)
    {
        try
        {
            string command = $"\"{Application.ExecutablePath}\" \"%1\"";
            using var classes = Registry.CurrentUser.CreateSubKey(@"Software\Classes");
            using (var existing = classes.OpenSubKey(ProgId + @"\shell\open\command"))
            {
                // Without force, nothing is written while the stored open command already names
                // this executable's path.
                if (!force && existing?.GetValue("") as string == command)
                    return true;
            }
            using (var ext = classes.CreateSubKey(Extension))
                ext.SetValue("", ProgId);
            using (var prog = classes.CreateSubKey(ProgId))
                prog.SetValue("", "Zalroren Project");
            using (var open = classes.CreateSubKey(ProgId + @"\shell\open\command"))
                open.SetValue("", command);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
