using System.Runtime.InteropServices;

// Stands in for the Windows C runtime's time-zone accessors: _tzset, and __daylight and __timezone,
// which give the addresses of _daylight and _timezone. glibc's tzset sets timezone (seconds west of
// UTC, 4 bytes on 32-bit) with the same meaning; _daylight is worked out from this year's rules.
internal unsafe partial class Module1
{
    [DllImport("libc", EntryPoint = "tzset")]
    static extern void glibcTzset();

    // Handle 0 is glibc's RTLD_DEFAULT: the symbol is looked up in every loaded library.
    [DllImport("libc", EntryPoint = "dlsym")]
    static extern void* TimeZoneVariable(void* handle, string name);

    // Windows' _daylight is nonzero only when the zone's current rules have summer time; glibc's
    // daylight is also set by rules of past years (Asia/Kolkata had summer time in the 1940s).
    static int* ucrtDaylight;

    internal static void _tzset()
    {
        glibcTzset();
        if (ucrtDaylight == null)
        {
            ucrtDaylight = (int*)Marshal.AllocHGlobal(4);
        }
        *ucrtDaylight = 0;
        int year = System.DateTime.UtcNow.Year;
        foreach (int month in new[] { 1, 7 })
        {
            long time = new System.DateTimeOffset(year, month, 1, 12, 0, 0, System.TimeSpan.Zero).ToUnixTimeSeconds();
            if (*(int*)((byte*)_localtime64(&time) + 32) > 0) // tm_isdst
            {
                *ucrtDaylight = 1;
            }
        }
    }

    // The Windows C runtime sets both from TZ when it starts; here the first use does.
    internal static int* __daylight()
    {
        if (ucrtDaylight == null)
        {
            _tzset();
        }
        return ucrtDaylight;
    }

    internal static int* __timezone()
    {
        if (ucrtDaylight == null)
        {
            _tzset();
        }
        return (int*)TimeZoneVariable(null, "timezone");
    }
}
