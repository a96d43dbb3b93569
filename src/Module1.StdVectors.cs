using Porcupine;

// std::vector of Int128 (std.rg), of bytes (std.rv), of NuXFiles.Path (std.my) and the string
// stream buffer teardown (std.na over std.de). Vectors: first at +0, last at +4, end of storage
// at +8. A Path is a pointer to its zero-terminated text at +0 and the text's length at +4.
internal unsafe partial class Module1
{
    /// <summary>
    /// Resize: a smaller _Newsize drops the tail, a larger one appends zeroed elements.
    /// </summary>
    static void Int128Vector_Resize(std.rg* handle, uint _Newsize)
    {
        uint size = Int128Vector_GetSize(handle);
        if (_Newsize < size)
        {
            *(int*)((int)handle + 4) = *(int*)handle + (int)(_Newsize * 16u);
        }
        else if (size < _Newsize)
        {
            Int128 zero = new Int128();
            Int128Vector_ReserveAdditional(handle, _Newsize - size);
            FillInt128Range((Int128*)(*(int*)((int)handle + 4)), _Newsize - size, &zero, ((std.rh*)((int)handle + 12)));
            *(int*)((int)handle + 4) = *(int*)handle + (int)(_Newsize * 16u);
        }
    }

    /// <summary>
    /// Makes room for _Count more elements. Storage is reallocated only when size + _Count passes
    /// the capacity, to the size Int128Vector_ComputeGrowth picks; the elements are copied over and the old block freed.
    /// </summary>
    static void Int128Vector_ReserveAdditional(std.rg* handle, uint _Count)
    {
        uint size = Int128Vector_GetSize(handle);
        if (Int128Vector_GetCapacity(handle) < size + _Count)
        {
            uint capacity = Int128Vector_ComputeGrowth(handle, size + _Count);
            Int128* ptr = Int128Allocator_Allocate(((std.rh*)((int)handle + 12)), capacity);
            Int128Vector_MoveElements(handle, (Int128*)(*(int*)handle), (Int128*)(*(int*)((int)handle + 4)), ptr);
            if (*(int*)handle != 0)
            {
                Int128Allocator_Deallocate(((std.rh*)((int)handle + 12)), (Int128*)(*(int*)handle), Int128Vector_GetCapacity(handle));
            }
            *(int*)handle = (int)ptr;
            *(int*)((int)handle + 4) = (int)ptr + (int)(size * 16u);
            *(int*)((int)handle + 8) = (int)ptr + (int)(capacity * 16u);
        }
    }

    static void eps(std.rh* _Alval, Int128* _Pdest, Int128* _Src)
    {
        if (_Pdest != null)
        {
            memmove(_Pdest, _Src, 16);
        }
    }

    static Int128* AllocateInt128s(uint _Count, int b)
    {
        return (Int128*)@new(_Count * 16u);
    }

