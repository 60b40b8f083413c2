/*
 * Picks a run mode from the first command-line argument: three self-test runs, a batch conversion
 * run, or the normal windowed start. Each non-normal mode runs before any exception handler or
 * WinForms setup and then returns. A normal start installs error handlers that write the exception
 * text to the file at aua.ben.f() and show it, then checks integrity, prepares the environment,
 * loads settings and runs MainForm with an optional file path. The conversion run rewrites every
 * matching file in a folder tree into the container that FileEncryptionService.EncryptZipBytes
 * produces, with an optional thumbnail. The test runs print progress and throw at the first failed
 * check.
 */
using Zalroren.Models;
using Zalroren.Services;
using System.Drawing.Imaging;
using System.Text.Json;

namespace Zalroren
{
    internal static class Program
    {
        /// <summary>
        /// The mode checks run in a fixed order, and the first argument that matches returns at
        /// once. The test and conversion modes therefore run outside the try block below, so an
        /// exception from them is unhandled and ends the process. STAThread is needed for the
        /// WinForms message loop that the normal path starts.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // テストモード
            if (args.Length > 0 && args[0] == aua.ben.C())
            {
                RunSelfTest();
                return;
            }
            if (args.Length > 0 && args[0] == aua.ben.c())
            {
                RunPrintTest();
                return;
            }
            if (args.Length > 0 && args[0] == aua.ben.D())
            {
                RunFileFormatTest();
                return;
            }
            // 作業フォルダ内の既存 .pnp に要約サムネールを事前に焼き込む
            if (args.Length > 0 && args[0] == aua.ben.d())
            {
                RunConvertThumbnails(args.Length > 1 ? args[1] : Directory.GetCurrentDirectory());
                return;
            }

