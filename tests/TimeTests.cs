/*
 * Tests date and time conversions: building a time from broken-down fields, reading it back as
 * Gregorian parts, adding months and years, zone offsets and time of day. InZone runs each body
 * with TZ set to a given zone and calls _tzset so the C runtime reloads it, then restores the
 * previous value. cDateTime values are handled through their first 8 bytes, a count of seconds, so
 * results can be compared as longs.
 */
using System;
using Xunit;

public unsafe class TimeTests
{
    // POSIX zone strings need no tzdata: "IST-5:30" is Asia/Kolkata, "NST3:30" Newfoundland without DST.
    static void InZone(string zone, Action body)
    {
        // saved may be null, and setting null removes TZ again afterwards.
        string saved = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", zone);
        // The C runtime reads TZ only when _tzset runs, so it is called after each change,
        // including the restore.
        Module1._tzset();
        try { body(); }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", saved);
            Module1._tzset();
        }
    }

    static long FromTm(int year, int month, int day, int hour)
    {
        int* t = stackalloc int[11];
        // Fills a C struct tm: t[5] holds years since 1900, t[4] the month from 0, t[3] the day
        // and t[2] the hour; t[8] = -1 lets the library work out daylight time.
        t[5] = year - 1900; t[4] = month - 1; t[3] = day; t[2] = hour; t[8] = -1;
        cDateTime d;
        Module1.DateTime_Construct(&d, (tm*)t);
        return *(long*)&d;
    }

    static string Read(long time)
    {
        cGregorianDateTime g;
        Module1.DateTime_GetGregorianDateTime((cDateTime*)&time, &g);
        int* f = (int*)&g;
        // The Gregorian result is six ints in the order year, month, day, hour, minute, second.
        return $"{f[0]:D4}-{f[1]:D2}-{f[2]:D2} {f[3]:D2}:{f[4]:D2}:{f[5]:D2}";
    }

    static long AddMonths(long time, int months)
    {
        cDateTime r;
        Module1.DateTime_AddMonths((cDateTime*)&time, &r, months);
        return *(long*)&r;
    }

    [Fact]
    public void DatesAndTimes()
    {
        InZone("UTC0", () =>
        {
            cDateTime zero;
            Module1.DateTime_Construct(&zero, 0L);
            Assert.Equal("1970-01-01 00:00:00", Read(*(long*)&zero));
            // January 31 plus one month would be February 31; 2024's February has 29 days, so the
            // two extra days carry over to March 2.
            Assert.Equal("2024-03-02 12:00:00", Read(AddMonths(FromTm(2024, 1, 31, 12), 1)));
            long leap = FromTm(2024, 2, 29, 0);
            cDateTime next;
            // February 29 plus a year lands on a day 2025 lacks and rolls to March 1.
            Module1.DateTime_AddYears((cDateTime*)&leap, &next, 1);
            Assert.Equal("2025-03-01 00:00:00", Read(*(long*)&next));
            Assert.Equal(0, Module1.GetTimeZoneOffsetMinutes());

            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), stored;
            // GetTime returns the current time and also stores it through the pointer.
            long got = Module1.GetTime(&stored);
            Assert.Equal(got, stored);
            Assert.InRange(got, now - 5, now + 5);
        });
        InZone("IST-5:30", () =>
        {
            Assert.Equal(330, Module1.GetTimeZoneOffsetMinutes());
            long start = 1000000, local, back;
            Module1.DateTime_AddZoneOffset((cDateTime*)&start, (cDateTime*)&local);
            // 330 minutes times 60 is 19800 seconds, added to the time.
            Assert.Equal(start + 19800, local);
            Module1.DateTime_SubtractZoneOffset((cDateTime*)&local, (cDateTime*)&back);
            Assert.Equal(start, back);
        });
        cTimeOfDay t;
        // 3725 s splits into 1 h, 2 min and 5 s.
        Module1.TimeOfDay_Construct(&t, 3725);
        Assert.Equal(new[] { 1, 2, 5 }, new[] { ((int*)&t)[0], ((int*)&t)[1], ((int*)&t)[2] });
        Assert.Equal(3725, Module1.TimeOfDay_GetTotalSeconds(&t));
    }

    [Fact]
    public void NegativeMonthCountsSplitIntoYearsAndMonths()
    {
        InZone("UTC0", () =>
        {
            // -14 months is -1 year and -2 months: May 2024 back to March 2023.
            Assert.Equal("2023-03-15 00:00:00", Read(AddMonths(FromTm(2024, 5, 15, 0), -14)));
            // Going back 1 month from January borrows a year, giving December 2023.
            Assert.Equal("2023-12-15 00:00:00", Read(AddMonths(FromTm(2024, 1, 15, 0), -1)));
        });
    }

    [Fact]
    public void ZoneOffsetWestOfUtcRoundsAwayFromZero()
    {
        // NST3:30 is 3 h 30 min west, so the offset is -210 minutes.
        InZone("NST3:30", () => Assert.Equal(-210, Module1.GetTimeZoneOffsetMinutes()));
        // 45 seconds east is 0.75 minutes, reported as 1.
        InZone("XXX-0:00:45", () => Assert.Equal(1, Module1.GetTimeZoneOffsetMinutes()));
    }

    [Fact]
    public void DaylightFollowsTheZonesCurrentRules()
    {
        // Asia/Kolkata had summer time only in the 1940s; Europe/Berlin has it every year.
        InZone("Asia/Kolkata", () => Assert.Equal(330, Module1.GetTimeZoneOffsetMinutes()));
        InZone("Europe/Berlin", () => Assert.Equal(1, *Module1.__daylight()));
    }

    [Fact]
    public void LocalDateAndTimeOfDayFollowTheZone()
    {
        InZone("IST-5:30", () =>
        {
            long time = 0;
            cGregorianDate d;
            cTimeOfDay t;
            Module1.DateTime_GetGregorianDate((cDateTime*)&time, &d);
            Module1.DateTime_GetTimeOfDay((cDateTime*)&time, &t);
            // Time 0 is midnight UTC, which this zone reads as 05:30 on 1970-01-01.
            Assert.Equal(new[] { 1970, 1, 1, 5, 30, 0 }, new[] { ((int*)&d)[0], ((int*)&d)[1], ((int*)&d)[2], ((int*)&t)[0], ((int*)&t)[1], ((int*)&t)[2] });
        });
    }
}
