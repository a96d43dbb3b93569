using System.Threading;

// Stand-in for kernel32 (Windows): thread-local slots, thread handles (CreateThread, priorities,
// suspension), the current thread's id, the tick counter and sleeps, over .NET threads. Thread
// handles live in the handle table of Kernel32.Sync.cs, where they are waited on.
internal unsafe partial class Module1
{
    // A slot per TLS index (1088 as in Windows); a freed index drops every thread's value.
    static readonly ThreadLocal<int>[] kernel32TlsSlots = new ThreadLocal<int>[1088];

    sealed class Kernel32Thread
    {
        internal Thread thread;
        internal int suspendCount;
    }

    internal static uint TlsAlloc()
    {
        lock (kernel32TlsSlots)
        {
            for (uint i = 0; i < kernel32TlsSlots.Length; i++)
            {
                if (kernel32TlsSlots[i] == null)
                {
                    kernel32TlsSlots[i] = new ThreadLocal<int>();
                    return i;
                }
            }
        }
        kernel32LastError = 259; // ERROR_NO_MORE_ITEMS
        return uint.MaxValue;
    }

    static ThreadLocal<int> kernel32TlsSlot(uint index)
    {
        ThreadLocal<int> slot = index < kernel32TlsSlots.Length ? kernel32TlsSlots[index] : null;
        if (slot == null)
        {
            kernel32LastError = 87; // ERROR_INVALID_PARAMETER
        }
        return slot;
    }

    internal static int TlsFree(uint index)
    {
        lock (kernel32TlsSlots)
        {
            ThreadLocal<int> slot = kernel32TlsSlot(index);
            if (slot == null)
            {
                return 0;
            }
            kernel32TlsSlots[index] = null;
            slot.Dispose();
            return 1;
        }
    }

    internal static int TlsSetValue(uint index, int value)
    {
        ThreadLocal<int> slot = kernel32TlsSlot(index);
        if (slot == null)
        {
            return 0;
        }
        slot.Value = value;
        return 1;
    }

    internal static int TlsSetValue(uint index, void* value)
    {
        return TlsSetValue(index, (int)value);
    }

    /// <summary>Null both for a null value and a failure; success clears the last error.</summary>
    internal static void* TlsGetValue(uint index)
    {
        ThreadLocal<int> slot = kernel32TlsSlot(index);
        if (slot == null)
        {
            return null;
        }
        kernel32LastError = 0;
        return (void*)slot.Value;
    }

    internal static uint GetCurrentThreadId()
    {
        return (uint)Thread.CurrentThread.ManagedThreadId;
    }

    /// <summary>
    /// The creating call for callers that hand in a thread: runs start(parameter) on a new .NET
    /// thread at once (attributes, stack size and flags are not stood in for).
    /// </summary>
    internal static void* CreateThread(void* attributes, uint stackSize, delegate*<void*, uint> start, void* parameter, uint flags, uint* threadId)
    {
        nint function = (nint)start, argument = (nint)parameter;
        Thread thread = new Thread(() => ((delegate*<void*, uint>)function)((void*)argument));
        thread.Start();
        if (threadId != null)
        {
            *threadId = (uint)thread.ManagedThreadId;
        }
        return (void*)kernel32AddHandle(new Kernel32Thread { thread = thread });
    }

    static Kernel32Thread kernel32GetThread(void* handle)
    {
        Kernel32Thread thread = kernel32GetHandle((int)handle) as Kernel32Thread;
        if (thread == null)
        {
            kernel32LastError = 6; // ERROR_INVALID_HANDLE
        }
        return thread;
    }

    /// <summary>-2..2 map to the .NET priorities; 15 (time critical) and -15 (idle) to the nearest.</summary>
    internal static int SetThreadPriority(void* thread, int priority)
    {
        Kernel32Thread target = kernel32GetThread(thread);
        if (target == null)
        {
            return 0;
        }
        // Mono aborts the process for an ended thread's priority; Windows does no harm.
        kernel32OnRunningThread(target.thread, t => t.Priority = (ThreadPriority)(System.Math.Max(-2, System.Math.Min(2, priority)) + 2));
        return 1;
    }

#pragma warning disable 618 // Thread.Suspend and Thread.Resume are what SuspendThread stands for.
    /// <summary>Returns the previous suspend count; the thread stops at the first.</summary>
    internal static uint SuspendThread(void* thread)
    {
        Kernel32Thread target = kernel32GetThread(thread);
        if (target == null)
        {
            return uint.MaxValue;
        }
        if (target.suspendCount == 0)
        {
            kernel32OnRunningThread(target.thread, t => t.Suspend());
        }
        return (uint)target.suspendCount++;
    }

    /// <summary>Returns the previous suspend count; the thread runs again when it reaches zero.</summary>
    internal static uint ResumeThread(void* thread)
    {
        Kernel32Thread target = kernel32GetThread(thread);
        if (target == null)
        {
            return uint.MaxValue;
        }
        int previous = target.suspendCount;
        if (previous > 0 && --target.suspendCount == 0)
        {
            kernel32OnRunningThread(target.thread, t => t.Resume());
        }
        return (uint)previous;
    }
#pragma warning restore 618

    /// <summary>An ended thread only keeps its count, as on Windows; it may also end meanwhile.</summary>
    static void kernel32OnRunningThread(Thread thread, System.Action<Thread> action)
    {
        try
        {
            if (thread.IsAlive)
            {
                action(thread);
            }
        }
        catch (ThreadStateException)
        {
        }
    }

    /// <summary>Milliseconds of the monotonic clock (Mono's Environment.TickCount is too coarse to time 50 ms).</summary>
    internal static uint GetTickCount()
    {
        return (uint)(System.Diagnostics.Stopwatch.GetTimestamp() / (System.Diagnostics.Stopwatch.Frequency / 1000));
    }

    /// <summary>uint.MaxValue (INFINITE) becomes -1, .NET's endless sleep.</summary>
    internal static void Sleep(uint milliseconds)
    {
        Thread.Sleep((int)milliseconds);
    }

    /// <summary>No APCs are queued here, so the sleep always runs to its end (0).</summary>
    internal static uint SleepEx(uint milliseconds, int alertable)
    {
        Thread.Sleep((int)milliseconds);
        return 0;
    }

    internal static int SwitchToThread()
    {
        return Thread.Yield() ? 1 : 0;
    }
}
