// Heap moves of the small-buffer arrays ct (bytes) and pg (pointers).
internal unsafe partial class Module1
{
    /// <summary>
    /// Moves the bytes in use (count at +20) into a new heap block of the given capacity, frees an
    /// earlier heap block (ByteArray_Destruct leaves the inline buffer alone) and stores the capacity at +24.
    /// </summary>
    internal static void ByteArray_MoveToHeapBuffer(ct* a, uint capacity)
    {
        sbyte* block = AllocateByteElements(capacity);
        CopyByteElements(block, (sbyte*)*(int*)a, (uint)*(int*)((byte*)a + 20));
        ByteArray_Destruct(a);
        *(int*)a = (int)block;
        *(int*)((byte*)a + 24) = (int)capacity;
    }

    /// <summary>
    /// The same for pg: count at +68, capacity at +72.
    /// </summary>
    internal static void Array_MoveToHeapBuffer(pg* array, uint capacity)
    {
        void** block = AllocateElements(capacity);
        CopyElements(block, *(void***)array, *(uint*)((byte*)array + 68));
        Array_Destruct(array);
        *(void***)array = block;
        *(uint*)((byte*)array + 72) = capacity;
    }
}
