// Stand-in for Environment.ProcessPath (.NET 6+), which net48 lacks: the path of the executable that started the
// current process, which is what the main module of the process is (under Mono: the mono runtime).
using System.Diagnostics;

namespace System;

internal static class EnvironmentProcessPathExtensions
{
    extension(Environment)
    {
        public static string? ProcessPath
        {
            get
            {
                try
                {
                    using var process = Process.GetCurrentProcess();
                    return process.MainModule?.FileName;
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is ComponentModel.Win32Exception || ex is NotSupportedException)
                {
                    return null;
                }
            }
        }
    }
}
