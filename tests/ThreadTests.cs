/*
 * Tests thread start, join, priority, suspension and closing, along with thread-local variables,
 * atomic operations, the millisecond timer and sleep. Threads are started through kernel32's
 * CreateThread and wrapped in hand-built rcABCThread or NuXThreads.Thread layouts. Their bodies
 * spin on a flag word until the test sets it with Volatile.Write, so a join can be checked both
 * while the thread runs and after it ends. Thread-local values are set on the test thread and read
 * on another to show they are per thread.
 */
using System.ComponentModel;
using System.Threading;
using Xunit;

public unsafe class ThreadTests
{
    // Thread bodies run through kernel32's CreateThread: p[0] is a flag to wait for, p[1] a result.
    static uint WaitForFlag(void* p)
    {
        while (Volatile.Read(ref *(int*)p) == 0) Thread.Sleep(1);
        return 0;
    }

    static uint ReadVariable(void* p)
    {
        ((int*)p)[1] = (int)Module1.ThreadLocalVariable_Get((cThreadLocalVariable*)p);
        return 0;
    }

    // An rcABCThread as the program makes it: the thread handle at +8, no runner at +12.
    static rcABCThread* StartThread(delegate*<void*, uint> body, void* p)
    {
        var thread = (int*)Module1.@new(16);
        thread[2] = (int)Module1.CreateThread(null, 0, body, p, 0, null);
        thread[3] = 0;
        return (rcABCThread*)thread;
    }

    [Fact]
    public void ThreadsThreadLocalsAtomicsTimersAndSleeps()
    {
        var variable = (int*)Module1.@new(8);
        Module1.ThreadLocalVariable_Construct((cThreadLocalVariable*)variable);
        // Set stores the pointer value 1234 for this thread only.
        Module1.ThreadLocalVariable_Set((cThreadLocalVariable*)variable, (void*)1234);
        Assert.Equal(1234, (int)Module1.ThreadLocalVariable_Get((cThreadLocalVariable*)variable));
        // The word after the variable receives the other thread's reading; starting it at -1 shows
        // that a 0 there was written by that thread.
        variable[1] = -1;
        // WaitForEnd returns only after ReadVariable has stored its result.
        Module1.Thread_WaitForEnd(StartThread(&ReadVariable, variable));
        // The other thread never set the variable, so it reads 0.
        Assert.Equal(0, variable[1]);
        Module1.ThreadLocalVariable_Destroy((cThreadLocalVariable*)variable);

        var flag = (int*)Module1.@new(4);
        *flag = 0;
        var thread = StartThread(&WaitForFlag, flag);
        // A zero-timeout join returns false while the body still waits for its flag.
        Assert.False(Module1.Thread_Join(thread, 0));
        Assert.True(Module1.Thread_IsRunning(thread));
        // Priority changes, and Suspend followed by Resume, must return normally on the running
        // thread; Resume lets the body go on before the flag is set.
        Module1.Thread_SetPriorityTimeCritical(thread);
        Module1.Thread_SetPriorityHighest(thread);
        Module1.Thread_SetPriorityLowest(thread);
        Module1.Thread_SetPriorityNormal(thread);
        Module1.Thread_Suspend(thread);
        Module1.Thread_Resume(thread);
        Volatile.Write(ref *flag, 1);
        // Once the flag is set the body returns, so the join succeeds within 1000 ms.
        Assert.True(Module1.Thread_Join(thread, 1000));
        Assert.False(Module1.Thread_IsRunning(thread));
        Module1.Thread_Close(thread);

        int x = 5;
        // Increment and decrement return the new value: 5 + 1 = 6, then back to 5.
        Assert.Equal(6, Module1.AtomicIncrement(&x));
        Assert.Equal(5, Module1.AtomicDecrement(&x));
        // Add returns the sum, 8; Exchange then returns the old 8 and leaves 1.
        Assert.Equal(8, Module1.AtomicAdd(&x, 3));
        Assert.Equal(8, Module1.AtomicExchange(&x, 1));
        // The arguments are target, expected and new: x is 1, so it becomes 9 and the call returns
        // true.
        Assert.True(Module1.AtomicCompareAndSwap(&x, 1, 9));
        Assert.Equal(9, x);

        // Sleeping 50 ms must advance the timer by at least 50.
        int before = Module1.ReadMillisecondTimer();
        Module1.SleepForMilliseconds(50);
        Assert.True(Module1.ReadMillisecondTimer() - before >= 50);
    }

