/*
 * Exercises the synchronization wrappers: events and multi-handle waits, critical sections with
 * their scoped access object, the reentrant NuX mutex, unnamed global mutexes and events, and
 * errors raised on closed handles. Objects are laid out by hand from the program's allocator.
 * Cross-thread checks run small bodies through kernel32's CreateThread, and these report back
 * through a two-word int block on the caller's stack. The global mutex and event functions are
 * reached as function pointers, looked up by name and parameter types through PrivateMethods.Get.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Xunit;

public unsafe class SyncTests
{
    /// <summary>
    /// Returns the address of the named method, which callers cast to an unmanaged function pointer
    /// with the same parameter types.
    /// </summary>
    static IntPtr Fn(string name, params Type[] types) => PrivateMethods.Get(name, types);

    // Thread bodies (kernel32's CreateThread): p[0] a mutex, p[1] a result or flag.
    static uint TryMutex(void* p)
    {
        var mutex = (NuXThreads.Mutex*)((int*)p)[0];
        // Running on another thread, this fails while the test thread holds the critical section,
        // because ownership is per thread.
        bool entered = Module1.NuXMutex_TryLock(mutex);
        ((int*)p)[1] = entered ? 1 : 0;
        // Unlocking right after a successful try leaves the mutex free for the next check.
        if (entered) Module1.NuXMutex_Unlock(mutex);
        return 0;
    }

    static uint HoldGlobalMutexUntilFlag(void* p)
    {
        ((delegate*<rcGlobalMutex*, void>)Fn("GlobalMutex_Enter", typeof(rcGlobalMutex*)))((rcGlobalMutex*)((int*)p)[0]);
        // Tells the main thread the mutex is now held; the loop below then waits until the main
        // thread writes any value other than 1.
        Volatile.Write(ref ((int*)p)[1], 1);
        while (Volatile.Read(ref ((int*)p)[1]) == 1) Thread.Sleep(1);
        return 0;
    }

    static int RunThread(delegate*<void*, uint> body, int* p, bool wait)
    {
        void* handle = Module1.CreateThread(null, 0, body, p, 0, null);
        // 0 is the wait result for a signalled handle, so the assert fails if the thread has not
        // ended within 1000 ms.
        if (wait) Assert.Equal(0u, Module1.WaitForSingleObjectEx(handle, 1000, 0));
        return (int)handle;
    }

    static int* NuXMutex()
    {
        // The critical section (Impl) at +4.
        var mutex = (int*)Module1.@new(8);
        // The 24-byte block at +4 receives the critical section, which must be initialized before
        // any lock call on it.
        mutex[1] = (int)Module1.@new(24);
        Module1.InitializeCriticalSection((_RTL_CRITICAL_SECTION*)mutex[1]);
        return mutex;
    }

    [Fact]
    public void EventsWaitsCriticalSectionsGlobalMutexAndGlobalEvent()
    {
        var a = (NEd.cSynchronizedEvent*)Module1.@new(4);
        var b = (NEd.cSynchronizedEvent*)Module1.@new(4);
        Module1.Event_Construct(a);
        Module1.Event_Construct(b);
        // A new event starts unsignalled, so a zero-timeout wait returns false at once.
        Assert.False(Module1.Event_Wait(a, 0));
        Module1.Event_Set(a);
        Assert.True(Module1.Event_Wait(a, 0));
        Module1.Event_Reset(a);
        Assert.False(Module1.Event_Wait(a, 0));
        void** hs = stackalloc void*[2];
        hs[0] = Module1.Event_GetHandle(a);
        hs[1] = Module1.Event_GetHandle(b);
        Module1.Event_Set(b);
        // Waiting for any of the two returns the index of the signalled handle: b, at index 1.
        Assert.Equal(1, Module1.WaitForObjects(2, hs, false, 0, false));
        // Waiting for all of them while a is reset times out after 20 ms and returns -1.
        Assert.Equal(-1, Module1.WaitForObjects(2, hs, true, 20, false));
        Module1.Event_Close(a);
        Module1.Event_Close(b);

        int* p = stackalloc int[2];
        p[0] = (int)NuXMutex();
        // This is the same critical section the NuX mutex holds at +4, so TryMutex on p[0] probes
        // it.
        var section = (NEd.cCriticalSection*)((int*)p[0])[1];
        var access = (NEd.cCriticalSectionAccess*)Module1.@new(4);
        // Constructing the access object enters the section on this thread, so the other thread's
        // try records 0.
        Module1.CriticalSectionAccess_Construct(access, section);
        RunThread(&TryMutex, p, true);
        Assert.Equal(0, p[1]);
        // Destructing the access leaves the section, so the next try from another thread succeeds
        // and records 1.
        Module1.CriticalSectionAccess_Destruct(access);
        RunThread(&TryMutex, p, true);
        Assert.Equal(1, p[1]);
        Module1.CriticalSection_Destruct(section);

        var globalMutexTryEnter = (delegate*<rcGlobalMutex*, int, bool>)Fn("GlobalMutex_TryEnter", typeof(rcGlobalMutex*), typeof(int));
        var globalMutexLeave = (delegate*<rcGlobalMutex*, void>)Fn("GlobalMutex_Leave", typeof(rcGlobalMutex*));
        var mutex = (rcGlobalMutex*)Module1.@new(12);
        *(int*)((byte*)mutex + 8) = (int)Module1.CreateMutexW(null, 0, null);
        Assert.True(globalMutexTryEnter(mutex, 0));
        globalMutexLeave(mutex);
        // Leaving a second time, when this thread no longer owns the mutex, raises a
        // Win32Exception with code 288.
        Assert.Equal(288, Assert.Throws<Win32Exception>(() => globalMutexLeave(mutex)).NativeErrorCode);

        var globalEventSet = (delegate*<rcGlobalEvent*, void>)Fn("GlobalEvent_Set", typeof(rcGlobalEvent*));
        var globalEventReset = (delegate*<rcGlobalEvent*, void>)Fn("GlobalEvent_Reset", typeof(rcGlobalEvent*));
        var globalEventWait = (delegate*<rcGlobalEvent*, int, bool>)Fn("GlobalEvent_Wait", typeof(rcGlobalEvent*), typeof(int));
        var ge = (rcGlobalEvent*)Module1.@new(12);
        *(int*)((byte*)ge + 8) = (int)Module1.CreateEventW(null, 1, 0, null);
        Assert.False(globalEventWait(ge, 0));
        globalEventSet(ge);
        Assert.True(globalEventWait(ge, 0));
        globalEventReset(ge);
        Assert.False(globalEventWait(ge, 0));
    }

    [Fact]
    public void CriticalSectionIsReentrantAndFreeOnlyAfterTheLastLeave()
    {
        int* p = stackalloc int[2];
        p[0] = (int)NuXMutex();
        var mutex = (NuXThreads.Mutex*)p[0];
        Module1.NuXMutex_Lock(mutex);
        // TryLock on the thread that already holds the lock succeeds, so the lock is now held
        // twice.
        Assert.True(Module1.NuXMutex_TryLock(mutex));
        Module1.NuXMutex_Unlock(mutex);
        // One unlock out of two leaves the lock held, so the other thread's try fails.
        RunThread(&TryMutex, p, true);
        Assert.Equal(0, p[1]);
        Module1.NuXMutex_Unlock(mutex);
        RunThread(&TryMutex, p, true);
        Assert.Equal(1, p[1]);
    }

    [Fact]
    public void GlobalMutexHeldElsewhereTimesOutThenIsTakenAbandoned()
    {
        var globalMutexTryEnter = (delegate*<rcGlobalMutex*, int, bool>)Fn("GlobalMutex_TryEnter", typeof(rcGlobalMutex*), typeof(int));
        var mutex = (rcGlobalMutex*)Module1.@new(12);
        *(int*)((byte*)mutex + 8) = (int)Module1.CreateMutexW(null, 0, null);
        int* p = stackalloc int[2];
        p[0] = (int)mutex;
        p[1] = 0;
        int thread = RunThread(&HoldGlobalMutexUntilFlag, p, false);
        while (Volatile.Read(ref p[1]) == 0) Thread.Sleep(1);
        Assert.False(globalMutexTryEnter(mutex, 0));
        // The timed enter raises GlobalMutexEnterTimedOut after 20 ms rather than returning false.
        Assert.Throws<Module1.GlobalMutexEnterTimedOut>(() => Module1.GlobalMutex_EnterWithTimeout(mutex, 20));
        // Writing 2 ends the thread's loop, and its exit without leaving abandons the mutex.
        Volatile.Write(ref p[1], 2);
        Assert.Equal(0u, Module1.WaitForSingleObjectEx(thread, 1000, 0));
        Assert.True(globalMutexTryEnter(mutex, 0)); // abandoned (128)
    }

    [Fact]
    public void NuXEventWaitSeesTheHandleOfItsImpl()
    {
        // NuXThreads.Event holds its Impl at +4; the Impl holds the event handle at +0.
        var impl = (NuXThreads.Event.Impl*)Module1.@new(4);
        *(int*)impl = (int)Module1.CreateEventW(null, 1, 0, null);
        var e = (NuXThreads.Event*)Module1.@new(8);
        ((int*)e)[1] = (int)impl;
        // The event is not yet signalled, so the 20 ms wait times out and returns false.
        Assert.False(Module1.NuXEvent_Wait(e, 20));
        // Signals the handle the Impl holds, the same handle NuXEvent_Wait waits on.
        Module1.SetEvent(Module1.NuXEventImpl_GetHandle(impl));
        Module1.NuXEvent_WaitForever(e);
        // The event is manual-reset, so it stays signalled after WaitForever returns.
        Assert.True(Module1.NuXEvent_Wait(e, 0));
    }

    [Fact]
    public void WaitsOnAClosedHandleRaiseThroughChu()
    {
        var e = (NEd.cSynchronizedEvent*)Module1.@new(4);
        Module1.Event_Construct(e);
        // The synchronized event keeps its handle at +0, so the event itself serves as a
        // one-handle array.
        var hs = (void**)e;
        Module1.CloseHandle(*hs);
        // Both wait forms raise a Win32Exception with code 6 on the closed handle instead of
        // returning a result.
        Assert.Equal(6, Assert.Throws<Win32Exception>(() => Module1.Event_Wait(e, 0)).NativeErrorCode);
        Assert.Equal(6, Assert.Throws<Win32Exception>(() => Module1.WaitForObjects(1, hs, false, 0, false)).NativeErrorCode);
    }
}