    static void UninitializedFillInt128(Int128* _First, uint _Count, Int128* _Pval, std.rh* _Al, int b, std._Nonscalar_ptr_iterator_tag tag)
    {
        for (; 0 < _Count; _Count--, _First = (Int128*)((int)_First + 16))
        {
            eps(_Al, _First, _Pval);
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest element by element and returns the end of the copy.
    /// </summary>
    static Int128* UninitializedCopyInt128(Int128* _First, Int128* _Last, Int128* _Dest, std.rh* _Al, int b, std._Nonscalar_ptr_iterator_tag tag)
    {
        for (; _First != _Last; _First = (Int128*)((int)_First + 16), _Dest = (Int128*)((int)_Dest + 16))
        {
            eps(_Al, _Dest, _First);
        }
        return _Dest;
    }

    /// <summary>
    /// Containers without iterator tracking have no iterators to hand over.
    /// </summary>
    static void ContainerBase_SwapAll(std._Container_base0* handle, std._Container_base0* _Right)
    {
    }

    /// <summary>
    /// Resize of a byte vector: a larger _Newsize pads with zero bytes, growing the storage by half
    /// its capacity (or to _Newsize when that is more); a smaller one drops the tail.
    /// </summary>
    internal static void StdByteVector_Resize(std.rv* v, uint _Newsize)
    {
        uint size = (uint)(*(int*)((byte*)v + 4) - *(int*)v);
        uint capacity = (uint)(*(int*)((byte*)v + 8) - *(int*)v);
        if (capacity < _Newsize)
        {
            capacity = capacity + (capacity >> 1) < _Newsize ? _Newsize : capacity + (capacity >> 1);
            byte* ptr = (byte*)@new(capacity);
            memmove(ptr, (void*)(*(int*)v), size);
            delete((void*)(*(int*)v));
            *(int*)v = (int)ptr;
            *(int*)((byte*)v + 8) = (int)ptr + (int)capacity;
        }
        for (; size < _Newsize; size++)
        {
            *(byte*)(*(int*)v + (int)size) = 0;
        }
        *(int*)((byte*)v + 4) = *(int*)v + (int)_Newsize;
    }

    /// <summary>
    /// Writes x into [first, last), lowest byte first.
    /// </summary>
    internal static void writeLittleInt32(byte* first, byte* last, int x)
    {
        for (; first != last; first++, x >>= 8)
        {
            *first = (byte)x;
        }
    }

    internal static void StdByteVector_Tidy(std.rv* v)
    {
        if (*(int*)v != 0)
        {
            delete((void*)(*(int*)v));
        }
        *(int*)v = 0;
        *(int*)((byte*)v + 4) = 0;
        *(int*)((byte*)v + 8) = 0;
    }

    /// <summary>
    /// Copies other into a: the text, with its zero, goes into new memory.
    /// </summary>
    internal static void Path_Construct(NuXFiles.Path* a, NuXFiles.Path* other)
    {
        int length = *(int*)((byte*)other + 4);
        void* text = @new((uint)length + 1u);
        memmove(text, (void*)(*(int*)other), (uint)length + 1u);
        *(int*)a = (int)text;
        *(int*)((byte*)a + 4) = length;
    }

    internal static void PathAllocator_DestroyElement(std.ne* a, NuXFiles.Path* _Ptr)
    {
        delete((void*)(*(int*)_Ptr));
    }

    /// <summary>
    /// Copy-constructs each Path of [_First, _Last) at _Dest onwards; returns the end of the copy.
    /// </summary>
    internal static NuXFiles.Path* doy(NuXFiles.Path* _First, NuXFiles.Path* _Last, NuXFiles.Path* _Dest, std.ne* _Al, int b, std._Nonscalar_ptr_iterator_tag tag)
    {
        for (; _First != _Last; _First = (NuXFiles.Path*)((int)_First + 8), _Dest = (NuXFiles.Path*)((int)_Dest + 8))
        {
            PathAllocator_Construct(_Al, _Dest, _First);
        }
        return _Dest;
    }

    internal static NuXFiles.Path* AllocatePaths(uint _Count, uint b)
    {
        return (NuXFiles.Path*)@new(_Count * 8u);
    }

    /// <summary>
    /// Compares the two texts byte by byte as unsigned; 0 when they are equal.
    /// </summary>
    internal static int Path_Compare(NuXFiles.Path* a, NuXFiles.Path* other)
    {
        byte* p = (byte*)(*(int*)a);
        byte* q = (byte*)(*(int*)other);
        while (*p != 0 && *p == *q)
        {
            p++;
            q++;
        }
        return *p - *q;
    }

    // Stream buffer areas: get first +8, get next +12, get end +16, put first +20, put next +24,
    // put end +28.
    internal static sbyte* StreamBuffer_Eback(std.de* a)
    {
        return (sbyte*)(*(int*)((byte*)a + 8));
    }

    internal static sbyte* StreamBuffer_Pptr(std.de* a)
    {
        return (sbyte*)(*(int*)((byte*)a + 24));
    }

    internal static sbyte* StreamBuffer_Egptr(std.de* a)
    {
        return (sbyte*)(*(int*)((byte*)a + 16));
    }

    internal static sbyte* StreamBuffer_Epptr(std.de* a)
    {
        return (sbyte*)(*(int*)((byte*)a + 28));
    }

    internal static void StreamBuffer_Setg(std.de* a, uint _First, uint _Next, int _Last)
    {
        *(uint*)((byte*)a + 8) = _First;
        *(uint*)((byte*)a + 12) = _Next;
        *(int*)((byte*)a + 16) = _Last;
    }

    internal static void StreamBuffer_Setp(std.de* a, uint _First, uint _Last)
    {
        *(uint*)((byte*)a + 20) = _First;
        *(uint*)((byte*)a + 24) = _First;
        *(uint*)((byte*)a + 28) = _Last;
    }
}
