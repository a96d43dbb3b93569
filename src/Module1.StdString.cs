using System.Runtime.InteropServices;

// std::string (std.ci) and std::wstring (std.cs), 28 bytes: the characters in the 16-byte buffer at
// +0 while the capacity at +20 is below 16 (8 for wide), otherwise a heap pointer there; the length
// at +16, the allocator at +24. The characters are always followed by a zero.
internal unsafe partial class Module1
{
    [DllImport("libc")]
    internal static extern int tolower(int c);

    [DllImport("libc")]
    internal static extern int towlower(int c);

    /// <summary>
    /// Empty state: capacity 15 in the inline buffer, length _Newsize. With _Built, heap storage is
    /// freed, its first _Newsize characters moved into the buffer first (StdString_Tidy(s, true, 0) tears down).
    /// </summary>
    internal static void StdString_Tidy(std.ci* a, [MarshalAs(UnmanagedType.U1)] bool _Built, uint _Newsize)
    {
        if (_Built && *(uint*)((byte*)a + 20) >= 16u)
        {
            sbyte* ptr = (sbyte*)(*(int*)a);
            if (_Newsize > 0u)
            {
                memmove(a, ptr, _Newsize);
            }
            delete(ptr);
        }
        *(int*)((byte*)a + 20) = 15;
        SetLength(a, _Newsize);
    }

    internal static sbyte* StdString_GetConstBuffer(std.ci* a)
    {
        return *(uint*)((byte*)a + 20) >= 16u ? (sbyte*)(*(int*)a) : (sbyte*)a;
    }

    internal static sbyte* StdString_GetBuffer(std.ci* a)
    {
        return *(uint*)((byte*)a + 20) >= 16u ? (sbyte*)(*(int*)a) : (sbyte*)a;
    }

    private static void SetLength(std.ci* a, uint length)
    {
        *(int*)((byte*)a + 16) = (int)length;
        StdString_GetBuffer(a)[length] = 0;
    }

    internal static uint CharTraits_Length(sbyte* _Ptr)
    {
        uint length = 0u;
        while (_Ptr[length] != 0)
        {
            ++length;
        }
        return length;
    }

    /// <summary>
    /// Assigns at most _Count characters of _Right from _Roff (_Roff must not pass its length).
    /// </summary>
    internal static std.ci* StdString_AssignSubstring(std.ci* a, std.ci* _Right, uint _Roff, uint _Count)
    {
        uint num = (uint)(*(int*)((byte*)_Right + 16)) - _Roff;
        if (_Count < num)
        {
            num = _Count;
        }
        if (a == _Right)
        {
            StdString_Erase(a, _Roff + num, uint.MaxValue);
            StdString_Erase(a, 0u, _Roff);
        }
        else if (StdString_Grow(a, num, false))
        {
            memmove(StdString_GetBuffer(a), StdString_GetConstBuffer(_Right) + _Roff, num);
            SetLength(a, num);
        }
        return a;
    }

    /// <summary>
    /// Characters that lie inside the string itself are taken as a part of it.
    /// </summary>
    internal static std.ci* AssignChars(std.ci* str, sbyte* _Ptr, uint _Count)
    {
        if (StdString_IsInside(str, _Ptr))
        {
            return StdString_AssignSubstring(str, str, (uint)(_Ptr - StdString_GetConstBuffer(str)), _Count);
        }
        if (StdString_Grow(str, _Count, false))
        {
            memmove(StdString_GetBuffer(str), _Ptr, _Count);
            SetLength(str, _Count);
        }
        return str;
    }

    internal static std.ci* AssignChars(std.ci* str, uint _Count, sbyte _Ch)
    {
        if (StdString_Grow(str, _Count, false))
        {
            FillChars(StdString_GetBuffer(str), _Count, _Ch);
            SetLength(str, _Count);
        }
        return str;
    }

    private static void FillChars(sbyte* p, uint count, sbyte c)
    {
        for (uint i = 0u; i < count; ++i)
        {
            p[i] = c;
        }
    }

