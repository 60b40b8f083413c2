/*
 * Maps PDFsharp font requests to face names and loads the matching font file from the system Fonts
 * folder. ResolveTypeface picks one of four face names from the family name and the bold and
 * italic flags, and GetFont turns that face name back into a file path and reads its bytes.
 */
using System;
using System.IO;
using PdfSharp.Fonts;

namespace Zalroren.Services
{
    /// <summary>
    /// PDFSharp 用フォントリゾルバー。
    /// Windows のフォントフォルダからフォントを読み込みます。
    /// </summary>
    class JapaneseFontResolver : IFontResolver, IFontResolverMarker
    {
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // A null family name is replaced before lowercasing, so the substring checks below
            // ignore case.
            var fName = (familyName ?? aua.ben.BG()).ToLowerInvariant();

            // Only families containing one of three substrings get styled faces; bold-and-italic
            // is tested first so it is not taken as plain bold.
            if (fName.Contains(aua.ben.PI()) || fName.Contains(aua.ben.Pi()) || fName.Contains(aua.ben.PJ()))
            {
                if (isBold && isItalic) return new FontResolverInfo(aua.ben.Pj());
                if (isBold)             return new FontResolverInfo(aua.ben.PK());
                if (isItalic)           return new FontResolverInfo(aua.ben.Pk());
                return new FontResolverInfo(aua.ben.PL());
            }

            return new FontResolverInfo(aua.ben.PL());
        }

        public byte[] GetFont(string faceName)
        {
            try
            {
                var fontsDir = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
                // Any face name not listed here, including the regular one, falls through to the
                // last file; a missing file or an exception yields null.
                string? fontPath =
                    faceName == aua.ben.PK() ? Path.Combine(fontsDir, aua.ben.Pl()) :
                    faceName == aua.ben.Pk() ? Path.Combine(fontsDir, aua.ben.PM()) :
                    faceName == aua.ben.Pj() ? Path.Combine(fontsDir, aua.ben.Pm()) :
                                               Path.Combine(fontsDir, aua.ben.PN());
                if (File.Exists(fontPath))
                    return File.ReadAllBytes(fontPath);
            }
            catch { /* フォント取得失敗はスキップ */ }
            return null!;
        }
    }
}
