/*
 * Tests the service layer: the file signature check, the update check against an unreachable feed,
 * a missing feed and a local HTTP feed, and the typed-date parser. The update tests use
 * UpdateFeedSetting to swap in a settings file that holds only the feed address, or nothing, and
 * to put the user's file back when it is disposed. The update-dialog test also polls for the
 * result window on a WinForms timer, so the modal dialog can be read and closed from inside its
 * own message loop.
 */
using System.Net;
using System.Net.Sockets;
using Zalroren.Services;

namespace Zalroren.Tests;

public class ServicesTests
{
    [Fact]
    public void IntegrityCheckRefusesAnUnsignedFile()
    {
        // The test assembly's own file is used as an example of a file with no signature.
        string unsigned = typeof(IntegrityService).Assembly.Location;

        Assert.False(IntegrityService.VerifyFileSignature(unsigned));
        // Run from the test host, the program's self-check is also expected to fail.
        Assert.False(IntegrityService.VerifySelfIntegrity());
    }

    [Fact]
    public void UpdateCheckWithNoFeedReachableShowsItsError()
    {
        // Port 9 on the loopback address is used as a feed that does not answer, so the check
        // fails and the dialog shows its error.
        using var settings = new UpdateFeedSetting("http://127.0.0.1:9/zalroren/update.json");
        string? notes = null;
        var watch = System.Diagnostics.Stopwatch.StartNew();
        // The timer runs on the UI thread inside the modal loop of ShowUpdateDialog, and checks
        // every 50 ms for the result window.
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (_, _) =>
        {
            var result = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Kết quả cập nhật");
            // The result window may not be open yet; the timer keeps ticking until it is.
            if (result == null) return;
            timer.Stop();
            // The result window is expected to hold exactly one TextBox, which carries the notes
            // or error text.
            notes = UiTestHelper.All(result).OfType<TextBox>().Single().Text;
            // Closing the window ends the modal loop, so the ShowUpdateDialog call below can
            // return.
            result.Close();
        };
        timer.Start();
        // ShowUpdateDialog is given a null owner and runs on the UI context until the timer closes
        // its window.
        try { UiTestHelper.OnUiContext(() => UpdateService.ShowUpdateDialog(null!)); }
        finally { timer.Dispose(); }

        Assert.Equal("Không thể kiểm tra cập nhật.", notes);
        // The failed check must finish within 8 seconds; the elapsed time is printed if it does
        // not.
        Assert.True(watch.Elapsed < TimeSpan.FromSeconds(8), watch.Elapsed.ToString());
    }

    [Fact]
    public async Task UpdateCheckReadsTheFeedOrSaysItIsNotConfigured()
    {
        // With no feed address set, the check still succeeds, reports no update, and points to the
        // product website.
        using (new UpdateFeedSetting(null))
        {
            var none = await UpdateService.CheckForUpdatesAsync();
            Assert.True(none.Success);
            Assert.False(none.HasUpdate);
            Assert.Equal(UpdateService.ProductWebsite, none.DownloadUrl);
        }

        // Binding to port 0 lets the OS choose a free port, which is read back and released so the
        // HttpListener can take it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using var http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{port}/");
        http.Start();
        // The feed serves exactly one request on a pool thread, answering with a fixed JSON body.
        var serve = Task.Run(() =>
        {
            var context = http.GetContext();
            byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"version\":\"1.2\",\"releaseNotes\":\"Sửa lỗi\",\"downloadUrl\":\"ftp://x\"}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });

        using (new UpdateFeedSetting($"http://127.0.0.1:{port}/update.json"))
        {
            var found = await UpdateService.CheckForUpdatesAsync();
            Assert.True(found.Success, found.ErrorMessage);
            Assert.True(found.HasUpdate);
            Assert.Equal("1.2", found.LatestVersion);
            Assert.Equal("Sửa lỗi", found.ReleaseNotes);
            // The feed gives an ftp address, and the result falls back to the product website
            // instead.
            Assert.Equal(UpdateService.ProductWebsite, found.DownloadUrl);   // not a web address
        }
        // Awaiting the server task makes any exception thrown while serving fail the test.
        await serve;
    }

    [Fact]
    public void TypedDatesBecomeTheRightDates()
    {
        var today = DateTime.Today;
        // Each input is paired with the date expected from it. "7" is a day in the current month;
        // "2305" is day 23, month 5 of the current year; "230526" and "23052026" use a two- or
        // four-digit year.
        var cases = new (string Text, DateTime Date)[]
        {
            ("7", new DateTime(today.Year, today.Month, 7)),
            ("2305", new DateTime(today.Year, 5, 23)),
            ("230526", new DateTime(2026, 5, 23)),
            ("23052026", new DateTime(2026, 5, 23)),
            ("1-5", new DateTime(today.Year, 5, 1)),
            ("23/05/2026", new DateTime(2026, 5, 23)),
            ("23.5.26", new DateTime(2026, 5, 23)),
            ("2026-05-23", new DateTime(2026, 5, 23)),
            ("23 May 2026", new DateTime(2026, 5, 23)),
        };
        foreach (var (text, date) in cases)
        {
            Assert.True(SmartDateParser.TryParse(text, out var parsed, out var formatted), text);
            Assert.Equal(date, parsed);
            // The formatted output is always day/month/four-digit year.
            Assert.Equal(date.ToString("dd/MM/yyyy"), formatted);
        }
    }

    [Fact]
    public void ImpossibleDatesAreRefused()
    {
        // Each input is refused: 31 February does not exist, "3202" would be day 32, seven digits
        // fit no digit form, and letters or a blank give nothing.
        foreach (var text in new[] { "31/02/2026", "3202", "1234567", "abc", " " })
            Assert.False(SmartDateParser.TryParse(text, out _, out _), text);
    }
}

/// <summary>Sets the update feed address in the user's settings file for one test, then puts the file back.</summary>
internal sealed class UpdateFeedSetting : IDisposable
{
    /// <summary>
    /// The path is the settings.json that AppSettings reads from its data folder.
    /// </summary>
    private readonly string _path = Path.Combine(AppSettings.AppDataFolder, "settings.json");
    /// <summary>
    /// Null means there was no settings file before the test, so Dispose deletes the file instead
    /// of restoring it.
    /// </summary>
    private readonly string? _before;

    public UpdateFeedSetting(string? url)
    {
        // The current file is read before it is overwritten, so it can be restored word for word.
        _before = File.Exists(_path) ? File.ReadAllText(_path) : null;
        Directory.CreateDirectory(AppSettings.AppDataFolder);
        var values = new Dictionary<string, string>();
        // Without a url the dictionary stays empty, so the written file sets no feed at all.
        if (url != null) values[aua.ben.asL()] = url;
        File.WriteAllText(_path, System.Text.Json.JsonSerializer.Serialize(values));
        // The settings are reloaded so the in-memory values match the file that was just written.
        AppSettings.Load();
    }

    public void Dispose()
    {
        // After the file is restored or removed, the reload puts the in-memory settings back to
        // what they were before the test.
        if (_before == null) File.Delete(_path); else File.WriteAllText(_path, _before);
        AppSettings.Load();
    }
}
