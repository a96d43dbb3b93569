/*
 * Tests a vector of 16-byte Int128 values, a byte vector written with little-endian integers,
 * copying and comparing paths, and tearing down a string buffer. Vector members are private and
 * are reached through function pointers looked up by name and parameter types. Each vector is a
 * 16-byte stack block whose first word is the data pointer. Paths are 8-byte pairs of a text
 * pointer and a length, built by NewPath. All the raw word offsets read here depend on 4-byte
 * pointers, which the first test asserts.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class StdVectorTests
{
    static delegate*<std.rg*, uint, std.rg*> NewVector => (delegate*<std.rg*, uint, std.rg*>)PrivateMethods.Get("Int128Vector_Construct", typeof(std.rg*), typeof(uint));
    static delegate*<std.rg*, Porcupine.Int128*, void> Append => (delegate*<std.rg*, Porcupine.Int128*, void>)PrivateMethods.Get("Int128Vector_Append", typeof(std.rg*), typeof(Porcupine.Int128*));
    static delegate*<std.rg*, uint, Porcupine.Int128*> At => (delegate*<std.rg*, uint, Porcupine.Int128*>)PrivateMethods.Get("Int128Vector_GetAt", typeof(std.rg*), typeof(uint));
    static delegate*<std.rg*, uint> Size => (delegate*<std.rg*, uint>)PrivateMethods.Get("Int128Vector_GetSize", typeof(std.rg*));
    static delegate*<std.rg*, uint> Capacity => (delegate*<std.rg*, uint>)PrivateMethods.Get("Int128Vector_GetCapacity", typeof(std.rg*));

    static NuXFiles.Path* NewPath(string text)
    {
        var p = (int*)Module1.@new(8);
        p[0] = (int)Marshal.StringToHGlobalAnsi(text);
        p[1] = text.Length;
        return (NuXFiles.Path*)p;
    }

    [Fact]
    public void Int128ByteAndPathVectors()
    {
        // Raw layouts below are read as int words, which match pointers only when pointers are 4
        // bytes.
        Assert.Equal(4, IntPtr.Size);
        int* vWords = stackalloc int[4]; var v = (std.rg*)vWords;
        NewVector(v, 0u);
        var value = stackalloc int[4];
        for (int i = 0; i < 19; i++)
        {
            value[0] = i; value[3] = -i;
            Append(v, (Porcupine.Int128*)value);
        }
        // 19 appends, starting from empty, leave the capacity at exactly 19, so the next append
        // must grow.
        Assert.Equal(19u, Capacity(v));
        // Full: appending its own element 3 moves the storage first.
        Append(v, At(v, 3u));
        Assert.Equal(20u, Size(v));
        // 28 matches growing by half the old capacity: 19 + 9.
        Assert.Equal(28u, Capacity(v));
        for (uint i = 0; i < 20; i++)
        {
            var e = (int*)At(v, i);
            // Element 19 is the copy of element 3, so its words are 3 and -3.
            Assert.Equal(i == 19 ? 3 : (int)i, e[0]);
            Assert.Equal(i == 19 ? -3 : -(int)i, e[3]);
        }
        int* wWords = stackalloc int[4]; var w = (std.rg*)wWords;
        ((delegate*<std.rg*, std.rg*, std.rg*>)PrivateMethods.Get("Int128Vector_Construct", typeof(std.rg*), typeof(std.rg*)))(w, v);
        Assert.Equal(20u, Size(w));
        Assert.Equal(0u, Size(v));
        // Constructing w from v moves the storage: v is left with size 0 and a null data pointer.
        Assert.Equal(0, *(int*)v);
        Append(v, At(w, 7u));
        ((delegate*<std.rg*, std.rg*, void>)PrivateMethods.Get("Int128Vector_Assign", typeof(std.rg*), typeof(std.rg*)))(v, w);
        Assert.Equal(20u, Size(v));
        Assert.Equal(7, *(int*)At(v, 7u));
        // Assigning from w also moves, replacing v's one appended element and nulling w's data
        // pointer.
        Assert.Equal(0, *(int*)w);
        ((delegate*<std.rg*, void>)PrivateMethods.Get("Int128Vector_Destruct", typeof(std.rg*)))(v);

        int* bytesWords = stackalloc int[3]; var bytes = (std.rv*)bytesWords;
        Module1.InitVector(bytes);
        Module1.writeLittleInt32(bytes, 0x04030201);
        Module1.writeLittleInt32(bytes, -2);
        Assert.Equal(8u, Module1.Size(bytes));
        var expected = new byte[] { 1, 2, 3, 4, 0xFE, 0xFF, 0xFF, 0xFF };
        // Little-endian order puts 0x04030201 as 1,2,3,4 and -2 as FE FF FF FF.
        for (uint i = 0; i < 8; i++) Assert.Equal(expected[i], *Module1.ElementAt(bytes, i));
        Module1.DestroyVector(bytes);
        Assert.True(Module1.IsEmpty(bytes));

        // Two separately allocated paths with the same text compare equal.
        Assert.False(Module1.NotEquals(NewPath("C:\\a\\b.txt"), NewPath("C:\\a\\b.txt")));
    }

    [Fact]
    public void CountConstructorMakesZeroedElements()
    {
        int* vWords = stackalloc int[4]; var v = (std.rg*)vWords;
        var value = stackalloc int[4] { 9, 9, 9, 9 };
        NewVector(v, 3u);
        Append(v, (Porcupine.Int128*)value);
        Assert.Equal(4u, Size(v));
        Assert.Equal(4u, Capacity(v));
        // The count constructor makes 3 zeroed elements (words 0 to 11); the appended 9s fill
        // words 12 to 15.
        for (uint i = 0; i < 16; i++) Assert.Equal(i < 12 ? 0 : 9, ((int*)*(int*)v)[i]);
    }

    [Fact]
    public void CopiedPathsOwnTheirTextAndCompareByText()
    {
        int* srcWords = stackalloc int[4]; var src = (NuXFiles.Path*)srcWords;
        var a = NewPath("abc"); var b = NewPath("abd");
        // src holds two 8-byte paths side by side, "abc" then "abd".
        Buffer.MemoryCopy(a, src, 8, 8); Buffer.MemoryCopy(b, (byte*)src + 8, 8, 8);
        int* vecWords = stackalloc int[4]; var vec = (std.my*)vecWords;
        var copy = Module1.PathAllocator_Allocate((std.ne*)((byte*)vec + 12), 2u);
        // The returned end is one past the two copied 8-byte paths, 16 bytes after copy.
        Assert.Equal((int)copy + 16, (int)Module1.PathVector_UninitializedCopy(vec, src, src + 2, copy));
        // The source paths are destroyed before the copies are checked, so the copies must hold
        // their own text.
        Module1.PathVector_DestroyRange(vec, src, src + 2);
        Assert.Equal(3, ((int*)copy)[1]);
        Assert.False(Module1.NotEquals(copy, NewPath("abc")));
        Assert.True(Module1.NotEquals(copy, copy + 1));
        Assert.True(Module1.NotEquals(copy, NewPath("ab")));
        // "abc" sorts before "abd".
        Assert.True(Module1.Path_Compare(copy, copy + 1) < 0);
    }

    [Fact]
    public void StringBufferTeardownFreesOnlyAnOwnedBuffer()
    {
        var sb = (int*)Module1.@new(68);
        var text = stackalloc byte[4];
        for (int owned = 0; owned < 2; owned++)
        {
            var buffer = owned == 1 ? (byte*)Module1.@new(4) : text;
            // Words 2 to 7 are set to the buffer, with word 15 set to 5 and word 16 set to 6 with
            // bit 0 set only for the heap buffer from @new.
            for (int i = 2; i < 8; i++) sb[i] = (int)buffer;
            sb[15] = 5; sb[16] = 6 | owned;
            Module1.StringBuffer_FreeBuffer((std.na*)sb);
            for (int i = 2; i < 8; i++) Assert.Equal(0, sb[i]);
            Assert.Equal(0, sb[15]);
            // Both passes must end the same way: words 2 to 7 and word 15 cleared, and word 16
            // back to 6 with bit 0 cleared.
            Assert.Equal(6, sb[16]);
        }
        Module1.delete(sb);
    }
}
