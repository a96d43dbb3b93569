using System.Runtime.InteropServices;

// The C runtime functions that glibc has with the same meaning, called for real.
internal unsafe partial class Module1
{
    [DllImport("libc")]
    internal static extern void* memmove(void* destination, void* source, uint count);

    [DllImport("libc", EntryPoint = "strchr")]
    internal static extern sbyte* libcStrchr(sbyte* text, int character);

    [DllImport("libc", EntryPoint = "memchr")]
    internal static extern void* gbx(void* block, int character, uint count);
}
