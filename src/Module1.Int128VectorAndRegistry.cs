/*
 * Low-level helpers that work on raw memory laid out at fixed byte offsets. They cover two 16-step
 * hash rounds over a 16-word block, a growable vector of 16-byte Int128 values, byte-string
 * helpers, and ref-counted holders for global mutexes, events, registries and ciphers. The vector
 * keeps three pointers (first, last, end of storage) at offsets 0, 4 and 8 and an allocator at 12.
 * Append, Assign and ReleaseStorage must keep those three pointers consistent. The holders
 * increment a count at offset 4 of the held object and hand the old pointer to ReleaseReference.
 */
using System.Runtime.InteropServices;
using Porcupine;

internal unsafe partial class Module1
{
    /// <summary>
    /// Loads the four digest words at offsets 0, 4, 8 and 12, then runs 16 Md5StepH steps. The
    /// updated word cycles A, D, C, B. The message word index is 3*i+5 modulo 16 (5, 8, 11, 14, 1,
    /// ...), so each of the 16 words of ints is used once, and the rotations cycle through 4, 11,
    /// 16, 23. The four words after the round are written to result without adding the incoming
    /// digest back.
    /// </summary>
    static Int128* Md5RoundH(Int128* result,
  Int128* digest, uint* ints)
    {
        uint
  wordB = (uint)(*(int*)(((int)digest) + 4));
        uint
  wordC = (uint)(*(int*)(((int)digest) + 8));
        uint
  wordD = (uint)(*(int*)(((int)digest) + 12));
        uint
  wordA = Md5StepH((uint)(*(int*)((int)digest)), wordB, wordC, wordD, (uint)(*(int*)(((int)ints) + 20)), 4,
  4294588738);
        wordD = Md5StepH(wordD, wordA, wordB, wordC, (uint)(*(int*)(((int)ints) + 32)), 11, 2272392833);
        wordC = Md5StepH(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 44)), 16, 1839030562);
        wordB = Md5StepH(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 56)), 23, 4259657740);
        wordA = Md5StepH(wordA, wordB, wordC, wordD, (uint)(*(int*)(((int)ints) + 4)), 4, 2763975236);
        wordD = Md5StepH(wordD, wordA, wordB, wordC, (uint)(*(int*)(((int)ints) + 16)), 11, 1272893353);
        wordC = Md5StepH(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 28)), 16, 4139469664);
        wordB = Md5StepH(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 40)), 23, 3200236656);
        wordA = Md5StepH(wordA, wordB, wordC, wordD, (uint)(*(int*)(((int)ints) + 52)), 4, 681279174);
        wordD = Md5StepH(wordD, wordA, wordB, wordC, (uint)(*(int*)((int)ints)), 11, 3936430074);
        wordC = Md5StepH(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 12)), 16, 3572445317);
        wordB = Md5StepH(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 24)), 23, 76029189);
        wordA = Md5StepH(wordA, wordB, wordC, wordD, (uint)(*(int*)(((int)ints) + 36)), 4, 3654602809);
        wordD = Md5StepH(wordD, wordA, wordB, wordC, (uint)(*(int*)(((int)ints) + 48)), 11, 3873151461);
        wordC = Md5StepH(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 60)), 16, 530742520);
        *(int*)result = (int)wordA;
        *(int*)(((int)result) + 4) = (int)Md5StepH(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 8)), 23, 3299628645);
        *(int*)(((int)result) + 8) = (int)wordC;
        *(int*)(((int)result) + 0xC) = (int)wordD;
        return result;
    }

    /// <summary>
    /// Computes a + ((~d | b) ^ c) + x + magic, rotates the 32-bit sum left by rotate bits, and
    /// adds b. The additions wrap modulo 2^32 in the default unchecked context. For example, with
    /// rotate 6 the top 6 bits of sum move to the bottom.
    /// </summary>
    static uint emd(uint a, uint b, uint c, uint d, uint x,
  byte rotate, uint magic)
    {
        uint
  sum = (uint)(((~d | b) ^ c) + x + magic + a);
        return ((sum >> (32 - rotate)) | (sum << rotate)) + b;
    }

    /// <summary>
    /// Same shape as Md5RoundH but uses emd. The word index is 7*i modulo 16 (0, 7, 14, 5, 12, ...), so
    /// all 16 words are used once. Rotations cycle through 6, 10, 15, 21.
    /// </summary>
    static Int128* Md5RoundI(Int128* result,
  Int128* digest, uint* ints)
    {
        uint
  wordB = (uint)(*(int*)(((int)digest) + 4));
        uint
  wordC = (uint)(*(int*)(((int)digest) + 8));
        uint
  wordD = (uint)(*(int*)(((int)digest) + 0xC));
        uint
  wordA = emd((uint)(*(int*)((int)digest)), wordB, wordC, wordD, (uint)(*(int*)((int)ints)), 6,
  4096336452);
        wordD = emd(wordD, wordA, wordB, wordC, (uint)(*(int*)(((int)ints) + 28)), 10, 1126891415);
        wordC = emd(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 56)), 15, 2878612391);
        wordB = emd(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 20)), 21, 4237533241);
        wordA = emd(wordA, wordB, wordC, wordD, (uint)(*(int*)(((int)ints) + 48)), 6, 1700485571);
        wordD = emd(wordD, wordA, wordB, wordC, (uint)(*(int*)(((int)ints) + 12)), 10, 2399980690);
        wordC = emd(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 40)), 15, 4293915773);
        wordB = emd(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 4)), 21, 2240044497);
        wordA = emd(wordA, wordB, wordC, wordD, (uint)(*(int*)(((int)ints) + 32)), 6, 1873313359);
        wordD = emd(wordD, wordA, wordB, wordC, (uint)(*(int*)(((int)ints) + 60)), 10, 4264355552);
        wordC = emd(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 24)), 15, 2734768916);
        wordB = emd(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 52)), 21, 1309151649);
        wordA = emd(wordA, wordB, wordC, wordD, (uint)(*(int*)(((int)ints) + 16)), 6, 4149444226);
        wordD = emd(wordD, wordA, wordB, wordC, (uint)(*(int*)(((int)ints) + 44)), 10, 3174756917);
        wordC = emd(wordC, wordD, wordA, wordB, (uint)(*(int*)(((int)ints) + 8)), 15, 718787259);
        *(int*)result = (int)wordA;
        *(int*)(((int)result) + 4) = (int)emd(wordB, wordC, wordD, wordA, (uint)(*(int*)(((int)ints) + 36)), 21, 3951481745);
        *(int*)(((int)result) + 8) = (int)wordC;
        *(int*)(((int)result) + 0xC) = (int)wordD;
        return result;
    }

    /// <summary>
    /// Passes the string's size, read from offset 16, and its buffer to the overload that does the
    /// hashing.
    /// </summary>
    static Int128* ComputeMd5(Int128* result,
  std.ci* s)
    {
        ComputeMd5(result, *(int*)((int)s + 16), ((byte*)StdString_GetConstBuffer(s)));
        return result;
    }

    /// <summary>
    /// Element index starts at byte 16*index from the buffer pointer stored at offset 4; for index
    /// 3 that is byte 48. No bound is checked against the buffer's length.
    /// </summary>
    static Int128* ByteArrayReader_GetInt128(Porcupine.ByteArrayReader* obj,
  Int128* b, int index)
    {
        Int128FromBytes(b, (byte*)((*(int*)((int)obj + 4)) + (16 * index)));
        return b;
    }

    /// <summary>
    /// The field at 0x3C holds a power of two's exponent; a stored 4 gives a length of 16.
    /// </summary>
    static int Porcupine_GetLength(Porcupine.Porcupine* porcupine)
    {
        return 1 << (*((int*)((int)porcupine + 0x3C)));
    }

    static std.ci* StdString_AddAssign(std.ci* handle, std.ci* str)
    {
        // Position 0 and count 0xFFFFFFFF ask StdString_Append for the whole of str rather than a
        // substring.
        return StdString_Append(handle, str, 0, 0xFFFFFFFF);
    }

    static sbyte* StdString_GetAt(std.ci* handle,
  uint _Off)
    {
        // Plain pointer arithmetic from the buffer start with no check against the size at offset
        // 0x10.
        return (sbyte*)((int)StdString_GetConstBuffer(handle) + (int)_Off);
    }

    static sbyte* StdString_CStr(std.ci* handle) { return StdString_GetConstBuffer(handle); }

    static void StdString_Resize(std.ci* handle, uint _Newsize)
    {
        StdString_Resize(handle, _Newsize, (sbyte)0);
    }

    /// <summary>
    /// The three pointers are zeroed first so that Int128Vector_Resize sees an empty vector and never frees
    /// uninitialised memory.
    /// </summary>
    static std.rg* Int128Vector_Construct(std.rg* handle, uint _Count)
    {
        *(int*)handle = 0;
        *(int*)((int)handle + 4) = 0;
        *(int*)((int)handle + 8) = 0;
        // The resize runs on an all-zero vector, so it starts from no storage and allocates for
        // _Count elements.
        Int128Vector_Resize(handle, _Count);
        return handle;
    }

    /// <summary>
    /// Zeroing comes before Int128Vector_Assign because Int128Vector_Assign calls Int128Vector_ReleaseStorage, which frees whatever the first pointer
    /// holds.
    /// </summary>
    static std.rg* Int128Vector_Construct(std.rg* handle, std.rg* _Right)
    {
        *(int*)handle = 0;
        *(int*)((int)handle + 4) = 0;
        *(int*)((int)handle + 8) = 0;
        // Int128Vector_Assign takes over _Right's storage and leaves _Right empty, so this
        // constructor moves rather than copies.
        Int128Vector_Assign(handle, _Right);
        return handle;
    }

    static void Int128Vector_Destruct(std.rg* handle)
    {
        // Tearing down only releases the buffer; no per-element cleanup runs, since Int128 needs
        // none.
        Int128Vector_ReleaseStorage(handle);
    }

    static uint Int128Vector_GetSize(std.rg* handle)
    {
        // Size is (last - first) / 16. With first 0x1000 and last 0x1030 the vector holds 3
        // elements.
        return (uint)((*(int*)((int)handle + 4) - *(int*)handle) >> 4);
    }

    static Int128* Int128Vector_GetAt(std.rg* handle, uint _Pos)
    {
        // No bounds check; _Pos must be below Int128Vector_GetSize(handle).
        return (Int128*)((int)(_Pos * 16u) + *(int*)handle);
    }

    static Int128* Int128Vector_GetAtConst(std.rg* handle, uint _Pos)
    {
        // Identical to Int128Vector_GetAt, with the same requirement that _Pos be below the size.
        return (Int128*)((int)(_Pos * 16u) + *(int*)handle);
    }

    static std.ci* StdString_Construct(std.ci* handle, std.ci* _Right, uint _Roff, uint _Count, std.ek* _Al)
    {
        // Tidy puts the string into an empty state first, so the substring assignment does not
        // treat leftover bytes in handle as an existing buffer.
        StdString_Tidy(handle, false, 0u);
        StdString_AssignSubstring(handle, _Right, _Roff, _Count);
        return handle;
    }

    /// <summary>
    /// Size is read from offset 0x10. Shrinking (or an equal size) erases from _Newsize to the end.
    /// Growing appends _Newsize - size copies of _Ch, so size 5 to 8 appends 3.
    /// </summary>
    static void StdString_Resize(std.ci* handle, uint _Newsize, sbyte _Ch)
    {
        uint size;
        size = ((*(uint*)((int)handle + 0x10)));
        if (_Newsize <= size)
        {
            StdString_Erase(handle, _Newsize, uint.MaxValue);
        }
        else
        {
            StdString_Append(handle, ((_Newsize - size)), _Ch);
        }
    }

    static uint StdString_Find(std.ci* handle, sbyte* _Ptr,
  uint _Off, uint _Count)
    {
        // An empty needle matches at _Off itself as long as _Off is not past the end, including
        // _Off equal to the size.
        if (_Count == 0 && _Off <= ((*(uint*)((int)handle + 0x10))))
        {
            return _Off;
        }
        uint size;
        size = ((*(uint*)((int)handle + 0x10)));
        if (_Off < size)
        {
            uint remaining;
            remaining = ((size - _Off));
            if (_Count <= remaining)
            {
                // remaining becomes the number of positions where a match of _Count bytes can
                // start. With size 10, _Off 2 and _Count 3 it is 8 - 3 + 1 = 6, covering starts 2
                // to 7.
                remaining = 1u - _Count + remaining;
                sbyte* start = (sbyte*)((int)StdString_GetConstBuffer(handle) + (int)_Off);
                // gbx receives the first needle byte and the number of candidate starts. Each hit
                // is then confirmed over the full _Count bytes by CharTraits_Compare.
                sbyte* match = (sbyte*)gbx((void*)start, (int)(*_Ptr), remaining);
                while (match != null)
                {
                    if (CharTraits_Compare(match, _Ptr, _Count) == 0)
                    {
                        // The result is the offset of the match from the start of the whole
                        // string, not from _Off.
                        return ((uint)((int)match - (int)StdString_GetConstBuffer(handle)));
                    }
                    // Skips past the rejected candidate: the candidates before and at match are
                    // subtracted, and the search resumes one byte after match.
                    remaining = (uint)((int)start - (int)match + (int)remaining - 1);
                    start = match + 1;
                    match = (sbyte*)gbx((void*)start, (int)(*_Ptr), remaining);
                }
            }
        }
        // Returned for every miss, including when _Off is past the size or _Count is longer than
        // what remains.
        return (0xFFFFFFFF);
    }

    /// <summary>
    /// Performs a move: own storage is released, then _Right's three pointers are taken over and
    /// _Right is zeroed so that the buffer has only one owner. Self-assignment is skipped, because
    /// releasing first would otherwise destroy the data being assigned.
    /// </summary>
    static void Int128Vector_Assign(std.rg* handle, std.rg* _Right)
    {
        if (handle != _Right)
        {
            Int128Vector_ReleaseStorage(handle);
            ContainerBase_SwapAll(((std._Container_base0*)handle), ((std._Container_base0*)_Right));
            *(uint*)handle = (*(uint*)_Right);
            *(uint*)((int)handle + 4) = ((*(uint*)((int)_Right + 4)));
            *(uint*)((int)handle + 8) = ((*(uint*)((int)_Right + 8)));
            *(uint*)_Right = (0);
            *(uint*)((int)_Right + 4) = (0);
            *(uint*)((int)_Right + 8) = (0);
        }
    }

    /// <summary>
    /// Only a non-null first pointer is deleted. All three pointers are then zeroed, so a later
    /// release or append sees an empty vector with zero capacity.
    /// </summary>
    static void Int128Vector_ReleaseStorage(std.rg* handle)
    {
        if (*(int*)handle != 0)
        {
            ContainerBase_OrphanAll(((std._Container_base0*)handle));
            delete((void*)(*(int*)handle));
        }
        *(uint*)handle = (0);
        *(uint*)((int)handle + 4) = (0);
        *(uint*)((int)handle + 8) = (0);
    }

    /// <summary>
    /// The three words are zeroed and _Al is not read.
    /// </summary>
    static std.rj* enx(std.rj* handle, std.rh* _Al)
    {
        *((uint*)handle) = (0);
        *((uint*)((int)handle + 4)) = (0);
        *((uint*)((int)handle + 8)) = (0);
        return handle;
    }

    static void eny(std.rj* handle) { }

    static std.rh* enz(std.rh* handle) { return handle; }

    static std.rh* enz(std.rh* handle, std.rh* b) { return handle; }

    /// <summary>
    /// Appends a copy of *_Val. If _Val points into this vector's own storage, its index is taken
    /// before Int128Vector_ReserveAdditional may grow the buffer, and the source is re-addressed from that index afterwards.
    /// Without this, growing could leave _Val pointing at released memory.
    /// </summary>
    static void Int128Vector_Append(std.rg* handle, Int128* _Val)
    {
        // Int128Vector_ContainsPointer checks whether _Val lies inside [first, last) of this
        // vector, in which case the index path is used.
        if (Int128Vector_ContainsPointer(handle, _Val))
        {
            uint index;
            // Index of the source element; for _Val at first + 32 this is 2.
            index = (uint)(((int)_Val - *(int*)handle) >> 4);
            // Storage is full when last equals the end-of-storage pointer at offset 8; only then
            // is room for one more element reserved.
            if (*(int*)((int)handle + 4) == *(int*)((int)handle + 8))
            {
                Int128Vector_ReserveAdditional(handle, 1);
            }
            // The element is placed at the old last pointer, and last then moves forward by one
            // 16-byte element.
            eps(((std.rh*)((int)handle + 0xC)), (Int128*)(*(int*)((int)handle + 4)), (Int128*)((int)(index * 16u) + *(int*)handle));
            *(int*)((int)handle + 4) = *(int*)((int)handle + 4) + 16;
        }
        else
        {
            // A source outside the vector is unaffected by reallocation, so _Val is used directly
            // after any growth.
            if (*(int*)((int)handle + 4) == *(int*)((int)handle + 8))
            {
                Int128Vector_ReserveAdditional(handle, 1);
            }
            eps(((std.rh*)((int)handle + 0xC)), (Int128*)(*(int*)((int)handle + 4)), _Val);
            *(int*)((int)handle + 4) = *(int*)((int)handle + 4) + 16;
        }
    }

    /// <summary>
    /// Stores the first pointer into b; Int128Vector_End stores the last pointer, so walking from
    /// one to the other by 16 bytes visits every element.
    /// </summary>
    static std.rk* Int128Vector_Begin(std.rg* handle, std.rk* b)
    {
        *((uint*)b) = (*(uint*)handle);
        return b;
    }

    static std.rk* Int128Vector_End(std.rg* handle, std.rk* b)
    {
        *(uint*)b = (*(uint*)((int)handle + 4));
        return b;
    }

    static std.rh* Int128Vector_GetAllocator(std.rg* handle, std.rh* b)
    {
        return b;
    }

    static void Int128Vector_DestroyRange(std.rg* handle, Int128* _First,
  Int128* _Last)
    {
    }

    /// <summary>
    /// The size argument is not used; the pointer is freed with delete on its own.
    /// </summary>
    static void Int128Allocator_Deallocate(std.rh* handle, Int128* _Ptr,
  uint size)
    {
        delete((void*)_Ptr);
    }

    static Int128* eoj(std.rk* obj)
    {
        return (Int128*)(*(uint*)obj);
    }

    /// <summary>
    /// Advances the stored pointer by one 16-byte Int128.
    /// </summary>
    static std.rk* eok(std.rk* obj)
    {
        ((*(uint*)obj)) += (16);
        return obj;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool eom(std.rf* handle, std.rf* _Right)
    {
        // True when the two stored pointers differ; eoz is its negation.
        return !((*(uint*)handle) == (*(uint*)_Right));
    }

    static uint Int128Vector_GetCapacity(std.rg* handle)
    {
        // Capacity is (end of storage - first) / 16, counted in elements rather than bytes.
        return ((*(uint*)((int)handle + 8) - *(uint*)handle) >> 4);
    }

    static uint Int128Vector_GetMaxSize(std.rg* handle)
    {
        // 268435455 elements of 16 bytes come to 4294967280 bytes, which still fits in a 32-bit
        // byte count.
        return (268435455);
    }

    /// <summary>
    /// Growth is by half of the current capacity: 10 becomes 15. If that would pass the maximum of
    /// 268435455, the candidate becomes 0. In either case _Count wins whenever it is larger, so a
    /// request for 20 with capacity 10 returns 20.
    /// </summary>
    static uint Int128Vector_ComputeGrowth(std.rg* handle, uint _Count)
    {
        uint capacity;
        uint half;
        uint newCapacity;
        capacity = (uint)((*(int*)((int)handle + 8) - *(int*)handle) >> 4);
        half = capacity >> 1;
        if (268435455 - half < capacity)
        {
            newCapacity = 0;
        }
        else
        {
            newCapacity = half + capacity;
        }
        if (newCapacity < _Count)
        {
            return _Count;
        }
        return newCapacity;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool Int128Vector_ContainsPointer(std.rg* handle, Int128* _Ptr)
    {
        // True only for first <= _Ptr < last. A pointer equal to last, or anywhere in unused
        // capacity, counts as outside.
        return (unchecked(((uint)(*(uint*)((int)handle + 4)))) > ((uint)_Ptr))
      && !(unchecked(((uint)(*(uint*)handle))) > ((uint)_Ptr));
    }

    static void Int128Vector_OrphanRange(std.rg* handle, Int128* b, Int128* c)
    {
    }

    static std.rk* eov(std.rk* obj,
  Int128* _Parg, std._Container_base0* _Pvector)
    {
        (*(uint*)obj) = (unchecked((uint)_Parg));
        return obj;
    }

    static std.rk* eow(std.rk* obj, int _Off)
    {
        (*(uint*)obj) += unchecked((uint)(_Off << 4));
        return obj;
    }

    static Int128* eox(std.rf* obj)
    {
        return (Int128*)(*(uint*)obj);
    }

    static std.rf* eoy(std.rf* obj)
    {
        ((*(uint*)obj)) += (16);
        return obj;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool eoz(std.rf* handle, std.rf* _Right)
    {
        return (*(uint*)handle) == (*(uint*)_Right);
    }

    static Int128* Int128Allocator_Allocate(std.rh* handle, uint _Count)
    {
        // Forwards the count with a 0 second argument to AllocateInt128s; the allocator object
        // itself is not used.
        return AllocateInt128s(_Count, 0);
    }

    static uint epb(std.rh* handle)
    {
        return (268435455);
    }

    static std.rf* epc(std.rf* obj,
  Int128* _Parg, std._Container_base0* _Pvector)
    {
        (*(uint*)obj) = (unchecked((uint)_Parg));
        return obj;
    }

    static std.rf* epd(std.rf* obj, int _Off)
    {
        (*(uint*)obj) += unchecked((uint)(_Off << 4));
        return obj;
    }

    static void epe(std.rf* handle, std.rf* b)
    {
    }

    static int epf(uint x)
    {
        return (int)x;
    }

    static uint epg(uint x)
    {
        return x;
    }

    static std.rg* eph(std.rg* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool epi(std.rh*
  _Left, std.rh* _Right)
    {
        return false;
    }

    static Int128* epj(Int128* _Arg)
    {
        return _Arg;
    }

    static void FillInt128Range(Int128* _First, uint _Count,
  Int128* _Pval, std.rh* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag =
        new std._Nonscalar_ptr_iterator_tag();
        // A default tag is built only to pick the UninitializedFillInt128 overload, which places
        // _Count copies of *_Pval starting at _First.
        UninitializedFillInt128(_First, _Count, _Pval, _Al, 0, tag);
    }

    static Int128* epl(Int128* _Val)
    {
        return _Val;
    }

    static void epm(std.rh* _Alval, Int128*
  _Pdest, Int128* _Src)
    {
        eps(_Alval, _Pdest, _Src);
    }

    static void epo(Int128* _First, Int128*
  _Last, std.rh* _Al)
    {
    }

    static Int128* Int128Vector_MoveElements(std.rg* handle, Int128* _First,
  Int128* _Last, Int128* _Ptr)
    {
        // Copies [_First, _Last) to _Ptr using the allocator stored at offset 12, and returns what
        // UninitializedCopyInt128 returns.
        return epx(_First, _Last, _Ptr, ((std.rh*)((int)handle + 12)));
    }

    /// <summary>
    /// Acts only when the new capacity still holds the current size and differs from the capacity
    /// at +20. After StdString_Grow succeeds, the size is restored and the terminating zero is rewritten.
    /// </summary>
    static void StdString_Reserve(std.ci* handle, uint _Newcap)
    {
        uint size;
        size = ((*(uint*)((int)handle + 0x10)));
        if (size <= _Newcap && (int)(*(uint*)((int)handle + 20)) != (int)_Newcap)
        {
            if (StdString_Grow(handle, _Newcap, true))
            {
                *(uint*)((int)handle + 0x10) = (size);
                *(sbyte*)((int)StdString_GetBuffer(handle) + (int)size) = (0);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool ept(std.rh* a,
  std.rh* b) { return true; }

    static Int128* epu(Int128* a)
    {
        return null;
    }

    static std._Nonscalar_ptr_iterator_tag epv(Int128* a,
  Int128* b)
    {
        std._Nonscalar_ptr_iterator_tag nScal =
        new std._Nonscalar_ptr_iterator_tag();
        return nScal;
    }

    static void epo(Int128* _First, Int128*
  _Last, std.rh* _Al,
  std._Nonscalar_ptr_iterator_tag tag)
    {
    }

    static Int128* epx(Int128* _First, Int128*
  _Last, Int128* _Dest,
  std.rh* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag =
        new std._Nonscalar_ptr_iterator_tag();
        // The tag selects the overload of UninitializedCopyInt128 that is passed through
        // unchanged.
        return UninitializedCopyInt128(_First, _Last, _Dest, _Al, 0, tag);
    }

    static void epy(std.rh* _Alval, Int128*
  _Pdest)
    {
    }

    static Int128* epz(Int128* _Arg)
    {
        return _Arg;
    }

    static void eqb(std.rh* handle, Int128* _Ptr)
    {
    }

    static void eqc(Int128* _Ptr)
    {
    }

    static void eqd(int a, byte* b, int c)
    {
    }

    static void eqe(int a, byte* b, int c)
    {
    }

    static void eqh(NEd.xInvalidFormat* handle)
    {
        ExceptionWithRCString_Destruct(((NEd.xExceptionWithRCString*)handle));
    }

    static void eqn(xGlobalMutexEnterTimedOut*
  handle)
    {
        ExceptionWithRCString_Destruct(((NEd.xExceptionWithRCString*)handle));
    }

    static void RevolverCipher_Encrypt(rcRevolverCipher* handle, NEd.ie* bytes)
    {
        RevolverCipher_Apply(handle, bytes);
    }

    static void RevolverCipher_Decrypt(rcRevolverCipher* handle, NEd.ie* bytes)
    {
        RevolverCipher_Apply(handle, bytes);
    }

    static sbyte* Exception_GetMessage(Exception* handle)
    {
        // The message is the byte string held at offset 0xC of the exception object.
        return StdString_GetConstBuffer(((std.ci*)((int)handle + 0xC)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool GlobalMutex_TryEnter(rcGlobalMutex* handle, int timeOutMilliseconds)
    {
        // The OS handle sits at offset 8. The timeout is cast to uint, so -1 becomes 0xFFFFFFFF,
        // the value Win32 waits treat as infinite.
        uint waitResult = WaitForSingleObjectEx(((*((int*)((int)handle + 8)))),
  (uint)timeOutMilliseconds, 1);
        // WaitForSingleObjectEx with alertable set. 0 means signalled and 128 means abandoned;
        // both count as acquired, so an abandoned mutex is still owned. 0xC0 (woken by an APC) and
        // 0x102 (timed out) return false. Only 0xFFFFFFFF (failed) reaches ThrowLastWindowsError before returning
        // false.
        switch (waitResult)
        {
            case (0):
            case (128):
                return true;
            case (0xC0):
                break;
            case (0x102):
                break;
            default:
                if (waitResult != 0xFFFFFFFF)
                {
                    return false;
                }
                ThrowLastWindowsError();
                break;
        }
        return false;
    }

    static void GlobalMutex_Enter(rcGlobalMutex* handle)
    {
        // A timeout of -1 is used here to ask for an unbounded wait.
        GlobalMutex_EnterWithTimeout(handle, -1);
    }

    static void GlobalMutex_Leave(rcGlobalMutex* handle)
    {
        // ReleaseMutex returns zero on failure, for example when the calling thread does not own
        // the mutex, and the last Windows error is then raised.
        if (!(((ReleaseMutex(((*((int*)((int)handle + 8))))))) != 0))
        {
            ThrowLastWindowsError();
        }
    }

    static void GlobalEvent_Set(rcGlobalEvent* handle)
    {
        // SetEvent and ResetEvent both report failure with a zero return, which leads to
        // ThrowLastWindowsError.
        if (!(((SetEvent(((*((int*)((int)handle + 8))))))) != 0))
        {
            ThrowLastWindowsError();
        }
    }

    static void GlobalEvent_Reset(rcGlobalEvent* handle)
    {
        if (!(((ResetEvent(((*((int*)((int)handle + 8))))))) != 0))
        {
            ThrowLastWindowsError();
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool GlobalEvent_Wait(rcGlobalEvent* handle, int timeOutMilliseconds)
    {
        // Result handling matches GlobalMutex_TryEnter: 0 and 128 return true, while timeout, APC
        // wake-up and other codes return false, with 0xFFFFFFFF going through
        // ThrowLastWindowsError first.
        uint waitResult = WaitForSingleObjectEx(((*((int*)((int)handle + 8)))),
  (uint)timeOutMilliseconds, 1);
        switch (waitResult)
        {
            case (0):
            case (128):
                return true;
            case (0xC0):
                break;
            case (0x102):
                break;
            default:
                if (waitResult != 0xFFFFFFFF)
                {
                    return false;
                }
                ThrowLastWindowsError();
                break;
        }
        return false;
    }

    static void ero()
    {
        // Registers erp with the runtime's atexit list so that it runs at shutdown.
        _atexit_m((delegate*<void>)&erp);
    }

    static void OblaVanRegistry_Remove(rcOblaVanRegistry* handle, NEd.refString* key)
    {
        // The registry's hash map lives at offset 8, and Remove and Set both forward to it with
        // the same key.
        HashMap_Remove(((NEd.sj*)((int)handle + 8)), key);
    }

    static void OblaVanRegistry_Set(rcOblaVanRegistry* handle,
  NEd.refString* key, NEd.ol* value)
    {
        HashMap_Set(((NEd.sj*)((int)handle + 8)), key, ((NEd.ok*)value));
    }

    static NEd.ol* dwi(NEd.ol* target,
  NEd.ol* source)
    {
        dvv((NEd.ok*)target, (NEd.ok*)source);
        return target;
    }

    static void erz(NEd.ry* handle)
    {
        ReleaseReference(*(int*)handle);
    }

    static void esa(NEd.rx* handle)
    {
        ReleaseReference(*(int*)handle);
    }

    static void esg(NEd.sa* handle)
    {
        ReleaseReference(*(int*)handle);
    }

    static byte* est(NEd.ig* handle, int index)
    {
        return (*(int*)((int)handle + 8)) + ((byte*)index);
    }

    static NEd.oo* esu(NEd.ok* handle)
    {
        return ((*(NEd.oo**)handle));
    }

    static NEd.ru* esv(NEd.ru* container,
  NEd.ru* objectReference)
    {
        // Copies a holder: the mutex's count at offset 4 is raised before the pointer is stored,
        // so both holders own a reference.
        rcGlobalMutex* mutex = (rcGlobalMutex*)(*(int*)objectReference);
        if (mutex != null)
        {
            IncrementReferenceCount((int*)((int)mutex + 4));
        }
        (*(int*)container) = (int)mutex;
        return container;
    }

    static NEd.ru* esv(NEd.ru* container)
    {
        (*(int*)container) = (0);
        return container;
    }

    static NEd.ru* esw(NEd.ru* container,
  rcGlobalMutex* objectPointer)
    {
        // The new object's count is raised before the previous one is released. If objectPointer
        // equals the previous pointer, releasing first could drop the count to zero while the
        // object is still being stored.
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((int)objectPointer + 4));
        }
        int previous = *(int*)container;
        (*(int*)container) = (int)objectPointer;
        ReleaseReference(previous);
        return container;
    }

    static rcGlobalMutex* esx(NEd.ru* container)
    {
        return (rcGlobalMutex*)(*(int*)container);
    }

    static rcGlobalMutex* esy(NEd.ru* container)
    {
        return (rcGlobalMutex*)(*(int*)container);
    }

    static void esz(NEd.ru* container)
    {
        // The slot is zeroed after the release so that a later eta or esz does not release the
        // same object again.
        ReleaseReference(*(int*)container);
        (*(int*)container) = (0);
    }

    static void eta(NEd.ru* container)
    {
        // Releases without clearing the slot, so the holder must not be used afterwards.
        ReleaseReference(*(int*)container);
    }

    static uint HashMap_GetCount(NEd.sj* handle)
    {
        // The entry count is stored at offset 20 of the map.
        return (*(uint*)((int)handle + 20));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool HashMap_TryGet(NEd.sj* map,
  NEd.refString* key,
  NEd.ok* value)
    {
        uint index;
        index = (HashMap_Find(map, key));
        if (index != uint.MaxValue)
        {
            // Entries are 12 bytes each in the array pointed to from offset 28, with the value at
            // offset 8 of an entry; index 2 reads from byte 32. A miss leaves value untouched.
            dvw(value, (NEd.ok*)((*(int*)((int)map + 28)) + (int)(index * 12) + 8));
            return true;
        }
        return false;
    }

    static NEd.ol* dwi(NEd.ol* target,
  NEd.ok* objectReference)
    {
        dvv((NEd.ok*)target, objectReference);
        return target;
    }

    static NEd.rw* etl(NEd.rw* container,
  NEd.rw* objectReference)
    {
        rcOblaVanRegistry* registry = (rcOblaVanRegistry*)(*(int*)objectReference);
        if (registry != null)
        {
            // Raises the registry's count at offset 4 before storing it, so the new holder shares
            // ownership with objectReference.
            IncrementReferenceCount((int*)((int)registry + 4));
        }
        (*(int*)container) = (int)registry;
        return container;
    }

    static NEd.rw* etl(NEd.rw* container,
  rcOblaVanRegistry* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((int)objectPointer + 4));
        }
        (*(int*)container) = (int)objectPointer;
        return container;
    }

    /// <summary>
    /// Same increment-before-release order as esw, for registry holders.
    /// </summary>
    static NEd.rw* etm(NEd.rw* container,
  rcOblaVanRegistry* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((int)objectPointer + 4));
        }
        int previous = *(int*)container;
        (*(int*)container) = (int)objectPointer;
        ReleaseReference(previous);
        return container;
    }

    static rcOblaVanRegistry* etn(NEd.rw* container)
    {
        return (rcOblaVanRegistry*)(*(int*)container);
    }

    static rcOblaVanRegistry* eto(NEd.rw* container)
    {
        return (rcOblaVanRegistry*)(*(int*)container);
    }

    static void etp(NEd.rw* container)
    {
        ReleaseReference(*(int*)container);
    }

    static void etq(NEd.sk* handle)
    {
        ReleaseReference(*(int*)handle);
    }

    static int etu(NEd.sb* handle)
    {
        // The element count is kept 8 bytes before the pointer.
        return *(int*)(((int)handle) - 8);
    }

    static int etw(NEd.sb* str,
  int index, int count, NEd.sm* array, int offset)
    {
        NEd.sb* buffer;
        int
  length = (*(int*)(((int)str) - 8));
        // Count is clamped to what lies after index: length 10, index 8, count 5 copies 2
        // elements. An index past the end gives a negative value, which becomes 0.
        if (!((index + count <= length)))
        {
            count = (length - index);
            if (!((count >= 0)))
            {
                count = (0);
            }
        }
        if (!(((((int)str) - 20)) == 0))
        {
            buffer = (NEd.sb*)(((int)str) - 12);
        }
        else
        {
            buffer = null;
        }
        // Copies from the buffer 12 bytes before str into array, starting at element index, and
        // returns the clamped count.
        evt(count, ((NEd.sl*)buffer), index, array, offset);
        return (count);
    }

    static int etx(NEd.sb* handle)
    {
        return *(int*)(((int)handle) - 12);
    }

    static int etz(NEd.sb* str,
  int index, int count, NEd.sl* array, int offset)
    {
        NEd.sb* buffer;
        // Here the length comes from 12 bytes before str, and the copy runs the other way, from
        // array into the string's buffer, without growing it.
        int
  length = (*(int*)(((int)str) - 0xC));
        if (!((index + count <= length)))
        {
            count = (length - index);
            if (!((count >= 0)))
            {
                count = (0);
            }
        }
        if (!(((((int)str) - 24)) == 0))
        {
            buffer = (NEd.sb*)(((int)str) - 16);
        }
        else
        {
            buffer = null;
        }
        evt(count, array, offset, ((NEd.sm*)buffer), index);
        return (count);
    }

    static void eua(NEd.sb* handle)
    {
    }

    static int eub(NEd.sb* str) { return 0; }

    static NEd.se* euc(NEd.so* handle)
    {
        return (*(NEd.se**)handle);
    }

    static void eud(NEd.so* handle)
    {
        ReleaseReference(*(int*)handle);
    }

    static void AppendRefString(NEd.se* str,
  NEd.refString* append)
    {
        // Inserting at the current length, read from offset 12, adds append at the end.
        InsertRefString(str, *(int*)((int)str + 12), append);
    }

    static int eug(NEd.se* handle)
    {
        return (int)(0x7FFFFFFF);
    }

    /// <summary>
    /// Grows the string through ResizeRefStringVector when index + count passes the current length, before copying
    /// into it.
    /// </summary>
    static void WriteRefStringRange(NEd.se* str,
  int index, int count, NEd.sl* array, int offset)
    {
        NEd.se* buffer;
        int requiredLength;
        requiredLength = (count + index);
        // Grows only when the write would end past the length stored 12 bytes before str: index 4
        // with count 3 needs a length of 7.
        if (requiredLength > *(int*)(((int)str) - 12))
        {
            ResizeRefStringVector(((NEd.se*)(((int)str) - 24)), requiredLength);
        }
        if (!(((((int)str) - 24)) == 0))
        {
            buffer = (NEd.se*)(((int)str) - 16);
        }
        else
        {
            buffer = null;
        }
        evt(count, array, offset, ((NEd.sm*)buffer), index);
    }

    static NEd.ry* euj(NEd.ry* container,
  NEd.se* objectPointer)
    {
        evu(((NEd.so*)container), objectPointer);
        return container;
    }

    static NEd.rx* euk(NEd.rx* container,
  NEd.so* objectReference)
    {
        evx(((NEd.sk*)container), objectReference);
        return container;
    }

    static NEd.sp* eum(NEd.sp* container,
  rcRevolverCipher* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((int)objectPointer + 4));
        }
        (*(int*)container) = (int)objectPointer;
        return container;
    }

    static rcRevolverCipher* eun(NEd.sp* container)
    {
        return (*(rcRevolverCipher**)container);
    }

    static void euo(NEd.sp* container)
    {
        ReleaseReference(*(int*)container);
        (*(int*)container) = (0);
    }

    static void eup(NEd.sp* container)
    {
        ReleaseReference(*(int*)container);
    }

    static NEd.sq* euq(NEd.sq* handle,
  NEd.jo* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((int)objectPointer + 4));
        }
        (*(int*)handle) = (int)objectPointer;
        return handle;
    }

    static NEd.jo* eur(NEd.sq* handle)
    {
        return (NEd.jo*)(*(int*)handle);
    }

    static void eus(NEd.sq* handle)
    {
        ReleaseReference(*(int*)handle);
    }

    static NEd.sf* euu(NEd.sr* handle)
    {
        return (*(NEd.sf**)handle);
    }

    static NEd.sf* euv(NEd.sr* handle)
    {
        return (*(NEd.sf**)handle);
    }

    static void euw(NEd.sr* handle)
    {
        ReleaseReference(*(int*)handle);
    }

    static int euy(NEd.sf* handle)
    {
        return (int)(0x7FFFFFFF);
    }

    static NEd.sa* evb(NEd.sa* container,
  NEd.sf* objectPointer)
    {
        ewb(((NEd.sr*)container), objectPointer);
        return container;
    }

    static NEd.ol* evd(NEd.ol* target,
  NEd.sr* objectReference)
    {
        ewf((NEd.ok*)target, objectReference);
        return target;
    }

    static NEd.ss* evf(NEd.ss* target,
  NEd.ss* source)
    {
        *(int*)target = *(int*)source;
        cxs((NEd.fb*)((int)target + 4), (NEd.fb*)((int)source + 4));
        dvw((NEd.ok*)((int)target + 8), (NEd.ok*)((int)source + 8));
        return target;
    }

    static NEd.oo* evm(NEd.ok* handle)
    {
        return (*(NEd.oo**)handle);
    }

    static void HashMap_RehashForLoad(NEd.sj* map, double load)
    {
        // Target bucket count is entries / load: 30 entries at load 0.75 ask for 40 buckets.
        HashMap_Rehash(map, (uint)((*(int*)((int)map + 20)) / load));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool RefStringKeysEqual(NEd.refString* a,
  NEd.refString* b) { return RefString_Equals(a, b); }

    static void DeleteRefStringArray(int length, NEd.refString* array)
    {
        // Nothing is destroyed for a zero or negative length, but the array itself is still
        // deleted.
        if (!((length <= 0)))
        {
            int m_length;
            NEd.refString* pnt;
            pnt = (NEd.refString*)(array);
            m_length = (length);
            do
            {
                // Each element takes 4 bytes, and the loop stops once the counter reaches zero.
                DestroyRefStringElement(pnt, 0u);
                pnt = (NEd.refString*)(((int)pnt) + 4);
                m_length = (m_length - 1);
            } while (!((((uint)m_length) <= 0)));
        }
        delete((void*)array);
    }

    static void evt(int count, NEd.sl* source,
  int sourceOffset, NEd.sm* destination, int destinationOffset)
    {
        // Elements are 4 bytes, so offsets are scaled by 4 from each side's data pointer at offset
        // 8; sourceOffset 3 starts 12 bytes in.
        CopyRefStrings(count,
  (NEd.refString*)(sourceOffset * 4 + *(int*)((int)source + 8)), 0, (NEd.refString*)(destinationOffset * 4 + *(int*)((int)destination + 8)), 0);
    }

    static NEd.so* evu(NEd.so* container,
  NEd.se* objectPointer)
    {
        if (!((objectPointer == null)))
        {
            IncrementReferenceCount((int*)((int)objectPointer + 4));
        }
        (*(int*)container) = (int)objectPointer;
        return container;
    }

    static void ResizeRefStringVector(NEd.se* str,
  int newLength)
    {
        // Capacity is reserved before the length check, so the data pointer at offset 16 is read
        // only after any reallocation.
        ReserveRefStringVector(str, newLength);
        int length = *(int*)((int)str + 12);
        if (newLength > length)
        {
            // Growing calls ewq for the new tail, from the old length up to newLength; shrinking
            // calls ewr for the removed tail, from newLength on.
            ewq(newLength - length, *(int*)((int)str + 16), length);
        }
        else if (newLength < length)
        {
            ewr(length - newLength, *(int*)((int)str + 16), newLength);
        }
        *(int*)((int)str + 12) = newLength;
    }

    static NEd.sk* evx(NEd.sk* container,
  NEd.so* objectReference)
    {
        (*(int*)container) = (0);
        NEd.sb* str = (NEd.sb*)(*(int*)objectReference);
        if (str != null)
        {
            IncrementReferenceCount((int*)((int)str + 4));
        }
        (*(int*)container) = (int)str;
        return container;
    }

    static NEd.jo* evy(NEd.sq* handle)
    {
        return ((*(NEd.jo**)handle));
    }
}
