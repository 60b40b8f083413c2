// Stand-in for nint.Zero: on .NET 7+ nint is System.IntPtr with all its members, on net48 the native-int type
// shows none of them. The same value, IntPtr.Zero, as a static extension member.
namespace System;

internal static class NintZeroExtensions
{
    extension(nint)
    {
        public static nint Zero => IntPtr.Zero;
    }
}
