/*
 * Tests the native narrow and wide string types through Module1 wrappers and through private
 * members reached by function pointer. The cases cover appending, reserving, finding, inserting,
 * resizing, comparing, and helpers built on these. Str builds a 28-byte narrow string from a
 * temporary ANSI copy of the text. Text reads it back and also checks the stored length at offset
 * 16 against the terminated text, so every Text call verifies both. Short strings live inside the
 * object itself, which the tests detect by comparing the buffer address with the object's address.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class StdStringTests
{
    static std.ci* Str(string text)
    {
        var s = (std.ci*)Module1.@new(28);
        var p = (sbyte*)Marshal.StringToHGlobalAnsi(text);
        Module1.ConstructString(s, p, p + text.Length);
        // ConstructString copies the characters, so the temporary ANSI copy can be freed at once.
        Marshal.FreeHGlobal((IntPtr)p);
        return s;
    }

    static std.cs* WStr(string text)
    {
        var s = (std.cs*)Module1.@new(28);
        Module1.StdWString_Tidy(s, false, 0u);
        Module1.Resize(s, (uint)text.Length);
        // The wide string is emptied first, then resized to the text's length and filled in place
        // through its buffer.
        for (int i = 0; i < text.Length; i++) Module1.StdWString_GetBuffer(s)[i] = text[i];
        return s;
    }

    static string Text(std.ci* s)
    {
        string text = Marshal.PtrToStringAnsi((IntPtr)Module1.StdString_GetConstBuffer(s));
        Assert.Equal(text.Length, *(int*)((byte*)s + 16));
        return text;
    }

    static IntPtr P(string name, params Type[] types) => PrivateMethods.Get(name, types);

    [Fact]
    public void StdStringAndStdWString()
    {
        var stdStringAddAssign = (delegate*<std.ci*, std.ci*, std.ci*>)P("StdString_AddAssign", typeof(std.ci*), typeof(std.ci*));
        var stdStringReserve = (delegate*<std.ci*, uint, void>)P("StdString_Reserve", typeof(std.ci*), typeof(uint));
        var stdStringFind = (delegate*<std.ci*, sbyte*, uint, uint, uint>)P("StdString_Find", typeof(std.ci*), typeof(sbyte*), typeof(uint), typeof(uint));
        var stdStringResize = (delegate*<std.ci*, uint, void>)P("StdString_Resize", typeof(std.ci*), typeof(uint));
        // This overload shares a name with the one above; the extra sbyte parameter picks the
        // version that fills new positions with the given character.
        var ennCh = (delegate*<std.ci*, uint, sbyte, void>)P("StdString_Resize", typeof(std.ci*), typeof(uint), typeof(sbyte));
        var s = Str("hello");
        stdStringAddAssign(s, Str(" world"));
        Assert.Equal("hello world", Text(s));
        stdStringReserve(s, 40u);
        Assert.Equal("hello world", Text(s));
        Assert.True(Module1.StdString_GetCapacity(s) >= 40u);
        // After reserving 40, the buffer no longer lies inside the object.
        Assert.NotEqual((IntPtr)s, (IntPtr)Module1.StdString_GetConstBuffer(s));
        fixed (sbyte* wor = new sbyte[] { 119, 111, 114, 0 })
        {
            // The arguments are the string, the pattern, the start position and the pattern
            // length; "wor" is found at 6 in "hello world".
            Assert.Equal(6u, stdStringFind(s, wor, 0u, 3u));
            // A zero-length pattern matches at the start position, 4.
            Assert.Equal(4u, stdStringFind(s, wor, 4u, 0u));
            Assert.Equal(uint.MaxValue, stdStringFind(s, wor, 7u, 3u));
            // Starting at 12, past the 11 characters, gives uint.MaxValue, the same not-found
            // value as a failed search.
            Assert.Equal(uint.MaxValue, stdStringFind(s, wor, 12u, 1u));
        }
        var h = Str("hello world");
        fixed (sbyte* xy = new sbyte[] { 88, 89, 0 }) Module1.InsertChars(h, 1u, xy);
        Assert.Equal("hXYello world", Text(h));
        stdStringResize(s, 3u);
        Assert.Equal("hel", Text(s));
        ennCh(s, 5u, (sbyte)'!');
        // Resizing from 3 to 5 fills the 2 new positions with '!'.
        Assert.Equal("hel!!", Text(s));
        Assert.True(Module1.Compare(s, Str("hel!!")) == 0);
        Assert.True(Module1.Compare(s, Str("hem")) < 0);
        // "hel!" is a prefix of "hel!!", so the longer string sorts after it.
        Assert.True(Module1.Compare(s, Str("hel!")) > 0);
        Assert.True(Module1.compareByteStringsNoCase(Str("ab"), Str("ABC")) < 0);
        Assert.Equal(0, Module1.compareByteStringsNoCase(Str("abc"), Str("ABC")));
        // The first character ends up in the most significant byte: 'a' is 0x61.
        Assert.Equal(0x61626364u, Module1.toFourCharInt(Str("abcd")));
        Assert.True(Module1.isEscapedString(Str("\"q\"")) && Module1.isEscapedString(Str("'q'")));
        Assert.False(Module1.isEscapedString(Str("q")));
        Assert.True(Module1.isBlock(Str("{b}")) && !Module1.isBlock(Str("b")));
        Module1.StdString_Tidy(s, true, 0u);

        var w = WStr("abc");
        var copy = (std.cs*)Module1.@new(28);
        Module1.StdWString_Construct(copy, w);
        Assert.True(Module1.StdWString_Equals(copy, w) && !Module1.StdWString_NotEquals(copy, w));
        Assert.True(Module1.StdWString_LessThan(w, WStr("abd")) && !Module1.StdWString_LessThan(WStr("abd"), w) && !Module1.StdWString_LessThan(w, copy));
        Assert.Equal(0, Module1.compareWideStringsNoCase(w, WStr("ABC")));
        Module1.StdWString_Destruct(copy);
    }

    [Fact]
    public void InlineBufferHoldsFifteenCharactersAndOwnTextCanBeReused()
    {
        var s = Str("0123456789abcde");
        // 15 characters still fit in the object itself, and the capacity reported is 15.
        Assert.Equal((IntPtr)s, (IntPtr)Module1.StdString_GetConstBuffer(s));
        Assert.Equal(15u, Module1.StdString_GetCapacity(s));
        Module1.StdString_Append(s, 1u, (sbyte)'f');
        // A 16th character moves the text to a heap buffer.
        Assert.NotEqual((IntPtr)s, (IntPtr)Module1.StdString_GetConstBuffer(s));
        Assert.Equal("0123456789abcdef", Text(s));
        // Appending, inserting and assigning from the string's own characters.
        Module1.StdString_Append(s, s);
        Assert.Equal("0123456789abcdef0123456789abcdef", Text(s));
        // The source points into the string's own buffer at offset 26, the last 6 characters, and
        // the result must still be "abcdef".
        Module1.Assign(s, Module1.StdString_GetConstBuffer(s) + 26);
        Assert.Equal("abcdef", Text(s));
        Module1.InsertChars(s, 2u, Module1.StdString_GetConstBuffer(s) + 1, 3u);
        // The 3 characters "bcd" start at offset 1 and are inserted at 2: "ab" + "bcd" + "cdef".
        Assert.Equal("abbcdcdef", Text(s));
        Module1.StdString_Insert(s, 0u, s);
        Assert.Equal("abbcdcdefabbcdcdef", Text(s));
        Module1.Assign(s, (sbyte)'z');
        Assert.Equal("z", Text(s));
        Module1.StdString_Tidy(s, true, 0u);
    }

    [Fact]
    public void CompareOrdersByUnsignedBytesThenLength()
    {
        var s = Str("ab");
        Module1.StdString_Append(s, 1u, unchecked((sbyte)0x80));
        // 0x80 compares as an unsigned byte, so it sorts above 'z' (0x7A).
        Assert.True(Module1.Compare(s, Str("abz")) > 0);
        Assert.True(Module1.Compare(Str("ab"), Str("abc")) < 0);
        Assert.True(Module1.Compare(Str(""), Str("")) == 0);
        // Comparing with an empty terminated string, any non-empty string sorts after it.
        fixed (sbyte* z = new sbyte[] { 0 }) Assert.True(Module1.Compare(s, z) > 0);
    }

    [Fact]
    public void WideStringsGrowPastSevenCharactersAndResizeBothWays()
    {
        var w = WStr("abcdefg");
        // 7 wide characters fit inline with a capacity of 7, and the insert that follows needs 9.
        Assert.Equal(7u, Module1.StdWString_GetCapacity(w));
        Module1.StdWString_Insert(w, 1u, WStr("XY"));
        Assert.Equal("aXYbcdefg", new string(Module1.StdWString_GetConstBuffer(w)));
        Assert.Equal(9u, Module1.StdWString_GetSize(w));
        // Inserting the string into itself at 0 doubles it.
        Module1.StdWString_Insert(w, 0u, w);
        Assert.Equal("aXYbcdefgaXYbcdefg", new string(Module1.StdWString_GetConstBuffer(w)));
        Module1.Resize(w, 2u);
        Module1.Resize(w, 4u, '!');
        // Shrinking to 2 keeps "aX", and growing to 4 fills with '!'.
        Assert.Equal("aX!!", new string(Module1.StdWString_GetConstBuffer(w)));
        Module1.StdWString_Reserve(w, 100u);
        Assert.Equal("aX!!", new string(Module1.StdWString_GetConstBuffer(w)));
        Assert.True(Module1.StdWString_GetCapacity(w) >= 100u);
        Module1.StdWString_Destruct(w);
    }
}
