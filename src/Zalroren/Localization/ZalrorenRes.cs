namespace Zalroren.Services;

/// <summary>
/// Names, formats, addresses and texts of <see cref="LicenseService"/> (its only user).
/// The secrets of the original build are lost: the salts below are placeholders of this build, so no key made for
/// another build verifies here, and no developer id or code matches a machine. The licence server is unreachable
/// on purpose (a closed port on this machine), so every online call fails fast and is skipped.
/// </summary>
internal static class ZalrorenRes
{
    // ---- separators and encodings as the checks read them
    public const string bacl = "";
    public const string bj = "-";          // hex separator of BitConverter, and the key part separator
    public const string strDot = "|";      // payload separator; the verifier joins with a literal '|'
    public const string gh = "+";          // base64url '-' -> base64 '+'
    public const string ck = "_";          // base64url '_' -> base64 '/'
    public const string FORWD_SLASH = "/";
    public const string skBA = "==";
    public const string EQ = "=";
    public const string Ic = "X";          // hex number format
    public const string strPas = "yyyyMMdd";   // expiry inside a key (no '-')
    public const string fmtID = "dd/MM/yyyy";  // expiry shown to the user
    public const string fmtKeys = "yyyy-MM-dd";
    public const string pasISO = "o";
    public const string dteForLifetime = "LIFETIME";

    // ---- key prefixes and tier codes (upper case: keys are upper-cased before they are checked)
    public const string PN = "PN-";        // RSA-signed key: PN-TIER-EXPIRY-SIGNATURE
    public const string DEVpl = "PLQ0-";   // HMAC key: PLQ0-TIER-EXPIRY-HMAC12
    public const string hwidk = "HWID";    // trial tier (AppText.LicenseTrialTier points here)
    public const string timebZ = "TIMED";
    public const string Bw = "PRO";
    public const string fam = "FAMILY";
    public const string tierEnt = "ENTERPRISE";
    public const string pd = "PERMANENT";
    public const string STATU = "NONE";
    public const string ht = "trial";      // the tier of a LicenseInfo that read no key (its default)

    // ---- tier names
    public const string BZ = "Dùng thử";
    public const string ZWei = "Có thời hạn";
    public const string Bu = "Chuyên nghiệp";
    public const string tii = "Gia đình";
    public const string entName = "Doanh nghiệp";
    public const string pdrBED = "Vĩnh viễn";
    public const string perlLefR = "Vĩnh viễn";
    public const string ZalrorenQe = "Zalroren ";

    // ---- machine id
    public const string locd = @"C:\";
    public const string bksl = @"\";
    public const string cw = "00000000";
    public const string hwTag = "HW";
    public const string hwPre = hwTag + strDot;
    public const string DEVDEV = "DEV";
    public const string BH = "MC";
    public const string bios = @"HARDWARE\DESCRIPTION\System\BIOS";
    public const string smbios = "SystemProductName";
    public const string bk = "BaseBoardProduct";
    public const string syman = "SystemManufacturer";
    public const string bg = "BIOSReleaseDate";
    public const string cryp = @"SOFTWARE\Microsoft\Cryptography";
    public const string windu = "MachineGuid";
    public const string wdf = "ProductId";
    public const string dtf = "InstallDate";

    // ---- developer ids: none (these match no machine id and no request code)
    public const string devId1 = "NO-DEV-ID-1";
    public const string devId2 = "NO-DEV-ID-2";
    public const string cer = "NO-DEV-CODE";

    // ---- secrets of this build (placeholders; the original ones are lost)
    public const string hmacSalt = "<HMAC_SALT>";   // = LicenseService.hmacSaltText
    public const string skHMAC = "<HMAC_SECRET>";
    public const string Secret = "<SIMPLE_KEY_SECRET>";
    public const string SaLTTR = "<TRIAL_SALT>";
    public const string ser = "<HWID_SALT>";
    public const string FP = "<VOLUME_SALT>";
    // = LicenseService.embeddedPublicKey
    public const string rsaPub = "<RSAKeyValue><Modulus>th3r8CFJGyGl4oNuB+0oY1SVF1sF3uZp3WHje0pIBw9VgtQf8Bd02fygzca4qnrSdOwqv9BIoZaw8OFmsUpwu1sMiYs5pNcNYlc+ZvaghJY1933F2O2C9imBg9DltMePOYc4dix9iajsx6U/OL5tMNqDiHYn5/PW8Cf5R1SdbgEHifeGAf3sZWBUALCh3LapeyljV8TvhvsHmmdYMsjT4Ma7fPFupLy+CXcF1WdFJNnkUQ7g/N+fipUHLood5BWDXVBecVneib7QEu3yUXVOEbTcdrFBit/cstMPL0V1kV4MK+VzvSzRY9b+Gj7n8UcIliVrtEjTWs+MmtlfGmYTeQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    // ---- files, folders and registry marks
    public const string lic = "license.lic";
    public const string clk = "clock.dat";
    public const string rev = "revoke.lic";
    public const string slsh = "Zalroren";
    public const string cach = "usage.cache";
    public const string gUsed = "usage.dat";
    public const string cfBF = "config";
    public const string RFDevJ = "revoked_devices.json";
    public const string SConf = "license_config.json";
    public const string UskqS = @"Software\Zalroren\Usage";
    public const string UsedW = "TrialMark";
    public const string UsedKf = "TrialMarkHw";

