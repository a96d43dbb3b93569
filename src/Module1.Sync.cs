internal unsafe partial class Module1
{
    /// <summary>Raised by GlobalMutex_EnterWithTimeout when the global mutex is not taken in time (xGlobalMutexEnterTimedOut).</summary>
    internal sealed class GlobalMutexEnterTimedOut : System.TimeoutException
    {
    }

    /// <summary>Enters the critical section that the object is.</summary>
    internal static void CriticalSection_Enter(NEd.cCriticalSection* section)
    {
        EnterCriticalSection((int)section);
    }

    internal static void CriticalSection_Leave(NEd.cCriticalSection* section)
    {
        LeaveCriticalSection((int)section);
    }

    /// <summary>Waits for the mutex (-1 for no limit) and raises GlobalMutexEnterTimedOut when GlobalMutex_TryEnter fails.</summary>
    internal static void GlobalMutex_EnterWithTimeout(rcGlobalMutex* handle, int timeOutMilliseconds)
    {
        if (!GlobalMutex_TryEnter(handle, timeOutMilliseconds))
        {
            throw new GlobalMutexEnterTimedOut();
        }
    }

    /// <summary>
    /// Waits for the event, -1 for no limit; true when it was set. The event holds its Impl at +4,
    /// which holds the event handle at +0 (NuXEventImpl_GetHandle).
    /// </summary>
    internal static bool NuXEvent_Wait(NuXThreads.Event* a, int timeOut)
    {
        return WaitForSingleObjectEx(NuXEventImpl_GetHandle(*(NuXThreads.Event.Impl**)((nint)a + 4)), (uint)timeOut, 0) == 0;
    }
}