            // Everything on the normal path is inside this try, including Application.Run, so an
            // exception that no handler catches is still written to the file at aua.ben.f() and
            // shown.
            try
            {
                // This must run before any form is created. CatchException sends UI-thread
                // exceptions to Application.ThreadException instead of crashing the message loop.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                // Handles exceptions from non-UI threads. Each handler overwrites the same file,
                // so only the most recent error text is kept. A null ExceptionObject falls back to
                // the text from aua.ben.aSF().
                AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                {
                    File.WriteAllText(aua.ben.f(), e.ExceptionObject?.ToString() ?? aua.ben.aSF());
                    MessageBox.Show(e.ExceptionObject?.ToString(), aua.ben.aSf(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                };
                // With CatchException mode set, the application keeps running after this handler
                // shows its message.
                Application.ThreadException += (s, e) =>
                {
                    File.WriteAllText(aua.ben.f(), e.Exception?.ToString() ?? aua.ben.aSG());
                    MessageBox.Show(e.Exception?.ToString(), aua.ben.aSg(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                };

                // These calls must come before the first window is created.
                // SetCompatibleTextRenderingDefault throws if it is called after a window exists.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.SetHighDpiMode(HighDpiMode.SystemAware);

                // 起動時の自己完全性チェック
                if (!IntegrityService.VerifySelfIntegrity())
                {
                    // On an integrity failure the method returns after the message box. No filter,
                    // cleanup, settings or form is set up, so the process exits.
                    MessageBox.Show(aua.ben.E(), aua.ben.e(),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // システムフォント軽量化フィルタを登録
                Application.AddMessageFilter(new FontForceMessageFilter());

                // 古い一時フォルダを削除（30分経過したフォルダ）
                CleanupOldTempFolders();

                // ファイル関連付け登録（.pnp → Zalroren.exe）を起動時に保証
                _ = Task.Run(() =>
                {
                    // Runs on a background task and is not awaited. Every exception is swallowed,
                    // so a failed registration never delays or breaks startup.
                    try { FileAssociationHelper.EnsureAssociation(force: false); } catch { }
                });

                // コマンドライン引数からファイルパスを取得
                string? startupFile = null;
                // The four mode values have already returned by this point, so any other first
                // argument that does not start with aua.ben.F() is treated as a path. Surrounding
                // quotes are trimmed. A path that does not exist leaves startupFile null, and
                // MainForm then opens with no file.
                if (args != null && args.Length > 0 && !args[0].StartsWith(aua.ben.F()))
                {
                    string fileArg = args[0].Trim('"', '\'');
                    if (File.Exists(fileArg))
                    {
                        startupFile = fileArg;
                    }
                }

                // Settings are loaded before the form is constructed. The association task may
                // still be running at this point.
                AppSettings.Load();

                // Blocks until the main form closes.
                Application.Run(new Forms.MainForm(startupFile));
            }
            catch (Exception ex)
            {
                // Writes the full exception text, including the stack trace, to the same file the
                // handlers use.
                File.WriteAllText(aua.ben.f(), ex.ToString());
                MessageBox.Show(ex.ToString(), aua.ben.G(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes subfolders of the temp folder aua.ben.g() that match aua.ben.H() and were
        /// created more than 30 minutes ago. For example, a folder created 31 minutes ago is
        /// removed, while one created 29 minutes ago is kept. Each deletion has its own catch, so
        /// one locked folder does not stop the rest. The outer catch covers a failure to list the
        /// folders.
        /// </summary>
        private static void CleanupOldTempFolders()
        {
            try
            {
                string tempRoot = Path.Combine(Path.GetTempPath(), aua.ben.g());
                if (Directory.Exists(tempRoot))
                {
                    foreach (var dir in Directory.GetDirectories(tempRoot, aua.ben.H()))
                    {
                        try
                        {
                            var info = new DirectoryInfo(dir);
                            // Both sides use local time, so the age is not shifted by the
                            // time-zone offset.
                            if (DateTime.Now - info.CreationTime > TimeSpan.FromMinutes(30))
                            {
                                Directory.Delete(dir, true);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 既存 .pnp を一括で新コンテナに変換し、要約サムネールを内蔵する。
        /// 変換前にバックアップを作成する。
        /// </summary>
        private static void RunConvertThumbnails(string folder)
        {
            // A blank or missing folder prints a message and returns without touching any file.
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
            {
                Console.WriteLine(aua.ben.Ba() + folder);
                return;
            }
            Console.WriteLine(aua.ben.BB());
            Console.WriteLine(aua.ben.Bb());
            Console.WriteLine(aua.ben.BB());
            Console.WriteLine(aua.ben.BC() + folder);
            // Searches every subfolder, not only the top folder.
            var files = Directory.GetFiles(folder, aua.ben.Bc(), SearchOption.AllDirectories);
            Console.WriteLine(aua.ben.BD() + files.Length + aua.ben.Bd());
            int converted = 0, skipped = 0, failed = 0;
            foreach (var file in files)
            {
                string name = Path.GetFileName(file);
                // Any exception for one file is printed with its message and counted as failed,
                // and the loop moves on to the next file. The file itself is only overwritten at
                // the end, so an earlier failure leaves it unchanged.
                try
                {
                    // The whole file is read into memory. A file of at least 9 bytes that starts
                    // with 'P','L','N','T' and version byte 3 already has the form EncryptZipBytes
                    // writes. Such a file is skipped before any backup is made, so running the
                    // conversion again leaves converted files and their backups as they are.
                    byte[] raw = File.ReadAllBytes(file);
                    // 先頭マジックの判定: 既に新コンテナなら再生成せず素通し
                    if (raw.Length >= 9
                        && raw[0] == 'P' && raw[1] == 'L' && raw[2] == 'N' && raw[3] == 'T'
                        && raw[4] == 3)
                    {
                        Console.WriteLine(aua.ben.BE() + name + aua.ben.Be());
                        skipped++;
                        continue;
                    }
                    // The backup holds the bytes before conversion and replaces any earlier backup
                    // with the same name.
                    string bakPath = file + aua.ben.BF();
                    File.Copy(file, bakPath, true);

                    byte[] zipBytes;
                    // The payload is taken in one of three ways. An encrypted file is decrypted to
                    // ZIP bytes. Content starting with '{' is treated as JSON and wrapped as the
                    // only entry, aua.ben.Bf(), of a new ZIP. Anything else is assumed to be a ZIP
                    // already.
                    if (FileEncryptionService.IsEncryptedPnp(file))
                        zipBytes = FileEncryptionService.DecryptPnpBytes(raw);
                    else if (raw.Length != 0 && raw[0] == '{')
                    {
                        // 旧 JSON は ZIP 化
                        using var jsonZipStream = new MemoryStream();
                        // leaveOpen is true so the MemoryStream survives when the archive is
                        // disposed. The archive must be disposed before ToArray, because the ZIP
                        // central directory is only written on dispose.
                        using (var jsonZip = new System.IO.Compression.ZipArchive(jsonZipStream, System.IO.Compression.ZipArchiveMode.Create, true))
                        using (var entryStream = jsonZip.CreateEntry(aua.ben.Bf()).Open())
                        {
                            entryStream.Write(raw, 0, raw.Length);
                        }
                        zipBytes = jsonZipStream.ToArray();
                    }
                    else
                        zipBytes = raw;

                    // The thumbnail is optional. Any failure while finding or decoding the image
                    // is swallowed, and the file is still converted without one.
                    byte[]? thumbnail = null;
                    try
                    {
                        using var stream = new MemoryStream(zipBytes);
                        using var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read);
                        // Takes the first entry, in archive order, that passes any of four
                        // case-insensitive name tests: an exact name, a prefix or one of two
                        // suffixes.
                        var imgEntry = archive.Entries.FirstOrDefault(e =>
                            e.FullName.Equals(aua.ben.aSH(), StringComparison.OrdinalIgnoreCase)
                            || e.FullName.StartsWith(aua.ben.aSh(), StringComparison.OrdinalIgnoreCase)
                            || e.FullName.EndsWith(aua.ben.DP(), StringComparison.OrdinalIgnoreCase)
                            || e.FullName.EndsWith(aua.ben.ab(), StringComparison.OrdinalIgnoreCase));
                        if (imgEntry != null)
                        {
                            using var imgStream = imgEntry.Open();
                            using var img = Image.FromStream(imgStream);
                            thumbnail = ImageHelper.GeneratePlanThumbnail(img, 256);
                        }
                    }
                    catch { }

                    // A null thumbnail is passed through when no image entry was found or decoding
                    // failed.
                    byte[] newBytes = FileEncryptionService.EncryptZipBytes(zipBytes, thumbnail);
                    File.WriteAllBytes(file, newBytes);
                    // The size is shown in whole kilobytes using integer division. For example, a
                    // 3000-byte thumbnail shows as 2.
                    string note = thumbnail != null ? aua.ben.Bg() + (thumbnail.Length / 1024) + aua.ben.BH() : aua.ben.BG();
                    Console.WriteLine(aua.ben.Bh() + name + aua.ben.BI() + note);
                    converted++;
                }
                catch (Exception ex) { Console.WriteLine(aua.ben.Bi() + name + aua.ben.BJ() + ex.Message); failed++; }
            }
            Console.WriteLine(aua.ben.Bj());
            Console.WriteLine(aua.ben.BK());
            Console.WriteLine(aua.ben.Bk() + converted + aua.ben.BL());
            Console.WriteLine(aua.ben.Bl() + skipped + aua.ben.BL());
            // The failure count is only printed when at least one file failed.
            if (failed > 0) Console.WriteLine(aua.ben.BM() + failed + aua.ben.BL());
            Console.WriteLine(aua.ben.BB());
            Console.WriteLine(aua.ben.Bm());
        }

        /// <summary>
        /// Checks the model's column-hiding rules, JSON round trips of tasks, sheets and pins, and
        /// image compression. Each check throws an Exception at the first mismatch, and the console
        /// lines mark the progress reached.
        /// </summary>
        static void RunSelfTest() {
            Console.WriteLine(aua.ben.h());
            var testTask = new TaskItem {
                Title = aua.ben.I(),
                TotalQuantity = aua.ben.i(),
                ActualQuantity = aua.ben.J(),
                Workforce = aua.ben.j(),
                Method = aua.ben.K(),
                Material = aua.ben.k(),
                DesignSpec = aua.ben.L(),
                Supervisor = aua.ben.l()
            };
            // A new Pin must report columns aua.ben.m() and aua.ben.N() as hidden and aua.ben.O()
            // and aua.ben.o() as visible before HiddenColumns is assigned.
            var testPin = new Pin { Name = aua.ben.M() };
            testPin.Tasks.Add(testTask);

            // 既定の hidden 列をテスト
            if (!testPin.IsColumnHidden(aua.ben.m()) || !testPin.IsColumnHidden(aua.ben.N())) {
                throw new Exception(aua.ben.n());
            }
            if (testPin.IsColumnHidden(aua.ben.O()) || testPin.IsColumnHidden(aua.ben.o())) {
                throw new Exception(aua.ben.P());
            }

            // 任意列の hidden をテスト
            testPin.HiddenColumns = new List<string> { aua.ben.o() };
            // Once HiddenColumns is set to hold only aua.ben.o(), column aua.ben.m() must read as
            // visible. An explicit list therefore replaces the defaults rather than adding to
            // them.
            if (!testPin.IsColumnHidden(aua.ben.o())) {
                throw new Exception(aua.ben.p());
            }
            if (testPin.IsColumnHidden(aua.ben.m())) {
                throw new Exception(aua.ben.Q());
            }

            // JSON シリアライズ・デシリアライズのラウンドトリップテスト
            var proj = new ZalrorenProject { ActiveSheet = { Pins = { testPin } } };
            // The nested initializer above creates no new objects. It adds testPin to the Pins
            // list of the ActiveSheet that the new project already holds. The check then compares
            // seven task fields and the single HiddenColumns entry after the round trip.
            var json = JsonSerializer.Serialize(proj);
            var restoredProj = JsonSerializer.Deserialize<ZalrorenProject>(json);
            var restoredPin = restoredProj!.ActiveSheet.Pins[0];
            var t = restoredPin.Tasks[0];
            if (t.TotalQuantity != aua.ben.i() ||
                t.ActualQuantity != aua.ben.J() ||
                t.Workforce != aua.ben.j() ||
                t.Method != aua.ben.K() ||
                t.Material != aua.ben.k() ||
                t.DesignSpec != aua.ben.L() ||
                t.Supervisor != aua.ben.l()) {
                throw new Exception(aua.ben.q());
            }
            // The null-conditional operator makes a missing HiddenColumns list fail the count
            // check instead of throwing a NullReferenceException.
            if (restoredPin.HiddenColumns?.Count != 1 || restoredPin.HiddenColumns[0] != aua.ben.o()) {
                throw new Exception(aua.ben.R());
            }

            // コネクタ関係（ParentTaskId / IndentLevel）と小工種の図形付き実寸特徴のテスト
            var parentEx = new TaskItem { Title = aua.ben.r(), Progress = 0 };
            // The children point to the parent through ParentTaskId and IndentLevel 1. IsSubTask
            // must read true for both children and false for the parent.
            var childRect = new TaskItem {
                Title = aua.ben.S(),
                ParentTaskId = parentEx.Id,
                IndentLevel = 1,
                Progress = 80,
                ShapeType = PinShapeType.Rectangle,
                RelWidth = 0.2f, RelHeight = 0.15f
            };
            var childCloud = new TaskItem {
                Title = aua.ben.s(),
                ParentTaskId = parentEx.Id,
                IndentLevel = 1,
                Progress = 40,
                ShapeType = PinShapeType.Cloud,
                RelPoints = new List<PointF> { new PointF(0.1f, 0.1f), new PointF(0.3f, 0.1f), new PointF(0.2f, 0.3f) }
            };

            testPin.Tasks.Add(parentEx);
            testPin.Tasks.Add(childRect);
            testPin.Tasks.Add(childCloud);
            if (!childRect.IsSubTask || !childCloud.IsSubTask || parentEx.IsSubTask) {
                throw new Exception(aua.ben.T());
            }
            // 親工種の整合率は子工種の平均から計算される
            var subTasksRate = testPin.Tasks.FindAll(t => t.ParentTaskId == parentEx.Id);
            // The parent's progress is the rounded mean of its children's progress: (80 + 40) / 2
            // = 60. Math.Round defaults to banker's rounding, so a mean of 62.5 would give 62.
            parentEx.Progress = (int)Math.Round(subTasksRate.ConvertAll(t => t.Progress).Average());
            if (parentEx.Progress != 60) {
                throw new Exception(aua.ben.t() + parentEx.Progress + aua.ben.U());
            }
            // Round-trips the Pin on its own. The tasks are found by title, and the null-forgiving
            // operator means a missing task shows up as a NullReferenceException.
            var rtPin = JsonSerializer.Deserialize<Pin>(JsonSerializer.Serialize(testPin))!;
            var restoredRect = rtPin.Tasks.Find(t => t.Title == aua.ben.S())!;
            var restoredCloud = rtPin.Tasks.Find(t => t.Title == aua.ben.s())!;
            
            if (restoredRect.ParentTaskId != parentEx.Id || restoredRect.IndentLevel != 1 || 
                restoredRect.ShapeType != PinShapeType.Rectangle || restoredRect.RelWidth != 0.2f) {
                throw new Exception(aua.ben.u());
            }
            if (restoredCloud.ShapeType != PinShapeType.Cloud || restoredCloud.RelPoints.Count != 3) {
                throw new Exception(aua.ben.V());
            }
            
            // シートのズーム／パン、ゾーン表示、撮影後画像、追加マークアップを 1 ラウンドトリップで検証
            var zoomPin = new Pin();
            // A new Pin must also hide column aua.ben.v() by default.
            if (!zoomPin.IsColumnHidden(aua.ben.v())) {
                throw new Exception(aua.ben.W());
            }
            var zoomSheet = new FloorPlanSheet { Zoom = 1.85f, PanX = 120.5f, PanY = -45.2f };
            zoomPin.ZoneZoom = 2.4f;
            zoomPin.ZonePanX = 50f;
            zoomPin.ZonePanY = -30f;
            var zoomTask = new TaskItem { Title = aua.ben.w(),
                AfterImagePaths = new List<string> { aua.ben.X(), aua.ben.x() },
                ExtraMarkups = new List<TaskMarkup> {
                    new TaskMarkup { PinX = 0.4f, PinY = 0.6f, ShapeType = PinShapeType.Circle, RelWidth = 0.05f },
                    new TaskMarkup { PinX = 0.7f, PinY = 0.8f, ShapeType = PinShapeType.Arrow,  RelWidth = 0.1f, RelHeight = 0.1f }
                }
            };
            zoomPin.Tasks.Add(zoomTask);
            zoomSheet.Pins.Add(zoomPin);
            var zoomProj = new ZalrorenProject { Sheets = { zoomSheet } };
            // Reads index 1 because zoomSheet is appended to a sheet list that already holds one
            // sheet. The test relies on a new project starting with exactly one sheet.
            var zoomRoundtrip = JsonSerializer.Deserialize<ZalrorenProject>(JsonSerializer.Serialize(zoomProj))!.Sheets[1];
            // Floats are compared with a 0.001 tolerance. Only Zoom and PanX are checked here, and
            // ZoneZoom and ZonePanX for the pin below.
            if (Math.Abs(zoomRoundtrip.Zoom - 1.85f) > 0.001f || Math.Abs(zoomRoundtrip.PanX - 120.5f) > 0.001f) {
                throw new Exception(aua.ben.Y());
            }
            var zoomPinRT = zoomRoundtrip.Pins[0];
            if (Math.Abs(zoomPinRT.ZoneZoom - 2.4f) > 0.001f || Math.Abs(zoomPinRT.ZonePanX - 50f) > 0.001f) {
                throw new Exception(aua.ben.y());
            }
            var zoomTaskRT = zoomPinRT.Tasks[0];
            if (zoomTaskRT.AfterImagePaths.Count != 2 ||
                zoomTaskRT.ExtraMarkups.Count != 2 ||
                zoomTaskRT.ExtraMarkups[0].ShapeType != PinShapeType.Circle) {
                throw new Exception(aua.ben.Z());
            }

            // サムネイル圧縮テスト
            var tempBase = Path.GetTempPath();
            // The folder name combines a prefix with a new Guid, so concurrent runs do not
            // collide. The finally block removes the folder.
            var tempDir = Path.Combine(tempBase, aua.ben.z() + Guid.NewGuid().ToString(aua.ben.aA()));
            Directory.CreateDirectory(tempDir);
            try
            {
                // 1. テスト用の図面画像を生成
                string testImgPath = Path.Combine(tempDir, aua.ben.aa());
                // A half-transparent background gives the compressor an image with an alpha
                // channel. The diagonal line gives it some content to encode.
                using (var bmp = new Bitmap(1200, 800, PixelFormat.Format32bppArgb))
                {
                    using (var g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.FromArgb(128, 255, 0, 0)); // 半透明の赤背景
                        g.DrawLine(Pens.Black, 0, 0, 1200, 800);  // 黒い対角線
                    }
                    bmp.Save(testImgPath, ImageFormat.Png);
                }

                // 2. サムネイル圧縮を実行
                string compressedPath = ImageHelper.CompressAndSaveImageFile(testImgPath, tempDir, aua.ben.aB(), true, 92L, 0);

                // With 0 as the last argument the output must keep the source size of 1200x800.
                // The path must also end with aua.ben.ab(), the same suffix the conversion's entry
                // search accepts.
                if (!File.Exists(compressedPath) || !compressedPath.EndsWith(aua.ben.ab()))
                {
                    throw new Exception(aua.ben.aC());
                }

                // Image.FromFile keeps the file locked until the image is disposed. The using
                // block releases it before the finally deletes the folder.
                using (Image compImg = Image.FromFile(compressedPath))
                {
                    if (compImg.Width != 1200 || compImg.Height != 800)
                    {
                        throw new Exception(aua.ben.ac() + compImg.Width + aua.ben.aD() + compImg.Height);
                    }
                }

                // 3. 縮尺指定(600px)のテスト
                string scaledPath = ImageHelper.CompressAndSaveImageFile(testImgPath, tempDir, aua.ben.ad(), true, 82L, 600);

                // With 600 the output must be 600x400, which keeps the aspect ratio: 800 * 600 /
                // 1200 = 400.
                if (!File.Exists(scaledPath) || !scaledPath.EndsWith(aua.ben.ab()))
                {
                    throw new Exception(aua.ben.aE());
                }

                using (Image scaledImg = Image.FromFile(scaledPath))
                {
                    if (scaledImg.Width != 600 || scaledImg.Height != 400)
                    {
                        throw new Exception(aua.ben.ae() + scaledImg.Width + aua.ben.aD() + scaledImg.Height);
                    }
                }

                Console.WriteLine(aua.ben.aF());
            }
            finally
            {
                // Cleanup runs even when a check threw. A failed delete is ignored so it does not
                // hide the original exception.
                if (Directory.Exists(tempDir))
                {
                    try { Directory.Delete(tempDir, true); } catch { }
                }
            }

            Console.WriteLine(aua.ben.af());
        }

        /// <summary>
        /// Builds a project with one sheet, one pin and one task, then calls non-public static
        /// members of PdfPrintService by name through reflection. Renaming those members or the
        /// entry fields breaks this test only at run time.
        /// </summary>
        static void RunPrintTest()
        {
            Console.WriteLine(aua.ben.aG());
            
            var proj = new ZalrorenProject { Name = aua.ben.ag() };
            var sheet = new FloorPlanSheet { Name = aua.ben.aH() };
            var pin = new Pin { Name = aua.ben.ah() };
            var task = new TaskItem { Title = aua.ben.aI(), Notes = aua.ben.ai() };
            pin.Tasks.Add(task);
            sheet.Pins.Add(pin);
            proj.Sheets.Add(sheet);

            var options = new MeetingMinutesOptions
            {
                Enabled = true,
                GroupBy = MeetingGroupMode.ByZone,
                ProjectName = aua.ben.ag(),
                MeetingDate = aua.ben.aJ(),
                MeetingNumber = aua.ben.aj()
            };

            // GetMethod returns null when no non-public static method has that name, and an
            // explicit exception reports that. It throws AmbiguousMatchException if the name is
            // overloaded.
            var method = typeof(PdfPrintService).GetMethod(aua.ben.aK(), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            if (method == null)
            {
                throw new Exception(aua.ben.ak());
            }

            // Passes the sheet list and options, then treats the result as a non-generic IList so
            // its element type never has to be named here.
            var entriesObj = (System.Collections.IList)method.Invoke(null, new object[] { proj.Sheets, options })!;
            var entryCount = entriesObj.Count;
            Console.WriteLine(aua.ben.aL() + entryCount + aua.ben.al());

            int zoneCoveredCount = 0;
            int otherCount = 0;

            foreach (var item in entriesObj)
            {
                var type = item.GetType();
                // GetField(string) only finds public fields, not properties, so each entry must
                // expose these values as public fields.
                string label = (string)type.GetField(aua.ben.aM())!.GetValue(item)!;
                bool hasPhoto = (bool)type.GetField(aua.ben.am())!.GetValue(item)!;
                bool hasPlanCrop = (bool)type.GetField(aua.ben.aN())!.GetValue(item)!;
                bool isZoneCovered = (bool)type.GetField(aua.ben.an())!.GetValue(item)!;
                bool hasZoneView = (bool)type.GetField(aua.ben.aO())!.GetValue(item)!;

                // A zone-covered entry must have a photo, a plan crop and a zone view, and its
                // label must not start with aua.ben.aR(). An entry whose label starts with
                // aua.ben.aR() or aua.ben.au() must have no photo. Entries of neither kind are not
                // checked.
                if (isZoneCovered)
                {
                    zoneCoveredCount++;
                    if (!hasPhoto || !hasPlanCrop || !hasZoneView)
                    {
                        throw new Exception(aua.ben.ao() + hasPhoto + aua.ben.aP() + hasPlanCrop + aua.ben.ap() + hasZoneView + aua.ben.aQ() + label + aua.ben.aq());
                    }
                    if (label.StartsWith(aua.ben.aR()))
                    {
                        throw new Exception(aua.ben.ar() + label + aua.ben.aq());
                    }
                    Console.WriteLine(aua.ben.aS() + label + aua.ben.@as() + hasPhoto + aua.ben.aT() + hasPlanCrop + aua.ben.at() + hasZoneView + aua.ben.aU());
                }
                else if (label.StartsWith(aua.ben.aR()) || label.StartsWith(aua.ben.au()))
                {
                    otherCount++;
                    if (hasPhoto)
                    {
                        throw new Exception(aua.ben.aV() + label + aua.ben.aq());
                    }
                    Console.WriteLine(aua.ben.av() + label + aua.ben.@as() + hasPhoto + aua.ben.aT() + hasPlanCrop + aua.ben.at() + hasZoneView + aua.ben.aU());
                }
            }

            // Besides the per-entry checks, the test requires at least 5 zone-covered entries and
            // at least 2 of the other kind.
            if (zoneCoveredCount < 5)
            {
                throw new Exception(aua.ben.aW() + zoneCoveredCount);
            }
            if (otherCount < 2) { throw new Exception(aua.ben.aw() + otherCount); }

            // The test area leaves margins of 40 pixels on each side and 36 at top and bottom: 40
            // + 747 + 40 = 827 and 36 + 1097 + 36 = 1169.
            using (Bitmap bmp = new Bitmap(827, 1169))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Rectangle testArea = new Rectangle(40, 36, 747, 1097);

                // 非公開の描画メソッドを呼び出して描画テスト
                var drawMethod = typeof(PdfPrintService).GetMethod(aua.ben.aX(), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                if (drawMethod == null)
                {
                    throw new Exception(aua.ben.ax());
                }

                // Receives the entry list from the first call. Invoke wraps any exception thrown
                // inside in a TargetInvocationException, so the real error is in its
                // InnerException.
                drawMethod.Invoke(null, new object[] { g, testArea, proj, options, entriesObj, true, 1, 1 });
                Console.WriteLine(aua.ben.aY());

                // 非公開の描画メソッドを呼び出して描画テスト
                var drawHeaderMethod = typeof(PdfPrintService).GetMethod(aua.ben.ay(), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                if (drawHeaderMethod == null)
                {
                    throw new Exception(aua.ben.aZ());
                }

                drawHeaderMethod.Invoke(null, new object[] { g, testArea, proj, options, 1, 1 });
                Console.WriteLine(aua.ben.az());
            }

            Console.WriteLine(aua.ben.BA());
        }

        /// <summary>
        /// Checks three things: a version 3 container round trip with a thumbnail, reading of a
        /// version 2 container built by hand, and that file association registration runs to the
        /// end.
        /// </summary>
        static void RunFileFormatTest()
        {
            Console.WriteLine(aua.ben.BN());

            // 1) PLNT v3 コンテナ（内蔵サムネール付き）の往復
            byte[] zipPayload = System.Text.Encoding.UTF8.GetBytes(aua.ben.Bn());
            // A fixed seed of 42 gives the same thumbnail bytes on every run, so any failure can
            // be repeated.
            byte[] thumb = new byte[1024];
            new Random(42).NextBytes(thumb);
            byte[] newPnp = FileEncryptionService.EncryptZipBytes(zipPayload, thumb);
            // The output must be at least 33 bytes and start with 'P','L','N','T' followed by
            // version byte 3. This is the same header the conversion run uses to skip files.
            if (newPnp.Length < 33)
            {
                throw new Exception(aua.ben.BO());
            }
            if (newPnp[0] != 'P' || newPnp[1] != 'L' || newPnp[2] != 'N' || newPnp[3] != 'T')
            {
                throw new Exception(aua.ben.Bo());
            }
            if (newPnp[4] != 3)
            {
                throw new Exception(aua.ben.BP());
            }
            using (var ms = new MemoryStream(newPnp))
            {
                // The thumbnail read back from the stream must match the input byte for byte.
                byte[]? thumb2 = FileEncryptionService.ExtractThumbnail(ms);
                if (thumb2 == null || !thumb.AsSpan().SequenceEqual(thumb2))
                    throw new Exception(aua.ben.Bp());
            }
            Console.WriteLine(aua.ben.BQ());
            // Decrypting must return exactly the original payload.
            byte[] restoredZip = FileEncryptionService.DecryptPnpBytes(newPnp);
            if (!zipPayload.AsSpan().SequenceEqual(restoredZip))
            {
                throw new Exception(aua.ben.Bq());
            }
            Console.WriteLine(aua.ben.BR());

            // 2) 旧 PLNT v2 コンテナ（AES-GCM）も読み出せること
            byte[] v2Nonce = new byte[12];
            byte[] v2Tag = new byte[16];
            byte[] v2Cipher = new byte[zipPayload.Length];
            using (var sha = System.Security.Cryptography.SHA256.Create())
            using (var aes = new System.Security.Cryptography.AesGcm(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(aua.ben.Br())), 16))
            {
                aes.Encrypt(v2Nonce, zipPayload, v2Cipher, v2Tag, null);
            }
            byte[] v2Pnp = new byte[17 + v2Cipher.Length + 16];
            Buffer.BlockCopy(new byte[] { (byte)'P', (byte)'L', (byte)'N', (byte)'T', 2 }, 0, v2Pnp, 0, 5);
            Buffer.BlockCopy(v2Nonce, 0, v2Pnp, 5, 12);
            Buffer.BlockCopy(v2Cipher, 0, v2Pnp, 17, v2Cipher.Length);
            Buffer.BlockCopy(v2Tag, 0, v2Pnp, 17 + v2Cipher.Length, 16);
            byte[] v2Restored = FileEncryptionService.DecryptPnpBytes(v2Pnp);
            if (!zipPayload.AsSpan().SequenceEqual(v2Restored))
            {
                throw new Exception(aua.ben.BS());
            }
            Console.WriteLine(aua.ben.Bs());

            // 3) ファイル関連付け（登録処理が例外を出さずに完走すること）
            bool assocOk = FileAssociationHelper.EnsureAssociation(force: false);
            // A false result is printed but does not fail the test. Only an exception from
            // EnsureAssociation would fail it.
            Console.WriteLine(aua.ben.BT() + assocOk);
            Console.WriteLine(aua.ben.Bt());
        }
    }
}
