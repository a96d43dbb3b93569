/*
 * Exercises native vectors, lists and holders of reference-counted objects through Module1 entry
 * points. It checks element order by reading words straight out of each container's raw layout,
 * and checks reference counts at word 1 of each object. Containers are zeroed heap blocks: word 3
 * holds the element count and word 4 the data pointer, which At and AssertOrder read to compare
 * elements with indices into the test's object array. Most scenarios shrink or empty the container
 * at the end and then require every count to be back at 1, so each element must release exactly
 * the reference it took.
 */
using Xunit;

public unsafe class RefVectorTests
{
    // Counted objects (count 1 held by the test, a word whose address is the tracer interface).
    static int[] Objects(int n)
    {
        var o = new int[n];
        // Counted returns the object's address; storing it in an int keeps the whole address only
        // with 4-byte pointers.
        for (int i = 0; i < n; i++) o[i] = (int)TestObjects.Counted(1);
        // Reset after creating the objects, so the final Destroyed asserts count only destructions
        // caused by the calls under test.
        TestObjects.Destroyed = 0;
        return o;
    }

    /// <summary>
    /// Clears bytes / 4 whole words, so Zeroed(28) clears 7 words; any tail bytes beyond a multiple
    /// of 4 are left as allocated.
    /// </summary>
    static int* Zeroed(int bytes) { var p = (int*)Module1.@new((uint)bytes); for (int i = 0; i < bytes / 4; i++) p[i] = 0; return p; }
    /// <summary>
    /// The range functions take their source from word 2 of this 12-byte block, together with a
    /// start index passed separately.
    /// </summary>
    static int* View(int* data) { var v = Zeroed(12); v[2] = (int)data; return v; }
    static int Count(int o) => ((int*)o)[1];
    /// <summary>
    /// Element i starts i * words words into the data, so in the tracer vector, where words is 2,
    /// element 3 is read at word 6.
    /// </summary>
    static int At(int* v, int i, int words = 1) => (*(int**)(v + 4))[i * words];

    static void AssertOrder(int* v, int[] o, int words, params int[] which)
    {
        Assert.Equal(which.Length, v[3]);
        for (int i = 0; i < which.Length; i++) Assert.Equal(o[which[i]], At(v, i, words));
    }

    [Fact]
    public void VectorsOfCountedReferences()
    {
        var o = Objects(4);
        // Only the addresses are copied into this stack range, and it adds no counts, so the
        // expected counts below come only from the test and the container.
        int* range = stackalloc int[] { o[0], o[3], o[1] };
        var view = View(range);

        // jb: append three, insert one at 0, overwrite 2..4 (grows to 5), shrink to 2.
        var jb = Zeroed(28);
        for (int i = 0; i < 3; i++) { int h = o[i]; Module1.FileSystemPathVector_Append((NEd.jb*)jb, (NEd.ia*)&h); }
        int front = o[3];
        Module1.FileSystemPathVector_Insert((NEd.jb*)jb, 0, (NEd.ia*)&front);
        Module1.FileSystemPathVector_WriteRange((NEd.jb*)jb, 2, 3, (NEd.jg*)view, 0);
        // Appending gives 0,1,2, and inserting at 0 gives 3,0,1,2; writing the range's 0,3,1 over
        // positions 2 to 4 replaces two elements and adds one, giving 3,0,0,3,1.
        AssertOrder(jb, o, 1, 3, 0, 0, 3, 1);
        Module1.ResizeFileSystemPathVector((NEd.jb*)jb, 2);
        AssertOrder(jb, o, 1, 3, 0);
        // After the shrink, only 3,0 remain, so o[0] and o[3] each have the test's count plus one
        // element, and o[1] and o[2] are back to 1.
        Assert.Equal(new[] { 2, 1, 1, 2 }, new[] { Count(o[0]), Count(o[1]), Count(o[2]), Count(o[3]) });
        Module1.ResizeFileSystemPathVector((NEd.jb*)jb, 0);
        foreach (var x in o) Assert.Equal(1, Count(x));

        // Tracer vector: 10 references in, remove 2..4, copy 5 in at 7 (grows past capacity 10).
        int* refs = stackalloc int[20];
        // Each reference takes two words, the object and the word 8 bytes into it, and cycles
        // through the objects: 0,1,2,3,0,1,2,3,0,1.
        for (int i = 0; i < 10; i++) { refs[2 * i] = o[i % 4]; refs[2 * i + 1] = o[i % 4] + 8; }
        var tv = Zeroed(28);
        var tview = View(refs);
        Module1.InsertTracerRange((Native.TracerVector*)tv, 0, 10, (Native.TracerArrayView*)tview, 0);
        Module1.RemoveTracerRange((Native.TracerVector*)tv, 2, 3);
        // Removing indices 2 to 4 (values 2,3,0) from 0,1,2,3,0,1,2,3,0,1 leaves 0,1,1,2,3,0,1.
        AssertOrder(tv, o, 2, 0, 1, 1, 2, 3, 0, 1);
        Module1.CopyIntoTracerVector((Native.TracerVector*)tv, 7, 5, (Native.TracerArrayView*)tview, 0);
        AssertOrder(tv, o, 2, 0, 1, 1, 2, 3, 0, 1, 0, 1, 2, 3, 0);
        // Copying 5 more at 7 makes 12 elements, more than the capacity of 10, and word 5 then
        // reads 20.
        Assert.Equal(20, tv[5]);
        // Word 19 is the second word of element 9, which came from the copied 0,1,2,3,0 at index 7
        // and so belongs to o[2].
        Assert.Equal(o[2] + 8, (*(int**)(tv + 4))[19]);
        Module1.ResizeTracerVector((Native.TracerVector*)tv, 0);
        foreach (var x in o) Assert.Equal(1, Count(x));

        // se of refStrings: append three (AppendRefString), insert at 0, overwrite 2..4 (WriteRefStringRange), shrink (ResizeRefStringVector).
        var se = Zeroed(36);
        // These members are private, so they are looked up by name and parameter types and called
        // through unmanaged function pointers.
        var appendRefString = (delegate*<NEd.se*, NEd.refString*, void>)PrivateMethods.Get("AppendRefString", typeof(NEd.se*), typeof(NEd.refString*));
        var writeRefStringRange = (delegate*<NEd.se*, int, int, NEd.sl*, int, void>)PrivateMethods.Get("WriteRefStringRange", typeof(NEd.se*), typeof(int), typeof(int), typeof(NEd.sl*), typeof(int));
        var resizeRefStringVector = (delegate*<NEd.se*, int, void>)PrivateMethods.Get("ResizeRefStringVector", typeof(NEd.se*), typeof(int));
        for (int i = 0; i < 3; i++) { int h = o[i]; appendRefString((NEd.se*)se, (NEd.refString*)&h); }
        var one = View(&front);
        // The single-element view points at o[3], giving 3,0,1,2 before the range write that
        // follows.
        Module1.InsertElements((NEd.se*)se, 0, 1, (NEd.sl*)one, 0);
        writeRefStringRange((NEd.se*)((byte*)se + 24), 2, 3, (NEd.sl*)view, 0); // WriteRefStringRange takes the interface at +24
        AssertOrder(se, o, 1, 3, 0, 0, 3, 1);
        resizeRefStringVector((NEd.se*)se, 2);
        AssertOrder(se, o, 1, 3, 0);
        Assert.Equal(2, Count(o[0]));
        resizeRefStringVector((NEd.se*)se, 0);
        foreach (var x in o) Assert.Equal(1, Count(x));
        // The test still holds one count on every object, so no releasing call may have dropped
        // any object to zero.
        Assert.Equal(0, TestObjects.Destroyed);
    }

