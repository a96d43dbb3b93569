/*
 * Low-level helpers that read and write native objects through raw byte offsets. They cover
 * reference copying with count increments, growable element and byte arrays, string and vector
 * iterator wrappers, and case-insensitive comparison. They also include a block XOR step driven by
 * a revolving 32-bit value, a xorshift generator, and a forward-only scanner for C-like text. The
 * array helpers share one layout: length at offset 12, element pointer at 16, capacity at 28 and a
 * further value at 32 that is handed to GrowCapacity, so Reserve, Reallocate and InsertElements
 * must keep these words in step. Scanner functions take a pointer into zero-terminated bytes and
 * return the position just past what they consumed, calling one another recursively for nested
 * comments and braced blocks.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// The target is cleared before anything else. The word at offset 4 of a non-null object goes
    /// through IncrementReferenceCount before the pointer is stored, and a null reference stores null.
    /// </summary>
    internal static NEd.fm* CopyReference(NEd.fm* target, NEd.ok* objectReference)
    {
        *(int*)target = 0;
        NEd.rc* referenced = (NEd.rc*)(*(int*)objectReference);
        if (referenced != null)
        {
            IncrementReferenceCount((int*)((byte*)referenced + 4));
        }
        *(int*)target = (int)referenced;
        return target;
    }

    /// <summary>
    /// Same steps as the overload above for another source type: the target is cleared, the count
    /// at offset 4 is raised when the pointer is non-null, and then the pointer is stored.
    /// </summary>
    internal static NEd.fm* CopyReference(NEd.fm* target, NEd.sq* objectReference)
    {
        *(int*)target = 0;
        NEd.rc* referenced = (NEd.rc*)(*(int*)objectReference);
        if (referenced != null)
        {
            IncrementReferenceCount((int*)((byte*)referenced + 4));
        }
        *(int*)target = (int)referenced;
        return target;
    }

    /// <summary>
    /// Unlike CopyReference, the target is not cleared first, and a null pointer is stored as-is
    /// with no count change.
    /// </summary>
    internal static NEd.sr* InitReference(NEd.sr* target, NEd.sf* objectPointer)
    {
        if (objectPointer != null)
        {
            IncrementReferenceCount((int*)((byte*)objectPointer + 4));
        }
        *(int*)target = (int)objectPointer;
        return target;
    }

    /// <summary>
    /// Reads back the pointer that InitReference stored, without touching the count.
    /// </summary>
    internal static NEd.sf* Dereference(NEd.sr* reference)
    {
        return (NEd.sf*)(*(int*)reference);
    }

    /// <summary>
    /// Reserve runs first so the capacity at offset 28 covers newLength before the length word at
    /// offset 12 is set; a smaller length leaves capacity as it was, because Reserve only grows.
    /// </summary>
    internal static void SetLength(NEd.sf* array, int newLength)
    {
        Reserve(array, newLength);
        *(int*)((byte*)array + 12) = newLength;
    }

    /// <summary>
    /// Same clear, raise and store sequence, with the source read as yet another reference type.
    /// </summary>
    internal static NEd.fm* CopyReference(NEd.fm* target, NEd.sr* objectReference)
    {
        *(int*)target = 0;
        NEd.rc* referenced = (NEd.rc*)(*(int*)objectReference);
        if (referenced != null)
        {
            IncrementReferenceCount((int*)((byte*)referenced + 4));
        }
        *(int*)target = (int)referenced;
        return target;
    }

    /// <summary>
    /// Writes into a different target type; the pointer is read as another referenced type, but the
    /// count at offset 4 is raised the same way.
    /// </summary>
    internal static NEd.ok* CopyReference(NEd.ok* target, NEd.sr* objectReference)
    {
        *(int*)target = 0;
        NEd.oo* referenced = (NEd.oo*)(*(int*)objectReference);
        if (referenced != null)
        {
            IncrementReferenceCount((int*)((byte*)referenced + 4));
        }
        *(int*)target = (int)referenced;
        return target;
    }

    /// <summary>
    /// Drops the one reference held in the first word, and bit 0 of flags also deletes the holder
    /// itself; the same address is returned in both cases.
    /// </summary>
    internal static void* DestroyRefString(NEd.refString* value, uint flags)
    {
        ReleaseReference(*(int*)value);
        if ((flags & 1u) != 0u)
        {
            delete((void*)value);
        }
        return (void*)value;
    }

    /// <summary>
    /// Both offsets count 4-byte elements, so sourceOffset 3 starts 12 bytes in. Each slot goes
    /// through RefString_Assign rather than a raw copy, and a count of zero or less copies nothing.
    /// </summary>
    internal static void CopyRefStrings(int count, NEd.refString* source, int sourceOffset, NEd.refString* destination, int destinationOffset)
    {
        NEd.refString* from = (NEd.refString*)((byte*)source + sourceOffset * 4);
        NEd.refString* to = (NEd.refString*)((byte*)destination + destinationOffset * 4);
        for (int i = 0; i < count; ++i)
        {
            RefString_Assign(to, from);
            from = (NEd.refString*)((byte*)from + 4);
            to = (NEd.refString*)((byte*)to + 4);
        }
    }

    /// <summary>
    /// The storage pointer sits at offset 8 and the index scales by 4 bytes, so index 5 yields the
    /// storage pointer plus 20.
    /// </summary>
    internal static NEd.refString* GetElements(NEd.sm* array, int index, int count)
    {
        return (NEd.refString*)(*(int*)((byte*)array + 8) + index * 4);
    }

    internal static NEd.refString* GetElements(NEd.sl* array, int index, int count)
    {
        return (NEd.refString*)(*(int*)((byte*)array + 8) + index * 4);
    }

    internal static NEd.se* Dereference(NEd.so* reference)
    {
        return (NEd.se*)(*(int*)reference);
    }

    /// <summary>
    /// Only grows: when the request exceeds the capacity at offset 28, GrowCapacity picks the new
    /// size from the current capacity, the value at offset 32 and the request, and Reallocate moves
    /// the elements.
    /// </summary>
    internal static void Reserve(NEd.se* array, int capacity)
    {
        int currentCapacity = *(int*)((byte*)array + 28);
        if (capacity > currentCapacity)
        {
            Reallocate(array, GrowCapacity(currentCapacity, *(int*)((byte*)array + 32), capacity));
        }
    }

    /// <summary>
    /// The new length is the old one plus count, so length 4 with count 2 gives 6, and GrowCapacity
    /// sizes the capacity for it. eww then builds the element block from the old capacity, length
    /// and storage plus count items taken from insert's storage starting at offset. Its result
    /// replaces the pointer at offset 16 before the length and capacity words are updated.
    /// </summary>
    internal static void InsertElements(NEd.se* array, int index, int count, NEd.sl* insert, int offset)
    {
        int newLength = count + *(int*)((byte*)array + 12);
        int newCapacity = GrowCapacity(*(int*)((byte*)array + 28), *(int*)((byte*)array + 32), newLength);
        NEd.refString* inserted = (NEd.refString*)(*(int*)((byte*)insert + 8) + offset * 4);
        *(int*)((byte*)array + 16) = (int)eww(newCapacity, *(int*)((byte*)array + 28), *(int*)((byte*)array + 12), (NEd.refString*)(*(int*)((byte*)array + 16)), count, inserted, index);
        *(int*)((byte*)array + 12) = newLength;
        *(int*)((byte*)array + 28) = newCapacity;
    }

    /// <summary>
    /// Passing flags 0 releases each slot's reference without deleting the slot, since the slots
    /// live inside the array's own block.
    /// </summary>
    internal static void DestroyRefStrings(int count, NEd.refString* array, int offset)
    {
        NEd.refString* element = (NEd.refString*)((byte*)array + offset * 4);
        for (int i = 0; i < count; ++i)
        {
            DestroyRefString(element, 0u);
            element = (NEd.refString*)((byte*)element + 4);
        }
    }

    /// <summary>
    /// Byte-array counterpart of the Reserve above, with the same offsets and the same grow-only
    /// rule.
    /// </summary>
    internal static void Reserve(NEd.sf* array, int capacity)
    {
        int currentCapacity = *(int*)((byte*)array + 28);
        if (capacity > currentCapacity)
        {
            Reallocate(array, GrowCapacity(currentCapacity, *(int*)((byte*)array + 32), capacity));
        }
    }

    /// <summary>
    /// Passes the current storage as both source and destination and the length as both lengths, so
    /// ReallocateElements acts only when newCapacity differs; the capacity word is written after
    /// the move.
    /// </summary>
    internal static void Reallocate(NEd.se* array, int newCapacity)
    {
        NEd.refString** elements = (NEd.refString**)((byte*)array + 16);
        int length = *(int*)((byte*)array + 12);
        ReallocateElements(newCapacity, length, *elements, length, elements);
        *(int*)((byte*)array + 28) = newCapacity;
    }

    internal static void Reallocate(NEd.sf* array, int newCapacity)
    {
        byte** elements = (byte**)((byte*)array + 16);
        int length = *(int*)((byte*)array + 12);
        ReallocateBytes(newCapacity, length, *elements, length, elements);
        *(int*)((byte*)array + 28) = newCapacity;
    }

    /// <summary>
    /// Does nothing when the source is already the destination block and the size is unchanged.
    /// Otherwise the new block is filled before the old one is deleted, so a source that is the old
    /// block stays readable during the copy.
    /// </summary>
    internal static void ReallocateElements(int newDestinationLength, int sourceLength, NEd.refString* source, int oldDestinationLength, NEd.refString** destination)
    {
        NEd.refString* oldElements = *destination;
        if (source != oldElements || newDestinationLength != oldDestinationLength)
        {
            CopyRefStringsIntoNewBlock(newDestinationLength, sourceLength, source, destination);
            DeleteRefStringArray(oldDestinationLength, oldElements);
        }
    }

    /// <summary>
    /// Same rule as ReallocateElements, but the old block is freed with a plain delete because
    /// bytes carry no references to release.
    /// </summary>
    internal static void ReallocateBytes(int newDestinationLength, int sourceLength, byte* source, int oldDestinationLength, byte** destination)
    {
        byte* oldBytes = *destination;
        if (source != oldBytes || newDestinationLength != oldDestinationLength)
        {
            CopyBytesIntoNewBlock(newDestinationLength, sourceLength, source, destination);
            delete((void*)oldBytes);
        }
    }

    internal static void FreeBytes(int length, byte* array)
    {
        delete((void*)array);
    }

    /// <summary>
    /// Writes value into all 16 words of the block.
    /// </summary>
    internal static void FillBlock(uint* destination, uint value)
    {
        for (int i = 0; i < 16; ++i)
        {
            destination[i] = value;
        }
    }

    internal static void CopyBlock(uint* destination, uint* source)
    {
        for (int i = 0; i < 16; ++i)
        {
            destination[i] = source[i];
        }
    }

    /// <summary>
    /// Each of the 16 target words is XORed with one word from each of the four sources at a fixed
    /// index. Across the 16 lines, every index 0 to 15 of each source is used exactly once.
    /// </summary>
    internal static void XorBlock(uint* target, uint* xor0, uint* xor1, uint* xor2, uint* xor3)
    {
        target[0] ^= xor1[10] ^ xor0[3] ^ xor3[12] ^ xor2[5];
        target[1] ^= xor1[15] ^ xor0[6] ^ xor2[12] ^ xor3[7];
        target[2] ^= xor0[9] ^ xor1[4] ^ xor2[3] ^ xor3[2];
        target[3] ^= xor0[12] ^ xor1[9] ^ xor2[10] ^ xor3[13];
        target[4] ^= xor0[15] ^ xor1[14] ^ xor3[8] ^ xor2[1];
        target[5] ^= xor0[2] ^ xor2[8] ^ xor1[3] ^ xor3[3];
        target[6] ^= xor2[15] ^ xor0[5] ^ xor1[8] ^ xor3[14];
        target[7] ^= xor1[13] ^ xor0[8] ^ xor2[6] ^ xor3[9];
        target[8] ^= xor0[11] ^ xor2[13] ^ xor1[2] ^ xor3[4];
        target[9] ^= xor0[14] ^ xor3[15] ^ xor1[7] ^ xor2[4];
        target[10] ^= xor1[12] ^ xor2[11] ^ xor0[1] ^ xor3[10];
        target[11] ^= xor0[4] ^ xor1[1] ^ xor2[2] ^ xor3[5];
        target[12] ^= xor0[7] ^ xor1[6] ^ xor2[9] ^ xor3[0];
        target[13] ^= xor0[10] ^ xor1[11] ^ xor3[11] ^ xor2[0];
        target[14] ^= xor0[13] ^ xor2[7] ^ xor3[6] ^ xor1[0];
        target[15] ^= xor2[14] ^ xor1[5] ^ xor3[1] ^ xor0[0];
    }

    /// <summary>
    /// The four high nibbles of revolver each pick one word from a 16-word table inside the cipher,
    /// at word offsets 52, 36, 20 and 4 for bits 28, 24, 20 and 16. These words are added to word 2
    /// and to revolver itself with wraparound; for example, 0x12340000 picks words 53, 38, 23 and
    /// 8.
    /// </summary>
    internal static uint NextRevolver(rcRevolverCipher* cipher, uint revolver)
    {
        uint* fields = (uint*)cipher;
        return fields[36 + ((revolver >> 24) & 15u)]
            + fields[20 + ((revolver >> 20) & 15u)]
            + fields[4 + ((revolver >> 16) & 15u)]
            + fields[52 + (revolver >> 28)]
            + fields[2]
            + revolver;
    }

    /// <summary>
    /// Each of the four low nibbles shifts one source by 0 to 15 words, so every source needs 31
    /// readable words. For example, revolver 0x3210 uses xor0 + 0, xor1 + 1, xor2 + 2 and xor3 + 3.
    /// </summary>
    internal static void XorWithRevolver(rcRevolverCipher* cipher, uint revolver, uint* target, uint* xor0, uint* xor1, uint* xor2, uint* xor3)
    {
        XorBlock(target, xor0 + (revolver & 15u), xor1 + ((revolver >> 4) & 15u), xor2 + ((revolver >> 8) & 15u), xor3 + ((revolver >> 12) & 15u));
    }

    /// <summary>
    /// The XOR uses the current value's low 16 bits before the value advances, and the returned
    /// next value lets callers chain blocks.
    /// </summary>
    internal static uint ApplyRevolver(rcRevolverCipher* cipher, uint revolver, uint* target, uint* xor0, uint* xor1, uint* xor2, uint* xor3)
    {
        XorWithRevolver(cipher, revolver, target, xor0, xor1, xor2, xor3);
        return NextRevolver(cipher, revolver);
    }

    internal static NuXMath.XorshiftRandom2x32* InitXorshift(NuXMath.XorshiftRandom2x32* random, uint seed0, uint seed1)
    {
        uint* state = (uint*)random;
        state[0] = seed0;
        state[1] = seed1;
        return random;
    }

    /// <summary>
    /// The old second word moves into the first slot. The new second word, which is also returned,
    /// mixes the old first word (shifted left 10 and XORed with itself) with the old second word as
    /// computed below.
    /// </summary>
    internal static uint NextXorshift(NuXMath.XorshiftRandom2x32* random)
    {
        uint* state = (uint*)random;
        uint first = state[0];
        uint mixed = first << 10 ^ first;
        uint second = state[1];
        state[0] = second;
        uint result = (second >> 3 ^ mixed) >> 10 ^ second ^ mixed;
        state[1] = result;
        return result;
    }

    /// <summary>
    /// Fills salt through eyk with its flag set to true and hands back the same pointer.
    /// </summary>
    internal static Porcupine.Int128* getSSCSaltLegacy(Porcupine.Int128* salt)
    {
        eyk(salt, true);
        return salt;
    }

    internal static std.ci* Assign(std.ci* str, sbyte* _Ptr)
    {
        return AssignChars(str, _Ptr);
    }

    internal static std.ci* AssignChars(std.ci* str, sbyte* _Ptr)
    {
        // The length comes from CharTraits_Length, so _Ptr must be zero-terminated.
        return AssignChars(str, _Ptr, CharTraits_Length(_Ptr));
    }

    internal static std.ci* ConstructString(std.ci* str, sbyte* _First, sbyte* _Last)
    {
        // Tidy is called before the range assign, and the default forward_iterator_tag value only
        // selects the range overload.
        StdString_Tidy(str, false, 0u);
        std.forward_iterator_tag category = default(std.forward_iterator_tag);
        StdString_AssignRange(str, _First, _Last, category);
        return str;
    }

    internal static std.ci* InsertChars(std.ci* str, uint _Off, sbyte* _Ptr)
    {
        return InsertChars(str, _Off, _Ptr, CharTraits_Length(_Ptr));
    }

    /// <summary>
    /// Returns the category pointer untouched, because only its type is used.
    /// </summary>
    internal static std.random_access_iterator_tag* GetIteratorCategory(std.random_access_iterator_tag* category, sbyte** iterator)
    {
        return category;
    }

    /// <summary>
    /// Adds the pointer difference to *_Off, so a 5-byte range raises 10 to 15; a range with _Last
    /// before _First gives a negative difference that wraps in the uint.
    /// </summary>
    internal static void AddDistance(sbyte* _First, sbyte* _Last, uint* _Off)
    {
        *_Off = (uint)(*_Off + (_Last - _First));
    }

    internal static void AddDistance(sbyte* _First, sbyte* _Last, uint* _Off, std.random_access_iterator_tag category)
    {
        *_Off = (uint)(*_Off + (_Last - _First));
    }

    /// <summary>
    /// Compares the bytes as unsigned until _First1 reaches _Last1, so the second range must be at
    /// least as long; an empty first range returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool RangesEqual(sbyte* _First1, sbyte* _Last1, sbyte* _First2)
    {
        for (; _First1 != _Last1; ++_First1, ++_First2)
        {
            if (*(byte*)_First1 != *(byte*)_First2)
            {
                return false;
            }
        }
        return true;
    }

    internal static sbyte* SkipWhitespace(sbyte* s)
    {
        // The byte is passed unsigned so values above 127 reach isspace non-negative, and a zero
        // terminator ends the loop because it is not whitespace.
        while (isspace((byte)(*s)) != 0)
        {
            ++s;
        }
        return s;
    }

    /// <summary>
    /// Returns the upper 32 bits of the 64-bit value, which sit in the second word.
    /// </summary>
    internal static int GetHighPart(NuXFiles.Int64* value)
    {
        return *(int*)((byte*)value + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEquals(NuXFiles.Path* path, NuXFiles.Path* other)
    {
        return Path_Compare(path, other) != 0;
    }

    internal static int GetValue(NuXThreads.AtomicInt* atomic)
    {
        return AtomicIncrement((int*)atomic);
    }

    internal static long GetTime(long* _Time)
    {
        return _time64(_Time);
    }

    /// <summary>
    /// The code is the word at offset 4, reinterpreted as unsigned.
    /// </summary>
    internal static uint GetErrorCode(NEd.xWindowsError* error)
    {
        return (uint)(*(int*)((byte*)error + 4));
    }

    /// <summary>
    /// Besides a to z, this converts the ISO 8859-1 range 224 to 254 except 247, because adding 32
    /// wraps exactly those bytes to 0 to 30. For example, 233 becomes 201, while 255 wraps to 31
    /// and stays unchanged.
    /// </summary>
    internal static sbyte charToUpperCaseISO_8859_1(sbyte c)
    {
        byte code = (byte)c;
        if (code >= 97 && code <= 122 || (byte)(code + 32) <= 30 && code != 247)
        {
            return (sbyte)(c - 32);
        }
        return c;
    }

    /// <summary>
    /// Besides A to Z, this converts 192 to 222 except 215, because adding 64 wraps those bytes to
    /// 0 to 30; for example, 201 becomes 233.
    /// </summary>
    internal static sbyte charToLowerCaseISO_8859_1(sbyte c)
    {
        byte code = (byte)c;
        if (code >= 65 && code <= 90 || (byte)(code + 64) <= 30 && code != 215)
        {
            return (sbyte)(c + 32);
        }
        return c;
    }

    internal static void writeLittleInt32(std.rv* v, int x)
    {
        // Grows the vector by 4 bytes, taking its size as end minus begin (the words at offsets 4
        // and 0). The end word is read again after Resize because the buffer may have moved, and x
        // goes into the last four bytes.
        StdByteVector_Resize(v, (uint)(*(int*)((byte*)v + 4) - *(int*)v + 4));
        byte* position = (byte*)(*(int*)((byte*)v + 4) - 4);
        writeLittleInt32(position, position + 4, x);
    }

    internal static sbyte* eatCharacters(sbyte* p, sbyte* characters)
    {
        // strspn counts the leading bytes that belong to characters, so the result points at the
        // first byte outside the set.
        return p + (int)strspn(p, characters);
    }

    /// <summary>
    /// Expects p on the opening slash-star, and nested openers recurse, so each one needs its own
    /// closer. Returns just past the closer, or stops on the terminator or a byte of value 26 when
    /// the comment is left open.
    /// </summary>
    internal static sbyte* eatCComment(sbyte* p)
    {
        p += 2;
        while (*p != 0)
        {
            switch (*p)
            {
                case 26:
                    return p;
                case (sbyte)'*':
                    if (p[1] == '/')
                    {
                        return p + 2;
                    }
                    ++p;
                    break;
                case (sbyte)'/':
                    if (p[1] == '*')
                    {
                        p = eatCComment(p);
                    }
                    else
                    {
                        ++p;
                    }
                    break;
                default:
                    ++p;
                    break;
            }
        }
        return p;
    }

    /// <summary>
    /// Skips tab, value 11, space, line comments and block comments. CR and LF are skipped too
    /// unless stopAtLF is set, which leaves p on the line break. Any other byte ends the loop,
    /// including a slash that starts no comment and the zero terminator.
    /// </summary>
    internal static sbyte* eatWhiteAndCComments(sbyte* p, [MarshalAs(UnmanagedType.U1)] bool stopAtLF)
    {
        while (true)
        {
            switch (*p)
            {
                case (sbyte)'\t':
                case 11:
                case (sbyte)' ':
                    ++p;
                    break;
                case (sbyte)'\n':
                case (sbyte)'\r':
                    if (stopAtLF)
                    {
                        return p;
                    }
                    ++p;
                    break;
                case (sbyte)'/':
                    if (p[1] == '/')
                    {
                        p = eatUntilEndOfLine(p + 2);
                    }
                    else if (p[1] == '*')
                    {
                        p = eatCComment(p);
                    }
                    else
                    {
                        return p;
                    }
                    break;
                default:
                    return p;
            }
        }
    }

    /// <summary>
    /// p starts on either quote kind, and the other kind inside counts as ordinary text. Returns
    /// just past the matching quote, or stops on a line break, a byte of value 26 or the terminator
    /// when the string is unterminated.
    /// </summary>
    internal static sbyte* eatCString(sbyte* p)
    {
        sbyte quote = *p;
        ++p;
        while (*p != 0)
        {
            sbyte c = *p;
            switch (c)
            {
                case (sbyte)'\n':
                case (sbyte)'\r':
                case 26:
                    return p;
                case (sbyte)'"':
                case (sbyte)'\'':
                    if (c == quote)
                    {
                        return p + 1;
                    }
                    ++p;
                    break;
                case (sbyte)'\\':
                    // A backslash skips one character, or a CR LF pair, so an escaped quote never
                    // closes the string; one just before the terminating zero skips nothing more.
                    p += (p[1] == '\r' && p[2] == '\n') ? 3 : p[1] != 0 ? 2 : 1;
                    break;
                default:
                    ++p;
                    break;
            }
        }
        return p;
    }

    /// <summary>
    /// Expects p on an opening brace and returns past its matching close brace. Strings and
    /// comments are skipped whole so braces inside them are not counted, and nested braces recurse.
    /// </summary>
    internal static sbyte* eatCBlock(sbyte* p)
    {
        ++p;
        while (*p != 0)
        {
            switch (*p)
            {
                case 26:
                    return p;
                case (sbyte)'"':
                case (sbyte)'\'':
                    p = eatCString(p);
                    break;
                case (sbyte)'/':
                    if (p[1] == '/')
                    {
                        p = eatUntilEndOfLine(p + 2);
                    }
                    else if (p[1] == '*')
                    {
                        p = eatCComment(p);
                    }
                    else
                    {
                        ++p;
                    }
                    break;
                case (sbyte)'{':
                    p = eatCBlock(p);
                    break;
                case (sbyte)'}':
                    return p + 1;
                default:
                    ++p;
                    break;
            }
        }
        return p;
    }

    /// <summary>
    /// The key goes into the first string and the value into the string at offset 28, but a value
    /// is parsed only when = or : follows. Comments and whitespace after the separator are skipped
    /// without crossing a line break, and one trailing comma or semicolon is consumed.
    /// </summary>
    internal static sbyte* parsePair(sbyte* p, std.uk* pair)
    {
        p = parseKey(p, (std.ci*)pair);
        if (*p == '=' || *p == ':')
        {
            p = eatWhiteAndCComments(p + 1, true);
            p = parseValue(p, (std.ci*)((byte*)pair + 28));
        }
        if (*p == ',' || *p == ';')
        {
            ++p;
        }
        return p;
    }

    /// <summary>
    /// Reads at most n hex digits in either case and stops early at the terminator or a non-hex
    /// byte, returning where it stopped. For example, "1aZ" with n 4 gives 26 and points at Z.
    /// </summary>
    internal static sbyte* fromHex(sbyte* p, int n, int* i)
    {
        *i = 0;
        sbyte* end = p + n;
        for (; *p != 0 && p != end; ++p)
        {
            int c = *p;
            if (c >= '0' && c <= '9')
            {
                *i = *i << 4 | c - '0';
            }
            else if (c >= 'A' && c <= 'F')
            {
                *i = *i << 4 | c - 'A' + 10;
            }
            else if (c >= 'a' && c <= 'f')
            {
                *i = *i << 4 | c - 'a' + 10;
            }
            else
            {
                break;
            }
        }
        return p;
    }

    internal static void Destroy(std.uk* pair)
    {
        StringPair_Destruct((std.un*)pair);
    }

    internal static void Destroy(std.um* container)
    {
        StringPairMap_Destruct((std.up*)container);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isEscapedString(std.ci* s)
    {
        // Only the first byte is read, so a string counts as escaped when it begins with either
        // quote kind.
        sbyte first = *StdString_GetConstBuffer(s);
        return first == '"' || first == '\'';
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isBlock(std.ci* s)
    {
        return *StdString_GetConstBuffer(s) == '{';
    }

    /// <summary>
    /// Copies at most maxLength bytes, lowercasing each one, and always writes a terminator
    /// afterwards, so d needs maxLength plus one bytes.
    /// </summary>
    internal static void convertByteStringToLowerCase(int maxLength, sbyte* d, sbyte* s)
    {
        while (maxLength > 0)
        {
            --maxLength;
            sbyte c = *s;
            if (c == 0)
            {
                break;
            }
            *d = (sbyte)tolower(c);
            ++d;
            ++s;
        }
        *d = 0;
    }

    /// <summary>
    /// Uppercase twin of the routine above, with the same length limit and the same terminator
    /// rule.
    /// </summary>
    internal static void convertByteStringToUpperCase(int maxLength, sbyte* d, sbyte* s)
    {
        while (maxLength > 0)
        {
            --maxLength;
            sbyte c = *s;
            if (c == 0)
            {
                break;
            }
            *d = (sbyte)toupper(c);
            ++d;
            ++s;
        }
        *d = 0;
    }

    /// <summary>
    /// Loops while either string has bytes left, so when one ends first its zero meets the other's
    /// byte and gives a nonzero result. For example, "abc" against "ABD" returns 'c' minus 'd',
    /// which is -1.
    /// </summary>
    internal static int compareByteStringsNoCase(sbyte* left, sbyte* right)
    {
        while (*left != 0 || *right != 0)
        {
            int difference = tolower(*left) - tolower(*right);
            ++left;
            ++right;
            if (difference != 0)
            {
                return difference;
            }
        }
        return 0;
    }

    internal static int compareByteStringsNoCase(std.ci* left, std.ci* right)
    {
        sbyte* rightChars = StdString_GetConstBuffer(right);
        return compareByteStringsNoCase(StdString_GetConstBuffer(left), rightChars);
    }

    /// <summary>
    /// Same rule as the byte comparison, using towlower on 16-bit characters.
    /// </summary>
    internal static int compareWideStringsNoCase(char* left, char* right)
    {
        while (*left != 0 || *right != 0)
        {
            int difference = towlower(*left) - towlower(*right);
            ++left;
            ++right;
            if (difference != 0)
            {
                return difference;
            }
        }
        return 0;
    }

    internal static int compareWideStringsNoCase(std.cs* left, std.cs* right)
    {
        char* rightChars = StdWString_GetConstBuffer(right);
        return compareWideStringsNoCase(StdWString_GetConstBuffer(left), rightChars);
    }

    internal static void writeEntireFile(NuXFiles.Path* path, std.ci* contents)
    {
        // Passes the length word at offset 16 together with the buffer, so bytes after an embedded
        // zero are written too.
        writeEntireFile(path, *(int*)((byte*)contents + 16), (byte*)StdString_GetConstBuffer(contents));
    }

    internal static uint toFourCharInt(std.ci* s)
    {
        byte* chars = (byte*)StdString_GetConstBuffer(s);
        // Packs the first four bytes with the first one most significant, so bytes 1, 2, 3, 4 give
        // 0x01020304; the string needs at least four bytes.
        return (uint)chars[0] << 24 | (uint)chars[1] << 16 | (uint)chars[2] << 8 | chars[3];
    }

    internal static double queryCPUSpeed()
    {
        return 0d;
    }

    internal static std.ci* Assign(std.ci* str, sbyte _Ch)
    {
        // Assigns a single copy of _Ch through the count-and-character overload.
        return AssignChars(str, 1u, _Ch);
    }

    internal static std.eo* Begin(std.ci* str, std.eo* iterator)
    {
        *(int*)iterator = (int)StdString_GetBuffer(str);
        return iterator;
    }

    internal static std.bg* Begin(std.ci* str, std.bg* iterator)
    {
        *(int*)iterator = (int)StdString_GetConstBuffer(str);
        return iterator;
    }

    internal static std.eo* End(std.ci* str, std.eo* iterator)
    {
        *(int*)iterator = (int)((byte*)StdString_GetBuffer(str) + *(int*)((byte*)str + 16));
        return iterator;
    }

    internal static std.bg* End(std.ci* str, std.bg* iterator)
    {
        *(int*)iterator = (int)((byte*)StdString_GetConstBuffer(str) + *(int*)((byte*)str + 16));
        return iterator;
    }

    internal static int Compare(std.ci* str, std.ci* _Right)
    {
        uint rightLength = (uint)(*(int*)((byte*)_Right + 16));
        // Compares the whole of str, from offset 0 over its full length, against all of _Right.
        return Compare(str, 0u, (uint)(*(int*)((byte*)str + 16)), StdString_GetConstBuffer(_Right), rightLength);
    }

    internal static int Compare(std.ci* str, sbyte* _Ptr)
    {
        return Compare(str, 0u, (uint)(*(int*)((byte*)str + 16)), _Ptr, CharTraits_Length(_Ptr));
    }

    internal static std.uo* Begin(std.cs* str, std.uo* iterator)
    {
        *(int*)iterator = (int)StdWString_GetBuffer(str);
        return iterator;
    }

    internal static std.uo* End(std.cs* str, std.uo* iterator)
    {
        *(int*)iterator = (int)((byte*)StdWString_GetBuffer(str) + *(int*)((byte*)str + 16) * 2);
        return iterator;
    }

    internal static void Resize(std.cs* str, uint _Newsize)
    {
        Resize(str, _Newsize, '\0');
    }

    internal static sbyte* Dereference(std.bg* iterator)
    {
        return (sbyte*)(*(int*)iterator);
    }

    internal static std.bg* Increment(std.bg* iterator)
    {
        *(int*)iterator += 1;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEquals(std.bg* iterator, std.bg* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    internal static std.mk* Increment(std.mk* iterator)
    {
        *(int*)iterator += 2;
        return iterator;
    }

    /// <summary>
    /// Zeroes the begin word at 0, the end word at 4 and the word at offset 8, leaving a vector
    /// that Size reports as 0.
    /// </summary>
    internal static std.rv* InitVector(std.rv* vector)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        return vector;
    }

    internal static void DestroyVector(std.rv* vector)
    {
        StdByteVector_Tidy(vector);
    }

    internal static std.sg* End(std.rv* vector, std.sg* iterator)
    {
        *(int*)iterator = *(int*)((byte*)vector + 4);
        return iterator;
    }

    internal static uint Size(std.rv* vector)
    {
        // The size is the end word minus the begin word, in bytes.
        return (uint)(*(int*)((byte*)vector + 4) - *(int*)vector);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEmpty(std.rv* vector)
    {
        return *(int*)vector == *(int*)((byte*)vector + 4);
    }

    internal static byte* ElementAt(std.rv* vector, uint _Pos)
    {
        // Adds _Pos to the begin word, so _Pos 3 gives the begin address plus 3.
        return (byte*)(*(int*)vector + (int)_Pos);
    }

    internal static sbyte* Dereference(std.eo* iterator)
    {
        return (sbyte*)(*(int*)iterator);
    }

    internal static std.eo* Increment(std.eo* iterator)
    {
        *(int*)iterator += 1;
        return iterator;
    }
}
