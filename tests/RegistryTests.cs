/*
 * Tests a name-to-value registry whose map starts 8 bytes into a zeroed 40-byte block. The
 * registry's private Set and Remove, and the map's TryGet, GetCount and RehashForLoad, are looked
 * up once by name and parameter types and called through function pointers. Values are counted
 * objects wrapped in 4-byte holders. Each Name call builds a fresh refString, so lookups succeed
 * only when the map matches names by text. Destruction counts and the reference count at word 1 of
 * each object show when replacing or removing an entry lets go of its value and its key.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;
using NEd;

public unsafe class RegistryTests
{
    // A counted value, and a holder of it that the caller then lets go of.
    static ol* Value()
    {
        var o = TestObjects.Counted(0);
        // The tests read the holder's first word as the object's address, so Find results can be
        // compared with it.
        var holder = (ol*)Module1.@new(4);
        Module1.dwi(holder, (oo*)o);
        return holder;
    }

    static refString* Name(string text) => TestObjects.RefString(text);

    static rcOblaVanRegistry* Registry()
    {
        var r = (byte*)Module1.@new(40);
        for (int i = 0; i < 40; i++) r[i] = 0;
        return (rcOblaVanRegistry*)r;
    }

    /// <summary>
    /// Map operations take the address 8 bytes into the registry block, not the registry itself.
    /// </summary>
    static sj* Map(rcOblaVanRegistry* r) => (sj*)((byte*)r + 8);

    static readonly IntPtr oblaVanRegistrySet = PrivateMethods.Get("OblaVanRegistry_Set", typeof(rcOblaVanRegistry*), typeof(refString*), typeof(ol*));
    static readonly IntPtr oblaVanRegistryRemove = PrivateMethods.Get("OblaVanRegistry_Remove", typeof(rcOblaVanRegistry*), typeof(refString*));
    static readonly IntPtr hashMapTryGet = PrivateMethods.Get("HashMap_TryGet", typeof(sj*), typeof(refString*), typeof(ok*));
    static readonly IntPtr hashMapGetCount = PrivateMethods.Get("HashMap_GetCount", typeof(sj*));
    static readonly IntPtr hashMapRehashForLoad = PrivateMethods.Get("HashMap_RehashForLoad", typeof(sj*), typeof(double));

    static void Set(rcOblaVanRegistry* r, string name, ol* value) =>
        ((delegate*<rcOblaVanRegistry*, refString*, ol*, void>)oblaVanRegistrySet)(r, Name(name), value);
    static void Remove(rcOblaVanRegistry* r, string name) =>
        ((delegate*<rcOblaVanRegistry*, refString*, void>)oblaVanRegistryRemove)(r, Name(name));
    static uint Count(rcOblaVanRegistry* r) => ((delegate*<sj*, uint>)hashMapGetCount)(Map(r));

    // The value found for the name, or the holder's own when absent.
    static int Find(rcOblaVanRegistry* r, refString* name, int holder = 0)
    {
        // TryGet writes into holder, which starts as the caller's default; ReleaseReference runs
        // only on a hit, and on a miss the default comes back unchanged, for example 7 for the
        // removed name "b".
        if (((delegate*<sj*, refString*, ok*, bool>)hashMapTryGet)(Map(r), name, (ok*)&holder)) Module1.ReleaseReference(holder);
        return holder;
    }

    [Fact]
    public void NamedCountedValues()
    {
        var r = Registry();
        ol* one = Value(), two = Value(), three = Value();
        Set(r, "a", one);
        Set(r, "b", two);
        // Every Name call makes another refString object: the same text is the same name.
        Assert.Equal(*(int*)one, Find(r, Name("a")));
        // The test's holder of the first value is destroyed, so the registry's entry is left
        // holding that value.
        Module1.ValueHolder_Destruct(one);
        TestObjects.Destroyed = 0;
        // Setting "a" again replaces the old value rather than adding a second entry, so the count
        // stays at 2 and the old value is destroyed exactly once.
        Set(r, "a", three);
        Assert.Equal(2u, Count(r));
        Assert.Equal(*(int*)three, Find(r, Name("a")));
        Assert.Equal(1, TestObjects.Destroyed);
        Remove(r, "b");
        Assert.Equal(1u, Count(r));
        Assert.Equal(7, Find(r, Name("b"), 7));
    }

    [Fact]
    public void HundredNamesSurviveRehashing()
    {
        var r = Registry();
        var values = new int[100];
        for (int i = 0; i < 100; i++)
        {
            var v = Value();
            values[i] = *(int*)v;
            Set(r, "name" + i, v);
        }
        ((delegate*<sj*, double, void>)hashMapRehashForLoad)(Map(r), 0.75);
        Assert.Equal(100u, Count(r));
        for (int i = 0; i < 100; i++) Assert.Equal(values[i], Find(r, Name("name" + i)));
    }

    [Fact]
    public void RemovingKeepsEveryOtherNameAndReleasesTheEntry()
    {
        var r = Registry();
        var values = new int[30];
        for (int i = 0; i < 30; i++)
        {
            var v = Value();
            values[i] = *(int*)v;
            Set(r, "n" + i, v);
            // The holder is destroyed right after Set, so from here on each value is kept alive
            // only by the registry's reference.
            Module1.ValueHolder_Destruct(v);
        }
        var name = Name("n31");
        var v31 = Value();
        ((delegate*<rcOblaVanRegistry*, refString*, ol*, void>)oblaVanRegistrySet)(r, name, v31);
        // The name object's address is the first word of name, and its count is at offset 4; 2
        // means the registry took its own reference to the key.
        Assert.Equal(2, *(int*)(*(int*)name + 4));
        Remove(r, "n31");
        Assert.Equal(1, *(int*)(*(int*)name + 4));
        // After removal, the value is held only by the v31 holder, so the registry released both
        // key and value.
        Assert.Equal(1, *(int*)(*(int*)v31 + 4));
        TestObjects.Destroyed = 0;
        for (int i = 0; i < 30; i += 3) Remove(r, "n" + i);
        // Every third name from n0 to n27 is removed, which is 10 names; each of their values
        // loses its last reference and is destroyed.
        Assert.Equal(10, TestObjects.Destroyed);
        Remove(r, "absent");
        // Removing a name that is not present changes nothing: 30 names minus the 10 removed
        // leaves 20.
        Assert.Equal(20u, Count(r));
        for (int i = 0; i < 30; i++) Assert.Equal(i % 3 == 0 ? 0 : values[i], Find(r, Name("n" + i)));
    }
}
