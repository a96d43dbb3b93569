/*
 * Checks the binary input and output streams, the FIFO stream, the null stream and the growable
 * FIFO buffer. Each object's memory is built by hand with the program's allocator, and its
 * functions are called directly. WrittenFile writes a byte, a 16-bit value and a 32-bit value to a
 * temporary file through an output stream, then closes that stream. InputOn wraps the same FILE*
 * in a fresh input stream so the tests can read those seven bytes back. Offsets are word indices
 * into 32-bit objects, so pointers are stored as ints.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class StreamTests
{
    [DllImport("libc")] static extern FILE* fopen(string name, string mode);
    [DllImport("libc")] static extern int fclose(FILE* file);

    /// <summary>
    /// Allocates size bytes and zeroes them one word at a time, so size should be a multiple of 4;
    /// any remainder bytes are left as allocated.
    /// </summary>
    static int* Zeroed(int size)
    {
        var p = (int*)Module1.@new((uint)size);
        for (int i = 0; i < size / 4; i++) p[i] = 0;
        return p;
    }

    // An input stream of 40 bytes on the file: its rcExtReadOnlyStdFile (FILE* at +4) at +16 and
    // a 4-byte buffer. The returned slot is the im holder.
    static int* InputOn(FILE* file)
    {
        var source = Zeroed(8);
        source[1] = (int)file;
        var stream = Zeroed(40);
        stream[4] = (int)source;
        stream[6] = 4;
        stream[7] = (int)Module1.@new(4);
        var holder = Zeroed(4);
        *holder = (int)stream;
        return holder;
    }

    static FILE* WrittenFile(string name)
    {
        // Mode w+b lets the same FILE* be read back after the output stream is closed.
        FILE* file = fopen(name, "w+b");
        var sink = Zeroed(8);
        sink[0] = (int)file;
        var stream = Zeroed(36);
        // The stream gets the address of the sink's second word, not the sink itself; the FILE*
        // sits in the first word.
        stream[4] = (int)(sink + 1);
        stream[6] = 4;
        stream[7] = (int)Module1.@new(4);
        // The output functions take a pointer to a slot holding the stream pointer, and this local
        // plays that slot.
        int holder = (int)stream;
        var o = (NEd.iq*)&holder;
        Module1.OutputStream_WriteByte(o, 0x12);
        Module1.OutputStream_WriteInt16(o, 0x1234);
        Module1.OutputStream_WriteInt32(o, 0x12345678);
        // Closing goes through the part of the stream at +8; after it, IsOpen must report false,
        // and the reads below expect all three values in the file.
        Module1.OutputStream_Close((NEd.je*)(stream + 2));
        Assert.False(Module1.OutputStream_IsOpen((NEd.je*)(stream + 2)));
        return file;
    }

    [Fact]
    public void BinaryStreamsFifoStreamAndNullStream()
    {
        string name = Path.Combine(Path.GetTempPath(), "h5-stream-" + Guid.NewGuid());
        FILE* file = WrittenFile(name);
        var i = (NEd.im*)InputOn(file);
        // The file holds 12 | 12 34 | 12 34 56 78, each multi-byte value high byte first.
        Assert.Equal(0x12, Module1.InputStream_ReadByte(i));
        Assert.Equal(0x1234, Module1.InputStream_ReadInt16(i));
        Assert.Equal(0x12345678, Module1.InputStream_ReadInt32(i));
        // A second input stream on the same FILE* starts again at the first byte, as these reads
        // expect.
        i = (NEd.im*)InputOn(file);
        Assert.Equal(0x12, Module1.InputStream_ReadSByte(i));
        // ReadInt16HostOrder takes bytes 12 34 without swapping them, so on a little-endian host
        // it yields 0x3412 where ReadInt16 gave 0x1234.
        Assert.Equal(0x3412, Module1.InputStream_ReadInt16HostOrder(i));
        fclose(file);
        File.Delete(name);

        var fifo = (NEd.rcFIFOStream*)Zeroed(36);
        byte* bytes = stackalloc byte[10];
        for (int k = 0; k < 10; k++) bytes[k] = (byte)k;
        Module1.FIFOStream_Write(fifo, 10, bytes);
        byte* got = stackalloc byte[10];
        // Read returns the number of bytes it delivered: 4 of the 10 written, bytes 0 to 3.
        Assert.Equal(4u, Module1.FIFOStream_Read(fifo, 4, got));
        Assert.Equal(3, got[3]);
        Assert.Equal(6u, Module1.FIFOStream_GetReadableSize(fifo));
        Assert.False(Module1.FIFOStream_IsEmpty(fifo));
        // Asking for 100 with only 6 left returns 6, which are bytes 4 to 9 in order, and empties
        // the stream.
        Assert.Equal(6u, Module1.FIFOStream_Read(fifo, 100, got));
        Assert.Equal(4, got[0]);
        Assert.Equal(9, got[5]);
        Assert.True(Module1.FIFOStream_IsEmpty(fifo));

        var nul = (NEd.rcNullStream*)Zeroed(20);
        // The null stream drops the data and only adds the lengths into its word at +16: 5 + 7 =
        // 12.
        Module1.NullStream_Write(nul, 5, bytes);
        Module1.NullStream_Write(nul, 7, bytes);
        Assert.Equal(12, ((int*)nul)[4]);
    }

    [Fact]
    public void ReadFullyStopsAtTheEndAndReadingPastTheEndRaises()
    {
        string name = Path.Combine(Path.GetTempPath(), "h5-stream-" + Guid.NewGuid());
        FILE* file = WrittenFile(name);
        var holder = InputOn(file);
        var i = (NEd.im*)holder;
        // On this fresh stream the first two bytes are 12 and 12, giving 0x1212.
        Assert.Equal(0x1212, Module1.InputStream_ReadInt16(i));
        // The view has the length 10 at +4 and its data pointer at +8.
        var view = Zeroed(12);
        view[1] = 10;
        view[2] = (int)Module1.@new(10);
        // 5 bytes are left: 2 in the buffer, 3 in the file.
        Assert.Equal(5, Module1.InputStream_ReadFully((NEd.jc*)(*holder + 8), 10, (NEd.ie*)view, 0));
        // After 34 12 34 56, the fifth byte is the last one in the file, 0x78.
        Assert.Equal(0x78, ((byte*)view[2])[4]);
        // With the file exhausted, reading one more byte raises EndOfStreamException.
        Assert.Throws<EndOfStreamException>(() => Module1.InputStream_ReadByte(i));
        fclose(file);
        File.Delete(name);
    }

    [Fact]
    public void FifoKeepsTheOrderWhenItMovesAndGrowsItsStorage()
    {
        var q = (NEd.qo*)Zeroed(20);
        byte* bytes = stackalloc byte[20];
        for (int k = 0; k < 20; k++) bytes[k] = (byte)k;
        byte* got = stackalloc byte[20];
        // Writing 6 bytes and reading 4 leaves bytes 4 and 5 unread at an offset.
        Module1.FIFOBuffer_Write(q, 6, bytes);
        Module1.FIFOBuffer_Read(q, 4, got);
        Module1.FIFOBuffer_Write(q, 3, bytes + 6);
        // The 2 unread bytes plus 3 new ones make 5, and the test expects the word at +4 to stay 6
        // after this write.
        Assert.Equal(6, ((int*)q)[1]);
        // Adding 11 more bytes brings the content to 16, well past 6, so the storage must grow
        // while keeping the bytes in order.
        Module1.FIFOBuffer_Write(q, 11, bytes + 9);
        Assert.Equal(16u, Module1.FIFOBuffer_GetLength(q));
        Module1.FIFOBuffer_Read(q, 16, got);
        // The reads return 4 to 19: the two bytes kept from the first write, followed by the three
        // and then the eleven added after them.
        for (int k = 0; k < 16; k++) Assert.Equal(k + 4, got[k]);
        Assert.True(Module1.FIFOBuffer_IsEmpty(q));
    }
}
