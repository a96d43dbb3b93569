using System;
using System.Collections.Generic;

// Stand-in for the Windows C runtime's managed _atexit_m: the functions run at process exit, the
// last registered first.
internal unsafe partial class Module1
{
    static readonly Stack<IntPtr> exitFunctions = new Stack<IntPtr>();

    internal static int _atexit_m(delegate*<void> function)
    {
        lock (exitFunctions)
        {
            if (exitFunctions.Count == 0)
            {
                AppDomain.CurrentDomain.ProcessExit += RunExitFunctions;
            }
            exitFunctions.Push((IntPtr)function);
        }
        return 0;
    }

    static void RunExitFunctions(object sender, EventArgs e)
    {
        AppDomain.CurrentDomain.ProcessExit -= RunExitFunctions;
        while (exitFunctions.Count > 0)
        {
            ((delegate*<void>)exitFunctions.Pop())();
        }
    }
}