    // ---- JSON keys
    public const string SDev = "device_id";
    public const string SRev = "revoked";
    public const string DRev = "reason";
    public const string isV = "is_dev";
    public const string tierkl = "tier";
    public const string statKey = "status";
    public const string hwidKey = "hwid";
    public const string Irev = "is_revoked";
    public const string descKey = "description";
    public const string SCloud = "revocation_url";

    // ---- licence server (unreachable: nothing listens on this port)
    public const string rest = "http://127.0.0.1:9/rest/v1/";
    public const string upsertUrl = rest + "active_licenses?on_conflict=device_id";
    public const string idPre = "zr_";
    public const string skV2 = "_v2";
    public const string Evc = "active_licenses?or=(raw_hw.eq.";
    public const string FltrID = ",raw_hw.eq.";
    public const string relD = ",device_id.eq." + idPre;
    public const string revSuffix = skV2 + ")&select=" + statKey + "," + hwidKey;
    public const string skBX = skV2 + ")&select=" + isV + "," + tierkl;
    public const string ltr = "?device_id=";
    public const string httPN = "http";
    public const string api = "apikey";
    public const string skAP = "SUPABASE_PUBLISHABLE_KEY";
    public const string ath = "Authorization";
    public const string athVal = "Bearer " + skAP;
    public const string ref_ = "Prefer";
    public const string DEV = "resolution=merge-duplicates";
    public const string appJson = "application/json";
    public const string stRevoked = "revoked";
    public const string stExpired = "expired";
    public const string stActive = "active";
    public const string og = "LICENSED";
    public const string skAG = "cleared";
    public const string skAE = "desktop";
    public const string devSep = @"\";
    public const string LclEP = "desktop: ";
    public const string vrPNC = " (Zalroren " + UpdateService.CurrentVersion + ")";
    public const string revReason = "Thu hồi trên máy chủ";

    // ---- messages
    public const string marLic = "Giấy phép đã bị thu hồi: ";
    public const string RBys = "không rõ lý do";
    public const string SRPlan = "thiết bị nằm trong danh sách thu hồi";
    public const string SRCloud = "thu hồi trên máy chủ";
    public const string regMch = "thiết bị này đã bị thu hồi trên máy chủ";
    public const string ClockTamp = "Đồng hồ hệ thống đã bị chỉnh lùi. Hãy đặt lại ngày giờ đúng.";
    public const string noKey = "Chưa kích hoạt giấy phép.";
    public const string SigBru = "Chữ ký của mã kích hoạt bị hỏng.";
    public const string ForgLic = "Mã kích hoạt không hợp lệ cho máy này.";
    public const string invlke = "Mã kích hoạt không hợp lệ.";
    public const string cek = "Lỗi khi kiểm tra giấy phép: ";
    public const string LifeLicensed = "Giấy phép vĩnh viễn đã kích hoạt.";
    public const string LifeLicensedHw = "Giấy phép vĩnh viễn đã kích hoạt cho máy này.";
    public const string common = "Giấy phép vĩnh viễn đã kích hoạt.";
    public const string Expire = "Giấy phép đã hết hạn ngày ";
    public const string KrnHrs = ". Hãy gia hạn giấy phép.";
    public const string Expired = "Giấy phép đã hết hạn ngày ";
    public const string expHrs = ". Hãy gia hạn giấy phép.";
    public const string tryBerahir = "Thời gian dùng thử đã kết thúc ngày ";
    public const string tryHrs = ". Hãy kích hoạt giấy phép để tiếp tục.";
    public const string labal = "Giấy phép ";
    public const string aktifSisa = " đang hoạt động, còn ";
    public const string hri = " ngày (đến ";
    public const string RigCl = ")";
    public const string aktifPt = "Đang dùng thử: ";
    public const string aktv = "Giấy phép ";
    public const string tinggi = " đang hoạt động: ";
    public const string sisaPre = "còn ";
    public const string hariTersisa = " ngày";
    public const string berlakuHariIni = "hết hạn cuối ngày hôm nay";
    public const string untilSep = " (đến ";
    public const string lockRdm = "Máy này đã bị thu hồi giấy phép, không thể dùng thử.";
    public const string hbsTrE = "Máy này đã dùng hết thời gian dùng thử.";
    public const string noHwRg = "Máy này đã được ghi nhận dùng thử trên máy chủ.";
    public const string AkvFr = "Đã bắt đầu dùng thử ";
    public const string hriDh = " ngày, đến ";
    public const string strEx = ".";
    public const string FaldSt = "Không bắt đầu được thời gian dùng thử.";
    public const string Eror = "Lỗi: ";
}
