/*
 * Provides low-level helpers over objects laid out with 32-bit pointer fields: each helper reads
 * or writes fields at fixed byte offsets. Container-like objects keep first, last and
 * end-of-storage pointers at offsets 0, 4 and 8. Sizes come from subtracting those pointers and
 * shifting by the element width: 8 bytes for Path elements and 2 bytes for wide characters.
 * Iterators are a single pointer that moves 2 bytes per character. The remaining helpers wrap
 * Windows critical sections, interlocked operations and timing calls, fill fixed-size char buffers
 * for file types and paths, and manage reference-counted handles whose count sits at offset 4 of
 * the object they point to.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool PathVector_IsInside(std.my* a, NuXFiles.Path* _Ptr)
    {
        int num;
        // True when _Ptr lies in the half-open range from the pointer at offset 0 up to the
        // pointer at offset 4. Example: first 1000 and last 1016 give true for 1008 and false for
        // 1016.
        num = ((ulong)(nint)_Ptr < *(uint*)((nint)a + 4) && *(uint*)a <= (nuint)(nint)_Ptr) ? 1 : 0;
        return (byte)num != 0;
    }

    internal static void dlk(std.my* a, NuXFiles.Path* b, NuXFiles.Path* c)
    {
    }

    /// <summary>
    /// Stores only the raw character pointer as a 32-bit value; _Pstring is not kept.
    /// </summary>
    internal static std.mk* WStringIterator_Construct(std.mk* a, char* _Parg, std._Container_base0* _Pstring)
    {
        *(int*)a = (int)_Parg;
        return a;
    }

    internal static char* WStringIterator_Dereference(std.mk* a)
    {
        return (char*)(*(int*)a);
    }

    /// <summary>
    /// Moves back 2 bytes per character, so a negative _Off moves forward. Example: _Off 3 lowers
    /// the address by 6.
    /// </summary>
    internal static std.mk* WStringIterator_SubtractOffset(std.mk* a, int _Off)
    {
        *(int*)a += _Off * -2;
        return a;
    }

    internal static int WStringIterator_Distance(std.mk* a, std.mk* _Right)
    {
        // The byte difference is halved with an arithmetic shift, so the sign is kept. Example: 10
        // bytes apart gives 5, and -10 gives -5.
        return (*(int*)a - *(int*)_Right) >> 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool WStringIterator_NotEquals(std.mk* a, std.mk* _Right)
    {
        int num = ((*(int*)a != *(int*)_Right) ? 1 : 0);
        return (byte)num != 0;
    }

    /// <summary>
    /// Bit 0 of the int at offset 64 marks an owned buffer, and only then is the block starting at
    /// Eback deleted. The get and put pointers are reset and the bit is cleared afterwards, so a
    /// second call frees nothing.
    /// </summary>
    internal static void StringBuffer_FreeBuffer(std.na* a)
    {
        if ((*(int*)((nint)a + 64) & 1) != 0)
        {
            if (StreamBuffer_Pptr((std.de*)a) != null)
            {
                StreamBuffer_Epptr((std.de*)a);
            }
            else
            {
                StreamBuffer_Egptr((std.de*)a);
            }
            StreamBuffer_Eback((std.de*)a);
            delete((void*)StreamBuffer_Eback((std.de*)a));
        }
        StreamBuffer_Setg((std.de*)a, 0u, 0u, 0);
        StreamBuffer_Setp((std.de*)a, 0u, 0u);
        *(int*)((nint)a + 60) = 0;
        *(int*)((nint)a + 64) &= -2;
    }

    /// <summary>
    /// Deletes the storage only when the first pointer is set, then zeroes all three pointers.
    /// Later size and capacity reads give 0, and a repeated call deletes nothing.
    /// </summary>
    internal static void dlt(std.nb* a)
    {
        if (*(int*)a != 0)
        {
            ContainerBase_OrphanAll((std._Container_base0*)a);
            delete((void*)(*(int*)a));
        }
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
    }

    /// <summary>
    /// Starts empty with all three pointers zero; _Al is not read.
    /// </summary>
    internal static std.nc* dlu(std.nc* a, std.em* _Al)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }

    internal static void dlv(std.nc* a)
    {
    }

    internal static std.ci* StdString_Construct(std.ci* a, sbyte* _Ptr, uint _Count)
    {
        // Tidy puts the fields into an empty state before AssignChars copies _Count bytes from
        // _Ptr into them.
        StdString_Tidy(a, false, 0u);
        AssignChars(a, _Ptr, _Count);
        return a;
    }

    internal static std.ci* StdString_AssignFrom(std.ci* a, std.ci* _Right)
    {
        // Passes offset 0 and uint.MaxValue as the count, the widest range the parameters allow.
        return StdString_AssignSubstring(a, _Right, 0u, uint.MaxValue);
    }

    internal static std.ci* StdString_Append(std.ci* a, std.ci* _Right)
    {
        return StdString_Append(a, _Right, 0u, uint.MaxValue);
    }

    internal static std.ek* StdString_GetAllocator(std.ci* a, std.ek* b)
    {
        return b;
    }

    internal static uint PathVector_GetCapacity(std.my* a)
    {
        // Bytes from first to end of storage, divided by the 8-byte element size. Example: a
        // 64-byte span gives 8.
        return (uint)((*(int*)((nint)a + 8) - *(int*)a) >> 3);
    }

    internal static uint PathVector_GetSize(std.my* a)
    {
        // Example: first 1000 and last 1024 give 3 elements.
        return (uint)((*(int*)((nint)a + 4) - *(int*)a) >> 3);
    }

    internal static uint PathVector_GetMaxSize(std.my* a)
    {
        // The limit equals uint.MaxValue shifted right by 3, the largest count of 8-byte elements
        // whose byte size fits in 32 bits.
        return 536870911u;
    }

    /// <summary>
    /// Grows the capacity by half of itself but never below _Count. Example: capacity 10 and _Count
    /// 11 give 15; capacity 4 and _Count 20 give 20; capacity 0 gives _Count.
    /// </summary>
    internal static uint PathVector_CalculateGrowth(std.my* a, uint _Count)
    {
        uint num2;
        uint num = (uint)((*(int*)((nint)a + 8) - *(int*)a) >> 3);
        uint num3 = num >> 1;
        uint num4;
        // Written as a subtraction so the check cannot overflow. When capacity plus half would
        // pass the limit, num4 becomes 0 and the result falls back to _Count.
        if (536870911 - num3 < num)
        {
            num4 = 0u;
        }
        else
        {
            num2 = num3;
            num4 = num2 + num;
        }
        uint result = num4;
        if (num4 < _Count)
        {
            result = _Count;
        }
        return result;
    }

    internal static std.mk* WStringIterator_AddOffset(std.mk* a, int _Off)
    {
        *(int*)a += _Off << 1;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool WStringIterator_Equals(std.mk* a, std.mk* _Right)
    {
        int num = ((*(int*)a == *(int*)_Right) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static void dmk(std.mk* a, std.mk* b)
    {
    }

    /// <summary>
    /// Maps mode bits to state bits. A missing 1 bit sets 4, a missing 2 bit sets 2, the 8 bit sets
    /// 8 and the 4 bit sets 0x10. Example: mode 1 gives 2, mode 3 gives 0 and mode 0 gives 6.
    /// </summary>
    internal static int StringBuffer_GetStateFromMode(std.na* a, int _Mode)
    {
        int num = 0;
        if ((_Mode & 1) == 0)
        {
            num = 4;
        }
        if ((_Mode & 2) == 0)
        {
            num |= 2;
        }
        if ((_Mode & 8) != 0)
        {
            num |= 8;
        }
        if ((_Mode & 4) != 0)
        {
            num |= 0x10;
        }
        return num;
    }

    internal static std.nd* dmn(std.nb* a, std.nd* b)
    {
        *(int*)b = *(int*)a;
        return b;
    }

    internal static std.nd* dmo(std.nb* a, std.nd* b)
    {
        *(int*)b = *(int*)((nint)a + 4);
        return b;
    }

    internal static uint dmp(std.nb* a)
    {
        // Element count for 2-byte elements. Example: first 100 and last 120 give 10.
        return (uint)((*(int*)((nint)a + 4) - *(int*)a) >> 1);
    }

    internal static void dmr(std.nb* a, char* _First, char* _Last)
    {
    }

    internal static std.ci* StdString_CopyAssign(std.ci* a, std.ci* _Right)
    {
        return StdString_AssignSubstring(a, _Right, 0u, uint.MaxValue);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StdString_IsInside(std.ci* a, sbyte* _Ptr)
    {
        int num;
        // A null pointer is never inside. The range runs from the buffer start up to the length
        // stored at offset 16. Example: with length 5, buffer+4 is inside and buffer+5 is not.
        num = ((_Ptr != null && (ulong)(nint)_Ptr >= (nuint)(nint)StdString_GetBuffer(a) && (ulong)(nint)_Ptr < (nuint)((nint)StdString_GetBuffer(a) + *(int*)((nint)a + 16))) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static void PathVector_DestroyRange(std.my* a, NuXFiles.Path* _First, NuXFiles.Path* _Last)
    {
        // The allocator sits at offset 12 of the container. dof destroys each 8-byte element in
        // turn.
        dof(_First, _Last, (std.ne*)((nint)a + 12));
    }

    internal static void PathAllocator_Deallocate(std.ne* a, NuXFiles.Path* _Ptr, uint count)
    {
        // The count is not used, because a single delete frees the whole block.
        delete((void*)_Ptr);
    }

    internal static NuXFiles.Path* PathAllocator_Allocate(std.ne* a, uint _Count)
    {
        return (NuXFiles.Path*)AllocatePaths(_Count, 0u);
    }

    internal static uint PathAllocator_GetMaxSize(std.ne* a)
    {
        return 536870911u;
    }

    internal static uint dnc(std.nb* a)
    {
        // Capacity measured from first to the end-of-storage pointer at offset 8.
        return (uint)((*(int*)((nint)a + 8) - *(int*)a) >> 1);
    }

    internal static uint dne(std.nb* a)
    {
        // Equals uint.MaxValue shifted right by 1, the largest count of 2-byte elements that fits.
        return 2147483647u;
    }

    /// <summary>
    /// Same growth rule as PathVector_CalculateGrowth, for 2-byte characters with a limit of 2147483647. Example: capacity
    /// 8 and _Count 9 gives 12; if capacity plus half would pass the limit, _Count is returned
    /// unchanged.
    /// </summary>
    internal static uint WCharVector_CalculateGrowth(std.nb* a, uint _Count)
    {
        uint num2;
        uint num = (uint)((*(int*)((nint)a + 8) - *(int*)a) >> 1);
        uint num3 = num >> 1;
        uint num4;
        if (2147483647 - num3 < num)
        {
            num4 = 0u;
        }
        else
        {
            num2 = num3;
            num4 = num2 + num;
        }
        uint result = num4;
        if (num4 < _Count)
        {
            result = _Count;
        }
        return result;
    }

    internal static std.nd* dnh(std.nd* a, char* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)a = (int)_Parg;
        return a;
    }

    internal static std.nd* dni(std.nd* a, int _Off)
    {
        *(int*)a += _Off << 1;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool dnj(std.mx* a, std.mx* _Right)
    {
        int num = ((*(int*)a != *(int*)_Right) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static std.mx* dnk(std.mx* a, char* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)a = (int)_Parg;
        return a;
    }

    internal static std.mx* dnl(std.mx* a, int _Off)
    {
        *(int*)a += _Off << 1;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool dnm(std.mx* a, std.mx* _Right)
    {
        int num = ((*(int*)a == *(int*)_Right) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static void dnn(std.mx* a, std.mx* b)
    {
    }

    internal static int dno(int x)
    {
        return x;
    }

    internal static int dnp(uint x)
    {
        // Reinterprets the bits as signed. Example: 4294967295 becomes -1.
        return (int)x;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StdWString_Equals(std.cs* _Left, char* _Right)
    {
        // Compares the whole wide string with a zero-terminated wide C string; equal means Compare
        // returned 0.
        int num = ((StdWString_Compare(_Left, _Right) == 0) ? 1 : 0);
        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StdWString_LessThan(std.cs* _Left, std.cs* _Right)
    {
        int num = ((StdWString_Compare(_Left, _Right) < 0) ? 1 : 0);
        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StdWString_NotEquals(std.cs* _Left, std.cs* _Right)
    {
        int num = ((!StdWString_Equals(_Left, _Right)) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static std.ek* dnv(std.ek* _Arg)
    {
        return _Arg;
    }

    internal static std.ci* dnw(std.ci* _Arg)
    {
        return _Arg;
    }

    internal static NuXFiles.Path* dnx(NuXFiles.Path* _Val)
    {
        return _Val;
    }

    internal static NuXFiles.Path* dny(NuXFiles.Path* _Arg)
    {
        return _Arg;
    }

    internal static void dnz(std.ne* _Alval, NuXFiles.Path* _Pdest, NuXFiles.Path* _Src)
    {
        PathAllocator_Construct(_Alval, _Pdest, _Src);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool doa(std.ek* _Left, std.ek* _Right)
    {
        return false;
    }

    internal static NuXFiles.Path* PathVector_UninitializedCopy(std.my* a, NuXFiles.Path* _First, NuXFiles.Path* _Last, NuXFiles.Path* _Ptr)
    {
        // Copy-constructs into uninitialized storage at _Ptr with the allocator at offset 12.
        return dot(_First, _Last, _Ptr, (std.ne*)((nint)a + 12));
    }

    internal static char* dod(char* _First, char* _Last, char* _Dest)
    {
        std._Scalar_ptr_iterator_tag _Tag = default;
        // Dispatches to the overload tagged for scalar pointers, which does a single memmove.
        return dod(_First, _Last, _Dest, _Tag);
    }

    internal static void doe(char* _First, char* _Last, std.em* _Al)
    {
    }

    internal static void dof(NuXFiles.Path* _First, NuXFiles.Path* _Last, std.ne* _Al)
    {
        // The loop stops only on equality, so _Last must be _First plus a whole number of 8-byte
        // steps.
        for (NuXFiles.Path* ptr = _First; ptr != _Last; ptr = (NuXFiles.Path*)((nint)ptr + 8))
        {
            PathAllocator_DestroyElement(_Al, ptr);
        }
    }

    internal static char* doh(std.nb* a, char* _First, char* _Last, char* _Ptr)
    {
        return dov(_First, _Last, _Ptr, (std.em*)((nint)a + 12));
    }

    internal static std.ci* StdString_Insert(std.ci* a, uint _Off, std.ci* _Right)
    {
        return StdString_Insert(a, _Off, _Right, 0u, uint.MaxValue);
    }

    internal static uint StdString_GetCapacity(std.ci* a)
    {
        // Capacity is the int at offset 20, next to the length at offset 16.
        return *(uint*)((nint)a + 20);
    }

    internal static std.cs* StdWString_Insert(std.cs* a, uint _Off, std.cs* _Right)
    {
        return StdWString_Insert(a, _Off, _Right, 0u, uint.MaxValue);
    }

    internal static uint StdWString_GetCapacity(std.cs* a)
    {
        return *(uint*)((nint)a + 20);
    }

    /// <summary>
    /// Does nothing when _Newcap is below the length or already equals the capacity. After a
    /// successful Grow it restores the length and writes a zero terminator. Example: length 3 puts
    /// the 0 at byte offset 6 of the buffer.
    /// </summary>
    internal static void StdWString_Reserve(std.cs* a, uint _Newcap)
    {
        uint num = (uint)(*(int*)((nint)a + 16));
        // The length is saved first because StdWString_Grow may change the field at offset 16.
        if (num <= _Newcap && *(int*)((nint)a + 20) != (int)_Newcap && StdWString_Grow(a, _Newcap, true))
        {
            *(int*)((nint)a + 16) = (int)num;
            *(ushort*)((int)(num * 2u) + (nint)StdWString_GetBuffer(a)) = 0;
        }
    }

    internal static int StdWString_Compare(std.cs* a, char* _Ptr)
    {
        // Compares from position 0 over the full length at offset 16, against the C string's
        // length from WideCharTraits_Length.
        return StdWString_Compare(a, 0u, (uint)(*(int*)((nint)a + 16)), _Ptr, WideCharTraits_Length(_Ptr));
    }

    /// <summary>
    /// Copy-constructs a Path into raw storage at _Ptr. A null destination is skipped. If Path_Construct
    /// throws, the finally block calls the placement delete.
    /// </summary>
    internal static void PathAllocator_Construct(std.ne* a, NuXFiles.Path* _Ptr, NuXFiles.Path* _Val)
    {
        NuXFiles.Path* ptr = _Ptr;
        bool succeeded = false;
        try
        {
            if (_Ptr == null)
            {
                succeeded = true;
                return;
            }
            Path_Construct(_Ptr, _Val);
            succeeded = true;
        }
        finally
        {
            if (!succeeded)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal static std.ci* doo(std.ci* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool dop(std.ek* a, std.ek* b)
    {
        return true;
    }

    internal static char* doq(char* a)
    {
        return null;
    }

    internal static std._Scalar_ptr_iterator_tag dor(char* a, char* b)
    {
        std._Scalar_ptr_iterator_tag tag = default;
        return tag;
    }

    internal static NuXFiles.Path* dot(NuXFiles.Path* _First, NuXFiles.Path* _Last, NuXFiles.Path* _Dest, std.ne* _Al)
    {
        std._Nonscalar_ptr_iterator_tag _Tag = default;
        return doy(_First, _Last, _Dest, _Al, 0, _Tag);
    }

    internal static char* dod(char* _First, char* _Last, char* _Dest, std._Scalar_ptr_iterator_tag tag)
    {
        // Rounds the byte span down to whole 2-byte characters. Example: 7 bytes copies 6. memmove
        // allows _Dest to overlap the source.
        uint num = (uint)(int)(((nint)_Last - (nint)_First >> 1) * 2);
        memmove(_Dest, _First, num);
        // Returns the address one past the last copied character in _Dest.
        return (char*)((int)num + (nint)_Dest);
    }

    internal static void doe(char* _First, char* _Last, std.em* _Al, std._Scalar_ptr_iterator_tag tag)
    {
    }

    internal static std._Nonscalar_ptr_iterator_tag dou(NuXFiles.Path* a, NuXFiles.Path* b)
    {
        std._Nonscalar_ptr_iterator_tag tag = default;
        return tag;
    }

    internal static void dof(NuXFiles.Path* _First, NuXFiles.Path* _Last, std.ne* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
        for (; _First != _Last; _First = (NuXFiles.Path*)((nint)_First + 8))
        {
            PathAllocator_DestroyElement(_Al, _First);
        }
    }

    internal static char* dov(char* _First, char* _Last, char* _Dest, std.em* _Al)
    {
        uint num = (uint)(int)(((nint)_Last - (nint)_First >> 1) * 2);
        return (char*)((nint)memmove(_Dest, _First, num) + (int)num);
    }

    internal static void dow(char* _Dest, uint _Count, char* _Val)
    {
        // Writes the single character at _Val _Count times; a count of 0 writes nothing.
        while (0 < _Count)
        {
            *(ushort*)_Dest = *(ushort*)_Val;
            _Count--;
            _Dest = (char*)((nint)_Dest + 2);
        }
    }

    internal static NuXFiles.Path* dox(NuXFiles.Path* a)
    {
        return null;
    }

    internal static char* dpa(char* _First, char* _Last, char* _Dest, std.em* allocator, char* value, std._Scalar_ptr_iterator_tag tag)
    {
        uint num = (uint)(int)(((nint)_Last - (nint)_First >> 1) * 2);
        return (char*)((nint)memmove(_Dest, _First, num) + (int)num);
    }

    internal static void* __InlineInterlockedCompareExchangePointer(void** Destination, void* ExChange, void* Comperand)
    {
        // Passes pointers as 32-bit ints, matching the 32-bit pointer fields used elsewhere here.
        // The result is the value held before the call, whether or not the swap happened.
        return (void*)InterlockedCompareExchange((int*)Destination, (int)ExChange, (int)Comperand);
    }

    internal static sbyte* dph(NuXThreads.Exception* a)
    {
        // Returns the text of the string member at offset 12.
        return StdString_GetConstBuffer((std.ci*)((nint)a + 12));
    }

    internal static NuXThreads.Mutex.Impl* dpl(NuXThreads.Mutex.Impl* a)
    {
        return a;
    }

    internal static _RTL_CRITICAL_SECTION* dpm(NuXThreads.Mutex.Impl* a)
    {
        // The critical section starts at offset 0 of the impl.
        return (_RTL_CRITICAL_SECTION*)a;
    }

    /// <summary>
    /// The critical section pointer is read from offset 4. A thread that already owns the section
    /// enters again without blocking, and each enter needs a matching NuXMutex_Unlock on the same
    /// thread.
    /// </summary>
    internal static void NuXMutex_Lock(NuXThreads.Mutex* a)
    {
        EnterCriticalSection(*(int*)((nint)a + 4));
    }

    /// <summary>
    /// True only when the section was entered without waiting; the caller must then call NuXMutex_Unlock.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NuXMutex_TryLock(NuXThreads.Mutex* a)
    {
        return TryEnterCriticalSection(*(int*)((nint)a + 4)) == 1;
    }

    internal static void NuXMutex_Unlock(NuXThreads.Mutex* a)
    {
        LeaveCriticalSection(*(int*)((nint)a + 4));
    }

    internal static NuXThreads.Event.Impl* NuXEventImpl_Construct(NuXThreads.Event.Impl* a)
    {
        *(int*)a = -1;
        return a;
    }

    internal static void* NuXEventImpl_GetHandle(NuXThreads.Event.Impl* a)
    {
        // Returns the stored 32-bit value as a pointer; it is -1 until something replaces it.
        return (void*)(*(int*)a);
    }

    internal static void NuXEvent_WaitForever(NuXThreads.Event* a)
    {
        NuXEvent_Wait(a, -1);
    }

    /// <summary>
    /// Returns the value written, not the previous one; AtomicExchange returns the previous one.
    /// </summary>
    internal static int AtomicStore(int* x, int y)
    {
        InterlockedExchange(x, y);
        return y;
    }

    internal static int AtomicIncrement(int* x)
    {
        // InterlockedIncrement returns the new value, so a count at 0 yields 1.
        return InterlockedIncrement(x);
    }

    internal static int AtomicDecrement(int* x)
    {
        return InterlockedDecrement(x);
    }

    internal static int AtomicAdd(int* x, int y)
    {
        // InterlockedExchangeAdd returns the old value, so y is added back to report the new one.
        // Example: old 5 and y 3 store 8 and return 8.
        return InterlockedExchangeAdd(x, y) + y;
    }

    internal static int AtomicExchange(int* x, int y)
    {
        return InterlockedExchange(x, y);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AtomicCompareAndSwap(int* x, int equalTo, int y)
    {
        // The Win32 argument order is destination, new value, comparand. The swap happened exactly
        // when the returned old value equals equalTo.
        int num = ((InterlockedCompareExchange(x, y, equalTo) == equalTo) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static void* AtomicExchangePointer(void** p, void* q)
    {
        return (void*)InterlockedExchange((int*)p, (int)q);
    }

    /// <summary>
    /// Returns the pointer just stored; AtomicExchangePointer returns the one it replaced.
    /// </summary>
    internal static void* AtomicStorePointer(void** p, void* q)
    {
        InterlockedExchange((int*)p, (int)q);
        return (void*)(nint)q;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AtomicCompareAndSwapPointer(void** p, void* equalTo, void* q)
    {
        // Pointer version of AtomicCompareAndSwap; true only when *p held equalTo and now holds q.
        int num = ((InterlockedCompareExchange((int*)p, (int)q, (int)equalTo) == (nint)equalTo) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static void* NuXThreadImpl_GetHandle(NuXThreads.Thread.Impl* a)
    {
        // The thread handle is the field at offset 4.
        return (void*)(*(int*)((nint)a + 4));
    }

    internal static int dqt()
    {
        // GetTickCount counts milliseconds in 32 bits and wraps. Once the count passes
        // int.MaxValue, the cast result is negative.
        return (int)GetTickCount();
    }

    internal static void dqu(int ms)
    {
        // A negative ms becomes a large unsigned value. Example: -1 becomes uint.MaxValue.
        Sleep((uint)ms);
    }

    internal static void dqv()
    {
        // Yields the rest of the time slice to a ready thread; whether one ran is ignored.
        SwitchToThread();
    }

    internal static NuXThreads.ThreadIdVoid* dqw()
    {
        return (NuXThreads.ThreadIdVoid*)GetCurrentThreadId();
    }

    internal static void NuXThread_WaitForEnd(NuXThreads.Thread* a)
    {
        NuXThread_Join(a, -1);
    }

    internal static void drh(NuXThreads.Thread* a)
    {
    }

    internal static int drj(uint x)
    {
        return (int)x;
    }

    internal static void CopyStringBounded(sbyte* dest, sbyte* source, uint maxSize)
    {
        // strncpy leaves dest unterminated when source has maxSize or more characters, hence the
        // explicit 0 at dest[maxSize]. dest must hold maxSize + 1 bytes.
        strncpy(dest, source, maxSize);
        *(sbyte*)((nint)dest + (int)maxSize) = 0;
    }

    internal static void drl(sbyte* @string)
    {
        *@string = 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool RcString_Equals(NEd.rcString* a, sbyte* s)
    {
        int num = ((RcString_Compare(a, s) == 0) ? 1 : 0);
        return (byte)num != 0;
    }

    /// <summary>
    /// A null reference never matches, so this returns false without calling RcString_Compare.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool RefString_Equals(NEd.refString* a, sbyte* cstring)
    {
        int num;
        num = ((*(int*)a != 0 && RcString_Compare(*(int*)a, cstring) == 0) ? 1 : 0);
        return (byte)num != 0;
    }

    internal static cDateTime* drn(cDateTime* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static uint drr(rcBinary* a)
    {
        return *(uint*)((nint)a + 8);
    }

    internal static byte* drs(rcBinary* a, uint offset, uint size)
    {
        // The data pointer is the field at offset 12; offset is added in bytes.
        return (byte*)(*(int*)((nint)a + 12) + (int)offset);
    }

    internal static void drx(NEd.xMedia* a)
    {
        ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)a);
    }

    internal static void drz(NEd.xMediaWriteOutSideMedia* a)
    {
        ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)a);
    }

    internal static void dsb(NEd.xMediaReadOutsideMedia* a)
    {
        ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)a);
    }

    internal static sbyte* FileType_GetExtension(NEd.cFileType* a)
    {
        // The description occupies bytes 0 to 128, the two 32-bit codes sit at 132 and 136, and
        // the extension starts at 140.
        return (sbyte*)((nint)a + 140);
    }

    internal static sbyte* DirSpec_GetPath(NEd.cDirSpec* a)
    {
        return (sbyte*)a;
    }

    /// <summary>
    /// Both codes get the same constant, and both strings start empty.
    /// </summary>
    internal static NEd.cFileType* FileType_Construct(NEd.cFileType* a)
    {
        *(int*)((nint)a + 132) = 1061109567;
        *(int*)((nint)a + 136) = 1061109567;
        *(sbyte*)a = 0;
        *(sbyte*)((nint)a + 140) = 0;
        return a;
    }

    internal static NEd.cFileType* FileType_Construct(NEd.cFileType* a, sbyte* description, sbyte* extension, uint macType)
    {
        *(int*)((nint)a + 132) = 1061109567;
        *(int*)((nint)a + 136) = (int)macType;
        // Each string field holds at most 128 characters, and a 0 is forced at index 128 because
        // strncpy leaves long input unterminated.
        strncpy((sbyte*)a, description, 128u);
        *(sbyte*)((nint)a + 128) = 0;
        sbyte* num = (sbyte*)((nint)a + 140);
        strncpy(num, extension, 128u);
        *(sbyte*)((nint)num + 128) = 0;
        return a;
    }

    internal static NEd.cFileType* FileType_Construct(NEd.cFileType* a, sbyte* description, sbyte* extension, uint macCreator, uint macType)
    {
        *(int*)((nint)a + 132) = (int)macCreator;
        *(int*)((nint)a + 136) = (int)macType;
        strncpy((sbyte*)a, description, 128u);
        *(sbyte*)((nint)a + 128) = 0;
        sbyte* num = (sbyte*)((nint)a + 140);
        strncpy(num, extension, 128u);
        *(sbyte*)((nint)num + 128) = 0;
        return a;
    }

    /// <summary>
    /// Copies at most 260 characters and always terminates. A trailing backslash is added only when
    /// the path is not empty, the length is under 260 and the path does not already end with one.
    /// Example: "C:\dir" becomes "C:\dir\"; "" stays "".
    /// </summary>
    internal static NEd.cDirSpec* DirSpec_Construct(NEd.cDirSpec* a, sbyte* dirPath)
    {
        strncpy((sbyte*)a, dirPath, 260u);
        *(sbyte*)((nint)a + 260) = 0;
        NEd.cDirSpec* ptr = a;
        if (*(sbyte*)a != 0)
        {
            do
            {
                ptr = (NEd.cDirSpec*)((nint)ptr + 1);
            }
            while (*(sbyte*)ptr != 0);
        }
        int num = (int)((nint)ptr - (nint)a);
        // Example: a 259-character path gets the backslash at index 259 and the terminator at
        // index 260, the last byte strncpy's bound allows for. A 260-character path gets none.
        if (num != 0 && num < 260 && *(sbyte*)((nint)a + num - 1) != 92)
        {
            *(sbyte*)((nint)a + num) = 92;
            *(sbyte*)((nint)a + num + 1) = 0;
        }
        return a;
    }

    internal static NEd.cFileSpec* FileSpec_Construct(NEd.cFileSpec* a, sbyte* filePath)
    {
        // Holds up to 260 characters plus the terminator at 260.
        strncpy((sbyte*)a, filePath, 260u);
        *(sbyte*)((nint)a + 260) = 0;
        return a;
    }

    /// <summary>
    /// Compares the two paths byte by byte as signed chars, case-sensitive. It returns false at the
    /// first difference in either direction, and true when both reach the terminator together. val
    /// is the distance a minus b, so val plus ptr reads a at the same index.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FileSpec_Equals(NEd.cFileSpec* a, NEd.cFileSpec* b)
    {
        NEd.cFileSpec* ptr = b;
        sbyte b2;
        sbyte b3;
        if ((b2 = *(sbyte*)a) < (b3 = *(sbyte*)b))
        {
            return false;
        }
        int val = (int)((nint)a - (nint)b);
        while (true)
        {
            if (b2 > b3)
            {
                return false;
            }
            if (b2 == 0)
            {
                return true;
            }
            ptr = (NEd.cFileSpec*)((nint)ptr + 1);
            b2 = *(sbyte*)(val + (nint)ptr);
            b3 = *(sbyte*)ptr;
            if (b2 < b3)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Returns the text after the last backslash, otherwise after the last colon, otherwise null.
    /// Example: "C:\d\f.txt" and "C:f.txt" give "f.txt", "f.txt" gives null, and "C:\d\" gives an
    /// empty string.
    /// </summary>
    internal static sbyte* FileSpec_GetFileName(NEd.cFileSpec* a)
    {
        sbyte* ptr = strrchr((sbyte*)a, 92);
        if (ptr != null)
        {
            ptr = (sbyte*)((nint)ptr + 1);
        }
        else
        {
            ptr = strrchr((sbyte*)a, 58);
            if (ptr != null)
            {
                ptr = (sbyte*)((nint)ptr + 1);
            }
        }
        return ptr;
    }

    /// <summary>
    /// Copies the file-name part with its terminator into str, or the whole path when there is no
    /// separator. str must hold up to 261 bytes.
    /// </summary>
    internal static void FileSpec_CopyFileName(NEd.cFileSpec* a, sbyte* str)
    {
        sbyte* ptr = FileSpec_GetFileName(a);
        if (ptr != null)
        {
            sbyte* ptr2 = ptr;
            int val = (int)((nint)str - (nint)ptr);
            sbyte b;
            do
            {
                b = *ptr2;
                *(sbyte*)(val + (nint)ptr2) = b;
                ptr2 = (sbyte*)((nint)ptr2 + 1);
            }
            while (b != 0);
            return;
        }
        NEd.cFileSpec* ptr3 = a;
        int val2 = (int)((nint)str - (nint)a);
        sbyte b2;
        do
        {
            b2 = *(sbyte*)ptr3;
            *(sbyte*)(val2 + (nint)ptr3) = b2;
            ptr3 = (NEd.cFileSpec*)((nint)ptr3 + 1);
        }
        while (b2 != 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FileSpec_Exists(NEd.rcFileSpec* a)
    {
        // Mode 0 asks only whether the path at offset 8 exists, and _access returns 0 when it
        // does.
        return _access((sbyte*)((nint)a + 8), 0) == 0;
    }

    /// <summary>
    /// Increments the count at offset 4 of the object before storing it. A null pointer is stored
    /// without touching any count.
    /// </summary>
    internal static NEd.nt* dti(NEd.nt* a, NEd.rcFileSpec* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((nint)objectPointer + 4));
        }
        *(int*)a = (int)objectPointer;
        return a;
    }

    internal static NEd.rcFileSpec* dtj(NEd.nt* a)
    {
        return (NEd.rcFileSpec*)(*(int*)a);
    }

    internal static void dtk(NEd.nt* a)
    {
        // Releases the stored pointer, leaving the field unchanged.
        ReleaseReference(*(int*)a);
    }

    internal static NEd.ns* dtl(NEd.ns* a, NEd.rcDirSpec* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((nint)objectPointer + 4));
        }
        *(int*)a = (int)objectPointer;
        return a;
    }

    internal static NEd.rcDirSpec* dtm(NEd.ns* a)
    {
        return (NEd.rcDirSpec*)(*(int*)a);
    }

    internal static void dtn(NEd.ns* a)
    {
        ReleaseReference(*(int*)a);
    }

    /// <summary>
    /// Two null references count as equal and one null as different. Two set references are
    /// compared through dck on the field at offset 8 of each object.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool WideStringRef_NotEquals(NEd.cx* left, NEd.cx* right)
    {
        int num = *(int*)left;
        if (num != 0)
        {
            if (*(int*)right == 0)
            {
                return true;
            }
            return !dck((NEd.ew*)(num + 8), (NEd.ew*)(*(int*)right + 8));
        }
        if (*(int*)right == 0)
        {
            return false;
        }
        return true;
    }

    internal static NEd.refString* RefString_Construct(NEd.refString* a, sbyte c)
    {
        // Allocates 36 bytes. If RcString_Construct throws, the finally block frees that block. A
        // null allocation leaves result null, and that null goes to cfq.
        NEd.rcString* ptr = (NEd.rcString*)@new(36u);
        bool succeeded = false;
        NEd.rcString* result;
        try
        {
            if (ptr != null)
            {
                result = RcString_Construct(ptr, c);
                succeeded = true;
            }
            else
            {
                result = null;
                succeeded = true;
            }
        }
        finally
        {
            if (!succeeded)
            {
                delete((void*)ptr);
            }
        }
        cfq((NEd.fb*)a, result);
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool RefString_NotEquals(NEd.refString* a, NEd.refString* @string)
    {
        int num;
        // Identical pointers, including two nulls, count as equal. Different pointers are equal
        // only when both are set and RcString_Equals matches their characters.
        if ((num = *(int*)a) != *(int*)@string)
        {
            if (num != 0 && *(int*)@string != 0 && RcString_Equals((NEd.rcString*)num, RcString_GetChars(*(NEd.rcString**)@string)))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    internal static sbyte* FileType_GetDescription(NEd.cFileType* a)
    {
        return (sbyte*)a;
    }

    internal static sbyte* FileSpec_GetPath(NEd.cFileSpec* a)
    {
        return (sbyte*)a;
    }

    internal static void dtw(NEd.xRegistryKeyNotOfExpectedType* a)
    {
        ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)a);
    }

    internal static void ValueHolder_Destruct(NEd.ol* a)
    {
        ReleaseReference(*(int*)a);
    }

    internal static NEd.ol* dvf(NEd.ol* a, NEd.ol* b)
    {
        dvw((NEd.ok*)a, (NEd.ok*)b);
        return a;
    }

    internal static byte* dvq(NEd.ig* a)
    {
        return (byte*)(*(int*)((nint)a + 8));
    }

    internal static byte* dvr(NEd.ie* a)
    {
        return (byte*)(*(int*)((nint)a + 8));
    }

    [SpecialName]
    internal static NEd.oj* dvs(NEd.oj* a, NEd.oj* objectReference)
    {
        // Copy construction: adds a reference for the source's object. a holds no previous
        // pointer, so nothing is released.
        NEd.rcRegistryKey* ptr = (NEd.rcRegistryKey*)(*(int*)objectReference);
        if (ptr != null)
        {
            IncrementReferenceCount((int*)((nint)ptr + 4));
        }
        *(int*)a = (int)ptr;
        return a;
    }

    internal static NEd.oj* dvs(NEd.oj* a, NEd.rcRegistryKey* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((nint)objectPointer + 4));
        }
        *(int*)a = (int)objectPointer;
        return a;
    }

    internal static NEd.rcRegistryKey* dvt(NEd.oj* a)
    {
        return (NEd.rcRegistryKey*)(*(int*)a);
    }

    internal static void dvu(NEd.oj* a)
    {
        ReleaseReference(*(int*)a);
    }

    [SpecialName]
    internal static NEd.ok* dvv(NEd.ok* a, NEd.ok* objectReference)
    {
        NEd.oo* ptr = (NEd.oo*)(*(int*)objectReference);
        if (ptr != null)
        {
            IncrementReferenceCount((int*)((nint)ptr + 4));
        }
        *(int*)a = (int)ptr;
        return a;
    }

    /// <summary>
    /// Assignment: the new object's count is raised before the old one is released. Assigning an
    /// object to itself therefore never drops its count to zero in between.
    /// </summary>
    internal static NEd.ok* dvw(NEd.ok* a, NEd.ok* objectReference)
    {
        NEd.oo* ptr = (NEd.oo*)(*(int*)objectReference);
        if (ptr != null)
        {
            IncrementReferenceCount((int*)((nint)ptr + 4));
        }
        int num = *(int*)a;
        *(int*)a = (int)ptr;
        ReleaseReference((NEd.rcString*)num);
        return a;
    }

    internal static NEd.oo* dvx(NEd.ok* a)
    {
        return (NEd.oo*)(*(int*)a);
    }

    internal static void dvy(NEd.ok* a)
    {
        ReleaseReference(*(int*)a);
    }

    internal static int dwa(NEd.oo* a)
    {
        // Reads the int 8 bytes before the object; dwd reads the one 12 bytes before.
        return *(int*)((nint)a - 8);
    }

    internal static int dwd(NEd.oo* a)
    {
        return *(int*)((nint)a - 12);
    }

    internal static void dwg(NEd.oo* a)
    {
    }

    internal static int dwh(NEd.oo* a)
    {
        return 0;
    }

    internal static NEd.ol* dwi(NEd.ol* a, NEd.oo* objectPointer)
    {
        // Passes the address of the parameter, so dvv reads objectPointer as the single pointer
        // field of a reference and adds a reference for it.
        dvv((NEd.ok*)a, (NEd.ok*)&objectPointer);
        return a;
    }
}
