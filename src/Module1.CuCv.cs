using System.Runtime.InteropServices;
using NEd;

// Narrow and wide string objects (cu, cv, 28 bytes): vtable +0, count +4, the text's array view at
// +8 (length +12, characters +16, zero-terminated), interface parts at +20 and +24.
internal unsafe partial class Module1
{
    static int cuVtable;
    static int cvVtable;

    static void* cuDestroy(void* self, uint flags)
    {
        NarrowString_Destruct((cu*)self);
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }

    static void* cvDestroy(void* self, uint flags)
    {
        WideString_Destruct((cv*)self);
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Sets the header shared by cu and cv. The view's first word and the interface parts get no
    /// vtable: nothing in these files calls through them.
    /// </summary>
    static void InitStringObject(void* self, int vtable, int length, void* characters)
    {
        *(int*)self = vtable;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        *(int*)((byte*)self + 12) = length;
        *(int*)((byte*)self + 16) = (int)characters;
        *(int*)((byte*)self + 20) = 0;
        *(int*)((byte*)self + 24) = 0;
    }

    /// <summary>Makes the one-slot vtable (the deleting destructor) once; it is never freed.</summary>
    static int StringVtable(ref int table, delegate*<void*, uint, void*> destroy)
    {
        if (table == 0)
        {
            int* slots = (int*)@new(4u);
            *slots = (int)destroy;
            table = (int)slots;
        }
        return table;
    }

    internal static cu* NarrowString_Construct(cu* self, sbyte* sz)
    {
        int length = 0;
        while (sz[length] != 0)
        {
            length++;
        }
        sbyte* characters;
        cgh(length + 1, &characters);
        CopyByteElements(characters, sz, (uint)(length + 1));
        InitStringObject(self, StringVtable(ref cuVtable, &cuDestroy), length, characters);
        return self;
    }

    internal static cv* WideString_Construct(cv* self, char* sz)
    {
        int length = 0;
        while (sz[length] != 0)
        {
            length++;
        }
        char* characters = (char*)@new((uint)((length + 1) * 2));
        CopyWideCharRange(length + 1, sz, 0, characters, 0);
        InitStringObject(self, StringVtable(ref cvVtable, &cvDestroy), length, characters);
        return self;
    }

    /// <summary>The narrow character is taken as an unsigned byte, so 0xE9 becomes U+00E9.</summary>
    internal static cv* WideString_Construct(cv* self, sbyte c)
    {
        return WideString_Construct(self, (char)(byte)c);
    }

    internal static cv* WideString_Construct(cv* self, char c)
    {
        char* text = stackalloc char[2];
        text[0] = c;
        text[1] = '\0';
        return WideString_Construct(self, text);
    }

    /// <summary>Base-part teardown of cu: frees the characters of the view at +8.</summary>
    internal static void NarrowStringBase_Destruct(dx* self)
    {
        cgi(*(int*)((byte*)self + 12), *(sbyte**)((byte*)self + 16));
    }

    /// <summary>Base-part teardown of cv: frees the wide characters of the view at +8.</summary>
    internal static void WideStringBase_Destruct(ea* self)
    {
        DeleteWideCharArray(*(int*)((byte*)self + 12), *(char**)((byte*)self + 16));
    }

    /// <summary>Narrow twin of WideCharsEqual: the same start pointer, or a count of zero or less, is equal.</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NarrowCharsEqual(int count, sbyte* arrayA, int indexA, sbyte* arrayB, int indexB)
    {
        sbyte* left = arrayA + indexA;
        sbyte* right = arrayB + indexB;
        if (left == right)
        {
            return true;
        }
        for (int compared = 0; compared < count; compared++)
        {
            if (left[compared] != right[compared])
            {
                return false;
            }
        }
        return true;
    }

    [DllImport("libc")]
    internal static extern int atoi(sbyte* text);

    [DllImport("libc")]
    internal static extern double atof(sbyte* text);
}
