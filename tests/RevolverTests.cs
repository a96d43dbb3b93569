/*
 * Tests the xorshift generator, the 16-word block helpers and the cipher's encrypt and decrypt, on
 * a cipher state filled from the generator with fixed seeds. Generator outputs are traced by hand.
 * Encryption is checked by round trip, by how many bytes change, and by whether equal blocks come
 * out different. NextRevolver is checked against a sum of cipher words. The private Encrypt and
 * Decrypt are reached through function pointers looked up by name.
 */
using System;
using Xunit;

public unsafe class RevolverTests
{
    // The key schedule is not in these files: the test fills the cipher's 83 words as its caller
    // would (word 2 the added constant, word 3 the first revolver, tables from word 4).
    static uint* FilledCipher()
    {
        var cipher = (uint*)Module1.@new((uint)sizeof(rcRevolverCipher));
        NuXMath.XorshiftRandom2x32 random;
        Module1.InitXorshift(&random, 12345, 67890);
        // Fixed seeds make the filled state, and with it every result below, the same on each run;
        // words 0 and 1 are then overwritten.
        for (int i = 0; i < 83; ++i) cipher[i] = Module1.NextXorshift(&random);
        cipher[0] = 0;
        cipher[1] = 1;
        return cipher;
    }

    [Fact]
    public void RevolverCipherAndXorshift()
    {
        // mixed = first ^ first << 10; next = second ^ second >> 13 ^ mixed ^ mixed >> 10.
        // (1, 2): mixed 1025, 2 ^ 0 ^ 1025 ^ 1 = 1026; (2, 1026): mixed 2050, 1026 ^ 2050 ^ 2 = 3074.
        NuXMath.XorshiftRandom2x32 random;
        Module1.InitXorshift(&random, 1, 2);
        Assert.Equal(1026u, Module1.NextXorshift(&random));
        Assert.Equal(3074u, Module1.NextXorshift(&random));

        uint* cipher = FilledCipher();
        byte* buffer = (byte*)Module1.@new(104);
        for (int i = 0; i < 104; ++i) buffer[i] = (byte)(i * 7);
        int* array = stackalloc int[3];
        array[1] = 100;
        // The array's word 1 is the length to process (100) and word 2 the data pointer; the
        // buffer has 104 bytes.
        array[2] = (int)buffer;
        var revolverCipherEncrypt = (delegate*<rcRevolverCipher*, NEd.ie*, void>)PrivateMethods.Get("RevolverCipher_Encrypt", typeof(rcRevolverCipher*), typeof(NEd.ie*));
        var revolverCipherDecrypt = (delegate*<rcRevolverCipher*, NEd.ie*, void>)PrivateMethods.Get("RevolverCipher_Decrypt", typeof(rcRevolverCipher*), typeof(NEd.ie*));
        revolverCipherEncrypt((rcRevolverCipher*)cipher, (NEd.ie*)array);
        int changed = 0;
        for (int i = 0; i < 100; ++i) if (buffer[i] != (byte)(i * 7)) changed++;
        // More than 90 of the 100 bytes must differ from their starting pattern after encryption.
        Assert.True(changed > 90);
        revolverCipherDecrypt((rcRevolverCipher*)cipher, (NEd.ie*)array);
        // All 104 bytes must match after decrypting, including the 4 past the given length.
        for (int i = 0; i < 104; ++i) Assert.Equal((byte)(i * 7), buffer[i]);
        Module1.delete(buffer);
        Module1.delete(cipher);
    }

    [Fact]
    public void XorBlockTwiceRestoresTheBlock()
    {
        uint* words = stackalloc uint[16 + 4 * 31];
        NuXMath.XorshiftRandom2x32 random;
        Module1.InitXorshift(&random, 5, 6);
        for (int i = 0; i < 16 + 4 * 31; ++i) words[i] = Module1.NextXorshift(&random);
        uint* start = stackalloc uint[16];
        // start keeps the original 16-word block to compare with after two rounds.
        Module1.CopyBlock(start, words);
        uint* s = words + 16;
        // The words hold a 16-word block followed by four 31-word tables at offsets 0, 31, 62 and
        // 93 from s; applying XorBlock twice must restore the block.
        Module1.XorBlock(words, s, s + 31, s + 62, s + 93);
        Assert.NotEqual(start[0], words[0]);
        Module1.XorBlock(words, s, s + 31, s + 62, s + 93);
        for (int i = 0; i < 16; ++i) Assert.Equal(start[i], words[i]);
    }

    [Fact]
    public void NextRevolverAddsOneWordOfEachTableWord2AndTheRevolver()
    {
        uint* cipher = FilledCipher();
        // The sum uses uint addition, which wraps modulo 2^32, so the native result matches only
        // if it wraps the same way.
        uint want = cipher[53] + cipher[38] + cipher[23] + cipher[8] + cipher[2] + 0x12345678u;
        Assert.Equal(want, Module1.NextRevolver((rcRevolverCipher*)cipher, 0x12345678u));
        Module1.delete(cipher);
    }

    [Fact]
    public void TheRevolverCarriesFromBlockToBlock()
    {
        uint* cipher = FilledCipher();
        uint* words = stackalloc uint[32];
        Module1.FillBlock(words, 0);
        // Both 16-word halves are filled the same way, so any difference after encryption comes
        // from state carried from the first block to the second.
        Module1.FillBlock(words + 16, 0);
        int* array = stackalloc int[3];
        array[1] = 128;
        array[2] = (int)words;
        var revolverCipherEncrypt = (delegate*<rcRevolverCipher*, NEd.ie*, void>)PrivateMethods.Get("RevolverCipher_Encrypt", typeof(rcRevolverCipher*), typeof(NEd.ie*));
        revolverCipherEncrypt((rcRevolverCipher*)cipher, (NEd.ie*)array);
        int same = 0;
        for (int i = 0; i < 16; ++i) if (words[i] == words[16 + i]) same++;
        // At most one word position may match between the two encrypted halves.
        Assert.True(same < 2);
        Module1.delete(cipher);
    }
}