    /// <summary>
    /// Appends at most _Count characters of _Right from _Roff; _Right may be the string itself.
    /// </summary>
    internal static std.ci* StdString_Append(std.ci* a, std.ci* _Right, uint _Roff, uint _Count)
    {
        uint num = (uint)(*(int*)((byte*)_Right + 16)) - _Roff;
        if (_Count < num)
        {
            num = _Count;
        }
        uint size = (uint)(*(int*)((byte*)a + 16));
        if (StdString_Grow(a, size + num, true))
        {
            memmove(StdString_GetBuffer(a) + size, StdString_GetConstBuffer(_Right) + _Roff, num);
            SetLength(a, size + num);
        }
        return a;
    }

    internal static std.ci* StdString_Append(std.ci* a, uint _Count, sbyte _Ch)
    {
        uint size = (uint)(*(int*)((byte*)a + 16));
        if (StdString_Grow(a, size + _Count, true))
        {
            FillChars(StdString_GetBuffer(a) + size, _Count, _Ch);
            SetLength(a, size + _Count);
        }
        return a;
    }

    /// <summary>
    /// Erases at most _Count characters from _Off (_Off must not pass the length).
    /// </summary>
    internal static std.ci* StdString_Erase(std.ci* a, uint _Off, uint _Count)
    {
        uint size = (uint)(*(int*)((byte*)a + 16));
        if (size - _Off < _Count)
        {
            _Count = size - _Off;
        }
        if (_Count > 0u)
        {
            sbyte* ptr = StdString_GetBuffer(a) + _Off;
            memmove(ptr, ptr + _Count, size - _Off - _Count);
            SetLength(a, size - _Count);
        }
        return a;
    }

    /// <summary>
    /// Makes room for _Newsize characters. Growing takes capacity _Newsize | 15, or half as much
    /// again as before if that is more, and keeps the text only with _Keep (else the length is 0).
    /// A _Newsize of 0 empties the string and gives false: there is nothing to copy.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StdString_Grow(std.ci* a, uint _Newsize, [MarshalAs(UnmanagedType.U1)] bool _Keep)
    {
        uint capacity = *(uint*)((byte*)a + 20);
        if (capacity < _Newsize)
        {
            uint newcap = _Newsize | 15u;
            if (newcap / 3u < capacity / 2u)
            {
                newcap = capacity + capacity / 2u;
            }
            sbyte* ptr = (sbyte*)@new(newcap + 1u);
            uint length = _Keep ? (uint)(*(int*)((byte*)a + 16)) : 0u;
            memmove(ptr, StdString_GetBuffer(a), length);
            StdString_Tidy(a, true, 0u);
            *(int*)a = (int)ptr;
            *(int*)((byte*)a + 20) = (int)newcap;
            SetLength(a, length);
        }
        else if (_Newsize == 0u)
        {
            SetLength(a, 0u);
        }
        return _Newsize > 0u;
    }

    /// <summary>
    /// Inserts at most _Count characters of _Right from _Roff at _Off. When _Right is the string
    /// itself, the part of the source that the opening gap moved is read from its new place.
    /// </summary>
    internal static std.ci* StdString_Insert(std.ci* a, uint _Off, std.ci* _Right, uint _Roff, uint _Count)
    {
        uint num = (uint)(*(int*)((byte*)_Right + 16)) - _Roff;
        if (_Count < num)
        {
            num = _Count;
        }
        uint size = (uint)(*(int*)((byte*)a + 16));
        if (StdString_Grow(a, size + num, true))
        {
            sbyte* ptr = StdString_GetBuffer(a);
            memmove(ptr + _Off + num, ptr + _Off, size - _Off);
            if (a == _Right)
            {
                uint before = _Roff < _Off ? System.Math.Min(num, _Off - _Roff) : 0u;
                memmove(ptr + _Off, ptr + _Roff, before);
                memmove(ptr + _Off + before, ptr + _Roff + before + num, num - before);
            }
            else
            {
                memmove(ptr + _Off, StdString_GetConstBuffer(_Right) + _Roff, num);
            }
            SetLength(a, size + num);
        }
        return a;
    }

