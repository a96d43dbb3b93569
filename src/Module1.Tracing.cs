using System.Runtime.InteropServices;
using NEd;

// Tracing to the debugger output, the exit handlers that RegisterExitHandler and ero register, and setlocale.
internal unsafe partial class Module1
{
    /// <summary>Sends the text of the cu held by text to the debugger output.</summary>
    internal static void OutputDebugText(cw* text)
    {
        OutputDebugStringA(NarrowString_GetChars(cmp((ez*)text)));
    }

    internal static void czm()
    {
        // Registered by RegisterExitHandler: these files hold no static object for it to tear down.
    }

    internal static void erp()
    {
        // Registered by ero: these files hold no static object for it to tear down.
    }

    [DllImport("libc", EntryPoint = "setlocale")]
    static extern sbyte* libcSetlocale(int category, sbyte* locale);

    /// <summary>
    /// The C runtime's categories (LC_ALL 0, COLLATE 1, CTYPE 2, MONETARY 3, NUMERIC 4, TIME 5) are
    /// numbered differently in glibc, so they are mapped before the call.
    /// </summary>
    internal static sbyte* setlocale(int category, sbyte* locale)
    {
        int* glibcCategory = stackalloc int[6] { 6, 3, 0, 4, 1, 2 };
        return libcSetlocale(glibcCategory[category], locale);
    }
}
