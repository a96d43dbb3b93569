// Element helpers of the vectors of counted references: jb, Native tracer and object vectors,
// NEd.se/sf arrays and NEd.ed lists. Elements are holders of 4 bytes (one counted pointer) or of
// 8 bytes (a counted pointer at +0 and a word at +4 that is copied along). Slots past a vector's
// length are raw memory: a new block constructs only the elements it is given.
internal unsafe partial class Module1
{
    /// <summary>
    /// Copy-constructs count elements of `words` 4-byte words from source into raw destination
    /// slots: word 0 gains a reference, the others are copied.
    /// </summary>
    static void ConstructHolders(int count, int words, int* source, int* destination)
    {
        for (int i = 0; i < count * words; i += words)
        {
            if (source[i] != 0)
            {
                IncrementReferenceCount((int*)(source[i] + 4));
            }
            for (int w = 0; w < words; w++)
            {
                destination[i + w] = source[i + w];
            }
        }
    }

    static void NullHolders(int count, int words, int* array, int offset)
    {
        for (int i = offset * words; i < (offset + count) * words; i++)
        {
            array[i] = 0;
        }
    }

    /// <summary>
    /// A new block of newCapacity elements holding array[0, index), then the count inserted
    /// elements, then array[index, length). The old block is left to the caller to release.
    /// </summary>
    static int* InsertIntoNewBlock(int newCapacity, int length, int* array, int count, int* insert, int index, int words)
    {
        int* block = (int*)@new((uint)(newCapacity * words * 4));
        ConstructHolders(index, words, array, block);
        ConstructHolders(count, words, insert, block + index * words);
        ConstructHolders(length - index, words, array + index * words, block + (index + count) * words);
        return block;
    }

    static int* CopyIntoNewBlock(int newDestinationLength, int sourceLength, int* source, int words)
    {
        int* block = (int*)@new((uint)(newDestinationLength * words * 4));
        ConstructHolders(sourceLength, words, source, block);
        return block;
    }

    // jb: 4-byte rcFileSystemPath holders.

    internal static void csu(int count, NEd.ia* array, int offset)
    {
        NullHolders(count, 1, (int*)array, offset);
    }

    internal static NEd.ia* InsertFileSystemPathsIntoNewBlock(int newCapacity, int oldCapacity, int length, NEd.ia* array, int count, NEd.ia* insert, int index)
    {
        NEd.ia* block = (NEd.ia*)InsertIntoNewBlock(newCapacity, length, (int*)array, count, (int*)insert, index, 1);
        DeleteFileSystemPathArray(length, array);
        return block;
    }

    internal static void ctc(int newDestinationLength, int sourceLength, NEd.ia* source, NEd.ia** destination)
    {
        *destination = (NEd.ia*)CopyIntoNewBlock(newDestinationLength, sourceLength, (int*)source, 1);
    }

    /// <summary>
    /// Inserts one element through the five-argument form, with a view (data pointer at +8) on it.
    /// </summary>
    internal static void FileSystemPathVector_Insert(NEd.jb* a, int index, NEd.ia* insert)
    {
        int* view = stackalloc int[3];
        view[2] = (int)insert;
        FileSystemPathVector_Insert(a, index, 1, (NEd.jg*)view, 0);
    }

    // Tracer vector: 8-byte tracer references (counted object at +0, interface at +4).

    internal static Native.TracerReference* TracerReference_Assign(Native.TracerReference* reference, Native.TracerReference* other)
    {
        AssignRefCountedPointer((Native.RefCountedPointer*)reference, (Native.RefCounted*)*(int*)other);
        *(int*)((byte*)reference + 4) = *(int*)((byte*)other + 4);
        return reference;
    }

    internal static void ConstructTracerRange(int count, int array, int offset)
    {
        NullHolders(count, 2, (int*)array, offset);
    }

    internal static Native.TracerReference* eji(int newCapacity, int oldCapacity, int length, int array, int count, Native.TracerReference* insert, int index)
    {
        Native.TracerReference* block = (Native.TracerReference*)InsertIntoNewBlock(newCapacity, length, (int*)array, count, (int*)insert, index, 2);
        DeleteTracerArray(length, (Native.TracerReference*)array);
        return block;
    }

    internal static void ejx(int newDestinationLength, int sourceLength, Native.TracerReference* source, Native.TracerReference** destination)
    {
        *destination = (Native.TracerReference*)CopyIntoNewBlock(newDestinationLength, sourceLength, (int*)source, 2);
    }

    // Object vector: 4-byte object holders.

    internal static void ConstructObjectRange(int count, int array, int offset)
    {
        NullHolders(count, 1, (int*)array, offset);
    }