    [Fact]
    public void ListsObjectVectorsAndByteArraysKeepOrderAndCounts()
    {
        // Three objects, each with count 1 held by the test and Destroyed reset to 0.
        var o = Objects(3);
        // ed list of 8-byte entries: the word at +4 travels with its pointer.
        var ed = Zeroed(28);
        int* fl = stackalloc int[2];
        // The same two-word stack buffer is reused for each append, so List_Append must take both
        // words in before the next pass overwrites them.
        for (int i = 0; i < 3; i++) { fl[0] = o[i]; fl[1] = 70 + i; Module1.List_Append((NEd.ed*)ed, (NEd.fl*)fl); }
        Module1.List_RemoveAt((NEd.ed*)ed, 1);
        AssertOrder(ed, o, 2, 0, 2);
        // After removing entry 1, word 3 of the data is the second word of the entry that is now
        // second; it reads 72, so that word moved along with o[2].
        Assert.Equal(72, (*(int**)(ed + 4))[3]);
        // The removed entry released its reference to o[1], leaving only the test's count.
        Assert.Equal(1, Count(o[1]));
        Module1.List_RemoveAt((NEd.ed*)ed, 0);
        Module1.List_RemoveAt((NEd.ed*)ed, 0);
        // Word 3 is the entry count; both remaining entries are gone.
        Assert.Equal(0, ed[3]);

        // Object vector: append two, grow to 5 (new slots null), back to 0.
        var ov = Zeroed(36);
        for (int i = 0; i < 2; i++) { int h = o[i]; Module1.AppendObject((Native.ObjectVector*)ov, (Native.ObjectPointer*)&h); }
        Module1.ResizeObjectVector((Native.ObjectVector*)ov, 5);
        // Growing from 2 to 5 keeps the two appended objects in place and fills slots 2 to 4 with
        // null.
        Assert.Equal(new[] { 5, o[0], o[1], 0, 0, 0 }, new[] { ov[3], At(ov, 0), At(ov, 1), At(ov, 2), At(ov, 3), At(ov, 4) });
        Module1.ResizeObjectVector((Native.ObjectVector*)ov, 0);

        // A db holder assigned to itself keeps its object; the last release destroys it.
        int db = o[2];
        // Source and target are the same holder; the count must stay at 1, so the object is not
        // released before it is taken again.
        Module1.Assign((NEd.db*)&db, (NEd.db*)&db);
        Assert.Equal(1, Count(o[2]));
        foreach (var x in o) Assert.Equal(1, Count(x));
        Module1.Release((NEd.db*)&db);
        // This release drops the test's own count on o[2] to zero, and it is the only destruction
        // since Objects reset the counter.
        Assert.Equal(1, TestObjects.Destroyed);

        // sf bytes: growing moves the bytes into a larger block.
        var sf = Zeroed(36);
        Module1.SetLength((NEd.sf*)sf, 3);
        // The data pointer is read from word 4 and is only good until the next SetLength, which
        // may move the bytes.
        var bytes = *(byte**)(sf + 4);
        bytes[0] = 7; bytes[2] = 9;
        Module1.SetLength((NEd.sf*)sf, 40);
        // Word 7 holds the length after the grow to 40; the pointer is then read again from word
        // 4, because the old block may be gone.
        Assert.Equal(40, sf[7]);
        Assert.Equal(7, (*(byte**)(sf + 4))[0]);
        Assert.Equal(9, (*(byte**)(sf + 4))[2]);
    }
}
