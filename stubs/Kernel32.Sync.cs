using System.Collections.Generic;
using System.Threading;

// Stand-in for kernel32 (Windows): the handle table (events, mutexes, threads), waits on one or
// several handles, CloseHandle, and critical sections kept in the caller's memory.
internal unsafe partial class Module1
{
    // Handles are ints (multiples of 4, never 0). Every state change and wait holds this lock;
    // SetEvent and ReleaseMutex wake the waiters, thread ends and abandoned mutexes are polled.
    static readonly Dictionary<int, object> kernel32Handles = new Dictionary<int, object>();
    static int kernel32LastHandle;

    sealed class Kernel32Event
    {
        internal bool manualReset;
        internal bool signalled;
    }

    sealed class Kernel32Mutex
    {
        internal Thread owner;
        internal int count;
    }

    static int kernel32AddHandle(object target)
    {
        lock (kernel32Handles)
        {
            kernel32LastHandle += 4;
            kernel32Handles[kernel32LastHandle] = target;
            return kernel32LastHandle;
        }
    }

    static object kernel32GetHandle(int handle)
    {
        lock (kernel32Handles)
        {
            object target;
            kernel32Handles.TryGetValue(handle, out target);
            return target;
        }
    }

    /// <summary>0 when this thread may take the object now, 128 for a mutex whose owner has ended, -1 otherwise.</summary>
    static int kernel32WaitState(object target)
    {
        Kernel32Event waitEvent = target as Kernel32Event;
        if (waitEvent != null)
        {
            return waitEvent.signalled ? 0 : -1;
        }
        Kernel32Mutex mutex = target as Kernel32Mutex;
        if (mutex != null)
        {
            return mutex.owner == null || mutex.owner == Thread.CurrentThread ? 0 : mutex.owner.IsAlive ? -1 : 128;
        }
        return ((Kernel32Thread)target).thread.IsAlive ? -1 : 0;
    }

    /// <summary>A successful wait resets an auto-reset event and takes a mutex.</summary>
    static void kernel32WaitTake(object target)
    {
        Kernel32Event waitEvent = target as Kernel32Event;
        if (waitEvent != null && !waitEvent.manualReset)
        {
            waitEvent.signalled = false;
        }
        Kernel32Mutex mutex = target as Kernel32Mutex;
        if (mutex != null)
        {
            if (mutex.owner != Thread.CurrentThread)
            {
                mutex.owner = Thread.CurrentThread;
                mutex.count = 0;
            }
            mutex.count++;
        }
    }

