using System;
using System.ComponentModel;
using System.Threading;
using Xunit;

public unsafe class SyncTests
{
    static IntPtr Fn(string name, params Type[] types) => PrivateMethods.Get(name, types);

    // Thread bodies (kernel32's CreateThread): p[0] a mutex, p[1] a result or flag.
    static uint TryMutex(void* p)
    {
        var mutex = (NuXThreads.Mutex*)((int*)p)[0];
        bool entered = Module1.dpq(mutex);
        ((int*)p)[1] = entered ? 1 : 0;
        if (entered) Module1.dpr(mutex);
        return 0;
    }

    static uint HoldGlobalMutexUntilFlag(void* p)
    {
        ((delegate*<rcGlobalMutex*, void>)Fn("erd", typeof(rcGlobalMutex*)))((rcGlobalMutex*)((int*)p)[0]);
        Volatile.Write(ref ((int*)p)[1], 1);
        while (Volatile.Read(ref ((int*)p)[1]) == 1) Thread.Sleep(1);
        return 0;
    }

    static int RunThread(delegate*<void*, uint> body, int* p, bool wait)
    {
        void* handle = Module1.CreateThread(null, 0, body, p, 0, null);
        if (wait) Assert.Equal(0u, Module1.WaitForSingleObjectEx(handle, 1000, 0));
        return (int)handle;
    }

    static int* NuXMutex()
    {
        // The mutex holds its critical section (Impl) at +4.
        var mutex = (int*)Module1.@new(8);
        mutex[1] = (int)Module1.@new(24);
        Module1.InitializeCriticalSection((_RTL_CRITICAL_SECTION*)mutex[1]);
        return mutex;
    }

    [Fact]
    public void EventsWaitsCriticalSectionsGlobalMutexAndGlobalEvent()
    {
        var first = (NEd.cSynchronizedEvent*)Module1.@new(4);
        var second = (NEd.cSynchronizedEvent*)Module1.@new(4);
        Module1.Event_Construct(first);
        Module1.Event_Construct(second);
        Assert.False(Module1.Event_Wait(first, 0));
        Module1.Event_Set(first);
        Assert.True(Module1.Event_Wait(first, 0));
        Module1.Event_Reset(first);
        Assert.False(Module1.Event_Wait(first, 0));
        void** handles = stackalloc void*[2];
        handles[0] = Module1.Event_GetHandle(first);
        handles[1] = Module1.Event_GetHandle(second);
        Module1.Event_Set(second);
        Assert.Equal(1, Module1.WaitForObjects(2, handles, false, 0, false));
        Assert.Equal(-1, Module1.WaitForObjects(2, handles, true, 20, false));
        Module1.Event_Close(first);
        Module1.Event_Close(second);

        int* p = stackalloc int[2];
        p[0] = (int)NuXMutex();
        var section = (NEd.cCriticalSection*)((int*)p[0])[1];
        var access = (NEd.cCriticalSectionAccess*)Module1.@new(4);
        Module1.CriticalSectionAccess_Construct(access, section);
        RunThread(&TryMutex, p, true);
        Assert.Equal(0, p[1]);
        Module1.CriticalSectionAccess_Destruct(access);
        RunThread(&TryMutex, p, true);
        Assert.Equal(1, p[1]);
        Module1.ddc(section);

        var erc = (delegate*<rcGlobalMutex*, int, bool>)Fn("erc", typeof(rcGlobalMutex*), typeof(int));
        var ere = (delegate*<rcGlobalMutex*, void>)Fn("ere", typeof(rcGlobalMutex*));
        var mutex = (rcGlobalMutex*)Module1.@new(12);
        *(int*)((byte*)mutex + 8) = (int)Module1.CreateMutexW(null, 0, null);
        Assert.True(erc(mutex, 0));
        ere(mutex);
        Assert.Equal(288, Assert.Throws<Win32Exception>(() => ere(mutex)).NativeErrorCode);

        var eri = (delegate*<rcGlobalEvent*, void>)Fn("eri", typeof(rcGlobalEvent*));
        var erj = (delegate*<rcGlobalEvent*, void>)Fn("erj", typeof(rcGlobalEvent*));
        var erk = (delegate*<rcGlobalEvent*, int, bool>)Fn("erk", typeof(rcGlobalEvent*), typeof(int));
        var globalEvent = (rcGlobalEvent*)Module1.@new(12);
        *(int*)((byte*)globalEvent + 8) = (int)Module1.CreateEventW(null, 1, 0, null);
        Assert.False(erk(globalEvent, 0));
        eri(globalEvent);
        Assert.True(erk(globalEvent, 0));
        erj(globalEvent);
        Assert.False(erk(globalEvent, 0));
    }

