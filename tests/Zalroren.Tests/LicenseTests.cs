/*
 * Checks LicenseService's trial, key activation, stored-key check and clock check, each inside a
 * LicenseSandbox. The sandbox saves the user's own licence files and registry values, starts the
 * test with none, and puts them back on dispose. Its Settle waits for background licence work,
 * measured by busy pool threads, before the state is cleared or restored, so that work cannot
 * write after the reset.
 */
using Microsoft.Win32;
using Zalroren.Services;

namespace Zalroren.Tests;

public class LicenseTests
{
    [Fact]
    public void TrialStartsAndReportsLicensed()
    {
        using var machine = new LicenseSandbox();
        Assert.False(LicenseService.IsLicensed);
        Assert.True(LicenseService.CanActivateTrial());

        var (ok, message) = LicenseService.ActivateTrial();

        Assert.True(ok, message);
        var info = LicenseService.CurrentLicense;
        Assert.True(LicenseService.IsLicensed);
        Assert.True(info.IsTrial);
        // The trial runs five days from today.
        Assert.Equal(DateTime.Today.AddDays(5), info.ExpiryDate);
        Assert.Equal(5, info.DaysRemaining);
    }

    [Fact]
    public void TrialStartsOnlyOncePerMachine()
    {
        using var machine = new LicenseSandbox();
        Assert.True(LicenseService.ActivateTrial().success);
        // Lets the sync started by the activation end before the licence is cleared.
        machine.Settle();

        // Clearing the licence keeps the mark that a trial was used, so a second trial is refused
        // with the hbsTrE message.
        LicenseService.ClearLicense();
        Assert.False(LicenseService.IsLicensed);
        Assert.False(LicenseService.CanActivateTrial());
        var (again, message) = LicenseService.ActivateTrial();

        Assert.False(again);
        Assert.Equal(ZalrorenRes.hbsTrE, message);
        Assert.False(LicenseService.IsLicensed);
    }

    [Theory]
    [InlineData("PLQ0-PRO-20991231-0123456789AB")]   // HMAC key of the wrong signature
    [InlineData("PN-PRO-20991231-AAAAAAAAAAAAAAAA")]  // RSA key of the wrong signature
    [InlineData("ABCD-EF01-2345-6789")]               // simple key of another machine
    public void WrongKeyIsRefusedAndLeavesTheProgramUnlicensed(string code)
    {
        using var machine = new LicenseSandbox();

        // A refused key must leave nothing stored, and the failure message built from the result
        // must include its status text.
        var result = LicenseService.ActivateLicenseCode(code);

        Assert.False(result.IsActive);
        Assert.False(LicenseService.IsLicensed);
        Assert.False(LicenseService.HasStoredLicense);
        Assert.Contains(result.StatusText, TemplateService.BuildLicenseActivationFailureMessage(result));
    }

    [Fact]
    public void StoredKeyThatFailsItsCheckIsNotLicensed()
    {
        using var machine = new LicenseSandbox();
        Directory.CreateDirectory(AppSettings.AppDataFolder);
        // The licence file holds the key text as UTF-8 bytes in Base64; a key that fails its check
        // reads as inactive with the ForgLic message.
        File.WriteAllText(machine.LicenseFile, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("PLQ0-HWID-20991231-0123456789AB")));

        var info = LicenseService.CurrentLicense;

        Assert.False(info.IsActive);
        Assert.Equal(ZalrorenRes.ForgLic, info.Message);
    }

    [Fact]
    public void ClockSetBackIsReportedAsTampering()
    {
        using var machine = new LicenseSandbox();
        Directory.CreateDirectory(AppSettings.AppDataFolder);
        // The clock file records a time three hours ahead, written as ticks, a '|', and the ticks
        // XORed with 0x55AA55AA formatted with ZalrorenRes.Ic. A recorded time later than now must
        // read as a clock set back.
        long later = DateTime.UtcNow.AddHours(3).Ticks;
        File.WriteAllText(machine.ClockFile, later + "|" + (later ^ 0x55AA55AAL).ToString(ZalrorenRes.Ic));

        var info = LicenseService.CurrentLicense;

        Assert.True(info.IsClockTampered);
        Assert.False(info.IsActive);
    }
}

