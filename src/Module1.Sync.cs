internal unsafe partial class Module1
{
    /// <summary>Raised by eqo when the global mutex is not taken in time (xGlobalMutexEnterTimedOut).</summary>
    internal sealed class GlobalMutexEnterTimedOut : System.TimeoutException
    {
    }

    /// <summary>Enters the critical section that the object is.</summary>
    internal static void dcz(NEd.cCriticalSection* section)
    {
        EnterCriticalSection((int)section);
    }

    internal static void ddb(NEd.cCriticalSection* section)
    {
        LeaveCriticalSection((int)section);
    }

    /// <summary>Waits for the mutex (-1 for no limit) and raises GlobalMutexEnterTimedOut when erc fails.</summary>
    internal static void eqo(rcGlobalMutex* handle, int timeOutMilliseconds)
    {
        if (!erc(handle, timeOutMilliseconds))
        {
            throw new GlobalMutexEnterTimedOut();
        }
    }

    /// <summary>
    /// Waits for the event, -1 for no limit; true when it was set. The event holds its Impl at +4,
    /// which holds the event handle at +0 (dpu).
    /// </summary>
    internal static bool dpz(NuXThreads.Event* a, int timeOut)
    {
        return WaitForSingleObjectEx(dpu(*(NuXThreads.Event.Impl**)((nint)a + 4)), (uint)timeOut, 0) == 0;
    }
}