    [Fact]
    public void CriticalSectionIsReentrantAndFreeOnlyAfterTheLastLeave()
    {
        int* p = stackalloc int[2];
        p[0] = (int)NuXMutex();
        var mutex = (NuXThreads.Mutex*)p[0];
        Module1.dpp(mutex);
        Assert.True(Module1.dpq(mutex));
        Module1.dpr(mutex);
        RunThread(&TryMutex, p, true);
        Assert.Equal(0, p[1]);
        Module1.dpr(mutex);
        RunThread(&TryMutex, p, true);
        Assert.Equal(1, p[1]);
    }

    [Fact]
    public void GlobalMutexHeldElsewhereTimesOutAndIsTakenOnceItsOwnerEndsWithoutRelease()
    {
        var erc = (delegate*<rcGlobalMutex*, int, bool>)Fn("erc", typeof(rcGlobalMutex*), typeof(int));
        var mutex = (rcGlobalMutex*)Module1.@new(12);
        *(int*)((byte*)mutex + 8) = (int)Module1.CreateMutexW(null, 0, null);
        int* p = stackalloc int[2];
        p[0] = (int)mutex;
        p[1] = 0;
        int thread = RunThread(&HoldGlobalMutexUntilFlag, p, false);
        while (Volatile.Read(ref p[1]) == 0) Thread.Sleep(1);
        Assert.False(erc(mutex, 0));
        Assert.Throws<Module1.GlobalMutexEnterTimedOut>(() => Module1.eqo(mutex, 20));
        Volatile.Write(ref p[1], 2);
        Assert.Equal(0u, Module1.WaitForSingleObjectEx(thread, 1000, 0));
        Assert.True(erc(mutex, 0)); // abandoned (128) counts as taken
    }

    [Fact]
    public void NuXEventWaitSeesTheHandleOfItsImpl()
    {
        // NuXThreads.Event holds its Impl at +4; the Impl holds the event handle at +0.
        var impl = (NuXThreads.Event.Impl*)Module1.@new(4);
        *(int*)impl = (int)Module1.CreateEventW(null, 1, 0, null);
        var nuxEvent = (int*)Module1.@new(8);
        nuxEvent[1] = (int)impl;
        Assert.False(Module1.dpz((NuXThreads.Event*)nuxEvent, 20));
        Module1.SetEvent(Module1.dpu(impl));
        Module1.dqa((NuXThreads.Event*)nuxEvent);
        Assert.True(Module1.dpz((NuXThreads.Event*)nuxEvent, 0));
    }

    [Fact]
    public void WaitsOnAClosedHandleRaiseThroughChu()
    {
        var e = (NEd.cSynchronizedEvent*)Module1.@new(4);
        Module1.Event_Construct(e);
        var handles = (void**)e;
        Module1.CloseHandle(*handles);
        Assert.Equal(6, Assert.Throws<Win32Exception>(() => Module1.Event_Wait(e, 0)).NativeErrorCode);
        Assert.Equal(6, Assert.Throws<Win32Exception>(() => Module1.WaitForObjects(1, handles, false, 0, false)).NativeErrorCode);
    }
}
