using Porcupine;

internal unsafe partial class Module1
{
    /// <summary>
    /// MD5 of count bytes. The state words 0..3 are MD5's A, B, C and D, so Int128ToBytes gives the
    /// usual digest bytes. The padding (0x80, zeros, the bit length) is built in a separate buffer
    /// of one or two blocks, so the input is never read past count.
    /// </summary>
    static Int128* ComputeMd5(Int128* result, int count, byte* bytes)
    {
        InitInt128(result, 0x10325476, 0x98badcfe, 0xefcdab89, 0x67452301);
        int full = count & ~63;
        int rest = count - full;
        int tailLength = rest < 56 ? 64 : 128;
        byte* tail = stackalloc byte[128];
        for (int i = 0; i < tailLength; ++i)
        {
            tail[i] = i < rest ? bytes[full + i] : (byte)0;
        }
        tail[rest] = 0x80;
        *(long*)(tail + tailLength - 8) = (long)count * 8;
        uint* block = stackalloc uint[16];
        Int128 work;
        for (int offset = 0; offset < full + tailLength; offset += 64)
        {
            LoadMd5Block(offset < full ? bytes + offset : tail + (offset - full), block);
            Md5RoundF(&work, result, block);
            Md5RoundG(&work, &work, block);
            Md5RoundH(&work, &work, block);
            Md5RoundI(&work, &work, block);
            for (int i = 0; i < 4; ++i)
            {
                ((uint*)result)[i] += ((uint*)&work)[i];
            }
        }
        return result;
    }

    /// <summary>
    /// The salt. NOT the product's value, which is not in these files: a fixed stand-in, so no key
    /// made for the product passes the check that uses it.
    /// </summary>
    static Int128* eyk(Int128* salt, bool legacy)
    {
        if (legacy)
        {
            return InitInt128(salt, 0, 0, 0, 1);
        }
        return InitInt128(salt, 0, 0, 0, 2);
    }
}
