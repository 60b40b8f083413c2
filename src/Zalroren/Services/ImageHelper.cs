/*
 * Turns pictures into compressed JPEG files and draws the small images the interface needs.
 * SaveCompressedJpeg is the core: the single-file helpers and the project-wide optimisation pass
 * all feed it, and it writes through a temporary file that is then moved onto the target. The
 * optimisation pass walks sheets, zones and tasks, rewrites each stored path to the new relative
 * .jpg path, and uses the shared _optimizedPaths map so entries pointing at one file end up with
 * one result. Drag-and-drop and clipboard helpers turn an IDataObject into local file paths plus
 * in-memory bitmaps, and the logo, badge and plan-thumbnail helpers share one cached logo image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Zalroren.Services
{
    public static class ImageHelper
    {
        // 預設 JPEG 壓縮品質 (1-100)
        public const long DefaultQuality = 82L;
        // 預設最大邊長限制 (避免 4K+ 大圖造成儲存與渲染負荷)
        public const int DefaultMaxDimension = 4096;

        // zone 照片的獨立預設值
        public const long ZoneTaskQuality = 82L;
        public const int ZoneTaskMaxDimension = 4096;

        // 平面圖底圖的獨立預設值：維持高清（not downscaled），僅走 JPEG q92 以避免 PNG 巨大檔案。
        public const long PlanSheetQuality = 92L;
        /// <summary>
        /// A value of 0 turns resizing off, because SaveCompressedJpeg only resizes when
        /// maxDimension is greater than 0, so plan sheets keep their full resolution.
        /// </summary>
        public const int PlanSheetMaxDimension = 0;

        /// <summary>
        /// Filled on the first GetJpegCodec call and reused afterwards.
        /// </summary>
        private static ImageCodecInfo _jpegCodec;

        // logo 快取（優先讀取嵌入資源，缺失時 fallback 到檔案系統）；
        // 回傳的是共用的快取實例，呼叫端請勿 Dispose。
        private static Image _logoImage;
        /// <summary>
        /// Guards _logoImage so concurrent callers of GetZalrorenLogoImage load the logo once and
        /// get the same instance.
        /// </summary>
        private static readonly object _logoLock = new object();

        // Paths converted in the current optimisation run: entries sharing one file take its one new path.
        private static readonly Dictionary<string, string> _optimizedPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Shared by every URL download in ExtractImagesFromDataObject; a request that runs past 6
        /// seconds fails and that candidate is skipped.
        /// </summary>
        private static readonly System.Net.Http.HttpClient _httpClient = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(6) };

        // 取得 JPEG 的 ImageCodecInfo (編碼器)
        public static ImageCodecInfo GetJpegCodec()
        {
            // Returns the cached encoder once a lookup has succeeded; a failed lookup caches
            // nothing, so the next call searches again.
            if (_jpegCodec != null) return _jpegCodec;
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == ImageFormat.Jpeg.Guid)
                {
                    _jpegCodec = codec;
                    return codec;
                }
            }
            // Reached only when GDI+ lists no encoder with the JPEG format GUID, so every save
            // path that needs the codec throws here.
            throw new InvalidOperationException("Không tìm thấy bộ mã hóa JPEG");
        }

        // 將來源 Image 壓縮、若超過限制則縮小，並儲存為 JPEG 至 destPath
        public static void SaveCompressedJpeg(Image sourceImg, string destPath, long quality = DefaultQuality, int maxDimension = DefaultMaxDimension)
        {
            // Creates the destination folder first so callers can pass a path under a folder that
            // does not exist yet.
            if (sourceImg == null) throw new ArgumentNullException(nameof(sourceImg));
            string dir = Path.GetDirectoryName(destPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);

            // 修正 EXIF 方向
            NormalizeOrientation(sourceImg);

            // Width and height are read after NormalizeOrientation, so a photo rotated by 90
            // degrees uses its swapped, upright size. The caller's Image object itself is rotated
            // as a side effect.
            int origW = sourceImg.Width;
            int origH = sourceImg.Height;
            int targetW = origW;
            int targetH = origH;

            // Example: 8000x6000 with maxDimension 4096 gives ratio min(0.512, 0.683) = 0.512 and
            // a 4096x3072 target. An image within the limit, or a maxDimension of 0 or less, keeps
            // its size.
            if (maxDimension > 0 && (origW > maxDimension || origH > maxDimension))
            {
                float ratio = Math.Min((float)maxDimension / origW, (float)maxDimension / origH);
                // Math.Max(1, …) keeps a very thin image from rounding one side down to 0, which
                // Bitmap would reject.
                targetW = Math.Max(1, (int)Math.Round(origW * ratio));
                targetH = Math.Max(1, (int)Math.Round(origH * ratio));
            }

            using Bitmap finalBmp = new Bitmap(targetW, targetH, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(finalBmp))
            {
                g.Clear(Color.White);     // JPEG 不支援透明背景，使用白底取代
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;

                using var ia = new ImageAttributes();
                ia.SetWrapMode(WrapMode.TileFlipXY); // 避免邊緣透明區
                var destRect = new Rectangle(0, 0, targetW, targetH);
                g.DrawImage(sourceImg, destRect, 0, 0, origW, origH, GraphicsUnit.Pixel, ia);
            }

            using var encParams = new EncoderParameters(1);
            // Quality is clamped to 10–100, so out-of-range arguments still produce a valid
            // encoder parameter.
            encParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, Math.Clamp(quality, 10L, 100L));

            ImageCodecInfo codecInfo = GetJpegCodec();
            // The random suffix keeps concurrent saves to the same destination from sharing a temp
            // file, and the target is only replaced after the encode has fully succeeded.
            string tmpPath = destPath + ".tmp_" + Guid.NewGuid().ToString("N") + ".jpg";
            try
            {
                finalBmp.Save(tmpPath, codecInfo, encParams);
                if (File.Exists(destPath))
                {
                    try { File.Delete(destPath); } catch { }
                }
                // Moving with overwrite set to true still replaces the destination even if the
                // earlier delete failed silently.
                File.Move(tmpPath, destPath, true);
            }
            finally
            {
                // Cleans up the temp file only when the save or move threw; after a successful
                // move it no longer exists.
                if (File.Exists(tmpPath))
                {
                    try { File.Delete(tmpPath); } catch { }
                }
            }
        }

        // 讀取原始檔案圖片並壓縮為 JPEG 儲存
        public static string CompressAndSaveImageFile(string sourceFilePath, string targetDirectory, string baseFileNameWithoutExt, bool overwrite = true, long quality = DefaultQuality, int maxDimension = DefaultMaxDimension)
        {
            // Rejects a blank or missing source with FileNotFoundException before any folder is
            // created.
            if (string.IsNullOrWhiteSpace(sourceFilePath) || !File.Exists(sourceFilePath))
                throw new FileNotFoundException("Không tìm thấy tệp ảnh nguồn", sourceFilePath);

            Directory.CreateDirectory(targetDirectory);
            // When overwrite is true, an existing file with the same name is replaced; otherwise a
            // numbered name is chosen.
            string targetPath = ResolveTargetPath(targetDirectory, baseFileNameWithoutExt, overwrite);

            // FileShare.ReadWrite lets the source be read while another process has it open, and
            // the stream stays open for the whole save because GDI+ reads from it lazily.
            using (var fs = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sourceImg = Image.FromStream(fs, true, false))
            {
                SaveCompressedJpeg(sourceImg, targetPath, quality, maxDimension);
            }
            return targetPath;
        }

        // 儲存已載入的 Image 為壓縮 JPEG
        public static string SaveCompressedImage(Image image, string targetDirectory, string baseFileNameWithoutExt, bool overwrite = true, long quality = DefaultQuality, int maxDimension = DefaultMaxDimension)
        {
            // Same flow as CompressAndSaveImageFile, but for an image already in memory; the
            // caller keeps ownership of that image, which is rotated in place if EXIF orientation
            // is set.
            if (image == null) throw new ArgumentNullException(nameof(image));
            Directory.CreateDirectory(targetDirectory);
            string targetPath = ResolveTargetPath(targetDirectory, baseFileNameWithoutExt, overwrite);
            SaveCompressedJpeg(image, targetPath, quality, maxDimension);
            return targetPath;
        }

        // 處理檔名衝突
        private static string ResolveTargetPath(string targetDir, string baseName, bool overwrite)
        {
            // Replaces each invalid file-name character with '_', so "A/B" becomes "A_B" before
            // the .jpg extension is added.
            foreach (char c in Path.GetInvalidFileNameChars())
                baseName = baseName.Replace(c, '_');

            // A name that is blank, or that was null to begin with, falls back to a timestamped
            // name down to the second.
            if (string.IsNullOrWhiteSpace(baseName))
                baseName = "圖片_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");

            string fullPath = Path.Combine(targetDir, baseName + ".jpg");
            if (overwrite || !File.Exists(fullPath))
                return fullPath;

            // 自動編號避免衝突
            int idx = 1;
            // Numbering starts at _1. Example: if photo.jpg and photo_1.jpg both exist, the result
            // is photo_2.jpg. The path is only chosen here, not reserved, so another writer could
            // take it before the save.
            while (File.Exists(fullPath))
            {
                fullPath = Path.Combine(targetDir, $"{baseName}_{idx}.jpg");
                idx++;
            }
            return fullPath;
        }

        // EXIF 相機方向修正
        public static void NormalizeOrientation(Image image)
        {
            try
            {
                // 0x0112 is the standard EXIF Orientation tag; an image without it is left
                // untouched.
                const int OrientationId = 0x0112;
                if (Array.IndexOf(image.PropertyIdList, OrientationId) < 0)
                    return;

                var prop = image.GetPropertyItem(OrientationId);
                if (prop?.Value == null || prop.Value.Length < 2)
                    return;

                // Orientation is a 16-bit value read from the first two bytes with the machine's
                // byte order. A value of 1 or any unknown value maps to null and the image is not
                // changed.
                int orientation = BitConverter.ToUInt16(prop.Value, 0);
                RotateFlipType? flip = orientation switch
                {
                    2 => RotateFlipType.RotateNoneFlipX,
                    3 => RotateFlipType.Rotate180FlipNone,
                    4 => RotateFlipType.Rotate180FlipX,
                    5 => RotateFlipType.Rotate90FlipX,
                    6 => RotateFlipType.Rotate90FlipNone,
                    7 => RotateFlipType.Rotate270FlipX,
                    8 => RotateFlipType.Rotate270FlipNone,
                    _ => null
                };

                if (flip != null && flip != RotateFlipType.RotateNoneFlipNone)
                {
                    image.RotateFlip(flip.Value);
                    // The tag is removed after rotating so that a later NormalizeOrientation, or a
                    // viewer honouring EXIF, does not rotate the image a second time.
                    image.RemovePropertyItem(OrientationId);
                }
            }
            catch { /* 忽略 EXIF 讀取失敗 */ }
        }

        /// <summary>
        /// 掃描專案目錄中的所有現有圖片，轉換為壓縮 JPEG 格式，
        /// 並自動更新專案模型中相對應的圖片路徑。
        /// </summary>
        public static (int processed, int optimized, long savedBytes) OptimizeProjectImages(ProjectService svc)
        {
            // With no project loaded, nothing is touched and zero counts are returned.
            if (svc?.Project == null) return (0, 0, 0);
            // Clearing the map confines path sharing to this run, so results from an earlier run
            // are never reused.
            _optimizedPaths.Clear();
            int processed = 0;
            int optimized = 0;
            long savedBytes = 0;

            // 1. 平面圖 (Sheets) 與附圖 (Photos)
            foreach (var sheet in svc.Project.Sheets)
            {
                if (!string.IsNullOrEmpty(sheet.ImagePath))
                {
                    // Sheets and their photos pass isSheet true, so they are saved at quality 92
                    // with no downscaling; zone and task images use the default quality and the
                    // 4096 limit.
                    sheet.ImagePath = OptimizePath(sheet.ImagePath, "平面圖", $"Sheet_{sheet.Id}", true, ref processed, ref optimized, ref savedBytes, svc);
                }

                if (sheet.Photos != null)
                {
                    foreach (var photo in sheet.Photos)
                    {
                        if (!string.IsNullOrEmpty(photo.ImagePath))
                        {
                            photo.ImagePath = OptimizePath(photo.ImagePath, "平面圖", $"Sheet_{sheet.Id}_{photo.Id}", true, ref processed, ref optimized, ref savedBytes, svc);
                        }
                    }
                    // Runs after every photo path of the sheet has been rewritten, so it sees the
                    // new paths.
                    sheet.SyncSheetImagePath();
                }

                // 標註範圍 (Zones) 與工作項目照片
                if (sheet.Pins != null)
                {
                    foreach (var pin in sheet.Pins)
                    {
                        if (!string.IsNullOrEmpty(pin.ZoneImagePath))
                        {
                            pin.ZoneImagePath = OptimizePath(pin.ZoneImagePath, "標註範圍", $"Zone_{pin.Id}", false, ref processed, ref optimized, ref savedBytes, svc);
                        }

                        if (pin.Photos != null)
                        {
                            foreach (var photo in pin.Photos)
                            {
                                if (!string.IsNullOrEmpty(photo.ImagePath))
                                {
                                    photo.ImagePath = OptimizePath(photo.ImagePath, "標註範圍", $"Zone_{pin.Id}_{photo.Id}", false, ref processed, ref optimized, ref savedBytes, svc);
                                }
                            }
                            // Runs only after the zone photos have been rewritten, and only when
                            // the pin has a photo list.
                            pin.SyncZoneImagePath();
                        }

                        if (pin.Tasks != null)
                        {
                            foreach (var task in pin.Tasks)
                            {
                                // Each task's images go into a folder named after the task id
                                // inside the zone folder, and are named id_index or id_After_index
                                // so before and after images never collide.
                                string taskFolder = Path.Combine("標註範圍", task.Id.ToString());
                                if (task.ImagePaths != null)
                                {
                                    for (int i = 0; i < task.ImagePaths.Count; i++)
                                    {
                                        task.ImagePaths[i] = OptimizePath(task.ImagePaths[i], taskFolder, $"{task.Id}_{i}", false, ref processed, ref optimized, ref savedBytes, svc);
                                    }
                                }
                                if (task.AfterImagePaths != null)
                                {
                                    for (int i = 0; i < task.AfterImagePaths.Count; i++)
                                    {
                                        task.AfterImagePaths[i] = OptimizePath(task.AfterImagePaths[i], taskFolder, $"{task.Id}_After_{i}", false, ref processed, ref optimized, ref savedBytes, svc);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The project is flagged as changed only when at least one file was actually
            // converted; skipped or failed files leave it clean.
            if (optimized > 0)
            {
                svc.MarkDirty();
            }

            return (processed, optimized, savedBytes);
        }

        private static string OptimizePath(string relativePath, string subFolder, string baseName, bool isSheet, ref int processed, ref int optimized, ref long savedBytes, ProjectService svc)
        {
            if (string.IsNullOrWhiteSpace(relativePath)) return relativePath;
            // The map records only converted paths. Any later entry with the same relative path,
            // compared case-insensitively, gets the converted path without being counted or
            // converted again.
            if (_optimizedPaths.TryGetValue(relativePath, out var optimizedPath)) return optimizedPath;

            // The count increases before the existence and size checks, so missing, skipped and
            // failed files are counted as processed too, and such a path is counted again each
            // time it appears.
            processed++;
            string fullPath = svc.ResolveDataPath(relativePath);
            if (!File.Exists(fullPath))
            {
                // Falls back to ProjectService.ResolveFullPath when the data-folder resolution
                // does not point at an existing file.
                fullPath = ProjectService.ResolveFullPath(relativePath);
            }

            // A missing file leaves the stored path unchanged.
            if (!File.Exists(fullPath)) return relativePath;

            try
            {
                var fileInfo = new FileInfo(fullPath);
                long originalSize = fileInfo.Length;
                string ext = Path.GetExtension(fullPath).ToLowerInvariant();

                // 1. 檢查現有格式與大小，避免重複轉換
                long defaultQuality = isSheet ? PlanSheetQuality : DefaultQuality;
                int defaultMaxDim = isSheet ? PlanSheetMaxDimension : DefaultMaxDimension;

                bool is2048JpegRanOver300KB = ext == ".jpg" || ext == ".jpeg"; // 將 JPEG 也加入檢查，若檔案已極小則跳過
                // A JPEG below 300 KB for a sheet, or 150 KB otherwise, is taken as already
                // compressed and kept as it is. Any other format is always converted, whatever its
                // size.
                if (is2048JpegRanOver300KB && originalSize < (isSheet ? 1024 * 300L : 1024 * 150L))
                {
                    return relativePath; // 已優化壓縮且大小極小，跳過重壓
                }

                // 2. 建立目標資夾絕對路徑
                string projDataDir = svc.EnsureDataFolder();
                string targetDir = Path.Combine(projDataDir, subFolder);

                // 3. 壓縮後儲存為 JPG 格式
                string fileBase = baseName;
                string targetFullPath = Path.Combine(targetDir, fileBase + ".jpg");
                // In-place means the source already sits at the target path; it cannot be
                // overwritten while it is open for reading, so the output goes to a temp name
                // first.
                bool isInPlace = string.Equals(fullPath, targetFullPath, StringComparison.OrdinalIgnoreCase);

                string tmpTargetPath = isInPlace 
                    ? Path.Combine(targetDir, fileBase + ".opt_tmp_" + Guid.NewGuid().ToString("N") + ".jpg")
                    : targetFullPath;

                // The source stream must be closed before the delete or move below, which is why
                // the save happens inside this block.
                using (var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var sourceImg = Image.FromStream(fs))
                {
                    SaveCompressedJpeg(sourceImg, tmpTargetPath, defaultQuality, defaultMaxDim);
                }

                // Size is measured on the new file before any move, so it is the encoded JPEG
                // size.
                long optimizedSize = new FileInfo(tmpTargetPath).Length;
                if (isInPlace)
                {
                    // 原地取代
                    try { File.Delete(fullPath); } catch { }
                    // Overwrite is set here so the move still succeeds if the preceding delete
                    // failed.
                    File.Move(tmpTargetPath, fullPath, true);
                    targetFullPath = fullPath;
                }
                else
                {
                    // 不同副檔名, 刪除舊檔, 使用 .jpg 新名 (only a file of the project's data folder)
                    if (Path.GetFullPath(fullPath).StartsWith(Path.GetFullPath(projDataDir) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        try { File.Delete(fullPath); } catch { }
                }

                // A file that grew during re-encoding counts as optimized but adds nothing to
                // savedBytes. Example: 900 KB to 250 KB adds 650 KB.
                long currentSaved = originalSize - optimizedSize;
                if (currentSaved > 0)
                    savedBytes += currentSaved;

                optimized++;

                // 更新資料路徑
                return _optimizedPaths[relativePath] = svc.MakeRelativePath(targetFullPath);
            }
            catch
            {
                // Any failure (decode, save, move) keeps the old path, and the entry is not
                // recorded, so the same path is retried if it appears again in this run.
                return relativePath; // 失敗時回傳原值
            }
        }

        /// <summary>
        /// 利用無鎖 FileStream 開啟圖片, 並以 Bitmap 複製方式安全載入。
        /// 避免 Image.FromFile() 持有檔案 File Lock 導致後續刪除/移動操作發生 IOException。
        /// </summary>
        public static Image LoadImageNonLocking(string filePath)
        {
            // Returns null for a blank or missing path as well as for a decode failure, so callers
            // only need one null check.
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath)) return null;
            try
            {
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var tmp = Image.FromStream(fs, true, false))
                {
                    // Copying into a new Bitmap detaches the result from the stream, so the file
                    // is released as soon as this returns; the caller owns and disposes the
                    // bitmap.
                    return new Bitmap(tmp);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 建立指定大小的 Thumbnail。
        /// - 圖片在格子內等比縮放並置中，剩餘區域以深色 (Color.FromArgb(30,30,30)) 填充。
        /// - 使用 using 安全處理資源。
        /// </summary>
        public static Image CreateThumbnail(string filePath, int targetWidth = 60, int targetHeight = 45)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath)) return null;
            try
            {
                // Goes through LoadImageNonLocking, so the source file is not left locked; the
                // returned thumbnail belongs to the caller.
                using (var rawImg = LoadImageNonLocking(filePath))
                {
                    if (rawImg == null) return null;
                    var bmp = new Bitmap(targetWidth, targetHeight, PixelFormat.Format24bppRgb);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.FromArgb(30, 30, 30)); // 深色底色填充黑邊
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                        // Example: a 1200x600 image in a 60x45 cell gives ratio min(0.05, 0.075) =
                        // 0.05, a 60x30 drawing and a 7-pixel band above and below. Sizes are
                        // truncated, not rounded.
                        float ratio = Math.Min((float)targetWidth / rawImg.Width, (float)targetHeight / rawImg.Height);
                        int drawW = Math.Max(1, (int)(rawImg.Width * ratio));
                        int drawH = Math.Max(1, (int)(rawImg.Height * ratio));
                        int offsetX = (targetWidth - drawW) / 2;
                        int offsetY = (targetHeight - drawH) / 2;

                        g.DrawImage(rawImg, new Rectangle(offsetX, offsetY, drawW, drawH));
                    }
                    return bmp;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 取得圖片檔案 metadata (格式, 解析度, 檔案大小)。
        /// 回傳 (格式, 寬, 高, 檔案大小 bytes, 格式化檔案大小)。
        /// </summary>
        public static (string Format, int Width, int Height, long FileSize, string FileSizeText) GetImageMetadata(string filePath)
        {
            // Missing file: the returned format text is the fallback string, with zero sizes.
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
                return ("Không rõ định dạng", 0, 0, 0L, "0 KB");
            try
            {
                var fi = new FileInfo(filePath);
                long bytes = fi.Length;
                string sizeText = FormatBytes(bytes);
                // The format is the upper-cased file extension, such as JPG or PNG, not the
                // decoded format.
                string ext = fi.Extension.TrimStart('.').ToUpperInvariant();
                if (string.IsNullOrEmpty(ext)) ext = "Ảnh";

                int w = 0, h = 0;
                // A file that exists but cannot be decoded still reports its extension and size,
                // with width and height left at 0.
                try
                {
                    using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var img = Image.FromStream(fs, false, false))
                    {
                        w = img.Width;
                        h = img.Height;
                    }
                }
                catch { }

                return (ext, w, h, bytes, sizeText);
            }
            catch
            {
                return ("Lỗi định dạng", 0, 0, 0L, "0 KB");
            }
        }

        /// <summary>
        /// Example: 1536 gives "1.5 KB", 1048576 gives "1 MB", 1572864 gives "1.5 MB". A value of
        /// zero or less gives "0 KB".
        /// </summary>
        public static string FormatBytes(long bytes)
        {
            if (bytes <= 0) return "0 KB";
            if (bytes < 1024 * 1024)
                return $"{(bytes / 1024.0):0.#} KB";
            return $"{(bytes / (1024.0 * 1024.0)):0.##} MB";
        }

        /// <summary>
        /// Expects the extension with its leading dot, as Path.GetExtension returns it; the match
        /// ignores case.
        /// </summary>
        public static bool IsSupportedImageExtension(string ext)
        {
            if (string.IsNullOrEmpty(ext)) return false;
            return ext.Equals(".jpg", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".jpeg", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".png", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".gif", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".bmp", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".tiff", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".tif", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".webp", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only inspects which formats are present and does no decoding or downloading, so it is
        /// cheap enough for drag-enter. A positive answer does not guarantee that
        /// ExtractImagesFromDataObject will yield an image.
        /// </summary>
        public static bool CanAcceptImageData(IDataObject data)
        {
            if (data == null) return false;

            // 1. 檢查實體檔案清單 (瀏覽器/檔案總管拖曳)
            if (data.GetDataPresent(DataFormats.FileDrop))
            {
                if (data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
                {
                    // One supported file among the dropped files is enough to accept the drop.
                    if (files.Any(f => !string.IsNullOrEmpty(f) && IsSupportedImageExtension(System.IO.Path.GetExtension(f))))
                        return true;
                }
            }

            // 2. 檢查點陣圖與網址格式 (Snipping Tool 剪取、複製圖片或拖曳連結)
            if (data.GetDataPresent(DataFormats.Bitmap) ||
                data.GetDataPresent("PNG") ||
                data.GetDataPresent(DataFormats.Dib) ||
                data.GetDataPresent("UniformResourceLocatorW") ||
                data.GetDataPresent("UniformResourceLocator") ||
                data.GetDataPresent("DIBV5") ||
                data.GetDataPresent("JFIF") ||
                data.GetDataPresent("build.RWJpZg=="))
            {
                return true;
            }

            // 3. 檢查文字超連結 (拖曳網址、data URI 或檔案路徑)
            if (data.GetDataPresent(DataFormats.UnicodeText) || data.GetDataPresent(DataFormats.Text))
            {
                // Any http or https text is accepted here without checking that it points at an
                // image; the check comes during extraction.
                string text = (data.GetData(DataFormats.UnicodeText) ?? data.GetData(DataFormats.Text)) as string;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    text = text.Trim();
                    if (text.StartsWith("data:image/", StringComparison.OrdinalIgnoreCase) ||
                        text.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                        text.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ||
                        text.StartsWith("file:///", StringComparison.OrdinalIgnoreCase) ||
                        IsSupportedImageExtension(Path.GetExtension(text)))
                    {
                        return true;
                    }
                }
            }

            // 4. 檢查 HTML 格式 (Chrome/Edge 瀏覽器拖曳 <img src="...">)
            if (data.GetDataPresent(DataFormats.Html) || data.GetDataPresent("HTML Format"))
            {
                // The mere presence of an "<img" tag is enough; the src is only read during
                // extraction.
                string html = (data.GetData(DataFormats.Html) ?? data.GetData("HTML Format")) as string;
                if (!string.IsNullOrWhiteSpace(html) && html.IndexOf("<img", StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 萃取原始 IDataObject 中的本機磁碟檔名路徑與記憶體內嵌點陣圖。
        /// </summary>
        public static void ExtractImagesFromDataObject(IDataObject data, out List<string> localFiles, out List<Image> memoryImages)
        {
            // Both lists are created before any check, so callers always receive non-null lists
            // even when data is null. Every image added is a new Bitmap owned by the caller.
            localFiles = new List<string>();
            memoryImages = new List<Image>();

            if (data == null) return;

            // 1. 收集本機檔案清單
            if (data.GetDataPresent(DataFormats.FileDrop))
            {
                if (data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
                {
                    foreach (var f in files)
                    {
                        // Only dropped files that exist and have a supported extension are kept;
                        // other files are ignored.
                        if (!string.IsNullOrEmpty(f) && File.Exists(f) && IsSupportedImageExtension(System.IO.Path.GetExtension(f)))
                            localFiles.Add(f);
                    }
                }
            }

            // 2. 提取真正的點陣圖像直接貼上/拖曳 (如 Snip 剪取與複製圖片)
            if (data.GetDataPresent(DataFormats.Bitmap))
            {
                // Bitmap takes priority, so when both Bitmap and PNG are offered only the Bitmap
                // is used.
                if (data.GetData(DataFormats.Bitmap) is Image bmp)
                {
                    memoryImages.Add(new Bitmap(bmp));
                }
            }
            else if (data.GetDataPresent("PNG"))
            {
                if (data.GetData("PNG") is MemoryStream ms)
                {
                    try
                    {
                        using var png = Image.FromStream(ms);
                        var bmp = new Bitmap(png);
                        if (bmp != null) memoryImages.Add(bmp);
                    }
                    catch { }
                }
            }

            // 若已從原生 Bitmap 或 FileDrop 抓到資料, 則直接停止解析網址/HTML 字串
            if (localFiles.Count > 0 || memoryImages.Count > 0) return;

            // 3. 收集字串型別連結或 HTML 碎片 (CF_UNICODETEXT / CF_TEXT / Html)
            var candidates = new List<string>();

            // 取得 Microsoft Windows UniformResourceLocatorW 格式
            if (data.GetDataPresent("UniformResourceLocatorW"))
            {
                if (data.GetData("UniformResourceLocatorW") is string urlw && !string.IsNullOrWhiteSpace(urlw))
                {
                    candidates.Add(urlw.Trim());
                }
                else if (data.GetData("UniformResourceLocatorW") is MemoryStream ms)
                {
                    // Disposing the reader also closes the data-object stream.
                    using var sr = new StreamReader(ms);
                    // Trims NUL padding and whitespace left around the URL text.
                    string val = sr.ReadToEnd().Trim('\0', ' ', '\r', '\n');
                    if (!string.IsNullOrWhiteSpace(val)) candidates.Add(val);
                }
            }

            // 取得 Microsoft Windows UniformResourceLocator 格式 (ASCII)
            if (data.GetDataPresent("UniformResourceLocator"))
            {
                if (data.GetData("UniformResourceLocator") is string url && !string.IsNullOrWhiteSpace(url))
                {
                    candidates.Add(url.Trim());
                }
            }

            if (data.GetDataPresent(DataFormats.UnicodeText) || data.GetDataPresent(DataFormats.Text))
            {
                string rawText = (data.GetData(DataFormats.UnicodeText) ?? data.GetData(DataFormats.Text)) as string;
                if (!string.IsNullOrWhiteSpace(rawText))
                {
                    // Multi-line text is split so that each line, for example one path or URL per
                    // line, becomes its own candidate.
                    var lines = rawText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var l in lines)
                    {
                        string trimmed = l.Trim();
                        if (!string.IsNullOrEmpty(trimmed))
                            candidates.Add(trimmed);
                    }
                }
            }

            if (data.GetDataPresent(DataFormats.Html) || data.GetDataPresent("HTML Format"))
            {
                string html = (data.GetData(DataFormats.Html) ?? data.GetData("HTML Format")) as string;
                if (!string.IsNullOrWhiteSpace(html))
                {
                    // Only the first <img> tag with a quoted src is taken.
                    var match = System.Text.RegularExpressions.Regex.Match(html, "<img\\s+[^>]*src=[\"']([^\"']+)[\"']", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (match.Success && match.Groups.Count > 1)
                    {
                        string imgSrc = match.Groups[1].Value.Trim();
                        if (!string.IsNullOrEmpty(imgSrc))
                            candidates.Insert(0, imgSrc);
                    }
                }
            }

            // 解析每一個候選字串 (本機路徑 / file:/// / HTTP URL / Base64)
            foreach (var candidate in candidates.Distinct())
            {
                if (string.IsNullOrWhiteSpace(candidate)) continue;

                // A. 本機檔案路徑 (file:/// URI)
                if (candidate.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        var uri = new Uri(candidate);
                        string localPath = uri.LocalPath;
                        if (File.Exists(localPath) && IsSupportedImageExtension(Path.GetExtension(localPath)))
                        {
                            localFiles.Add(localPath);
                            continue;
                        }
                    }
                    catch { }
                }

                // B. Base64 (data:image/png;base64,...)
                if (candidate.StartsWith("data:image/", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // Everything after the first comma is taken as the base64 payload; a
                        // candidate with no comma, or one that starts with a comma, is not
                        // decoded.
                        int idx = candidate.IndexOf(',');
                        if (idx > 0)
                        {
                            string b64 = candidate.Substring(idx + 1);
                            byte[] binary = Convert.FromBase64String(b64);
                            using var ms = new MemoryStream(binary);
                            using var img = Image.FromStream(ms);
                            memoryImages.Add(new Bitmap(img));
                            continue;
                        }
                    }
                    catch { }
                }

                // C. HTTP/HTTPS 遠端網址
                if (candidate.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                    candidate.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // 同步下載遠端圖片資料
                        byte[] bytes = _httpClient.GetByteArrayAsync(candidate).GetAwaiter().GetResult();
                        if (bytes != null && bytes.Length > 0)
                        {
                            using var ms = new MemoryStream(bytes);
                            using var tmpImg = Image.FromStream(ms);
                            memoryImages.Add(new Bitmap(tmpImg));
                            continue;
                        }
                    }
                    catch { }
                }

                // D. 絕對路徑
                if (File.Exists(candidate) && IsSupportedImageExtension(Path.GetExtension(candidate)))
                {
                    localFiles.Add(candidate);
                }
            }
        }

        /// <summary>
        /// 從系統剪貼簿當前內容直接讀取實體圖片檔名與點陣圖。
        /// </summary>
        public static void ExtractImagesFromClipboard(out List<string> localFiles, out List<Image> memoryImages)
        {
            // Empty lists are set up first so that a clipboard error still leaves callers with
            // usable empty lists.
            localFiles = new List<string>();
            memoryImages = new List<Image>();
            try
            {
                // WinForms clipboard access requires an STA thread; the exception it throws
                // otherwise is swallowed here.
                var data = Clipboard.GetDataObject();
                if (data != null)
                {
                    ExtractImagesFromDataObject(data, out localFiles, out memoryImages);
                }
            }
            catch { }
        }

        /// <summary>
        /// 將 DIB 記憶體流解析為 Bitmap 物件。
        /// </summary>
        public static Bitmap ImageFromDib(MemoryStream ms)
        {
            // Expects a packed DIB: a BITMAPINFOHEADER, an optional colour table or masks, then
            // pixel data. Anything shorter than the 40-byte header returns null.
            try
            {
                byte[] d = ms.ToArray();
                if (d.Length < 40) return null;

                int headerSize = BitConverter.ToInt32(d, 0);
                short bitCount = BitConverter.ToInt16(d, 14);
                int colorsUsed = 0;

                // Palette images need the colour table counted in the pixel offset. Example: 8
                // bits with biClrUsed 0 means 256 entries, 40 + 256*4 = 1064, so pixels start at
                // 14 + 1064 = 1078.
                if (bitCount <= 8)
                {
                    colorsUsed = BitConverter.ToInt32(d, 32);
                    if (colorsUsed == 0) colorsUsed = 1 << bitCount;
                    headerSize += colorsUsed * 4;
                }
                else if (bitCount == 16 || bitCount == 32)
                {
                    int compression = BitConverter.ToInt32(d, 16);
                    // With BI_BITFIELDS, three 4-byte colour masks follow a 40-byte header, which
                    // adds 12 bytes before the pixels.
                    if (compression == 3) headerSize += 12; // BI_BITFIELDS
                }

                // Prepending the 14-byte BITMAPFILEHEADER turns the DIB into a complete .bmp that
                // Image.FromStream can decode.
                byte[] bfh = new byte[14];
                bfh[0] = 0x42; bfh[1] = 0x4D;                                // "BM"
                int filesize = d.Length + 14;
                Array.Copy(BitConverter.GetBytes(filesize), 0, bfh, 2, 4);
                Array.Copy(BitConverter.GetBytes(14 + headerSize), 0, bfh, 10, 4);

                byte[] fullBmp = new byte[filesize];
                Array.Copy(bfh, 0, fullBmp, 0, 14);
                Array.Copy(d, 0, fullBmp, 14, d.Length);

                using var bmpMs = new MemoryStream(fullBmp);
                using var tmpBmp = Image.FromStream(bmpMs);
                // Copied into a new Bitmap so the result does not depend on the memory stream
                // being disposed here.
                return new Bitmap(tmpBmp);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 取得程式 logo（快取共用實例）：依序嘗試嵌入資源、執行目錄的圖檔與程式圖示。
        /// </summary>
        public static Image GetZalrorenLogoImage()
        {
            lock (_logoLock)
            {
                // Once loaded, the same instance is returned to every caller. A null result is not
                // cached, so a failed lookup is retried on the next call.
                if (_logoImage != null) return _logoImage;
                try
                {
                    var assembly = typeof(ImageHelper).Assembly;
                    // Any embedded resource whose name ends in logo.png or logo.jpg is accepted,
                    // and the first match wins.
                    string resourceName = assembly.GetManifestResourceNames()
                        .FirstOrDefault(n => n.EndsWith("logo.png", StringComparison.OrdinalIgnoreCase) || n.EndsWith("logo.jpg", StringComparison.OrdinalIgnoreCase));
                    if (!string.IsNullOrEmpty(resourceName))
                    {
                        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                        {
                            if (stream != null)
                            {
                                using (var img = Image.FromStream(stream))
                                {
                                    // Copied into a new Bitmap so the resource stream can be
                                    // closed.
                                    _logoImage = new Bitmap(img);
                                    return _logoImage;
                                }
                            }
                        }
                    }

                    // Checked in order; the first file that exists is used.
                    string[] candidates =
                    {
                        Path.Combine(AppContext.BaseDirectory, "logo.png"),
                        Path.Combine(AppContext.BaseDirectory, "logo.jpg"),
                        Path.Combine(AppContext.BaseDirectory, "Resources", "logo.png")
                    };
                    foreach (string candidate in candidates)
                    {
                        if (File.Exists(candidate))
                        {
                            using (var fs = File.OpenRead(candidate))
                            using (var img = Image.FromStream(fs))
                            {
                                _logoImage = new Bitmap(img);
                                return _logoImage;
                            }
                        }
                    }

                    string iconPath = Path.Combine(AppContext.BaseDirectory, "app.ico");
                    if (File.Exists(iconPath))
                    {
                        // Requests the 256x256 icon image; the resulting bitmap stays valid after
                        // the icon is disposed.
                        using (var icon = new Icon(iconPath, 256, 256))
                        {
                            _logoImage = icon.ToBitmap();
                            return _logoImage;
                        }
                    }
                }
                catch { }
                // Reached when no source is found or loading throws.
                return null;
            }
        }

        /// <summary>
        /// 產生圓形裁切並帶漸層外框的 logo 徽章。
        /// </summary>
        public static Bitmap CreateCircleLogoBadge(int targetSize)
        {
            // The shared logo is only drawn from and never disposed here; the returned badge is a
            // new bitmap the caller must dispose.
            Image logo = GetZalrorenLogoImage();
            if (logo == null) return null;

            var badge = new Bitmap(targetSize, targetSize, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(badge))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.Clear(Color.Transparent);

                // Example: targetSize 64 gives border max(2, 2) = 2, a clip circle from 2 to 62,
                // and a logo drawn about 8% larger (69 pixels from offset -2) so its edges fall
                // outside the circle.
                int border = Math.Max(2, (int)(targetSize * 0.038f));
                using (var path = new GraphicsPath())
                {
                    path.AddEllipse(border, border, targetSize - border * 2, targetSize - border * 2);
                    g.SetClip(path);
                    float scale = 1.08f;
                    int drawW = (int)(targetSize * scale);
                    int drawH = (int)(targetSize * scale);
                    int drawX = (targetSize - drawW) / 2;
                    int drawY = (targetSize - drawH) / 2;
                    g.DrawImage(logo, drawX, drawY, drawW, drawH);
                    g.ResetClip();
                }

                using (var brush = new LinearGradientBrush(new PointF(0f, 0f), new PointF(targetSize, targetSize), Color.FromArgb(255, 56, 189, 248), Color.FromArgb(255, 2, 132, 199)))
                using (var pen = new Pen(brush, border))
                {
                    // The pen is centred on an ellipse inset by half its width, so the stroke
                    // covers the outer border ring up to the bitmap edge.
                    g.DrawEllipse(pen, border / 2f, border / 2f, targetSize - border, targetSize - border);
                }
            }
            return badge;
        }

        /// <summary>
        /// 產生平面圖縮圖 (白底、陰影、外框與右下角 logo 徽章)，回傳 PNG 位元組。
        /// </summary>
        public static byte[] GeneratePlanThumbnail(Image sourcePlanImg, int targetSize = 256)
        {
            // A null source or any drawing failure returns null instead of throwing.
            if (sourcePlanImg == null) return null;
            try
            {
                using (var bmp = new Bitmap(targetSize, targetSize, PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                        using (var bgBrush = new SolidBrush(Color.White))
                        {
                            g.FillRectangle(bgBrush, 0, 0, targetSize, targetSize);
                        }

                        // Example: targetSize 256 gives padding 10 and a 236x236 area in which the
                        // plan is fitted keeping its proportions and centred.
                        int padding = (int)(targetSize * 0.04f);
                        int availW = targetSize - padding * 2;
                        int availH = targetSize - padding * 2;
                        float ratio = Math.Min((float)availW / sourcePlanImg.Width, (float)availH / sourcePlanImg.Height);
                        int drawW = Math.Max(1, (int)(sourcePlanImg.Width * ratio));
                        int drawH = Math.Max(1, (int)(sourcePlanImg.Height * ratio));
                        int drawX = padding + (availW - drawW) / 2;
                        int drawY = padding + (availH - drawH) / 2;

                        using (var shadowBrush = new SolidBrush(Color.FromArgb(35, 0, 0, 0)))
                        {
                            // The translucent shadow sits 3 pixels right and 4 down; the white
                            // fill that follows keeps it from showing through transparent parts of
                            // the plan.
                            g.FillRectangle(shadowBrush, drawX + 3, drawY + 4, drawW, drawH);
                        }
                        using (var paperBrush = new SolidBrush(Color.White))
                        {
                            g.FillRectangle(paperBrush, drawX, drawY, drawW, drawH);
                        }
                        g.DrawImage(sourcePlanImg, drawX, drawY, drawW, drawH);
                        using (var planPen = new Pen(Color.FromArgb(180, 203, 213, 225), 1.5f))
                        {
                            g.DrawRectangle(planPen, drawX, drawY, drawW, drawH);
                        }
                        using (var framePen = new Pen(Color.FromArgb(210, 220, 225, 230), 1.5f))
                        {
                            g.DrawRectangle(framePen, 0, 0, targetSize - 1, targetSize - 1);
                        }

                        // At 256 the badge is 64 pixels with an 8-pixel margin, so it is drawn at
                        // 184,184 in the bottom-right corner.
                        int badgeSize = (int)(targetSize * 0.25f);
                        int badgeX = targetSize - badgeSize - (int)(targetSize * 0.035f);
                        int badgeY = targetSize - badgeSize - (int)(targetSize * 0.035f);
                        using (var badgeShadow = new SolidBrush(Color.FromArgb(90, 0, 0, 0)))
                        {
                            g.FillEllipse(badgeShadow, badgeX + 3, badgeY + 5, badgeSize, badgeSize);
                        }
                        // When no logo can be found the badge is null and only its shadow is
                        // drawn.
                        using (var badge = CreateCircleLogoBadge(badgeSize))
                        {
                            if (badge != null)
                                g.DrawImage(badge, badgeX, badgeY, badgeSize, badgeSize);
                        }
                    }

                    using (var ms = new MemoryStream())
                    {
                        // The result is encoded as PNG into memory so the caller gets plain bytes,
                        // and the bitmap is disposed before returning.
                        bmp.Save(ms, ImageFormat.Png);
                        return ms.ToArray();
                    }
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