    [Fact]
    public void NuXThreadWaitTimesOutWhileRunningAndEndsWithTheThread()
    {
        // NuXThreads.Thread holds its Impl at +4; the Impl holds the thread handle at +4.
        var flag = (int*)Module1.@new(4);
        *flag = 0;
        var impl = (int*)Module1.@new(8);
        impl[1] = (int)Module1.CreateThread(null, 0, &WaitForFlag, flag, 0, null);
        var thread = (int*)Module1.@new(8);
        thread[1] = (int)impl;
        // The body is still waiting, so a 20 ms join fails.
        Assert.False(Module1.NuXThread_Join((NuXThreads.Thread*)thread, 20));
        Volatile.Write(ref *flag, 1);
        Module1.NuXThread_WaitForEnd((NuXThreads.Thread*)thread);
        Assert.True(Module1.NuXThread_Join((NuXThreads.Thread*)thread, 0));
        // The test expects dqw() to return the calling thread's id, the same value as
        // CurrentThreadId.
        Assert.Equal(Module1.CurrentThreadId(), (int)Module1.dqw());
    }

    [Fact]
    public void PriorityAndSuspensionOfAnEndedThreadReturnNormally()
    {
        var flag = (int*)Module1.@new(4);
        *flag = 1;
        var thread = StartThread(&WaitForFlag, flag);
        // The flag is already 1, so the body returns at once and the join succeeds.
        Assert.True(Module1.Thread_Join(thread, 1000));
        // Priority and suspension calls on the ended thread must return without raising.
        Module1.Thread_SetPriorityHighest(thread);
        Module1.Thread_SetPriorityLowest(thread);
        Module1.Thread_Suspend(thread);
        Module1.Thread_Resume(thread);
        Assert.False(Module1.Thread_IsRunning(thread));
    }

    [Fact]
    public void ThreadJoinOnAClosedHandleRaisesThroughChu()
    {
        var flag = (int*)Module1.@new(4);
        *flag = 1;
        var thread = StartThread(&WaitForFlag, flag);
        // Closes the raw handle at +8 under the wrapper, so the join raises a Win32Exception with
        // code 6.
        Module1.CloseHandle(*(void**)((byte*)thread + 8));
        var error = Assert.Throws<Win32Exception>(() => Module1.Thread_Join(thread, 0));
        Assert.Equal(6, error.NativeErrorCode);
    }

    [Fact]
    public void IntThreadLocalFormKeepsItsValueUntilClearedOrFreed()
    {
        var variable = (cThreadLocalVariable*)Module1.@new(4);
        Module1.ThreadLocalVariable_Construct(variable);
        Module1.ThreadLocalVariable_SetInt(variable, 7);
        Assert.Equal(7, Module1.ThreadLocalVariable_GetInt(variable));
        Module1.ThreadLocalVariable_Clear(variable);
        // Clear resets this thread's value to 0.
        Assert.Equal(0, Module1.ThreadLocalVariable_GetInt(variable));
        Module1.ThreadLocalVariable_SetInt(variable, 7);
        Module1.ThreadLocalVariable_Destroy(variable);
        // After Destroy, the int form reads 0 rather than the 7 set before.
        Assert.Equal(0, Module1.ThreadLocalVariable_GetInt(variable));
    }

    [Fact]
    public void FailedSwapsLeaveTheValueAndPointerFormsReturnWhatTheySay()
    {
        int x = 3;
        // Expected 4 does not match 3, so the call returns false and leaves x as it was.
        Assert.False(Module1.AtomicCompareAndSwap(&x, 4, 9));
        Assert.Equal(3, x);
        // AtomicStore returns the value it stored, 5.
        Assert.Equal(5, Module1.AtomicStore(&x, 5));
        void* p = (void*)10;
        // The pointer swap uses the same target, expected, new order: 11 fails against 10, then 10
        // matches and 12 goes in.
        Assert.False(Module1.AtomicCompareAndSwapPointer(&p, (void*)11, (void*)12));
        Assert.True(Module1.AtomicCompareAndSwapPointer(&p, (void*)10, (void*)12));
        // Exchange returns the old 12, and StorePointer returns the new 14.
        Assert.Equal(12, (int)Module1.AtomicExchangePointer(&p, (void*)13));
        Assert.Equal(14, (int)Module1.AtomicStorePointer(&p, (void*)14));
        // This inline form takes the new value before the expected one: 14 matches, so p becomes
        // 15 and the old 14 is returned.
        Assert.Equal(14, (int)Module1.__InlineInterlockedCompareExchangePointer(&p, (void*)15, (void*)14));
        Assert.Equal(15, (int)p);
    }
}
