/*
 * Tests the reference-counted narrow strings. A refString holder points to an rcString object
 * whose count sits at +4, and S, Text and Count read through that pointer. The tests cover
 * appending, case changes, copying when a string is shared, searches and span counts, comparisons
 * with holders and C text, and a list that grows as holders are appended.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;
using NEd;

public unsafe class RcStringTests
{
    static refString* Make(string text) => TestObjects.RefString(text);

    static rcString* S(refString* h) => *(rcString**)h;
    static string Text(refString* h) => Marshal.PtrToStringAnsi((IntPtr)Module1.RcString_GetChars(S(h)));
    static int Count(refString* h) => *(int*)((byte*)S(h) + 4);

    [Fact]
    public void TextInReferenceCountedStrings()
    {
        var s = Make("ab");
        var cd = Make("cd");
        Module1.RefString_Append(s, cd);
        // Append accepts another holder or a single character. GetLength then reports the new
        // length without the terminator.
        Module1.RefString_Append(s, (sbyte)'e');
        Assert.Equal("abcde", Text(s));
        Assert.Equal(5u, Module1.RcString_GetLength(S(s)));
        Module1.RcString_ToUpper(S(s));
        Assert.Equal("ABCDE", Text(s));
        Module1.RcString_ToLower(S(s));
        Assert.Equal("abcde", Text(s));
        var one = (refString*)Module1.@new(4);
        Module1.RefString_Construct(one, (sbyte)'x');
        Assert.Equal("x", Text(one));
        Module1.RefString_Destruct(s); Module1.RefString_Destruct(cd); Module1.RefString_Destruct(one);
    }

    [Fact]
    public void LongTextSurvivesAppends()
    {
        string forty = "0123456789abcdefghijklmnopqrstuvwxyzABCD";
        var s = Make(forty);
        Assert.Equal(40u, Module1.RcString_GetLength(S(s)));
        var copy = (refString*)Module1.@new(4);
        // CloneString makes a separate object, so appends to the copy leave s at its original 40
        // characters.
        Module1.RefString_Construct(copy, Module1.RefString_CloneString(s));
        Module1.RefString_Append(copy, (sbyte)'!');
        Module1.RefString_Append(copy, Make(forty));
        Assert.Equal(forty + "!" + forty, Text(copy));
        Assert.Equal(forty, Text(s));
        Module1.RefString_Destruct(s); Module1.RefString_Destruct(copy);
    }

    [Fact]
    public void AppendingToASharedStringCopiesItFirst()
    {
        var s = Make("ab");
        var other = (refString*)Module1.@new(4);
        Module1.RefString_Construct(other);
        // Assignment shares the object, so its count is 2. The first append gives other its own
        // copy, and each object ends with count 1.
        Module1.RefString_Assign(other, s);
        Assert.Equal(2, Count(s));
        Module1.RefString_Append(other, (sbyte)'c');
        Assert.Equal("ab", Text(s));
        Assert.Equal("abc", Text(other));
        Assert.Equal(1, Count(s));
        Assert.Equal(1, Count(other));
        // A string held once is appended in place.
        var before = S(other);
        Module1.RefString_Append(other, (sbyte)'d');
        Assert.True(before == S(other));
        Module1.RefString_Destruct(s); Module1.RefString_Destruct(other);
    }

    [Fact]
    public void SearchesRunsAndSpans()
    {
        var s = Make("abcabc");
        uint index;
        // Searching from index 3 finds the second 'c' and reports its absolute index, 5.
        Assert.True(Module1.RcString_FindChar(S(s), &index, 3, (sbyte)'c'));
        Assert.Equal(5u, index);
        Assert.False(Module1.RcString_FindChar(S(s), &index, 3, (sbyte)'z'));
        // The single-character forms: leading 'a' in "aab" gives 2, trailing 'a' in "baa" gives 2,
        // and counting until an absent 'z' runs the full length of 3.
        Assert.Equal(2u, Module1.RcString_CountLeading(S(Make("aab")), 0, (sbyte)'a'));
        Assert.Equal(2u, Module1.RcString_CountTrailing(S(Make("baa")), (sbyte)'a'));
        Assert.Equal(3u, Module1.RcString_CountUntil(S(Make("abc")), 0, (sbyte)'z'));
        var ba = (sbyte*)Marshal.StringToHGlobalAnsi("ba");
        var c = (sbyte*)Marshal.StringToHGlobalAnsi("c");
        var z = (sbyte*)Marshal.StringToHGlobalAnsi("z");
        // The set forms: from 0, 'a' and 'b' both belong to "ba", giving 2, while from 1 only 'b'
        // counts before 'c'. Counting until any of "c" stops at 2, and an absent set covers all 6.
        Assert.Equal(2u, Module1.RcString_CountLeading(S(s), 0, ba));
        Assert.Equal(1u, Module1.RcString_CountLeading(S(s), 1, ba));
        Assert.Equal(2u, Module1.RcString_CountUntil(S(s), 0, c));
        Assert.Equal(6u, Module1.RcString_CountUntil(S(s), 0, z));
    }

    [Fact]
    public void EqualUnequalAndNullComparisons()
    {
        var a = Make("abc");
        var b = Make("abc");
        var c = Make("abd");
        var shorter = Make("ab");
        var empty = (refString*)Module1.@new(4);
        Module1.RefString_Construct(empty);
        Assert.True(Module1.RefString_Equals(a, b));
        Assert.False(Module1.RefString_NotEquals(a, b));
        Assert.False(Module1.RefString_Equals(a, c));
        Assert.True(Module1.RefString_NotEquals(a, c));
        Assert.False(Module1.RefString_Equals(a, shorter));
        Assert.False(Module1.RefString_Equals(shorter, a));
        Assert.False(Module1.RefString_Equals(a, empty));
        Assert.True(Module1.RefString_NotEquals(empty, a));
        Assert.True(Module1.RefString_Equals(empty, empty));
        var text = Marshal.StringToHGlobalAnsi("abc");
        Assert.True(Module1.RefString_Equals(a, (sbyte*)text));
        Assert.False(Module1.RefString_Equals(empty, (sbyte*)text));
        // Compare also works against C text: "abd" is greater than "abc" at the last character.
        Assert.True(Module1.RcString_Compare(S(c), (sbyte*)text) > 0);
    }

    [Fact]
    public void ListOf20StringsKeepsThemInOrder()
    {
        var list = (fc*)Module1.@new(76);
        // The list is 76 bytes: a data pointer at +0 aimed at 16 inline slots starting at +4, the
        // count at +68 and the capacity at +72, all set here by hand.
        for (int i = 1; i < 17; i++) ((int*)list)[i] = 0;
        *(int*)list = (int)((byte*)list + 4);
        *(int*)((byte*)list + 68) = 0;
        *(int*)((byte*)list + 72) = 16;
        var names = new IntPtr[40];
        for (int i = 0; i < 40; i++)
        {
            names[i] = (IntPtr)Make("s" + i);
            // Append returns the index the holder took, starting at 0.
            Assert.Equal((uint)i, Module1.RefStringList_Append(list, (refString*)names[i]));
        }
        Assert.Equal(40, *(int*)((byte*)list + 68));
        // After 40 appends the capacity has grown from the inline 16 to 64.
        Assert.Equal(64, *(int*)((byte*)list + 72));
        var data = *(refString**)list;
        for (int i = 0; i < 40; i++)
        {
            Assert.Equal("s" + i, Text((refString*)((byte*)data + i * 4)));
            // The holder here and the list's: the moves kept no other reference.
            Assert.Equal(2, Count((refString*)names[i]));
        }
        // Deleting the array releases the list's reference on each string, leaving only the test's
        // own holder.
        Module1.DeleteRefStringArray(data);
        for (int i = 0; i < 40; i++) Assert.Equal(1, Count((refString*)names[i]));
    }
}
