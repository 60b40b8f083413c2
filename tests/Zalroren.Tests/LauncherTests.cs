/*
 * Runs the launcher under mono from a temporary folder and checks how it starts the main program.
 * A compiled Recorder in lib receives the launcher's arguments; a shell-script dotnet placed first
 * on PATH receives the dll path; with neither present, the launcher stays open.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Zalroren.Tests;

/// <summary>Runs the launcher from a folder of its own, with a stand-in program that records how it was started.</summary>
public class LauncherTests
{
    /// <summary>
    /// Source of a small program that writes its arguments, one per line with no trailing newline,
    /// into started.txt beside its own executable.
    /// </summary>
    private const string Recorder =
        "class R { static void Main(string[] a) { System.IO.File.WriteAllText(System.IO.Path.Combine(" +
        "System.AppDomain.CurrentDomain.BaseDirectory, \"started.txt\"), string.Join(\"\\n\", a)); } }";

    /// <summary>
    /// The launcher is copied into the test folder so it looks for lib and the dll beside that
    /// copy; a given path is put in front of PATH so a dotnet there is found first.
    /// </summary>
    private static Process StartLauncher(TestFiles files, string arguments, string? path = null)
    {
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZalrorenLauncher.exe"), files.Path("ZalrorenLauncher.exe"));
        var psi = new ProcessStartInfo("mono", $"\"{files.Path("ZalrorenLauncher.exe")}\" {arguments}") { UseShellExecute = false };
        if (path != null) psi.EnvironmentVariables["PATH"] = path + Path.PathSeparator + psi.EnvironmentVariables["PATH"];
        return Process.Start(psi)!;
    }

    /// <summary>
    /// Polls for up to 200 × 50 ms = 10 s, then waits 100 ms more so the writer can finish; if the
    /// file never appears, ReadAllText throws.
    /// </summary>
    private static string WaitForFile(string path)
    {
        for (int i = 0; i < 200 && !File.Exists(path); i++) Thread.Sleep(50);
        Thread.Sleep(100);
        return File.ReadAllText(path);
    }

    [Fact]
    public void StartsTheProgramInLibWithItsArguments()
    {
        using var files = new TestFiles();
        Directory.CreateDirectory(files.Path("lib"));
        using (var compiler = new Microsoft.CSharp.CSharpCodeProvider())
        {
            var result = compiler.CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = files.Path("lib/Zalroren.exe") }, Recorder);
            Assert.False(result.Errors.HasErrors);
        }

        // The quoted path, with spaces and non-ASCII letters, must reach the program as a single
        // argument.
        using var launcher = StartLauncher(files, "\"/tmp/dự án A.pnp\" --self-test");
        Assert.True(launcher.WaitForExit(20000));

        Assert.Equal("/tmp/dự án A.pnp\n--self-test", WaitForFile(files.Path("lib/started.txt")));
    }

    [Fact]
    public void WithoutLibItRunsTheDllThroughDotnetAndWithoutEitherItReports()
    {
        using var files = new TestFiles();
        File.WriteAllText(files.Path("Zalroren.dll"), "");
        Directory.CreateDirectory(files.Path("bin"));
        // The script prints each argument on its own line, so the expected text ends with a
        // newline.
        File.WriteAllText(files.Path("bin/dotnet"), "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/started.txt\"\n");
        Process.Start("chmod", $"+x \"{files.Path("bin/dotnet")}\"")!.WaitForExit();

        using (var launcher = StartLauncher(files, "\"a b.pnp\"", files.Path("bin")))
            Assert.True(launcher.WaitForExit(20000));
        // dotnet gets the dll's full path first, then the launcher's own arguments.
        Assert.Equal(files.Path("Zalroren.dll") + "\na b.pnp\n", WaitForFile(files.Path("bin/started.txt")));

        File.Delete(files.Path("Zalroren.dll"));
        // The launcher copy is removed too, because File.Copy in StartLauncher fails when the
        // target already exists.
        File.Delete(files.Path("ZalrorenLauncher.exe"));
        using var reporting = StartLauncher(files, "x.pnp");
        Assert.False(reporting.WaitForExit(3000), "the launcher waits on its 'not found' message");
        reporting.Kill();
    }
}
