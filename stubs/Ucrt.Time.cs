using System.Runtime.InteropServices;

// Stands in for the Windows C runtime's time-zone accessors: _tzset, and __daylight and __timezone,
// which give the addresses of _daylight and _timezone. glibc's tzset sets the same values in its
// variables daylight and timezone (seconds west of UTC, 4 bytes on 32-bit).
internal unsafe partial class Module1
{
    [DllImport("libc", EntryPoint = "tzset")]
    internal static extern void _tzset();

    // Handle 0 is glibc's RTLD_DEFAULT: the symbol is looked up in every loaded library.
    [DllImport("libc", EntryPoint = "dlsym")]
    static extern void* TimeZoneVariable(void* handle, string name);

    internal static int* __daylight()
    {
        return (int*)TimeZoneVariable(null, "daylight");
    }

    internal static int* __timezone()
    {
        return (int*)TimeZoneVariable(null, "timezone");
    }
}