/// <summary>
/// Keeps the licence and trial marks of the user running the tests: saves them, starts the test from none, and puts
/// them back afterwards (files in the app-data folders, the per-user registry values), removing what the test made.
/// </summary>
internal sealed class LicenseSandbox : IDisposable
{
    /// <summary>
    /// The parent key of UskqS: for a path "A\\B\\C" this gives "A\\B".
    /// </summary>
    private static readonly string RegistryRoot = ZalrorenRes.UskqS.Substring(0, ZalrorenRes.UskqS.LastIndexOf('\\'));
    /// <summary>
    /// Each watched path mapped to its text from before the test, or null if the file did not
    /// exist.
    /// </summary>
    private readonly Dictionary<string, string?> _files = new();
    /// <summary>
    /// Folders that did not exist at the start; on dispose they are removed if the test left them
    /// empty.
    /// </summary>
    private readonly List<string> _newFolders = new();
    private readonly bool _registryRootExisted;
    private readonly object? _usedW, _usedKf;
    /// <summary>
    /// Baseline of busy pool threads when the sandbox starts, compared against by Settle.
    /// </summary>
    private readonly int _busyThreads = BusyThreads();

    public string LicenseFile => Path.Combine(AppSettings.AppDataFolder, ZalrorenRes.lic);
    public string ClockFile => Path.Combine(AppSettings.AppDataFolder, ZalrorenRes.clk);

    public LicenseSandbox()
    {
        string local = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ZalrorenRes.slsh);
        string common = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ZalrorenRes.slsh);
        foreach (var folder in new[] { AppSettings.AppDataFolder, local, common })
            if (!Directory.Exists(folder)) _newFolders.Add(folder);
        // The licence, clock and revoke files, plus one file each in the local and common app-data
        // folders.
        foreach (var file in new[] { LicenseFile, ClockFile, Path.Combine(AppSettings.AppDataFolder, ZalrorenRes.rev),
                     Path.Combine(local, ZalrorenRes.cach), Path.Combine(common, ZalrorenRes.gUsed) })
            _files[file] = File.Exists(file) ? File.ReadAllText(file) : null;
        // If the root key was absent, dispose deletes the whole tree instead of restoring values.
        using (var root = Registry.CurrentUser.OpenSubKey(RegistryRoot)) _registryRootExisted = root != null;
        using (var key = Registry.CurrentUser.OpenSubKey(ZalrorenRes.UskqS))
        {
            _usedW = key?.GetValue(ZalrorenRes.UsedW);
            _usedKf = key?.GetValue(ZalrorenRes.UsedKf);
        }
        // Ends by clearing, so every test starts with no licence or trial marks.
        Clear();
    }

    // Waits until the licence work that the program starts on its own (the sync after an activation or a clear, a window's
    // online checks) has ended: the pool threads taken since the sandbox began stay free for a moment (10 s at most).
    public void Settle()
    {
        var quiet = System.Diagnostics.Stopwatch.StartNew();
        var limit = System.Diagnostics.Stopwatch.StartNew();
        // quiet restarts whenever more threads are busy than at the baseline. For example, work
        // that ends at 1.5 s lets the loop stop at about 1.7 s; the 10 s limit stops it even if
        // threads stay busy.
        while (quiet.ElapsedMilliseconds < 200 && limit.ElapsedMilliseconds < 10000)
        {
            if (BusyThreads() > _busyThreads) quiet.Restart();
            Thread.Sleep(10);
        }
    }

    private static int BusyThreads()
    {
        ThreadPool.GetMaxThreads(out int workers, out int io);
        ThreadPool.GetAvailableThreads(out int freeWorkers, out int freeIo);
        // Busy count is (max workers − free workers) + (max I/O − free I/O).
        return workers - freeWorkers + io - freeIo;
    }

    private void Clear()
    {
        LicenseService.ResetTrialTracking();   // trial marks, revoke file, cached status
        foreach (var file in _files.Keys) File.Delete(file);
    }

    public void Dispose()
    {
        Settle();
        Clear();   // also drops the cached status, so the next check reads what is put back
        // Only files that existed before are rewritten; files the test created were already
        // removed by Clear.
        foreach (var pair in _files)
            if (pair.Value != null) File.WriteAllText(pair.Key, pair.Value);
        if (!_registryRootExisted)
            Registry.CurrentUser.DeleteSubKeyTree(RegistryRoot, false);
        else if (_usedW != null || _usedKf != null)
        {
            using var key = Registry.CurrentUser.CreateSubKey(ZalrorenRes.UskqS);
            if (_usedW != null) key.SetValue(ZalrorenRes.UsedW, _usedW);
            if (_usedKf != null) key.SetValue(ZalrorenRes.UsedKf, _usedKf);
        }
        // Only folders left empty are deleted, so anything else written there stays.
        foreach (var folder in _newFolders)
            if (Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
    }
}
