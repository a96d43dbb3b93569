/*
 * Tests the C-like text scanners (white space and comments, quoted strings, braced blocks and
 * key/value pairs), along with hex parsing, bounded copying and byte and wide case handling. Each
 * scanner takes a pointer into an ANSI copy of the text and returns where it stopped, which S
 * turns back into a string for comparison. parsePair fills a 56-byte pair made by Pair, with the
 * key string at offset 0 and the value string at 28.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class ScanningTests
{
    static sbyte* A(string text) => (sbyte*)Marshal.StringToHGlobalAnsi(text);
    static string S(void* p) => Marshal.PtrToStringAnsi((IntPtr)p);
    static string Key(std.uk* pair) => S(Module1.StdString_GetConstBuffer((std.ci*)pair));
    static string Value(std.uk* pair) => S(Module1.StdString_GetConstBuffer((std.ci*)((byte*)pair + 28)));

    static std.uk* Pair()
    {
        var pair = (std.uk*)Module1.@new(56);
        Module1.StdString_Tidy((std.ci*)pair, false, 0u);
        Module1.StdString_Tidy((std.ci*)((byte*)pair + 28), false, 0u);
        return pair;
    }

    [Fact]
    public void ScanningCLikeTextAndCaseHandling()
    {
        var text = A("  /* a /* nested */ b */ // x\n  y");
        // The nested block comment is skipped as a whole; with false, the line comment and its
        // newline are skipped too, leaving "y".
        Assert.Equal("y", S(Module1.eatWhiteAndCComments(text, false)));
        // With true, the scan stops at the newline that ends the line comment.
        Assert.Equal("\n  y", S(Module1.eatWhiteAndCComments(text, true)));
        // Single-quoted strings are skipped as well, and the double quote inside does not end the
        // string.
        Assert.Equal(" rest", S(Module1.eatCString(A("'a\"b' rest"))));
        Assert.Equal(" c", S(Module1.eatCString(A("\"a\\\"b\" c"))));
        // A backslash right before the end: the scan stops on the terminator, not past it.
        var unclosed = stackalloc sbyte[] { (sbyte)'"', (sbyte)'a', (sbyte)'\\', 0, (sbyte)'x', 0 };
        // The pointer returned is the terminator at index 3, so the 'x' after it is never reached.
        Assert.True(Module1.eatCString(unclosed) == unclosed + 3);
        // Braces nest, and the brace inside the quoted string is not counted.
        Assert.Equal(" d", S(Module1.eatCBlock(A("{a {b} \"}\" c} d"))));
        var pair = Pair();
        Assert.Equal(" next", S(Module1.parsePair(A("name = \"x y\", next"), pair)));
        Assert.Equal("name", Key(pair));
        Assert.Equal("\"x y\"", Value(pair));
        // A braced block is taken whole as the value, and the trailing ';' is consumed.
        Assert.Equal("", S(Module1.parsePair(A("key: {a {b}};"), pair)));
        Assert.Equal("key", Key(pair));
        Assert.Equal("{a {b}}", Value(pair));
        Assert.Equal("", S(Module1.parsePair(A("flag;"), pair)));
        Assert.Equal("flag", Key(pair));
        // A key with no value leaves the value from the previous parse unchanged.
        Assert.Equal("{a {b}}", Value(pair));
        Module1.Destroy(pair);
        int i;
        // Exactly 2 hex digits are read, "1a" giving 0x1A, and the returned pointer is at the
        // unread "F".
        Assert.Equal("F", S(Module1.fromHex(A("1aF"), 2, &i)));
        Assert.Equal(0x1A, i);
        // "ab" is a prefix of "ABC" when case is ignored, so the shorter string sorts first.
        Assert.True(Module1.compareByteStringsNoCase(A("ab"), A("ABC")) < 0);
        Assert.Equal(unchecked((sbyte)0xC9), Module1.charToUpperCaseISO_8859_1(unchecked((sbyte)0xE9)));
        // 0xE9 maps to 0xC9, while 0xF7 has no upper-case form in ISO 8859-1 and is returned
        // unchanged.
        Assert.Equal(unchecked((sbyte)0xF7), Module1.charToUpperCaseISO_8859_1(unchecked((sbyte)0xF7)));
        var d = stackalloc sbyte[8];
        d[3] = 1;
        Module1.CopyStringBounded(d, A("abcdef"), 3u);
        // d[3] was 1 beforehand, so "abc" shows the copy wrote a terminator after its 3
        // characters.
        Assert.Equal("abc", S(d));
    }

    [Fact]
    public void LineCommentsEndAtCrLfOrCtrlZAndKeyTokensEndAtSeparators()
    {
        // CR LF ends a line comment, and with true both characters are kept.
        Assert.Equal("\r\ny", S(Module1.eatWhiteAndCComments(A("// x\r\ny"), true)));
        // Ctrl-Z also ends a line comment, and it stays in the text even with false.
        Assert.Equal("\x1a y", S(Module1.eatWhiteAndCComments(A("// x\x1a y"), false)));
        // A line comment with no line end runs to the end of the text.
        Assert.Equal("", S(Module1.eatWhiteAndCComments(A("// x"), false)));
        var pair = Pair();
        // Comments around the separator; the value ends at white space but not at '=' or ':'.
        Assert.Equal("\nz", S(Module1.parsePair(A("a /*c*/ : b=c:d // e\nz"), pair)));
        Assert.Equal("a", Key(pair));
        Assert.Equal("b=c:d", Value(pair));
        // The value stops at the space, so "w;" is left for the caller.
        Assert.Equal("w;", S(Module1.parsePair(A("k=v w;"), pair)));
        Assert.Equal("k", Key(pair));
        Assert.Equal("v", Value(pair));
        Module1.Destroy(pair);
    }

    [Fact]
    public void CaseConversionStopsAtMaxLengthAndWideNoCaseCompare()
    {
        var d = stackalloc sbyte[8];
        Module1.convertByteStringToUpperCase(3, d, A("abcdef"));
        // Conversion stops after 3 characters and still terminates the result.
        Assert.Equal("ABC", S(d));
        Module1.convertByteStringToLowerCase(7, d, A("MiX"));
        // A maximum of 7, longer than "MiX", stops at the source's terminator.
        Assert.Equal("mix", S(d));
        fixed (char* l = "Abc", r = "aBC", s = "ab")
        {
            Assert.Equal(0, Module1.compareWideStringsNoCase(l, r));
            Assert.True(Module1.compareWideStringsNoCase(s, r) < 0);
        }
    }
}
