/*
 * Unit tests for the base helpers: reference counting, file times, hex text, CRC scrambling,
 * escaping, small number routines, byte order, vector growth and byte comparisons. Each test calls
 * Module1 directly on stack or heap memory laid out as the 32-bit structures expect, then reads
 * the results back word by word.
 */
using System;
using System.Text;
using Xunit;

public unsafe class FoundationTests
{
    [Fact]
    public void CountedObjectIsDestroyedThroughItsVtableAtTheLastRelease()
    {
        var obj = TestObjects.Counted(0);
        // The count is the object's second int. After two increments and one release it reads 1
        // and nothing is destroyed. The int-address overload then ends the object through its
        // vtable, and releasing address 0 does nothing.
        Module1.IncrementReferenceCount(obj + 1);
        Module1.IncrementReferenceCount(obj + 1);
        TestObjects.Destroyed = 0;
        Module1.ReleaseReference((NEd.rc*)obj);
        Assert.Equal(0, TestObjects.Destroyed);
        Assert.Equal(1, obj[1]);
        Module1.ReleaseReference((int)obj);
        Assert.Equal(1, TestObjects.Destroyed);
        Module1.ReleaseReference(0);
        Assert.Equal(1, TestObjects.Destroyed);
    }

    [Fact]
    public void FileTimeFromCTimeAndBack()
    {
        // These tests keep pointers and addresses in ints, so they need a 32-bit process.
        Assert.Equal(4, IntPtr.Size);
        var t = stackalloc int[2];
        var time = (NEd.cPathTime*)t;
        Module1.PathTime_Construct(time, 0L);
        // Time 0 gives the count of 100-ns ticks from 1601 to 1970, 0x019DB1DED53E8000, stored
        // high word first.
        Assert.Equal(0x019DB1DE, t[0]);
        Assert.Equal(unchecked((int)0xD53E8000), t[1]);
        Module1.PathTime_Construct(time, 1700000000L);
        Assert.Equal(1700000000L, Module1.PathTime_ToCTime(time));
        // Half a second rounds up, just under it rounds down, times before 1970 give 0.
        long epoch = 116444736000000000L;
        // The two-word constructor takes the high word, then the low one. 15,000,000 ticks past
        // the epoch is 1.5 s.
        Module1.PathTime_Construct(time, (uint)((epoch + 15000000L) >> 32), (uint)(epoch + 15000000L));
        Assert.Equal(2L, Module1.PathTime_ToCTime(time));
        Module1.PathTime_Construct(time, (uint)((epoch + 14999999L) >> 32), (uint)(epoch + 14999999L));
        Assert.Equal(1L, Module1.PathTime_ToCTime(time));
        Module1.PathTime_Construct(time, (uint)((epoch - 1L) >> 32), (uint)(epoch - 1L));
        Assert.Equal(0L, Module1.PathTime_ToCTime(time));
    }

    [Fact]
    public void FileTimeOrderUnsetAndAttributeDefaults()
    {
        var a = stackalloc int[2];
        var b = stackalloc int[2];
        Module1.PathTime_Construct((NEd.cPathTime*)a, 1u, 0u);
        Module1.PathTime_Construct((NEd.cPathTime*)b, 0u, 0xFFFFFFFFu);
        // a is 2^32 and b is 2^32 − 1. The high word decides first, so a is greater even though
        // b's low word is larger.
        Assert.True(Module1.PathTime_Compare((NEd.cPathTime*)a, (NEd.cPathTime*)b) > 0);
        Assert.True(Module1.PathTime_Compare((NEd.cPathTime*)b, (NEd.cPathTime*)a) < 0);
        Assert.Equal(0, Module1.PathTime_Compare((NEd.cPathTime*)a, (NEd.cPathTime*)a));
        Assert.True(Module1.PathTime_IsSet((NEd.cPathTime*)a));
        Assert.False(Module1.PathTime_IsSet(Module1.PathTime_Construct((NEd.cPathTime*)a)));
        var attributes = stackalloc int[4];
        Module1.PathAttributes_Construct((NEd.cPathAttributes*)attributes);
        Assert.Equal(new[] { 0, 128, 1061109567, 1061109567 }, new[] { attributes[0], attributes[1], attributes[2], attributes[3] });
        byte option = 0;
        Module1.FileCreationOptions_Construct((NEd.cFileCreationOptions*)&option);
        Assert.Equal(1, option);
    }