    /// <summary>
    /// Index of the object taken (+128 when it was an abandoned mutex), 258 on time-out,
    /// uint.MaxValue on failure. No APCs are queued here, so the alertable flag changes nothing.
    /// </summary>
    static uint kernel32Wait(int* handles, uint count, bool waitAll, uint milliseconds)
    {
        if (count == 0 || count > 64)
        {
            kernel32LastError = 87; // ERROR_INVALID_PARAMETER
            return uint.MaxValue;
        }
        uint start = GetTickCount();
        lock (kernel32Handles)
        {
            object[] targets = new object[count];
            for (int i = 0; i < count; i++)
            {
                if (!kernel32Handles.TryGetValue(handles[i], out targets[i]))
                {
                    kernel32LastError = 6; // ERROR_INVALID_HANDLE
                    return uint.MaxValue;
                }
            }
            while (true)
            {
                int result = -1;
                if (waitAll)
                {
                    result = 0;
                    for (int i = 0; i < count && result >= 0; i++)
                    {
                        int state = kernel32WaitState(targets[i]);
                        result = state < 0 ? -1 : state == 128 && result == 0 ? 128 + i : result;
                    }
                    for (int i = 0; i < count && result >= 0; i++)
                    {
                        kernel32WaitTake(targets[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < count && result < 0; i++)
                    {
                        int state = kernel32WaitState(targets[i]);
                        if (state >= 0)
                        {
                            kernel32WaitTake(targets[i]);
                            result = state + i;
                        }
                    }
                }
                if (result >= 0)
                {
                    return (uint)result;
                }
                long left = milliseconds == uint.MaxValue ? 10 : milliseconds - (long)(GetTickCount() - start);
                if (left <= 0)
                {
                    return 258; // WAIT_TIMEOUT
                }
                Monitor.Wait(kernel32Handles, (int)System.Math.Min(left, 10));
            }
        }
    }

    internal static uint WaitForSingleObjectEx(int handle, uint milliseconds, int alertable)
    {
        return kernel32Wait(&handle, 1, false, milliseconds);
    }

    internal static uint WaitForSingleObjectEx(void* handle, uint milliseconds, int alertable)
    {
        return WaitForSingleObjectEx((int)handle, milliseconds, alertable);
    }

    internal static uint WaitForMultipleObjectsEx(uint count, void** handles, int waitAll, uint milliseconds, int alertable)
    {
        return kernel32Wait((int*)handles, count, waitAll != 0, milliseconds);
    }

    /// <summary>The name is not stood in for: every call makes a new event.</summary>
    internal static void* CreateEventW(void* attributes, int manualReset, int initialState, char* name)
    {
        return (void*)kernel32AddHandle(new Kernel32Event { manualReset = manualReset != 0, signalled = initialState != 0 });
    }

    /// <summary>The creating call for callers that hand in a mutex (the name is not stood in for).</summary>
    internal static void* CreateMutexW(void* attributes, int initialOwner, char* name)
    {
        return (void*)kernel32AddHandle(new Kernel32Mutex { owner = initialOwner != 0 ? Thread.CurrentThread : null, count = initialOwner != 0 ? 1 : 0 });
    }

    static int kernel32SignalEvent(int handle, bool signalled)
    {
        lock (kernel32Handles)
        {
            Kernel32Event target = kernel32GetHandle(handle) as Kernel32Event;
            if (target == null)
            {
                kernel32LastError = 6; // ERROR_INVALID_HANDLE
                return 0;
            }
            target.signalled = signalled;
            Monitor.PulseAll(kernel32Handles);
            return 1;
        }
    }

    internal static int SetEvent(int handle)
    {
        return kernel32SignalEvent(handle, true);
    }

    internal static int SetEvent(void* handle)
    {
        return kernel32SignalEvent((int)handle, true);
    }

    internal static int ResetEvent(int handle)
    {
        return kernel32SignalEvent(handle, false);
    }

    internal static int ResetEvent(void* handle)
    {
        return kernel32SignalEvent((int)handle, false);
    }

    internal static int CloseHandle(void* handle)
    {
        lock (kernel32Handles)
        {
            if (!kernel32Handles.Remove((int)handle))
            {
                kernel32LastError = 6; // ERROR_INVALID_HANDLE
                return 0;
            }
            return 1;
        }
    }

    internal static int ReleaseMutex(int handle)
    {
        lock (kernel32Handles)
        {
            Kernel32Mutex target = kernel32GetHandle(handle) as Kernel32Mutex;
            if (target == null)
            {
                kernel32LastError = 6; // ERROR_INVALID_HANDLE
                return 0;
            }
            if (target.owner != Thread.CurrentThread)
            {
                kernel32LastError = 288; // ERROR_NOT_OWNER
                return 0;
            }
            if (--target.count == 0)
            {
                target.owner = null;
                Monitor.PulseAll(kernel32Handles);
            }
            return 1;
        }
    }

    // A critical section is the caller's memory, laid out as RTL_CRITICAL_SECTION: the recursion
    // count at +8 and the owning thread's id at +12 (0 when free).

    /// <summary>The creating call for callers that hand in a critical section: clears its 24 bytes.</summary>
    internal static void InitializeCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        for (int i = 0; i < 24; i += 4)
        {
            *(int*)((byte*)section + i) = 0;
        }
    }

    internal static int TryEnterCriticalSection(int section)
    {
        int self = (int)GetCurrentThreadId();
        int owner = Interlocked.CompareExchange(ref *(int*)(section + 12), self, 0);
        if (owner != 0 && owner != self)
        {
            return 0;
        }
        *(int*)(section + 8) += 1;
        return 1;
    }

    internal static void EnterCriticalSection(int section)
    {
        while (TryEnterCriticalSection(section) == 0)
        {
            Thread.Sleep(1);
        }
    }

    internal static void LeaveCriticalSection(int section)
    {
        if (--*(int*)(section + 8) == 0)
        {
            Volatile.Write(ref *(int*)(section + 12), 0);
        }
    }

    /// <summary>The section holds nothing outside its own memory, so there is nothing to free.</summary>
    internal static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
    }
}