    internal static Native.ObjectPointer* InsertObjectsIntoNewBlock(int newCapacity, int oldCapacity, int length, int array, int count, Native.ObjectPointer* insert, int index)
    {
        Native.ObjectPointer* block = (Native.ObjectPointer*)InsertIntoNewBlock(newCapacity, length, (int*)array, count, (int*)insert, index, 1);
        DeleteObjectArray(length, (Native.ObjectPointer*)array);
        return block;
    }

    internal static void CopyObjectsIntoNewBlock(int newDestinationLength, int sourceLength, Native.ObjectPointer* source, Native.ObjectPointer** destination)
    {
        *destination = (Native.ObjectPointer*)CopyIntoNewBlock(newDestinationLength, sourceLength, (int*)source, 1);
    }

    internal static void InsertObject(Native.ObjectVector* vector, int index, Native.ObjectPointer* insert)
    {
        int* view = stackalloc int[3];
        view[2] = (int)insert;
        InsertObjectRange(vector, index, 1, (Native.ObjectArrayView*)view, 0);
    }

    // se: refString holders; sf: bytes.

    internal static void CopyRefStringsIntoNewBlock(int newDestinationLength, int sourceLength, NEd.refString* source, NEd.refString** destination)
    {
        *destination = (NEd.refString*)CopyIntoNewBlock(newDestinationLength, sourceLength, (int*)source, 1);
    }

    internal static void CopyBytesIntoNewBlock(int newDestinationLength, int sourceLength, byte* source, byte** destination)
    {
        byte* block = (byte*)@new((uint)newDestinationLength);
        CopyByteElements((sbyte*)block, (sbyte*)source, (uint)sourceLength);
        *destination = block;
    }

    internal static NEd.refString* eww(int newCapacity, int oldCapacity, int length, NEd.refString* array, int count, NEd.refString* insert, int index)
    {
        NEd.refString* block = (NEd.refString*)InsertIntoNewBlock(newCapacity, length, (int*)array, count, (int*)insert, index, 1);
        DeleteRefStringArray(length, array);
        return block;
    }

    internal static void ReserveRefStringVector(NEd.se* array, int capacity)
    {
        Reserve(array, capacity);
    }

    internal static void ewq(int count, int array, int offset)
    {
        NullHolders(count, 1, (int*)array, offset);
    }

    internal static void ewr(int count, int array, int offset)
    {
        DestroyRefStrings(count, (NEd.refString*)array, offset);
    }

    internal static void* DestroyRefStringElement(NEd.refString* value, uint flags)
    {
        return DestroyRefString(value, flags);
    }

    internal static void InsertRefString(NEd.se* array, int index, NEd.refString* insert)
    {
        int* view = stackalloc int[3];
        view[2] = (int)insert;
        InsertElements(array, index, 1, (NEd.sl*)view, 0);
    }

    internal static NEd.sr* ewb(NEd.sr* target, NEd.sf* objectPointer)
    {
        return InitReference(target, objectPointer);
    }

    internal static NEd.ok* ewf(NEd.ok* target, NEd.sr* objectReference)
    {
        return CopyReference(target, objectReference);
    }

    // ed list: 8-byte fl entries (counted pointer at +0, int at +4); length at +12, data at +16,
    // capacity at +20 and the GrowCapacity increment at +24, as in jb and the tracer vector.

    internal static void List_Insert(NEd.ed* list, int index, NEd.fl* insert)
    {
        int length = *(int*)((byte*)list + 12);
        int newCapacity = GrowCapacity(*(int*)((byte*)list + 20), *(int*)((byte*)list + 24), length + 1);
        NEd.fl* old = *(NEd.fl**)((byte*)list + 16);
        *(int**)((byte*)list + 16) = InsertIntoNewBlock(newCapacity, length, (int*)old, 1, (int*)insert, index, 2);
        for (int i = 0; i < length; i++)
        {
            Release((NEd.fl*)((byte*)old + i * 8));
        }
        delete((void*)old);
        *(int*)((byte*)list + 12) = length + 1;
        *(int*)((byte*)list + 20) = newCapacity;
    }

    /// <summary>
    /// Moves the tail down over the removed entries, then releases the last count entries.
    /// </summary>
    internal static void List_RemoveRange(NEd.ed* list, int index, int count)
    {
        int length = *(int*)((byte*)list + 12);
        byte* data = *(byte**)((byte*)list + 16);
        for (int i = index; i < length - count; i++)
        {
            Assign((NEd.fl*)(data + i * 8), (NEd.fl*)(data + (i + count) * 8));
        }
        for (int i = length - count; i < length; i++)
        {
            Release((NEd.fl*)(data + i * 8));
        }
        *(int*)((byte*)list + 12) = length - count;
    }

    internal static NEd.fh* CountedHolder_Assign(NEd.fh* reference, NEd.fh* other)
    {
        int target = *(int*)other;
        if (target != 0)
        {
            IncrementReferenceCount((int*)(target + 4));
        }
        int previous = *(int*)reference;
        *(int*)reference = target;
        ReleaseReference(previous);
        return reference;
    }
}
