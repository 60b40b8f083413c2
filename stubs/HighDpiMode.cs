// Stand-in for System.Windows.Forms.HighDpiMode and Application.SetHighDpiMode (.NET Core 3.0+), which net48
// lacks: the same modes, and the call makes the process DPI aware through user32 where Windows offers it
// (SetProcessDpiAwarenessContext from Windows 10 1703, else SetProcessDPIAware). On other systems (Mono) there is
// nothing to set and it returns false, as .NET does when the mode cannot be applied.
using System.Runtime.InteropServices;

namespace System.Windows.Forms;

public enum HighDpiMode
{
    DpiUnaware = 0,
    SystemAware = 1,
    PerMonitor = 2,
    PerMonitorV2 = 3,
    DpiUnawareGdiScaled = 4,
}

internal static class ApplicationHighDpiModeExtensions
{
    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetProcessDpiAwarenessContext(IntPtr value);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetProcessDPIAware();

    extension(Application)
    {
        public static bool SetHighDpiMode(HighDpiMode highDpiMode)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return false;
            // DPI_AWARENESS_CONTEXT values: unaware -1, system aware -2, per monitor -3, per monitor v2 -4, GDI scaled -5
            var context = new IntPtr(highDpiMode switch
            {
                HighDpiMode.DpiUnaware => -1,
                HighDpiMode.SystemAware => -2,
                HighDpiMode.PerMonitor => -3,
                HighDpiMode.PerMonitorV2 => -4,
                _ => -5,
            });
            try { return SetProcessDpiAwarenessContext(context); }
            catch (EntryPointNotFoundException)
            {
                return highDpiMode != HighDpiMode.DpiUnaware && SetProcessDPIAware();
            }
        }
    }
}