    internal static std.ci* InsertChars(std.ci* str, uint _Off, sbyte* _Ptr, uint _Count)
    {
        if (StdString_IsInside(str, _Ptr))
        {
            return StdString_Insert(str, _Off, str, (uint)(_Ptr - StdString_GetConstBuffer(str)), _Count);
        }
        uint size = (uint)(*(int*)((byte*)str + 16));
        if (StdString_Grow(str, size + _Count, true))
        {
            sbyte* ptr = StdString_GetBuffer(str);
            memmove(ptr + _Off + _Count, ptr + _Off, size - _Off);
            memmove(ptr + _Off, _Ptr, _Count);
            SetLength(str, size + _Count);
        }
        return str;
    }

    /// <summary>
    /// Compares at most _N0 characters from _Off with _Count characters at _Ptr: bytes unsigned,
    /// then the shorter one first.
    /// </summary>
    internal static int Compare(std.ci* str, uint _Off, uint _N0, sbyte* _Ptr, uint _Count)
    {
        uint size = (uint)(*(int*)((byte*)str + 16));
        if (size - _Off < _N0)
        {
            _N0 = size - _Off;
        }
        int result = CharTraits_Compare(StdString_GetConstBuffer(str) + _Off, _Ptr, _N0 < _Count ? _N0 : _Count);
        if (result != 0)
        {
            return result;
        }
        return _N0 < _Count ? -1 : _N0 == _Count ? 0 : 1;
    }

    internal static void StdString_AssignRange(std.ci* a, sbyte* _First, sbyte* _Last, std.forward_iterator_tag category)
    {
        uint count = 0u;
        AddDistance(_First, _Last, &count);
        AssignChars(a, _First, count);
    }

    /// <summary>
    /// The difference of the first unequal bytes (unsigned), or 0.
    /// </summary>
    internal static int CharTraits_Compare(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        for (uint i = 0u; i < _Count; ++i)
        {
            if (_First1[i] != _First2[i])
            {
                return ((byte*)_First1)[i] - ((byte*)_First2)[i];
            }
        }
        return 0;
    }

    /// <summary>
    /// Wide empty state: capacity 7 in the inline buffer, length _Newsize; _Built frees heap storage
    /// as StdString_Tidy does.
    /// </summary>
    internal static void StdWString_Tidy(std.cs* a, [MarshalAs(UnmanagedType.U1)] bool _Built, uint _Newsize)
    {
        if (_Built && *(uint*)((byte*)a + 20) >= 8u)
        {
            char* ptr = (char*)(*(int*)a);
            if (_Newsize > 0u)
            {
                memmove(a, ptr, _Newsize * 2u);
            }
            WideCharAllocator_Deallocate((std.em*)((byte*)a + 24), ptr, *(uint*)((byte*)a + 20) + 1u);
        }
        *(int*)((byte*)a + 20) = 7;
        StdWString_SetLength(a, _Newsize);
    }

    internal static std.cs* StdWString_AssignSubstring(std.cs* a, std.cs* _Right, uint _Roff, uint _Count)
    {
        uint num = (uint)(*(int*)((byte*)_Right + 16)) - _Roff;
        if (_Count < num)
        {
            num = _Count;
        }
        if (a == _Right)
        {
            // Keeps [_Roff, _Roff + num) by moving it to the front.
            memmove(StdWString_GetBuffer(a), StdWString_GetBuffer(a) + _Roff, num * 2u);
            StdWString_SetLength(a, num);
        }
        else if (StdWString_Grow(a, num, false))
        {
            memmove(StdWString_GetBuffer(a), StdWString_GetConstBuffer(_Right) + _Roff, num * 2u);
            StdWString_SetLength(a, num);
        }
        return a;
    }

    internal static char* StdWString_GetBuffer(std.cs* a)
    {
        return *(uint*)((byte*)a + 20) >= 8u ? (char*)(*(int*)a) : (char*)a;
    }

    internal static char* StdWString_GetConstBuffer(std.cs* a)
    {
        return *(uint*)((byte*)a + 20) >= 8u ? (char*)(*(int*)a) : (char*)a;
    }

