/*
 * Provides unmanaged helpers for four jobs: reference-counted pointer slots, the growable vectors
 * that hold them, 128-bit values kept as four 32-bit words, and the step and round functions of
 * the MD5 digest. Every pointer is stored in an int-sized field at a fixed byte offset, so the
 * layouts assume 32-bit addresses. A vector keeps its length at +12 and its storage pointer at
 * +16. Range copies read a storage pointer from +8 of a view and then assign element by element,
 * which adjusts reference counts. Resizing reserves capacity first and then constructs or destroys
 * the tail. Reallocation builds the new block before it destroys and frees the old one.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Assigns count tracer references from array, starting at offset, into the vector starting at
    /// index. If index+count is larger than the length at +12, the vector first grows to that
    /// length; it never shrinks here. Example: length 3, index 2, count 4 gives a required length
    /// of 6, so the vector is resized to 6 and slots 2..5 are assigned from array elements
    /// offset..offset+3. Each slot is written by assignment, so the reference it held before is
    /// released rather than overwritten raw.
    /// </summary>
    internal static unsafe void CopyIntoTracerVector(Native.TracerVector* vector, int index, int count, Native.TracerArrayView* array, int offset)
    {
        int requiredLength = count + index;
        if (requiredLength > *(int*)((byte*)vector + 12))
        {
            ResizeTracerVector(vector, requiredLength);
        }

        // vector+8 is passed as an array view, and CopyTracerRange reads that view's own +8 word
        // as its storage. That word is vector+16, so the copy lands in the vector's storage block.
        Native.TracerVector* buffer = (Native.TracerVector*)((byte*)vector + 8);
        CopyTracerRange(count, array, offset, (Native.TracerArray*)buffer, index);
    }

    /// <summary>
    /// Meant for fresh memory. It takes a new hold on objectPointer when that is non-null and never
    /// releases whatever the memory held before.
    /// </summary>
    internal static unsafe Native.TracerVectorRef* InitTracerVectorRef(Native.TracerVectorRef* reference, Native.TracerVector* objectPointer)
    {
        InitTracerVectorRefBase((Native.TracerVectorRefBase*)reference, objectPointer);
        return reference;
    }

    /// <summary>
    /// Writes null without releasing anything. Use it only when the slot holds no live reference.
    /// </summary>
    internal static unsafe Native.TracerVectorRef* InitTracerVectorRef(Native.TracerVectorRef* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    /// <summary>
    /// Copies the pointer held by another reference using the same IncrementReferenceCount-then-ReleaseReference order. Assigning a
    /// reference to itself therefore passes through IncrementReferenceCount before ReleaseReference on the same object.
    /// </summary>
    internal static unsafe Native.ObjectVectorRefBase* AssignObjectVectorRef(Native.ObjectVectorRefBase* reference, Native.ObjectVectorRefBase* objectReference)
    {
        Native.ObjectVector* target = (Native.ObjectVector*)*(int*)objectReference;
        if (target != null)
        {
            // The reference count lives 4 bytes into the object.
            IncrementReferenceCount((int*)((byte*)target + 4));
        }

        int previous = *(int*)reference;
        *(int*)reference = (int)target;
        ReleaseReference(previous);
        return reference;
    }

    /// <summary>
    /// Returns the stored pointer without touching its count, so the caller gets no hold of its
    /// own. GetObjectVectorValue below reads the same word in the same way.
    /// </summary>
    internal static unsafe Native.ObjectVector* GetObjectVectorPointer(Native.ObjectVectorRefBase* reference)
    {
        return (Native.ObjectVector*)*(int*)reference;
    }

    internal static unsafe Native.ObjectVector* GetObjectVectorValue(Native.ObjectVectorRefBase* reference)
    {
        return (Native.ObjectVector*)*(int*)reference;
    }

    /// <summary>
    /// Unlike ReleaseObjectVectorRef, this also zeroes the slot, so a later release or assignment
    /// does not call ReleaseReference on the same value twice.
    /// </summary>
    internal static unsafe void ResetObjectVectorRef(Native.ObjectVectorRefBase* reference)
    {
        ReleaseReference(*(int*)reference);
        *(int*)reference = 0;
    }

    /// <summary>
    /// Releases the held object but leaves its pointer in the slot. After this the slot must be
    /// discarded or rewritten with an Init method; it must not be released or assigned again.
    /// </summary>
    internal static unsafe void ReleaseObjectVectorRef(Native.ObjectVectorRefBase* reference)
    {
        ReleaseReference(*(int*)reference);
    }

    /// <summary>
    /// A view keeps its element count at +4 and its storage pointer at +8; the element accessors
    /// read +8.
    /// </summary>
    internal static unsafe int GetObjectArrayLength(Native.ObjectArrayView* array)
    {
        return *(int*)((byte*)array + 4);
    }

    /// <summary>
    /// Adds 4 bytes per element to the storage pointer at +8, with no bounds check. For example,
    /// index 3 gives storage+12.
    /// </summary>
    internal static unsafe Native.ObjectPointer* GetObjectArrayElement(Native.ObjectArray* array, int index)
    {
        return (Native.ObjectPointer*)(index * 4 + *(int*)((byte*)array + 8));
    }

    /// <summary>
    /// The size is the word 8 bytes before list. Taking list-20 as the start tested in
    /// ReadListRange, this is that object's +12 length field.
    /// </summary>
    internal static unsafe int GetReadableListSize(Native.ObjectList* list)
    {
        return *(int*)((byte*)list - 8);
    }

    /// <summary>
    /// Copies up to count elements, starting at index, into array at offset and returns how many it
    /// copied. The count is clamped so it does not pass the size. Example: size 6, index 3, count 5
    /// copies 3; index 8 gives 6-8 = -2, clamped to 0, so nothing is copied.
    /// </summary>
    internal static unsafe int ReadListRange(Native.ObjectList* list, int index, int count, Native.ObjectArray* array, int offset)
    {
        Native.ObjectList* source;
        int size = *(int*)((byte*)list - 8);
        if ((index + count) > size)
        {
            count = size - index;
            if (count < 0)
            {
                count = 0;
            }
        }

        // With list-20 as the start, the storage pointer sits at list-4 (the start's +16). list-12
        // is passed as a view because CopyObjectRange reads the storage from view+8. If the start
        // is null, a null view is passed instead.
        if ((byte*)list - 20 != null)
        {
            source = (Native.ObjectList*)((byte*)list - 12);
        }
        else
        {
            source = null;
        }

        CopyObjectRange(count, (Native.ObjectArrayView*)source, index, array, offset);

        return count;
    }

    /// <summary>
    /// Here list sits 24 bytes past the start tested in WriteListRange, so the +12 length field is
    /// read at list-12.
    /// </summary>
    internal static unsafe int GetWritableListSize(Native.ObjectList* list)
    {
        return *(int*)((byte*)list - 12);
    }

    /// <summary>
    /// Works like ReadListRange but in the other direction: copies from array at offset into the
    /// list at index and returns how many were written. The count is clamped to the current size
    /// and the list never grows. Each overwritten element is released by the assignment.
    /// </summary>
    internal static unsafe int WriteListRange(Native.ObjectList* list, int index, int count, Native.ObjectArrayView* array, int offset)
    {
        Native.ObjectList* target;
        int size = *(int*)((byte*)list - 12);
        if ((index + count) > size)
        {
            count = size - index;
            if (count < 0)
            {
                count = 0;
            }
        }

        // With list-24 as the start, the storage pointer sits at list-8. The copy reaches it
        // through the view at list-16.
        if ((byte*)list - 24 != null)
        {
            target = (Native.ObjectList*)((byte*)list - 16);
        }
        else
        {
            target = null;
        }

        CopyObjectRange(count, array, offset, (Native.ObjectArray*)target, index);
        return count;
    }

    internal static unsafe void FlushList(Native.ObjectList* list)
    {
    }

    internal static unsafe int GetFixedListMaxSize(Native.ObjectList* list)
    {
        return 0;
    }

    /// <summary>
    /// Appending means inserting at the current length read from +12. For example, a vector of
    /// length 4 receives the object at index 4.
    /// </summary>
    internal static unsafe void AppendObject(Native.ObjectVector* vector, Native.ObjectPointer* append)
    {
        InsertObject(vector, *(int*)((byte*)vector + 12), append);
    }

    /// <summary>
    /// Returns int.MaxValue for every vector, whatever its capacity.
    /// </summary>
    internal static unsafe int GetObjectVectorMaxSize(Native.ObjectVector* vector)
    {
        return int.MaxValue;
    }

    /// <summary>
    /// vector points 24 bytes into the object: the length at vector-12 and the storage at vector-8
    /// are the +12 and +16 fields of vector-24, which is the address ResizeObjectVector receives.
    /// The vector grows to index+count when needed and never shrinks. Example: length 4, index 3,
    /// count 3 resizes to 6 and then assigns slots 3..5.
    /// </summary>
    internal static unsafe void WriteObjectRange(Native.ObjectVector* vector, int index, int count, Native.ObjectArrayView* array, int offset)
    {
        Native.ObjectVector* target;
        int requiredLength = count + index;
        if (requiredLength > *(int*)((byte*)vector - 12))
        {
            ResizeObjectVector((Native.ObjectVector*)((byte*)vector - 24), requiredLength);
        }

        // This is the same null-start test the list helpers use. vector-16 serves as a view whose
        // +8 word is the storage pointer.
        if ((byte*)vector - 24 != null)
        {
            target = (Native.ObjectVector*)((byte*)vector - 16);
        }
        else
        {
            target = null;
        }

        CopyObjectRange(count, array, offset, (Native.ObjectArray*)target, index);
    }

    /// <summary>
    /// Goes through InitObjectVectorRefBase, which takes a new hold on a non-null objectPointer and
    /// ignores whatever the memory held before.
    /// </summary>
    internal static unsafe Native.ObjectVectorRef* InitObjectVectorRef(Native.ObjectVectorRef* reference, Native.ObjectVector* objectPointer)
    {
        InitObjectVectorRefBase((Native.ObjectVectorRefBase*)reference, objectPointer);
        return reference;
    }

    /// <summary>
    /// Writes null without a release, so it is for fresh memory only.
    /// </summary>
    internal static unsafe Native.ObjectVectorRef* InitObjectVectorRef(Native.ObjectVectorRef* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    /// <summary>
    /// A tracer reference is 8 bytes: +0 holds the counted object and +4 holds the adjusted pointer
    /// used for calls. This returns the +4 word without changing any count; GetTracerValue reads
    /// the same word.
    /// </summary>
    internal static unsafe iTracer* GetTracerPointer(Native.TracerReference* reference)
    {
        return (iTracer*)*(int*)((byte*)reference + 4);
    }

    internal static unsafe iTracer* GetTracerValue(Native.TracerReference* reference)
    {
        return (iTracer*)*(int*)((byte*)reference + 4);
    }

    /// <summary>
    /// AssignRefCountedPointer stores the counted object at +0, incrementing the new object before
    /// releasing the old one. The address 8 bytes into the object then goes into +4. Example:
    /// pointer 0x1000 gives +0 = 0x1000 and +4 = 0x1008. A null pointer leaves both words 0.
    /// </summary>
    internal static unsafe Native.TracerReference* AssignTracer(Native.TracerReference* reference, rcStdOutTracer* pointer)
    {
        AssignRefCountedPointer((Native.RefCountedPointer*)reference, (Native.RefCounted*)pointer);
        rcStdOutTracer* tracer;
        if (pointer != null)
        {
            tracer = (rcStdOutTracer*)((byte*)pointer + 8);
        }
        else
        {
            tracer = null;
        }

        *(int*)((byte*)reference + 4) = (int)tracer;
        return reference;
    }

    /// <summary>
    /// Identical to the rcStdOutTracer overload, using the same 8-byte adjustment for
    /// rcWinDebuggerTracer.
    /// </summary>
    internal static unsafe Native.TracerReference* AssignTracer(Native.TracerReference* reference, rcWinDebuggerTracer* pointer)
    {
        AssignRefCountedPointer((Native.RefCountedPointer*)reference, (Native.RefCounted*)pointer);
        rcWinDebuggerTracer* tracer;
        if (pointer != null)
        {
            tracer = (rcWinDebuggerTracer*)((byte*)pointer + 8);
        }
        else
        {
            tracer = null;
        }

        *(int*)((byte*)reference + 4) = (int)tracer;
        return reference;
    }

    /// <summary>
    /// Zeroes the slot without a release. Use it only where the slot holds no live reference.
    /// </summary>
    internal static unsafe Native.RefCountedPointer* ClearRefCountedPointer(Native.RefCountedPointer* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    /// <summary>
    /// IncrementReferenceCount runs on the new object before ReleaseReference runs on the previous value. This ordering matters when
    /// both are the same object. A null pointer skips IncrementReferenceCount and stores 0.
    /// </summary>
    internal static unsafe Native.RefCountedPointer* AssignRefCountedPointer(Native.RefCountedPointer* reference, Native.RefCounted* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((byte*)objectPointer + 4));
        }

        // The old value is read before the new one is stored, so the release happens after the
        // slot already points at the new object.
        int previous = *(int*)reference;
        *(int*)reference = (int)objectPointer;
        ReleaseReference(previous);
        return reference;
    }

    /// <summary>
    /// Stores the pointer without calling ReleaseReference on any previous value. Use only on memory that holds
    /// no live reference.
    /// </summary>
    internal static unsafe Native.TracerVectorRefBase* InitTracerVectorRefBase(Native.TracerVectorRefBase* reference, Native.TracerVector* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((byte*)objectPointer + 4));
        }

        *(int*)reference = (int)objectPointer;
        return reference;
    }

    /// <summary>
    /// Writes null without releasing, so it is for fresh memory only.
    /// </summary>
    internal static unsafe Native.TracerVectorRefBase* InitTracerVectorRefBase(Native.TracerVectorRefBase* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    /// <summary>
    /// Releases each of length 8-byte tracer references with flags 0, so the elements are not freed
    /// one by one, and then frees the whole block. When length is 0 or less, only the block is
    /// freed. The unsigned loop test stops when remaining reaches 0.
    /// </summary>
    internal static unsafe void DeleteTracerArray(int length, Native.TracerReference* array)
    {
        if (0 < length)
        {
            int remaining;
            Native.TracerReference* element = array;
            remaining = length;

            do
            {
                DestroyTracerReference(element, 0u);
                element = (Native.TracerReference*)((byte*)element + 8);
                remaining = remaining - 1;
            }
            while ((uint)remaining > 0u);
        }

        delete((void*)array);
    }

    /// <summary>
    /// Reserves capacity first, because reserving may replace the storage at +16, and only then
    /// moves the length toward newLength. Growing constructs slots length..newLength-1; shrinking
    /// destroys slots newLength..length-1. Example: length 2 to 5 constructs 3 slots starting at
    /// index 2; 5 to 2 destroys 3 slots starting at index 2. Capacity is never reduced.
    /// </summary>
    internal static unsafe void ResizeTracerVector(Native.TracerVector* vector, int newLength)
    {
        ReserveTracerVector(vector, newLength);
        int length = *(int*)((byte*)vector + 12);
        if (newLength > length)
        {
            ConstructTracerRange(newLength - length, *(int*)((byte*)vector + 16), length);
        }
        else if (newLength < length)
        {
            DestroyTracerRange(length - newLength, (Native.TracerReference*)*(int*)((byte*)vector + 16), newLength);
        }

        *(int*)((byte*)vector + 12) = newLength;
    }

    /// <summary>
    /// Moves the elements that follow the removed range down over it, destroys the surplus tail,
    /// and then subtracts count from the length. Example: length 6, index 1, count 2 moves elements
    /// 3..5 to 1..3, destroys slots 4 and 5, and leaves length 4. Nothing here clamps count, so
    /// index+count must stay within the length.
    /// </summary>
    internal static unsafe void RemoveTracerRange(Native.TracerVector* vector, int index, int count)
    {
        RemoveTracerElements(count, *(int*)((byte*)vector + 12), (Native.TracerReference*)*(int*)((byte*)vector + 16), index);
        *(int*)((byte*)vector + 12) = *(int*)((byte*)vector + 12) - count;
    }

    /// <summary>
    /// Works out each side's element address as its +8 storage word plus offset*8, then calls the
    /// pointer overload with zero offsets.
    /// </summary>
    internal static unsafe void CopyTracerRange(int count, Native.TracerArrayView* source, int sourceOffset, Native.TracerArray* destination, int destinationOffset)
    {
        CopyTracerRange(count, (Native.TracerReference*)(sourceOffset * 8 + *(int*)((byte*)source + 8)), 0, (Native.TracerReference*)(destinationOffset * 8 + *(int*)((byte*)destination + 8)), 0);
    }

    internal static unsafe Native.ObjectVectorRefBase* InitObjectVectorRefBase(Native.ObjectVectorRefBase* reference, Native.ObjectVector* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((byte*)objectPointer + 4));
        }

        *(int*)reference = (int)objectPointer;
        return reference;
    }

    internal static unsafe Native.ObjectVectorRefBase* InitObjectVectorRefBase(Native.ObjectVectorRefBase* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    /// <summary>
    /// Same as DeleteTracerArray but with 4-byte elements, each torn down by DestroyObjectPointer
    /// before the block is freed.
    /// </summary>
    internal static unsafe void DeleteObjectArray(int length, Native.ObjectPointer* array)
    {
        if (0 < length)
        {
            int remaining;
            Native.ObjectPointer* element = array;
            remaining = length;

            do
            {
                DestroyObjectPointer(element, 0u);
                element = (Native.ObjectPointer*)((byte*)element + 4);
                remaining = remaining - 1;
            }
            while ((uint)remaining > 0u);
        }

        delete((void*)array);
    }

    /// <summary>
    /// Same as the tracer view overload but with 4-byte elements: storage word at +8 plus offset*4.
    /// </summary>
    internal static unsafe void CopyObjectRange(int count, Native.ObjectArrayView* source, int sourceOffset, Native.ObjectArray* destination, int destinationOffset)
    {
        CopyObjectRange(count, (Native.ObjectPointer*)(sourceOffset * 4 + *(int*)((byte*)source + 8)), 0, (Native.ObjectPointer*)(destinationOffset * 4 + *(int*)((byte*)destination + 8)), 0);
    }

    /// <summary>
    /// Has the same steps as ResizeTracerVector: reserve, then construct or destroy the tail, then
    /// store the length at +12. The capacity check uses +28 through ReserveObjectVector.
    /// </summary>
    internal static unsafe void ResizeObjectVector(Native.ObjectVector* vector, int newLength)
    {
        ReserveObjectVector(vector, newLength);
        int length = *(int*)((byte*)vector + 12);
        if (newLength > length)
        {
            ConstructObjectRange(newLength - length, *(int*)((byte*)vector + 16), length);
        }
        else if (newLength < length)
        {
            DestroyObjectRange(length - newLength, (Native.ObjectPointer*)*(int*)((byte*)vector + 16), newLength);
        }

        *(int*)((byte*)vector + 12) = newLength;
    }

    /// <summary>
    /// Releases the object held at +0. If bit 1 of flags is set, it also frees the reference's own
    /// memory. It returns the pointer either way. The array deletes pass 0 because they free the
    /// block as a whole.
    /// </summary>
    internal static unsafe void* DestroyTracerReference(Native.TracerReference* reference, uint flags)
    {
        ReleaseReference(*(int*)reference);
        if ((flags & 1u) != 0u)
        {
            delete((void*)reference);
        }

        return (void*)reference;
    }

    /// <summary>
    /// Tears down a 4-byte element through NarrowStringRef_Destruct. If bit 1 of flags is set, it
    /// also frees the element's memory.
    /// </summary>
    internal static unsafe void* DestroyObjectPointer(Native.ObjectPointer* pointer, uint flags)
    {
        NarrowStringRef_Destruct((NEd.cw*)pointer);
        if ((flags & 1u) != 0u)
        {
            delete((void*)pointer);
        }

        return (void*)pointer;
    }

    /// <summary>
    /// Never shrinks storage. GrowCapacity receives the current capacity at +20, the word at +24 and the
    /// needed capacity. Its result becomes the new capacity.
    /// </summary>
    internal static unsafe void ReserveTracerVector(Native.TracerVector* vector, int capacity)
    {
        int currentCapacity = *(int*)((byte*)vector + 20);
        if (capacity > currentCapacity)
        {
            ReallocateTracerVector(vector, GrowCapacity(currentCapacity, *(int*)((byte*)vector + 24), capacity));
        }
    }

    /// <summary>
    /// Inserts count elements from insert, starting at offset, at index. A new capacity is always
    /// worked out from the capacity at +20, the word at +24 and the new length; for example, length
    /// 5 plus count 2 asks GrowCapacity for 7. eji receives the new and old capacity, the old
    /// length, the old storage, count, the source elements and index. Its result becomes the
    /// storage at +16, and only then are length and capacity updated.
    /// </summary>
    internal static unsafe void InsertTracerRange(Native.TracerVector* vector, int index, int count, Native.TracerArrayView* insert, int offset)
    {
        int newCapacity;
        int newLength = count + *(int*)((byte*)vector + 12);
        newCapacity = GrowCapacity(*(int*)((byte*)vector + 20), *(int*)((byte*)vector + 24), newLength);
        Native.TracerReference* inserted = (Native.TracerReference*)(offset * 8 + *(int*)((byte*)insert + 8));
        *(int*)((byte*)vector + 16) = (int)eji(newCapacity, *(int*)((byte*)vector + 20), *(int*)((byte*)vector + 12), *(int*)((byte*)vector + 16), count, inserted, index);
        *(int*)((byte*)vector + 12) = newLength;
        *(int*)((byte*)vector + 20) = newCapacity;
    }

    /// <summary>
    /// Releases count elements starting at index offset but keeps the block, so the same storage
    /// can still hold the remaining elements.
    /// </summary>
    internal static unsafe void DestroyTracerRange(int count, Native.TracerReference* array, int offset)
    {
        if (0 < count)
        {
            int remaining;
            Native.TracerReference* element = (Native.TracerReference*)((byte*)array + offset * 8);
            remaining = count;

            do
            {
                DestroyTracerReference(element, 0u);
                element = (Native.TracerReference*)((byte*)element + 8);
                remaining = remaining - 1;
            }
            while ((uint)remaining > 0u);
        }
    }

    /// <summary>
    /// Element address is the view's +8 storage word plus index*8.
    /// </summary>
    internal static unsafe Native.TracerReference* GetTracerViewElements(Native.TracerArrayView* view, int index, int count)
    {
        return (Native.TracerReference*)(index * 8 + *(int*)((byte*)view + 8));
    }

    /// <summary>
    /// keptLength is the length left after removal. The move runs first and the destroy second: the
    /// last count slots still hold references after being copied down, and DestroyTracerRange then
    /// releases them.
    /// </summary>
    internal static unsafe void RemoveTracerElements(int count, int vectorLength, Native.TracerReference* vector, int removeIndex)
    {
        int keptLength = vectorLength - count;
        MoveTracerRange(keptLength - removeIndex, vector, count + removeIndex, vector, removeIndex);
        DestroyTracerRange(count, vector, keptLength);
    }

    /// <summary>
    /// Assigns front to back, which adjusts reference counts. When ranges overlap and the
    /// destination lies after the source, MoveTracerRange is the routine that copies in the order
    /// that keeps unread elements intact.
    /// </summary>
    internal static unsafe void CopyTracerRange(int count, Native.TracerReference* source, int sourceOffset, Native.TracerReference* destination, int destinationOffset)
    {
        if (0 < count)
        {
            int remaining;
            Native.TracerReference* sourceElement;
            Native.TracerReference* destinationElement = (Native.TracerReference*)((byte*)destination + destinationOffset * 8);
            sourceElement = (Native.TracerReference*)((byte*)source + sourceOffset * 8);
            remaining = count;

            do
            {
                TracerReference_Assign(destinationElement, sourceElement);
                sourceElement = (Native.TracerReference*)((byte*)sourceElement + 8);
                destinationElement = (Native.TracerReference*)((byte*)destinationElement + 8);
                remaining = remaining - 1;
            }
            while ((uint)remaining > 0u);
        }
    }

    /// <summary>
    /// Element address is the array's +8 storage word plus index*8.
    /// </summary>
    internal static unsafe Native.TracerReference* GetTracerArrayElements(Native.TracerArray* array, int index, int count)
    {
        return (Native.TracerReference*)(index * 8 + *(int*)((byte*)array + 8));
    }

    /// <summary>
    /// Object version of the pointer copy: NarrowStringRef_Assign assigns each 4-byte element front
    /// to back. A count of 0 or less copies nothing.
    /// </summary>
    internal static unsafe void CopyObjectRange(int count, Native.ObjectPointer* source, int sourceOffset, Native.ObjectPointer* destination, int destinationOffset)
    {
        if (0 < count)
        {
            int remaining;
            Native.ObjectPointer* sourceElement;
            Native.ObjectPointer* destinationElement = (Native.ObjectPointer*)((byte*)destination + destinationOffset * 4);
            sourceElement = (Native.ObjectPointer*)((byte*)source + sourceOffset * 4);
            remaining = count;

            do
            {
                NarrowStringRef_Assign((NEd.cw*)destinationElement, (NEd.cw*)sourceElement);
                sourceElement = (Native.ObjectPointer*)((byte*)sourceElement + 4);
                destinationElement = (Native.ObjectPointer*)((byte*)destinationElement + 4);
                remaining = remaining - 1;
            }
            while ((uint)remaining > 0u);
        }
    }

    /// <summary>
    /// Element address is the array's +8 storage word plus index*4.
    /// </summary>
    internal static unsafe Native.ObjectPointer* GetObjectArrayElements(Native.ObjectArray* array, int index, int count)
    {
        return (Native.ObjectPointer*)(index * 4 + *(int*)((byte*)array + 8));
    }

    internal static unsafe Native.ObjectPointer* GetObjectViewElements(Native.ObjectArrayView* view, int index, int count)
    {
        return (Native.ObjectPointer*)(index * 4 + *(int*)((byte*)view + 8));
    }

    /// <summary>
    /// The object vector keeps its capacity at +28 and the value passed to GrowCapacity at +32, unlike the
    /// tracer vector's +20 and +24.
    /// </summary>
    internal static unsafe void ReserveObjectVector(Native.ObjectVector* vector, int capacity)
    {
        int currentCapacity = *(int*)((byte*)vector + 28);
        if (capacity > currentCapacity)
        {
            ReallocateObjectVector(vector, GrowCapacity(currentCapacity, *(int*)((byte*)vector + 32), capacity));
        }
    }

    /// <summary>
    /// Has the same steps as InsertTracerRange but with 4-byte elements: capacity at +28, the
    /// GrowCapacity argument at +32, and InsertObjectsIntoNewBlock supplying the new storage
    /// pointer.
    /// </summary>
    internal static unsafe void InsertObjectRange(Native.ObjectVector* vector, int index, int count, Native.ObjectArrayView* insert, int offset)
    {
        int newCapacity;
        int newLength = count + *(int*)((byte*)vector + 12);
        newCapacity = GrowCapacity(*(int*)((byte*)vector + 28), *(int*)((byte*)vector + 32), newLength);
        Native.ObjectPointer* inserted = (Native.ObjectPointer*)(offset * 4 + *(int*)((byte*)insert + 8));
        *(int*)((byte*)vector + 16) = (int)InsertObjectsIntoNewBlock(newCapacity, *(int*)((byte*)vector + 28), *(int*)((byte*)vector + 12), *(int*)((byte*)vector + 16), count, inserted, index);
        *(int*)((byte*)vector + 12) = newLength;
        *(int*)((byte*)vector + 28) = newCapacity;
    }

    /// <summary>
    /// Destroys count 4-byte elements from index offset onward but does not free the block.
    /// </summary>
    internal static unsafe void DestroyObjectRange(int count, Native.ObjectPointer* array, int offset)
    {
        if (0 < count)
        {
            int remaining;
            Native.ObjectPointer* element = (Native.ObjectPointer*)((byte*)array + offset * 4);
            remaining = count;

            do
            {
                DestroyObjectPointer(element, 0u);
                element = (Native.ObjectPointer*)((byte*)element + 4);
                remaining = remaining - 1;
            }
            while ((uint)remaining > 0u);
        }
    }

    /// <summary>
    /// Rebuilds the storage for newCapacity. The current length is passed both as the number of
    /// elements to carry over and as the element count of the old block to destroy. The new
    /// capacity is recorded at +20 only after the storage has been replaced.
    /// </summary>
    internal static unsafe void ReallocateTracerVector(Native.TracerVector* vector, int newCapacity)
    {
        int length;
        Native.TracerVector* storage = (Native.TracerVector*)((byte*)vector + 16);
        length = *(int*)((byte*)vector + 12);
        ReplaceTracerStorage(newCapacity, length, (Native.TracerReference*)*(int*)storage, length, (Native.TracerReference**)storage);
        *(int*)((byte*)vector + 20) = newCapacity;
    }

    /// <summary>
    /// Copies in an order that handles overlap. If the destination starts above the source, it
    /// copies from the last element down, so no source element is overwritten before it is read.
    /// Example: length 3 from offset 0 to offset 1 assigns 2→3, then 1→2, then 0→1. Otherwise it
    /// copies front to back. Because copies are assignments, source slots keep their references
    /// afterwards.
    /// </summary>
    internal static unsafe void MoveTracerRange(int length, Native.TracerReference* source, int sourceOffset, Native.TracerReference* destination, int destinationOffset)
    {
        int index, remaining;
        Native.TracerReference* forwardSource, forwardDestination, backwardSource, backwardDestination, destinationStart;
        Native.TracerReference* sourceStart = (Native.TracerReference*)((byte*)source + sourceOffset * 8);
        destinationStart = (Native.TracerReference*)((byte*)destination + destinationOffset * 8);
        if (destinationStart > sourceStart)
        {
            index = length - 1;
            if (index >= 0)
            {
                backwardDestination = (Native.TracerReference*)((byte*)destination + (index + destinationOffset) * 8);
                backwardSource = (Native.TracerReference*)((byte*)source + (index + sourceOffset) * 8);

                do
                {
                    TracerReference_Assign(backwardDestination, backwardSource);
                    index = index - 1;
                    backwardSource = (Native.TracerReference*)((byte*)backwardSource - 8);
                    backwardDestination = (Native.TracerReference*)((byte*)backwardDestination - 8);
                }
                while (index >= 0);
            }
        }
        else if (0 < length)
        {
            forwardDestination = destinationStart;
            forwardSource = sourceStart;
            remaining = length;

            do
            {
                TracerReference_Assign(forwardDestination, forwardSource);
                forwardSource = (Native.TracerReference*)((byte*)forwardSource + 8);
                forwardDestination = (Native.TracerReference*)((byte*)forwardDestination + 8);
                remaining = remaining - 1;
            }
            while ((uint)remaining > 0u);
        }
    }

    /// <summary>
    /// Object version of ReallocateTracerVector: the capacity is recorded at +28.
    /// </summary>
    internal static unsafe void ReallocateObjectVector(Native.ObjectVector* vector, int newCapacity)
    {
        int length;
        Native.ObjectVector* storage = (Native.ObjectVector*)((byte*)vector + 16);
        length = *(int*)((byte*)vector + 12);
        ReplaceObjectStorage(newCapacity, length, (Native.ObjectPointer*)*(int*)storage, length, (Native.ObjectPointer**)storage);
        *(int*)((byte*)vector + 28) = newCapacity;
    }

    /// <summary>
    /// The work is skipped only when source is already the current block and the new length equals
    /// the old one. In ReallocateTracerVector, source is always the current block, so the skip
    /// happens only when the new capacity equals the length. previous is captured before ejx writes
    /// a new pointer through destination. The old block is destroyed and freed afterwards, so its
    /// elements stay readable while they are copied.
    /// </summary>
    internal static unsafe void ReplaceTracerStorage(int newDestinationLength, int sourceLength, Native.TracerReference* source, int oldDestinationLength, Native.TracerReference** destination)
    {
        uint current = (uint)(*(int*)destination);
        if ((uint)source != current || newDestinationLength != oldDestinationLength)
        {
            Native.TracerReference* previous = (Native.TracerReference*)current;
            ejx(newDestinationLength, sourceLength, source, destination);
            DeleteTracerArray(oldDestinationLength, previous);
        }
    }

    /// <summary>
    /// Same steps as ReplaceTracerStorage, with CopyObjectsIntoNewBlock filling the new block and
    /// DeleteObjectArray disposing of the old one.
    /// </summary>
    internal static unsafe void ReplaceObjectStorage(int newDestinationLength, int sourceLength, Native.ObjectPointer* source, int oldDestinationLength, Native.ObjectPointer** destination)
    {
        uint current = (uint)(*(int*)destination);
        if ((uint)source != current || newDestinationLength != oldDestinationLength)
        {
            Native.ObjectPointer* previous = (Native.ObjectPointer*)current;
            CopyObjectsIntoNewBlock(newDestinationLength, sourceLength, source, destination);
            DeleteObjectArray(oldDestinationLength, previous);
        }
    }

    /// <summary>
    /// Compares bytes as unsigned even though they are typed sbyte. It walks _First2 and reaches
    /// _First1 by a fixed distance. It returns -1 or 1 at the first difference and 0 when all
    /// _Count bytes match or _Count is 0. Examples: "ab" against "ac" gives -1; 0x80 against 0x01
    /// gives 1.
    /// </summary>
    internal static unsafe int CompareChars(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        int result = 0;
        uint remaining = _Count;
        sbyte* current = _First2;
        int distance = (int)((byte*)_First1 - (byte*)_First2);

        while (remaining != 0u)
        {
            byte left = *((byte*)current + distance);
            byte right = *(byte*)current;
            if (left < right)
            {
                result = -1;
                break;
            }

            if (left > right)
            {
                result = 1;
                break;
            }

            remaining = remaining - 1u;
            current = current + 1;
        }

        return result;
    }

    internal static unsafe sbyte* FindChar(sbyte* _First, uint _Count, sbyte* _Ch)
    {
        // The character is sign-extended to int before it is passed to gbx together with the start
        // and the count.
        return (sbyte*)gbx((void*)_First, (int)(*_Ch), _Count);
    }

    /// <summary>
    /// Shifts the 64-bit pair high:low left by count and returns the upper 32 bits. Example: high
    /// 0x1, low 0x80000000, count 1 gives (0x80000000&gt;&gt;31) | (1&lt;&lt;1) = 3.
    /// </summary>
    internal static uint ShiftLeftDouble(uint high, uint low, int count)
    {
        return (low >> (32 - count)) | (high << count);
    }

    /// <summary>
    /// Shifts the pair high:low right by count and returns the lower 32 bits. Example: high 1, low
    /// 2, count 1 gives 0x80000000 | 1 = 0x80000001.
    /// </summary>
    internal static uint ShiftRightDouble(uint high, uint low, int count)
    {
        return (high << (32 - count)) | (low >> count);
    }

    /// <summary>
    /// Example: x 0x80000001, count 4 gives 0x10 | 0x8 = 0x18. For count 0, C# masks the shift by
    /// 32 down to 0, so x is returned unchanged.
    /// </summary>
    internal static uint RotateLeft(uint x, byte count)
    {
        return (x >> (32 - count)) | (x << count);
    }

    internal static unsafe uint ReadUInt32(byte* p)
    {
        // Reads 4 bytes in the machine's byte order.
        return ((uint)(*(((int*)p))));
    }

    internal static unsafe void WriteUInt32(uint i, byte* p)
    {
        *(((int*)p)) = ((int)(i));
    }

    /// <summary>
    /// The value is four 32-bit words. Word 0 at the lowest address is least significant, as the
    /// comparisons below show.
    /// </summary>
    internal static unsafe Porcupine.Int128* InitInt128(Porcupine.Int128* value)
    {
        *(((int*)value)) = 0;
        *(((int*)value) + 1) = 0;
        *(((int*)value) + 2) = 0;
        *(((int*)value) + 3) = 0;
        return value;
    }

    /// <summary>
    /// v0 goes to the lowest address and v3 to the highest. Example: arguments (1,0,0,2) store the
    /// words [2,0,0,1], so v3 is the most significant word.
    /// </summary>
    internal static unsafe Porcupine.Int128* InitInt128(Porcupine.Int128* value, uint v3, uint v2, uint v1, uint v0)
    {
        *(((int*)value)) = ((int)(v0));
        *(((int*)value) + 1) = ((int)(v1));
        *(((int*)value) + 2) = ((int)(v2));
        *(((int*)value) + 3) = ((int)(v3));
        return value;
    }

    /// <summary>
    /// Returns 1 when length is 2 or less. Otherwise it returns the smallest bits of at least 2
    /// with 1&lt;&lt;bits not below length. Examples: 3 and 4 give 2, 5 gives 3, 9 gives 4.
    /// </summary>
    internal static int CountBitsForLength(int length)
    {
        int bits = 1;
        if (length > 2)
        {
            do
            {
                bits = bits + 1;
            }
            while (length > (1 << bits));
        }

        return bits;
    }

    internal static unsafe Porcupine.Int128* Int128FromBytes(Porcupine.Int128* value, byte* bytes)
    {
        // Zeroing first is then fully overwritten by the four copied words, which are read from
        // bytes in machine order through a fixed distance.
        InitInt128(value);
        Porcupine.Int128* word = value;
        uint remaining;
        int distance = (int)((byte*)bytes - (byte*)value);
        remaining = 4u;

        do
        {
            *(int*)word = *(int*)((byte*)word + distance);
            word = (Porcupine.Int128*)((byte*)word + 4);
            remaining = remaining - 1u;
        }
        while (remaining > 0u);

        return value;
    }

    internal static unsafe void Int128ToBytes(Porcupine.Int128* value, byte* bytes)
    {
        // Writes the four words to bytes in machine order, walking bytes and reaching value by a
        // fixed distance.
        byte* word = bytes;
        uint remaining;
        int distance = (int)((byte*)value - (byte*)bytes);
        remaining = 4u;

        do
        {
            *(int*)word = *(int*)(word + distance);
            word = word + 4;
            remaining = remaining - 1u;
        }
        while (remaining > 0u);
    }

    internal static unsafe Porcupine.Int128* Int128And(Porcupine.Int128* value, Porcupine.Int128* result, Porcupine.Int128* other)
    {
        // result is zeroed before any input word is read, so it must be separate memory from value
        // and other. Then each of the four words is combined and stored through fixed distances
        // from value.
        InitInt128(result);
        Porcupine.Int128* word = value;
        uint remaining;
        int resultDistance;
        int otherDistance = (int)((byte*)other - (byte*)value);
        resultDistance = (int)((byte*)result - (byte*)value);

        remaining = 4u;
        do
        {
            *(int*)((byte*)word + resultDistance) = *(int*)((byte*)word + otherDistance) & *(int*)word;
            word = (Porcupine.Int128*)((byte*)word + 4);
            remaining = remaining - 1u;
        }
        while (remaining > 0u);

        return result;
    }

    internal static unsafe Porcupine.Int128* Int128Or(Porcupine.Int128* value, Porcupine.Int128* result, Porcupine.Int128* other)
    {
        // Same steps as Int128And with OR: result is zeroed first, so it must not share memory
        // with either input.
        InitInt128(result);
        Porcupine.Int128* word = value;
        uint remaining;
        int resultDistance;
        int otherDistance = (int)((byte*)other - (byte*)value);
        resultDistance = (int)((byte*)result - (byte*)value);

        remaining = 4u;
        do
        {
            *(int*)((byte*)word + resultDistance) = *(int*)((byte*)word + otherDistance) | *(int*)word;
            word = (Porcupine.Int128*)((byte*)word + 4);
            remaining = remaining - 1u;
        }
        while (remaining > 0u);

        return result;
    }

    internal static unsafe Porcupine.Int128* Int128Xor(Porcupine.Int128* value, Porcupine.Int128* result, Porcupine.Int128* other)
    {
        // Same steps as Int128And with XOR: result is zeroed first, so it must not share memory
        // with either input.
        InitInt128(result);
        Porcupine.Int128* word = value;
        uint remaining;
        int resultDistance;
        int otherDistance = (int)((byte*)other - (byte*)value);
        resultDistance = (int)((byte*)result - (byte*)value);

        remaining = 4u;
        do
        {
            *(int*)((byte*)word + resultDistance) = *(int*)((byte*)word + otherDistance) ^ *(int*)word;
            word = (Porcupine.Int128*)((byte*)word + 4);
            remaining = remaining - 1u;
        }
        while (remaining > 0u);

        return result;
    }

    /// <summary>
    /// True only when all four words match. The one-byte marshalling gives callers a single-byte
    /// boolean.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Int128Equals(Porcupine.Int128* value, Porcupine.Int128* other)
    {
        int equal;
        if (*(((int*)value)) == *(((int*)other)) && *(((int*)value) + 1) == *(((int*)other) + 1) && *(((int*)value) + 2) == *(((int*)other) + 2) && *(((int*)value) + 3) == *(((int*)other) + 3))
        {
            equal = 1;
        }
        else
        {
            equal = 0;
        }

        return (byte)equal != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Int128NotEquals(Porcupine.Int128* value, Porcupine.Int128* other)
    {
        return (byte)(!Int128Equals(value, other) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Compares unsigned words from word 3 (the most significant) down, and the first differing
    /// word decides. Example: value words [0,0,0,1] against other [5,0,0,0] gives false at word 3,
    /// because 1 &gt; 0. Equal values give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Int128LessThan(Porcupine.Int128* value, Porcupine.Int128* other)
    {
        Porcupine.Int128* word;

        int wordIndex = 3;
        word = (Porcupine.Int128*)((byte*)value + 12);
        uint left, right;
        int distance = (int)((byte*)other - (byte*)value);
        do
        {
            left = (uint)(*(int*)word);
            right = (uint)(*(int*)((byte*)word + distance));
            if (left < right)
            {
                return true;
            }

            if (right < left)
            {
                return false;
            }

            wordIndex = wordIndex - 1;
            word = (Porcupine.Int128*)((byte*)word - 4);
        }
        while (wordIndex >= 0);

        return false;
    }

    /// <summary>
    /// a &gt; b is worked out as b &lt; a.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Int128GreaterThan(Porcupine.Int128* value, Porcupine.Int128* other)
    {
        return Int128LessThan(other, value);
    }

    /// <summary>
    /// value &lt;= other is worked out as not (other &lt; value).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Int128LessOrEqual(Porcupine.Int128* value, Porcupine.Int128* other)
    {
        return (byte)(!Int128LessThan(other, value) ? 1 : 0) != 0;
    }

    /// <summary>
    /// value &gt;= other is worked out as not (value &lt; other).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Int128GreaterOrEqual(Porcupine.Int128* value, Porcupine.Int128* other)
    {
        return (byte)(!Int128LessThan(value, other) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Copies 64 bytes into 16 words in machine order, with no byte swapping.
    /// </summary>
    internal static unsafe void LoadMd5Block(byte* bytes, uint* longWords)
    {
        *(((int*)longWords)) = *(((int*)bytes));
        *(((int*)longWords) + 1) = *(((int*)bytes) + 1);
        *(((int*)longWords) + 2) = *(((int*)bytes) + 2);
        *(((int*)longWords) + 3) = *(((int*)bytes) + 3);
        *(((int*)longWords) + 4) = *(((int*)bytes) + 4);
        *(((int*)longWords) + 5) = *(((int*)bytes) + 5);
        *(((int*)longWords) + 6) = *(((int*)bytes) + 6);
        *(((int*)longWords) + 7) = *(((int*)bytes) + 7);
        *(((int*)longWords) + 8) = *(((int*)bytes) + 8);
        *(((int*)longWords) + 9) = *(((int*)bytes) + 9);
        *(((int*)longWords) + 10) = *(((int*)bytes) + 10);
        *(((int*)longWords) + 11) = *(((int*)bytes) + 11);
        *(((int*)longWords) + 12) = *(((int*)bytes) + 12);
        *(((int*)longWords) + 13) = *(((int*)bytes) + 13);
        *(((int*)longWords) + 14) = *(((int*)bytes) + 14);
        *(((int*)longWords) + 15) = *(((int*)bytes) + 15);
    }

    /// <summary>
    /// Takes bits of c where b has a 1 and bits of d where b has a 0. It adds x, magic and a,
    /// rotates the sum left by rotate using the same expression as RotateLeft, and adds b.
    /// </summary>
    internal static uint Md5StepF(uint a, uint b, uint c, uint d, uint x, byte rotate, uint magic)
    {
        a = ((~b & d) | (b & c)) + x + magic + a;
        return ((a >> (32 - rotate)) | (a << rotate)) + b;
    }

    /// <summary>
    /// Runs 16 F steps over message words 0..15 in order, with the rotation amounts 7, 12, 17, 22
    /// repeating. The roles cycle A, D, C, B, and each step's output feeds the next. result
    /// receives the four state words after the last step; the starting digest words are not added
    /// back in here.
    /// </summary>
    internal static unsafe Porcupine.Int128* Md5RoundF(Porcupine.Int128* result, Porcupine.Int128* digest, uint* ints)
    {
        uint wordD, wordC, wordA;

        uint wordB = ((uint)(*(((int*)((byte*)digest + 4)))));
        wordC = ((uint)(*(((int*)((byte*)digest + 8)))));
        wordD = ((uint)(*(((int*)((byte*)digest + 12)))));
        wordA = Md5StepF(((uint)(*(((int*)digest)))), wordB, wordC, wordD, ((uint)(*(((int*)ints)))), 7, 0xd76aa478);
        wordD = Md5StepF(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 4))))), 12, 0xe8c7b756);
        wordC = Md5StepF(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 8))))), 17, 0x242070db);
        wordB = Md5StepF(wordB, wordC, wordD, wordA, ((uint)(*(((int*)((byte*)ints + 12))))), 22, 0xc1bdceee);
        wordA = Md5StepF(wordA, wordB, wordC, wordD, ((uint)(*(((int*)((byte*)ints + 16))))), 7, 0xf57c0faf);
        wordD = Md5StepF(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 20))))), 12, 0x4787c62a);
        wordC = Md5StepF(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 24))))), 17, 0xa8304613);
        wordB = Md5StepF(wordB, wordC, wordD, wordA, ((uint)(*(((int*)((byte*)ints + 28))))), 22, 0xfd469501);
        wordA = Md5StepF(wordA, wordB, wordC, wordD, ((uint)(*(((int*)((byte*)ints + 32))))), 7, 0x698098d8);
        wordD = Md5StepF(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 36))))), 12, 0x8b44f7af);
        wordC = Md5StepF(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 40))))), 17, 0xffff5bb1);
        wordB = Md5StepF(wordB, wordC, wordD, wordA, ((uint)(*(((int*)((byte*)ints + 44))))), 22, 0x895cd7be);
        wordA = Md5StepF(wordA, wordB, wordC, wordD, ((uint)(*(((int*)((byte*)ints + 48))))), 7, 0x6b901122);
        wordD = Md5StepF(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 52))))), 12, 0xfd987193);
        wordC = Md5StepF(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 56))))), 17, 0xa679438e);
        *(((int*)result)) = ((int)(wordA));
        *(((int*)result) + 1) = ((int)(Md5StepF(wordB, wordC, wordD, wordA, ((uint)(*(((int*)((byte*)ints + 60))))), 22, 0x49b40821)));
        *(((int*)result) + 2) = ((int)(wordC));
        *(((int*)result) + 3) = ((int)(wordD));
        return result;
    }

    /// <summary>
    /// Takes bits of b where d has a 1 and bits of c where d has a 0, then adds, rotates and adds b
    /// the same way as Md5StepF.
    /// </summary>
    internal static uint Md5StepG(uint a, uint b, uint c, uint d, uint x, byte rotate, uint magic)
    {
        a = ((~d & c) | (b & d)) + x + magic + a;
        return ((a >> (32 - rotate)) | (a << rotate)) + b;
    }

    /// <summary>
    /// Runs 16 G steps. Step i reads message word (1+5i) mod 16, giving 1, 6, 11, 0, 5, ... and
    /// ending at 12 (byte offset 48). The rotation amounts 5, 9, 14, 20 repeat. As in Md5RoundF,
    /// result holds the state after the steps without the starting digest added.
    /// </summary>
    internal static unsafe Porcupine.Int128* Md5RoundG(Porcupine.Int128* result, Porcupine.Int128* digest, uint* ints)
    {
        uint wordD, wordC, wordA;

        uint wordB = ((uint)(*(((int*)((byte*)digest + 4)))));
        wordC = ((uint)(*(((int*)((byte*)digest + 8)))));
        wordD = ((uint)(*(((int*)((byte*)digest + 12)))));
        wordA = Md5StepG(((uint)(*(((int*)digest)))), wordB, wordC, wordD, ((uint)(*(((int*)((byte*)ints + 4))))), 5, 0xf61e2562);
        wordD = Md5StepG(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 24))))), 9, 0xc040b340);
        wordC = Md5StepG(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 44))))), 14, 0x265e5a51);
        wordB = Md5StepG(wordB, wordC, wordD, wordA, ((uint)(*(((int*)ints)))), 20, 0xe9b6c7aa);
        wordA = Md5StepG(wordA, wordB, wordC, wordD, ((uint)(*(((int*)((byte*)ints + 20))))), 5, 0xd62f105d);
        wordD = Md5StepG(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 40))))), 9, 0x02441453);
        wordC = Md5StepG(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 60))))), 14, 0xd8a1e681);
        wordB = Md5StepG(wordB, wordC, wordD, wordA, ((uint)(*(((int*)((byte*)ints + 16))))), 20, 0xe7d3fbc8);
        wordA = Md5StepG(wordA, wordB, wordC, wordD, ((uint)(*(((int*)((byte*)ints + 36))))), 5, 0x21e1cde6);
        wordD = Md5StepG(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 56))))), 9, 0xc33707d6);
        wordC = Md5StepG(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 12))))), 14, 0xf4d50d87);
        wordB = Md5StepG(wordB, wordC, wordD, wordA, ((uint)(*(((int*)((byte*)ints + 32))))), 20, 0x455a14ed);
        wordA = Md5StepG(wordA, wordB, wordC, wordD, ((uint)(*(((int*)((byte*)ints + 52))))), 5, 0xa9e3e905);
        wordD = Md5StepG(wordD, wordA, wordB, wordC, ((uint)(*(((int*)((byte*)ints + 8))))), 9, 0xfcefa3f8);
        wordC = Md5StepG(wordC, wordD, wordA, wordB, ((uint)(*(((int*)((byte*)ints + 28))))), 14, 0x676f02d9);
        *(((int*)result)) = ((int)(wordA));
        *(((int*)result) + 1) = ((int)(Md5StepG(wordB, wordC, wordD, wordA, ((uint)(*(((int*)((byte*)ints + 48))))), 20, 0x8d2a4c8a)));
        *(((int*)result) + 2) = ((int)(wordC));
        *(((int*)result) + 3) = ((int)(wordD));
        return result;
    }

    /// <summary>
    /// Mixes b, c and d by XOR, then adds, rotates and adds b in the same way as the other step
    /// functions.
    /// </summary>
    internal static uint Md5StepH(uint a, uint b, uint c, uint d, uint x, byte rotate, uint magic)
    {
        a = (b ^ c ^ d) + x + magic + a;
        return ((a >> (32 - rotate)) | (a << rotate)) + b;
    }
}
