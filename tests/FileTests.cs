/*
 * Runs the file helpers against real temporary files opened with libc's fopen. It covers
 * positioned reads and writes on standard-file objects, file existence, whole-file writing,
 * directory and file-name parsing, file types, and closing an exchanging output stream. Objects
 * are laid out by hand as 32-bit memory with pointers kept in ints; View and Spec build the two
 * shapes used most.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

public unsafe class FileTests
{
    [DllImport("libc")] static extern FILE* fopen(string name, string mode);
    [DllImport("libc")] static extern int fclose(FILE* file);

    /// <summary>
    /// A fresh Guid on each call keeps names from colliding between tests and between runs.
    /// </summary>
    static string TempName() => Path.Combine(Path.GetTempPath(), "h5-file-" + Guid.NewGuid());

    static sbyte* Ansi(string s) => (sbyte*)Marshal.StringToHGlobalAnsi(s);

    static string Text(sbyte* s) => Marshal.PtrToStringAnsi((IntPtr)s);

    // An array view: length at +4, data at +8.
    static int* View(string s)
    {
        var v = (int*)Module1.@new(12);
        v[1] = s.Length;
        v[2] = (int)Ansi(s);
        return v;
    }

    // A counted object (count 1, never released here) with a name at +8, as rcFileSpec has.
    static int Spec(string name)
    {
        // The object is 270 bytes: the int at +4 is the reference count and the NUL-terminated
        // name is copied to +8.
        var spec = (int*)Module1.@new(270);
        spec[1] = 1;
        byte[] b = Encoding.ASCII.GetBytes(name + "\0");
        Marshal.Copy(b, 0, (IntPtr)(spec + 2), b.Length);
        return (int)spec;
    }

    [Fact]
    public void FilesAndFileNames()
    {
        string name = TempName();
        FILE* file = fopen(name, "w+b");
        // Both words hold the same FILE*. The writable object (the second word) and the read-only
        // object (the first word) each use it as their single field.
        var block = stackalloc int[2];
        block[0] = (int)file;
        block[1] = (int)file;
        var written = (NEd.rcExtStdFile*)(block + 1);
        var readOnly = (NEd.rcExtReadOnlyStdFile*)block;
        Assert.Equal(5, Module1.ExtStdFile_WriteAt(written, 0, 5, (NEd.ig*)View("hello"), 0));
        // The second write overwrites positions 2 and 3, turning "hello" into "heXYo". A read
        // starting at 9, past the 5-byte end, later returns 0.
        Assert.Equal(2, Module1.ExtStdFile_WriteAt(written, 2, 2, (NEd.ig*)View("XY"), 0));
        Module1.ExtStdFile_Flush(written);
        var read = View("-----");
        Assert.Equal(5, Module1.ExtReadOnlyStdFile_ReadAt(readOnly, 0, 5, (NEd.ie*)read, 0));
        Assert.Equal("heXYo", Text((sbyte*)read[2]));
        Assert.Equal(0, Module1.ExtReadOnlyStdFile_ReadAt(readOnly, 9, 5, (NEd.ie*)read, 0));
        fclose(file);

        var spec = (NEd.rcFileSpec*)Spec(name);
        // The same spec object reports true and then false once the file is deleted from disk.
        Assert.True(Module1.FileSpec_Exists(spec));
        File.Delete(name);
        Assert.False(Module1.FileSpec_Exists(spec));

        // The 2-argument form: a std string of 3 characters held in place (capacity 15).
        File.WriteAllText(name, "longer text");
        var path = stackalloc int[2];
        path[0] = (int)Ansi(name);
        path[1] = name.Length;
        var contents = stackalloc int[7];
        // 0x636261 stores 'a', 'b', 'c' low byte first, and its zero fourth byte ends the text.
        // The size goes at +16 and the capacity at +20.
        contents[0] = 0x636261;
        contents[4] = 3;
        contents[5] = 15;
        Module1.writeEntireFile((NuXFiles.Path*)path, (std.ci*)contents);
        // The earlier 11-character content is replaced entirely, not just overwritten in its first
        // 3 bytes.
        Assert.Equal("abc", File.ReadAllText(name));
        File.Delete(name);
    }

    [Fact]
    public void DirSpecEndsWithOneBackslashAndFileNamePartFollowsTheLastSeparator()
    {
        var spec = (sbyte*)Module1.@new(261);
        Module1.DirSpec_Construct((NEd.cDirSpec*)spec, Ansi("C:\\dir"));
        // A backslash is added only when the path lacks one, so both inputs give the same spec.
        Assert.Equal("C:\\dir\\", Text(spec));
        Module1.DirSpec_Construct((NEd.cDirSpec*)spec, Ansi("C:\\dir\\"));
        Assert.Equal("C:\\dir\\", Text(spec));
        // An empty path stays empty, whatever byte lies before it.
        var empty = stackalloc sbyte[262];
        empty[0] = (sbyte)'x';
        Module1.DirSpec_Construct((NEd.cDirSpec*)(empty + 1), Ansi(""));
        Assert.Equal("", Text(empty + 1));

        var f = (NEd.cFileSpec*)spec;
        Module1.FileSpec_Construct(f, Ansi("C:\\x\\y.dat"));
        Assert.Equal("y.dat", Text(Module1.FileSpec_GetFileName(f)));
        // A colon also counts as a separator. With no separator the name part is null, though
        // CopyFileName still copies the whole text.
        Module1.FileSpec_Construct(f, Ansi("a:b"));
        Assert.Equal("b", Text(Module1.FileSpec_GetFileName(f)));
        Module1.FileSpec_Construct(f, Ansi("plain"));
        Assert.True(Module1.FileSpec_GetFileName(f) == null);
        var copy = stackalloc sbyte[16];
        Module1.FileSpec_CopyFileName(f, copy);
        Assert.Equal("plain", Text(copy));
    }

    [Fact]
    public void SpecsCompareWholeNamesAndFileTypesKeep128Characters()
    {
        var a = (NEd.cFileSpec*)Module1.@new(261);
        var b = (NEd.cFileSpec*)Module1.@new(261);
        Module1.FileSpec_Construct(a, Ansi("C:\\x\\y.dat"));
        Module1.FileSpec_Construct(b, Ansi("C:\\x\\y.dat"));
        Assert.True(Module1.FileSpec_Equals(a, b));
        // A name that is a prefix of the other compares unequal in both orders.
        Module1.FileSpec_Construct(b, Ansi("C:\\x\\y.da"));
        Assert.False(Module1.FileSpec_Equals(a, b));
        Assert.False(Module1.FileSpec_Equals(b, a));

        var type = (NEd.cFileType*)Module1.@new(269);
        // The 200-character description is cut to 128 characters at the start of the type object,
        // while the extension is kept whole.
        Module1.FileType_Construct(type, Ansi(new string('d', 200)), Ansi("dat"), 0x54455854u);
        Assert.Equal(new string('d', 128), Text((sbyte*)type));
        Assert.Equal("dat", Text(Module1.FileType_GetExtension(type)));
    }

    [Fact]
    public void ClosingAnExchangingFileStreamPutsTheNewFileInTheOldOnesPlace()
    {
        string oldName = TempName(), newName = TempName();
        File.WriteAllText(oldName, "old");
        FILE* file = fopen(newName, "w+b");
        var sink = stackalloc int[1];
        sink[0] = (int)file;
        var exchanging = stackalloc int[4];
        // The exchanging object holds the old file's spec at +8 and the new file's spec at +12.
        exchanging[2] = Spec(oldName);
        exchanging[3] = Spec(newName);
        // The output stream (36 bytes) with the exchanging file after it; ExchangingFileOutputStream_Close gets its part at +8.
        var stream = stackalloc int[10];
        // Zeroing all 10 ints leaves each field not set below at 0.
        for (int k = 0; k < 10; k++) stream[k] = 0;
        stream[4] = (int)(sink + 1);
        stream[6] = 8;
        stream[7] = (int)Ansi("new text");
        stream[8] = 8;
        stream[9] = (int)exchanging;
        Module1.ExchangingFileOutputStream_Close((NEd.rcExchangingFileOutputStream*)(stream + 2));
        fclose(file);
        // After the close, the old name holds the text given to the stream and the new name no
        // longer exists.
        Assert.Equal("new text", File.ReadAllText(oldName));
        Assert.False(File.Exists(newName));
        File.Delete(oldName);
    }
}
