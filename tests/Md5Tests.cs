/*
 * Checks the private ComputeMd5 against fixed digests and against .NET's MD5, then tests the
 * Int128 helpers and two private readers. Digest builds the std string input by hand and calls
 * ComputeMd5 through PrivateMethods. It then turns the Int128 result into 16 bytes with
 * Int128ToBytes and formats them as lowercase hex.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Porcupine;
using Xunit;

public unsafe class Md5Tests
{
    // A std string filled as its callers would: size at +16, capacity at +20; the characters
    // inline at +0 below capacity 16, else through a pointer at +0.
    static string Digest(string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        int* s = stackalloc int[7];
        // The heap block is allocated even for short text, so the single free afterwards always
        // has a block to release.
        IntPtr heap = Marshal.AllocHGlobal(bytes.Length + 1);
        byte* chars = bytes.Length < 16 ? (byte*)s : (byte*)heap;
        Marshal.Copy(bytes, 0, (IntPtr)chars, bytes.Length);
        chars[bytes.Length] = 0;
        if (bytes.Length >= 16) s[0] = (int)heap;
        s[4] = bytes.Length;
        // Capacity 15 marks the characters as inline. A longer text gets a capacity equal to its
        // length, with the pointer at +0.
        s[5] = bytes.Length < 16 ? 15 : bytes.Length;
        var computeMd5 = (delegate*<Int128*, std.ci*, Int128*>)PrivateMethods.Get("ComputeMd5", typeof(Int128*), typeof(std.ci*));
        Int128 value;
        computeMd5(&value, (std.ci*)s);
        Marshal.FreeHGlobal(heap);
        var digest = new byte[16];
        fixed (byte* d = digest) Module1.Int128ToBytes(&value, d);
        return BitConverter.ToString(digest).Replace("-", "").ToLowerInvariant();
    }

    static string Expected(string text)
    {
        using (var md5 = System.Security.Cryptography.MD5.Create())
            return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "").ToLowerInvariant();
    }

    [Fact]
    public void Int128ValuesAndMd5Digest()
    {
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Digest(""));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Digest("abc"));
        Assert.Equal("f96b697d7cb7938d525a2f31aaf161d0", Digest("message digest"));
        // At 100 characters the text is long enough to go through the heap pointer and to span two
        // 64-byte blocks.
        string hundred = new string('q', 40) + "The quick brown fox jumps over the lazy dog" + new string('z', 17);
        Assert.Equal(Expected(hundred), Digest(hundred));

        uint* data = stackalloc uint[8];
        // Word i holds i × 0x11111111, so the Int128 at index 1 covers words 4 to 7. InitInt128
        // takes the highest word first, so 0x77777777 comes first.
        for (uint i = 0; i < 8; ++i) data[i] = 0x11111111u * i;
        int* reader = stackalloc int[2];
        reader[1] = (int)data;
        var byteArrayReaderGetInt128 = (delegate*<ByteArrayReader*, Int128*, int, Int128*>)PrivateMethods.Get("ByteArrayReader_GetInt128", typeof(ByteArrayReader*), typeof(Int128*), typeof(int));
        Int128 second, want;
        byteArrayReaderGetInt128((ByteArrayReader*)reader, &second, 1);
        Module1.InitInt128(&want, 0x77777777, 0x66666666, 0x55555555, 0x44444444);
        Assert.True(Module1.Int128Equals(&second, &want));

        int* porcupine = stackalloc int[16];
        // With 4 at +60, the reported length is 16.
        porcupine[15] = 4;
        var porcupineGetLength = (delegate*<Porcupine.Porcupine*, int>)PrivateMethods.Get("Porcupine_GetLength", typeof(Porcupine.Porcupine*));
        Assert.Equal(16, porcupineGetLength((Porcupine.Porcupine*)porcupine));
    }

    [Fact]
    public void PaddingTakesAnExtraBlockFrom56BytesOn()
    {
        // MD5 padding needs 9 bytes after the text. So 55 bytes still fit one 64-byte block, while
        // 56 need a second; 119 and 120 show the same edge one block later.
        foreach (int length in new[] { 55, 56, 63, 64, 119, 120 })
        {
            string text = new string('a', length);
            Assert.Equal(Expected(text), Digest(text));
        }
    }

    [Fact]
    public void Int128LessThanComparesFromTheHighestWord()
    {
        Int128 low, high, same;
        // The two values differ only in their highest word, 1 against 2, which decides the order
        // even though low's lowest word is all ones.
        Module1.InitInt128(&low, 1, 0, 0, 0xFFFFFFFF);
        Module1.InitInt128(&high, 2, 0, 0, 0);
        Module1.InitInt128(&same, 1, 0, 0, 0xFFFFFFFF);
        Assert.True(Module1.Int128LessThan(&low, &high));
        Assert.False(Module1.Int128LessThan(&high, &low));
        Assert.False(Module1.Int128LessThan(&low, &same));
        Assert.True(Module1.Int128LessOrEqual(&low, &same));
        Assert.True(Module1.Int128GreaterOrEqual(&low, &same));
        Assert.True(Module1.Int128GreaterThan(&high, &low));
        Assert.True(Module1.Int128NotEquals(&low, &high));
    }

    [Fact]
    public void AndOrXorWorkWordByWord()
    {
        Int128 a, b, r, want;
        Module1.InitInt128(&a, 0xF0F0F0F0, 0xFFFF0000, 0x12345678, 0);
        Module1.InitInt128(&b, 0xFF00FF00, 0x00FFFF00, 0xFFFFFFFF, 0xAAAAAAAA);
        // The result goes in the middle argument, between the two operands.
        Module1.Int128And(&a, &r, &b);
        Module1.InitInt128(&want, 0xF000F000, 0x00FF0000, 0x12345678, 0);
        Assert.True(Module1.Int128Equals(&r, &want));
        Module1.Int128Or(&a, &r, &b);
        Module1.InitInt128(&want, 0xFFF0FFF0, 0xFFFFFF00, 0xFFFFFFFF, 0xAAAAAAAA);
        Assert.True(Module1.Int128Equals(&r, &want));
        Module1.Int128Xor(&a, &r, &b);
        Module1.InitInt128(&want, 0x0FF00FF0, 0xFF00FF00, 0xEDCBA987, 0xAAAAAAAA);
        Assert.True(Module1.Int128Equals(&r, &want));
    }
}
