using NEd;

// Reference-counted strings (rcString, 36 bytes: vtable +0, count +4, the ct of the text and its
// terminating zero at +8, so +28 is the length plus one) and the refString list fc (data pointer
// +0, 16 inline holders at +4, count +68, capacity +72).
internal unsafe partial class Module1
{
    static int rcStringVtable;

    /// <summary>The one-slot vtable of rcString (the deleting destructor), made once, never freed.</summary>
    static rcString* InitRcString(rcString* self)
    {
        if (rcStringVtable == 0)
        {
            int* table = (int*)@new(4u);
            *table = (int)(delegate*<void*, uint, void*>)&rcStringDestroy;
            rcStringVtable = (int)table;
        }
        *(int*)self = rcStringVtable;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    static void* rcStringDestroy(void* self, uint flags)
    {
        ByteArray_Destruct((ct*)((byte*)self + 8));
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }

    internal static rcString* RcString_Construct(rcString* self, sbyte* cstring)
    {
        sbyte* end = cstring;
        while (*end != 0)
        {
            end++;
        }
        InitRcString(self);
        ByteArray_Construct((ct*)((byte*)self + 8), (uint)(end - cstring) + 1u, cstring);
        return self;
    }

    internal static rcString* RcString_Construct(rcString* self, sbyte character)
    {
        sbyte* text = stackalloc sbyte[2];
        text[0] = character;
        text[1] = 0;
        return RcString_Construct(self, text);
    }

    internal static rcString* RcString_Construct(rcString* self, rcString* source)
    {
        InitRcString(self);
        ByteArray_Construct((ct*)((byte*)self + 8), (ct*)((byte*)source + 8));
        return self;
    }

    /// <summary>
    /// The string an append may change: a string held by others too is first replaced in this
    /// holder by a copy of its own (RefString_CloneString), so the other holders keep the old text.
    /// </summary>
    internal static rcString* RefString_GetWritable(refString* self)
    {
        if (*(int*)(*(int*)self + 4) > 1)
        {
            refString copy;
            RefString_Construct(&copy, RefString_CloneString(self));
            RefString_Assign(self, &copy);
            RefString_Destruct(&copy);
        }
        return *(rcString**)self;
    }

    internal static void RcString_Append(rcString* self, sbyte character)
    {
        sbyte* text = stackalloc sbyte[2];
        text[0] = character;
        text[1] = 0;
        RcString_Append(self, text);
    }

    /// <summary>Compares like strcmp: 0 when the text equals cstring.</summary>
    internal static int RcString_Compare(rcString* self, sbyte* cstring)
    {
        byte* text = (byte*)RcString_GetChars(self);
        byte* other = (byte*)cstring;
        while (*text == *other && *text != 0)
        {
            text++;
            other++;
        }
        return *text - *other;
    }

    internal static int RcString_Compare(int self, sbyte* cstring)
    {
        return RcString_Compare((rcString*)self, cstring);
    }

    /// <summary>
    /// Moves the holders in use (count at +68) to a new heap array of that capacity (made like
    /// new refString[capacity], its length stored before it, as DestroyRefStringArray expects), then releases the
    /// earlier array (DeleteRefStringArray) or empties the inline holders, and stores the capacity at +72.
    /// </summary>
    internal static void RefStringList_MoveToHeapBuffer(fc* self, uint capacity)
    {
        int* block = (int*)@new(capacity * 4u + 4u);
        *block = (int)capacity;
        refString* array = (refString*)(block + 1);
        for (uint i = 0u; i < capacity; i++)
        {
            RefString_Construct((refString*)((byte*)array + i * 4u));
        }
        refString* data = *(refString**)self;
        uint count = (uint)*(int*)((byte*)self + 68);
        MoveRefStrings(array, data, count);
        if (data != (refString*)((byte*)self + 4))
        {
            DeleteRefStringArray(data);
        }
        else
        {
            for (uint i = 0u; i < count; i++)
            {
                RefString_Destruct((refString*)((byte*)data + i * 4u));
                RefString_Construct((refString*)((byte*)data + i * 4u));
            }
        }
        *(int*)self = (int)array;
        *(int*)((byte*)self + 72) = (int)capacity;
    }

    /// <summary>
    /// Deleting destructor of refString holders: with flag 2 an array whose length is stored in
    /// the 4 bytes before it (released last to first, then the block is freed with flag 1),
    /// otherwise one holder (DestroyRefString).
    /// </summary>
    internal static void* DestroyRefStringArray(refString* array, uint flags)
    {
        if ((flags & 2u) == 0u)
        {
            return DestroyRefString(array, flags);
        }
        int* block = (int*)array - 1;
        for (int i = *block; i > 0; i--)
        {
            DestroyRefString((refString*)((byte*)array + (i - 1) * 4), 0u);
        }
        if ((flags & 1u) != 0u)
        {
            delete(block);
        }
        return block;
    }
}
