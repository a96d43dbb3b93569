using System.Runtime.InteropServices;

// Files: the C runtime calls that glibc has with the same meaning (called for real), closing an
// exchanging file's output stream, and writing a whole file.
internal unsafe partial class Module1
{
    [DllImport("libc")]
    internal static extern int fseek(FILE* file, int offset, int origin);

    [DllImport("libc")]
    internal static extern uint fread(void* buffer, uint size, uint count, FILE* file);

    [DllImport("libc")]
    internal static extern uint fwrite(void* buffer, uint size, uint count, FILE* file);

    [DllImport("libc")]
    internal static extern int fflush(FILE* file);

    [DllImport("libc")]
    internal static extern sbyte* strncpy(sbyte* destination, sbyte* source, uint count);

    [DllImport("libc")]
    internal static extern sbyte* strrchr(sbyte* text, int character);

    [DllImport("libc", EntryPoint = "access")]
    internal static extern int _access(sbyte* path, int mode);

    [DllImport("libc")]
    static extern int rename(sbyte* oldName, sbyte* newName);

    /// <summary>
    /// Closes an output stream (a is its part at +8, as for InputStream_Close): writes out the buffered bytes,
    /// then releases the sink.
    /// </summary>
    internal static void OutputStream_Close(NEd.je* a)
    {
        OutputStream_FlushBuffer((NEd.je*)((byte*)a - 8), 0);
        ReleaseReference(*(int*)((byte*)a + 4));
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
    }

    /// <summary>
    /// Finishes an rcExchangingFile: the newly written file (the rcFileSpec held at +12) takes the
    /// place of the file it replaces (the rcFileSpec held at +8). A spec's name is at its +8.
    /// </summary>
    internal static void ExchangingFile_Finish(int a)
    {
        rename((sbyte*)(*(int*)(a + 12) + 8), (sbyte*)(*(int*)(a + 8) + 8));
    }

    /// <summary>
    /// Creates or truncates the file the path names (a narrow name at +0, its length at +4) and
    /// writes byteCount bytes to it.
    /// </summary>
    internal static void writeEntireFile(NuXFiles.Path* path, int byteCount, byte* bytes)
    {
        byte[] contents = new byte[byteCount];
        Marshal.Copy((System.IntPtr)bytes, contents, 0, byteCount);
        System.IO.File.WriteAllBytes(new string(*(sbyte**)path, 0, *(int*)((byte*)path + 4)), contents);
    }
}
