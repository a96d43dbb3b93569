using System.Runtime.InteropServices;

// Stand-in for kernel32 (Windows): FlushFileBuffers. The handle is a libc file descriptor here.
internal unsafe partial class Module1
{
    [DllImport("libc", SetLastError = true)]
    static extern int fsync(int descriptor);

    /// <summary>Nonzero on success; on failure zero, with ERROR_INVALID_HANDLE (6) as the last error.</summary>
    internal static int FlushFileBuffers(int handle)
    {
        if (fsync(handle) != 0)
        {
            kernel32LastError = 6u;
            return 0;
        }
        return 1;
    }
}
