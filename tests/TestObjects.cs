using System.Runtime.InteropServices;

// Objects that the tests hand in: counted objects whose vtable slot 0 is a deleting destructor
// counting its runs (count at +4, a word at +8 whose address can serve as an interface), and
// refString holders made from text.
static unsafe class TestObjects
{
    internal static int Destroyed;
    static int vtable;

    static void* Destroy(void* self, uint flags)
    {
        Destroyed++;
        if ((flags & 1u) != 0u) Module1.delete(self);
        return self;
    }

    internal static int* Counted(int count)
    {
        if (vtable == 0)
        {
            var table = (int*)Module1.@new(4);
            *table = (int)(delegate*<void*, uint, void*>)&Destroy;
            vtable = (int)table;
        }
        var o = (int*)Module1.@new(12);
        o[0] = vtable;
        o[1] = count;
        o[2] = 0;
        return o;
    }

    internal static NEd.refString* RefString(string text)
    {
        var holder = (NEd.refString*)Module1.@new(4);
        var p = Marshal.StringToHGlobalAnsi(text);
        Module1.RefString_Construct(holder, (sbyte*)p);
        Marshal.FreeHGlobal(p);
        return holder;
    }
}
