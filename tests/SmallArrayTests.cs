/*
 * Tests two small-buffer arrays, ct in a 28-byte block and pg in a 76-byte block. The first word
 * is the data pointer: it points 4 bytes into the object while the elements fit inline and to a
 * heap block otherwise. The test reads ct's count at offset 20 and capacity at offset 24 directly
 * to see when storage moves between the inline area and the heap, and when it stays put. Each
 * array is destructed before its block is deleted.
 */
using Xunit;

public unsafe class SmallArrayTests
{
    static int Count(ct* a) => *(int*)((byte*)a + 20);
    static int Capacity(ct* a) => *(int*)((byte*)a + 24);

    [Fact]
    public void SmallBufferArrays()
    {
        var bytes = stackalloc sbyte[40];
        for (int i = 0; i < 40; i++) bytes[i] = (sbyte)(i + 1);
        var a = (ct*)Module1.@new(28);
        Module1.ByteArray_Construct(a, 40u, bytes);
        Assert.Equal(40u, Module1.ByteArray_GetSize(a));
        for (int i = 0; i < 40; i++) Assert.Equal(bytes[i], *Module1.ByteArray_GetAt(a, (uint)i));

        var b = (ct*)Module1.@new(28);
        Module1.ByteArray_Construct(b, 16u);
        Module1.ByteArray_EnsureSize(b, 40u);
        // EnsureSize with 40 on a capacity of 16 gives a capacity of 64.
        Assert.Equal(64, Capacity(b));
        Module1.ByteArray_WriteAt(b, 0u, a);
        Module1.ByteArray_SetSizeExactly(b, 10u);
        Assert.Equal((int)((byte*)b + 4), *(int*)b);
        // Shrinking to 10 brings the data back inline at offset 4 with a capacity of 16, while the
        // first 10 copied bytes stay.
        Assert.Equal(16, Capacity(b));
        for (int i = 0; i < 10; i++) Assert.Equal(bytes[i], *Module1.ByteArray_GetAt(b, (uint)i));

        // ByteArray_WriteAt appends one ct to another.
        Module1.ByteArray_WriteAt(b, Module1.ByteArray_GetLength(b), a);
        Assert.Equal(50u, Module1.ByteArray_GetCount(b));
        for (int i = 0; i < 40; i++) Assert.Equal(bytes[i], *Module1.ByteArray_GetAt(b, (uint)(10 + i)));

        var c = (ct*)Module1.@new(28);
        Module1.ByteArray_Construct(c, a);
        *Module1.ByteArray_GetAt(a, 0u) = 99;
        Assert.Equal(40, Count(c));
        Assert.Equal((sbyte)1, *Module1.ByteArray_GetData(c));
        // The copy has its own storage: changing a[0] to 99 leaves c's first byte at 1, and the
        // two data pointers differ.
        Assert.NotEqual((int)Module1.ByteArray_GetData(a), (int)Module1.ByteArray_GetData(c));

        var p = (pg*)Module1.@new(76);
        Module1.Array_Construct(p, 0u);
        Module1.Array_SetSizeExactly(p, 20u);
        for (uint i = 0; i < 20u; i++) *Module1.Array_GetAt(p, i) = (void*)(i + 100u);
        Module1.Array_SetSizeExactly(p, 5u);
        // Growing to 20 and then shrinking to 5 returns pg's data to its inline area while keeping
        // the first 5 values.
        Assert.Equal((int)((byte*)p + 4), (int)Module1.Array_GetData(p));
        for (uint i = 0; i < 5u; i++) Assert.Equal((int)(i + 100u), (int)*Module1.Array_GetAt(p, i));

        Module1.ByteArray_Destruct(a); Module1.ByteArray_Destruct(b); Module1.ByteArray_Destruct(c); Module1.Array_Destruct(p);
        Module1.delete(a); Module1.delete(b); Module1.delete(c); Module1.delete(p);
    }

    [Fact]
    public void HeapToHeapMovesKeepTheElementsInUse()
    {
        // ByteArray_SetSizeExactly to 20 then 30: the bytes move from one heap block to the next.
        var a = (ct*)Module1.@new(28);
        Module1.ByteArray_Construct(a, 20u);
        for (uint i = 0; i < 20u; i++) *Module1.ByteArray_GetAt(a, i) = (sbyte)i;
        int first = *(int*)a;
        Module1.ByteArray_SetSizeExactly(a, 30u);
        Assert.NotEqual(first, *(int*)a);
        // SetSizeExactly allocates exactly the size asked for, so the capacity is 30, not a
        // rounded-up amount.
        Assert.Equal(30, Capacity(a));
        for (uint i = 0; i < 20u; i++) Assert.Equal((sbyte)i, *Module1.ByteArray_GetAt(a, i));
        // Shrinking to 18 stays on the heap with the first 18 bytes; ByteArray_EnsureSize never shrinks.
        Module1.ByteArray_SetSizeExactly(a, 18u);
        // 18 is still above the inline 16, so the data stays on a heap block sized exactly 18.
        Assert.Equal(18, Capacity(a));
        Assert.NotEqual((int)((byte*)a + 4), *(int*)a);
        for (uint i = 0; i < 18u; i++) Assert.Equal((sbyte)i, *Module1.ByteArray_GetAt(a, i));
        Module1.ByteArray_EnsureSize(a, 3u);
        Assert.Equal(18, Count(a));
        Module1.ByteArray_Destruct(a);

        var p = (pg*)Module1.@new(76);
        Module1.Array_Construct(p, 17u);
        for (uint i = 0; i < 17u; i++) *Module1.Array_GetAt(p, i) = (void*)(i * 3u);
        Module1.Array_SetSizeExactly(p, 40u);
        // The word at offset 72 of pg reads 40 after the resize.
        Assert.Equal(40u, *(uint*)((byte*)p + 72));
        for (uint i = 0; i < 17u; i++) Assert.Equal((int)(i * 3u), (int)*Module1.Array_GetAt(p, i));
        Module1.Array_Destruct(p);
        Module1.delete(a); Module1.delete(p);
    }
}
