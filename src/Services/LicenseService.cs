/*
 * Decides whether this machine holds a usable license and keeps that decision in step with local
 * marker files and a remote REST table. Machine identity comes from two hashed fingerprints, one
 * from the system volume serial and one from registry values, and keys, trial markers and
 * revocation records are matched against either of them. EvaluateLicense runs the revocation
 * check, then the clock-rollback check, then key verification, and GetCurrentLicenseInfo caches
 * that result for the local calendar day. Activate, Deactivate, the trial methods and the
 * revocation updates null that cache so the next read evaluates again. State changes are followed
 * by unawaited uploads through SyncLicenseToSupabaseAsync, and revocation changes also raise
 * LicenseChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Zalroren.Services;

/// <summary>
/// All members are static, so every caller in the process shares one license cache, one dev-mode
/// flag and one set of file paths.
/// </summary>
public static class LicenseService
{
    private const string embeddedPublicKey = "<RSAKeyValue><Modulus>th3r8CFJGyGl4oNuB+0oY1SVF1sF3uZp3WHje0pIBw9VgtQf8Bd02fygzca4qnrSdOwqv9BIoZaw8OFmsUpwu1sMiYs5pNcNYlc+ZvaghJY1933F2O2C9imBg9DltMePOYc4dix9iajsx6U/OL5tMNqDiHYn5/PW8Cf5R1SdbgEHifeGAf3sZWBUALCh3LapeyljV8TvhvsHmmdYMsjT4Ma7fPFupLy+CXcF1WdFJNnkUQ7g/N+fipUHLood5BWDXVBecVneib7QEu3yUXVOEbTcdrFBit/cstMPL0V1kV4MK+VzvSzRY9b+Gj7n8UcIliVrtEjTWs+MmtlfGmYTeQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    private const string hmacSaltText = "<HMAC_SALT>";
    private const string SupabaseUrl = "https://example-project.supabase.example";
    private const string SupabaseKey = "<SUPABASE_PUBLISHABLE_KEY>";

    /// <summary>
    /// Key for every HMAC in this class; GenerateKey and CalculateHmac both use it, so a locally
    /// generated key verifies only where the verifier rebuilds exactly the same payload text from
    /// its own machine ID.
    /// </summary>
    private static readonly byte[] hmacKey = Encoding.UTF8.GetBytes(ZalrorenRes.hmacSalt);

    /// <summary>
    /// Case-insensitive set, so an ID that differs from an entry only in letter case still matches;
    /// IsDevAuthorized tests both fingerprints and a decoded export code against it.
    /// </summary>
    private static readonly HashSet<string> DevIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        ZalrorenRes.devId1,
        ZalrorenRes.devId2
    };

    /// <summary>
    /// The license key, the clock stamp and the revocation marker all live in
    /// AppSettings.AppDataFolder; the methods that write them call Directory.CreateDirectory first
    /// because the folder may not exist yet.
    /// </summary>
    private static string GetLicenseFile() =>
        Path.Combine(AppSettings.AppDataFolder, ZalrorenRes.lic);
    private static string GetClockFile() =>
        Path.Combine(AppSettings.AppDataFolder, ZalrorenRes.clk);
    private static string GetRevokeFile() =>
        Path.Combine(AppSettings.AppDataFolder, ZalrorenRes.rev);

    /// <summary>
    /// Win32 volume query used only for its serial-number out parameter; both name buffers are
    /// passed as null with length 0, so nothing else is read. GetRawMachineId looks only at the
    /// bool result.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    private static extern bool GetVolumeInformation(string lpRootPathName, System.Text.StringBuilder? p1, int p2, out uint p3, out uint p4, out uint p5, System.Text.StringBuilder? p6, int p7);


    // ----------------------------------------------------
    // Event: strategi polling — kirim sinyal ke UI thread saat lisensi berubah
    // ----------------------------------------------------
    public static event System.Action? LicenseChanged;
    /// <summary>
    /// Mode development/operator — bypass semua pembatasan.
    /// </summary>
    public static bool IsDevMode { get; set; } = false;

    /// <summary>
    /// Cek apakah HWID mesin ini terdaftar sebagai developer.
    /// </summary>
    public static bool IsDevAuthorized()
    {
        // Each check returns true at its first match; an exception thrown partway, from the
        // registry, the volume query or decoding, ends the checks and the method answers false.
        try
        {
            string rawId = GetRawMachineId();
            if (DevIds.Contains(rawId)) return true;

            string hwId = GetPersistentHardwareId();
            if (DevIds.Contains(hwId)) return true;

            // Cek via kode ekspor (format dev unlock)
            string exportCode = GetExportMachineCode();
            // The export code itself may equal ZalrorenRes.cer, compared case-insensitively;
            // otherwise it is decoded back to the ID it carries and that ID is looked up in
            // DevIds.
            if (string.Equals(exportCode, ZalrorenRes.cer, StringComparison.OrdinalIgnoreCase)) return true;

            // DecodeMachineCode returns null when the base64 or the leading tag does not match, in
            // which case only the earlier checks could have succeeded.
            string? decoded = DecodeMachineCode(exportCode);
            if (!string.IsNullOrEmpty(decoded))
            {
                if (DevIds.Contains(decoded) || DevIds.Contains(hwId)) return true;
            }
        }
        catch { }
        return false;
    }


    // ----------------------------------------------------
    // Ambil ID unik komputer (Persistent Hardware Fingerprint) - v4.1.5
    // ----------------------------------------------------
    public static string GetPersistentHardwareId()
    {
        // Builds the fingerprint from registry values only; any exception skips the hash and falls
        // back to GetRawMachineId, so a caller gets an ID string in every case.
        try
        {
            var sb = new System.Text.StringBuilder();

            // 1. Primary Hardware Identifiers (BIOS & Baseboard)
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ZalrorenRes.bios))
            {
                // A missing key contributes nothing instead of failing; a missing value inside a
                // present key is replaced by ZalrorenRes.bacl but its '|' separator is still
                // appended, so each value keeps its position in the combined text.
                if (key != null)
                {
                    sb.Append(key.GetValue(ZalrorenRes.smbios)?.ToString() ?? ZalrorenRes.bacl);
                    sb.Append('|');
                    sb.Append(key.GetValue(ZalrorenRes.bk)?.ToString() ?? ZalrorenRes.bacl);
                    sb.Append('|');
                    sb.Append(key.GetValue(ZalrorenRes.syman)?.ToString() ?? ZalrorenRes.bacl);
                    sb.Append('|');
                    sb.Append(key.GetValue(ZalrorenRes.bg)?.ToString() ?? ZalrorenRes.bacl);
                    sb.Append('|');
                }
            }

            // 2. OS Crypt & Windows Identity
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ZalrorenRes.cryp))
            {
                if (key != null)
                {
                    // Second group follows the same pattern; its last value gets no trailing '|'.
                    sb.Append(key.GetValue(ZalrorenRes.windu)?.ToString() ?? ZalrorenRes.bacl);
                    sb.Append('|');
                    sb.Append(key.GetValue(ZalrorenRes.wdf)?.ToString() ?? ZalrorenRes.bacl);
                    sb.Append('|');
                    sb.Append(key.GetValue(ZalrorenRes.dtf)?.ToString() ?? ZalrorenRes.bacl);
                }
            }

            // The trimmed text must be longer than 5 characters; when neither registry key can be
            // opened it is empty and the volume-based ID is returned instead.
            string combined = sb.ToString().Trim();

            // Minimal validation: Must have some entropy
            if (!string.IsNullOrEmpty(combined) && combined.Length > 5)
            {
                using var sha256 = System.Security.Cryptography.SHA256.Create();
                // ZalrorenRes.ser is appended before hashing, so the result differs from a plain
                // SHA-256 of the same registry values.
                byte[] hashBytes = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(combined + ZalrorenRes.ser));
                // BitConverter.ToString formats the digest as hex pairs; after the Replace only
                // the first 8 characters are kept and uppercased, giving a short ID built from the
                // start of the digest.
                return BitConverter.ToString(hashBytes).Replace(ZalrorenRes.bj, ZalrorenRes.bacl).Substring(0, 8).ToUpper();
            }
        }
        catch { }

        // Fallback to original drive-based ID if registry fails
        return GetRawMachineId();
    }


    // ----------------------------------------------------
    // Ambil ID unik komputer (Low-Level Drive Serial - 8 digit)
    // ----------------------------------------------------
    public static string GetRawMachineId()
    {
        // Tries the system volume serial first; a failed call, a zero serial or an exception all
        // fall through to the name-based hash below.
        try
        {
            // The root of the system directory selects the system volume; ZalrorenRes.locd is used
            // when no root can be derived, and ZalrorenRes.bksl is appended when missing because
            // the volume API expects a root path ending in a separator.
            string drive = System.IO.Path.GetPathRoot(Environment.SystemDirectory) ?? ZalrorenRes.locd;
            if (!drive.EndsWith(ZalrorenRes.bksl)) drive += ZalrorenRes.bksl;

            if (GetVolumeInformation(drive, null, 0, out uint serial, out _, out _, null, 0))
            {
                // A zero serial is treated as no serial and is not hashed.
                if (serial != 0)
                {
                    using var sha256 = System.Security.Cryptography.SHA256.Create();
                    // The serial is formatted with ZalrorenRes.Ic and salted with ZalrorenRes.FP
                    // before hashing, then cut to 8 uppercase characters like the registry-based
                    // ID.
                    byte[] hashBytes = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(serial.ToString(ZalrorenRes.Ic) + ZalrorenRes.FP));
                    return BitConverter.ToString(hashBytes).Replace(ZalrorenRes.bj, ZalrorenRes.bacl).Substring(0, 8).ToUpper();
                }
            }
        }
        catch { }

        // Fallback: Hash dari nama mesin + username
        try
        {
            // Machine name plus user name, so this fallback ID changes when another Windows
            // account runs the program or the computer is renamed.
            string fallbackStr = Environment.MachineName + Environment.UserName;
            using var sha256 = System.Security.Cryptography.SHA256.Create();
            return BitConverter.ToString(sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(fallbackStr)))
                   .Replace(ZalrorenRes.bj, ZalrorenRes.bacl).Substring(0, 8).ToUpper();
        }
        catch
        {
            // Last resort when even hashing throws: the fixed value ZalrorenRes.cw, which is
            // identical on every machine that reaches this path.
            return ZalrorenRes.cw;
        }
    }

    // ----------------------------------------------------
    // Generate kode mesin yang bisa diekspor (Base64)
    // ----------------------------------------------------
    public static string GetExportMachineCode()
    {
        // Wraps the volume-based ID in a tagged payload and base64-encodes it so it travels as one
        // copyable token; the ID is followed by ZalrorenRes.strDot and its hash code formatted
        // with ZalrorenRes.Ic.
        string rawId = GetRawMachineId();
        string payload = ZalrorenRes.hwPre + rawId + ZalrorenRes.strDot + rawId.GetHashCode().ToString(ZalrorenRes.Ic);
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(payload));
    }

    // ----------------------------------------------------
    // Dekode kode mesin Base64
    // ----------------------------------------------------
    public static string? DecodeMachineCode(string exportCode)
    {
        // Trims the input, decodes base64 as UTF-8 and splits on '|'; the first field must be one
        // of three accepted tags and the second is returned trimmed and uppercased. Bad base64
        // throws FormatException, which is caught and becomes null, as do a wrong tag and a
        // single-field payload.
        try
        {
            string decoded = Encoding.UTF8.GetString(Convert.FromBase64String(exportCode.Trim()));
            string[] parts = decoded.Split('|');
            if (parts.Length >= 2 && (parts[0] == ZalrorenRes.DEVDEV || parts[0] == ZalrorenRes.hwTag || parts[0] == ZalrorenRes.BH))
                return parts[1].Trim().ToUpper();
        }
        catch { }
        return null;
    }

    /// <summary>
    /// Produces a key with the ZalrorenRes.DEVpl prefix, the format that Activate and
    /// EvaluateLicense check with CalculateHmac. Machine ID and tier are trimmed and uppercased
    /// first; the lifetime tier ZalrorenRes.pd ignores expiryDate and stores
    /// ZalrorenRes.dteForLifetime, while other tiers format the date with ZalrorenRes.strPas, the
    /// pattern the verifiers parse with TryParseExact.
    /// </summary>
    public static string GenerateKey(string machineId, string tier, DateTime expiryDate)
    {
        machineId = machineId.Trim().ToUpper();
        tier = tier.Trim().ToUpper();
        string expiryStr = tier == ZalrorenRes.pd ? ZalrorenRes.dteForLifetime : expiryDate.ToString(ZalrorenRes.strPas);

        // The signed payload joins machine ID, tier, expiry and ZalrorenRes.skHMAC with
        // ZalrorenRes.strDot; the machine ID does not appear in the returned key, so the key
        // validates only on a machine whose verifier rebuilds the same payload text from its own
        // ID.
        string payload = machineId + ZalrorenRes.strDot + tier + ZalrorenRes.strDot + expiryStr + ZalrorenRes.strDot + ZalrorenRes.skHMAC;

        using var hmac = new HMACSHA256(hmacKey);
        // Only the first 12 characters of the formatted HMAC are kept, the same truncation as
        // CalculateHmac, and the verifiers compare them ignoring case.
        string signature = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload)))
                                       .Replace(ZalrorenRes.bj, ZalrorenRes.bacl).Substring(0, 12).ToUpper();

        // EvaluateLicense splits the decoded key on '-' and requires exactly four parts, so the
        // key is accepted only when prefix, tier, expiry and these separators together produce
        // that shape.
        return ZalrorenRes.DEVpl + tier + ZalrorenRes.bj + expiryStr + ZalrorenRes.bj + signature;
    }
    // ----------------------------------------------------
    // RSA Signature Verification (PUBLIC KEY ONLY - SAFE)
    // ----------------------------------------------------
    private static bool VerifyRsaSignature(string data, byte[] signature)
    {
        // Loads the public key from ZalrorenRes.rsaPub and checks a SHA-256 PKCS#1 v1.5 signature
        // over the UTF-8 bytes of data; a malformed key, a wrong signature length or any other
        // exception yields false instead of throwing, so callers can simply OR two attempts.
        try
        {
            using var rsa = RSA.Create();
            rsa.FromXmlString(ZalrorenRes.rsaPub);
            byte[] dataBytes = Encoding.UTF8.GetBytes(data);
            return rsa.VerifyData(dataBytes, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
        catch
        {
            return false;
        }
    }

    private static byte[]? Base64UrlDecode(string data)
    {
        try
        {
            // Maps the URL-safe characters back to the standard base64 alphabet, then pads
            // according to the length remainder modulo 4.
            string s = data.Replace(ZalrorenRes.bj, ZalrorenRes.gh).Replace(ZalrorenRes.ck, ZalrorenRes.FORWD_SLASH);
            // Example: a 342-character signature leaves remainder 2 and gets ZalrorenRes.skBA
            // appended; 343 characters leave 3 and get ZalrorenRes.EQ; remainder 0 needs nothing.
            // Remainder 1 is never valid base64, so FromBase64String throws and the method returns
            // null.
            switch (s.Length % 4)
            {
                case 2: s += ZalrorenRes.skBA; break;
                case 3: s += ZalrorenRes.EQ; break;
            }
            return Convert.FromBase64String(s);
        }
        catch { return null; }
    }

    // ----------------------------------------------------
    // Cek status lisensi
    // ----------------------------------------------------
    public static bool IsLicensed
    {
        // Goes through the same daily cache as CurrentLicense, so repeated reads are cheap but
        // reflect the last evaluation until the date changes or something clears the cache.
        get
        {
            var info = GetCurrentLicenseInfo();
            return info.IsActive;
        }
    }

    public static LicenseInfo CurrentLicense => GetCurrentLicenseInfo();

    // Aktivasi dari dialog lisensi: kode persetujuan, lalu status terkini
    public static LicenseInfo ActivateLicenseCode(string code)
    {
        // The bool from Activate is discarded; on success the cache was cleared and CurrentLicense
        // re-evaluates from the new file, while on failure the previously cached info comes back
        // unchanged.
        Activate(code);
        return CurrentLicense;
    }

    /// <summary>
    /// Shared result of the last evaluation; null means evaluate on the next read. Activate,
    /// Deactivate, ResetTrialTracking, ActivateTrial and the online revocation check set it to
    /// null.
    /// </summary>
    private static LicenseInfo? _cachedLicense;
    /// <summary>
    /// Local date on which _cachedLicense was computed; MinValue guarantees a mismatch on the first
    /// call.
    /// </summary>
    private static DateTime _cacheDate = DateTime.MinValue;


    // Simpan hasil verifikasi agar tidak berat saat dipanggil berkali-kali. Refresh setiap ganti hari.
    public static LicenseInfo GetCurrentLicenseInfo()
    {
        // A hit needs both a cached value and today's local date, so the first read after midnight
        // reruns every check, including the clock-file update, and DaysRemaining is recounted for
        // the new day.
        if (_cachedLicense != null && _cacheDate == DateTime.Today)
            return _cachedLicense;

        // Evaluasi ulang hanya jika baru pertama kali atau ganti hari
        _cachedLicense = EvaluateLicense();
        _cacheDate = DateTime.Today;
        return _cachedLicense;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure returns: local revocation, clock rollback,
    /// missing key file, then signature checks on the stored key. A PN or DEVpl key whose part
    /// count or date does not parse does not return from its branch; it falls through to the
    /// plain-hash comparison and, failing that, reports ZalrorenRes.invlke.
    /// </summary>
    private static LicenseInfo EvaluateLicense()
    {
        var info = new LicenseInfo();

        // Cek dengan revoke.lic
        if (IsRevokedLocally(out string? revokeReason))
        {
            info.IsActive = false;
            info.IsRevoked = true;
            info.Message = ZalrorenRes.marLic + revokeReason;
            return info;
        }

        // CheckClockTampering rewrites the stored stamp when it passes, so each evaluation moves
        // the reference time forward.
        if (CheckClockTampering())
        {
            info.IsActive = false;
            info.IsClockTampered = true;
            info.Message = ZalrorenRes.ClockTamp;
            return info;
        }

        if (!File.Exists(GetLicenseFile()))
        {
            info.IsActive = false;
            info.Message = ZalrorenRes.noKey;
            return info;
        }
    
        try
        {
            // The file holds base64 of the key text as written by Activate; plain key text here
            // fails FromBase64String and lands in the catch, producing ZalrorenRes.cek plus the
            // exception message.
            string usedKey = File.ReadAllText(GetLicenseFile()).Trim();

            string innerKeyText = Encoding.UTF8.GetString(Convert.FromBase64String(usedKey)).Trim();
            // Both fingerprints are computed because a signed key may be bound to either; the two
            // signature branches accept a match on either ID, while the plain-hash branch uses
            // only the volume-based ID.
            string rawMachineId = GetRawMachineId();
            string hwMachineId = GetPersistentHardwareId();

            bool isPn = innerKeyText.StartsWith(ZalrorenRes.PN, StringComparison.OrdinalIgnoreCase);

            if (isPn)
            {
                // Support 4 bagian karena kode punya dash: Prefix-TIER-EXPIRY-SIG
                string[] parts = innerKeyText.Split(new[] { '-' }, 4);
                if (parts.Length == 4)
                {
                    string tier = parts[1].ToUpper();
                    string expiry = parts[2];
                    string sigBase64 = parts[3];
                    // A signature that does not decode stops here with ZalrorenRes.SigBru instead
                    // of falling through to the other formats.
                    byte[]? signature = Base64UrlDecode(sigBase64);

                    if (signature == null)
                    {
                        info.IsActive = false;
                        info.Message = ZalrorenRes.SigBru;
                        return info;
                    }

                    // Coba verifikasi RSA dengan semua kombinasi ID (Persistent atau Low-Level)
                    string rsaData_persistent   = $"{hwMachineId}|{tier}|{expiry}";
                    // The signed text is ID, uppercased tier and expiry joined by '|'; the
                    // volume-based form is tried first and the registry-based form only when that
                    // fails.
                    string rsaData_rawId        = $"{rawMachineId}|{tier}|{expiry}";

                    bool isRsaValid = VerifyRsaSignature(rsaData_rawId, signature) || 
                                      VerifyRsaSignature(rsaData_persistent, signature);

                    // An unverified key returns with ZalrorenRes.ForgLic before any tier or date
                    // is copied into info.
                    if (!isRsaValid)
                    {
                        info.IsActive = false;
                        info.Message = ZalrorenRes.ForgLic;
                        return info;
                    }

                    // 🔥 TAMBAHAN PENTING: AMBIL TIER DULU SEBELUM CEK EXPIRY 
                    info.TierCode = tier;
                    // Listed tier codes map to display names from resources; an unlisted code
                    // still gets a name, ZalrorenRes.ZalrorenQe followed by the code.
                    info.TierName = tier switch
                    {
                        ZalrorenRes.hwidk   => ZalrorenRes.BZ,
                        ZalrorenRes.timebZ  => ZalrorenRes.ZWei,
                        ZalrorenRes.Bw      => ZalrorenRes.Bu,
                        ZalrorenRes.fam     => ZalrorenRes.tii,
                        ZalrorenRes.tierEnt => ZalrorenRes.entName,
                        ZalrorenRes.pd      => ZalrorenRes.pdrBED,
                        _                   => ZalrorenRes.ZalrorenQe + tier
                    };

                    // Cek apakah Lifetime
                    if (tier == ZalrorenRes.pd || expiry == ZalrorenRes.dteForLifetime)
                    {
                        info.IsActive = true;
                        info.DaysRemaining = 99999;
                        info.ExpiryDate = null;
                        info.Message = ZalrorenRes.LifeLicensed;
                        return info;
                    }

                    // Parse tanggal aktivasi
                    if (DateTime.TryParseExact(expiry, ZalrorenRes.strPas, null, System.Globalization.DateTimeStyles.None, out var expiryDate))
                    {
                        info.ExpiryDate = expiryDate;
                        DateTime todayObj = DateTime.Today;
                        // Whole days between expiry and today: expiry three days after today gives
                        // 3 and the key is active; expiry today gives 0, still active; expiry
                        // yesterday gives -1, reported as expired with DaysRemaining 0.
                        int daysLeft = (expiryDate.Date - todayObj).Days;

                        if (daysLeft < 0)
                        {
                            info.IsActive = false;
                            info.IsExpired = true;
                            info.DaysRemaining = 0;
                            info.Message = ZalrorenRes.Expire + expiryDate.ToString(ZalrorenRes.fmtID) + ZalrorenRes.KrnHrs;
                            return info;
                        }

                        info.IsActive = true;
                        info.DaysRemaining = daysLeft;
                        info.Message = ZalrorenRes.labal + info.TierName + ZalrorenRes.aktifSisa + daysLeft + ZalrorenRes.hri + expiryDate.ToString(ZalrorenRes.fmtID) + ZalrorenRes.RigCl;
                        return info;
                    }
                }
            }

            // Custom HMAC legacy format (PLQ0 terfragmentasi v2.0)
            else if (innerKeyText.StartsWith(ZalrorenRes.DEVpl, StringComparison.OrdinalIgnoreCase))
            {
                // Unlike the PN branch this split has no limit, so the text must contain exactly
                // three '-' characters; a fourth makes five parts and the key falls through to the
                // plain-hash check. The tier keeps the case of the stored text, which Activate
                // uppercased before saving.
                var parts = innerKeyText.Split('-');
                if (parts.Length == 4)
                {
                    string tierCode = parts[1];
                    string expiry   = parts[2];
                    string hmacSig  = parts[3];

                    // Coba verifikasi HMAC dengan Low-Level atau Persistent ID
                    string hmacPayload_persistent   = $"{hwMachineId}|{tierCode}|{expiry}|{ZalrorenRes.skHMAC}";
                    // Payload is ID, tier, expiry and ZalrorenRes.skHMAC joined by '|';
                    // CalculateHmac truncates to 12 characters and the comparison ignores case,
                    // trying the volume-based ID first.
                    string hmacPayload_rawId        = $"{rawMachineId}|{tierCode}|{expiry}|{ZalrorenRes.skHMAC}";

                    bool isValid = string.Equals(hmacSig, CalculateHmac(hmacPayload_rawId), StringComparison.OrdinalIgnoreCase) ||
                                   string.Equals(hmacSig, CalculateHmac(hmacPayload_persistent), StringComparison.OrdinalIgnoreCase);

                    if (!isValid)
                    {
                        info.IsActive = false;
                        info.Message = ZalrorenRes.ForgLic;
                        return info;
                    }

                    // 🔥 TAMBAHAN PENTING: AMBIL TIER DULU SEBELUM CEK EXPIRY
                    info.TierCode = tierCode;
                    info.TierName = tierCode switch
                    {
                        ZalrorenRes.hwidk   => ZalrorenRes.BZ,
                        ZalrorenRes.timebZ  => ZalrorenRes.ZWei,
                        ZalrorenRes.Bw      => ZalrorenRes.Bu,
                        ZalrorenRes.fam     => ZalrorenRes.tii,
                        ZalrorenRes.tierEnt => ZalrorenRes.entName,
                        ZalrorenRes.pd      => ZalrorenRes.pdrBED,
                        _                   => ZalrorenRes.ZalrorenQe + tierCode
                    };

                    // Cek apakah Lifetime
                    if (tierCode == ZalrorenRes.pd || expiry == ZalrorenRes.dteForLifetime)
                    {
                        info.IsActive = true;
                        info.DaysRemaining = 99999;
                        info.ExpiryDate = null;
                        info.Message = ZalrorenRes.LifeLicensedHw;
                        return info;
                    }

                    if (DateTime.TryParseExact(expiry, ZalrorenRes.strPas, null, System.Globalization.DateTimeStyles.None, out var expiryDate))
                    {
                        info.ExpiryDate = expiryDate;
                        DateTime todayObj = DateTime.Today;
                        // Same day count as the PN branch: 0 means the key ends today and is still
                        // active, a negative value means expired.
                        int daysLeft = (expiryDate.Date - todayObj).Days;

                        if (daysLeft < 0)
                        {
                            info.IsActive = false;
                            info.IsExpired = true;
                            info.DaysRemaining = 0;
                            // The trial tier ZalrorenRes.hwidk gets its own expiry wording; every
                            // other tier shares the generic expired message.
                            info.Message = tierCode == ZalrorenRes.hwidk
                                ? $"{ZalrorenRes.tryBerahir}{expiryDate.ToString(ZalrorenRes.fmtID)}{ZalrorenRes.tryHrs}"
                                : $"{ZalrorenRes.Expired}{expiryDate.ToString(ZalrorenRes.fmtID)}{ZalrorenRes.expHrs}";
                            return info;
                        }

                        info.IsActive = true;
                        info.DaysRemaining = daysLeft;

                        // A key ending today shows ZalrorenRes.berlakuHariIni instead of a zero
                        // count; for 4 days left the count 4 sits between ZalrorenRes.sisaPre and
                        // ZalrorenRes.hariTersisa.
                        string remainingInfo = daysLeft != 0
                            ? $"{ZalrorenRes.sisaPre}{daysLeft}{ZalrorenRes.hariTersisa}"
                            : ZalrorenRes.berlakuHariIni;

                        info.Message = tierCode == ZalrorenRes.hwidk
                            ? $"{ZalrorenRes.aktifPt}{remainingInfo}{ZalrorenRes.untilSep}{expiryDate.ToString(ZalrorenRes.fmtID)}{ZalrorenRes.RigCl}"
                            : $"{ZalrorenRes.aktv}{info.TierName}{ZalrorenRes.tinggi}{remainingInfo}{ZalrorenRes.untilSep}{expiryDate.ToString(ZalrorenRes.fmtID)}{ZalrorenRes.RigCl}";

                        return info;
                    }
                }
            }

            // Membandingkan hash key TANPA fingerprint terikat
            using var sha256 = SHA256.Create();
            // Plain key: SHA-256 of the volume-based ID plus ZalrorenRes.Secret, with the first 16
            // characters of the formatted digest split into four groups of 4 joined by
            // ZalrorenRes.bj. It carries no tier or date, so a match is reported as a lifetime
            // license.
            string simpleHash = BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(rawMachineId + ZalrorenRes.Secret)))
                                            .Replace(ZalrorenRes.bj, ZalrorenRes.bacl).ToUpper();
            string simpleKey = $"{simpleHash.Substring(0, 4)}{ZalrorenRes.bj}{simpleHash.Substring(4, 4)}{ZalrorenRes.bj}{simpleHash.Substring(8, 4)}{ZalrorenRes.bj}{simpleHash.Substring(12, 4)}";

            // Compared ignoring case against the whole decoded key text.
            if (string.Equals(innerKeyText, simpleKey, StringComparison.OrdinalIgnoreCase))
            {
                info.IsActive = true;
                info.TierCode = ZalrorenRes.pd;
                info.TierName = ZalrorenRes.perlLefR;
                info.DaysRemaining = 99999;
                info.Message = ZalrorenRes.common;
                return info;
            }

            // Reached when no format matched, including PN or DEVpl keys with a wrong part count
            // or an unparseable date.
            info.IsActive = false;
            info.Message = ZalrorenRes.invlke;
            return info;
        }
        catch (Exception ex)
        {
            // Any exception, such as bad base64 or a failed file read, makes the license inactive
            // and puts the exception message after ZalrorenRes.cek in Message.
            info.IsActive = false;
            info.Message = $"{ZalrorenRes.cek}{ex.Message}";
            return info;
        }
    }
    // ----------------------------------------------------
    // Proses Aktivasi Manual
    // ----------------------------------------------------
    public static bool Activate(string inputKey)
    {
        // Validates the key as typed, not base64, with the same three formats as EvaluateLicense,
        // but also refuses a key whose date has already passed. On success it writes base64 of a
        // normalised key so EvaluateLicense can decode it; any exception returns false.
        try
        {
            // Only surrounding whitespace is removed here; letter case is normalised per format
            // below.
            string usedKey = inputKey.Trim();
            string rawMachineId = GetRawMachineId();
            string hwMachineId = GetPersistentHardwareId();

            bool isValid = false;
            // Each branch replaces keyToSave with its normalised form, and it is written only when
            // isValid ends up true.
            string keyToSave = usedKey;

            // Cek format PN dengan kata kunci seri yang sama
            bool isPn = usedKey.StartsWith(ZalrorenRes.PN, StringComparison.OrdinalIgnoreCase);
            bool isPlq0 = usedKey.StartsWith(ZalrorenRes.DEVpl, StringComparison.OrdinalIgnoreCase);

            if (isPn)
            {
                string[] parts = usedKey.Split(new[] { '-' }, 4);
                if (parts.Length == 4)
                {
                    string tier = parts[1].ToUpper();
                    string expiry = parts[2];
                    string sigBase64 = parts[3].Trim();

                    byte[]? signature = Base64UrlDecode(sigBase64);
                    if (signature != null)
                    {
                        string rsaData_persistent = $"{hwMachineId}|{tier}|{expiry}";
                        string rsaData_rawId      = $"{rawMachineId}|{tier}|{expiry}";

                        bool isRsaValid = VerifyRsaSignature(rsaData_rawId, signature) || 
                                          VerifyRsaSignature(rsaData_persistent, signature);

                        if (isRsaValid)
                        {
                            bool isExpValid = false;
                            if (tier == ZalrorenRes.pd || expiry == ZalrorenRes.dteForLifetime)
                            {
                                isExpValid = true;
                            }
                            else if (DateTime.TryParseExact(expiry, ZalrorenRes.strPas, null, System.Globalization.DateTimeStyles.None, out var expDate))
                            {
                                // Expiry today passes because the comparison is >=, matching
                                // EvaluateLicense, which counts 0 days left as active; yesterday
                                // is refused.
                                if (expDate.Date >= DateTime.Today)
                                {
                                    isExpValid = true;
                                }
                            }

                            if (isExpValid)
                            {
                                isValid = true;
                            }
                        }
                    }

                    // The saved key is rebuilt from ZalrorenRes.PN, the uppercased tier, expiry
                    // and the trimmed signature, so the file carries the tier in the same case the
                    // signature was checked with.
                    keyToSave = ZalrorenRes.PN + tier + ZalrorenRes.bj + expiry + ZalrorenRes.bj + sigBase64;
                }
            }
            // Fallback ke HMAC Plq0 v2.0 (terfragmentasi)
            else if (isPlq0)
            {
                // The whole key is uppercased before splitting, and that uppercased text is what
                // gets saved, so EvaluateLicense later reads the same tier and signature that were
                // verified here.
                string inputUpper = usedKey.ToUpper();
                keyToSave = inputUpper;
                var parts = inputUpper.Split('-');
                if (parts.Length == 4)
                {
                    string tierCode = parts[1];
                    string expiry   = parts[2];
                    string hmacSig  = parts[3];

                    // Coba verifikasi HMAC dengan Low-Level atau Persistent ID
                    string hmacPayload_persistent   = $"{hwMachineId}|{tierCode}|{expiry}|{ZalrorenRes.skHMAC}";
                    string hmacPayload_rawId        = $"{rawMachineId}|{tierCode}|{expiry}|{ZalrorenRes.skHMAC}";

                    bool isValidHmac = string.Equals(hmacSig, CalculateHmac(hmacPayload_rawId), StringComparison.OrdinalIgnoreCase) ||
                                       string.Equals(hmacSig, CalculateHmac(hmacPayload_persistent), StringComparison.OrdinalIgnoreCase);

                    if (isValidHmac)
                    {
                        if (tierCode == ZalrorenRes.pd || expiry == ZalrorenRes.dteForLifetime)
                        {
                            isValid = true;
                        }
                        else
                        {
                            if (DateTime.TryParseExact(expiry, ZalrorenRes.strPas, null, System.Globalization.DateTimeStyles.None, out var expDate))
                            {
                                if (expDate.Date >= DateTime.Today)
                                {
                                    isValid = true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {

                // Uppercasing only normalises the stored text; the comparison below ignores case
                // anyway.
                string keyUpper = usedKey.ToUpper();
                keyToSave = keyUpper;

                using var sha256 = SHA256.Create();
                string simpleHash = BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(rawMachineId + ZalrorenRes.Secret)))
                                                .Replace(ZalrorenRes.bj, ZalrorenRes.bacl).ToUpper();
                string simpleKey = $"{simpleHash.Substring(0, 4)}{ZalrorenRes.bj}{simpleHash.Substring(4, 4)}{ZalrorenRes.bj}{simpleHash.Substring(8, 4)}{ZalrorenRes.bj}{simpleHash.Substring(12, 4)}";

                if (string.Equals(keyUpper, simpleKey, StringComparison.OrdinalIgnoreCase))
                {
                    isValid = true;
                }
            }

            if (isValid)
            {
                // Hapus tanda revoke lokal agar tidak bentrok dengan status aktif
                try
                {
                    // Removing the marker lets the next evaluation pass the revocation check; if a
                    // JSON revocation list still names this machine, IsRevokedLocally writes the
                    // marker again.
                    if (File.Exists(GetRevokeFile())) File.Delete(GetRevokeFile());
                }
                catch { }

                Directory.CreateDirectory(AppSettings.AppDataFolder);

                // 🔥 TULIS BASE64 AGAR BISA DIBACA BALIK OLEH GetCurrentLicenseInfo
                File.WriteAllText(GetLicenseFile(), Convert.ToBase64String(Encoding.UTF8.GetBytes(keyToSave)));
                // Stamping the clock at activation makes later rollback checks measure from this
                // moment.
                SaveSecureClock();
                _cachedLicense = null; // Paksa refresh cache
                // The upload runs on the thread pool without being awaited, so Activate returns
                // before it finishes and a network failure cannot change the result.
                Task.Run(() => SyncLicenseToSupabaseAsync());
                return true;
            }
        }
        catch { }
        return false;
    }

    // ----------------------------------------------------
    // Proses Hapus Lisensi
    // ----------------------------------------------------
    public static void Deactivate()
    {
        // Only the key file is removed; trial markers, the clock stamp and any revoke marker stay,
        // so a later trial or activation still faces those checks.
        try
        {
            if (File.Exists(GetLicenseFile()))
                File.Delete(GetLicenseFile());
        }
        catch { }
        // Cleared even if the delete failed, so the next read evaluates whatever is on disk, and
        // the upload below then reports that state.
        _cachedLicense = null;
        // Kosongkan lisensi di cloud
        Task.Run(() => SyncLicenseToSupabaseAsync());
    }

    // Alias untuk kompabilitas blok kode lama (Settings)
    public static void ClearLicense() => Deactivate();

    // Apakah lisensi tersimpan fisik pada mesin ini
    public static bool HasStoredLicense => File.Exists(GetLicenseFile());


    // ----------------------------------------------------
    // BERSIHKAN JEJAK TRIAL (RESET JEJAK)
    // ----------------------------------------------------

    public static void ResetTrialTracking()
    {
        // Clears the cache, then removes each trial marker that MarkTrialUsed writes plus the
        // revoke marker, each in its own try so one failure does not stop the others; the license
        // key file is left in place.
        _cachedLicense = null;
        // 1. Hapus dari Registry
        try
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZalrorenRes.UskqS, true))
            {
                // DeleteValue with false ignores a value that is already missing; the registry key
                // itself is kept.
                key?.DeleteValue(ZalrorenRes.UsedW, false);
                key?.DeleteValue(ZalrorenRes.UsedKf, false);
            }
        }
        catch { }

        // 2. Hapus dari file cache publik & private
        try
        {
            // Same per-user and machine-wide paths that MarkTrialUsed writes and CanActivateTrial
            // reads.
            string publicPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ZalrorenRes.slsh, ZalrorenRes.cach);
            if (File.Exists(publicPath)) File.Delete(publicPath);
        }  catch { }

        try
        {
            string machineGlobalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ZalrorenRes.slsh, ZalrorenRes.gUsed);
            if (File.Exists(machineGlobalPath)) File.Delete(machineGlobalPath);
        }
        catch { }

        // 3. Hapus file revoke lokal
        try
        {
            if (File.Exists(GetRevokeFile())) File.Delete(GetRevokeFile());
        }
        catch { }

        // 4. Reset catatan perangkat di cloud (Fire & forget)
        try
        {
            // The remote record is reset only on a developer machine or in dev mode; elsewhere
            // only local markers are removed. The ID is read before the background task starts.
            if (IsDevAuthorized() || IsDevMode)
            {
                string recordedIp = GetRawMachineId();
                _ = Task.Run(async () => {
                    try
                    {
                        using HttpClient client = new HttpClient();
                        client.Timeout = TimeSpan.FromSeconds(5);
                        client.DefaultRequestHeaders.Add(ZalrorenRes.api, ZalrorenRes.skAP);
                        client.DefaultRequestHeaders.Add(ZalrorenRes.ath, ZalrorenRes.athVal);
                        client.DefaultRequestHeaders.Add(ZalrorenRes.ref_, ZalrorenRes.DEV);

                        // Posts a row for this device_id with tier and hwid set to
                        // ZalrorenRes.STATU and is_dev false; CheckTrialClaimedOnlineAsync reads
                        // exactly the tier and dev flag of such rows.
                        var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(new
                        {
                            device_id = ZalrorenRes.idPre + recordedIp.ToLower() + ZalrorenRes.skV2,
                            is_dev = false,
                            tier = ZalrorenRes.STATU,
                            hwid = ZalrorenRes.STATU,
                            status = ZalrorenRes.skAG,
                            last_hwid_claim = DateTime.UtcNow.ToString(ZalrorenRes.pasISO)
                        }), Encoding.UTF8, ZalrorenRes.appJson);

                        await client.PostAsync(ZalrorenRes.upsertUrl, content);
                    }
                    catch { }
                });
            }
        }
        catch { }
    }

    // ----------------------------------------------------
    // Hash penanda trial untuk sebuah ID mesin
    // ----------------------------------------------------
    private static string GetHashTrial(string id)
    {
        // Full uppercase SHA-256 of the ID plus ZalrorenRes.SaLTTR, not truncated; both
        // fingerprints are hashed this way to form trial markers.
        using var sha = SHA256.Create();
        return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(id + ZalrorenRes.SaLTTR)))
                           .Replace(ZalrorenRes.bj, ZalrorenRes.bacl).ToUpper();
    }

    /// <summary>
    /// Allows a trial only when no marker for either fingerprint is found in the per-user registry,
    /// the per-user cache file or the machine-wide file, and no trial is currently active. Each
    /// store is read in its own try, so an unreadable store counts as unmarked; an exception
    /// outside those blocks answers false.
    /// </summary>
    public static bool CanActivateTrial()
    {
        try
        {
            var currentLicense = GetCurrentLicenseInfo();
            // A revoked machine is refused unless dev mode is on; in dev mode the markers are
            // ignored and the only test is that no non-trial license is active.
            if (currentLicense.IsRevoked && !IsDevMode) return false;

            if (IsDevMode) return !currentLicense.IsActive || currentLicense.IsTrial;

            string rawId = GetRawMachineId();
            string hwId = GetPersistentHardwareId();
            string tHash = GetHashTrial(rawId);
            string hwHash = GetHashTrial(hwId);

            // 1. Cek Registry per-user
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZalrorenRes.UskqS);
                if (key != null)
                {
                    string? val = key.GetValue(ZalrorenRes.UsedW) as string;
                    // UsedW is compared with both hashes and UsedKf only with the registry-ID
                    // hash, matching what MarkTrialUsed stores in each value.
                    if (string.Equals(val, tHash, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(val, hwHash, StringComparison.OrdinalIgnoreCase))
                        return false;

                    string? val2 = key.GetValue(ZalrorenRes.UsedKf) as string;
                    if (string.Equals(val2, hwHash, StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }
            catch { }

            // 2. Cek AppData per-user (persists)
            try
            {
                string userPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ZalrorenRes.slsh, ZalrorenRes.cach);
                if (File.Exists(userPath))
                {
                    string text = File.ReadAllText(userPath).Trim();
                    // Contains instead of equality, because this file holds both hashes joined by
                    // ZalrorenRes.strDot.
                    if (text.Contains(tHash, StringComparison.OrdinalIgnoreCase) ||
                        text.Contains(hwHash, StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }
            catch { }

            // 3. Cek ProgramData mesin global (persists across user profiles)
            try
            {
                string globalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ZalrorenRes.slsh, ZalrorenRes.gUsed);
                if (File.Exists(globalPath))
                {
                    string text = File.ReadAllText(globalPath).Trim();
                    // This file holds only the registry-ID hash, so a machine whose volume serial
                    // changed but whose registry values did not is still found here.
                    if (text.Contains(hwHash, StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }
            catch { }

            // 4. Cek jika lisensi sedang aktif sebagai Trial
            var info = GetCurrentLicenseInfo();
            // An active trial blocks a second one even when every marker is gone, for example
            // after ResetTrialTracking outside dev mode, which leaves the key file.
            if (info.IsTrial && info.IsActive)
                return false;

            return true;
        }
        catch { return false; }
    }

    // ----------------------------------------------------
    // Catat bahwa mesin ini telah menggunakan Akses Trial
    // ----------------------------------------------------
    private static void MarkTrialUsed(string rawId)
    {
        // Writes three markers: registry values UsedW with the volume-ID hash and UsedKf with the
        // registry-ID hash, the per-user file with both, and the machine-wide file with the
        // registry-ID hash only. Each write is independent, so a denied write to the shared folder
        // still leaves the other two.
        string hwId = GetPersistentHardwareId();
        string tHash = GetHashTrial(rawId);
        string hwHash = GetHashTrial(hwId);

        // 1. Tulis di Registry
        try
        {
            // CreateSubKey opens the key when it exists and creates it otherwise, so the first
            // trial on a profile can still record its marker.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ZalrorenRes.UskqS);
            key.SetValue(ZalrorenRes.UsedW, tHash);
            key.SetValue(ZalrorenRes.UsedKf, hwHash);
        }
        catch { }

        // 2. Tulis di AppData per-user
        try
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ZalrorenRes.slsh);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, ZalrorenRes.cach), tHash + ZalrorenRes.strDot + hwHash);
        }
        catch { }

        // 3. Tulis di ProgramData global (persists between reinstalls / user change)
        try
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ZalrorenRes.slsh);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, ZalrorenRes.gUsed), hwHash);
        }
        catch { }
    }

    // ----------------------------------------------------
    // Aktifkan 5 Hari Gratis (Tanpa Login)
    // ----------------------------------------------------
    public static (bool success, string message) ActivateTrial(int days = 5)
    {
        // Order: revocation, local markers, the online claim check, then key generation and
        // Activate. Markers are written only after Activate succeeds, so a failed activation
        // leaves the trial unused.
        try
        {
            // Reset state lama sebelum evaluasi baru
            if (IsDevMode)
            {
                // In dev mode every trial marker and the cache are cleared first, so the checks
                // below start from an unmarked state.
                ResetTrialTracking();
                _cachedLicense = null;
            }

            // Cek revoke.lic agar device yang di-revoke tidak bisa klaim trial lagi
            if (GetCurrentLicenseInfo().IsRevoked && !IsDevMode)
            {
                return (false, ZalrorenRes.lockRdm);
            }

            // Verifikasi apakah trial sudah pernah digunakan
            if (!CanActivateTrial())
            {
                return (false, ZalrorenRes.hbsTrE);
            }

            string rawId = GetRawMachineId();
            string hwId = GetPersistentHardwareId();

            if (!IsDevMode)
            {
                try
                {
                    // Waits at most 3 seconds on the online check, blocking the calling thread; a
                    // timeout, failed request or exception counts as not claimed and the trial
                    // proceeds. The request has its own 5-second timeout and may keep running
                    // after this wait gives up.
                    var claimTask = CheckTrialClaimedOnlineAsync(rawId, hwId);
                    if (claimTask.Wait(TimeSpan.FromSeconds(3)))
                    {
                        if (claimTask.Result)
                        {
                            return (false, ZalrorenRes.noHwRg);
                        }
                    }
                }
                catch { }
            }

            // Buat kuncinya
            DateTime expDate = DateTime.Today.AddDays(days);
            // The key is bound to the volume-based ID with tier ZalrorenRes.hwidk. With the
            // default 5 days, EvaluateLicense reports 5 days remaining today and keeps the key
            // active through the expiry day itself.
            string trialKey = GenerateKey(rawId, ZalrorenRes.hwidk, expDate);

            // Aktivasi secara lokal
            bool ok = Activate(trialKey);
            if (ok)
            {
                if (!IsDevMode)
                {
                    MarkTrialUsed(rawId);
                }

                // Sinkronisasi status ke Supabase cloud (Fire & Forget)
                _cachedLicense = null;
                // Activate already started one upload; this one starts after MarkTrialUsed has
                // run, so its CanActivateTrial call sees the new markers and reports the trial as
                // claimed.
                Task.Run(() => SyncLicenseToSupabaseAsync());
                return (true, $"{ZalrorenRes.AkvFr}{days}{ZalrorenRes.hriDh}{expDate.ToString(ZalrorenRes.fmtID)}{ZalrorenRes.strEx}");
            }
            return (false, ZalrorenRes.FaldSt);
        }
        catch (Exception ex)
        {
            // Exceptions come back as a failed tuple carrying the message text instead of
            // propagating.
            return (false, $"{ZalrorenRes.Eror}{ex.Message}");
        }
    }

    // ----------------------------------------------------
    // Anti Clock Tampering & Time Rewind
    // ----------------------------------------------------
    private static bool CheckClockTampering()
    {
        // Compares now with the last stamp written by SaveSecureClock. A missing, malformed or
        // unparseable file is rewritten and counts as no tampering; only a mismatched check value
        // or a clock more than one hour behind the stamp reports tampering, and a passing check
        // rewrites the stamp with the current time.
        try
        {

            DateTime nowUtc = DateTime.UtcNow;

            if (!File.Exists(GetClockFile()))
            {
                SaveSecureClock();
                return false;
            }

            string[] parts = File.ReadAllText(GetClockFile()).Trim().Split('|');
            if (parts.Length == 2)
            {
                if (long.TryParse(parts[0], out long savedTicks))
                {
                    // Example: stamp at 10:00 UTC; now 09:30 passes thanks to the one-hour
                    // tolerance, now 08:59 fails. While it fails the stamp is not rewritten, so
                    // the license stays blocked until the clock reaches 09:00 again.
                    DateTime lastUsedUtc = new DateTime(savedTicks, DateTimeKind.Utc);
                    // The check value is the ticks XORed with a fixed constant and formatted with
                    // ZalrorenRes.Ic; editing the ticks without recomputing it makes the two
                    // strings differ.
                    string savedHash = (savedTicks ^ 0x55AA55AAL).ToString(ZalrorenRes.Ic);

                    // Cek integritas hash
                    if (!string.Equals(parts[1], savedHash, StringComparison.OrdinalIgnoreCase))
                        return true;

                    // Cek apakah jam mundur lebih dari 1 jam (toleransi zona waktu / timezone shift)
                    if (nowUtc < lastUsedUtc.AddHours(-1))
                        return true;
                }
            }

            // Also reached when the file has the wrong number of parts or the ticks do not parse;
            // the rewrite replaces the bad stamp and the check passes.
            SaveSecureClock();
            return false;
        }
        catch { return false; }
    }

    private static void SaveSecureClock()
    {
        try
        {
            // Only UTC ticks are stored, so time-zone and daylight-saving changes do not move the
            // stamp.
            Directory.CreateDirectory(AppSettings.AppDataFolder);
            long nowTicks = DateTime.UtcNow.Ticks;
            string nowHash = (nowTicks ^ 0x55AA55AAL).ToString(ZalrorenRes.Ic);
            File.WriteAllText(GetClockFile(), $"{nowTicks}|{nowHash}");
        }
        catch { }
    }

    /// <summary>
    /// Returns true when the remote table has a row for this device flagged as developer or whose
    /// tier is the trial tier ZalrorenRes.hwidk. A timeout, non-success status, non-array body or a
    /// dev flag that is not a JSON boolean, which makes GetBoolean throw, all yield false, letting
    /// the trial go ahead.
    /// </summary>
    public static async Task<bool> CheckTrialClaimedOnlineAsync(string rawId, string hwId)
    {
        try
        {
            using HttpClient client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(5);
            client.DefaultRequestHeaders.Add(ZalrorenRes.api, ZalrorenRes.skAP);
            client.DefaultRequestHeaders.Add(ZalrorenRes.ath, ZalrorenRes.athVal);

            // Cek keberadaan klaim trial di active_licenses
            string url = $"{ZalrorenRes.rest}{ZalrorenRes.Evc}{Uri.EscapeDataString(rawId)}{ZalrorenRes.FltrID}{Uri.EscapeDataString(hwId)}{ZalrorenRes.relD}{rawId.ToLower()}{ZalrorenRes.skBX}";
            var response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                string respJson = await response.Content.ReadAsStringAsync();
                using var doc = System.Text.Json.JsonDocument.Parse(respJson);

                if (doc.RootElement.ValueKind == System.Text.Json.JsonValueKind.Array)
                {
                    foreach (var item in doc.RootElement.EnumerateArray())
                    {
                        // Jika mesin ini tercatat sebagai Dev, JANGAN klaim trial!
                        if (item.TryGetProperty(ZalrorenRes.isV, out var isDevCheck) && isDevCheck.GetBoolean())
                        {
                            // A developer row counts as claimed, so no trial key is issued on a
                            // developer machine that already has a record.
                            return true; // Anggap sudah klaim agar sistem mengabaikan trial
                        }

                        // Jika tier sudah tercatat sebagai HWID (Trial) maka mesin ini sudah mengklaim trial
                        if (item.TryGetProperty(ZalrorenRes.tierkl, out var tierEl))
                        {
                            string? tierVal = tierEl.GetString();
                            if (string.Equals(tierVal, ZalrorenRes.hwidk, StringComparison.OrdinalIgnoreCase))
                                return true;
                        }
                    }
                }
            }
        }
        catch { }
        return false; // Default aman: izinkan trial
    }

    // ----------------------------------------------------
    // Cloud Sync License to Supabase
    // ----------------------------------------------------
    public static async Task SyncLicenseToSupabaseAsync()
    {
        // Builds one row describing this device from the current evaluation and the stored key and
        // upserts it with a 6-second timeout. Most callers start it unawaited, so every failure is
        // swallowed and nothing is retried.
        try
        {
            // Reads through the cache; the callers clear it before starting this task, so the row
            // reflects the state they just wrote.
            var info = GetCurrentLicenseInfo();
            string rawId = GetRawMachineId();
            string hwId  = GetPersistentHardwareId();

            string statusVal = ZalrorenRes.bacl;
            if (File.Exists(GetLicenseFile()))
            {
                try
                {
                    string keyTxt = File.ReadAllText(GetLicenseFile()).Trim();
                    // The decoded stored key, uppercased, becomes the hwid field; if statusVal
                    // ends up empty, hwid falls back to ZalrorenRes.og when active or
                    // ZalrorenRes.skAG otherwise.
                    statusVal = Encoding.UTF8.GetString(Convert.FromBase64String(keyTxt)).Trim().ToUpper();
                }
                catch
                {
                    // fallback
                }
            }

            // CanActivateTrial re-reads all three marker stores, so a machine whose trial is
            // marked, or that runs a trial now, is reported as having claimed one.
            bool recordTrialFp = !CanActivateTrial() || info.IsTrial;

            // Precedence is revoked, then expired, then active, else ZalrorenRes.STATU; a revoked
            // machine with an unexpired key is still sent as revoked.
            string licenseStatus = info.IsRevoked ? ZalrorenRes.stRevoked
                                 : info.IsExpired ? ZalrorenRes.stExpired
                                 : info.IsActive ? ZalrorenRes.stActive
                                 : ZalrorenRes.STATU;

            // trial_date and license_start_date use the key file's UTC creation time, or now when
            // the file is missing; license_end_date is null for lifetime keys because ExpiryDate
            // is null there.
            var payload = new
            {
                device_id = ZalrorenRes.idPre + rawId.ToLower() + ZalrorenRes.skV2,
                device_name = Environment.MachineName + ZalrorenRes.devSep + Environment.UserName,
                tier = string.IsNullOrEmpty(info.TierCode) || info.TierCode == ZalrorenRes.ht ? ZalrorenRes.STATU : info.TierCode,
                hwid = string.IsNullOrEmpty(statusVal) ? (info.IsActive ? ZalrorenRes.og : ZalrorenRes.skAG) : statusVal,
                type = ZalrorenRes.skAE,
                status = licenseStatus,
                trial_claimed = recordTrialFp,
                trial_date = recordTrialFp ? (File.Exists(GetLicenseFile()) ? File.GetCreationTimeUtc(GetLicenseFile()).ToString(ZalrorenRes.pasISO) : DateTime.UtcNow.ToString(ZalrorenRes.pasISO)) : null,
                license_start_date = File.Exists(GetLicenseFile()) ? File.GetCreationTimeUtc(GetLicenseFile()).ToString(ZalrorenRes.pasISO) : DateTime.UtcNow.ToString(ZalrorenRes.pasISO),
                license_end_date = info.ExpiryDate.HasValue ? info.ExpiryDate.Value.ToString(ZalrorenRes.fmtKeys) : null,
                is_claimed = 1,
                status_raw = new[] { rawId, hwId },
                raw_hw = rawId,
                endpoint = ZalrorenRes.LclEP + Environment.OSVersion.VersionString + ZalrorenRes.vrPNC,
                last_active = DateTime.UtcNow.ToString(ZalrorenRes.pasISO),
                last_sync = DateTime.UtcNow.ToString(ZalrorenRes.pasISO)
            };

            using HttpClient client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(6);

            client.DefaultRequestHeaders.Add(ZalrorenRes.api, ZalrorenRes.skAP);
            client.DefaultRequestHeaders.Add(ZalrorenRes.ath, ZalrorenRes.athVal);
            client.DefaultRequestHeaders.Add(ZalrorenRes.ref_, ZalrorenRes.DEV);

            string syncUrl = ZalrorenRes.upsertUrl;
            var activeContent = new StringContent(System.Text.Json.JsonSerializer.Serialize(payload), System.Text.Encoding.UTF8, ZalrorenRes.appJson);
            await client.PostAsync(syncUrl, activeContent);
        }
        catch { }
    }


    // ----------------------------------------------------
    // Cek lisensi yang direvoke harus dicek dengan cepat dan tepat
    // ----------------------------------------------------
    public static bool IsRevokedLocally(out string? reason)
    {
        // Two sources: the local revoke marker, checked first, and JSON revocation lists in three
        // fixed locations. A list entry naming either fingerprint with its revoked flag true is
        // copied into the marker, so later calls take the fast path. An exception anywhere in the
        // list scan, such as malformed JSON in the first file found, ends the scan and answers
        // false.
        reason = null;


        // Cek apakah device ini punya file revoke.lic (lokal, paling cepat)
        try
        {
            if (File.Exists(GetRevokeFile()))
            {
                string content = File.ReadAllText(GetRevokeFile(), Encoding.UTF8).Trim();
                // An empty marker file still means revoked; only the reason falls back to
                // ZalrorenRes.RBys.
                reason = string.IsNullOrWhiteSpace(content) ? ZalrorenRes.RBys : content;
                return true;
            }
        }
        catch { }

        // Cek dari revoked_devices.json
        try
        {
            string[] revokePaths = new[]
            {
                Path.Combine(AppContext.BaseDirectory, ZalrorenRes.RFDevJ),
                Path.Combine(AppContext.BaseDirectory, ZalrorenRes.cfBF, ZalrorenRes.RFDevJ),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ZalrorenRes.slsh, ZalrorenRes.cfBF, ZalrorenRes.RFDevJ)
            };

            string rawMachineId = GetRawMachineId();
            string hwMachineId = GetPersistentHardwareId();

            // Locations are searched in order: next to the executable, in its ZalrorenRes.cfBF
            // subfolder, then under roaming application data; the first matching entry returns.
            foreach (var p in revokePaths)
            {
                if (File.Exists(p))
                {
                    using var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(p, Encoding.UTF8));
                    if (doc.RootElement.ValueKind == System.Text.Json.JsonValueKind.Array)
                    {
                        foreach (var item in doc.RootElement.EnumerateArray())
                        {
                            if (item.TryGetProperty(ZalrorenRes.SDev, out var deviceEl))
                            {
                                // Compared ignoring case with both IDs; GetString throws for a
                                // non-string device field, which ends the whole scan through the
                                // outer catch.
                                if (string.Equals(deviceEl.GetString(), rawMachineId, StringComparison.OrdinalIgnoreCase) ||
                                    string.Equals(deviceEl.GetString(), hwMachineId, StringComparison.OrdinalIgnoreCase))
                                {
                                    // The revoked flag must be JSON true; false or a missing flag
                                    // does not revoke, and any other kind throws in GetBoolean and
                                    // ends the scan.
                                    if (item.TryGetProperty(ZalrorenRes.SRev, out var revEl) && revEl.GetBoolean())
                                    {
                                        reason = item.TryGetProperty(ZalrorenRes.DRev, out var rDesc) ? rDesc.GetString() : null;
                                        if (string.IsNullOrWhiteSpace(reason)) reason = ZalrorenRes.SRPlan;

                                        try
                                        {
                                            // Writing the marker keeps the revocation even if the
                                            // list file later disappears; a failed write is
                                            // ignored and this call still reports revoked.
                                            Directory.CreateDirectory(Path.GetDirectoryName(GetRevokeFile())!);
                                            File.WriteAllText(GetRevokeFile(), reason, Encoding.UTF8);
                                        }
                                        catch { }
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        catch { }

        return false;
    }

    // ----------------------------------------------------
    // Cek revoke secara Online
    // ----------------------------------------------------
    public static async Task<bool> CheckOnlineRevocationAsync()
    {
        // Two remote sources in order. The per-device record can both revoke, by writing the
        // marker, and lift a local revocation, by deleting it; the URL from the config file can
        // only revoke. Each state change clears the cache and raises LicenseChanged on whatever
        // thread runs this continuation, so handlers that touch UI must marshal themselves.
        try
        {
            string rawMachineId = GetRawMachineId();
            string hwMachineId  = GetPersistentHardwareId();

            // PRIORITAS 1: Cek revoked_devices dulu (critical — 6s timeout)
            try
            {
                using var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(6);
                client.DefaultRequestHeaders.Add(ZalrorenRes.api, ZalrorenRes.skAP);
                client.DefaultRequestHeaders.Add(ZalrorenRes.ath, ZalrorenRes.athVal);

                string revokeUrl = $"{ZalrorenRes.rest}{ZalrorenRes.Evc}{Uri.EscapeDataString(rawMachineId)}{ZalrorenRes.FltrID}{Uri.EscapeDataString(hwMachineId)}{ZalrorenRes.relD}{rawMachineId.ToLower()}{ZalrorenRes.revSuffix}";
                var revokeResp = await client.GetAsync(revokeUrl);

                if (revokeResp.IsSuccessStatusCode)
                {
                    string revokeJson = await revokeResp.Content.ReadAsStringAsync();
                    using var doc = System.Text.Json.JsonDocument.Parse(revokeJson);
                    // Only the first row is read; an empty array or a non-array body changes
                    // nothing and the check moves on to the second source.
                    if (doc.RootElement.ValueKind == System.Text.Json.JsonValueKind.Array && doc.RootElement.GetArrayLength() > 0)
                    {
                        var item = doc.RootElement[0];
                        string recordStatus = item.TryGetProperty(ZalrorenRes.statKey, out var d) ? d.GetString() ?? ZalrorenRes.bacl : ZalrorenRes.bacl;
                        string hwid = item.TryGetProperty(ZalrorenRes.hwidKey, out var h) ? h.GetString() ?? ZalrorenRes.bacl : ZalrorenRes.bacl;

                        string localRawId = ZalrorenRes.bacl;
                        if (File.Exists(GetLicenseFile()))
                        {
                            try
                            {
                                string curTxt = File.ReadAllText(GetLicenseFile()).Trim();
                                // localRawId holds the decoded stored key, uppercased, the same
                                // text the upload sends as hwid, so it can be compared with the
                                // record's hwid field.
                                localRawId = Encoding.UTF8.GetString(Convert.FromBase64String(curTxt)).Trim().ToUpper();
                            }
                            catch { }
                        }

                        if (string.Equals(recordStatus, ZalrorenRes.stRevoked, StringComparison.OrdinalIgnoreCase))
                        {
                            // A revoked record whose hwid differs from the key stored here, with
                            // no local marker present, is treated as describing another key: the
                            // current state is uploaded over it and nothing is revoked. Example:
                            // the record revokes key A, but key B is now stored, so B stays
                            // active.
                            if (!string.IsNullOrEmpty(localRawId) && !string.Equals(localRawId, hwid, StringComparison.OrdinalIgnoreCase) && !File.Exists(GetRevokeFile()))
                            {
                                _ = Task.Run(() => SyncLicenseToSupabaseAsync());
                                return false;
                            }

                            // The marker gets the fixed reason ZalrorenRes.regMch, so local
                            // evaluation stays revoked without a network.
                            string newRevokeContent = ZalrorenRes.regMch;
                            try
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(GetRevokeFile())!);
                                File.WriteAllText(GetRevokeFile(), newRevokeContent, Encoding.UTF8);
                            }
                            catch { }

                            // The cache is cleared before the event fires, so handlers reading
                            // CurrentLicense see the revoked state.
                            _cachedLicense = null;
                            LicenseChanged?.Invoke();

                            // Reports status, reason and time back to the same table without being
                            // awaited.
                            _ = Task.Run(async () =>
                            {
                                try
                                {
                                    using HttpClient reportClient = new HttpClient();
                                    reportClient.Timeout = TimeSpan.FromSeconds(5);
                                    reportClient.DefaultRequestHeaders.Add(ZalrorenRes.api, ZalrorenRes.skAP);
                                    reportClient.DefaultRequestHeaders.Add(ZalrorenRes.ath, ZalrorenRes.athVal);
                                    reportClient.DefaultRequestHeaders.Add(ZalrorenRes.ref_, ZalrorenRes.DEV);

                                    var reportContent = new StringContent(System.Text.Json.JsonSerializer.Serialize(new
                                    {
                                        device_id = ZalrorenRes.idPre + rawMachineId.ToLower() + ZalrorenRes.skV2,
                                        status = ZalrorenRes.stRevoked,
                                        revoke_reason = ZalrorenRes.revReason,
                                        revoked_at = DateTime.UtcNow.ToString(ZalrorenRes.pasISO),
                                        last_sync = DateTime.UtcNow.ToString(ZalrorenRes.pasISO)
                                    }), Encoding.UTF8, ZalrorenRes.appJson);

                                    await reportClient.PostAsync(ZalrorenRes.upsertUrl, reportContent);
                                }
                                catch { }
                            });
                            // A revocation found here returns without consulting the second
                            // source.
                            return true;
                        }
                        else
                        {
                            // A record that is not revoked lifts an existing local marker; a JSON
                            // revocation list naming this machine would write it again on the next
                            // evaluation.
                            if (File.Exists(GetRevokeFile()))
                            {
                                try { File.Delete(GetRevokeFile()); } catch { }
                                _cachedLicense = null;
                                LicenseChanged?.Invoke();
                            }
                        }
                    }
                }
            }
            catch { }

            // PRIORITAS 2: Fallback license_revocation_logs (lebih lama — 8s timeout terpisah)
            try
            {
                // Separate client with an 8-second timeout, so a slow first stage does not shorten
                // this request.
                using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true });
                client.Timeout = TimeSpan.FromSeconds(8);
                string? baseUrl = GetOnlineMasterLicensesUrl();
                // Without a configured URL the second stage is skipped and false is returned, even
                // if the first stage just lifted a marker.
                if (string.IsNullOrWhiteSpace(baseUrl)) return false;

                // Base URL plus ZalrorenRes.ltr and the escaped volume-based ID; the
                // registry-based ID is not sent.
                string fetchUrl = $"{baseUrl}{ZalrorenRes.ltr}{Uri.EscapeDataString(rawMachineId)}";

                var response = await client.GetAsync(fetchUrl);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    using var doc = System.Text.Json.JsonDocument.Parse(json);
                    if (doc.RootElement.TryGetProperty(ZalrorenRes.Irev, out var revokeEl))
                    {
                        // Accepts JSON true or a string that bool.TryParse reads as true, which
                        // ignores case; false, other strings and numbers do not revoke.
                        bool isRevoked = revokeEl.ValueKind == System.Text.Json.JsonValueKind.True ||
                                         (revokeEl.ValueKind == System.Text.Json.JsonValueKind.String && 
                                          bool.TryParse(revokeEl.GetString(), out bool b) && b);

                        if (isRevoked)
                        {
                            string desc = doc.RootElement.TryGetProperty(ZalrorenRes.descKey, out var descEl) ? descEl.GetString() ?? ZalrorenRes.bacl : ZalrorenRes.bacl;
                            // An empty or missing description is replaced with ZalrorenRes.SRCloud
                            // before it is written to the marker.
                            if (string.IsNullOrWhiteSpace(desc)) desc = ZalrorenRes.SRCloud;

                            try
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(GetRevokeFile())!);
                                File.WriteAllText(GetRevokeFile(), desc, Encoding.UTF8);
                            }
                            catch { }

                            _cachedLicense = null;
                            LicenseChanged?.Invoke();

                            return true;
                        }
                    }
                }
            }
            catch { }
        }
        catch { }

        return false;
    }

    /// <summary>
    /// Keyed hash shared by the DEVpl verifiers; the formatted digest is cut to its first 12
    /// characters and uppercased, the same truncation GenerateKey applies.
    /// </summary>
    private static string CalculateHmac(string payload)
    {
        using var hmac = new HMACSHA256(hmacKey);
        return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload)))
                            .Replace(ZalrorenRes.bj, ZalrorenRes.bacl).Substring(0, 12).ToUpper();
    }

    /// <summary>
    /// Searches four config locations in order and returns the first ZalrorenRes.SCloud value whose
    /// trimmed text starts with ZalrorenRes.httPN. A file lacking the property or holding another
    /// value is skipped, but malformed JSON or a non-string value throws and ends the search with
    /// null, so later paths are not tried.
    /// </summary>
    private static string? GetOnlineMasterLicensesUrl()
    {
        try
        {
            string[] possiblePaths = new[]
            {
                Path.Combine(AppContext.BaseDirectory, ZalrorenRes.SConf),
                Path.Combine(AppContext.BaseDirectory, ZalrorenRes.cfBF, ZalrorenRes.SConf),
                Path.Combine(AppSettings.AppDataFolder, ZalrorenRes.SConf),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ZalrorenRes.slsh, ZalrorenRes.cfBF, ZalrorenRes.SConf)
            };

            foreach (var p in possiblePaths)
            {
                if (File.Exists(p))
                {
                    string jsonText = File.ReadAllText(p, Encoding.UTF8);
                    using var doc = System.Text.Json.JsonDocument.Parse(jsonText);
                    if (doc.RootElement.TryGetProperty(ZalrorenRes.SCloud, out var urlEl))
                    {
                        string url = urlEl.GetString()?.Trim() ?? ZalrorenRes.bacl;
                        if (!string.IsNullOrEmpty(url) && url.StartsWith(ZalrorenRes.httPN, StringComparison.OrdinalIgnoreCase))
                        {
                            return url;
                        }
                    }
                }
            }
        }
        catch { }

        return null;
    }
}
