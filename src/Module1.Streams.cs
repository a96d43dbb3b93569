// Binary streams: refilling an input stream's buffer from its source, draining an output stream's
// buffer to its sink, and the FIFO buffer behind rcFIFOStream.
//
// An input stream (jc) holds at +12 its source (counted), at +16 the source's rcExtReadOnlyStdFile
// that the bytes are read from (InputStream_IsOpen: open while not null), at +20 the source position of the byte
// after the buffered ones, at +24 the buffer's size, at +28 the buffer, at +32 the position and at
// +36 the readable end. An output stream (je) holds its sink at +12 and +16 (an rcExtStdFile), the
// sink position at +20, the writable end (the buffer's size) at +24, the buffer at +28 and the
// position at +32. InputStream_IsOpen, InputStream_ReadFully, InputStream_Close, OutputStream_IsOpen and OutputStream_Close get the part at +8 of a stream.
internal unsafe partial class Module1
{
    /// <summary>
    /// Moves the unread bytes to the front of the buffer and reads from the source behind them
    /// until count bytes are readable or the source has no more (then EndOfStreamException). With
    /// count 0 it reads once.
    /// </summary>
    internal static void InputStream_FillBuffer(NEd.jc* a, int count)
    {
        byte* buffer = *(byte**)((byte*)a + 28);
        int position = *(int*)((byte*)a + 32);
        int end = *(int*)((byte*)a + 36) - position;
        memmove(buffer, buffer + position, (uint)end);
        *(int*)((byte*)a + 32) = 0;
        // An array view over the buffer: length at +4, data at +8.
        int* view = stackalloc int[3];
        view[1] = *(int*)((byte*)a + 24);
        view[2] = (int)buffer;
        int read;
        do
        {
            read = ExtReadOnlyStdFile_ReadAt(*(NEd.rcExtReadOnlyStdFile**)((byte*)a + 16), *(int*)((byte*)a + 20), view[1] - end, (NEd.ie*)view, end);
            *(int*)((byte*)a + 20) += read;
            end += read;
        }
        while (read != 0 && end < count);
        *(int*)((byte*)a + 36) = end;
        if (end < count)
        {
            throw new System.IO.EndOfStreamException();
        }
    }

    /// <summary>
    /// Copies up to count buffered bytes into the array at offset, then reads the rest straight
    /// from the source. Returns the number of bytes copied, 0 at the end of the data.
    /// </summary>
    internal static int InputStream_ReadSome(NEd.jc* a, int count, NEd.ie* array, int offset)
    {
        int position = *(int*)((byte*)a + 32);
        int buffered = *(int*)((byte*)a + 36) - position;
        if (buffered > count)
        {
            buffered = count;
        }
        memmove(*(byte**)((byte*)array + 8) + offset, *(byte**)((byte*)a + 28) + position, (uint)buffered);
        *(int*)((byte*)a + 32) = position + buffered;
        if (buffered == count)
        {
            return count;
        }
        int read = ExtReadOnlyStdFile_ReadAt(*(NEd.rcExtReadOnlyStdFile**)((byte*)a + 16), *(int*)((byte*)a + 20), count - buffered, array, offset + buffered);
        *(int*)((byte*)a + 20) += read;
        return buffered + read;
    }

    /// <summary>
    /// Writes the bytes before the position to the sink and starts the buffer over, leaving the
    /// whole buffer writable.
    /// </summary>
    internal static void OutputStream_FlushBuffer(NEd.je* a, int count)
    {
        int* view = stackalloc int[3];
        view[1] = *(int*)((byte*)a + 24);
        view[2] = *(int*)((byte*)a + 28);
        *(int*)((byte*)a + 20) += ExtStdFile_WriteAt(*(NEd.rcExtStdFile**)((byte*)a + 16), *(int*)((byte*)a + 20), *(int*)((byte*)a + 32), (NEd.ig*)view, 0);
        *(int*)((byte*)a + 32) = 0;
    }

    // The FIFO buffer (qo): storage at +0, its size at +4, the index of the first unread byte at
    // +12 and the index after the last byte at +16 (FIFOBuffer_GetLength). All zero is empty.

    internal static bool FIFOBuffer_IsEmpty(NEd.qo* a)
    {
        return *(int*)((byte*)a + 16) == *(int*)((byte*)a + 12);
    }

    /// <summary>
    /// Appends the bytes. When they do not fit after the last byte, the unread bytes move to the
    /// front of the storage, or of a new one twice the size (or just large enough) when they still
    /// do not fit.
    /// </summary>
    internal static void FIFOBuffer_Write(NEd.qo* a, uint byteCount, byte* bytes)
    {
        byte* storage = *(byte**)a;
        int size = *(int*)((byte*)a + 4);
        if (*(int*)((byte*)a + 16) + (int)byteCount > size)
        {
            int start = *(int*)((byte*)a + 12);
            int length = *(int*)((byte*)a + 16) - start;
            byte* target = storage;
            if (length + (int)byteCount > size)
            {
                size = System.Math.Max(size * 2, length + (int)byteCount);
                target = (byte*)@new((uint)size);
            }
            memmove(target, storage + start, (uint)length);
            if (target != storage)
            {
                delete(storage);
                *(int*)a = (int)target;
                *(int*)((byte*)a + 4) = size;
            }
            *(int*)((byte*)a + 12) = 0;
            *(int*)((byte*)a + 16) = length;
        }
        memmove(*(byte**)a + *(int*)((byte*)a + 16), bytes, byteCount);
        *(int*)((byte*)a + 16) += (int)byteCount;
    }

    /// <summary>Takes byteCount bytes (at most the length) from the front.</summary>
    internal static void FIFOBuffer_Read(NEd.qo* a, uint byteCount, byte* bytes)
    {
        int start = *(int*)((byte*)a + 12);
        memmove(bytes, *(byte**)a + start, byteCount);
        *(int*)((byte*)a + 12) = start + (int)byteCount;
    }
}