    /// <summary>
    /// As StdString_Grow, for wide characters: capacity _Newsize | 7 or half as much again.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StdWString_Grow(std.cs* a, uint _Newsize, [MarshalAs(UnmanagedType.U1)] bool _Keep)
    {
        uint capacity = *(uint*)((byte*)a + 20);
        if (capacity < _Newsize)
        {
            uint newcap = _Newsize | 7u;
            if (newcap / 3u < capacity / 2u)
            {
                newcap = capacity + capacity / 2u;
            }
            char* ptr = WideCharAllocator_Allocate((std.em*)((byte*)a + 24), newcap + 1u);
            uint length = _Keep ? (uint)(*(int*)((byte*)a + 16)) : 0u;
            memmove(ptr, StdWString_GetBuffer(a), length * 2u);
            StdWString_Tidy(a, true, 0u);
            *(int*)a = (int)ptr;
            *(int*)((byte*)a + 20) = (int)newcap;
            StdWString_SetLength(a, length);
        }
        else if (_Newsize == 0u)
        {
            StdWString_SetLength(a, 0u);
        }
        return _Newsize > 0u;
    }

    internal static char* AllocateWideChars(uint _Count, char* __unnamed001)
    {
        return (char*)@new(_Count * 2u);
    }

    internal static uint WideCharTraits_Length(char* _Ptr)
    {
        uint length = 0u;
        while (_Ptr[length] != 0)
        {
            ++length;
        }
        return length;
    }

    /// <summary>
    /// As Compare, for wide characters (compared as unsigned 16-bit values).
    /// </summary>
    internal static int StdWString_Compare(std.cs* a, uint _Off, uint _N0, char* _Ptr, uint _Count)
    {
        uint size = (uint)(*(int*)((byte*)a + 16));
        if (size - _Off < _N0)
        {
            _N0 = size - _Off;
        }
        char* chars = StdWString_GetConstBuffer(a) + _Off;
        uint n = _N0 < _Count ? _N0 : _Count;
        for (uint i = 0u; i < n; ++i)
        {
            if (chars[i] != _Ptr[i])
            {
                return chars[i] < _Ptr[i] ? -1 : 1;
            }
        }
        return _N0 < _Count ? -1 : _N0 == _Count ? 0 : 1;
    }

    internal static int StdWString_Compare(std.cs* a, std.cs* _Right)
    {
        return StdWString_Compare(a, 0u, (uint)(*(int*)((byte*)a + 16)), StdWString_GetConstBuffer(_Right), (uint)(*(int*)((byte*)_Right + 16)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StdWString_Equals(std.cs* _Left, std.cs* _Right)
    {
        return StdWString_Compare(_Left, _Right) == 0;
    }

    /// <summary>
    /// As StdString_Insert, for wide characters.
    /// </summary>
    internal static std.cs* StdWString_Insert(std.cs* a, uint _Off, std.cs* _Right, uint _Roff, uint _Count)
    {
        uint num = (uint)(*(int*)((byte*)_Right + 16)) - _Roff;
        if (_Count < num)
        {
            num = _Count;
        }
        uint size = (uint)(*(int*)((byte*)a + 16));
        if (StdWString_Grow(a, size + num, true))
        {
            char* ptr = StdWString_GetBuffer(a);
            memmove(ptr + _Off + num, ptr + _Off, (size - _Off) * 2u);
            if (a == _Right)
            {
                uint before = _Roff < _Off ? System.Math.Min(num, _Off - _Roff) : 0u;
                memmove(ptr + _Off, ptr + _Roff, before * 2u);
                memmove(ptr + _Off + before, ptr + _Roff + before + num, (num - before) * 2u);
            }
            else
            {
                memmove(ptr + _Off, StdWString_GetConstBuffer(_Right) + _Roff, num * 2u);
            }
            StdWString_SetLength(a, size + num);
        }
        return a;
    }

    /// <summary>
    /// Cuts the string to _Newsize, or pads it with _Ch up to _Newsize.
    /// </summary>
    internal static void Resize(std.cs* str, uint _Newsize, char _Ch)
    {
        uint size = (uint)(*(int*)((byte*)str + 16));
        if (_Newsize <= size)
        {
            StdWString_SetLength(str, _Newsize);
        }
        else if (StdWString_Grow(str, _Newsize, true))
        {
            char* ptr = StdWString_GetBuffer(str);
            for (uint i = size; i < _Newsize; ++i)
            {
                ptr[i] = _Ch;
            }
            StdWString_SetLength(str, _Newsize);
        }
    }
}
