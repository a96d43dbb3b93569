/*
 * Low-level helpers for reference-counted handles, growable arrays, strings and buffered byte
 * streams, all reached through raw byte offsets on 4-byte pointers. A handle is one pointer-sized
 * slot, and the object it points at keeps its reference count at offset 4. Assignment adds a
 * reference to the new target before releasing the old one. Byte arrays and strings begin on a
 * 16-byte inline buffer and double their capacity when they outgrow it; a string's stored size
 * counts its terminating zero. Input and output streams hand out pointers into a buffer, refill or
 * flush it when too few bytes remain, and encode multi-byte integers big-endian.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Principal;
using NEd;

internal unsafe partial class Module1
{
    /// <summary>
    /// Replaces the element block of a path vector with one holding newCapacity slots, carrying
    /// over the existing elements, and then records the new capacity. The layout used here and
    /// below is length at offset 12, data pointer at 16, capacity at 20 and growth increment at 24.
    /// </summary>
    internal static unsafe void ReallocateFileSystemPathVector(jb* self, int newCapacity)
    {
        int length;
        ia** data;
        length = *(int*)((byte*)self + 12);
        data = (ia**)((byte*)self + 16);
        // The current length is passed both as the count to carry over and as the old block size
        // handed to DeleteFileSystemPathArray. Because the source is the current block itself, cst
        // rebuilds only when newCapacity differs from that length.
        cst(newCapacity, length, *data, length, data);
        *(int*)((byte*)self + 20) = newCapacity;
    }

    /// <summary>
    /// Sets the element count of a path vector, first making sure the capacity can hold newLength.
    /// </summary>
    internal static unsafe void ResizeFileSystemPathVector(jb* self, int newLength)
    {
        // Capacity must be ensured first, because css can move the data block, and the pointer at
        // offset 16 is read only after that.
        css(self, newLength);
        int length = *(int*)((byte*)self + 12);
        if (newLength > length)
        {
            // Growing: csu handles the newLength - length slots starting at the old end. For
            // example, going from 3 to 5 handles slots 3 and 4.
            csu(newLength - length, *(ia**)((byte*)self + 16), length);
        }
        else if (newLength < length)
        {
            // Shrinking: csv releases the references held by the slots from newLength up to the
            // old length, so the dropped paths lose their counts before the length is lowered.
            csv(length - newLength, *(ia**)((byte*)self + 16), newLength);
        }
        *(int*)((byte*)self + 12) = newLength;
    }

    /// <summary>
    /// Copy-constructs a holder from another one. It shares the same target and adds one reference
    /// to it, so both holders must later release it.
    /// </summary>
    internal static unsafe jf* csf(jf* self, jm* objectReference)
    {
        *(int*)self = 0;
        iv* target = *(iv**)objectReference;
        if (target != null)
        {
            // The reference count sits at offset 4 of the target. A null target is stored without
            // counting.
            IncrementReferenceCount((int*)((byte*)target + 4));
        }
        *(iv**)self = target;
        return self;
    }

    /// <summary>
    /// Returns the stored pointer; no reference count changes.
    /// </summary>
    internal static unsafe rcReadOnlyFile* csg(ih* self)
    {
        return *(rcReadOnlyFile**)self;
    }

    internal static unsafe rcFile* csh(ii* self)
    {
        return *(rcFile**)self;
    }

    /// <summary>
    /// This and the two overloads below are the same copy constructor for different source handle
    /// types. Each takes the rc pointer stored in the source and adds a reference before storing
    /// it.
    /// </summary>
    internal static unsafe fm* csj(fm* self, ij* objectReference)
    {
        *(int*)self = 0;
        rc* target = *(rc**)objectReference;
        if (target != null)
        {
            IncrementReferenceCount((int*)((byte*)target + 4));
        }
        *(rc**)self = target;
        return self;
    }

    internal static unsafe fm* csl(fm* self, ih* objectReference)
    {
        *(int*)self = 0;
        rc* target = *(rc**)objectReference;
        if (target != null)
        {
            IncrementReferenceCount((int*)((byte*)target + 4));
        }
        *(rc**)self = target;
        return self;
    }

    internal static unsafe fm* csm(fm* self, ii* objectReference)
    {
        *(int*)self = 0;
        rc* target = *(rc**)objectReference;
        if (target != null)
        {
            IncrementReferenceCount((int*)((byte*)target + 4));
        }
        *(rc**)self = target;
        return self;
    }

    /// <summary>
    /// Destructor for one path slot. It releases the slot's reference, and frees the slot's own
    /// memory only when bit 0 of newFlags is set.
    /// </summary>
    internal static unsafe void* csn(ia* self, uint newFlags)
    {
        // The slot's pointer is passed as an int, following the 4-byte pointer convention used
        // throughout.
        ReleaseReference(*(int*)self);
        // csv passes 0 here, because its slots lie inside a shared array and must not be freed one
        // by one.
        if ((newFlags & 1u) != 0u)
        {
            delete((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Takes shared ownership of objectPointer: the count at offset 4 is raised before the pointer
    /// is stored, and a null pointer is stored as is.
    /// </summary>
    internal static unsafe fa* WideStringPointer_Construct(fa* self, cv* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((byte*)objectPointer + 4));
        }
        *(cv**)self = objectPointer;
        return self;
    }

    /// <summary>
    /// Builds an empty wide-string handle holding null.
    /// </summary>
    internal static unsafe fa* WideStringPointer_Construct(fa* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Copies count raw bytes between the buffers held at offset 8 of each array. Offsets are in
    /// bytes, and memmove keeps overlapping ranges correct.
    /// </summary>
    internal static unsafe void csq(int count, ig* source, int sourceOffset, ie* destination, int destinationOffset)
    {
        memmove(*(byte**)((byte*)destination + 8) + destinationOffset, *(byte**)((byte*)source + 8) + sourceOffset, (uint)count);
    }

    internal static unsafe jb* csr(jm* self)
    {
        return *(jb**)self;
    }

    /// <summary>
    /// Makes sure the path vector has room for capacity elements. It reallocates only when the
    /// request is larger than the current capacity, so requests never shrink the block.
    /// </summary>
    internal static unsafe void css(jb* self, int capacity)
    {
        int currentCapacity;
        currentCapacity = *(int*)((byte*)self + 20);
        if (capacity > currentCapacity)
        {
            // Example: capacity 4, increment 0, request 5 gives GrowCapacity 8. With increment 3
            // the same request gives 7.
            ReallocateFileSystemPathVector(self, GrowCapacity(currentCapacity, *(int*)((byte*)self + 24), capacity));
        }
    }

    internal static unsafe void FileSystemPathVector_Insert(jb* self, int index, int count, jg* insert, int offset)
    {
        int newCapacity;
        // Computes the capacity for length + count with GrowCapacity. InsertFileSystemPathsIntoNewBlock builds the new buffer with the
        // inserted elements at index, and then length and capacity are stored.
        int newLength = count + *(int*)((byte*)self + 12);
        newCapacity = GrowCapacity(*(int*)((byte*)self + 20), *(int*)((byte*)self + 24), newLength);
        // Address of the first element to insert: the source array keeps its data pointer at
        // offset 8 with 4-byte elements, so offset counts elements, not bytes.
        ia* inserted = (ia*)(*(byte**)((byte*)insert + 8) + offset * 4);
        *(ia**)((byte*)self + 16) = InsertFileSystemPathsIntoNewBlock(newCapacity, *(int*)((byte*)self + 20), *(int*)((byte*)self + 12), *(ia**)((byte*)self + 16), count, inserted, index);
        *(int*)((byte*)self + 12) = newLength;
        *(int*)((byte*)self + 20) = newCapacity;
    }

    /// <summary>
    /// Rebuilds *destination through ctc, which receives the new size, the number of elements to
    /// carry over and the source. Afterwards the block that was there before is deleted with the
    /// old length.
    /// </summary>
    internal static unsafe void cst(int newDestinationLength, int sourceLength, ia* source, int oldDestinationLength, ia** destination)
    {
        ia* current = *destination;
        // If the source already is the destination and the size is unchanged, there is nothing to
        // rebuild. Skipping also avoids deleting the block that is still in use.
        if (source != current || newDestinationLength != oldDestinationLength)
        {
            ia* previous = current;
            ctc(newDestinationLength, sourceLength, source, destination);
            // previous was captured before ctc overwrote *destination, so the old block is what
            // gets deleted here.
            DeleteFileSystemPathArray(oldDestinationLength, previous);
        }
    }

    /// <summary>
    /// Releases the references held by count consecutive 4-byte slots starting at element offset.
    /// Zero or negative counts do nothing.
    /// </summary>
    internal static unsafe void csv(int count, ia* array, int offset)
    {
        if (0 < count)
        {
            ia* element = (ia*)((byte*)array + offset * 4);
            int remaining = count;
            do
            {
                // Flag 0: only the reference is dropped; the slot memory belongs to the enclosing
                // array.
                csn(element, 0u);
                element = (ia*)((byte*)element + 4);
                remaining--;
            }
            while ((uint)remaining > 0u);
        }
    }

    /// <summary>
    /// Returns the address of element index in the array whose data pointer is at offset 8, using a
    /// 4-byte stride.
    /// </summary>
    internal static unsafe ia* csx(jg* self, int index, int count)
    {
        return (ia*)(*(byte**)((byte*)self + 8) + index * 4);
    }

    /// <summary>
    /// Copies count path references from source[sourceOffset...] to
    /// destination[destinationOffset...] front to back. Each copy goes through coa, so counts stay
    /// balanced.
    /// </summary>
    internal static unsafe void csz(int count, ia* source, int sourceOffset, ia* destination, int destinationOffset)
    {
        if (0 < count)
        {
            ia* target = (ia*)((byte*)destination + destinationOffset * 4);
            ia* element = (ia*)((byte*)source + sourceOffset * 4);
            int remaining = count;
            do
            {
                coa(target, element);
                element = (ia*)((byte*)element + 4);
                target = (ia*)((byte*)target + 4);
                remaining--;
            }
            while ((uint)remaining > 0u);
        }
    }

    /// <summary>
    /// Reference-counted assignment of one path slot. It returns self so calls can be chained.
    /// </summary>
    internal static unsafe ia* coa(ia* self, ia* objectReference)
    {
        rcFileSystemPath* path = *(rcFileSystemPath**)objectReference;
        if (path != null)
        {
            // The new target is counted before the old one is released. If both are the same
            // object, releasing first could drop the count to zero and destroy it before it is
            // stored again.
            IncrementReferenceCount((int*)((byte*)path + 4));
        }
        int previous = *(int*)self;
        *(rcFileSystemPath**)self = path;
        // ReleaseReference receives the old pointer as an int. A slot that held null passes 0.
        ReleaseReference(previous);
        return self;
    }

    /// <summary>
    /// Reads the reference count stored at offset 4 of the object.
    /// </summary>
    internal static unsafe int cuk(rc* objectPointer)
    {
        return *(int*)((byte*)objectPointer + 4);
    }

    internal static unsafe void cgh(int length, sbyte** buffer)
    {
        *buffer = (sbyte*)((void*)@new((uint)length));
    }

    internal static unsafe void cgi(int length, sbyte* array)
    {
        delete(array);
    }

    /// <summary>
    /// Reads four bytes at bp as a big-endian int on a little-endian host.
    /// </summary>
    internal static unsafe int ReadBigEndianInt32(byte* bp)
    {
        uint value = *(uint*)bp;
        // The mask 0x00FF00FF swaps the two bytes inside each 16-bit half. Bytes 12 34 56 78 load
        // as 0x78563412 and become 0x56781234 here.
        uint swapped = ((value >> 8) ^ (value << 8)) & 16711935u ^ (value << 8);
        // Exchanging the halves finishes the reversal: 0x56781234 becomes 0x12345678, the
        // big-endian value of those bytes.
        return (int)(swapped << 16 | swapped >> 16);
    }

    /// <summary>
    /// Reads two bytes as big-endian. Bytes 01 02 load as 0x0201, and the swap returns 0x0102.
    /// </summary>
    internal static unsafe short ReadBigEndianInt16(byte* bp)
    {
        short value = *(short*)bp;
        // The high byte is narrowed to a byte so that sign extension cannot spill into the upper
        // bits when the halves are ORed together.
        return (short)((byte)(value >> 8) | (short)(value << 8));
    }

    /// <summary>
    /// Mirror of ReadBigEndianInt32: the value is byte-reversed and then stored, so 0x12345678
    /// lands in memory as 12 34 56 78.
    /// </summary>
    internal static unsafe void WriteBigEndianInt32(int value, byte* bp)
    {
        uint bits = (uint)value;
        uint swapped = ((bits >> 8) ^ (bits << 8)) & 16711935u ^ (bits << 8);
        *(int*)bp = (int)(swapped << 16 | swapped >> 16);
    }

    /// <summary>
    /// Stores value with its two bytes swapped, so 0x0102 is written as bytes 01 02.
    /// </summary>
    internal static unsafe void WriteBigEndianInt16(short value, byte* bp)
    {
        *(short*)bp = (short)((byte)(value >> 8) | (short)(value << 8));
    }

    internal static unsafe short cur(byte* bp)
    {
        // Unlike ReadBigEndianInt16, this read does no byte swap, so the two bytes are taken in host order.
        return *(short*)bp;
    }

    /// <summary>
    /// The stream handle's first field points at the buffered input object. Each read takes bytes
    /// from InputStream_NextBytes, which refills the buffer when needed and advances the position.
    /// </summary>
    internal static unsafe byte InputStream_ReadByte(im* inputStream)
    {
        return *InputStream_NextBytes(*(jc**)inputStream, 1);
    }

    internal static unsafe sbyte InputStream_ReadSByte(im* inputStream)
    {
        return *(sbyte*)InputStream_NextBytes(*(jc**)inputStream, 1);
    }

    internal static unsafe short InputStream_ReadInt16(im* inputStream)
    {
        // Both multi-byte reads decode big-endian, matching the writes in OutputStream_WriteInt16
        // and OutputStream_WriteInt32.
        return ReadBigEndianInt16(InputStream_NextBytes(*(jc**)inputStream, 2));
    }

    internal static unsafe int InputStream_ReadInt32(im* inputStream)
    {
        return ReadBigEndianInt32(InputStream_NextBytes(*(jc**)inputStream, 4));
    }

    internal static unsafe short InputStream_ReadInt16HostOrder(im* inputStream)
    {
        // Reads two bytes in host order without a swap, unlike InputStream_ReadInt16, which reads them big-endian.
        return *(short*)InputStream_NextBytes(*(jc**)inputStream, 2);
    }

    internal static unsafe void OutputStream_WriteByte(iq* outputStream, byte value)
    {
        *OutputStream_NextBytes(*(je**)outputStream, 1) = value;
    }

    /// <summary>
    /// Performs the same byte swap as WriteBigEndianInt16, written inline on the reserved two
    /// bytes.
    /// </summary>
    internal static unsafe void OutputStream_WriteInt16(iq* outputStream, short value)
    {
        *(short*)OutputStream_NextBytes(*(je**)outputStream, 2) = (short)((byte)(value >> 8) | (short)(value << 8));
    }

    /// <summary>
    /// Reserves four bytes in the output buffer, flushing first if needed, and writes value into
    /// them big-endian.
    /// </summary>
    internal static unsafe void OutputStream_WriteInt32(iq* outputStream, int value)
    {
        je* stream = *(je**)outputStream;
        WriteBigEndianInt32(value, OutputStream_NextBytes(stream, 4));
    }

    internal static unsafe void NarrowString_Destruct(cu* self)
    {
        NarrowStringBase_Destruct((dx*)self);
    }

    /// <summary>
    /// The size at offset 28 counts the terminating zero, so an empty string has size 1 and length
    /// 0. This offset is the element count of the byte array embedded at offset 8.
    /// </summary>
    internal static unsafe uint RcString_GetLength(rcString* self)
    {
        return (uint)(*(int*)((byte*)self + 28) - 1);
    }

    internal static unsafe sbyte* RcString_GetChars(rcString* self)
    {
        return *(sbyte**)((byte*)self + 8);
    }

    /// <summary>
    /// Shares the string held by other through cxs, which adds a reference before releasing the old
    /// one. Assigning a handle to itself is therefore harmless.
    /// </summary>
    internal static unsafe refString* RefString_Assign(refString* self, refString* other)
    {
        cxs((fb*)self, (fb*)other);
        return self;
    }

    internal static unsafe refString* RefString_Construct(refString* self, rcString* p)
    {
        cfq((fb*)self, p);
        return self;
    }

    /// <summary>
    /// Makes an independent copy of the string the handle points at, in a new 36-byte block. The
    /// block holds the string's header and its embedded byte array.
    /// </summary>
    internal static unsafe rcString* RefString_CloneString(refString* self)
    {
        rcString* instance = (rcString*)@new(36u);
        // If RcString_Construct throws, the raw 36-byte block is freed in finally. If @new returns null, the
        // result is null.
        bool constructed = false;
        rcString* result;
        try
        {
            if (instance != null)
            {
                rcString* source = *(rcString**)self;
                // The source is read from the handle's first field; RcString_Construct copies from
                // that object into the new block.
                result = RcString_Construct(instance, source);
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(instance);
            }
        }
        return result;
    }

    /// <summary>
    /// Appends to the string returned by RefString_GetWritable, not to the object read directly
    /// from the handle.
    /// </summary>
    internal static unsafe refString* RefString_Append(refString* self, sbyte character)
    {
        RcString_Append(RefString_GetWritable(self), character);
        return self;
    }

    internal static unsafe jc* cwp(im* self)
    {
        return *(jc**)self;
    }

    internal static unsafe byte* InputStream_NextBytes(jc* self, int count)
    {
        // Calls InputStream_FillBuffer when fewer than count bytes remain between the position at offset 32 and the
        // limit at offset 36. Then it returns the current pointer and advances the position.
        if (count + *(int*)((byte*)self + 32) > *(int*)((byte*)self + 36))
        {
            InputStream_FillBuffer(self, count);
        }
        // The position is read only after the possible refill, so it reflects whatever position
        // InputStream_FillBuffer left behind.
        int position = *(int*)((byte*)self + 32);
        byte* result = *(byte**)((byte*)self + 28) + position;
        *(int*)((byte*)self + 32) = position + count;
        return result;
    }

    /// <summary>
    /// Like InputStream_NextBytes, but the position is not advanced, so the same bytes are read again by the next
    /// call.
    /// </summary>
    internal static unsafe byte* InputStream_PeekBytes(jc* self, int count)
    {
        if (count + *(int*)((byte*)self + 32) > *(int*)((byte*)self + 36))
        {
            InputStream_FillBuffer(self, count);
        }
        return *(byte**)((byte*)self + 28) + *(int*)((byte*)self + 32);
    }

    /// <summary>
    /// Returns the length field of the narrow character buffer (offset 4); its character pointer is
    /// at offset 8, as dcg uses them.
    /// </summary>
    internal static unsafe int cwt(et* self)
    {
        return *(int*)((byte*)self + 4);
    }

    internal static unsafe sbyte* cww(eu* self)
    {
        return *(sbyte**)((byte*)self + 8);
    }

    internal static unsafe sbyte* cwx(eu* self, int index)
    {
        return *(sbyte**)((byte*)self + 8) + index;
    }

    internal static unsafe je* cwz(iq* self)
    {
        return *(je**)self;
    }

    internal static unsafe byte* OutputStream_NextBytes(je* self, int count)
    {
        // The write limit is at offset 24. OutputStream_FlushBuffer is called before returning a pointer to count
        // writable bytes, and the position advances by count.
        if (count + *(int*)((byte*)self + 32) > *(int*)((byte*)self + 24))
        {
            OutputStream_FlushBuffer(self, count);
        }
        // As in InputStream_NextBytes, the data pointer at offset 28 and the position at offset 32
        // are read after the possible flush.
        int position = *(int*)((byte*)self + 32);
        byte* result = *(byte**)((byte*)self + 28) + position;
        *(int*)((byte*)self + 32) = position + count;
        return result;
    }

    /// <summary>
    /// Initialises a byte array to use its inline buffer: the data pointer points at offset 4,
    /// where 16 bytes run up to the count at offset 20, and the capacity at offset 24 is set to 16.
    /// The pointer is stored as a 4-byte int.
    /// </summary>
    internal static unsafe ct* ByteArray_Construct(ct* self, uint initialCount)
    {
        *(int*)self = (int)((byte*)self + 4);
        *(int*)((byte*)self + 20) = 0;
        *(int*)((byte*)self + 24) = 16;
        // Sizing comes last, because ByteArray_SetSizeExactly needs the capacity and data pointer
        // already set.
        ByteArray_SetSizeExactly(self, initialCount);
        return self;
    }

    internal static unsafe uint ByteArray_GetSize(ct* self)
    {
        return (uint)(*(int*)((byte*)self + 20));
    }

    /// <summary>
    /// Grows the count to newElementCount only when it is larger, so this never shrinks the array.
    /// For example, a count of 10 with a request of 6 stays 10.
    /// </summary>
    internal static unsafe void ByteArray_EnsureSize(ct* self, uint newElementCount)
    {
        if (newElementCount > (uint)(*(int*)((byte*)self + 20)))
        {
            ByteArray_SetSize(self, newElementCount);
        }
    }

    /// <summary>
    /// Returns the address of byte i from the current data pointer, which may be the inline buffer
    /// or a heap buffer.
    /// </summary>
    internal static unsafe sbyte* ByteArray_GetAt(ct* self, uint i)
    {
        return *(sbyte**)self + (int)i;
    }

    internal static unsafe sbyte* ByteArray_GetData(ct* self)
    {
        return *(sbyte**)self;
    }

    /// <summary>
    /// Reads the int stored 8 bytes before self; cxk below reads the one 12 bytes before.
    /// </summary>
    internal static unsafe int cxh(dx* self)
    {
        return *(int*)((byte*)self - 8);
    }

    internal static unsafe int cxk(dx* self)
    {
        return *(int*)((byte*)self - 12);
    }

    internal static unsafe void cxn(dx* self)
    {
    }

    internal static unsafe int cxo(dx* self)
    {
        return 0;
    }

    internal static unsafe cu* NarrowStringPointer_GetPointer(ez* self)
    {
        return *(cu**)self;
    }

    /// <summary>
    /// Builds a narrow-string handle that shares objectPointer. Through cft and cfx, a non-null
    /// object gets one more reference.
    /// </summary>
    internal static unsafe cw* NarrowStringRef_Construct(cw* self, cu* objectPointer)
    {
        cft((cy*)self, objectPointer);
        return self;
    }

    internal static unsafe cv* WideStringPointer_GetPointer(fa* self)
    {
        return *(cv**)self;
    }

    /// <summary>
    /// Reference-counted assignment for string handles, with the same order as coa: the new target
    /// is counted first and the old one is released last.
    /// </summary>
    internal static unsafe fb* cxs(fb* self, fb* objectReference)
    {
        rcString* target = *(rcString**)objectReference;
        if (target != null)
        {
            IncrementReferenceCount((int*)((byte*)target + 4));
        }
        int previous = *(int*)self;
        *(rcString**)self = target;
        ReleaseReference(previous);
        return self;
    }

    internal static unsafe rcString* cxt(fb* self)
    {
        return *(rcString**)self;
    }

    internal static unsafe rcString* cxu(fb* self)
    {
        return *(rcString**)self;
    }

    /// <summary>
    /// The typed array accessors below all share one layout: element count at offset 4 and data
    /// pointer at offset 8. The index is scaled by the element type, so cyd steps 2 bytes per index
    /// and cyg steps 4.
    /// </summary>
    internal static unsafe int cxw(kp* self)
    {
        return *(int*)((byte*)self + 4);
    }

    internal static unsafe bool* cxx(kp* self, int index)
    {
        return *(bool**)((byte*)self + 8) + index;
    }

    internal static unsafe bool* cxy(kl* self, int index)
    {
        return *(bool**)((byte*)self + 8) + index;
    }

    internal static unsafe int cxz(kq* self)
    {
        return *(int*)((byte*)self + 4);
    }

    internal static unsafe int* cya(kq* self, int index)
    {
        return *(int**)((byte*)self + 8) + index;
    }

    internal static unsafe int* cyb(km* self, int index)
    {
        return *(int**)((byte*)self + 8) + index;
    }

    internal static unsafe int cyc(kr* self)
    {
        return *(int*)((byte*)self + 4);
    }

    internal static unsafe short* cyd(kr* self, int index)
    {
        return *(short**)((byte*)self + 8) + index;
    }

    internal static unsafe short* cye(kn* self, int index)
    {
        return *(short**)((byte*)self + 8) + index;
    }

    internal static unsafe int cyf(ks* self)
    {
        return *(int*)((byte*)self + 4);
    }

    internal static unsafe float* cyg(ks* self, int index)
    {
        return *(float**)((byte*)self + 8) + index;
    }

    internal static unsafe float* cyh(ko* self, int index)
    {
        return *(float**)((byte*)self + 8) + index;
    }

    internal static unsafe byte* cyn(ie* self, int index)
    {
        return *(byte**)((byte*)self + 8) + index;
    }

    internal static unsafe void ByteArray_SetSize(ct* self, uint newElementCount)
    {
        // Doubles until the request fits, so a capacity of 16 with a request of 40 goes 32 and
        // then 64. A capacity of zero would never grow, which is why both ByteArray_Construct constructors start
        // it at 16.
        uint capacity = (uint)(*(int*)((byte*)self + 24));
        if (newElementCount > capacity)
        {
            do
            {
                capacity <<= 1;
            }
            while (newElementCount > capacity);
            // Called only when the doubled capacity is larger than the old one. The count is
            // stored after the move, so it never describes a buffer too small for it.
            ByteArray_MoveToHeapBuffer(self, capacity);
        }
        *(int*)((byte*)self + 20) = (int)newElementCount;
    }

    /// <summary>
    /// Delegates to cfx, which adds a reference to a non-null objectPointer and stores it.
    /// </summary>
    internal static unsafe cy* cft(cy* self, cu* objectPointer)
    {
        cfx((ez*)self, objectPointer);
        return self;
    }

    internal static unsafe ez* cfx(ez* self, cu* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((byte*)objectPointer + 4));
        }
        *(cu**)self = objectPointer;
        return self;
    }

    internal static unsafe sbyte* strchr(sbyte* _Str, int _Ch)
    {
        return libcStrchr(_Str, _Ch);
    }

    internal static unsafe void* memchr(void* _Pv, int _C, uint _N)
    {
        return gbx(_Pv, _C, _N);
    }

    /// <summary>
    /// Pointers are handled as 4-byte ints throughout, as in the 4-byte element strides and the
    /// inline-buffer address stored by ByteArray_Construct.
    /// </summary>
    internal static unsafe int cyw(void* pointer)
    {
        return (int)pointer;
    }

    /// <summary>
    /// Compares two narrow-string handles by value. Two null handles are equal, a single null is
    /// unequal, and otherwise the character buffers embedded at offset 8 of each object are
    /// compared by dcg.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringRef_Equals(cw* left, cw* right)
    {
        bool result;
        byte* leftObject = *(byte**)left;
        if (leftObject != null)
        {
            byte* rightObject = *(byte**)right;
            if (rightObject != null)
            {
                // The comparison starts 8 bytes into each object, where the embedded buffer holds
                // its length at +4 and characters at +8. That is why NarrowString_ToInt reads the
                // characters at offset 16.
                byte* rightString = rightObject + 8;
                result = dcg((et*)(leftObject + 8), (et*)rightString);
                return result;
            }
        }
        else if (*(byte**)right == null)
        {
            result = true;
            return result;
        }
        result = false;
        return result;
    }

    /// <summary>
    /// Wide version of the handle comparison, with the same null rules; dck compares lengths and
    /// then UTF-16 code units.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringRef_Equals(cx* left, cx* right)
    {
        bool result;
        byte* leftObject = *(byte**)left;
        if (leftObject != null)
        {
            byte* rightObject = *(byte**)right;
            if (rightObject != null)
            {
                byte* rightString = rightObject + 8;
                result = dck((ew*)(leftObject + 8), (ew*)rightString);
                return result;
            }
        }
        else if (*(byte**)right == null)
        {
            result = true;
            return result;
        }
        result = false;
        return result;
    }

    internal static unsafe cw* NarrowStringRef_Assign(cw* self, cw* other)
    {
        dbv((ez*)self, (ez*)other);
        return self;
    }

    internal static unsafe cy* czb(cy* self, cy* other)
    {
        dbv((ez*)self, (ez*)other);
        return self;
    }

    /// <summary>
    /// Appends a zero-terminated narrow string. Its length is found by scanning to the terminator.
    /// </summary>
    internal static unsafe void RcString_Append(rcString* self, sbyte* appendString)
    {
        sbyte* end = appendString;
        // The length is measured before writing, so appendString must not point into self's own
        // buffer, which can move when the array grows.
        if (*appendString != 0)
        {
            do
            {
                end = (sbyte*)((byte*)end + 1);
            }
            while (*end != 0);
        }
        int length = (int)((byte*)end - (byte*)appendString);
        // Writes length + 1 bytes starting at the old terminator, so the terminator is replaced
        // and a new one is copied. Appending "cd" to "ab" (size 3) writes 3 bytes at index 2, and
        // the size becomes 5.
        ByteArray_WriteAt((ct*)((byte*)self + 8), (uint)(*(int*)((byte*)self + 28) - 1), (uint)(length + 1), appendString);
    }

    /// <summary>
    /// Appends another string by copying its whole byte array, including its terminator, over
    /// self's terminator at index size - 1.
    /// </summary>
    internal static unsafe void RcString_Append(rcString* self, refString* appendString)
    {
        ByteArray_WriteAt((ct*)((byte*)self + 8), (uint)(*(int*)((byte*)self + 28) - 1), (ct*)(*(byte**)appendString + 8));
    }

    internal static unsafe refString* RefString_Construct(refString* self)
    {
        *(int*)self = 0;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RefString_Equals(refString* self, refString* @string)
    {
        int result;
        int other = *(int*)@string;
        int own = *(int*)self;
        // Two handles are equal when they hold the same pointer, which includes both null. Exactly
        // one null means not equal. Otherwise RcString_Equals compares the contents.
        if (own != other && (own == 0 || other == 0 || !RcString_Equals((rcString*)own, RcString_GetChars(*(rcString**)@string))))
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result != 0;
    }

    internal static unsafe refString* RefString_Append(refString* self, refString* @string)
    {
        RcString_Append(RefString_GetWritable(self), @string);
        return self;
    }

    /// <summary>
    /// Registers czm to be called through the runtime's exit-handler list.
    /// </summary>
    internal static unsafe void RegisterExitHandler()
    {
        _atexit_m((delegate*<void>)&czm);
    }

    /// <summary>
    /// Converts the characters in place with the Windows ANSI case mapping. The count is size - 1,
    /// so the terminator is left out.
    /// </summary>
    internal static unsafe void RcString_ToUpper(rcString* self)
    {
        CharUpperBuffA(*(sbyte**)((byte*)self + 8), (uint)(*(int*)((byte*)self + 28) - 1));
    }

    internal static unsafe void RcString_ToLower(rcString* self)
    {
        CharLowerBuffA(*(sbyte**)((byte*)self + 8), (uint)(*(int*)((byte*)self + 28) - 1));
    }

    /// <summary>
    /// Searches for character from offset to the end of the text, excluding the terminator. On
    /// success, *index is measured from the start of the string, not from offset; for "hello" with
    /// offset 2 and 'l', it is 2. offset must not exceed the length.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RcString_FindChar(rcString* self, uint* index, uint offset, sbyte character)
    {
        sbyte* found;
        uint size = (uint)(*(int*)((byte*)self + 28));
        // size - offset - 1 is the number of text bytes from offset to the end; for "hello" (size
        // 6) and offset 2 that is 3.
        found = (sbyte*)gbx(*(sbyte**)((byte*)self + 8) + (int)offset, (int)character, size - offset - 1u);
        if (found != null)
        {
            *index = (uint)(found - *(sbyte**)((byte*)self + 8));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts how many times character repeats starting at offset. For "aab" with offset 0 and 'a',
    /// the result is 2.
    /// </summary>
    internal static unsafe uint RcString_CountLeading(rcString* self, uint offset, sbyte character)
    {
        sbyte* start = *(sbyte**)((byte*)self + 8);
        sbyte* cursor;
        sbyte* end = start + *(int*)((byte*)self + 28) - 1;
        start = start + (int)offset;
        cursor = start;
        // An offset at or past the end leaves cursor equal to start, so the result is 0.
        if (start < end)
        {
            while (*cursor == character)
            {
                cursor++;
                if (cursor >= end)
                {
                    break;
                }
            }
        }
        return (uint)(cursor - start);
    }

    /// <summary>
    /// Counts how many times character repeats at the end of the text, walking backward from the
    /// last character before the terminator.
    /// </summary>
    internal static unsafe uint RcString_CountTrailing(rcString* self, sbyte character)
    {
        sbyte* cursor;
        sbyte* start = *(sbyte**)((byte*)self + 8);
        sbyte* end = start + *(int*)((byte*)self + 28) - 1;
        // For an empty string, cursor starts one before start, the loop is skipped, and end -
        // cursor - 1 is 0.
        cursor = end - 1;
        if (cursor >= start)
        {
            while (*cursor == character)
            {
                cursor--;
                if (cursor < start)
                {
                    break;
                }
            }
        }
        // Example: "xaa" with 'a'. The cursor moves from index 2 to index 0 and stops on 'x',
        // giving 3 - 0 - 1 = 2.
        return (uint)(end - cursor - 1);
    }

    /// <summary>
    /// Counts leading characters from offset that belong to the zero-terminated set characters,
    /// stopping at the first one that is not in it or at the end of the text.
    /// </summary>
    internal static unsafe uint RcString_CountLeading(rcString* self, uint offset, sbyte* characters)
    {
        uint count = 0u;
        for (uint position = offset; position < (uint)(*(int*)((byte*)self + 28) - 1); position += 1u)
        {
            sbyte* current = *(sbyte**)((byte*)self + 8) + (int)position;
            if (libcStrchr(characters, (int)*current) == null)
            {
                break;
            }
            count += 1u;
        }
        return count;
    }

    /// <summary>
    /// Returns the distance from offset to the first occurrence of character, or the number of
    /// bytes left when there is none. For "a,b" with offset 0 and ',', the result is 1.
    /// </summary>
    internal static unsafe uint RcString_CountUntil(rcString* self, uint offset, sbyte character)
    {
        // The remaining count is unsigned, so offset must not exceed the length.
        uint remaining = (uint)(*(int*)((byte*)self + 28)) - offset - 1u;
        sbyte* start;
        uint result;
        start = *(sbyte**)((byte*)self + 8) + (int)offset;
        sbyte* found = (sbyte*)gbx((void*)start, (int)character, remaining);
        if (found == null)
        {
            result = remaining;
        }
        else
        {
            result = (uint)(found - start);
        }
        return result;
    }

    /// <summary>
    /// Same as the single-character CountUntil, but stops at any character found in the set
    /// characters. If none occurs, the result is the rest of the text.
    /// </summary>
    internal static unsafe uint RcString_CountUntil(rcString* self, uint offset, sbyte* characters)
    {
        uint count = 0u;
        for (uint position = offset; position < (uint)(*(int*)((byte*)self + 28) - 1); position += 1u)
        {
            sbyte* current = *(sbyte**)((byte*)self + 8) + (int)position;
            if (libcStrchr(characters, (int)*current) != null)
            {
                break;
            }
            count += 1u;
        }
        return count;
    }

    /// <summary>
    /// Parses the characters at offset 16 (embedded buffer at +8, its character pointer at +8) with
    /// atoi; the wide version below uses _wtoi.
    /// </summary>
    internal static unsafe int NarrowString_ToInt(cu* self)
    {
        return atoi(*(sbyte**)((byte*)self + 16));
    }

    internal static unsafe int WideString_ToInt(cv* self)
    {
        return _wtoi(*(char**)((byte*)self + 16));
    }

    internal static unsafe double NarrowString_ToDouble(cu* self)
    {
        return atof(*(sbyte**)((byte*)self + 16));
    }

    /// <summary>
    /// Passes the string stored at the start of self to setlocale with category 0, which is LC_ALL
    /// in the Microsoft C runtime.
    /// </summary>
    internal static unsafe void LocaleScope_Apply(CLocaleScope* self)
    {
        setlocale(0, (sbyte*)self);
    }

    /// <summary>
    /// Initialises target on its inline buffer like the other constructor, then fills it with
    /// copyElements bytes of source, starting at copyFromIndex.
    /// </summary>
    internal static unsafe ct* ByteArray_Construct(ct* target, ct* source, uint copyFromIndex, uint copyElements)
    {
        *(int*)target = (int)((byte*)target + 4);
        *(int*)((byte*)target + 20) = 0;
        *(int*)((byte*)target + 24) = 16;
        ByteArray_SetSizeExactly(target, copyElements);
        // The target's data pointer is read after ByteArray_SetSizeExactly, because sizing may
        // have moved it to a heap buffer.
        CopyByteElements(*(sbyte**)target, *(sbyte**)source + (int)copyFromIndex, copyElements);
        return target;
    }

    internal static unsafe uint ByteArray_GetCount(ct* self)
    {
        return (uint)(*(int*)((byte*)self + 20));
    }

    internal static unsafe uint ByteArray_GetLength(ct* self)
    {
        return (uint)(*(int*)((byte*)self + 20));
    }

    /// <summary>
    /// Copies all of source into self at copyToIndex, growing the count to cover the end of the
    /// copy. The count is never lowered, so bytes after the copy are kept.
    /// </summary>
    internal static unsafe void ByteArray_WriteAt(ct* self, uint copyToIndex, ct* source)
    {
        uint newCount = copyToIndex + (uint)(*(int*)((byte*)source + 20));
        ByteArray_EnsureSize(self, newCount);
        // self's data pointer is read only after ByteArray_EnsureSize, because growth can replace
        // it with a heap buffer.
        CopyByteElements(*(sbyte**)self + (int)copyToIndex, *(sbyte**)source, (uint)(*(int*)((byte*)source + 20)));
    }

    /// <summary>
    /// Same as the overload above, but copies elementCount raw bytes from elements.
    /// </summary>
    internal static unsafe void ByteArray_WriteAt(ct* self, uint copyToIndex, uint elementCount, sbyte* elements)
    {
        ByteArray_EnsureSize(self, copyToIndex + elementCount);
        CopyByteElements(*(sbyte**)self + (int)copyToIndex, elements, elementCount);
    }

    internal static unsafe sbyte* ByteArray_GetData(ct* self, uint index, uint elements)
    {
        return *(sbyte**)self + (int)index;
    }

    /// <summary>
    /// Compares the narrow buffer embedded at offset 8 of self with other, by length and then by
    /// content.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NarrowString_EqualsChars(dx* self, et* other)
    {
        return dcg((et*)((byte*)self + 8), other);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool WideString_EqualsChars(ea* self, ew* other)
    {
        return dck((ew*)((byte*)self + 8), other);
    }

    /// <summary>
    /// Reference-counted assignment for narrow-string handles: the new target is counted before the
    /// old reference is released.
    /// </summary>
    internal static unsafe ez* dbv(ez* self, ez* objectReference)
    {
        cu* target = *(cu**)objectReference;
        if (target != null)
        {
            IncrementReferenceCount((int*)((byte*)target + 4));
        }
        int previous = *(int*)self;
        *(cu**)self = target;
        ReleaseReference(previous);
        return self;
    }

    internal static unsafe cu* dbw(ez* self)
    {
        return *(cu**)self;
    }

    internal static unsafe cu* dbx(ez* self)
    {
        return *(cu**)self;
    }

    internal static unsafe cw* NarrowStringRef_Construct(cw* self, sbyte* sz)
    {
        cu* instance = (cu*)@new(28u);
        // Frees the 28-byte block only when NarrowString_Construct throws. A null allocation leaves the handle null.
        bool constructed = false;
        cu* objectPointer;
        try
        {
            if (instance != null)
            {
                objectPointer = NarrowString_Construct(instance, sz);
                constructed = true;
            }
            else
            {
                objectPointer = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(instance);
            }
        }
        // The handle shares the newly built string through cft, which adds a reference to it; a
        // null result is stored as null.
        cft((cy*)self, objectPointer);
        return self;
    }

    internal static unsafe cv* WideStringPointer_Dereference(fa* self)
    {
        return *(cv**)self;
    }

    /// <summary>
    /// Builds a wide string holding character in a new 28-byte block and stores it in the handle.
    /// If WideString_Construct throws, the block is freed.
    /// </summary>
    internal static unsafe cx* WideStringRef_Construct(cx* self, [MarshalAs(UnmanagedType.U2)] char character)
    {
        cv* instance = (cv*)@new(28u);
        bool constructed = false;
        cv* objectPointer;
        try
        {
            if (instance != null)
            {
                objectPointer = WideString_Construct(instance, character);
                constructed = true;
            }
            else
            {
                objectPointer = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(instance);
            }
        }
        // cfu stores objectPointer in the handle, including the null left when allocation failed.
        cfu((cz*)self, objectPointer);
        return self;
    }

    /// <summary>
    /// Builds an empty string handle holding null.
    /// </summary>
    internal static unsafe fb* cfq(fb* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe rcString* dca(fb* self)
    {
        return *(rcString**)self;
    }

    internal static unsafe rcString* dcb(fb* self)
    {
        return *(rcString**)self;
    }

    /// <summary>
    /// Appends a string reference to the list and returns its index. With 3 elements, the result is
    /// 3 and the count becomes 4.
    /// </summary>
    internal static unsafe uint RefStringList_Append(fc* self, refString* element)
    {
        uint index = (uint)(*(int*)((byte*)self + 68));
        // The count is raised first so that slot index exists, possibly after the storage has
        // moved. The data pointer at offset 0 is therefore read afterwards.
        RefStringList_SetSize(self, index + 1u);
        // The new slot receives a counted reference, so element keeps its own reference.
        cxs((fb*)(*(byte**)self + index * 4u), (fb*)element);
        return index;
    }

    /// <summary>
    /// Returns the smaller of the two unsigned values.
    /// </summary>
    internal static uint dcd(uint value1, uint value2)
    {
        uint result;
        if (value1 < value2)
        {
            result = value1;
        }
        else
        {
            result = value2;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dcg(et* self, et* other)
    {
        int result;
        int length = *(int*)((byte*)self + 4);
        // Equal lengths are required before any characters are compared, so strings of different
        // lengths are rejected without reading their buffers.
        if (length == *(int*)((byte*)other + 4) && NarrowCharsEqual(length, *(sbyte**)((byte*)self + 8), 0, *(sbyte**)((byte*)other + 8), 0))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    internal static unsafe sbyte* dch(et* self, int index, int count)
    {
        return *(sbyte**)((byte*)self + 8) + index;
    }

    internal static unsafe sbyte* dci(eu* self, int index, int count)
    {
        return *(sbyte**)((byte*)self + 8) + index;
    }

    /// <summary>
    /// Wide counterpart of dcg: it compares lengths, then length UTF-16 code units.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dck(ew* self, ew* other)
    {
        int result;
        int length = *(int*)((byte*)self + 4);
        if (length == *(int*)((byte*)other + 4) && WideCharsEqual(length, *(char**)((byte*)self + 8), 0, *(char**)((byte*)other + 8), 0))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    internal static unsafe void RefStringList_SetSize(fc* self, uint newElementCount)
    {
        // Same doubling as ByteArray_SetSize. The stored capacity must be nonzero, or the loop cannot end.
        uint capacity = (uint)(*(int*)((byte*)self + 72));
        if (newElementCount > capacity)
        {
            do
            {
                capacity <<= 1;
            }
            while (newElementCount > capacity);
            RefStringList_MoveToHeapBuffer(self, capacity);
        }
        *(int*)((byte*)self + 68) = (int)newElementCount;
    }

    /// <summary>
    /// Does nothing for a null array; otherwise it calls DestroyRefStringArray with flags 3.
    /// </summary>
    internal static unsafe void DeleteRefStringArray(refString* array)
    {
        if (array != null)
        {
            DestroyRefStringArray(array, 3u);
        }
    }

    /// <summary>
    /// Compares count UTF-16 units of arrayA[indexA...] and arrayB[indexB...]. A count of zero or
    /// less counts as equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool WideCharsEqual(int count, char* arrayA, int indexA, char* arrayB, int indexB)
    {
        char* left = (char*)((byte*)arrayA + indexA * 2);
        char* right = (char*)((byte*)arrayB + indexB * 2);
        // When both addresses are the same, the ranges are identical and the loop is skipped.
        if (left == right)
        {
            return true;
        }
        int compared = 0;
        char* rightCursor;
        char* leftCursor;
        if (0 < count)
        {
            rightCursor = right;
            leftCursor = left;
            do
            {
                if (*(ushort*)leftCursor != *(ushort*)rightCursor)
                {
                    return false;
                }
                compared++;
                leftCursor++;
                rightCursor++;
            }
            while (compared < count);
        }
        return true;
    }

    /// <summary>
    /// Moves elements string references from source to dest, for ranges that may overlap. Each step
    /// is a counted RefString_Assign.
    /// </summary>
    internal static unsafe void MoveRefStrings(refString* dest, refString* source, uint elements)
    {
        // When dest lies below source and the ranges touch or overlap, copying front to back reads
        // each source slot before it is overwritten. With dest one slot below source and 3
        // elements, dest[0] takes source[0], then dest[1] takes source[1], and so on.
        if (dest < source && (byte*)dest + elements * 4u >= (byte*)source)
        {
            if (0u < elements)
            {
                refString* current = dest;
                int distance = (int)((byte*)source - (byte*)dest);
                uint remaining = elements;
                do
                {
                    RefString_Assign(current, (refString*)((byte*)current + distance));
                    current = (refString*)((byte*)current + 4);
                    remaining--;
                }
                while (remaining > 0u);
            }
        }
        else if (dest != source && 0u < elements)
        {
            // All other cases copy back to front, starting with the last element. This keeps the
            // data correct when dest lies above an overlapping source, and it works as well for
            // disjoint ranges.
            refString* current = (refString*)((byte*)dest + elements * 4u - 4);
            int distance = (int)((byte*)source - (byte*)dest);
            uint remaining = elements;
            do
            {
                RefString_Assign(current, (refString*)((byte*)current + distance));
                current = (refString*)((byte*)current - 4);
                remaining--;
            }
            while (remaining > 0u);
        }
    }

    /// <summary>
    /// The first int of the variable is its TLS index; clearing stores 0 in the calling thread's
    /// slot only.
    /// </summary>
    internal static unsafe void ThreadLocalVariable_Clear(cThreadLocalVariable* self)
    {
        TlsSetValue((uint)(*(int*)self), 0);
    }

    internal static unsafe void ThreadLocalVariable_SetInt(cThreadLocalVariable* self, int v)
    {
        TlsSetValue((uint)(*(int*)self), v);
    }

    internal static unsafe int ThreadLocalVariable_GetInt(cThreadLocalVariable* self)
    {
        return (int)TlsGetValue((uint)(*(int*)self));
    }

    /// <summary>
    /// Hands self to DeleteCriticalSection, so self's memory must be the critical section structure
    /// itself.
    /// </summary>
    internal static unsafe void CriticalSection_Destruct(cCriticalSection* self)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
    }

    /// <summary>
    /// Computes the capacity to use for minCapacity elements. An increment of 0 means doubling;
    /// otherwise the increment is added once. The result is raised to minCapacity if still short,
    /// and the old capacity is returned unchanged when it already fits.
    /// </summary>
    internal static int GrowCapacity(int oldCapacity, int capacityIncrement, int minCapacity)
    {
        int result = oldCapacity;
        if (minCapacity > oldCapacity)
        {
            // Doubling 0 stays 0, so it is bumped to 1. For example, (0, 0, 5) gives 1, which is
            // then raised to 5, and (4, 0, 5) gives 8.
            if (capacityIncrement == 0)
            {
                result = oldCapacity << 1;
                if (result == 0)
                {
                    result = 1;
                }
            }
            else
            {
                result = oldCapacity + capacityIncrement;
            }
            // Ensures large jumps fit in one step: (4, 0, 20) doubles to 8, which is still too
            // small, so the result is 20.
            if (minCapacity > result)
            {
                result = minCapacity;
            }
        }
        return result;
    }

    /// <summary>
    /// This two-argument overload has an empty body.
    /// </summary>
    internal static unsafe void delete(void* pointer, void* other)
    {
    }
}
