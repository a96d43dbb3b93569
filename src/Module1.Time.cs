using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    // The Windows C runtime's 64-bit time functions; 32-bit glibc has them under these names.
    [DllImport("libc", EntryPoint = "__localtime64")]
    internal static extern tm* _localtime64(long* time);

    [DllImport("libc", EntryPoint = "__mktime64")]
    internal static extern long _mktime64(tm* time);

    [DllImport("libc", EntryPoint = "__time64")]
    internal static extern long _time64(long* time);
}
