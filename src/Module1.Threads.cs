internal unsafe partial class Module1
{
    /// <summary>
    /// Waits for the thread's end, -1 for no limit; true when it has ended. The thread holds its
    /// Impl at +4, which holds the thread handle at +4 (NuXThreadImpl_GetHandle).
    /// </summary>
    internal static bool NuXThread_Join(NuXThreads.Thread* a, int timeOut)
    {
        return WaitForSingleObjectEx(NuXThreadImpl_GetHandle(*(NuXThreads.Thread.Impl**)((nint)a + 4)), (uint)timeOut, 0) == 0;
    }
}
