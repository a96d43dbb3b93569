/*
 * Exercises the narrow and wide string holders. Narrow and Wide allocate a 4-byte holder with
 * Module1.@new and construct it from C# text. Each test then converts, compares, reads or writes
 * character ranges, and releases the holders. A holder's first 4 bytes point to the shared object,
 * whose reference count sits at +4, and every pointer is kept as a 32-bit int. Range reads and
 * writes go through a 12-byte view whose character pointer is at +8.
 */
using System.Runtime.InteropServices;
using NEd;
using Xunit;

public unsafe class CuCvTests
{
    static cw* Narrow(string text)
    {
        // The ANSI copy is freed as soon as the constructor returns, so the later conversions pass
        // only if the object holds its own copy of the text.
        var holder = (cw*)Module1.@new(4);
        var sz = Marshal.StringToHGlobalAnsi(text);
        Module1.NarrowStringRef_Construct(holder, (sbyte*)sz);
        Marshal.FreeHGlobal(sz);
        return holder;
    }

    static cx* Wide(string text)
    {
        var holder = (cx*)Module1.@new(4);
        // The string is pinned only for the constructor call, so, as in Narrow, the object has to
        // keep its own copy.
        fixed (char* sz = text) Module1.WideStringRef_Construct(holder, sz);
        return holder;
    }

    /// <summary>
    /// The object carries its readable list part 20 bytes in and its writable part 24 bytes in,
    /// both reached through the holder's object pointer.
    /// </summary>
    static ea* Readable(cx* holder) => (ea*)(*(byte**)holder + 20);
    static ea* Writable(cx* holder) => (ea*)(*(byte**)holder + 24);

    [Fact]
    public void NarrowAndWideStringObjects()
    {
        cw* n42 = Narrow("42"), n25 = Narrow("2.5"), other42 = Narrow("42");
        Assert.Equal(42, Module1.NarrowString_ToInt(Module1.NarrowStringPointer_GetPointer((ez*)n42)));
        Assert.Equal(2.5, Module1.NarrowString_ToDouble(Module1.NarrowStringPointer_GetPointer((ez*)n25)));
        cx* w17 = Wide("17"), other17 = Wide("17"), w18 = Wide("18");
        Assert.Equal(17, Module1.WideString_ToInt(Module1.WideStringPointer_GetPointer((fa*)w17)));

        var empty = stackalloc int[2];
        // Each int of this buffer serves as a holder with no object. Two such holders compare
        // equal, but one never equals a holder with text, in either order.
        cw* e1 = (cw*)empty, e2 = (cw*)(empty + 1);
        Assert.True(Module1.StringRef_Equals(n42, other42));
        Assert.False(Module1.StringRef_Equals(n42, n25));
        Assert.True(Module1.StringRef_Equals(e1, e2));
        Assert.False(Module1.StringRef_Equals(n42, e1));
        Assert.False(Module1.StringRef_Equals(e1, n42));
        Assert.False(Module1.WideStringRef_NotEquals(w17, other17));
        Assert.True(Module1.WideStringRef_NotEquals(w17, w18));
        Assert.False(Module1.WideStringRef_NotEquals((cx*)e1, (cx*)e2));
        Assert.True(Module1.WideStringRef_NotEquals(w17, (cx*)e1));

        cx* ten = Wide("0123456789");
        var view = (ex*)Module1.@new(12);
        var chars = stackalloc char[8];
        *(int*)((byte*)view + 8) = (int)chars;
        Assert.Equal(10, Module1.WideStringList_GetReadableSize(Readable(ten)));
        // Reading 5 characters from position 8 of a 10-character string yields only 2, placed from
        // index 1 of the view's buffer. A start of 12, past the end, reads nothing.
        Assert.Equal(2, Module1.WideStringList_ReadRange(Readable(ten), 8, 5, view, 1));
        Assert.Equal("89", new string(chars, 1, 2));
        Assert.Equal(0, Module1.WideStringList_ReadRange(Readable(ten), 12, 5, view, 0));

        // The last release of each holder runs the object's deleting destructor.
        foreach (var h in new[] { (int)n42, (int)n25, (int)other42 }) Module1.NarrowStringRef_Destruct((cw*)h);
        foreach (var h in new[] { (int)w17, (int)other17, (int)w18, (int)ten }) Module1.WideStringRef_Destruct((cx*)h);
    }

    [Fact]
    public void CompareNeedsSameLengthAndCharacters()
    {
        cw* ab = Narrow("ab"), abc = Narrow("abc"), ac = Narrow("ac"), copy = (cw*)Module1.@new(4);
        Assert.False(Module1.StringRef_Equals(ab, abc));
        Assert.False(Module1.StringRef_Equals(ab, ac));
        // A copied holder shares the object: one more reference, same text.
        Module1.NarrowStringRef_Construct(copy, ab);
        // The object's count at +4 rises to 2 for the copy and falls back to 1 when the copy is
        // destructed, and the object stays alive.
        Assert.Equal(2, *(int*)(*(byte**)ab + 4));
        Assert.True(Module1.StringRef_Equals(copy, ab));
        Module1.NarrowStringRef_Destruct(copy);
        Assert.Equal(1, *(int*)(*(byte**)ab + 4));

        cx* xy = Wide("xy"), xz = Wide("xz"), x = Wide("x");
        Assert.False(Module1.StringRef_Equals(xy, xz));
        Assert.False(Module1.StringRef_Equals(xy, x));
        Assert.True(Module1.WideStringRef_NotEquals(xy, x));
        // One narrow character widens as an unsigned byte.
        var e = (cx*)Module1.@new(4);
        // As an sbyte 0xE9 is negative; widening it without sign extension gives U+00E9 rather
        // than U+FFE9.
        Module1.WideStringRef_Construct(e, unchecked((sbyte)0xE9));
        Assert.Equal("\u00e9", new string(Module1.WideString_GetText(Module1.WideStringPointer_GetPointer((fa*)e))));
    }

    [Fact]
    public void WritesIntoTheViewAreClamped()
    {
        cx* abc = Wide("abc");
        var view = (ew*)Module1.@new(12);
        var chars = stackalloc char[4];
        chars[0] = 'X'; chars[1] = 'Y';
        *(int*)((byte*)view + 8) = (int)chars;
        Assert.Equal(3, Module1.WideStringList_GetWritableSize(Writable(abc)));
        // Writing 5 characters at position 2 of "abc" is cut to 1, so only the view's 'X' lands. A
        // start of 4 lies past the end and changes nothing.
        Assert.Equal(1, Module1.WideStringList_WriteRange(Writable(abc), 2, 5, view, 0));
        Assert.Equal("abX", new string(Module1.WideString_GetData(Module1.WideStringPointer_GetPointer((fa*)abc))));
        Assert.Equal(0, Module1.WideStringList_WriteRange(Writable(abc), 4, 1, view, 1));
        Assert.Equal("abX", new string(Module1.WideString_GetData(Module1.WideStringPointer_GetPointer((fa*)abc))));
    }
}
