/*
 * Keeps one project open at a time: it creates, opens and saves project files, holds the in-memory
 * ZalrorenProject, and edits its sheets and pins. Opening reads a ZIP package, either plain or
 * decrypted through FileEncryptionService, or else a raw JSON file. It extracts the package into a
 * per-session temp folder (DataFolder) and deserializes project.json from there. Saving writes
 * project.json and _quickmeta.json into that same folder, zips them with every asset the project
 * references into a temp archive, encrypts it, and swaps it over the target file. Stored asset
 * paths are turned into real files through ResolveDataPath, and the static CurrentInstance lets
 * static helpers reach the latest created, opened or reset service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Zalroren.Models;

namespace Zalroren.Services;

/// <summary>
/// Service quản lý file project (.pnp) - lưu/mở
/// </summary>
public class ProjectService : IDisposable
{
    #region Properties

    /// <summary>
    /// Instance toàn cục hiện tại của ProjectService (Singleton đơn giản cho toàn app Winforms)
    /// </summary>
    public static ProjectService? CurrentInstance { get; set; }

    /// <summary>
    /// Null for a new project. OpenProject sets it only after a successful load, and SaveProjectAs
    /// sets it before writing. SaveProject refuses to run while it is empty.
    /// </summary>
    public string? CurrentFilePath { get; private set; }
    /// <summary>
    /// NewProject, OpenProject, Undo and Redo replace this object rather than mutate it, so a
    /// caller that cached an earlier reference will no longer see the service's current project.
    /// </summary>
    public ZalrorenProject Project { get; set; } = new ZalrorenProject();
    /// <summary>
    /// Edits, Undo and Redo set this to true. NewProject, a successful OpenProject and a completed
    /// save reset it to false. A save that throws leaves it unchanged, because the reset is the
    /// last step of SaveProjectInternal.
    /// </summary>
    public bool IsDirty { get; set; }
    public UndoRedoService UndoRedo { get; } = new UndoRedoService();
    /// <summary>
    /// Raised whenever UndoRedo.StateChanged fires, because the constructor forwards that event, so
    /// UI code only has to subscribe to this service.
    /// </summary>
    public event Action? UndoRedoChanged;

    #endregion

    #region Constructor

    /// <summary>
    /// Each construction overwrites CurrentInstance, so the most recently created service is the
    /// one ResolveFullPath consults until NewProject or OpenProject on another instance reclaims
    /// it.
    /// </summary>
    public ProjectService()
    {
        CurrentInstance = this;
        UndoRedo.StateChanged += () => UndoRedoChanged?.Invoke();
    }

    /// <summary>
    /// Hands the live Project object to UndoRedo. The alternative is GetSnapshotJson followed later
    /// by RecordExplicitSnapshot, which captures the state as JSON at one moment and records it
    /// afterwards.
    /// </summary>
    public void RecordSnapshot() => UndoRedo.RecordSnapshot(Project);

    /// <summary>
    /// Record a pre-serialized JSON snapshot captured BEFORE a state change.
    /// </summary>
    public void RecordExplicitSnapshot(string json) => UndoRedo.RecordExplicitSnapshot(json);

    /// <summary>
    /// Serialize the current project to a JSON string.
    /// Used to capture "before" snapshots that can later be recorded via RecordExplicitSnapshot.
    /// </summary>
    public string GetSnapshotJson() => JsonSerializer.Serialize(Project, JsonOpts);

    /// <summary>
    /// Undo the last change. Returns the restored project, or null if nothing to undo.
    /// </summary>
    public ZalrorenProject? Undo()
    {
        // UndoRedo receives the current Project and returns the state to restore. A non-null
        // result replaces Project outright and is marked dirty, since it is not known to match the
        // file on disk. A null result leaves everything as it was.
        var restored = UndoRedo.Undo(Project);
        if (restored != null)
        {
            Project = restored;
            IsDirty = true;
        }
        return restored;
    }

    /// <summary>
    /// Redo the last undone change. Returns the restored project, or null if nothing to redo.
    /// </summary>
    public ZalrorenProject? Redo()
    {
        // Mirrors Undo: a non-null result from UndoRedo becomes the new Project and marks it
        // dirty, while null means there was nothing to redo.
        var restored = UndoRedo.Redo(Project);
        if (restored != null)
        {
            Project = restored;
            IsDirty = true;
        }
        return restored;
    }

    #endregion

    #region File Operations

    // Current active session temp folder path for this project
    private string? _sessionTempFolder;

    /// <summary>
    /// Returns the folder that stores data for current project
    /// </summary>
    public string DataFolder
    {
        // The folder is created lazily under Temp/Zalroren with a fresh GUID name the first time
        // it is read after the field is null. It then stays the same path until
        // CleanupSessionTempFolder clears the field or OpenProject swaps it. Every read calls
        // CreateDirectory again, so a folder removed from disk is recreated empty.
        get
        {
            if (string.IsNullOrEmpty(_sessionTempFolder))
            {
                // Generate a completely unique session folder inside Temp
                _sessionTempFolder = Path.Combine(Path.GetTempPath(), "Zalroren", "Zalroren_Session_" + Guid.NewGuid().ToString("N"));
            }
            Directory.CreateDirectory(_sessionTempFolder);
            return _sessionTempFolder;
        }
    }

    /// <summary>
    /// create the data folder
    /// </summary>
    public string EnsureDataFolder()
    {
        // Returns the same path as DataFolder. The getter already creates the directory, so the
        // extra CreateDirectory call only repeats that step.
        var folder = DataFolder;
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Clean up the current session's temporary extraction folder
    /// </summary>
    public void CleanupSessionTempFolder()
    {
        // Deletes the folder recursively and then forgets its path even if the delete failed. A
        // locked folder is therefore left on disk, while the next DataFolder read allocates a new
        // GUID folder.
        if (!string.IsNullOrEmpty(_sessionTempFolder))
        {
            try
            {
                if (Directory.Exists(_sessionTempFolder))
                {
                    Directory.Delete(_sessionTempFolder, true);
                }
            }
            catch
            {
                // Ignore deletion failures (e.g. locked files)
            }
            _sessionTempFolder = null;
        }
    }

    /// <summary>
    /// Used by the OnReplace and OnDelete callbacks built in GetAllProjectAssets, so edits made
    /// through the asset list flag the project for saving.
    /// </summary>
    public void MarkDirty()
    {
        IsDirty = true;
    }

    /// <summary>
    /// Gets current sheet
    /// </summary>
    public FloorPlanSheet? ActiveSheet => Project.ActiveSheet;

    /// <summary>
    /// Gets sheet
    /// </summary>
    public FloorPlanSheet? GetSheet(Guid id) => Project.Sheets.Find(s => s.Id == id);

    /// <summary>
    /// Tạo project mới
    /// </summary>
    public ZalrorenProject NewProject(string name = "Dự án mới")
    {
        // Deletes the previous session's extracted files before resetting state. Any asset that
        // existed only in that temp folder is gone, and the next DataFolder read starts an empty
        // session folder.
        CurrentInstance = this;
        CleanupSessionTempFolder();

        CurrentFilePath = null;
        Project = new ZalrorenProject { Name = name };
        IsDirty = false;
        // Clearing history here keeps Undo from restoring a state that belonged to the previous
        // project.
        UndoRedo.Clear();
        return Project;
    }

    /// <summary>
    /// Mở project từ file .pnp
    /// </summary>
    public ZalrorenProject? OpenProject(string filePath)
    {
        // The previous session folder is parked in a local and the field cleared, so DataFolder
        // hands out a brand-new folder for extraction. On failure that new folder is deleted and
        // the old one restored, which leaves the currently open project and its assets as they
        // were.
        CurrentInstance = this;
        var previousSessionFolder = _sessionTempFolder;
        _sessionTempFolder = null;
        ZalrorenProject? loaded = null;
        
        ZipArchive? archive = null;
        MemoryStream? memStream = null;

        // Format detection runs only for an existing file. An encrypted .pnp is decrypted into a
        // MemoryStream and opened as a ZIP. Otherwise a first byte pair of 0x50 0x4B, the standard
        // ZIP signature, opens the file as a plain ZIP. A shorter file, any other header or any
        // exception leaves archive null, and the raw-JSON branch below is used instead.
        if (File.Exists(filePath))
        {
            try
            {
                if (FileEncryptionService.IsEncryptedPnp(filePath))
                {
                    memStream = FileEncryptionService.DecryptPnpToMemoryStream(filePath);
                    archive = new ZipArchive(memStream, ZipArchiveMode.Read, leaveOpen: false);
                }
                else
                {
                    // FileShare.ReadWrite lets the header be read even while another handle has
                    // the file open. The stream stays open until the end of this block, alongside
                    // the handle ZipFile.OpenRead creates.
                    using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    if (fileStream.Length >= 4)
                    {
                        var header = new byte[4];
                        fileStream.Read(header, 0, 4);
                        if (header[0] == 0x50 && header[1] == 0x4B)
                        {
                            archive = ZipFile.OpenRead(filePath);
                        }
                    }
                }
            }
            catch {}
        }

        if (archive != null)
        {
            // New format: ZIP package extraction
            try
            {
                // Disposing the archive also disposes memStream, because that archive was created
                // with leaveOpen false. The finally block disposes memStream again for the case
                // where the archive was never reached.
                using (archive)
                {
                    foreach (var entry in archive.Entries)
                    {
                        try
                        {
                            // Entries with an empty Name and a trailing slash are directory
                            // markers in the ZIP and have nothing to extract.
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                                    continue;
                            }

                            // Backslashes become slashes, and one leading Data/ or Raw/ prefix is
                            // removed without regard to case. For example, 'Data/TaskImages/a.jpg'
                            // and 'TaskImages/a.jpg' both extract to DataFolder/TaskImages/a.jpg.
                            // SaveProjectInternal applies the same normalization to entry names.
                            string entryPath = entry.FullName.Replace('\\', '/').TrimStart('/');
                            if (entryPath.StartsWith("Data/", StringComparison.OrdinalIgnoreCase)) 
                                entryPath = entryPath.Substring(5);
                            else if (entryPath.StartsWith("Raw/", StringComparison.OrdinalIgnoreCase)) 
                                entryPath = entryPath.Substring(4);
                                
                            // The combined path is normalized and must start with DataFolder plus
                            // a separator. An entry such as '../x.jpg' resolves outside the
                            // session folder and is skipped instead of being written there.
                            string targetPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(DataFolder, entryPath));
                            if (!targetPath.StartsWith(System.IO.Path.GetFullPath(DataFolder) + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                                continue;
                            string? targetDir = System.IO.Path.GetDirectoryName(targetPath);
                            if (!string.IsNullOrEmpty(targetDir))
                            {
                                System.IO.Directory.CreateDirectory(targetDir);
                            }
                            // Overwrite is on, so when two entries map to the same target, for
                            // example 'Data/a.jpg' and 'a.jpg', the later one in the archive wins.
                            // A failure on one entry is swallowed and extraction continues.
                            entry.ExtractToFile(targetPath, true);
                        }
                        catch
                        {
                            // Ignore single entry extraction failure, e.g. broken file name, directory lock
                        }
                    }

                    // Load project.json from extracted folder
                    var projectJsonPath = System.IO.Path.Combine(DataFolder, "project.json");
                    // project.json must end up at the root of the session folder after prefix
                    // stripping. If it is absent, or deserialization throws, loaded stays null and
                    // the whole open is treated as failed.
                    if (File.Exists(projectJsonPath))
                    {
                        var json = File.ReadAllText(projectJsonPath);
                        loaded = JsonSerializer.Deserialize<ZalrorenProject>(json, JsonOpts);
                    }
                }
            }
            catch
            {
                // Zip decompression exception
            }
            finally
            {
                memStream?.Dispose();
            }
        }
        else
        {
            // Try loading raw JSON file format
            try
            {
                // Reached for missing files, non-ZIP files, or files whose detection threw.
                // File.ReadAllText throws on a missing file and the catch below swallows it, so
                // loaded stays null in that case.
                var json = File.ReadAllText(filePath);
                loaded = JsonSerializer.Deserialize<ZalrorenProject>(json, JsonOpts);
                
                // Check for sibling folder or "Raw" folder as fallback
                var siblingFolder = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(filePath)!,
                    System.IO.Path.GetFileNameWithoutExtension(filePath) + "_Data");
                // Assets for a raw JSON project are looked up in a sibling folder named after the
                // file, for example 'site.json' next to 'site_Data'. If that folder is absent, the
                // app's own Raw folder is copied into the session instead. The project is already
                // deserialized at this point, so an exception while copying still leaves a loaded
                // project.
                if (Directory.Exists(siblingFolder))
                {
                    // Migration/Fallback: copy from sibling to temp folder
                    CopyDirectory(siblingFolder, DataFolder);
                }
                else
                {
                    var baseRaw = System.IO.Path.Combine(AppContext.BaseDirectory, "Raw");
                    if (Directory.Exists(baseRaw))
                    {
                        CopyDirectory(baseRaw, DataFolder);
                    }
                }
            }
            catch
            {
                // Invalid format
            }
        }

        // Failure path: the half-filled new session folder is deleted, the previous folder is
        // reinstated, and Project, CurrentFilePath and the undo history are left as they were.
        if (loaded == null)
        {
            CleanupSessionTempFolder();
            _sessionTempFolder = previousSessionFolder;
            return null;
        }

        // Success path: the old folder is put back into the field just long enough for
        // CleanupSessionTempFolder to delete it, because that method only acts on the field. The
        // new folder then becomes current. Changing this order would delete the freshly extracted
        // assets instead.
        var newSessionFolder = _sessionTempFolder;
        _sessionTempFolder = previousSessionFolder;
        CleanupSessionTempFolder();
        _sessionTempFolder = newSessionFolder;
        CurrentFilePath = filePath;

        // A project with no sheets gets one default FloorPlanSheet, so the sheet-management
        // methods, which clamp against Sheets.Count - 1, have at least one sheet to work with.
        if (loaded.Sheets == null || loaded.Sheets.Count == 0)
            loaded.Sheets = new List<FloorPlanSheet> { new FloorPlanSheet() };

        Project = loaded;
        IsDirty = false;
        UndoRedo.Clear();
        return Project;
    }

    /// <summary>
    /// Copies files recursively from source directory to destination
    /// </summary>
    private static void CopyDirectory(string sourceDir, string destDir)
    {
        // Recreates the source tree under destDir by mapping each file's path relative to
        // sourceDir, overwriting files already there. A single failed copy is skipped, but
        // exceptions from enumerating the source propagate to the caller.
        Directory.CreateDirectory(destDir);
        foreach (var file in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
        {
            var relativePath = Path.GetRelativePath(sourceDir, file);
            var targetPath = Path.Combine(destDir, relativePath);
            var targetDir = Path.GetDirectoryName(targetPath);
            if (!string.IsNullOrEmpty(targetDir)) Directory.CreateDirectory(targetDir);
            
            try
            {
                File.Copy(file, targetPath, overwrite: true);
            }
            catch
            {
                // Ignore single copy failures
            }
        }
    }

    /// <summary>
    /// Extracts lightweight metadata (Name, Sheets count, Assets count, LastModified) 
    /// from a .pnp zip archive or raw .json file without loading images
    /// </summary>
    public static (string Name, int SheetsCount, int? AssetsCount, string LastModified, bool IsMissing) ExtractQuickMetadata(string filePath)
    {
        // Fallback name is the file name with underscores turned into spaces and trimmed, so
        // 'Tower_B.pnp' becomes 'Tower B'. IsMissing comes back true both when the file does not
        // exist and when no readable metadata was found. In those cases the defaults are
        // SheetsCount 1, AssetsCount null and an empty LastModified.
        string fileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(filePath);
        string projectName = fileNameWithoutExt.Replace('_', ' ').Trim();
        // Exact, case-sensitive overrides, looked up first by the raw file name and then by the
        // underscore-converted name. A hit replaces only the fallback name; metadata read from the
        // file still takes precedence.
        var customMap = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            { "Sample Client Site", "Sample Client" },
            { "SAMPLE_CLIENT_SITE", "Sample Client" },
            { "Sample_Client_Site", "Sample Client" },
            { "SAMPLE CLIENT SITE", "Sample Client" },
            { "Sample Client Sité", "Sample Client" }
        };
        if (customMap.TryGetValue(fileNameWithoutExt, out var customName) || customMap.TryGetValue(projectName, out customName))
        {
            projectName = customName;
        }

        if (!File.Exists(filePath))
        {
            return (projectName, 1, null, "", true);
        }

        // Sources are tried in order: the JSON text of a non-ZIP file, then the ZIP archive
        // comment, then a _quickmeta.json or project.json entry. The first source that yields a
        // non-blank name wins, and any exception outside the inner catches ends in the 'missing'
        // result.
        try
        {
            ZipArchive? archive = null;
            MemoryStream? memStream = null;
            try
            {
                if (FileEncryptionService.IsEncryptedPnp(filePath))
                {
                    memStream = FileEncryptionService.DecryptPnpToMemoryStream(filePath);
                    archive = new ZipArchive(memStream, ZipArchiveMode.Read, leaveOpen: false);
                }
                else
                {
                    using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    var header = new byte[4];
                    // The header test needs a full 4-byte read, so shorter files fall through to
                    // the JSON path with the stream rewound to the start.
                    if (fileStream.Read(header, 0, 4) >= 4 && header[0] == 0x50 && header[1] == 0x4B)
                    {
                        archive = ZipFile.OpenRead(filePath);
                    }
                    else
                    {
                        // Fallback to raw JSON metadata reading
                        fileStream.Position = 0;
                        using var reader = new System.IO.StreamReader(fileStream, System.Text.Encoding.UTF8);
                        string json = reader.ReadToEnd();
                        // A cheap text test: the content must start with '{' after whitespace, or
                        // contain a quoted Name key, before a full JSON parse is attempted.
                        if (json.TrimStart().StartsWith("{") || json.Contains("\"Name\""))
                        {
                            try
                            {
                                using var doc = JsonDocument.Parse(json);
                                var root = doc.RootElement;
                                
                                // Name is preferred over ProjectName, with the file-derived name
                                // as the final default. If either property holds a non-string
                                // value, GetString throws and control moves to the regex fallback
                                // in the catch.
                                string extName = root.TryGetProperty("Name", out var nameProp) ? nameProp.GetString() ?? projectName : 
                                                 root.TryGetProperty("ProjectName", out var shortNameProp) ? shortNameProp.GetString() ?? projectName : projectName;
                                // The sheet count is the length of the Sheets array, for example 3
                                // sheets gives 3. A missing Sheets property or a non-array value
                                // counts as 1. Raw JSON carries no asset count, so that slot is
                                // null.
                                int sheetCount = root.TryGetProperty("Sheets", out var sheetsProp) && sheetsProp.ValueKind == JsonValueKind.Array ? sheetsProp.GetArrayLength() : 1;
                                string lastMod = root.TryGetProperty("LastModified", out var modProp) ? modProp.GetString() ?? "" : "";
                                
                                // A blank extracted name does not return here. Since archive is
                                // null on this path, execution reaches the final return and the
                                // file is reported as missing.
                                if (!string.IsNullOrWhiteSpace(extName))
                                {
                                    return (extName, sheetCount, null, lastMod, false);
                                }
                            }
                            catch
                            {
                                // Fallback to regex parsing if it's truncated or invalid JSON
                                var nameMatch = System.Text.RegularExpressions.Regex.Match(json, @"""Name""\s*:\s*""(.*?)""", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                // Used when JsonDocument.Parse fails, for example on truncated
                                // text. Only the first "Name": "..." value is recovered, passed
                                // through Regex.Unescape, and the other fields fall back to their
                                // defaults.
                                if (nameMatch.Success)
                                {
                                    return (System.Text.RegularExpressions.Regex.Unescape(nameMatch.Groups[1].Value), 1, null, "", false);
                                }
                            }
                        }
                    }
                }

                // SaveProjectInternal stores the quick-metadata JSON as the ZIP comment, so
                // reading it here avoids decompressing any entry. Parse errors, or a non-numeric
                // SheetCount or AssetsCount, are swallowed and the entry fallback below is tried.
                if (archive != null)
                {
                    if (!string.IsNullOrWhiteSpace(archive.Comment))
                    {
                        try
                        {
                            using var doc = JsonDocument.Parse(archive.Comment);
                            var root = doc.RootElement;
                            string name = root.TryGetProperty("ProjectName", out var nameProp) ? nameProp.GetString() ?? projectName : projectName;
                            // SheetCount defaults to 1 when the property is absent. AssetsCount is
                            // null when it is absent or JSON null, and LastModified is the
                            // formatted text written at save time.
                            int sheetCount = root.TryGetProperty("SheetCount", out var sheetProp) ? sheetProp.GetInt32() : 1;
                            int? assetsCount = root.TryGetProperty("AssetsCount", out var assetProp) && assetProp.ValueKind != JsonValueKind.Null ? assetProp.GetInt32() : null;
                            string lastMod = root.TryGetProperty("LastModified", out var modProp) ? modProp.GetString() ?? "" : "";
                            
                            if (!string.IsNullOrWhiteSpace(name))
                            {
                                return (name, sheetCount, assetsCount, lastMod, false);
                            }
                        }
                        catch {}
                    }

                    // Fallback: Read the metadata entry or project.json from ZIP archive directly
                    var projEntry = archive.GetEntry("_quickmeta.json") ?? archive.GetEntry("project.json");
                    // _quickmeta.json is preferred. A full project.json has no SheetCount, so its
                    // Sheets array length is used instead. Any exception in this block, such as
                    // invalid JSON, propagates to the outer catch and produces the 'missing'
                    // result.
                    if (projEntry != null)
                    {
                        using var stream = projEntry.Open();
                        using var reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
                        var json = reader.ReadToEnd();
                        using var doc = JsonDocument.Parse(json);
                        var root = doc.RootElement;
                        
                        string name = root.TryGetProperty("Name", out var nameProp) ? nameProp.GetString() ?? projectName : 
                                      root.TryGetProperty("ProjectName", out var shortNameProp) ? shortNameProp.GetString() ?? projectName : projectName;
                        
                        int sheetCount = 1;
                        if (root.TryGetProperty("SheetCount", out var sheetProp)) 
                        {
                            sheetCount = sheetProp.GetInt32();
                        }
                        else if (root.TryGetProperty("Sheets", out var sheetsProp) && sheetsProp.ValueKind == JsonValueKind.Array)
                        {
                            sheetCount = sheetsProp.GetArrayLength();
                        }
                        
                        int? assetsCount = null;
                        if (root.TryGetProperty("AssetsCount", out var assetProp) && assetProp.ValueKind != JsonValueKind.Null) assetsCount = assetProp.GetInt32();
                        
                        string lastMod = root.TryGetProperty("LastModified", out var modProp) ? modProp.GetString() ?? "" : "";
                        
                        return (name, sheetCount, assetsCount, lastMod, false);
                    }
                }
            }
            finally
            {
                // Both are disposed here whichever return was taken. The archive is disposed
                // before memStream, the stream it reads from.
                archive?.Dispose();
                memStream?.Dispose();
            }
        }
        catch
        {
            // ignore
        }

        // Reached when no source produced a name, or when anything threw. The result is identical
        // to the nonexistent-file case, so callers cannot distinguish a damaged file from an
        // absent one.
        return (projectName, 1, null, "", true);
    }

    /// <summary>
    /// Lưu project vào file hiện tại
    /// </summary>
    public void SaveProject()
    {
        // A project created by NewProject has no path yet, so callers must route the first save
        // through SaveProjectAs.
        if (string.IsNullOrEmpty(CurrentFilePath))
            throw new InvalidOperationException("Chưa có file path. Dùng SaveProjectAs.");

        SaveProjectInternal(CurrentFilePath);
    }

    /// <summary>
    /// Lưu project vào file mới
    /// </summary>
    public void SaveProjectAs(string filePath)
    {
        // The new path is stored before writing, so CurrentFilePath points at filePath even if the
        // save then throws.
        CurrentFilePath = filePath;
        SaveProjectInternal(filePath);
    }

    private void SaveProjectInternal(string filePath)
    {
        // The timestamp is set before serialization so that it lands in project.json. The
        // quick-metadata LastModified below is taken from a separate DateTime.Now call and
        // formatted to minutes.
        Project.LastModified = DateTime.Now;

        // Sync zone keyplans with first photo and zone image (Avatar)
        if (Project.Sheets != null)
        {
            foreach (var sheet in Project.Sheets)
            {
                // Runs on every sheet before serialization, so whatever SyncAllZoneKeyplans
                // updates is included in the saved project.json.
                sheet.SyncAllZoneKeyplans();
            }
        }

        // serialize project JSON into the active temp folder project.json
        var json = JsonSerializer.Serialize(Project, JsonOpts);
        // project.json is written into the session folder first. It serves as the source file for
        // the ZIP entry and also keeps the extracted copy current.
        var projectJsonPath = System.IO.Path.Combine(DataFolder, "project.json");
        File.WriteAllText(projectJsonPath, json);

        // create lightweight metadata comment JSON to allow instant project management list scanning
        int totalAssets = 0;
        // AssetsCount counts pins, not files. For example, two sheets with 4 and 3 pins give 7.
        if (Project.Sheets != null)
        {
            foreach (var sheet in Project.Sheets)
            {
                if (sheet.Pins != null)
                    totalAssets += sheet.Pins.Count;
            }
        }
        // These property names are the ones ExtractQuickMetadata reads back: ProjectName,
        // SheetCount, AssetsCount and LastModified. The same JSON string goes into both the
        // _quickmeta.json entry and the archive comment. A null Sheets list is recorded as
        // SheetCount 1.
        var quickMetaJson = JsonSerializer.Serialize(new
        {
            ProjectName = Project.Name ?? "Dự án mới",
            ShortName = "",
            Category = Project.Category ?? "Chưa rõ",
            Contractor = Project.Contractor ?? "",
            Investor = Project.Investor ?? "",
            SheetCount = Project.Sheets?.Count ?? 1,
            AssetsCount = totalAssets,
            LastModified = DateTime.Now.ToString("yyyy-MM-dd HH:mm")
        }, JsonOpts);

        var quickMetaPath = System.IO.Path.Combine(DataFolder, "_quickmeta.json");
        File.WriteAllText(quickMetaPath, quickMetaJson);

        // Compute active asset relative paths
        var activeRelPaths = GetActiveAssetRelativePaths();

        // Save to temporary archive first
        string tempArchivePath = filePath + ".tmp_" + Guid.NewGuid().ToString("N") + ".gzip";
        
        // Ensure directory exists
        var directory = System.IO.Path.GetDirectoryName(filePath);
        // Both temp files sit next to filePath, named filePath + '.tmp_' + GUID + '.gzip' and that
        // name plus '.pnp'. The target directory is therefore created first.
        if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);

        // Whatever happens inside, the finally block removes both temp files. An exception from
        // any step, including encryption or the final move, still reaches the caller.
        try
        {
            // Create zip archive using System.IO.Compression directly (extremely fast, no shell command overhead)
            using (ZipArchive archive = ZipFile.Open(tempArchivePath, ZipArchiveMode.Create))
            {
                // Write comment to zip archive tail
                archive.Comment = quickMetaJson;
                // The two metadata files are added first. _quickmeta.json is stored uncompressed
                // and project.json with optimal compression, while assets later use the fastest
                // level.
                archive.CreateEntryFromFile(quickMetaPath, "_quickmeta.json", CompressionLevel.NoCompression);
                archive.CreateEntryFromFile(projectJsonPath, "project.json", CompressionLevel.Optimal);

                // Copy assets safely to zip archive by opening source zip archive if it exists
                HashSet<string> addedEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // This set is case-insensitive, so two stored paths that differ only in case or
                // prefix produce one entry. Reserving the two metadata names stops an asset path
                // from adding a second entry with the same name.
                addedEntries.Add("_quickmeta.json");
                addedEntries.Add("project.json");

                // If the previous file exists, open it to copy assets that are not available locally
                ZipArchive? sourceArchive = null;
                MemoryStream? sourceMemStream = null;
                // The file currently on disk serves as a second source for assets that are
                // referenced but absent from the session folder. If it cannot be opened or
                // decrypted, the error is swallowed and those assets are simply left out.
                if (File.Exists(filePath))
                {
                    try
                    {
                        if (FileEncryptionService.IsEncryptedPnp(filePath))
                        {
                            sourceMemStream = FileEncryptionService.DecryptPnpToMemoryStream(filePath);
                            sourceArchive = new ZipArchive(sourceMemStream, ZipArchiveMode.Read, leaveOpen: false);
                        }
                        else
                        {
                            sourceArchive = ZipFile.OpenRead(filePath);
                        }
                    }
                    catch {}
                }

                try
                {
                    foreach (var relPath in activeRelPaths)
                    {
                        // Uses the same normalization OpenProject applies when extracting, so for
                        // example 'Data/ZalrorenImages/a.png' is stored as 'ZalrorenImages/a.png'
                        // and reopens to the same session location.
                        var normPath = relPath.Replace('\\', '/').TrimStart('/');
                        if (normPath.StartsWith("Data/", StringComparison.OrdinalIgnoreCase)) 
                            normPath = normPath.Substring(5);
                        else if (normPath.StartsWith("Raw/", StringComparison.OrdinalIgnoreCase)) 
                            normPath = normPath.Substring(4);
                        
                        if (addedEntries.Contains(normPath)) continue;

                        // ResolveDataPath may return a path outside DataFolder, such as an
                        // existing absolute path or an executable-relative file. That file is
                        // still archived under normPath.
                        string fullPath = ResolveDataPath(relPath);
                        if (File.Exists(fullPath))
                        {
                            archive.CreateEntryFromFile(fullPath, normPath, CompressionLevel.Fastest);
                            addedEntries.Add(normPath);
                        }
                        else if (sourceArchive != null)
                        {
                            // Lookups run in order: the exact name, then with a Data/ prefix, then
                            // with a Raw/ prefix, then the first entry whose full name ends with
                            // the file name. With that last test, 'a.jpg' also matches an entry
                            // like 'TaskImages/data.jpg'. An asset found in none of these is left
                            // out of the new package.
                            var fileName = System.IO.Path.GetFileName(normPath);
                            var entry = sourceArchive.GetEntry(normPath) ?? 
                                        sourceArchive.GetEntry("Data/" + normPath) ?? 
                                        sourceArchive.GetEntry("Raw/" + normPath) ??
                                        sourceArchive.Entries.FirstOrDefault(e => e.FullName.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
                            if (entry != null)
                            {
                                // The entry is copied stream to stream from the old archive into
                                // the new one, so only one copy of the bytes is held in flight,
                                // not a temp file.
                                var newEntry = archive.CreateEntry(normPath, CompressionLevel.Fastest);
                                using (var sourceStream = entry.Open())
                                using (var destStream = newEntry.Open())
                                {
                                    sourceStream.CopyTo(destStream);
                                }
                                addedEntries.Add(normPath);

                                // Cache it back to local temp folder for fast subsequent operations
                                try
                                {
                                    // Also extracting the entry into the session folder means
                                    // ResolveDataPath finds it locally next time, and later saves
                                    // need not reopen the old package for it. Failures here are
                                    // ignored because the archive entry has already been written.
                                    string cachePath = System.IO.Path.Combine(DataFolder, normPath);
                                    string? cacheDir = System.IO.Path.GetDirectoryName(cachePath);
                                    if (!string.IsNullOrEmpty(cacheDir)) Directory.CreateDirectory(cacheDir);
                                    entry.ExtractToFile(cachePath, true);
                                }
                                catch {}
                            }
                        }
                    }
                }
                finally
                {
                    sourceArchive?.Dispose();
                    sourceMemStream?.Dispose();
                }
            }

            // ENCRYPT ZIP ARCHIVE to .pnp format
            string tempEncryptedPath = tempArchivePath + ".pnp";
            // Encryption reads the finished temp ZIP, so it runs only after the using block above
            // has disposed, and thereby completed, the archive.
            FileEncryptionService.EncryptZipFileToPnp(tempArchivePath, tempEncryptedPath);

            // Replace old file with encrypted file with rollback protection
            string? backupTempPath = null;
            // The existing file is copied to filePath + '.bak' and then deleted before the move.
            // Failures in either step are swallowed, so the move below may still meet the old file
            // and relies on overwrite.
            if (File.Exists(filePath))
            {
                try 
                { 
                    backupTempPath = filePath + ".bak";
                    File.Copy(filePath, backupTempPath, overwrite: true); 
                }
                catch {}

                try { File.Delete(filePath); } catch {}
            }

            try
            {
                // On success the backup is removed. If the move throws, the backup is moved back
                // only when no file now exists at filePath, and the exception is rethrown, so
                // IsDirty stays true.
                File.Move(tempEncryptedPath, filePath, overwrite: true);
                if (!string.IsNullOrEmpty(backupTempPath) && File.Exists(backupTempPath))
                {
                    try { File.Delete(backupTempPath); } catch {}
                }
            }
            catch
            {
                // Rollback: Restore previous file
                if (!File.Exists(filePath) && !string.IsNullOrEmpty(backupTempPath) && File.Exists(backupTempPath))
                {
                    try { File.Move(backupTempPath, filePath, overwrite: true); } catch {}
                }
                throw;
            }

            // This is reached only when the encrypted file has been moved into place.
            IsDirty = false;
        }
        finally
        {
            // Clean up any incomplete temporary files
            if (File.Exists(tempArchivePath))
            {
                // Runs whether the save succeeded or threw. After a successful move the encrypted
                // temp path no longer exists, so only the intermediate ZIP is deleted then.
                try { File.Delete(tempArchivePath); } catch {}
            }
            // Recomputes the same name as tempEncryptedPath inside the try block, because that
            // local is not in scope here.
            string tempEncryptedPath = tempArchivePath + ".pnp";
            if (File.Exists(tempEncryptedPath))
            {
                try { File.Delete(tempEncryptedPath); } catch {}
            }
        }
    }

    /// <summary>
    /// Releases managed resources and drops temporary files
    /// </summary>
    public void Dispose()
    {
        // Disposing deletes the extracted session folder, so any assets not yet saved into a
        // package are lost.
        CleanupSessionTempFolder();
    }

    #endregion

    #region Sheet Management

    /// <summary>
    /// Thêm một mặt bằng mới
    /// </summary>
    public FloorPlanSheet AddSheet(string name = "Mặt bằng mới")
    {
        // The new sheet is appended and becomes active. With 2 existing sheets, it goes in at
        // index 2 and ActiveSheetIndex becomes 2.
        var sheet = new FloorPlanSheet { Name = name };
        Project.Sheets.Add(sheet);
        Project.ActiveSheetIndex = Project.Sheets.Count - 1;
        IsDirty = true;

        return sheet;
    }

    /// <summary>
    /// Xóa một mặt bằng
    /// </summary>
    public void RemoveSheet(Guid sheetId)
    {
        // The last remaining sheet cannot be removed. An id that matches nothing removes nothing
        // but still marks the project dirty.
        if (Project.Sheets.Count <= 1) return;

        Project.Sheets.RemoveAll(s => s.Id == sheetId);
        // The index is only clamped, not shifted. For example, with 3 sheets and index 2 active,
        // removing any one of them leaves index 1.
        Project.ActiveSheetIndex = Math.Clamp(Project.ActiveSheetIndex, 0, Project.Sheets.Count - 1);
        IsDirty = true;
    }

    /// <summary>
    /// Chuyển đổi mặt bằng
    /// </summary>
    public void SetActiveSheet(int index)
    {
        // This does not mark the project dirty. If Sheets were empty, Math.Clamp would get a
        // maximum of -1 below the minimum of 0 and throw.
        Project.ActiveSheetIndex = Math.Clamp(index, 0, Project.Sheets.Count - 1);
    }

    #endregion

    #region Pin Management

    /// <summary>
    /// Thêm một pin vào tọa độ được cung cấp ngay trên mặt bằng.
    /// Tọa độ là relative 0.0-1.0 (không phụ thuộc image size).
    /// </summary>
    public Pin AddPin(FloorPlanSheet sheet, float relX, float relY,
                      string name = "Khu vực mới", string? defaultColor = null,
                      Guid? afterPinId = null, bool isAvatar = true)
    {
        // The color is taken from the argument, else the last pin on the sheet, else a fixed
        // default hex. A new pin therefore usually continues its sheet's color.
        string color = defaultColor ?? (sheet.Pins.Count > 0
            ? sheet.Pins[^1].HexColor
            : "#e11d48");

        // With isAvatar false the position is set to -1. DuplicatePin's markup copy treats
        // negative coordinates as 'no position' and leaves them at -1.
        float pinW = isAvatar ? relX : -1f;
        float pinH = isAvatar ? relY : -1f;

        var pin = new Pin
        {
            Name = name,
            RelX = pinW,
            RelY = pinH,
            HexColor = color
        };

        // Apply global hidden columns from project settings
        if (Project.DefaultHiddenColumns != null)
        {
            // A copy of the list is taken, so hiding a column on one pin does not change the
            // project default or other pins.
            pin.HiddenColumns = new List<string>(Project.DefaultHiddenColumns);
        }

        if (afterPinId.HasValue)
        {
            // If afterPinId is given and found, the pin is inserted right after it. An unknown id
            // falls through to appending at the end.
            int index = sheet.Pins.FindIndex(p => p.Id == afterPinId.Value);
            if (index >= 0)
            {
                sheet.Pins.Insert(index + 1, pin);
                IsDirty = true;
                return pin;
            }
        }

        sheet.Pins.Add(pin);
        IsDirty = true;
        return pin;
    }

    public Pin? DuplicatePin(FloorPlanSheet sheet, Guid pinId)
    {
        // The original is searched on the given sheet first and then on every sheet, but the clone
        // always goes into the given sheet. If no pin has that id, a fresh pin at the centre (0.5,
        // 0.5) is added instead.
        var original = sheet.Pins.Find(p => p.Id == pinId);
        if (original == null)
        {
            foreach (var s in Project.Sheets)
            {
                original = s.Pins.Find(p => p.Id == pinId);
                if (original != null) break;
            }
        }
        if (original == null)
        {
            return AddPin(sheet, 0.5f, 0.5f, "Khu vực mới");
        }

        // The clone is shifted by 0.03 on each axis and capped at 1.0, so a pin at 0.98 lands at
        // 1.0. List and dictionary fields are copied into new collections so edits to the clone do
        // not touch the original's lists.
        var clone = new Pin
        {
            Name = GenerateIncrementedName(original.Name, sheet.Pins),
            RelX = Math.Min(original.RelX + 0.03f, 1.0f),
            RelY = Math.Min(original.RelY + 0.03f, 1.0f),
            HexColor = original.HexColor,
            ZoneImagePath = original.ZoneImagePath,
            ZoneZoom = original.ZoneZoom,
            ZonePanX = original.ZonePanX,
            ZonePanY = original.ZonePanY,
            ShapeType = original.ShapeType,
            RelWidth = original.RelWidth,
            RelHeight = original.RelHeight,
            RelPoints = original.RelPoints != null ? new List<System.Drawing.PointF>(original.RelPoints) : new List<System.Drawing.PointF>(),
            CalloutOffsetX = original.CalloutOffsetX,
            CalloutOffsetY = original.CalloutOffsetY,
            ColumnHeaders = new Dictionary<string, string>(original.ColumnHeaders),
            HiddenColumns = original.HiddenColumns != null ? new List<string>(original.HiddenColumns) : (Project.DefaultHiddenColumns != null ? new List<string>(Project.DefaultHiddenColumns) : null),
        };

        // Deep copy ZonePhotos
        if (original.Photos != null)
        {
            // Photo copies keep the original Id and ImagePath, so both pins point at the same
            // image files, and saving does not duplicate the assets.
            foreach (var p in original.Photos)
            {
                clone.Photos.Add(new ZonePhoto
                {
                    Id = p.Id,
                    ImagePath = p.ImagePath,
                    Name = p.Name,
                    Notes = p.Notes,
                    OrderIndex = p.OrderIndex,
                    IsAvatar = p.IsAvatar,
                    Zoom = p.Zoom,
                    PanX = p.PanX,
                    PanY = p.PanY
                });
            }
        }
        clone.HideCallout = original.HideCallout;
        // Deep copy PlanMarkups
        if (original.PlanMarkups != null)
        {
            foreach (var pm in original.PlanMarkups)
            {
                // Markup positions shift by 0.03 only when they are set (>= 0), and unset markups
                // stay at -1.
                clone.PlanMarkups.Add(new PinPlanMarkup
                {
                    PlanId = pm.PlanId,
                    RelX = pm.RelX >= 0 ? Math.Min(pm.RelX + 0.03f, 1.0f) : -1f,
                    RelY = pm.RelY >= 0 ? Math.Min(pm.RelY + 0.03f, 1.0f) : -1f,
                    ShapeType = pm.ShapeType,
                    RelWidth = pm.RelWidth,
                    RelHeight = pm.RelHeight,
                    RelPoints = pm.RelPoints != null ? new List<System.Drawing.PointF>(pm.RelPoints) : new List<System.Drawing.PointF>(),
                    CalloutOffsetX = pm.CalloutOffsetX,
                    CalloutOffsetY = pm.CalloutOffsetY,
                    HideCallout = pm.HideCallout
                });
            }
        }

        // Unlike Photos and PlanMarkups, original.Tasks is iterated without a null check. Each
        // task is rebuilt field by field with fresh lists for its points and image paths.
        foreach (var t in original.Tasks)
        {
            var clonedTask = new TaskItem
            {
                Title = t.Title,
                Assignee = t.Assignee,
                Progress = t.Progress,
                Status = t.Status,
                Notes = t.Notes,
                WorkType = t.WorkType,
                Priority = t.Priority,
                IsDefect = t.IsDefect,
                PinX = t.PinX,
                PinY = t.PinY,
                HexColor = t.HexColor,
                StartDate = t.StartDate,
                DurationDays = t.DurationDays,
                EndDate = t.EndDate,
                TotalQuantity = t.TotalQuantity,
                ActualQuantity = t.ActualQuantity,
                Workforce = t.Workforce,
                Method = t.Method,
                Material = t.Material,
                DesignSpec = t.DesignSpec,
                Supervisor = t.Supervisor,
                Review = t.Review,
                ShapeType = t.ShapeType,
                RelWidth = t.RelWidth,
                RelHeight = t.RelHeight,
                RelPoints = t.RelPoints != null ? new List<System.Drawing.PointF>(t.RelPoints) : new List<System.Drawing.PointF>(),
                ImagePaths = new List<string>(t.ImagePaths),
                AfterImagePaths = new List<string>(t.AfterImagePaths)
            };
            if (t.PhotoMarkups != null)
            {
                foreach (var pm in t.PhotoMarkups)
                {
                    // ExtraMarkups gets a new list, but the TaskMarkup objects inside it are the
                    // same instances the original task holds.
                    clonedTask.PhotoMarkups.Add(new TaskPhotoMarkup
                    {
                        PhotoId = pm.PhotoId,
                        PinX = pm.PinX,
                        PinY = pm.PinY,
                        ShapeType = pm.ShapeType,
                        RelWidth = pm.RelWidth,
                        RelHeight = pm.RelHeight,
                        RelPoints = pm.RelPoints != null ? new List<System.Drawing.PointF>(pm.RelPoints) : new List<System.Drawing.PointF>(),
                        ExtraMarkups = pm.ExtraMarkups != null ? new List<TaskMarkup>(pm.ExtraMarkups) : new List<TaskMarkup>()
                    });
                }
            }
            clone.Tasks.Add(clonedTask);
        }

        // The clone is appended at the end of the target sheet, not placed after the original.
        sheet.Pins.Add(clone);
        
        IsDirty = true;
        return clone;
    }

    /// <summary>
    /// Generate an incremented name for the duplicated zone (e.g. "Khu vực A1" -> "Khu vực A2", "Khu vực mới" -> "Khu vực mới1")
    /// </summary>
    public static string GenerateIncrementedName(string original, List<Pin> existingPins)
    {
        // Strip any " (copy)" or " (Copy)" suffixes
        string baseName = original.Trim();
        // Trailing ' (copy)' suffixes are stripped in any case. Removing 6 characters and trimming
        // drops the leading space too, so 'Zone A (copy) (copy)' becomes 'Zone A'.
        while (baseName.EndsWith(" (copy)", StringComparison.OrdinalIgnoreCase))
        {
            baseName = baseName.Substring(0, baseName.Length - 6).Trim();
        }

        // The lazy prefix plus \s* splits off trailing digits along with any spaces before them.
        // 'Khu vực A1' gives prefix 'Khu vực A' and next index 2, and 'Room 9' gives 'Room' and
        // 10, so the candidate is 'Room10' with no space.
        var match = System.Text.RegularExpressions.Regex.Match(baseName, @"^(.*?)\s*(\d+)$");
        string prefix;
        int nextIndex;
        if (match.Success)
        {
            prefix = match.Groups[1].Value;
            // A digit run too long for int fails TryParse, and the numbering restarts at 1.
            nextIndex = int.TryParse(match.Groups[2].Value, out int num) ? num + 1 : 1;
        }
        else
        {
            // With no trailing number, numbering starts at 1, so 'Lobby' becomes 'Lobby1'.
            prefix = baseName + "";
            nextIndex = 1;
        }

        int index = nextIndex;
        // The index counts up until the name is unused, compared case-insensitively, among
        // existingPins only. DuplicatePin passes the target sheet's pins, so names on other sheets
        // are not considered.
        while (true)
        {
            string candidate = $"{prefix}{index}".Trim();
            bool exists = existingPins.Exists(p => p.Name.Equals(candidate, StringComparison.OrdinalIgnoreCase));
            if (!exists)
                return candidate;
            index++;
        }
    }


    /// <summary>
    /// Xóa một pin khỏi sheet.
    /// </summary>
    public void RemovePin(FloorPlanSheet sheet, Guid pinId)
    {
        // The project is marked dirty even if no pin matched.
        sheet.Pins.RemoveAll(p => p.Id == pinId);
        IsDirty = true;
    }

    #endregion

    public string GetTaskImageFolder(Guid taskId)
    {
        // Each task gets its own folder under the session's TaskImages, named by its GUID.
        // ResolveDataPath also checks TaskImages by bare file name.
        var folder = System.IO.Path.Combine(EnsureDataFolder(), "TaskImages", taskId.ToString());
        Directory.CreateDirectory(folder);
        return folder;
    }

    public string MakeRelativePath(string fullPath)
    {
        var dataFolder = DataFolder;
        // A plain text prefix test against DataFolder. The separator after the folder is kept, so
        // a file inside TaskImages comes out as 'Data' followed by '\TaskImages\...'. Paths
        // outside the session folder are returned unchanged.
        if (fullPath.StartsWith(dataFolder, StringComparison.OrdinalIgnoreCase))
        {
            var relative = fullPath.Substring(dataFolder.Length);
            return "Data" + relative;
        }
        return fullPath;
    }

    /// <summary>
    /// Resolves a path from the project file. 
    /// Returns an absolute path, typically inside the temporary Data folder.
    /// </summary>
    public string ResolveDataPath(string? stored)
    {
        // Blank input gives an empty string, not a path.
        if (string.IsNullOrWhiteSpace(stored))
        {
            return string.Empty;
        }

        // 1. If stored path is absolute and exists, return it as is
        if (Path.IsPathRooted(stored) && File.Exists(stored))
        {
            return stored;
        }

        // Strips one leading Data/ or Raw/ prefix, the form produced by MakeRelativePath and the
        // package layout, so the remainder is relative to the session folder.
        string cleaned = stored.Replace('\\', '/');
        if (cleaned.StartsWith("Data/", StringComparison.OrdinalIgnoreCase))
        {
            cleaned = cleaned.Substring(5).TrimStart('\\', '/');
        }
        else if (cleaned.StartsWith("Raw/", StringComparison.OrdinalIgnoreCase))
        {
            cleaned = cleaned.Substring(4).TrimStart('\\', '/');
        }

        // 2. Try resolving inside DataFolder (current session active temp folder)
        var dataPath = Path.Combine(DataFolder, cleaned);
        if (File.Exists(dataPath))
        {
            return dataPath;
        }

        // 3. Fallback: search TaskImages inside DataFolder
        string fileName = Path.GetFileName(cleaned);
        // If the exact location misses, the bare file name is tried in TaskImages and then
        // ZalrorenImages, so an image whose folder part was lost or changed can still be found.
        if (!string.IsNullOrEmpty(fileName))
        {
            var taskImagesDataPath = Path.Combine(DataFolder, "TaskImages", fileName);
            if (File.Exists(taskImagesDataPath))
            {
                return taskImagesDataPath;
            }

            var zalrorenImagesDataPath = Path.Combine(DataFolder, "ZalrorenImages", fileName);
            if (File.Exists(zalrorenImagesDataPath))
            {
                return zalrorenImagesDataPath;
            }
        }

        // 4. Fallback: check relative to current program execution path (legacy files)
        var baseRawPath = Path.Combine(AppContext.BaseDirectory, stored);
        if (File.Exists(baseRawPath))
        {
            return baseRawPath;
        }

        // Return the sanitized full path inside DataFolder anyway, 
        // so that saving operations can safely move it to current folder.
        return dataPath;
    }

    /// <summary>
    /// Static counterpart for code without a service reference. It depends on CurrentInstance, so
    /// it resolves against whichever service was most recently constructed, reset or opened.
    /// </summary>
    public static string ResolveFullPath(string? stored)
    {
        if (string.IsNullOrWhiteSpace(stored))
            return string.Empty;

        // 1. If rooted and fully exists, return it
        if (Path.IsPathRooted(stored) && File.Exists(stored))
            return stored;

        // 2. If CurrentInstance exists, use it to resolve relative to its DataFolder / temp folder
        if (CurrentInstance != null)
        {
            var resolved = CurrentInstance.ResolveDataPath(stored);
            if (File.Exists(resolved))
                return resolved;
        }

        // 3. Fallback to executable directory path
        var exeRelative = Path.Combine(AppContext.BaseDirectory, stored.TrimStart('\\', '/'));
        if (File.Exists(exeRelative))
            return exeRelative;

        // 4. Return whatever path we resolved to
        if (CurrentInstance != null)
        {
            return CurrentInstance.ResolveDataPath(stored);
        }

        // Only reached with no CurrentInstance: a rooted path is returned as is, anything else as
        // the executable-relative guess, whether or not it exists.
        return Path.IsPathRooted(stored) ? stored : exeRelative;
    }

    /// <summary>
    /// Creates a Bitmap displaying a red 'Prohibited' (Ban icon) 
    /// with an explicit 'Photo Not Found' message.
    /// </summary>
    public static Bitmap CreateNotFoundPhoto(int width = 800, int height = 600)
    {
        // Ensure reasonable minimum size
        width = Math.Max(200, width);
        // The size is raised to at least 200x150. The caller owns the returned Bitmap and must
        // dispose it.
        height = Math.Max(150, height);

        var bmp = new Bitmap(width, height);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.HighQuality;

        // 1. Dark charcoal background
        using (var bgBrush = new SolidBrush(System.Drawing.Color.FromArgb(32, 33, 36)))
        {
            g.FillRectangle(bgBrush, 0, 0, width, height);
        }

        // Border
        using (var borderPen = new Pen(System.Drawing.Color.FromArgb(192, 57, 43), 3f)) // #C0392B
        {
            g.DrawRectangle(borderPen, 6, 6, width - 12, height - 12);
        }

        // Centers
        int centerX = width / 2;
        int centerY = height / 2;

        // 2. "Prohibited" circle icon
        int radius = Math.Min(width, height) / 4;
        // The icon radius is a quarter of the smaller side, held between 30 and 80. At the default
        // 800x600 that gives 150, clamped to 80, with the icon centred at y = 300 - 30 = 270.
        radius = Math.Clamp(radius, 30, 80);

        int iconY = centerY - 30;
        // 0.707 approximates cos 45°, so the slash runs corner to corner of the square inscribed
        // in the circle and ends on its outline.
        using (var iconPen = new Pen(System.Drawing.Color.FromArgb(231, 76, 60), 8f)) // #E74C3C
        {
            // Outer circle
            g.DrawEllipse(iconPen, centerX - radius, iconY - radius, radius * 2, radius * 2);
            
            // Diagonal slash
            g.DrawLine(iconPen,
                centerX - (int)(radius * 0.707f), iconY - (int)(radius * 0.707f),
                centerX + (int)(radius * 0.707f), iconY + (int)(radius * 0.707f));
        }

        // 3. Text: "Không tìm thấy hình ảnh"
        using var mainFont = new Font("Be Vietnam Pro", Math.Max(12f, radius / 3.5f), FontStyle.Bold);
        // Font size scales with the radius but never goes below 12pt. At radius 80 it is 80 / 3.5
        // ≈ 22.9pt. The text is centred by subtracting half its measured width.
        string mainText = "Không tìm thấy hình ảnh";
        var mainTextSize = g.MeasureString(mainText, mainFont);
        using (var mainBrush = new SolidBrush(System.Drawing.Color.FromArgb(231, 76, 60)))
        {
            g.DrawString(mainText, mainFont, mainBrush, centerX - mainTextSize.Width / 2, iconY + radius + 15);
        }

        // 4. Text: "File bị di chuyển hoặc xóa"
        using var subFont = new Font("Be Vietnam Pro", 9.5f, FontStyle.Italic);
        string subText = "File bị di chuyển hoặc xóa";
        var subTextSize = g.MeasureString(subText, subFont);
        using (var subBrush = new SolidBrush(System.Drawing.Color.FromArgb(180, 180, 180)))
        {
            // The subtitle sits 3px further down than the main text's offset plus the main text's
            // measured height, so the two lines do not overlap at any font size.
            g.DrawString(subText, subFont, subBrush, centerX - subTextSize.Width / 2, iconY + radius + 18 + mainTextSize.Height);
        }

        return bmp;
    }

    public HashSet<string> GetActiveAssetRelativePaths()
    {
        // Collects paths exactly as stored, comparing case-insensitively. 'Data/a.jpg' and 'a.jpg'
        // both stay in the set, and SaveProjectInternal collapses them after normalization. Both
        // the sheet image path and the avatar photo's path are added, even when they are the same.
        var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (Project == null) return set;

        foreach (var sheet in Project.Sheets)
        {
            if (!string.IsNullOrWhiteSpace(sheet.ImagePath))
            {
                set.Add(sheet.ImagePath);
            }
            if (sheet.Photos != null)
            {
                foreach (var photo in sheet.Photos)
                {
                    if (!string.IsNullOrWhiteSpace(photo.ImagePath))
                    {
                        set.Add(photo.ImagePath);
                    }
                }
            }
            if (sheet.Pins != null)
            {
                foreach (var pin in sheet.Pins)
                {
                    if (!string.IsNullOrWhiteSpace(pin.ZoneImagePath))
                    {
                        set.Add(pin.ZoneImagePath);
                    }
                    if (pin.Photos != null)
                    {
                        foreach (var photo in pin.Photos)
                        {
                            if (!string.IsNullOrWhiteSpace(photo.ImagePath))
                            {
                                set.Add(photo.ImagePath);
                            }
                        }
                    }
                    if (pin.Tasks != null)
                    {
                        foreach (var task in pin.Tasks)
                        {
                            if (task.ImagePaths != null)
                            {
                                foreach (var path in task.ImagePaths)
                                {
                                    if (!string.IsNullOrWhiteSpace(path))
                                    {
                                        set.Add(path);
                                    }
                                }
                            }
                            if (task.AfterImagePaths != null)
                            {
                                foreach (var path in task.AfterImagePaths)
                                {
                                    if (!string.IsNullOrWhiteSpace(path))
                                    {
                                        set.Add(path);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return set;
    }

    public List<ProjectAssetItem> GetAllProjectAssets()
    {
        // Builds one row per stored image path for an asset list. Each row carries a resolved
        // path, metadata and callbacks that edit the live model objects.
        var list = new List<ProjectAssetItem>();
        if (Project == null) return list;

        // 1. Floor Plans (multiple photos)
        for (int sheetIdx = 0; sheetIdx < Project.Sheets.Count; sheetIdx++)
        {
            var sheet = Project.Sheets[sheetIdx];
            // Ensures sheet.Photos is initialized before it is read, so this listing may change
            // the model it reads.
            sheet.EnsurePhotosInitialized();
            for (int pIdx = 0; pIdx < sheet.Photos.Count; pIdx++)
            {
                var photo = sheet.Photos[pIdx];
                if (!string.IsNullOrWhiteSpace(photo.ImagePath))
                {
                    // ResolveDataPath is tried first, then the static ResolveFullPath, which adds
                    // the trimmed executable-relative lookup.
                    string fullPath = ResolveDataPath(photo.ImagePath);
                    if (!File.Exists(fullPath))
                    {
                        fullPath = ResolveFullPath(photo.ImagePath);
                    }
                    bool exists = File.Exists(fullPath);
                    // The tuple is read in order as extension, width, height, byte size and
                    // formatted size. For a missing file, the formatted fields are replaced by
                    // placeholders below.
                    var meta = ImageHelper.GetImageMetadata(fullPath);
                    string ext = meta.Item1;
                    int w = meta.Item2;
                    int h = meta.Item3;
                    long size = meta.Item4;
                    string sizeStr = meta.Item5;

                    string capturedPath = photo.ImagePath;
                    var capturedSheet = sheet;
                    var capturedPhoto = photo;
                    list.Add(new ProjectAssetItem
                    {
                        Category = ProjectAssetCategory.FloorPlan,
                        LocationName = "Mặt bằng: " + sheet.Name,
                        PhotoName = capturedPhoto.Name + (capturedPhoto.IsAvatar ? " (avatar)" : ""),
                        StoredPath = capturedPath,
                        ResolvedFullPath = fullPath,
                        Exists = exists,
                        Format = exists ? ext : "Không có",
                        Width = w,
                        Height = h,
                        FileSizeBytes = size,
                        FormattedSize = exists ? sizeStr : "--",
                        OnReplace = (newRelPath) =>
                        {
                            capturedPhoto.ImagePath = newRelPath;
                            // When the avatar photo changes, the sheet's own image path is
                            // re-synced to match.
                            if (capturedPhoto.IsAvatar) capturedSheet.SyncSheetImagePath();
                            MarkDirty();
                        },
                        OnDelete = () =>
                        {
                            // After removal, the sheet's image path is re-synced, which matters
                            // when the removed photo was the avatar.
                            capturedSheet.Photos.Remove(capturedPhoto);
                            capturedSheet.SyncSheetImagePath();
                            MarkDirty();
                        }
                    });
                }
            }
        }

        // 2. Pin Zones (multiple photos)
        foreach (var sheet in Project.Sheets)
        {
            if (sheet.Pins == null) continue;
            foreach (var pin in sheet.Pins)
            {
                // Initializes the pin's Photos collection before it is iterated, just as
                // EnsurePhotosInitialized does for sheets above.
                pin.EnsurePhotosInitialized();
                for (int pIdx = 0; pIdx < pin.Photos.Count; pIdx++)
                {
                    var photo = pin.Photos[pIdx];
                    if (!string.IsNullOrWhiteSpace(photo.ImagePath))
                    {
                        string fullPath = ResolveDataPath(photo.ImagePath);
                        if (!File.Exists(fullPath))
                        {
                            fullPath = ResolveFullPath(photo.ImagePath);
                        }
                        bool exists = File.Exists(fullPath);
                        var meta = ImageHelper.GetImageMetadata(fullPath);
                        string ext = meta.Item1;
                        int w = meta.Item2;
                        int h = meta.Item3;
                        long size = meta.Item4;
                        string sizeStr = meta.Item5;

                        string capturedPath = photo.ImagePath;
                        var capturedPin = pin;
                        var capturedPhoto = photo;
                        var capturedSheet = sheet;
                        list.Add(new ProjectAssetItem
                        {
                            Category = ProjectAssetCategory.ZonePhoto,
                            LocationName = $"Khoanh vùng: {pin.Name} (Sheet: {sheet.Name})",
                            PhotoName = capturedPhoto.Name + (capturedPhoto.IsAvatar ? " (avatar)" : ""),
                            StoredPath = capturedPath,
                            ResolvedFullPath = fullPath,
                            Exists = exists,
                            Format = exists ? ext : "Không có",
                            Width = w,
                            Height = h,
                            FileSizeBytes = size,
                            FormattedSize = exists ? sizeStr : "--",
                            OnReplace = (newRelPath) =>
                            {
                                capturedPhoto.ImagePath = newRelPath;
                                // Same pattern as for sheets: replacing an avatar photo re-syncs
                                // the pin's zone image path.
                                if (capturedPhoto.IsAvatar) capturedPin.SyncZoneImagePath();
                                MarkDirty();
                            },
                            OnDelete = () =>
                            {
                                // Removing a zone photo re-syncs the pin's zone image path, so
                                // removing the avatar updates the zone image too.
                                capturedPin.Photos.Remove(capturedPhoto);
                                capturedPin.SyncZoneImagePath();
                                MarkDirty();
                            }
                        });
                    }
                }
            }
        }

        // 3. Task Photos (before & after)
        foreach (var sheet in Project.Sheets)
        {
            if (sheet.Pins == null) continue;
            foreach (var pin in sheet.Pins)
            {
                if (pin.Tasks == null) continue;
                foreach (var task in pin.Tasks)
                {
                    if (task.ImagePaths != null)
                    {
                        for (int i = 0; i < task.ImagePaths.Count; i++)
                        {
                            var path = task.ImagePaths[i];
                            if (!string.IsNullOrWhiteSpace(path))
                            {
                                string fullPath = ResolveDataPath(path);
                                if (!File.Exists(fullPath))
                                    fullPath = ResolveFullPath(path);
                                bool exists = File.Exists(fullPath);
                                var meta = ImageHelper.GetImageMetadata(fullPath);
                                string ext = meta.Item1;
                                int w = meta.Item2;
                                int h = meta.Item3;
                                long size = meta.Item4;
                                string sizeStr = meta.Item5;

                                string capturedPath = path;
                                var capturedTask = task;
                                list.Add(new ProjectAssetItem
                                {
                                    Category = ProjectAssetCategory.TaskBefore,
                                    LocationName = $"Hạng mục: {task.Title} (Pin: {pin.Name})",
                                    PhotoName = $"Trước thi công #{i + 1}",
                                    StoredPath = path,
                                    ResolvedFullPath = fullPath,
                                    Exists = exists,
                                    Format = exists ? ext : "Không có",
                                    Width = w,
                                    Height = h,
                                    FileSizeBytes = size,
                                    FormattedSize = exists ? sizeStr : "--",
                                    OnReplace = (newRelPath) =>
                                    {
                                        // Task images are plain strings, so replacement looks up
                                        // the first list entry equal to the captured path. If the
                                        // same path appears twice, the earlier copy is the one
                                        // changed.
                                        int idx = capturedTask.ImagePaths.IndexOf(capturedPath);
                                        if (idx >= 0) capturedTask.ImagePaths[idx] = newRelPath;
                                        MarkDirty();
                                    },
                                    OnDelete = () =>
                                    {
                                        // List.Remove takes out only the first matching path.
                                        capturedTask.ImagePaths.Remove(capturedPath);
                                        MarkDirty();
                                    }
                                });
                            }
                        }
                    }

                    if (task.AfterImagePaths != null)
                    {
                        for (int i = 0; i < task.AfterImagePaths.Count; i++)
                        {
                            var path = task.AfterImagePaths[i];
                            if (!string.IsNullOrWhiteSpace(path))
                            {
                                string fullPath = ResolveDataPath(path);
                                if (!File.Exists(fullPath))
                                    fullPath = ResolveFullPath(path);
                                bool exists = File.Exists(fullPath);
                                var meta = ImageHelper.GetImageMetadata(fullPath);
                                string ext = meta.Item1;
                                int w = meta.Item2;
                                int h = meta.Item3;
                                long size = meta.Item4;
                                string sizeStr = meta.Item5;

                                string capturedPath = path;
                                var capturedTask = task;
                                list.Add(new ProjectAssetItem
                                {
                                    Category = ProjectAssetCategory.TaskAfter,
                                    LocationName = $"Hạng mục: {task.Title} (Pin: {pin.Name})",
                                    PhotoName = $"Sau thi công #{i + 1}",
                                    StoredPath = path,
                                    ResolvedFullPath = fullPath,
                                    Exists = exists,
                                    Format = exists ? ext : "Không có",
                                    Width = w,
                                    Height = h,
                                    FileSizeBytes = size,
                                    FormattedSize = exists ? sizeStr : "--",
                                    OnReplace = (newRelPath) =>
                                    {
                                        // Same lookup as for before-photos, applied to
                                        // AfterImagePaths.
                                        int idx = capturedTask.AfterImagePaths.IndexOf(capturedPath);
                                        if (idx >= 0) capturedTask.AfterImagePaths[idx] = newRelPath;
                                        MarkDirty();
                                    },
                                    OnDelete = () =>
                                    {
                                        capturedTask.AfterImagePaths.Remove(capturedPath);
                                        MarkDirty();
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }

        return list;
    }


    #region JSON

    /// <summary>
    /// These options are shared by snapshots, opening and saving. Null properties are left out of
    /// the file, so after reopening those properties keep whatever value the model's initializers
    /// give them.
    /// </summary>
    public static readonly JsonSerializerOptions JsonOpts = new()
    {
        WriteIndented = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    #endregion
}