    [Fact]
    public void HexRoundTripAndValidation()
    {
        byte[] bytes = { 0x00, 0x3F, 0xA5, 0xFF };
        var hex = stackalloc sbyte[8];
        var back = stackalloc byte[4];
        fixed (byte* b = bytes)
        {
            // Each byte becomes two characters with no terminator, so the string is built from
            // exactly 8. The last argument chooses upper case.
            Module1.BytesToHex(4, b, hex, false);
            Assert.Equal("003fa5ff", new string(hex, 0, 8));
            Module1.BytesToHex(4, b, hex, true);
            Assert.Equal("003FA5FF", new string(hex, 0, 8));
        }
        Assert.True(Module1.IsHexString(8, hex));
        Module1.HexToBytes(8, hex, back);
        Assert.Equal(bytes, new[] { back[0], back[1], back[2], back[3] });
        fixed (byte* odd = Encoding.ASCII.GetBytes("abc"), bad = Encoding.ASCII.GetBytes("0g"), colon = Encoding.ASCII.GetBytes(":0"))
        {
            // An odd length, the letter 'g' and ':', the character right after '9', are each
            // rejected.
            Assert.False(Module1.IsHexString(3, (sbyte*)odd));
            Assert.False(Module1.IsHexString(2, (sbyte*)bad));
            Assert.False(Module1.IsHexString(2, (sbyte*)colon));
        }
    }

    [Fact]
    public void CrcScramblingRoundTripsAlsoInPlace()
    {
        byte[] plain = Encoding.ASCII.GetBytes("The quick brown fox");
        var buffer = stackalloc sbyte[plain.Length];
        fixed (byte* p = plain)
        {
            Module1.EncryptWithCrc(0x1234567u, (uint)plain.Length, (sbyte*)p, buffer);
            Assert.NotEqual(plain[1], (byte)buffer[1]);
            // Decrypting with the same key into the buffer it reads shows the routine works in
            // place. Only byte 1 is checked to have changed after encryption.
            Module1.DecryptWithCrc(0x1234567u, (uint)plain.Length, buffer, buffer);
            for (int i = 0; i < plain.Length; i++) Assert.Equal(plain[i], (byte)buffer[i]);
        }
    }

    [Fact]
    public void EscapeStringEscapesOnlyTheListedBytes()
    {
        var output = stackalloc sbyte[32];
        fixed (byte* input = Encoding.ASCII.GetBytes("a\tb\"c\\\x01\n\0"))
        {
            // Tab, quote, backslash and newline gain a backslash, 0x01 passes through unchanged,
            // and the NUL ends the input.
            Module1.EscapeString((sbyte*)input, output);
        }
        Assert.Equal("a\\tb\\\"c\\\\\x01\\n", new string(output));
    }

    [Fact]
    public void NumberRules()
    {
        Assert.Equal(1u, Module1.GetSmallestPrimeNotLessThan(0));
        Assert.Equal(2u, Module1.GetSmallestPrimeNotLessThan(2));
        // 0 gives 1 and 2 gives 2. For 24, the candidates 25 to 28 are all composite, so the
        // result is 29.
        Assert.Equal(29u, Module1.GetSmallestPrimeNotLessThan(24));
        // The second word's top bit shifts into the first: (1 << 1) | 1 = 3. Shifting right by 4
        // moves the first word's low bit into bit 28 of the result.
        Assert.Equal(0x3u, Module1.ShiftLeftDouble(1, 0x80000000, 1));
        Assert.Equal(0x10000000u, Module1.ShiftRightDouble(1, 0, 4));
        Assert.Equal(3u, Module1.RotateLeft(0x80000001, 1));
        // The results match the bits needed to index values below the length: 2 needs 1, 4 needs
        // 2, 5 needs 3.
        Assert.Equal(1, Module1.CountBitsForLength(2));
        Assert.Equal(2, Module1.CountBitsForLength(4));
        Assert.Equal(3, Module1.CountBitsForLength(5));
        Assert.Equal(6, Module1.StringBuffer_GetStateFromMode(null, 0));
        Assert.Equal(0x18, Module1.StringBuffer_GetStateFromMode(null, 3 | 4 | 8));
    }

