/*
 * Copies or moves plans (sheets), zones (pins) and tasks from a source project into the project
 * held by the target ProjectService. A source is loaded first. It is either a JSON-cloned snapshot
 * of the live project or a PnP file that is decrypted, unzipped or read as raw JSON into a staging
 * folder. That staging folder and SourceFilePath are the shared state every later asset lookup
 * relies on. Each Transfer method finds a name clash in the target, settles it through applyToAll,
 * a default choice or a prompt callback, and deep-clones the item. It then copies the referenced
 * images into the target data folder, rewrites their paths, inserts or replaces the clone and
 * marks the target dirty.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Zalroren.Models;

namespace Zalroren.Services
{
    /// <summary>
    /// Holds one staging folder at a time. Callers load a source, run any number of transfers
    /// against it, then dispose it or load another source so the previous temporary folder is
    /// removed.
    /// </summary>
    public class MultiLevelTransferService : IDisposable
    {
        /// <summary>
        /// Folder whose files stand in for the source project's data. It is a temp folder unique to
        /// a loaded PnP file, or the target's own data folder when the live project is the source.
        /// It is null when nothing is loaded.
        /// </summary>
        private string _stagingDataFolder;
        /// <summary>
        /// The destination of every transfer: its Project receives the clones, its data folder
        /// receives copied assets, and it is marked dirty afterwards.
        /// </summary>
        private readonly ProjectService _targetService;

        /// <summary>
        /// The staged copy of the source project. Transfers with isMove remove items from its
        /// lists, not from anything on disk.
        /// </summary>
        public ZalrorenProject SourceProject { get; private set; }
        /// <summary>
        /// Null when the live project is the source, which also skips the adjacent-folder lookup in
        /// ResolveSourcePath.
        /// </summary>
        public string SourceFilePath { get; private set; }

        /// <summary>
        /// Exposes the staging folder as an empty string instead of null, so callers can combine or
        /// compare it without a null check.
        /// </summary>
        public string StagingDataFolder => _stagingDataFolder ?? string.Empty;

        public MultiLevelTransferService(ProjectService targetService)
        {
            _targetService = targetService ?? throw new ArgumentNullException("targetService");
        }

        /// <summary>
        /// Uses the live project as the source. Staging is pointed at the target's own data folder,
        /// so asset lookups find the originals and CleanupStaging will not delete that folder.
        /// </summary>
        public ZalrorenProject LoadCurrentProjectAsSource()
        {
            // Removes any earlier PnP staging folder before the staging field is reassigned below.
            CleanupStaging();
            SourceFilePath = null;
            
            // Create a deep-cloned staging project so we don't affect the live one during preview
            _stagingDataFolder = _targetService.EnsureDataFolder();
            // The JSON round trip gives a detached copy, so a move that removes items from
            // SourceProject leaves the target project's own lists intact.
            string json = JsonSerializer.Serialize(_targetService.Project, ProjectService.JsonOpts);
            SourceProject = JsonSerializer.Deserialize<ZalrorenProject>(json, ProjectService.JsonOpts);
            // If deserialization yields null, the caller gets an empty project while SourceProject
            // itself stays null.
            return SourceProject ?? new ZalrorenProject();
        }

        /// <summary>
        /// Loads a source from disk into a fresh temp staging folder. It accepts an encrypted PnP,
        /// a plain ZIP, or a raw JSON project with an optional sibling "&lt;name&gt;.pnp.data"
        /// folder. It throws FileNotFoundException for a missing file, InvalidOperationException
        /// for read failures and InvalidDataException when no project could be parsed.
        /// </summary>
        public ZalrorenProject LoadSourcePnp(string filePath)
        {
            CleanupStaging();
            if (!File.Exists(filePath))
                throw new FileNotFoundException("Source project file not found.", filePath);

            SourceFilePath = filePath;
            // Create an isolated staging directory for this source project
            _stagingDataFolder = Path.Combine(Path.GetTempPath(), "ZalrorenTransfer", "stage_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_stagingDataFolder);

            // archive stays null when the file is neither encrypted nor starts with the ZIP
            // signature, and that null is what selects the JSON fallback further down.
            ZipArchive archive = null;
            MemoryStream decryptedMs = null;

            try
            {
                // Encrypted PnP files are decrypted in memory and opened as a ZIP archive.
                if (FileEncryptionService.IsEncryptedPnp(filePath))
                {
                    decryptedMs = FileEncryptionService.DecryptPnpToMemoryStream(filePath);
                    // With leaveOpen false the archive owns the decrypted stream, so disposing the
                    // archive also releases it.
                    archive = new ZipArchive(decryptedMs, ZipArchiveMode.Read, leaveOpen: false);
                }
                else
                {
                    // Otherwise check for an unencrypted ZIP file signature ("PK").
                    using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // Files shorter than four bytes cannot carry the signature and go straight
                        // to the JSON fallback.
                        if (fs.Length >= 4)
                        {
                            byte[] magicBytes = new byte[4];
                            fs.Read(magicBytes, 0, 4);
                            // Only the first two bytes are compared, so any file starting with
                            // "PK" is opened as a ZIP.
                            if (magicBytes[0] == 0x50 && magicBytes[1] == 0x4B)
                            {
                                archive = ZipFile.OpenRead(filePath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Decryption and signature-read failures are wrapped so callers see one exception
                // type. The staging folder created above is still recorded and is removed by the
                // next CleanupStaging.
                throw new InvalidOperationException("Failed to read source PnP project file content: " + ex.Message, ex);
            }

            if (archive != null)
            {
                using (archive)
                {
                    // Unzip all entries to staging folder
                    foreach (var entry in archive.Entries)
                    {
                        // A failure on one entry is swallowed so the rest of the archive still
                        // extracts.
                        try
                        {
                            // Entries with an empty Name are directory entries, and those ending
                            // in a slash carry no file data.
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                // Skip empty directory placeholders (e.g. "images/" or "pastmodels/")
                                if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                                    continue;
                            }

                            // Example: entry "data/images/a.png" becomes "images/a.png" and lands
                            // at images/a.png under the staging root, which matches how
                            // ResolveSourcePath strips the same prefix.
                            string relPath = entry.FullName.Replace('\\', '/').TrimStart('/');
                            
                            // Strip the data folder prefix if present in ZIP archive paths
                            if (relPath.StartsWith("data\\", StringComparison.OrdinalIgnoreCase))
                                relPath = relPath.Substring(6);
                            else if (relPath.StartsWith("data/", StringComparison.OrdinalIgnoreCase))
                                relPath = relPath.Substring(5);
                            
                            // The destination is made absolute and must lie under the staging
                            // root. The root has a trailing separator, so a sibling folder whose
                            // name merely starts with the same text does not pass. Entries such as
                            // "../x" resolve outside the root and are skipped.
                            string destPath = Path.GetFullPath(Path.Combine(_stagingDataFolder, relPath));
                            string stagingRoot = Path.GetFullPath(_stagingDataFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                            if (!destPath.StartsWith(stagingRoot, StringComparison.OrdinalIgnoreCase))
                                continue;
                            string destDir = Path.GetDirectoryName(destPath);
                            if (!string.IsNullOrEmpty(destDir))
                            {
                                // Nested entries need their folders created first, because
                                // ExtractToFile does not create directories.
                                Directory.CreateDirectory(destDir);
                            }
                            
                            // Extract entry to staging folder
                            entry.ExtractToFile(destPath, true);
                        }
                        catch
                        {
                            // Skip malformed or inaccessible entries
                        }
                    }

                    // The project document is expected at project.json in the staging root after
                    // the prefix strip. If it is absent, SourceProject stays null and the check
                    // below throws.
                    string dataPath = Path.Combine(_stagingDataFolder, "project.json");
                    if (File.Exists(dataPath))
                    {
                        string json = File.ReadAllText(dataPath);
                        SourceProject = JsonSerializer.Deserialize<ZalrorenProject>(json, ProjectService.JsonOpts);
                    }
                }
                // Only the encrypted path creates this stream. The archive has already taken
                // ownership of it, and a repeated Dispose on a MemoryStream is harmless.
                decryptedMs?.Dispose();
            }
            else
            {
                // Fall back to loading a raw unencrypted JSON file
                try
                {
                    // Reached for files that are neither encrypted nor ZIP-signed. Unreadable or
                    // unparsable JSON is wrapped as InvalidOperationException.
                    string json = File.ReadAllText(filePath);
                    SourceProject = JsonSerializer.Deserialize<ZalrorenProject>(json, ProjectService.JsonOpts);

                    // Locate adjacent .pnp.data folder
                    string adjacentDataFolder = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + ".pnp.data");
                    // Example: for C:\jobs\site.pnp the companion folder is C:\jobs\site.pnp.data.
                    // Its whole tree is copied into staging, so assets resolve the same way as for
                    // a ZIP source.
                    if (Directory.Exists(adjacentDataFolder))
                    {
                        CopyFolderRecursive(adjacentDataFolder, _stagingDataFolder);
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Failed to read source JSON project file: " + ex.Message, ex);
                }
            }

            // Covers a ZIP without project.json and a JSON document that deserializes to null.
            if (SourceProject == null)
                throw new InvalidDataException("Failed to parse projectdata.json from PnP archive.");

            // Guarantees at least one sheet, so callers can list and pick source sheets without
            // handling an empty or null list.
            if (SourceProject.Sheets == null || SourceProject.Sheets.Count == 0)
                SourceProject.Sheets = new List<FloorPlanSheet> { new FloorPlanSheet() };

            return SourceProject;
        }

        /// <summary>
        /// Resolves a relative or absolute source asset path against the staging folder or project directory.
        /// </summary>
        public string ResolveSourcePath(string stored)
        {
            // An empty string is returned both for blank input and when no candidate exists, so
            // callers must test the result rather than assume a path.
            if (string.IsNullOrWhiteSpace(stored))
                return string.Empty;
            // A rooted path that exists is used as is; a rooted path that no longer exists falls
            // through to the relative lookups below.
            if (Path.IsPathRooted(stored) && File.Exists(stored))
                return stored;

            // Normalize slashes
            var rel = stored.Replace('\\', '/').TrimStart('/');
            // Example: "/data/images/p.jpg" becomes "images/p.jpg", the same layout that
            // extraction produced in staging.
            if (rel.StartsWith(@"data\", StringComparison.OrdinalIgnoreCase))
                rel = rel.Substring(6);
            else if (rel.StartsWith(@"data/", StringComparison.OrdinalIgnoreCase))
                rel = rel.Substring(5);

            // 1. Look inside the staging data directory
            if (!string.IsNullOrEmpty(_stagingDataFolder) && Directory.Exists(_stagingDataFolder))
            {
                // First candidate is the relative path directly under staging, which is where
                // extracted or copied files sit.
                var stagingCandidate = Path.Combine(_stagingDataFolder, rel);
                if (File.Exists(stagingCandidate))
                    return stagingCandidate;

                // Fallback for a nested data subfolder
                var nestedDataCandidate = Path.Combine(_stagingDataFolder, ".pnp.data", rel);
                if (File.Exists(nestedDataCandidate))
                    return nestedDataCandidate;

                // Fallback: look only by file name in the asset folders
                string fileName = Path.GetFileName(rel);
                // Matching by file name alone finds assets whose stored folder differs from where
                // they sit in staging. The task asset folder is searched before the general one,
                // so a name present in both resolves to the task copy.
                if (!string.IsNullOrEmpty(fileName))
                {
                    string taskAssetCandidate = Path.Combine(_stagingDataFolder, AssetFolderService.TaskAssetFolder, fileName);
                    if (File.Exists(taskAssetCandidate)) return taskAssetCandidate;

                    string generalAssetCandidate = Path.Combine(_stagingDataFolder, AssetFolderService.GeneralAssetFolder, fileName);
                    if (File.Exists(generalAssetCandidate)) return generalAssetCandidate;

                    string rootDir = Path.Combine(_stagingDataFolder, fileName);
                    if (File.Exists(rootDir)) return rootDir;
                }
            }

            // 2. Look inside adjacent folder of the source PnP file
            if (!string.IsNullOrEmpty(SourceFilePath) && File.Exists(SourceFilePath))
            {
                // Only applies to file sources; when the live project is the source,
                // SourceFilePath is null and this block is skipped.
                string sourceDir = Path.GetDirectoryName(SourceFilePath) ?? string.Empty;
                string sourceName = Path.GetFileNameWithoutExtension(SourceFilePath);
                // Example: source C:\jobs\site.pnp and rel "images/a.png" give
                // C:\jobs\site.pnp.data\images\a.png.
                string adjacentData = Path.Combine(sourceDir, sourceName + ".pnp.data", rel);
                if (File.Exists(adjacentData))
                    return adjacentData;

                // Second candidate is a folder literally named ".pnp.data" beside the source file.
                string adjacentData2 = Path.Combine(sourceDir, ".pnp.data", rel);
                if (File.Exists(adjacentData2))
                    return adjacentData2;
            }

            // 3. Fallback to target project data path relative to main data folder
            string absoluteFallback = _targetService.ResolveDataPath(stored);
            // The target lookup receives the original stored string rather than the stripped rel,
            // so any prefix handling there is left to ResolveDataPath.
            if (File.Exists(absoluteFallback))
                return absoluteFallback;

            return string.Empty;
        }

        /// <summary>
        /// Safely copies a resource asset (image) from source path (either staging or file path) to the target data folder.
        /// </summary>
        public string SafeCopyAsset(string relativeSourcePath, string subFolder = "images")
        {
            // Blank paths stay blank, so empty image slots are never turned into copies.
            if (string.IsNullOrWhiteSpace(relativeSourcePath))
                return string.Empty;

            // The source is searched first, then the target's data folder. When neither has the
            // file, the stored path is returned unchanged and nothing is copied.
            string resolvedSource = ResolveSourcePath(relativeSourcePath);
            if (!File.Exists(resolvedSource))
            {
                // Not found in the source; try the target data folder, otherwise keep the relative path.
                resolvedSource = _targetService.ResolveDataPath(relativeSourcePath);
                if (!File.Exists(resolvedSource))
                {
                    return relativeSourcePath;
                }
            }

            // Infer subfolder based on path
            string normalizedPath = relativeSourcePath.Replace('\\', '/').TrimStart('/');
            // Stored paths under the plan or zone asset folders override the subFolder argument;
            // any other path keeps the folder the caller passed.
            if (normalizedPath.StartsWith(@"data\", StringComparison.OrdinalIgnoreCase)) normalizedPath = normalizedPath.Substring(6);
            else if (normalizedPath.StartsWith(@"data/", StringComparison.OrdinalIgnoreCase)) normalizedPath = normalizedPath.Substring(5);
            if (normalizedPath.StartsWith(AssetFolderService.PlanAssetFolder, StringComparison.OrdinalIgnoreCase)) subFolder = AssetFolderService.GeneralAssetFolder;
            else if (normalizedPath.StartsWith(AssetFolderService.ZoneAssetFolder, StringComparison.OrdinalIgnoreCase)) subFolder = AssetFolderService.TaskAssetFolder;

            // Copies land in <target data folder>/<subFolder>, created here if it does not exist
            // yet.
            string dataFolder = _targetService.EnsureDataFolder();
            string destFolder = Path.Combine(dataFolder, subFolder);
            Directory.CreateDirectory(destFolder);

            string fileName = Path.GetFileName(resolvedSource);
            string ext = Path.GetExtension(fileName);
            string nameOnly = Path.GetFileNameWithoutExtension(fileName);
            string newFileName = fileName;
            string destAbs = Path.Combine(destFolder, newFileName);

            // Resolve naming conflicts safely for different source and target
            if (File.Exists(destAbs))
            {
                bool isIdentical = false;
                // Any read failure while hashing leaves isIdentical false, so the file is copied
                // under a new name instead of being reused.
                try
                {
                    // A source that already is the destination file counts as identical, so
                    // nothing is copied or renamed. This happens when the live project is both
                    // source and target.
                    if (string.Equals(resolvedSource, destAbs, StringComparison.OrdinalIgnoreCase))
                    {
                        isIdentical = true;
                    }
                    else
                    {
                        // Check SHA256 hash to see if it's the exact same file
                        byte[] hash1 = ComputeHash(resolvedSource);
                        byte[] hash2 = ComputeHash(destAbs);
                        if (hash1.SequenceEqual(hash2))
                        {
                            isIdentical = true;
                        }
                    }
                }
                catch { }

                // Example: if images/photo.jpg already exists with different content, the incoming
                // file becomes photo_ plus six hex characters plus .jpg in the same folder.
                if (!isIdentical)
                {
                    // Files are different but have the same name. Rename to nameOnly_guidchunk.ext
                    string guidStr = Guid.NewGuid().ToString("N").Substring(0, 6);
                    newFileName = nameOnly + "_" + guidStr + ext;
                    destAbs = Path.Combine(destFolder, newFileName);
                }
            }

            try
            {
                // Copies never overwrite: an identical existing file is reused under its current
                // name.
                if (!File.Exists(destAbs))
                {
                    File.Copy(resolvedSource, destAbs, false);
                }
                // A successful copy or reuse returns a forward-slash path with the "data/" prefix,
                // whatever form the input had.
                return "data/" + subFolder + "/" + newFileName;
            }
            catch
            {
                // A failed copy falls back to the original path, so the transfer still completes
                // with the old reference.
                return relativeSourcePath;
            }
        }

        /// <summary>
        /// Streams the file through SHA-256, so large images are hashed without being read into
        /// memory whole.
        /// </summary>
        private static byte[] ComputeHash(string filePath)
        {
            using (var sha256 = System.Security.Cryptography.SHA256.Create())
            using (var stream = File.OpenRead(filePath))
            {
                return sha256.ComputeHash(stream);
            }
        }

        /// <summary>
        /// Copies one sheet with its photos, zones and task images into the target project. It
        /// returns false when sourceSheet is null or a name clash is settled as Skip. Otherwise
        /// transferredSheet is the clone now stored in the target.
        /// </summary>
        public bool TransferPlan(
            FloorPlanSheet sourceSheet,
            ConflictResolutionChoice? defaultChoice,
            ConflictPromptHandler conflictHandler,
            ref bool applyToAll,
            ref ConflictResolutionChoice rememberedChoice,
            bool isMove,
            out FloorPlanSheet transferredSheet)
        {
            transferredSheet = null;
            if (sourceSheet == null) return false;
            var target = _targetService.Project;
            if (target.Sheets == null) target.Sheets = new List<FloorPlanSheet>();

            // A clash is a target sheet whose trimmed name matches case-insensitively; for example
            // "Level 1 " and "level 1" collide.
            var existing = target.Sheets.FirstOrDefault(s => string.Equals(s.Name?.Trim(), sourceSheet.Name?.Trim(), StringComparison.OrdinalIgnoreCase));
            ConflictResolutionChoice choice = ConflictResolutionChoice.KeepBoth;

            if (existing != null)
            {
                // Precedence is a remembered apply-to-all choice, then defaultChoice, then the
                // prompt. With none of them, the clash is settled as KeepBoth.
                if (applyToAll)
                    choice = rememberedChoice;
                else if (defaultChoice.HasValue)
                    choice = defaultChoice.Value;
                else if (conflictHandler != null)
                {
                    var info = new ConflictItemInfo
                    {
                        Level = TransferLevel.Plan,
                        ItemName = sourceSheet.Name ?? Txt.TransferDefaultName,
                        TargetParentName = target.Name,
                        ExistingSummary = $"{existing.Photos?.Count ?? 0}{Txt.TransferSummItemsSuffix}{existing.Pins?.Count ?? 0}{Txt.TransferSummZonesSuffix}",
                        ExistingChildCount = existing.Pins?.Count ?? 0,
                        IncomingSummary = $"{sourceSheet.Photos?.Count ?? 0}{Txt.TransferSummItemsSuffix}{sourceSheet.Pins?.Count ?? 0}{Txt.TransferSummZonesSuffix}",
                        IncomingChildCount = sourceSheet.Pins?.Count ?? 0
                    };
                    // applyToAll and rememberedChoice are ref parameters. When the handler sets
                    // its out flag, a caller looping over several items gets no further prompts
                    // for later clashes.
                    choice = conflictHandler(info, out bool apply);
                    if (apply)
                    {
                        applyToAll = true;
                        rememberedChoice = choice;
                    }
                }
            }
            else
            {
                choice = ConflictResolutionChoice.KeepBoth;
            }

            // Skip only matters on a clash; without one the item is always added.
            if (existing != null && choice == ConflictResolutionChoice.Skip)
                return false;

            // Only the clone is edited (paths, Id, name), so the staged source sheet is left as
            // loaded apart from the optional move below.
            var clone = DeepCloneJson(sourceSheet);
            clone.EnsurePhotosInitialized();
            if (clone.Photos != null)
            {
                foreach (var p in clone.Photos)
                {
                    // Sheet photos and the sheet image go to the general asset folder, and zone
                    // and task images to the task folder, unless SafeCopyAsset overrides the
                    // folder by path prefix.
                    if (!string.IsNullOrEmpty(p.ImagePath))
                        p.ImagePath = SafeCopyAsset(p.ImagePath, AssetFolderService.GeneralAssetFolder);
                }
            }
            if (!string.IsNullOrEmpty(clone.ImagePath))
                clone.ImagePath = SafeCopyAsset(clone.ImagePath, AssetFolderService.GeneralAssetFolder);
            // Runs after both the photo paths and the sheet image path have been rewritten, so it
            // works with target paths.
            clone.SyncSheetImagePath();

            if (clone.Pins != null)
            {
                foreach (var z in clone.Pins)
                {
                    z.EnsurePhotosInitialized();
                    if (z.Photos != null)
                    {
                        foreach (var zp in z.Photos)
                        {
                            if (!string.IsNullOrEmpty(zp.ImagePath))
                                zp.ImagePath = SafeCopyAsset(zp.ImagePath, AssetFolderService.TaskAssetFolder);
                        }
                    }
                    if (!string.IsNullOrEmpty(z.ZoneImagePath))
                        z.ZoneImagePath = SafeCopyAsset(z.ZoneImagePath, AssetFolderService.TaskAssetFolder);
                    z.SyncZoneImagePath();
                    if (z.Tasks != null)
                    {
                        foreach (var t in z.Tasks)
                        {
                            if (t.ImagePaths != null)
                            {
                                // Each task image path is replaced in place by its copy; entries
                                // that cannot be found keep their stored path.
                                for (int i = 0; i < t.ImagePaths.Count; i++)
                                    t.ImagePaths[i] = SafeCopyAsset(t.ImagePaths[i], AssetFolderService.TaskAssetFolder);
                            }
                            if (t.AfterImagePaths != null)
                            {
                                for (int i = 0; i < t.AfterImagePaths.Count; i++)
                                    t.AfterImagePaths[i] = SafeCopyAsset(t.AfterImagePaths[i], AssetFolderService.TaskAssetFolder);
                            }
                        }
                    }
                }
            }

            // Overwrite puts the clone in the existing sheet's slot and gives it that sheet's Id.
            if (existing != null && choice == ConflictResolutionChoice.Overwrite)
            {
                int idx = target.Sheets.IndexOf(existing);
                clone.Id = existing.Id;
                target.Sheets[idx] = clone;
            }
            else
            {
                // Keeping both on a clash gets a fresh Id and a suffixed name. Without a clash the
                // clone keeps the source sheet's Id and name.
                if (existing != null)
                {
                    clone.Id = Guid.NewGuid();
                    clone.Name = GetUniqueName(clone.Name, target.Sheets.Select(s => s.Name));
                }
                target.Sheets.Add(clone);
            }

            // A move only removes the sheet from the staged SourceProject; the source file on disk
            // is not rewritten here.
            if (isMove && SourceProject != null && SourceProject.Sheets != null)
            {
                SourceProject.Sheets.Remove(sourceSheet);
            }

            transferredSheet = clone;
            // Every successful transfer marks the target project as unsaved.
            _targetService.MarkDirty();
            return true;
        }

        /// <summary>
        /// Overload for callers that do not need the transferred sheet back.
        /// </summary>
        public bool TransferPlan(FloorPlanSheet sourceSheet, ConflictResolutionChoice? defaultChoice, ConflictPromptHandler conflictHandler, ref bool applyToAll, ref ConflictResolutionChoice rememberedChoice, bool isMove = false)
        {
            return TransferPlan(sourceSheet, defaultChoice, conflictHandler, ref applyToAll, ref rememberedChoice, isMove, out _);
        }

        /// <summary>
        /// Copies one zone with its photos, zone image and task images into targetSheet, using the
        /// same clash handling as TransferPlan. It can insert the clone next to insertNearPin and
        /// can drop the zone's placement on the plan.
        /// </summary>
        public bool TransferZone(
            Pin sourcePin,
            FloorPlanSheet targetSheet,
            bool isPinListOnly,
            ConflictResolutionChoice? defaultChoice,
            ConflictPromptHandler conflictHandler,
            ref bool applyToAll,
            ref ConflictResolutionChoice rememberedChoice,
            bool isMove,
            FloorPlanSheet sourceSheet,
            Pin insertNearPin,
            bool insertBelow,
            out Pin transferredPin)
        {
            transferredPin = null;
            if (sourcePin == null || targetSheet == null) return false;
            if (targetSheet.Pins == null) targetSheet.Pins = new List<Pin>();

            // Clashes are detected by trimmed, case-insensitive name within targetSheet only, not
            // across the whole project.
            var existing = targetSheet.Pins.FirstOrDefault(z => string.Equals(z.Name?.Trim(), sourcePin.Name?.Trim(), StringComparison.OrdinalIgnoreCase));
            ConflictResolutionChoice choice = ConflictResolutionChoice.KeepBoth;

            if (existing != null)
            {
                if (applyToAll)
                    choice = rememberedChoice;
                else if (defaultChoice.HasValue)
                    choice = defaultChoice.Value;
                else if (conflictHandler != null)
                {
                    var info = new ConflictItemInfo
                    {
                        Level = TransferLevel.Zone,
                        ItemName = sourcePin.Name ?? Txt.TransferDefaultName,
                        TargetParentName = targetSheet.Name ?? Txt.TransferDefaultName,
                        ExistingSummary = $"{existing.Photos?.Count ?? 0}{Txt.TransferSummNoteSuffix}{existing.Tasks?.Count ?? 0}{Txt.TransferSummTasksSuffix}",
                        ExistingChildCount = existing.Tasks?.Count ?? 0,
                        IncomingSummary = $"{sourcePin.Photos?.Count ?? 0}{Txt.TransferSummNoteSuffix}{sourcePin.Tasks?.Count ?? 0}{Txt.TransferSummTasksSuffix}",
                        IncomingChildCount = sourcePin.Tasks?.Count ?? 0
                    };
                    choice = conflictHandler(info, out bool apply);
                    if (apply)
                    {
                        applyToAll = true;
                        rememberedChoice = choice;
                    }
                }
            }
            else
            {
                choice = ConflictResolutionChoice.KeepBoth;
            }

            if (existing != null && choice == ConflictResolutionChoice.Skip)
                return false;

            var clone = DeepCloneJson(sourcePin);
            clone.EnsurePhotosInitialized();
            if (clone.Photos != null)
            {
                foreach (var p in clone.Photos)
                {
                    if (!string.IsNullOrEmpty(p.ImagePath))
                        p.ImagePath = SafeCopyAsset(p.ImagePath, AssetFolderService.TaskAssetFolder);
                }
            }
            if (!string.IsNullOrEmpty(clone.ZoneImagePath))
                clone.ZoneImagePath = SafeCopyAsset(clone.ZoneImagePath, AssetFolderService.TaskAssetFolder);
            clone.SyncZoneImagePath();

            if (clone.Tasks != null)
            {
                foreach (var t in clone.Tasks)
                {
                    if (t.ImagePaths != null)
                    {
                        for (int i = 0; i < t.ImagePaths.Count; i++)
                            t.ImagePaths[i] = SafeCopyAsset(t.ImagePaths[i], AssetFolderService.TaskAssetFolder);
                    }
                    if (t.AfterImagePaths != null)
                    {
                        for (int i = 0; i < t.AfterImagePaths.Count; i++)
                            t.AfterImagePaths[i] = SafeCopyAsset(t.AfterImagePaths[i], AssetFolderService.TaskAssetFolder);
                    }
                }
            }

            // List-only transfers set RelX and RelY to -1 and empty the clone's markups.
            if (isPinListOnly)
            {
                clone.RelX = -1.0f;
                clone.RelY = -1.0f;
                clone.PlanMarkups?.Clear();
            }

            // Clear references to other zones in this sheet so it doesn't link incorrectly
            clone.LinkedPinId = null;

            // Overwrite keeps the existing zone's Id and slot. Unless the transfer is list-only,
            // it also keeps that zone's coordinates and its markups list object.
            if (existing != null && choice == ConflictResolutionChoice.Overwrite)
            {
                int idx = targetSheet.Pins.IndexOf(existing);
                clone.Id = existing.Id;
                if (!isPinListOnly)
                {
                    clone.RelX = existing.RelX;
                    clone.RelY = existing.RelY;
                    clone.PlanMarkups = existing.PlanMarkups;
                }
                targetSheet.Pins[idx] = clone;
            }
            else
            {
                // Unlike TransferPlan, a zone that does not overwrite always gets a new Id, even
                // without a clash.
                clone.Id = Guid.NewGuid();
                if (existing != null)
                {
                    clone.Name = GetUniqueName(clone.Name, targetSheet.Pins.Select(z => z.Name));
                }
                
                // Positional insert is used only when the anchor is in this sheet's list. Example:
                // an anchor at index 2 with insertBelow puts the clone at 3; otherwise the clone
                // goes to 2 and pushes the anchor down. The clamps keep the index within 0..Count.
                if (insertNearPin != null && targetSheet.Pins.Contains(insertNearPin))
                {
                    int insertIdx = targetSheet.Pins.IndexOf(insertNearPin);
                    int actualIdx = insertBelow ? insertIdx + 1 : insertIdx;
                    if (actualIdx < 0) actualIdx = 0;
                    if (actualIdx > targetSheet.Pins.Count) actualIdx = targetSheet.Pins.Count;
                    targetSheet.Pins.Insert(actualIdx, clone);
                }
                else
                {
                    targetSheet.Pins.Add(clone);
                }
            }

            // A move removes the original pin from sourceSheet, which the caller must pass;
            // without it the zone stays in the source.
            if (isMove && sourceSheet != null && sourceSheet.Pins != null)
            {
                sourceSheet.Pins.Remove(sourcePin);
            }

            transferredPin = clone;
            _targetService.MarkDirty();
            return true;
        }

        /// <summary>
        /// Overload that appends the clone at the end of targetSheet's pins and does not return it.
        /// </summary>
        public bool TransferZone(
            Pin sourcePin,
            FloorPlanSheet targetSheet,
            bool isPinListOnly,
            ConflictResolutionChoice? defaultChoice,
            ConflictPromptHandler conflictHandler,
            ref bool applyToAll,
            ref ConflictResolutionChoice rememberedChoice,
            bool isMove = false,
            FloorPlanSheet sourceSheet = null)
        {
            return TransferZone(
                sourcePin,
                targetSheet,
                isPinListOnly,
                defaultChoice,
                conflictHandler,
                ref applyToAll,
                ref rememberedChoice,
                isMove,
                sourceSheet,
                null,
                true,
                out _);
        }

        /// <summary>
        /// Copies one task with its before and after images into targetPin. Clash handling matches
        /// the other levels, but tasks are matched by trimmed, case-insensitive Title rather than
        /// Name.
        /// </summary>
        public bool TransferTask(
            TaskItem sourceTask,
            Pin targetPin,
            ConflictResolutionChoice? defaultChoice,
            ConflictPromptHandler conflictHandler,
            ref bool applyToAll,
            ref ConflictResolutionChoice rememberedChoice,
            bool isMove,
            Pin sourcePin,
            TaskItem insertNearTask,
            bool insertBelow,
            out TaskItem transferredTask)
        {
            transferredTask = null;
            if (sourceTask == null || targetPin == null) return false;
            if (targetPin.Tasks == null) targetPin.Tasks = new List<TaskItem>();

            var existing = targetPin.Tasks.FirstOrDefault(t => string.Equals(t.Title?.Trim(), sourceTask.Title?.Trim(), StringComparison.OrdinalIgnoreCase));
            ConflictResolutionChoice choice = ConflictResolutionChoice.KeepBoth;

            if (existing != null)
            {
                if (applyToAll)
                    choice = rememberedChoice;
                else if (defaultChoice.HasValue)
                    choice = defaultChoice.Value;
                else if (conflictHandler != null)
                {
                    // Tasks have no child items, so the counts shown in the prompt are the numbers
                    // of before and after images.
                    var info = new ConflictItemInfo
                    {
                        Level = TransferLevel.Task,
                        ItemName = sourceTask.Title ?? Txt.TransferDefaultTask,
                        TargetParentName = targetPin.Name ?? Txt.TransferDefaultName,
                        ExistingSummary = $"{Txt.TransferProgressLabel} {existing.Progress}%, {Txt.TransferWorktypeLabel} {existing.WorkType}, {Txt.TransferAssigneeLabel} {existing.Assignee}",
                        ExistingChildCount = (existing.ImagePaths?.Count ?? 0) + (existing.AfterImagePaths?.Count ?? 0),
                        IncomingSummary = $"{Txt.TransferProgressLabel} {sourceTask.Progress}%, {Txt.TransferWorktypeLabel} {sourceTask.WorkType}, {Txt.TransferAssigneeLabel} {sourceTask.Assignee}",
                        IncomingChildCount = (sourceTask.ImagePaths?.Count ?? 0) + (sourceTask.AfterImagePaths?.Count ?? 0)
                    };
                    choice = conflictHandler(info, out bool apply);
                    if (apply)
                    {
                        applyToAll = true;
                        rememberedChoice = choice;
                    }
                }
            }
            else
            {
                choice = ConflictResolutionChoice.KeepBoth;
            }

            if (existing != null && choice == ConflictResolutionChoice.Skip)
                return false;

            var clone = DeepCloneJson(sourceTask);
            if (clone.ImagePaths != null)
            {
                for (int i = 0; i < clone.ImagePaths.Count; i++)
                    clone.ImagePaths[i] = SafeCopyAsset(clone.ImagePaths[i], AssetFolderService.TaskAssetFolder);
            }
            if (clone.AfterImagePaths != null)
            {
                for (int i = 0; i < clone.AfterImagePaths.Count; i++)
                    clone.AfterImagePaths[i] = SafeCopyAsset(clone.AfterImagePaths[i], AssetFolderService.TaskAssetFolder);
            }

            // Overwrite keeps the existing task's Id and OrderIndex in the same slot, so no
            // renumbering is needed.
            if (existing != null && choice == ConflictResolutionChoice.Overwrite)
            {
                int idx = targetPin.Tasks.IndexOf(existing);
                clone.Id = existing.Id;
                clone.OrderIndex = existing.OrderIndex;
                targetPin.Tasks[idx] = clone;
            }
            else
            {
                clone.Id = Guid.NewGuid();
                if (existing != null)
                {
                    clone.Title = GetUniqueName(clone.Title, targetPin.Tasks.Select(t => t.Title));
                }

                if (insertNearTask != null && targetPin.Tasks.Contains(insertNearTask))
                {
                    int insertIdx = targetPin.Tasks.IndexOf(insertNearTask);
                    int actualIdx = insertBelow ? insertIdx + 1 : insertIdx;
                    if (actualIdx < 0) actualIdx = 0;
                    if (actualIdx > targetPin.Tasks.Count) actualIdx = targetPin.Tasks.Count;
                    targetPin.Tasks.Insert(actualIdx, clone);
                }
                else
                {
                    targetPin.Tasks.Add(clone);
                }
                
                // After an insert or append, OrderIndex is rewritten as 1..n in list order.
                // Example: inserting above the second of three tasks gives 1, 2, 3, 4 with the
                // clone at 2.
                for (int i = 0; i < targetPin.Tasks.Count; i++)
                {
                    targetPin.Tasks[i].OrderIndex = i + 1;
                }
            }

            // A move removes the original task from sourcePin, which the caller must pass for the
            // removal to happen.
            if (isMove && sourcePin != null && sourcePin.Tasks != null)
            {
                sourcePin.Tasks.Remove(sourceTask);
            }

            transferredTask = clone;
            _targetService.MarkDirty();
            return true;
        }

        /// <summary>
        /// Overload that appends the task at the end of targetPin's list and does not return it.
        /// </summary>
        public bool TransferTask(
            TaskItem sourceTask,
            Pin targetPin,
            ConflictResolutionChoice? defaultChoice,
            ConflictPromptHandler conflictHandler,
            ref bool applyToAll,
            ref ConflictResolutionChoice rememberedChoice,
            bool isMove = false,
            Pin sourcePin = null)
        {
            return TransferTask(
                sourceTask,
                targetPin,
                defaultChoice,
                conflictHandler,
                ref applyToAll,
                ref rememberedChoice,
                isMove,
                sourcePin,
                null,
                true,
                out _);
        }

        /// <summary>
        /// Moves one item within a list. Out-of-range or equal indexes leave the list unchanged.
        /// Example: [A, B, C, D] with oldIndex 0 and newIndex 2 gives [B, C, A, D], because
        /// newIndex applies after the removal.
        /// </summary>
        public static void ReorderList<T>(IList<T> list, int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= list.Count || newIndex < 0 || newIndex >= list.Count || oldIndex == newIndex)
                return;

            var item = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, item);

            // Task lists are renumbered 1..n afterwards, keeping OrderIndex in step with position
            // as TransferTask does.
            if (list is IList<TaskItem> tasks)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    tasks[i].OrderIndex = i + 1;
                }
            }
        }

        /// <summary>
        /// Returns the trimmed name if it is free, otherwise the name with "(n)" appended using the
        /// first free n; a null name starts from Txt.TransferDefaultName.
        /// </summary>
        private static string GetUniqueName(string originalName, IEnumerable<string> existingNames)
        {
            string baseName = (originalName ?? Txt.TransferDefaultName).Trim();

            // Blank names are ignored, and comparison is trimmed and case-insensitive, matching
            // how the Transfer methods detect clashes.
            var existingSet = new HashSet<string>(existingNames.Where(n => !string.IsNullOrEmpty(n)).Select(n => n.Trim()), StringComparer.OrdinalIgnoreCase);
            if (!existingSet.Contains(baseName)) return baseName;

            // Example: with "Room" taken, the result is "Room(1)" or the next free number. With
            // "Room (2)" as the name, the core is "Room" and counting starts at 3, giving
            // "Room(3)". Generated names have no space before the parenthesis.
            var match = Regex.Match(baseName, @"^(.*?)\s*\((\d+)\)$");
            string core = match.Success ? match.Groups[1].Value.Trim() : baseName;
            // A digit run too large for int fails TryParse, so counting restarts at 1 on the whole
            // name.
            int count = match.Success && int.TryParse(match.Groups[2].Value, out int num) ? num + 1 : 1;

            // Ends because existingSet is finite, so some count is eventually absent from it.
            while (true)
            {
                string candidate = $"{core}({count})";
                if (!existingSet.Contains(candidate))
                {
                    return candidate;
                }
                count++;
            }
        }

        /// <summary>
        /// Clones by a JSON round trip with the project's options, so only members those options
        /// serialize are carried into the copy.
        /// </summary>
        private static T DeepCloneJson<T>(T obj)
        {
            string json = JsonSerializer.Serialize(obj, ProjectService.JsonOpts);
            return JsonSerializer.Deserialize<T>(json, ProjectService.JsonOpts);
        }

        /// <summary>
        /// Copies every file under sourceDir and keeps relative paths, overwriting existing files.
        /// A file that fails to copy is skipped silently.
        /// </summary>
        private static void CopyFolderRecursive(string sourceDir, string destDir)
        {
            Directory.CreateDirectory(destDir);
            foreach (var file in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
            {
                string relPath = Path.GetRelativePath(sourceDir, file);
                string dest = Path.Combine(destDir, relPath);
                string destSub = Path.GetDirectoryName(dest);
                if (!string.IsNullOrEmpty(destSub))
                {
                    Directory.CreateDirectory(destSub);
                }
                try
                {
                    File.Copy(file, dest, true);
                }
                catch { }
            }
        }

        /// <summary>
        /// Cleans up staging directory if it's isolated.
        /// </summary>
        public void CleanupStaging()
        {
            // Deletion is skipped when staging is the target's own data folder, as set by
            // LoadCurrentProjectAsSource, because deleting it would remove the live project's
            // assets.
            if (!string.IsNullOrEmpty(_stagingDataFolder))
            {
                try
                {
                    string currentTargetDataFolder = _targetService.EnsureDataFolder();
                    if (!string.Equals(_stagingDataFolder, currentTargetDataFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        if (Directory.Exists(_stagingDataFolder))
                        {
                            Directory.Delete(_stagingDataFolder, true);
                        }
                    }
                }
                catch { }
                // The field is cleared even when deletion failed, so a folder that could not be
                // removed is abandoned and not retried.
                _stagingDataFolder = null;
            }
            // Resets the source state, so nothing is transferred from a previous source after
            // cleanup.
            SourceProject = null;
            SourceFilePath = null;
        }

        public void Dispose()
        {
            // Disposal only removes the staging folder and resets source state; the target service
            // is left untouched.
            CleanupStaging();
        }
    }
}
