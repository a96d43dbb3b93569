internal partial class Module1
{
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std._Exception_ptr* cdg(std._Exception_ptr* a, std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)a, (void*)_Rhs);
		return a;
	}

	internal unsafe static char* wmemmove(char* _S1, char* _S2, uint _N)
	{
		// _N counts 2-byte chars, so it is shifted into bytes: 5 chars become 10 bytes. An _N of
		// 2^31 or more overflows the shift.
		return (char*)memmove((void*)_S1, (void*)_S2, _N << 1);
	}

	internal unsafe static char* cdo(char* _First1, char* _First2, uint _Count)
	{
		return (char*)memmove((void*)_First1, (void*)_First2, _Count << 1);
	}

	internal unsafe static void cdp(char* _Left, char* _Right)
	{
		*(ushort*)_Left = *(ushort*)_Right;
	}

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

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.ch* cdu(std.ch* a, std.ch* b)
	{
		return a;
	}

	internal unsafe static void cdw(std.runtime_error* a)
	{
		fzw((std.exception*)a);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.locale* cdy(std.locale* a, std.locale* _Right)
	{
		int implementation = *(int*)_Right;
		*(int*)a = implementation;
		fzn(implementation);
		return a;
	}

	internal unsafe static void cea(std.system_error* a)
	{
		fzw((std.exception*)a);
	}

	internal unsafe static void cec(std.ios_base.failure* a)
	{
		cea((std.system_error*)a);
	}

	internal unsafe static void cef(NEd.rc* objectPointer)
	{
		// A null pointer is accepted and does nothing.
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
	}

	internal unsafe static void ceh(sbyte* dest, sbyte* source, uint elements)
	{
		// Zero-length copies and copies onto the same address are skipped. memmove allows the two
		// ranges to overlap.
		if (elements > 0u && dest != source)
		{
			memmove((void*)dest, (void*)source, elements);
		}
	}

	internal unsafe static void cei(uint count, sbyte* elements)
	{
	}

	internal unsafe static void cej(NEd.cy* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static void cek(NEd.cz* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static void ceo(NEd.refString* a)
	{
		ceg(*(int*)a);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.refString* cep(NEd.refString* a, NEd.refString* r)
	{
		cfq((NEd.fb*)a, (NEd.fb*)r);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.cs* ceq(std.cs* a, std.cs* _Right)
	{
		// cev(a, false, 0) runs on the target before cet copies _Right into it.
		cev(a, false, 0u);
		cet(a, _Right, 0u, uint.MaxValue);
		return a;
	}

	internal unsafe static void cer(std.cs* a)
	{
		cev(a, true, 0u);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static std.ek* ces(std.ek* a, std.ek* b)
	{
		return a;
	}

	internal unsafe static uint ceu(std.cs* a)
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
	internal unsafe static std.em* cez(std.em* a, std.em* b)
	{
		return a;
	}

	internal unsafe static void cfb(std.cs* a, uint _Newsize)
	{
		*(int*)((byte*)a + 16) = (int)_Newsize;
		*(short*)((byte*)gbu(a) + (int)(_Newsize * 2u)) = 0;
	}

	internal unsafe static void cfe(std.em* a, char* _Ptr, uint __unnamed001)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static uint cff(std.cs* a)
	{
		return 2147483646U;
	}

	internal unsafe static char* cfi(std.em* a, uint _Count)
	{
		return cfs(_Count, null);
	}

	internal unsafe static uint cfj(std.em* a)
	{
		return 2147483647U;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static ct* cfk(ct* b, ct* a)
	{
		*(int*)b = (int)((byte*)b + 4);
		*(int*)((byte*)b + 20) = 0;
		*(int*)((byte*)b + 24) = 16;
		cfv(b, (uint)*(int*)((byte*)a + 20));
		ceh((sbyte*)*(int*)b, (sbyte*)*(int*)a, (uint)*(int*)((byte*)b + 24));
		return b;
	}

	/// <summary>
	/// The buffer is freed only when it is not the inline one at +4.
	/// </summary>
	internal unsafe static void cfl(ct* a)
	{
		int buffer = *(int*)a;
		if (buffer != (int)((byte*)a + 4))
		{
			delete((void*)buffer);
		}
	}

	internal unsafe static void cfm(NEd.ez* a)
	{
		ceg(*(int*)a);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.cw* cfn(NEd.cw* a, NEd.cw* objectReference)
	{
		cft((NEd.cy*)a, (NEd.cy*)objectReference);
		return a;
	}

	internal unsafe static void cfo(NEd.fa* a)
	{
		ceg(*(int*)a);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.cx* cfp(NEd.cx* a, NEd.cx* objectReference)
	{
		cfu((NEd.cz*)a, (NEd.cz*)objectReference);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.fb* cfq(NEd.fb* a, NEd.fb* objectReference)
	{
		NEd.rcString* target = (NEd.rcString*)*(int*)objectReference;
		if (target != null)
		{
			fzo((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static void cfr(NEd.fb* a)
	{
		ceg(*(int*)a);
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
		cfy((NEd.fa*)a, (NEd.fa*)b);
		return a;
	}

	/// <summary>
	/// Sets the byte count at +20 to exactNewSize. The buffer changes only when exactNewSize
	/// differs from the capacity at +24. Up to 16 bytes go back into the inline buffer; anything
	/// larger goes to cga. For example, capacity 16 and new size 20 calls cga(a, 20) and then
	/// stores size 20.
	/// </summary>
	internal unsafe static void cfv(ct* a, uint exactNewSize)
	{
		if ((int)exactNewSize != *(int*)((byte*)a + 24))
		{
			// The size is cut to the new size before cfz or cga runs, so neither copies more bytes
			// than the new buffer keeps.
			if (exactNewSize <= 16U)
			{
				if (exactNewSize < (uint)*(int*)((byte*)a + 20))
				{
					*(int*)((byte*)a + 20) = (int)exactNewSize;
				}
				cfz(a);
			}
			else
			{
				if (exactNewSize < (uint)*(int*)((byte*)a + 20))
				{
					*(int*)((byte*)a + 20) = (int)exactNewSize;
				}
				cga(a, exactNewSize);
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
			fzo((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.fa* cfy(NEd.fa* a, NEd.fa* objectReference)
	{
		NEd.cv* target = (NEd.cv*)*(int*)objectReference;
		if (target != null)
		{
			fzo((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	/// <summary>
	/// Moves a heap-held buffer back into the 16 inline bytes at +4 and frees the heap block. The
	/// caller must first make the size at +20 no more than 16.
	/// </summary>
	internal unsafe static void cfz(ct* a)
	{
		sbyte* localBuffer = (sbyte*)a + 4;
		int buffer = *(int*)a;
		if (buffer != (int)localBuffer)
		{
			ceh(localBuffer, (sbyte*)buffer, (uint)*(int*)((byte*)a + 20));
			delete((void*)*(int*)a);
			*(int*)a = (int)localBuffer;
			*(int*)((byte*)a + 24) = 16;
		}
	}

	internal unsafe static void cgb(NEd.fm* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static sbyte* cgc(uint elementCount)
	{
		return (sbyte*)@new(elementCount);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.fm* cge(NEd.fm* a, NEd.fm* objectReference)
	{
		NEd.rc* target = (NEd.rc*)*(int*)objectReference;
		if (target != null)
		{
			fzo((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static void* @new(uint __unnamed000, void* _Where)
	{
		return _Where;
	}

	internal unsafe static void cgg(int count, byte* source, int sourceOffset, byte* destination, int destinationOffset)
	{
		// Both offsets are in bytes, and the ranges may overlap.
		memmove((void*)(destination + destinationOffset), (void*)(source + sourceOffset), (uint)count);
	}

	internal unsafe static void cgh(int length, byte** a)
	{
		*a = (byte*)@new((uint)length);
	}

	internal unsafe static void cgi(int __unnamed000, byte* array)
	{
		delete((void*)array);
	}

	internal unsafe static void cgn(NEd.cv* a)
	{
		ckx((NEd.ea*)a);
	}

	internal unsafe static void cgo(NEd.cw* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static void cgp(NEd.cx* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static NEd.cx* cgs(NEd.cx* a, NEd.cx* b)
	{
		cmq((NEd.fa*)a, (NEd.fa*)b);
		return a;
	}

	internal unsafe static NEd.cz* cgt(NEd.cz* a, NEd.cz* b)
	{
		cmq((NEd.fa*)a, (NEd.fa*)b);
		return a;
	}

	/// <summary>
	/// If cen throws, constructed stays false and the finally block frees the raw 36 bytes. If the
	/// allocation returned null, the holder is left holding null.
	/// </summary>
	internal unsafe static NEd.refString* cep(NEd.refString* a, sbyte* cstring)
	{
		NEd.rcString* memory = (NEd.rcString*)@new(36u);
		bool constructed = false;
		NEd.rcString* objectPointer;
		try
		{
			if (memory != null)
			{
				objectPointer = cen(memory, cstring);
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
		// The new object reaches the holder only through cfq, which also handles null.
		cfq((NEd.fb*)a, objectPointer);
		return a;
	}

	internal unsafe static void cht(NEd.hz* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static NEd.cPathTime* cid(NEd.cPathTime* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal unsafe static NEd.cPathTime* cid(NEd.cPathTime* a, uint high, uint low)
	{
		*(int*)a = (int)high;
		*(int*)((byte*)a + 4) = (int)low;
		return a;
	}

	internal unsafe static int cie(NEd.cPathTime* a, NEd.cPathTime* other)
	{
		// Returns zero only when both words match. Otherwise it returns the difference of the
		// first word that differs, checking the high word first.
		uint difference = (uint)(*(int*)a - *(int*)other);
		if (difference != 0)
		{
			return (int)difference;
		}
		return *(int*)((byte*)a + 4) - *(int*)((byte*)other + 4);
	}

	internal unsafe static NEd.cPathAttributes* cii(NEd.cPathAttributes* a)
	{
		*(sbyte*)a = 0;
		*(sbyte*)((byte*)a + 1) = 0;
		*(int*)((byte*)a + 4) = 128;
		*(int*)((byte*)a + 8) = 1061109567;
		*(int*)((byte*)a + 12) = 1061109567;
		return a;
	}

	internal unsafe static NEd.cFileCreationOptions* cij(NEd.cFileCreationOptions* a)
	{
		*(sbyte*)a = 1;
		return a;
	}

	internal unsafe static NEd.cPathTime* cid(NEd.cPathTime* a, long cTime)
	{
		// 11644473600 is the number of seconds from 1601 to 1970, and 10000000 is the count of 100
		// ns ticks per second in a Windows FILETIME. With cTime = 0 the result is
		// 116444736000000000, so the high word is 0x019DB1DE and the low word is 0xD53E8000. A
		// cTime above about 9.2e11 overflows the long.
		long fileTime = (cTime + 11644473600L) * 10000000L;
		*(int*)a = (int)(fileTime >> 32);
		*(int*)((byte*)a + 4) = (int)fileTime;
		return a;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool cik(NEd.cPathTime* a)
	{
		int result;
		// An all-zero time counts as unset, so this returns false only for it.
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

	internal unsafe static long cil(NEd.cPathTime* a)
	{
		long fileTime = (long)(uint)*(int*)a << 32 | (uint)*(int*)((byte*)a + 4);
		// Times before 1970 come back as 0, so 0 stands both for "unset" and for any earlier time.
		if (fileTime < 116444736000000000L)
		{
			return 0L;
		}
		// Adds half a second before dividing so the result rounds to the nearest second, halves
		// up. With fileTime equal to the 1970 value plus 15000000 (1.5 s), this gives (15000000 +
		// 5000000) / 10000000 = 2; plus 14999999 gives 1.
		fileTime = (fileTime - 116444735995000000L) / 10000000L;
		return fileTime;
	}

	internal unsafe static void cjg(NEd.ic* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static int cjk(NEd.rcExtFile* a)
	{
		return int.MaxValue;
	}

	internal unsafe static void cjn(NEd.rcExtFile* a)
	{
		// FlushFileBuffers returns zero on failure, and only then is chu called. The handle is
		// read from 4 bytes before a.
		if (FlushFileBuffers(*(int*)((byte*)a - 4)) == 0)
		{
			chu();
		}
	}

	internal unsafe static int cjz(NEd.rcExtReadOnlyStdFile* a, int index, int count, NEd.ie* array, int offset)
	{
		FILE* file = (FILE*)*(int*)((byte*)a + 4);
		// Origin 0 means an absolute position (SEEK_SET). A failed seek returns 0, which looks the
		// same as a read of no bytes.
		if (fseek(file, index, 0) != 0)
		{
			return 0;
		}
		// The element size is 1, so fread returns a byte count. The data goes to the buffer
		// pointer at array+8, plus offset.
		return (int)fread((void*)((byte*)*(int*)((byte*)array + 8) + offset), 1u, (uint)count, (FILE*)*(int*)((byte*)a + 4));
	}

	internal unsafe static int ckb(NEd.rcExtStdFile* a)
	{
		return int.MaxValue;
	}

	internal unsafe static int ckc(NEd.rcExtStdFile* a, int index, int count, NEd.ig* array, int offset)
	{
		// This file pointer sits 4 bytes before a, whereas the read-only variant keeps it at +4.
		FILE* file = (FILE*)*(int*)((byte*)a - 4);
		if (fseek(file, index, 0) != 0)
		{
			return 0;
		}
		return (int)fwrite((void*)((byte*)*(int*)((byte*)array + 8) + offset), 1u, (uint)count, (FILE*)*(int*)((byte*)a - 4));
	}

	internal unsafe static void cke(NEd.rcExtStdFile* a)
	{
		fflush((FILE*)*(int*)((byte*)a - 4));
	}

	internal unsafe static void ckn(NEd.ik* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static void ckp(NEd.il* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static void ckr(NEd.rcExchangingFileOutputStream* a)
	{
		cnx((NEd.je*)a);
		cjv(*(int*)((byte*)a + 28));
	}

	internal unsafe static void ckt(NEd.io* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static void cku(NEd.ip* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static ct* cfk(ct* a, uint elementCount, sbyte* elements)
	{
		*(int*)a = (int)((byte*)a + 4);
		*(int*)((byte*)a + 20) = 0;
		*(int*)((byte*)a + 24) = 16;
		cfv(a, elementCount);
		ceh((sbyte*)*(int*)a, elements, elementCount);
		return a;
	}

	internal unsafe static sbyte* clq(NEd.et* a)
	{
		return (sbyte*)*(int*)((byte*)a + 8);
	}

	internal unsafe static sbyte* clr(NEd.cu* a)
	{
		return (sbyte*)*(int*)((byte*)a + 16);
	}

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

	internal unsafe static char* clw(NEd.ex* a, int index)
	{
		return (char*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static int cmb(NEd.ea* a)
	{
		return *(int*)((byte*)a - 8);
	}

	/// <summary>
	/// Clamps count so the copy stops at the length stored at a-8, and never lets it go below zero.
	/// With length 10 and index 8, a count of 5 becomes 2; index 12 gives 0. The return value is
	/// the count actually copied.
	/// </summary>
	internal unsafe static int cmd(NEd.ea* a, int index, int count, NEd.ex* array, int offset)
	{
		int length = *(int*)((byte*)a - 8);
		if (index + count > length)
		{
			count = length - index;
			if (count < 0)
			{
				count = 0;
			}
		}
		NEd.ea* source;
		if ((byte*)a - 20 != null)
		{
			source = (NEd.ea*)((byte*)a - 12);
		}
		else
		{
			source = null;
		}
		cmt(count, (NEd.ew*)source, index, array, offset);
		return count;
	}

	internal unsafe static int cme(NEd.ea* a)
	{
		return *(int*)((byte*)a - 12);
	}

	/// <summary>
	/// Same clamping as cmd, but the length is read from a-12.
	/// </summary>
	internal unsafe static int cmg(NEd.ea* a, int index, int count, NEd.ew* array, int offset)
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
		if ((byte*)a - 24 != null)
		{
			destination = (NEd.ea*)((byte*)a - 16);
		}
		else
		{
			destination = null;
		}
		cmt(count, array, offset, (NEd.ex*)destination, index);
		return count;
	}

	internal unsafe static void cmh(NEd.ea* a)
	{
	}

	internal unsafe static int cmi(NEd.ea* a)
	{
		return 0;
	}

	internal unsafe static char* cmj(NEd.cv* a)
	{
		return (char*)*(int*)((byte*)a + 16);
	}

	internal unsafe static char* cmk(NEd.cv* a)
	{
		return (char*)*(int*)((byte*)a + 16);
	}

	internal unsafe static NEd.cu* cmp(NEd.ez* a)
	{
		return (NEd.cu*)*(int*)a;
	}

	/// <summary>
	/// fzo on the new target runs before ceg on the previous value. Because of this order,
	/// assigning a holder its own object never hands that object to ceg first.
	/// </summary>
	internal unsafe static NEd.fa* cmq(NEd.fa* a, NEd.fa* objectReference)
	{
		NEd.cv* target = (NEd.cv*)*(int*)objectReference;
		if (target != null)
		{
			fzo((int*)((byte*)target + 4));
		}
		int previous = *(int*)a;
		*(int*)a = (int)target;
		ceg(previous);
		return a;
	}

	internal unsafe static NEd.cv* cmr(NEd.fa* a)
	{
		return (NEd.cv*)*(int*)a;
	}

	internal unsafe static NEd.cv* cms(NEd.fa* a)
	{
		return (NEd.cv*)*(int*)a;
	}

	/// <summary>
	/// Same pattern as the 36-byte string case, with a 28-byte block: raw memory is freed only when
	/// construction throws.
	/// </summary>
	internal unsafe static NEd.cx* cfp(NEd.cx* a, char* sz)
	{
		NEd.cv* memory = (NEd.cv*)@new(28u);
		bool constructed = false;
		NEd.cv* objectPointer;
		try
		{
			if (memory != null)
			{
				objectPointer = cgl(memory, sz);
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

	internal unsafe static NEd.cx* cfp(NEd.cx* a, sbyte c)
	{
		NEd.cv* memory = (NEd.cv*)@new(28u);
		bool constructed = false;
		NEd.cv* objectPointer;
		try
		{
			if (memory != null)
			{
				objectPointer = cgl(memory, c);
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

	internal unsafe static NEd.cx* cfp(NEd.cx* a, NEd.cv* objectPointer)
	{
		cfu((NEd.cz*)a, objectPointer);
		return a;
	}

	internal unsafe static NEd.cx* cfp(NEd.cx* a)
	{
		*(int*)a = 0;
		return a;
	}

	internal unsafe static void cmt(int count, NEd.ew* source, int sourceOffset, NEd.ex* destination, int destinationOffset)
	{
		cmt(count, (char*)*(int*)((byte*)source + 8) + sourceOffset, 0, (char*)*(int*)((byte*)destination + 8) + destinationOffset, 0);
	}

	internal unsafe static NEd.fb* cfq(NEd.fb* a, NEd.rcString* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static NEd.im* cmu(NEd.im* a, NEd.jc* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cmv(NEd.im* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static int cmw(NEd.ig* a)
	{
		return *(int*)((byte*)a + 4);
	}

	internal unsafe static byte* cmx(NEd.ig* a, int index, int count)
	{
		return (byte*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static byte* cmz(NEd.ie* a, int index, int count)
	{
		return (byte*)*(int*)((byte*)a + 8) + index;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool cnd(NEd.jc* a)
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

	/// <summary>
	/// Keeps reading until count bytes have arrived or a read returns 0, calling crn(stream, 0)
	/// before each retry. The total can be less than count at end of data. The stream starts 8
	/// bytes before a.
	/// </summary>
	internal unsafe static int cni(NEd.jc* a, int count, NEd.ie* array, int offset)
	{
		NEd.jc* stream = (NEd.jc*)((byte*)a - 8);
		int total = cro(stream, count, array, offset);
		int remaining = count - total;
		if (remaining > 0)
		{
			int read;
			do
			{
				crn(stream, 0);
				read = cro(stream, remaining, array, total + offset);
				total = read + total;
				remaining = count - total;
			}
			while (read != 0 && remaining > 0);
		}
		return total;
	}

	/// <summary>
	/// After this call +8 is zero, so cnd on the same object reports false.
	/// </summary>
	internal unsafe static void cnl(NEd.jc* a)
	{
		ceg(*(int*)((byte*)a + 4));
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
	}

	internal unsafe static NEd.iq* cnm(NEd.iq* a, NEd.je* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cnn(NEd.iq* a)
	{
		ceg(*(int*)a);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool cnp(NEd.je* a)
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

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.ia* cnz(NEd.ia* a, NEd.ia* objectReference)
	{
		NEd.rcFileSystemPath* target = (NEd.rcFileSystemPath*)*(int*)objectReference;
		if (target != null)
		{
			fzo((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static NEd.ia* cnz(NEd.ia* a, NEd.rcFileSystemPath* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static NEd.ia* cnz(NEd.ia* a)
	{
		*(int*)a = 0;
		return a;
	}

	internal unsafe static NEd.ia* coa(NEd.ia* a, NEd.rcFileSystemPath* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		int previous = *(int*)a;
		*(int*)a = (int)objectPointer;
		ceg(previous);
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
		ceg(*(int*)a);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.ij* coe(NEd.ij* a, NEd.ij* objectReference)
	{
		NEd.rcExchangingFile* target = (NEd.rcExchangingFile*)*(int*)objectReference;
		if (target != null)
		{
			fzo((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static NEd.ij* coe(NEd.ij* a, NEd.rcExchangingFile* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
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
		ceg(*(int*)a);
	}

	internal unsafe static void coh(NEd.jf* a)
	{
		ceg(*(int*)a);
	}

	internal static int col(uint x)
	{
		// Values above int.MaxValue wrap to negative: 4294967295 becomes -1.
		return (int)x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static NEd.ib* com(NEd.ib* a, NEd.ib* objectReference)
	{
		NEd.rcFileSystemPathInfo* target = (NEd.rcFileSystemPathInfo*)*(int*)objectReference;
		if (target != null)
		{
			fzo((int*)((byte*)target + 4));
		}
		*(int*)a = (int)target;
		return a;
	}

	internal unsafe static NEd.ib* com(NEd.ib* a, NEd.rcFileSystemPathInfo* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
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
		ceg(*(int*)a);
	}

	internal unsafe static NEd.jb* cop(NEd.jm* a)
	{
		return (NEd.jb*)*(int*)a;
	}

	internal unsafe static void coq(NEd.jm* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static void cos(NEd.jb* a)
	{
		csb(a, *(int*)((byte*)a + 12));
	}

	internal unsafe static void cot(NEd.jb* a, NEd.ia* append)
	{
		csd(a, *(int*)((byte*)a + 12), append);
	}

	internal unsafe static int cou(NEd.jb* a)
	{
		return int.MaxValue;
	}

	/// <summary>
	/// When index + count passes the element count at +12, csc grows it first. With 5 elements,
	/// index 3 and count 4, it calls csc(a, 7). Each element is a 4-byte holder.
	/// </summary>
	internal unsafe static void cov(NEd.jb* a, int index, int count, NEd.jg* array, int offset)
	{
		int end = count + index;
		if (end > *(int*)((byte*)a + 12))
		{
			csc(a, end);
		}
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
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cpb(NEd.ih* a)
	{
		ceg(*(int*)a);
	}

	internal unsafe static NEd.ii* cpc(NEd.ii* a, NEd.rcFile* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cpd(NEd.ii* a)
	{
		ceg(*(int*)a);
	}

	internal static int cpe(int x)
	{
		return x;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool cpg(NEd.jn* a)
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

	/// <summary>
	/// Clears +8 as well, so cpt reports false afterwards.
	/// </summary>
	internal unsafe static void cqb(NEd.jo* a)
	{
		ceg(*(int*)((byte*)a + 4));
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
	}

	internal unsafe static NEd.ir* cqf(NEd.ir* a, NEd.rcExchangingFileOutputStream* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void cqg(NEd.ir* a)
	{
		ceg(*(int*)a);
	}

	/// <summary>
	/// nullPointer is ignored; the call always releases the held value and zeroes both words.
	/// </summary>
	internal unsafe static NEd.il* cra(NEd.il* a, int nullPointer)
	{
		ceg(*(int*)a);
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal unsafe static NEd.fm* cge(NEd.fm* a, NEd.rc* objectPointer)
	{
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}

	internal unsafe static void crd(NEd.fm* a)
	{
		// Zeroing after the release means a second call passes 0 to ceg, not the old pointer.
		ceg(*(int*)a);
		*(int*)a = 0;
	}

	internal unsafe static char* cre(NEd.ew* a, int index, int count)
	{
		return (char*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static char* crg(NEd.ex* a, int index, int count)
	{
		return (char*)*(int*)((byte*)a + 8) + index;
	}

	internal unsafe static void cri(int length, char* array)
	{
		delete((void*)array);
	}

	internal unsafe static NEd.cz* cfu(NEd.cz* a, NEd.cv* objectPointer)
	{
		cfy((NEd.fa*)a, objectPointer);
		return a;
	}

	internal unsafe static NEd.cz* cfu(NEd.cz* a)
	{
		*(int*)a = 0;
		return a;
	}

	internal unsafe static void cmt(int count, char* source, int sourceOffset, char* destination, int destinationOffset)
	{
		// A count of zero or less copies nothing. Chars are copied forward one at a time.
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

	internal unsafe static int crl(NEd.jc* a)
	{
		// The difference of the two words at +36 and +32.
		return *(int*)((byte*)a + 36) - *(int*)((byte*)a + 32);
	}

	internal unsafe static int crm(NEd.jc* a)
	{
		return *(int*)((byte*)a + 24);
	}

	internal unsafe static NEd.it* crq(NEd.ip* a)
	{
		return (NEd.it*)*(int*)((byte*)a + 4);
	}

	internal unsafe static int crr(NEd.je* a)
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

	internal static int crw(int value, int maxLimit)
	{
		int result;
		// Caps value at maxLimit with no lower bound: crw(20, 16) is 16 and crw(-3, 16) is -3.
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

	/// <summary>
	/// csn(item, 0) runs on every 4-byte holder before the array block is deleted. A length of 0 or
	/// less skips straight to the delete.
	/// </summary>
	internal unsafe static void crz(int length, NEd.ia* array)
	{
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
		if (objectPointer != null)
		{
			fzo((int*)((byte*)objectPointer + 4));
		}
		*(int*)a = (int)objectPointer;
		return a;
	}
}
