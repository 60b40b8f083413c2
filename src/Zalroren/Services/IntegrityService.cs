using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Zalroren.Services;

/// <summary>
/// checks whether our app files have been messed with. we look at the Authenticode
/// signature (the cert the exe/dll is stapled with) to decide whether the app is
/// the real thing.
///
/// note: WinVerifyTrust has no managed wrapper worth using, so we call the native
/// API directly. that's why this file has the P/Invoke stuff - a single call is
/// all we make.
/// </summary>
public static class IntegrityService
{
    // ---------------- P/Invoke bindings ----------------

    /// <summary>
    /// WTD_UI_NONE
    /// </summary>
    private const uint WTD_UI_NONE = 2;

    /// <summary>
    /// WTD_REVOKE_NONE
    /// </summary>
    private const uint WTD_REVOKE_NONE = 0;

    /// <summary>
    /// WTD_CHOICE_FILE
    /// </summary>
    private const uint WTD_CHOICE_FILE = 1;

    /// <summary>
    /// WTD_STATEACTION_IGNORE
    /// </summary>
    private const uint WTD_STATEACTION_IGNORE = 0;

    /// <summary>
    /// WTD_CACHE_ONLY_URL_RETRIEVAL - don't hit the network to check revocation
    /// lists. we deliberately stay offline: a slow or hanging check would stall
    /// the app and isn't what we want at startup
    /// </summary>
    private const uint WTD_CACHE_ONLY_URL_RETRIEVAL = 0x00000100;

    /// <summary>
    /// INVALID_HANDLE_VALUE, used as the hwnd in the WinVerifyTrust call
    /// </summary>
    private static readonly nint INVALID_HANDLE_VALUE = -1;

    /// <summary>
    /// the policy provider guid WINTRUST_ACTION_GENERIC_VERIFY_V2
    /// </summary>
    private const string WINTRUST_ACTION_GENERIC_VERIFY_V2 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";

    /// <summary>
    /// the native WINTRUST_FILE_INFO_ layout
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct WINTRUST_FILE_INFO_
    {
        /// <summary>
        /// Set to the marshalled size so the API can tell which layout it was given.
        /// </summary>
        public uint cbStruct;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pcwsFilePath;
        public nint hFile;
        public nint pgKnownSubject;
    }

    /// <summary>
    /// the native WINTRUST_DATA_ layout. every field the API touches has to be
    /// here even if we never set it - the struct size and field order matter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct WINTRUST_DATA_
    {
        public uint cbStruct;
        public nint pPolicyCallbackData;
        public nint pSIPClientData;
        public uint dwUIChoice;
        public uint fdwRevocationChecks;
        public uint dwUnionChoice;
        /// <summary>
        /// Pointer to an unmanaged WINTRUST_FILE_INFO_ copy, not the managed struct, and it must
        /// stay valid for the whole call.
        /// </summary>
        public nint pFile;
        public uint dwStateAction;
        public nint hWVTStateData;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszURLReference;
        public uint dwProvFlags;
        public uint dwUIContext;
    }

    /// <summary>
    /// WinVerifyTrust from wintrust.dll. 0 means trusted.
    /// </summary>
    [DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint WinVerifyTrust(
        [In] nint hwnd,
        [In, MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
        [In] ref WINTRUST_DATA_ pWVTData);

    /// <summary>
    /// Checks a file's Authenticode signature. a file counts as intact when
    /// WinVerifyTrust says trusted.
    /// </summary>
    public static bool VerifyFileSignature(string filePath)
    {
        // Empty or missing paths return false without reaching the native call.
        if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
        {
            return false;
        }

        try
        {
            // the native API takes a pointer to the file path struct, not the struct
            // itself, so we marshal it into unmanaged memory and pass that pointer.
            var fileInfo = new WINTRUST_FILE_INFO_
            {
                cbStruct = (uint)Marshal.SizeOf<WINTRUST_FILE_INFO_>(),
                pcwsFilePath = Path.GetFullPath(filePath),
                hFile = nint.Zero,
                pgKnownSubject = nint.Zero,
            };

            nint filePtr = Marshal.AllocHGlobal(Marshal.SizeOf(fileInfo));

            try
            {
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(fileInfo, filePtr, false);

                var trustData = new WINTRUST_DATA_
                {
                    cbStruct = (uint)Marshal.SizeOf<WINTRUST_DATA_>(),
                    pPolicyCallbackData = nint.Zero,
                    pSIPClientData = nint.Zero,
                    dwUIChoice = WTD_UI_NONE,
                    fdwRevocationChecks = WTD_REVOKE_NONE,
                    dwUnionChoice = WTD_CHOICE_FILE,
                    pFile = filePtr,
                    dwStateAction = WTD_STATEACTION_IGNORE,
                    hWVTStateData = nint.Zero,
                    pwszURLReference = null!,
                    dwProvFlags = WTD_CACHE_ONLY_URL_RETRIEVAL,
                    dwUIContext = 0,
                };

                // A malformed GUID string would throw here and be caught below as not intact.
                var actionId = new Guid(WINTRUST_ACTION_GENERIC_VERIFY_V2);
                // An hwnd of INVALID_HANDLE_VALUE means no interactive user, which together with
                // WTD_UI_NONE keeps the call from showing any dialog.
                uint status = WinVerifyTrust(INVALID_HANDLE_VALUE, actionId, ref trustData);

                // 0 is the good result; anything else counts as modified.
                return status == 0;
            }
            finally
            {
                // Freed only after WinVerifyTrust returns, because trustData.pFile points into
                // this block until then.
                Marshal.FreeHGlobal(filePtr);
            }
        }
        catch
        {
            // if the verification call itself blows up we can't prove the file is
            // fine either, so fail closed and treat it as not intact.
            return false;
        }
    }

    /// <summary>
    /// Gate for whether the app runs at all. Skipped while a debugger is attached
    /// or for an authorised developer; otherwise the main assembly and the
    /// executable must both pass the signature check when present.
    /// </summary>
    public static bool VerifySelfIntegrity()
    {
        // Both bypasses are checked before any file access, so neither path ever reads a
        // signature.
        if (Debugger.IsAttached)
        {
            return true;
        }

        if (LicenseService.IsDevAuthorized())
        {
            return true;
        }

        // Location can be empty when the assembly is loaded from a bundle, hence the fallback to
        // the base directory.
        string assemblyPath = Assembly.GetExecutingAssembly().Location;
        if (string.IsNullOrEmpty(assemblyPath) || !File.Exists(assemblyPath))
        {
            assemblyPath = Path.Combine(AppContext.BaseDirectory, AppText.IntegrityAssemblyFileName);
        }

        // A file that can't be found is skipped rather than failed, so a missing assembly passes
        // this step.
        if (File.Exists(assemblyPath) && !VerifyFileSignature(assemblyPath))
        {
            return false;
        }

        // ProcessPath can be null, for example when the host process path is unavailable.
        string processPath = Environment.ProcessPath;
        if (string.IsNullOrEmpty(processPath) || !File.Exists(processPath))
        {
            processPath = Path.Combine(AppContext.BaseDirectory, AppText.IntegrityExecutableFileName);
        }

        if (File.Exists(processPath) && !VerifyFileSignature(processPath))
        {
            return false;
        }

        // This is also reached when neither file was found, so the gate opens with nothing
        // verified.
        return true;
    }
}
