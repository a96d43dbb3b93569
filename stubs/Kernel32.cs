using System.Threading;

// Stand-in for kernel32 (Windows): the interlocked functions and the thread's last error, which
// ThrowLastWindowsError raises. Other kernel32 stand-ins set kernel32LastError when they fail.
internal unsafe partial class Module1
{
    [System.ThreadStatic]
    internal static uint kernel32LastError;

    internal static int InterlockedIncrement(int* target)
    {
        return Interlocked.Increment(ref *target);
    }

    internal static int InterlockedDecrement(int* target)
    {
        return Interlocked.Decrement(ref *target);
    }

    internal static int InterlockedExchange(int* target, int value)
    {
        return Interlocked.Exchange(ref *target, value);
    }

    internal static int InterlockedExchangeAdd(int* target, int value)
    {
        return Interlocked.Add(ref *target, value) - value;
    }

    internal static int InterlockedCompareExchange(int* target, int exchange, int comperand)
    {
        return Interlocked.CompareExchange(ref *target, exchange, comperand);
    }
}
