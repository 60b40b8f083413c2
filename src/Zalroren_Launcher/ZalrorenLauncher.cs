/*
 * Starts the application from the folder this launcher runs in and passes along its command-line
 * arguments. Main first tries lib\Zalroren.exe, then falls back to running Zalroren.dll through
 * dotnet. If neither file exists, or starting the process throws, it shows an error box instead.
 * FormatArguments rebuilds the arguments into one string before either start path uses it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        // Any exception from building paths or starting a process ends up in the catch below as a
        // message box.
        try
        {
            // Lấy thư mục hiện hành (thư mục cài đặt của Zalroren)
            string currentDir = AppDomain.CurrentDomain.BaseDirectory;

            // Đóng gói các tham số truyền vào (sẽ truyền sang app chính)
            string arguments = FormatArguments(args);

            // Phương án 1 (Ưu tiên): Thực thi trực tiếp bản Native lib\Zalroren.exe
            string nativeExePath = Path.Combine(currentDir, "lib", "Zalroren.exe");
            if (File.Exists(nativeExePath))
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = nativeExePath;
                // The working directory is lib, so the native executable resolves relative files
                // from its own folder.
                psi.WorkingDirectory = Path.Combine(currentDir, "lib");
                psi.UseShellExecute = true;

                if (!string.IsNullOrEmpty(arguments))
                {
                    psi.Arguments = arguments;
                }

                Process.Start(psi);
                // Returning here keeps the dll fallback from starting a second copy.
                return;
            }

            // Phương án 2: Thực thi bằng cách gọi lệnh dotnet Zalroren.dll
            string pluginDllPath = Path.Combine(currentDir, "Zalroren.dll");
            if (File.Exists(pluginDllPath))
            {
                // Tìm đường dẫn tuyệt đối của dotnet.exe (tránh phụ thuộc PATH môi trường)
                string dotnetExe = @"C:\Program Files\dotnet\dotnet.exe";
                if (!File.Exists(dotnetExe))
                {
                    // A bare "dotnet" relies on the shell finding it on PATH.
                    dotnetExe = "dotnet";
                }

                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = dotnetExe;
                // The path is quoted so an install folder containing spaces stays one argument.
                psi.Arguments = "\"" + pluginDllPath + "\"";
                psi.WorkingDirectory = currentDir;
                psi.UseShellExecute = true;

                if (!string.IsNullOrEmpty(arguments))
                {
                    // The dll path stays first, so dotnet runs it and hands the remaining words to
                    // the app.
                    psi.Arguments = psi.Arguments + " " + arguments;
                }

                Process.Start(psi);
                return;
            }

            MessageBox.Show("Không tìm thấy tệp Zalroren.dll hoặc lib\\Zalroren.exe tại:\n" + currentDir, "Zalroren Launcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Lỗi khởi chạy Zalroren: " + ex.Message, "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private static string FormatArguments(string[] args)
    {
        if (args == null || args.Length == 0)
        {
            return "";
        }

        List<string> formattedArgs = new List<string>();
        foreach (string arg in args)
        {
            if (string.IsNullOrEmpty(arg))
            {
                continue;
            }

            // For example, my file.txt becomes "my file.txt", while an argument already starting
            // with a quote is kept as is.
            if (arg.Contains(" ") && !arg.StartsWith("\""))
            {
                formattedArgs.Add("\"" + arg + "\"");
            }
            else
            {
                formattedArgs.Add(arg);
            }
        }

        // The result is an empty string when every argument was null or empty.
        return string.Join(" ", formattedArgs.ToArray());
    }
}
