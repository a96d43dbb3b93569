internal partial class Module1
{
	/// <summary>
	/// Copy-constructs an exception pointer in place by delegating to __ExceptionPtrCopy, then
	/// returns the destination so calls can chain.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std._Exception_ptr* ExceptionPtr_Construct(std._Exception_ptr* a, std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)a, (void*)_Rhs);
		return a;
	}

	/// <summary>
	/// _N counts 2-byte characters, so it is shifted left once to get the byte count that memmove
	/// needs. For example, 5 characters become 10 bytes. memmove handles overlapping ranges.
	/// </summary>
	internal unsafe static char* wmemmove(char* _S1, char* _S2, uint _N)
	{
		return (char*)memmove((void*)_S1, (void*)_S2, _N << 1);
	}

	/// <summary>
	/// Converts the count the same way as wmemmove: _Count characters become _Count * 2 bytes for
	/// memmove.
	/// </summary>
	internal unsafe static char* MoveWideChars(char* _First1, char* _First2, uint _Count)
	{
		return (char*)memmove((void*)_First1, (void*)_First2, _Count << 1);
	}

	/// <summary>
	/// Copies exactly one 2-byte character from _Right to _Left.
	/// </summary>
	internal unsafe static void cdp(char* _Left, char* _Right)
	{
		*(ushort*)_Left = *(ushort*)_Right;
	}

	/// <summary>
	/// Zeroes both 4-byte words of the iterator base before cdr copies from _Right, so cdr starts
	/// from an empty iterator.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std._Iterator_base12* cdq(std._Iterator_base12* a, std._Iterator_base12* _Right)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		cdr(a, _Right);
		return a;
	}

	internal unsafe static void cdt(std._Iterator_base12* a)
	{
	}

	/// <summary>
	/// Ignores b and returns a unchanged.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.ch* cdu(std.ch* a, std.ch* b)
	{
		return a;
	}

	/// <summary>
	/// Destroying this exception goes straight to the base through StdException_Destruct.
	/// </summary>
	internal unsafe static void cdw(std.runtime_error* a)
	{
		StdException_Destruct((std.exception*)a);
	}

	/// <summary>
	/// The locale's first word is shared between the copies. The copy stores the same value, and
	/// LocaleImpl_AddReference counts one more reference for the new locale.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.locale* cdy(std.locale* a, std.locale* _Right)
	{
		int implementation = *(int*)_Right;
		*(int*)a = implementation;
		LocaleImpl_AddReference(implementation);
		return a;
	}

	internal unsafe static void cea(std.system_error* a)
	{
		StdException_Destruct((std.exception*)a);
	}

	/// <summary>
	/// Delegates to cea, which in turn ends in StdException_Destruct.
	/// </summary>
	internal unsafe static void cec(std.ios_base.failure* a)
	{
		cea((std.system_error*)a);
	}

	/// <summary>
	/// The reference count lives at offset 4 of the object. A null pointer is skipped and nothing
	/// is counted.
	/// </summary>
	internal unsafe static void AddReference(NEd.rc* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
	}

	/// <summary>
	/// Skips memmove when there is nothing to copy or when source and destination are the same
	/// address. Otherwise memmove copies correctly even when the ranges overlap.
	/// </summary>
	internal unsafe static void CopyByteElements(sbyte* dest, sbyte* source, uint elements)
	{
		if (elements > 0u && dest != source)
		{
			memmove((void*)dest, (void*)source, elements);
		}
	}

	internal unsafe static void cei(uint count, sbyte* elements)
	{
	}

	/// <summary>
	/// A holder here is one word holding the object pointer. Destroying it hands that word to
	/// ReleaseReference, which may be 0 for an empty holder.
	/// </summary>
	internal unsafe static void cej(NEd.cy* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static void cek(NEd.cz* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static void RefString_Destruct(NEd.refString* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Copying a refString shares the same rcString: cfq copies the pointer and increments the
	/// count at offset 4.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.refString* RefString_Construct(NEd.refString* a, NEd.refString* r)
	{
		cfq((NEd.fb*)a, (NEd.fb*)r);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.cs* StdWString_Construct(std.cs* a, std.cs* _Right)
	{
		// StdWString_Tidy(a, false, 0) runs on the target before StdWString_AssignSubstring copies _Right into it.
		StdWString_Tidy(a, false, 0u);
		// Start 0 and count uint.MaxValue select the whole of _Right.
		StdWString_AssignSubstring(a, _Right, 0u, uint.MaxValue);
		return a;
	}

	/// <summary>
	/// Passes true as the second argument to StdWString_Tidy, where StdWString_Construct passes
	/// false.
	/// </summary>
	internal unsafe static void StdWString_Destruct(std.cs* a)
	{
		StdWString_Tidy(a, true, 0u);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.ek* ces(std.ek* a, std.ek* b)
	{
		return a;
	}

	/// <summary>
	/// The character count is stored as an int at offset 16 of the string object.
	/// </summary>
	internal unsafe static uint StdWString_GetSize(std.cs* a)
	{
		return (uint)*(int*)((byte*)a + 16);
	}

	internal unsafe static std.es* cex(std.es* a, std.em* _Al)
	{
		return a;
	}

	internal unsafe static void cey(std.es* a)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.em* WideCharAllocator_Construct(std.em* a, std.em* b)
	{
		return a;
	}

	/// <summary>
	/// Stores the new length at +16, then writes a zero character just past it so the text stays
	/// terminated. With _Newsize 3, the terminator lands at byte offset 6 of the buffer, so the
	/// buffer must hold at least _Newsize + 1 characters.
	/// </summary>
	internal unsafe static void StdWString_SetLength(std.cs* a, uint _Newsize)
	{
		*(int*)((byte*)a + 16) = (int)_Newsize;
		*(short*)((byte*)StdWString_GetBuffer(a) + (int)(_Newsize * 2u)) = 0;
	}

	/// <summary>
	/// The count argument is ignored; delete frees the block whatever its size.
	/// </summary>
	internal unsafe static void WideCharAllocator_Deallocate(std.em* a, char* _Ptr, uint __unnamed001)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Reports one less than WideCharAllocator_GetMaxSize.
	/// </summary>
	internal unsafe static uint StdWString_GetMaxSize(std.cs* a)
	{
		return 2147483646U;
	}

	internal unsafe static char* WideCharAllocator_Allocate(std.em* a, uint _Count)
	{
		return AllocateWideChars(_Count, null);
	}

	internal unsafe static uint WideCharAllocator_GetMaxSize(std.em* a)
	{
		return 2147483647U;
	}

	/// <summary>
	/// Starts the new array on its 16-byte inline buffer at +4: pointer at +0, size 0 at +20,
	/// capacity 16 at +24. It then resizes to the source's size at +20.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static ct* ByteArray_Construct(ct* b, ct* a)
	{
		*(int*)b = (int)((byte*)b + 4);
		*(int*)((byte*)b + 20) = 0;
		*(int*)((byte*)b + 24) = 16;
		ByteArray_SetSizeExactly(b, (uint)*(int*)((byte*)a + 20));
		// The byte count copied is the capacity field at +24, read after ByteArray_SetSizeExactly
		// has run.
		CopyByteElements((sbyte*)*(int*)b, (sbyte*)*(int*)a, (uint)*(int*)((byte*)b + 24));
		return b;
	}

	/// <summary>
	/// Only a heap buffer is freed. When the pointer at +0 still points at the inline buffer at +4,
	/// there is nothing to delete.
	/// </summary>
	internal unsafe static void ByteArray_Destruct(ct* a)
	{
		int buffer = *(int*)a;
		if (buffer != (int)((byte*)a + 4))
		{
			delete((void*)buffer);
		}
	}

	internal unsafe static void cfm(NEd.ez* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Copying shares the target: cft forwards to cfx, which increments the count at +4 before
	/// storing the pointer.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.cw* NarrowStringRef_Construct(NEd.cw* a, NEd.cw* objectReference)
	{
		cft((NEd.cy*)a, (NEd.cy*)objectReference);
		return a;
	}

	internal unsafe static void WideStringPointer_Destruct(NEd.fa* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Copying shares the target: cfu forwards to WideStringPointer_Construct, which increments the
	/// count before storing the pointer.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.cx* WideStringRef_Construct(NEd.cx* a, NEd.cx* objectReference)
	{
		cfu((NEd.cz*)a, (NEd.cz*)objectReference);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.fb* cfq(NEd.fb* a, NEd.fb* objectReference)
	{
		// Increments the shared rcString's count before storing the pointer. A null source gives a
		// null holder and no count is touched.
		NEd.rcString* target = (NEd.rcString*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static void cfr(NEd.fb* a)
	{
		ReleaseReference(*(int*)a);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.cy* cft(NEd.cy* a, NEd.cy* b)
	{
		cfx((NEd.ez*)a, (NEd.ez*)b);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.cz* cfu(NEd.cz* a, NEd.cz* b)
	{
		WideStringPointer_Construct((NEd.fa*)a, (NEd.fa*)b);
		return a;
	}

	/// <summary>
	/// Sets the byte count at +20 to exactNewSize. The buffer changes only when exactNewSize
	/// differs from the capacity at +24. Up to 16 bytes go back into the inline buffer; anything
	/// larger goes to ByteArray_MoveToHeapBuffer. For example, capacity 16 and new size 20 calls ByteArray_MoveToHeapBuffer(a, 20) and then
	/// stores size 20.
	/// </summary>
	internal unsafe static void ByteArray_SetSizeExactly(ct* a, uint exactNewSize)
	{
		// When exactNewSize equals the current capacity, the buffer is kept and only the size at
		// +20 changes. For example, resizing an inline array to 16 never reallocates.
		if ((int)exactNewSize != *(int*)((byte*)a + 24))
		{
			// The size is cut to the new size before ByteArray_ShrinkToLocalBuffer or ByteArray_MoveToHeapBuffer runs, so neither copies more bytes
			// than the new buffer keeps.
			if (exactNewSize <= 16U)
			{
				if (exactNewSize < (uint)*(int*)((byte*)a + 20))
				{
					*(int*)((byte*)a + 20) = (int)exactNewSize;
				}
				ByteArray_ShrinkToLocalBuffer(a);
			}
			else
			{
				if (exactNewSize < (uint)*(int*)((byte*)a + 20))
				{
					*(int*)((byte*)a + 20) = (int)exactNewSize;
				}
				ByteArray_MoveToHeapBuffer(a, exactNewSize);
			}
		}
		*(int*)((byte*)a + 20) = (int)exactNewSize;
	}

	internal unsafe static void cfw(sbyte* array)
	{
		delete((void*)array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.ez* cfx(NEd.ez* a, NEd.ez* objectReference)
	{
		NEd.cu* target = (NEd.cu*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.fa* WideStringPointer_Construct(NEd.fa* a, NEd.fa* objectReference)
	{
		NEd.cv* target = (NEd.cv*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	/// <summary>
	/// Moves heap contents back into the inline buffer: it copies size (+20) bytes, frees the heap
	/// block, repoints +0 at +4 and resets the capacity to 16. The size must already be 16 or less,
	/// as ByteArray_SetSizeExactly ensures. If the buffer is already inline, nothing happens.
	/// </summary>
	internal unsafe static void ByteArray_ShrinkToLocalBuffer(ct* a)
	{
		sbyte* localBuffer = (sbyte*)a + 4;
		int buffer = *(int*)a;
		if (buffer != (int)localBuffer)
		{
			CopyByteElements(localBuffer, (sbyte*)buffer, (uint)*(int*)((byte*)a + 20));
			delete((void*)*(int*)a);
			*(int*)a = (int)localBuffer;
			*(int*)((byte*)a + 24) = 16;
		}
	}

	internal unsafe static void cgb(NEd.fm* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Allocates elementCount bytes; each element is a single byte.
	/// </summary>
	internal unsafe static sbyte* AllocateByteElements(uint elementCount)
	{
		return (sbyte*)@new(elementCount);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.fm* cge(NEd.fm* a, NEd.fm* objectReference)
	{
		NEd.rc* target = (NEd.rc*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	/// <summary>
	/// Placement form: allocates nothing and returns _Where, so the caller constructs into memory
	/// it already holds.
	/// </summary>
	internal unsafe static void* @new(uint __unnamed000, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Both offsets are added to their base pointers before memmove, and count is in bytes, so
	/// overlapping ranges copy correctly.
	/// </summary>
	internal unsafe static void cgg(int count, byte* source, int sourceOffset, byte* destination, int destinationOffset)
	{
		memmove((void*)(destination + destinationOffset), (void*)(source + sourceOffset), (uint)count);
	}

	/// <summary>
	/// Stores a new block of length bytes through a.
	/// </summary>
	internal unsafe static void cgh(int length, byte** a)
	{
		*a = (byte*)@new((uint)length);
	}

	/// <summary>
	/// The length argument is ignored; only the pointer is freed.
	/// </summary>
	internal unsafe static void cgi(int __unnamed000, byte* array)
	{
		delete((void*)array);
	}

	/// <summary>
	/// Destruction is handed to the WideStringBase part of the object.
	/// </summary>
	internal unsafe static void WideString_Destruct(NEd.cv* a)
	{
		WideStringBase_Destruct((NEd.ea*)a);
	}

	internal unsafe static void NarrowStringRef_Destruct(NEd.cw* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static void WideStringRef_Destruct(NEd.cx* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Assignment goes through WideStringPointer_Assign, which increments the new target before
	/// releasing the old one.
	/// </summary>
	internal unsafe static NEd.cx* WideStringRef_Assign(NEd.cx* a, NEd.cx* b)
	{
		WideStringPointer_Assign((NEd.fa*)a, (NEd.fa*)b);
		return a;
	}

	internal unsafe static NEd.cz* cgt(NEd.cz* a, NEd.cz* b)
	{
		WideStringPointer_Assign((NEd.fa*)a, (NEd.fa*)b);
		return a;
	}

	/// <summary>
	/// If RcString_Construct throws, constructed stays false and the finally block frees the raw 36 bytes. If the
	/// allocation returned null, the holder is left holding null.
	/// </summary>
	internal unsafe static NEd.refString* RefString_Construct(NEd.refString* a, sbyte* cstring)
	{
		NEd.rcString* memory = (NEd.rcString*)@new(36u);
		bool constructed = false;
		NEd.rcString* objectPointer;
		try
		{
			if (memory != null)
			{
				objectPointer = RcString_Construct(memory, cstring);
			}
			else
			{
				objectPointer = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)memory);
			}
		}
		// cfq adds the holder's own reference. If the allocation returned null, the holder stores
		// null and no count changes.
		cfq((NEd.fb*)a, objectPointer);
		return a;
	}

	internal unsafe static void cht(NEd.hz* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Zero in both words is the unset time, for which PathTime_IsSet reports false.
	/// </summary>
	internal unsafe static NEd.cPathTime* PathTime_Construct(NEd.cPathTime* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	/// <summary>
	/// The high word goes at +0 and the low word at +4, the same split that the long overload and
	/// PathTime_ToCTime use.
	/// </summary>
	internal unsafe static NEd.cPathTime* PathTime_Construct(NEd.cPathTime* a, uint high, uint low)
	{
		*(int*)a = (int)high;
		*(int*)((byte*)a + 4) = (int)low;
		return a;
	}

	/// <summary>
	/// Orders by the high word first and compares the low words only when the high words are equal.
	/// Callers use only the sign: high 1 against high 2 gives a negative result.
	/// </summary>
	internal unsafe static int PathTime_Compare(NEd.cPathTime* a, NEd.cPathTime* other)
	{
		uint difference = (uint)(*(int*)a - *(int*)other);
		if (difference != 0)
		{
			return (int)difference;
		}
		return *(int*)((byte*)a + 4) - *(int*)((byte*)other + 4);
	}

	/// <summary>
	/// Zeroes the two flag bytes at +0 and +1 and stores fixed constants at +4, +8 and +12.
	/// </summary>
	internal unsafe static NEd.cPathAttributes* PathAttributes_Construct(NEd.cPathAttributes* a)
	{
		*(sbyte*)a = 0;
		*(sbyte*)((byte*)a + 1) = 0;
		*(int*)((byte*)a + 4) = 128;
		*(int*)((byte*)a + 8) = 1061109567;
		*(int*)((byte*)a + 12) = 1061109567;
		return a;
	}

	/// <summary>
	/// Sets the single option byte to 1.
	/// </summary>
	internal unsafe static NEd.cFileCreationOptions* FileCreationOptions_Construct(NEd.cFileCreationOptions* a)
	{
		*(sbyte*)a = 1;
		return a;
	}

	internal unsafe static NEd.cPathTime* PathTime_Construct(NEd.cPathTime* a, long cTime)
	{
		// Converts seconds since the Unix epoch into 100-nanosecond ticks since the FILETIME
		// epoch. 11644473600 is the gap between the two epochs in seconds, and 10000000 is ticks
		// per second. For example, cTime 0 gives 116444736000000000, stored as the high word at +0
		// and the low word at +4.
		long fileTime = (cTime + 11644473600L) * 10000000L;
		*(int*)a = (int)(fileTime >> 32);
		*(int*)((byte*)a + 4) = (int)fileTime;
		return a;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool PathTime_IsSet(NEd.cPathTime* a)
	{
		int result;
		if (*(int*)a == 0 && *(int*)((byte*)a + 4) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	internal unsafe static long PathTime_ToCTime(NEd.cPathTime* a)
	{
		// Rebuilds the 64-bit tick count, treating the low word as unsigned so that its top bit
		// does not sign-extend into the high half.
		long fileTime = (long)(uint)*(int*)a << 32 | (uint)*(int*)((byte*)a + 4);
		// Times before the Unix epoch return 0 rather than a negative count.
		if (fileTime < 116444736000000000L)
		{
			return 0L;
		}
		// The subtracted constant is 5000000 ticks smaller than the epoch offset, so half a second
		// is added before dividing, which rounds to the nearest second. For example, 15000000
		// ticks past the epoch give (15000000 + 5000000) / 10000000 = 2, while 14000000 ticks give
		// 1.
		fileTime = (fileTime - 116444735995000000L) / 10000000L;
		return fileTime;
	}

	internal unsafe static void cjg(NEd.ic* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Reports int.MaxValue whatever the file's contents.
	/// </summary>
	internal unsafe static int cjk(NEd.rcExtFile* a)
	{
		return int.MaxValue;
	}

	internal unsafe static void cjn(NEd.rcExtFile* a)
	{
		// FlushFileBuffers returns zero on failure, and only then is ThrowLastWindowsError called. The handle is
		// read from 4 bytes before a.
		if (FlushFileBuffers(*(int*)((byte*)a - 4)) == 0)
		{
			ThrowLastWindowsError();
		}
	}

	/// <summary>
	/// Seeks to the absolute position index (origin 0), then reads up to count bytes into the
	/// array's data pointer at +8, advanced by offset. A failed seek returns 0. Otherwise fread's
	/// count is returned, which can be short at end of file. The FILE pointer is at +4 of a.
	/// </summary>
	internal unsafe static int ExtReadOnlyStdFile_ReadAt(NEd.rcExtReadOnlyStdFile* a, int index, int count, NEd.ie* array, int offset)
	{
		FILE* file = (FILE*)*(int*)((byte*)a + 4);
		if (fseek(file, index, 0) != 0)
		{
			return 0;
		}
		return (int)fread((void*)((byte*)*(int*)((byte*)array + 8) + offset), 1u, (uint)count, (FILE*)*(int*)((byte*)a + 4));
	}

	internal unsafe static int ExtStdFile_GetSize(NEd.rcExtStdFile* a)
	{
		return int.MaxValue;
	}

	/// <summary>
	/// Seeks and copies like ExtReadOnlyStdFile_ReadAt but writes with fwrite. Here the FILE
	/// pointer is read from 4 bytes before a.
	/// </summary>
	internal unsafe static int ExtStdFile_WriteAt(NEd.rcExtStdFile* a, int index, int count, NEd.ig* array, int offset)
	{
		FILE* file = (FILE*)*(int*)((byte*)a - 4);
		if (fseek(file, index, 0) != 0)
		{
			return 0;
		}
		return (int)fwrite((void*)((byte*)*(int*)((byte*)array + 8) + offset), 1u, (uint)count, (FILE*)*(int*)((byte*)a - 4));
	}

	/// <summary>
	/// Flushes the stdio buffer of the FILE stored 4 bytes before a; the result of fflush is
	/// discarded.
	/// </summary>
	internal unsafe static void ExtStdFile_Flush(NEd.rcExtStdFile* a)
	{
		fflush((FILE*)*(int*)((byte*)a - 4));
	}

	internal unsafe static void ckn(NEd.ik* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static void ckp(NEd.il* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// OutputStream_Close runs on the stream before ExchangingFile_Finish receives the exchanging
	/// file stored at +28.
	/// </summary>
	internal unsafe static void ExchangingFileOutputStream_Close(NEd.rcExchangingFileOutputStream* a)
	{
		OutputStream_Close((NEd.je*)a);
		ExchangingFile_Finish(*(int*)((byte*)a + 28));
	}

	internal unsafe static void ckt(NEd.io* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static void cku(NEd.ip* a)
	{
		ReleaseReference(*(int*)a);
	}

	/// <summary>
	/// Sets up the inline buffer as the copy constructor does, resizes to elementCount, then copies
	/// exactly elementCount bytes. With elementCount 0, CopyByteElements does nothing, so elements
	/// is never read.
	/// </summary>
	internal unsafe static ct* ByteArray_Construct(ct* a, uint elementCount, sbyte* elements)
	{
		*(int*)a = (int)((byte*)a + 4);
		*(int*)((byte*)a + 20) = 0;
		*(int*)((byte*)a + 24) = 16;
		ByteArray_SetSizeExactly(a, elementCount);
		CopyByteElements((sbyte*)*(int*)a, elements, elementCount);
		return a;
	}

	internal unsafe static sbyte* clq(NEd.et* a)
	{
		// The data pointer of this array type sits at +8.
		return (sbyte*)*(int*)((byte*)a + 8);
	}

	internal unsafe static sbyte* NarrowString_GetChars(NEd.cu* a)
	{
		return (sbyte*)*(int*)((byte*)a + 16);
	}

	/// <summary>
	/// The element count is at +4; the matching character data pointer is at +8 (see clt).
	/// </summary>
	internal unsafe static int cls(NEd.ew* a)
	{
		return *(int*)((byte*)a + 4);
	}

	internal unsafe static char* clt(NEd.ew* a)
	{
		return (char*)*(int*)((byte*)a + 8);
	}

	internal unsafe static char* clv(NEd.ex* a)
	{
		return (char*)*(int*)((byte*)a + 8);
	}

	/// <summary>
	/// index counts characters, so the pointer advances 2 bytes per step.
	/// </summary>
	internal unsafe static char* clw(NEd.ex* a, int index)
	{
		return (char*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static int WideStringList_GetReadableSize(NEd.ea* a)
	{
		// The readable length is read from 8 bytes before a, so a points inside a larger object.
		return *(int*)((byte*)a - 8);
	}

	internal unsafe static int WideStringList_ReadRange(NEd.ea* a, int index, int count, NEd.ex* array, int offset)
	{
		int length = *(int*)((byte*)a - 8);
		// Clamps count so the range ends at the stored length. With length 10, index 8 and count
		// 5, count becomes 2. With index 12 it becomes -2 and is raised to 0, so nothing is
		// copied.
		if (index + count > length)
		{
			count = length - index;
			if (count < 0)
			{
				count = 0;
			}
		}
		NEd.ea* source;
		// The null test is on the enclosing object's start at a-20; the source handed to
		// CopyWideCharRange is at a-12.
		if ((byte*)a - 20 != null)
		{
			source = (NEd.ea*)((byte*)a - 12);
		}
		else
		{
			source = null;
		}
		CopyWideCharRange(count, (NEd.ew*)source, index, array, offset);
		return count;
	}

	internal unsafe static int WideStringList_GetWritableSize(NEd.ea* a)
	{
		// The writable length is read from 12 bytes before a.
		return *(int*)((byte*)a - 12);
	}

	/// <summary>
	/// Same clamping as WideStringList_ReadRange, but the length is read from a-12.
	/// </summary>
	internal unsafe static int WideStringList_WriteRange(NEd.ea* a, int index, int count, NEd.ew* array, int offset)
	{
		int length = *(int*)((byte*)a - 12);
		if (index + count > length)
		{
			count = length - index;
			if (count < 0)
			{
				count = 0;
			}
		}
		NEd.ea* destination;
		// The null test is on a-24; the destination handed on is at a-16, and the copy goes from
		// array into it.
		if ((byte*)a - 24 != null)
		{
			destination = (NEd.ea*)((byte*)a - 16);
		}
		else
		{
			destination = null;
		}
		CopyWideCharRange(count, array, offset, (NEd.ex*)destination, index);
		return count;
	}

	internal unsafe static void WideStringList_Flush(NEd.ea* a)
	{
	}

	internal unsafe static int WideStringList_GetMaxSize(NEd.ea* a)
	{
		// Reports 0 as the maximum size.
		return 0;
	}

	internal unsafe static char* WideString_GetText(NEd.cv* a)
	{
		// The character pointer is at +16, the same field that WideString_GetData returns.
		return (char*)*(int*)((byte*)a + 16);
	}

	internal unsafe static char* WideString_GetData(NEd.cv* a)
	{
		return (char*)*(int*)((byte*)a + 16);
	}

	internal unsafe static NEd.cu* cmp(NEd.ez* a)
	{
		return (NEd.cu*)*(int*)a;
	}

	/// <summary>
	/// IncrementReferenceCount on the new target runs before ReleaseReference on the previous value. Because of this order,
	/// assigning a holder its own object never hands that object to ReleaseReference first.
	/// </summary>
	internal unsafe static NEd.fa* WideStringPointer_Assign(NEd.fa* a, NEd.fa* objectReference)
	{
		NEd.cv* target = (NEd.cv*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		int previous = *(int*)a;
		*(int*)a = (int)target;
		// ReleaseReference receives the previous pointer, which is 0 when the holder was empty.
		ReleaseReference(previous);
		return a;
	}

	internal unsafe static NEd.cv* WideStringPointer_Get(NEd.fa* a)
	{
		return (NEd.cv*)*(int*)a;
	}

	internal unsafe static NEd.cv* WideStringPointer_MemberAccess(NEd.fa* a)
	{
		return (NEd.cv*)*(int*)a;
	}

	internal unsafe static NEd.cx* WideStringRef_Construct(NEd.cx* a, char* sz)
	{
		// Allocates 28 bytes for a WideString. If WideString_Construct throws, the finally block
		// frees them. If the allocation returned null, the holder ends up null.
		NEd.cv* memory = (NEd.cv*)@new(28u);
		bool constructed = false;
		NEd.cv* objectPointer;
		try
		{
			if (memory != null)
			{
				objectPointer = WideString_Construct(memory, sz);
			}
			else
			{
				objectPointer = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)memory);
			}
		}
		cfu((NEd.cz*)a, objectPointer);
		return a;
	}

	/// <summary>
	/// Follows the same allocate-construct-free-on-throw steps as the char* overload, but builds
	/// the string from the single byte c.
	/// </summary>
	internal unsafe static NEd.cx* WideStringRef_Construct(NEd.cx* a, sbyte c)
	{
		NEd.cv* memory = (NEd.cv*)@new(28u);
		bool constructed = false;
		NEd.cv* objectPointer;
		try
		{
			if (memory != null)
			{
				objectPointer = WideString_Construct(memory, c);
			}
			else
			{
				objectPointer = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)memory);
			}
		}
		cfu((NEd.cz*)a, objectPointer);
		return a;
	}

	internal unsafe static NEd.cx* WideStringRef_Construct(NEd.cx* a, NEd.cv* objectPointer)
	{
		cfu((NEd.cz*)a, objectPointer);
		return a;
	}

	/// <summary>
	/// An empty holder: the pointer is 0 and no reference is counted.
	/// </summary>
	internal unsafe static NEd.cx* WideStringRef_Construct(NEd.cx* a)
	{
		*(int*)a = 0;
		return a;
	}

	internal unsafe static void CopyWideCharRange(int count, NEd.ew* source, int sourceOffset, NEd.ex* destination, int destinationOffset)
	{
		// Reads each side's data pointer at +8 and adds the offsets, then lets the char* overload
		// copy character by character.
		CopyWideCharRange(count, (char*)*(int*)((byte*)source + 8) + sourceOffset, 0, (char*)*(int*)((byte*)destination + 8) + destinationOffset, 0);
	}

	internal unsafe static NEd.fb* cfq(NEd.fb* a, NEd.rcString* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static NEd.im* cmu(NEd.im* a, NEd.jc* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cmv(NEd.im* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static int cmw(NEd.ig* a)
	{
		return *(int*)((byte*)a + 4);
	}

	/// <summary>
	/// count is ignored; only index offsets the byte pointer at +8.
	/// </summary>
	internal unsafe static byte* cmx(NEd.ig* a, int index, int count)
	{
		return (byte*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static byte* cmz(NEd.ie* a, int index, int count)
	{
		return (byte*)*(int*)((byte*)a + 8) + index;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool InputStream_IsOpen(NEd.jc* a)
	{
		int result;
		// The stream counts as open when the word at +8 is nonzero; InputStream_Close zeroes it.
		if (*(int*)((byte*)a + 8) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Keeps reading until count bytes have arrived or a read returns 0, calling InputStream_FillBuffer(stream, 0)
	/// before each retry. The total can be less than count at end of data. The stream starts 8
	/// bytes before a.
	/// </summary>
	internal unsafe static int InputStream_ReadFully(NEd.jc* a, int count, NEd.ie* array, int offset)
	{
		// The stream object starts 8 bytes before a, and every read and refill in the loop uses
		// it.
		NEd.jc* stream = (NEd.jc*)((byte*)a - 8);
		int total = InputStream_ReadSome(stream, count, array, offset);
		int remaining = count - total;
		if (remaining > 0)
		{
			int read;
			do
			{
				InputStream_FillBuffer(stream, 0);
				// Writing at total + offset places each later read after the bytes already stored.
				// For example, with count 10 and a first read of 4, up to 6 more bytes go to
				// offset + 4.
				read = InputStream_ReadSome(stream, remaining, array, total + offset);
				total = read + total;
				remaining = count - total;
			}
			while (read != 0 && remaining > 0);
		}
		return total;
	}

	/// <summary>
	/// After this call +8 is zero, so InputStream_IsOpen on the same object reports false.
	/// </summary>
	internal unsafe static void InputStream_Close(NEd.jc* a)
	{
		// The reference held at +4 is released before both words are cleared, so a second close
		// releases 0.
		ReleaseReference(*(int*)((byte*)a + 4));
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
	}

	internal unsafe static NEd.iq* cnm(NEd.iq* a, NEd.je* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cnn(NEd.iq* a)
	{
		ReleaseReference(*(int*)a);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool OutputStream_IsOpen(NEd.je* a)
	{
		int result;
		// Same open rule as InputStream_IsOpen: a nonzero word at +8.
		if (*(int*)((byte*)a + 8) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.ia* cnz(NEd.ia* a, NEd.ia* objectReference)
	{
		NEd.rcFileSystemPath* target = (NEd.rcFileSystemPath*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static NEd.ia* cnz(NEd.ia* a, NEd.rcFileSystemPath* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static NEd.ia* cnz(NEd.ia* a)
	{
		*(int*)a = 0;
		return a;
	}

	/// <summary>
	/// Increments the new path before releasing the old one, the same order as
	/// WideStringPointer_Assign, so reassigning the held path does not drop it first.
	/// </summary>
	internal unsafe static NEd.ia* coa(NEd.ia* a, NEd.rcFileSystemPath* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		int previous = *(int*)a;
		*(int*)a = (int)objectPointer;
		ReleaseReference(previous);
		return a;
	}

	internal unsafe static NEd.rcFileSystemPath* cob(NEd.ia* a)
	{
		return (NEd.rcFileSystemPath*)*(int*)a;
	}

	internal unsafe static NEd.rcFileSystemPath* coc(NEd.ia* a)
	{
		return (NEd.rcFileSystemPath*)*(int*)a;
	}

	internal unsafe static void cod(NEd.ia* a)
	{
		ReleaseReference(*(int*)a);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.ij* coe(NEd.ij* a, NEd.ij* objectReference)
	{
		NEd.rcExchangingFile* target = (NEd.rcExchangingFile*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static NEd.ij* coe(NEd.ij* a, NEd.rcExchangingFile* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static NEd.rcExchangingFile* cof(NEd.ij* a)
	{
		return (NEd.rcExchangingFile*)*(int*)a;
	}

	internal unsafe static void cog(NEd.ij* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static void coh(NEd.jf* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal static int col(uint x)
	{
		// Reinterprets the bits, so values above int.MaxValue turn negative: 0x80000000 becomes
		// int.MinValue.
		return (int)x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.ib* com(NEd.ib* a, NEd.ib* objectReference)
	{
		NEd.rcFileSystemPathInfo* target = (NEd.rcFileSystemPathInfo*)*(int*)objectReference;
		if (target != null)
		{
			IncrementReferenceCount((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static NEd.ib* com(NEd.ib* a, NEd.rcFileSystemPathInfo* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static NEd.rcFileSystemPathInfo* con(NEd.ib* a)
	{
		return (NEd.rcFileSystemPathInfo*)*(int*)a;
	}

	internal unsafe static void coo(NEd.ib* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static NEd.jb* cop(NEd.jm* a)
	{
		return (NEd.jb*)*(int*)a;
	}

	internal unsafe static void coq(NEd.jm* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static void FileSystemPathVector_ShrinkToFit(NEd.jb* a)
	{
		// Reallocates storage to exactly the element count at +12.
		ReallocateFileSystemPathVector(a, *(int*)((byte*)a + 12));
	}

	internal unsafe static void FileSystemPathVector_Append(NEd.jb* a, NEd.ia* append)
	{
		// Inserting at an index equal to the count at +12 places the new holder at the end.
		FileSystemPathVector_Insert(a, *(int*)((byte*)a + 12), append);
	}

	internal unsafe static int FileSystemPathVector_GetMaxSize(NEd.jb* a)
	{
		return int.MaxValue;
	}

	/// <summary>
	/// When index + count passes the element count at +12, ResizeFileSystemPathVector grows it first. With 5 elements,
	/// index 3 and count 4, it calls ResizeFileSystemPathVector(a, 7). Each element is a 4-byte holder.
	/// </summary>
	internal unsafe static void FileSystemPathVector_WriteRange(NEd.jb* a, int index, int count, NEd.jg* array, int offset)
	{
		int end = count + index;
		if (end > *(int*)((byte*)a + 12))
		{
			ResizeFileSystemPathVector(a, end);
		}
		// The element pointer is read from +8 of the object at a+8, which is offset 16 of a. Both
		// offset and index are scaled by 4 bytes per holder.
		NEd.jb* storage = (NEd.jb*)((byte*)a + 8);
		csz(count, (NEd.ia*)((byte*)*(int*)((byte*)array + 8) + offset * 4), 0, (NEd.ia*)((byte*)*(int*)((byte*)storage + 8) + index * 4), 0);
	}

	internal unsafe static NEd.ic* cox(NEd.ic* a, NEd.jb* objectPointer)
	{
		csa((NEd.jm*)a, objectPointer);
		return a;
	}

	internal static int coy(uint x)
	{
		return (int)x;
	}

	internal unsafe static NEd.hz* coz(NEd.hz* a, NEd.jm* objectReference)
	{
		csf((NEd.jf*)a, objectReference);
		return a;
	}

	internal unsafe static NEd.ih* cpa(NEd.ih* a, NEd.rcReadOnlyFile* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cpb(NEd.ih* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static NEd.ii* cpc(NEd.ii* a, NEd.rcFile* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cpd(NEd.ii* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal static int cpe(int x)
	{
		return x;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool cpg(NEd.jn* a)
	{
		int result;
		// Same open test as the stream checks: a nonzero word at +8.
		if (*(int*)((byte*)a + 8) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	internal unsafe static void cpi(NEd.jn* a)
	{
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool cpt(NEd.jo* a)
	{
		int result;
		if (*(int*)((byte*)a + 8) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	internal unsafe static void cpv(NEd.jo* a)
	{
	}

	internal unsafe static void cqb(NEd.jo* a)
	{
		// Releases the reference at +4, then clears +4 and +8, as InputStream_Close does.
		ReleaseReference(*(int*)((byte*)a + 4));
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
	}

	internal unsafe static NEd.ir* cqf(NEd.ir* a, NEd.rcExchangingFileOutputStream* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cqg(NEd.ir* a)
	{
		ReleaseReference(*(int*)a);
	}

	internal unsafe static NEd.il* cra(NEd.il* a, int nullPointer)
	{
		// The nullPointer argument is ignored. The held reference is released and both words are
		// zeroed.
		ReleaseReference(*(int*)a);
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal unsafe static NEd.fm* cge(NEd.fm* a, NEd.rc* objectPointer)
	{
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void crd(NEd.fm* a)
	{
		// Zeroing after the release means a second call passes 0 to ReleaseReference, not the old pointer.
		ReleaseReference(*(int*)a);
		*(int*)a = 0;
	}

	internal unsafe static char* cre(NEd.ew* a, int index, int count)
	{
		// count is ignored; the result is the pointer at +8 advanced by index characters.
		return (char*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static char* crg(NEd.ex* a, int index, int count)
	{
		return (char*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static void DeleteWideCharArray(int length, char* array)
	{
		// The length argument is ignored; only the pointer is freed.
		delete((void*)array);
	}

	internal unsafe static NEd.cz* cfu(NEd.cz* a, NEd.cv* objectPointer)
	{
		WideStringPointer_Construct((NEd.fa*)a, objectPointer);
		return a;
	}

	internal unsafe static NEd.cz* cfu(NEd.cz* a)
	{
		*(int*)a = 0;
		return a;
	}

	internal unsafe static void CopyWideCharRange(int count, char* source, int sourceOffset, char* destination, int destinationOffset)
	{
		// A count of 0 or less copies nothing. Otherwise characters are copied forward one 2-byte
		// unit at a time, starting from the lowest address.
		if (0 < count)
		{
			char* target = destination + destinationOffset;
			char* from = source + sourceOffset;
			int remaining = count;
			do
			{
				*(ushort*)target = *(ushort*)from;
				from++;
				target++;
				remaining--;
			}
			while (remaining > 0);
		}
	}

	internal unsafe static int InputStream_GetBufferedSize(NEd.jc* a)
	{
		// Returns the word at +36 minus the word at +32: for example, 100 and 40 give 60.
		return *(int*)((byte*)a + 36) - *(int*)((byte*)a + 32);
	}

	internal unsafe static int InputStream_GetBufferSize(NEd.jc* a)
	{
		return *(int*)((byte*)a + 24);
	}

	internal unsafe static NEd.it* crq(NEd.ip* a)
	{
		return (NEd.it*)*(int*)((byte*)a + 4);
	}

	internal unsafe static int OutputStream_GetBufferSize(NEd.je* a)
	{
		return *(int*)((byte*)a + 24);
	}

	internal unsafe static NEd.iu* cru(NEd.il* a)
	{
		return (NEd.iu*)*(int*)((byte*)a + 4);
	}

	internal unsafe static NEd.iu* crv(NEd.il* a)
	{
		return (NEd.iu*)*(int*)((byte*)a + 4);
	}

	/// <summary>
	/// Caps value at maxLimit: crw(20, 16) gives 16, and crw(5, 16) gives 5. There is no lower
	/// bound.
	/// </summary>
	internal static int crw(int value, int maxLimit)
	{
		int result;
		if (value > maxLimit)
		{
			result = maxLimit;
		}
		else
		{
			result = value;
		}
		return result;
	}

	internal unsafe static NEd.rcExchangingFile* cry(NEd.ij* a)
	{
		return (NEd.rcExchangingFile*)*(int*)a;
	}

	internal unsafe static void DeleteFileSystemPathArray(int length, NEd.ia* array)
	{
		// Each 4-byte holder is passed to csn with 0 before the whole block is freed. A length of
		// 0 or less skips straight to delete.
		if (0 < length)
		{
			NEd.ia* item = array;
			int remaining = length;
			do
			{
				csn(item, 0u);
				item = (NEd.ia*)((byte*)item + 4);
				remaining--;
			}
			while (remaining > 0);
		}
		delete((void*)array);
	}

	internal unsafe static NEd.jm* csa(NEd.jm* a, NEd.jb* objectPointer)
	{
		// Increments the target's count at +4 before storing it; a null pointer leaves an empty
		// holder.
		if (objectPointer != null)
		{
			IncrementReferenceCount((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}
}
