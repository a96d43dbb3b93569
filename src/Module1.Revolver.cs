internal unsafe partial class Module1
{
    /// <summary>
    /// Runs the cipher over the array's bytes (length at +4, data pointer at +8) in blocks of 16
    /// words, carrying the revolver from block to block. Word 3 of the cipher is the first
    /// revolver and its four tables (words 4, 20, 36, 52) are the four sources; a source reads up
    /// to 31 words, so the cipher holds 83 words. The XOR is its own inverse, so a second run
    /// restores the bytes. Each block is worked on a copy, so a short last block touches nothing
    /// past the array.
    /// </summary>
    static void RevolverCipher_Apply(rcRevolverCipher* cipher, NEd.ie* bytes)
    {
        uint* words = (uint*)cipher;
        uint revolver = words[3];
        int length = *(int*)((byte*)bytes + 4);
        byte* data = (byte*)(*(int*)((byte*)bytes + 8));
        uint* block = stackalloc uint[16];
        for (int offset = 0; offset < length; offset += 64)
        {
            uint count = (uint)(length - offset < 64 ? length - offset : 64);
            FillBlock(block, 0);
            memmove(block, data + offset, count);
            revolver = ApplyRevolver(cipher, revolver, block, words + 4, words + 20, words + 36, words + 52);
            memmove(data + offset, block, count);
        }
    }
}