    [Fact]
    public void ByteOrderSwaps()
    {
        var bp = stackalloc byte[4];
        // The big-endian helpers write the most significant byte first, while WriteUInt32 writes
        // the least significant byte, 0xD4, first.
        Module1.WriteBigEndianInt32(0x11223344, bp);
        Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, new[] { bp[0], bp[1], bp[2], bp[3] });
        Assert.Equal(0x11223344, Module1.ReadBigEndianInt32(bp));
        Module1.WriteBigEndianInt16(unchecked((short)0xF234), bp);
        Assert.Equal(0xF2, bp[0]);
        Assert.Equal(unchecked((short)0xF234), Module1.ReadBigEndianInt16(bp));
        Module1.WriteUInt32(0xA1B2C3D4u, bp);
        Assert.Equal(0xD4, bp[0]);
        Assert.Equal(0xA1B2C3D4u, Module1.ReadUInt32(bp));
    }

    [Fact]
    public void GrowthPolicies()
    {
        Assert.Equal(3, Module1.GrowCapacity(0, 0, 3));
        // From 4, a need of 5 doubles to 8 when the second argument is 0, and gives 14 when it is
        // 10. A need of 2 keeps 4, and from 0 the need itself, 3, is returned.
        Assert.Equal(8, Module1.GrowCapacity(4, 0, 5));
        Assert.Equal(14, Module1.GrowCapacity(4, 10, 5));
        Assert.Equal(4, Module1.GrowCapacity(4, 0, 2));
        var vector = stackalloc int[4];
        vector[0] = 0x1000;
        vector[2] = 0x1000 + 10 * 8;
        // The third word ends the capacity at 10 elements of 8 bytes. A need of 11 grows to 10
        // plus half of 10, which is 15; a need of 20, more than that, gives exactly 20.
        Assert.Equal(15u, Module1.PathVector_CalculateGrowth((std.my*)vector, 11));
        Assert.Equal(20u, Module1.PathVector_CalculateGrowth((std.my*)vector, 20));
        vector[2] = 0x1000 + 8 * 2;
        // Wide chars are 2 bytes, so 16 bytes is a capacity of 8. A need of 9 grows to 8 plus 4,
        // which is 12.
        Assert.Equal(12u, Module1.WCharVector_CalculateGrowth((std.nb*)vector, 9));
        vector[2] = 0x1000 + 10 * 16;
        var int128VectorComputeGrowth = (delegate*<std.rg*, uint, uint>)PrivateMethods.Get("Int128Vector_ComputeGrowth", typeof(std.rg*), typeof(uint));
        // The same half-again rule applies with 16-byte elements: 10 grows to 15. With no
        // capacity, a need of 1 gives 1.
        Assert.Equal(15u, int128VectorComputeGrowth((std.rg*)vector, 12));
        vector[2] = 0x1000;
        Assert.Equal(1u, int128VectorComputeGrowth((std.rg*)vector, 1));
    }

    [Fact]
    public void ByteRangeComparisons()
    {
        fixed (byte* a = new byte[] { 1, 0x80, 3 }, b = new byte[] { 1, 0x7F, 3 })
        {
            // Bytes compare as unsigned, so 0x80 beats 0x7F. RangesEqual takes the first range's
            // start and end, then the other range's start.
            Assert.Equal(1, Module1.CompareChars((sbyte*)a, (sbyte*)b, 3));
            Assert.Equal(-1, Module1.CompareChars((sbyte*)b, (sbyte*)a, 3));
            Assert.Equal(0, Module1.CompareChars((sbyte*)a, (sbyte*)b, 1));
            Assert.True(Module1.RangesEqual((sbyte*)a, (sbyte*)a + 1, (sbyte*)b));
            Assert.False(Module1.RangesEqual((sbyte*)a, (sbyte*)a + 2, (sbyte*)b));
        }
    }
}
