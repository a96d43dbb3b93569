/*
 * Tests tracing and a few runtime helpers: the debugger tracer's output, reference-counted tracer
 * assignment, reading an exception's message and applying a locale scope. Objects are hand-built
 * from the program's allocator with their reference count at +4, which Count reads back.
 * AssignTracer is checked for the counts it leaves on the old and new tracer and for the two words
 * it keeps in the reference.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class TracingTests
{
    [DllImport("libc", EntryPoint = "setlocale")]
    static extern IntPtr libcSetlocale(int category, sbyte* locale);

    /// <summary>
    /// glibc's number for the numeric category, passed to libc's own setlocale.
    /// </summary>
    const int GlibcNumeric = 1;

    static int Count(void* o) => *(int*)((byte*)o + 4);

    [Fact]
    public void TracingExceptionMessagesAndLocaleScope()
    {
        // WinDebuggerTracer_Trace sends the cu's text to the debugger output (standard error here).
        var text = (NEd.cw*)Module1.@new(4);
        var hi = Marshal.StringToHGlobalAnsi("hi");
        Module1.NarrowStringRef_Construct(text, (sbyte*)hi);
        var tracer = (rcWinDebuggerTracer*)Module1.@new(12);
        // Standard error is swapped for a StringWriter only around the call and restored in
        // finally, even if Trace throws.
        var saved = Console.Error;
        var captured = new StringWriter();
        Console.SetError(captured);
        try { Module1.WinDebuggerTracer_Trace(tracer, text); }
        finally { Console.SetError(saved); }
        // Only the text is written, with no line break added.
        Assert.Equal("hi", captured.ToString());
        Module1.NarrowStringRef_Destruct(text);

        // AssignTracer keeps the object at +0 and its tracer interface (object+8) at +4.
        *(int*)((byte*)tracer + 4) = 1;
        var reference = (Native.TracerReference*)Module1.@new(8);
        // The reference is cleared first so AssignTracer finds no old tracer to release.
        Module1.ClearRefCountedPointer((Native.RefCountedPointer*)reference);
        Module1.AssignTracer(reference, tracer);
        Assert.Equal((int)tracer, *(int*)reference);
        Assert.Equal((int)tracer + 8, (int)Module1.GetTracerPointer(reference));
        // Assigning takes one more reference, so the count goes from 1 to 2.
        Assert.Equal(2, Count(tracer));
        // Assigning null zeroes both words and drops the count back to 1.
        Module1.AssignTracer(reference, (rcWinDebuggerTracer*)null);
        Assert.Equal(0, *(int*)reference);
        Assert.Equal(0, *(int*)((byte*)reference + 4));
        Assert.Equal(1, Count(tracer));

        // Exception_GetMessage reads the message from the std string at +12 of the exception.
        var exception = (Porcupine.Exception*)Module1.@new(40);
        var message = Marshal.StringToHGlobalAnsi("boom");
        // Copies "boom" with its terminator, 5 bytes, into the exception's string storage at +12;
        // the word at +28 holds its length, 4.
        Module1.memmove((byte*)exception + 12, (void*)message, 5u);
        *(int*)((byte*)exception + 28) = 4;
        *(int*)((byte*)exception + 32) = 15;
        var exceptionGetMessage = (delegate*<Porcupine.Exception*, sbyte*>)PrivateMethods.Get("Exception_GetMessage", typeof(Porcupine.Exception*));
        Assert.Equal("boom", new string(exceptionGetMessage(exception)));

        // LocaleScope_Apply sets every category, the numeric one too, to the locale named in the scope.
        fixed (byte* posix = System.Text.Encoding.ASCII.GetBytes("C.UTF-8\0"))
            Assert.NotEqual(IntPtr.Zero, libcSetlocale(GlibcNumeric, (sbyte*)posix));
        // The numeric category was first moved to C.UTF-8, so reading C afterwards shows that
        // Apply changed it; the scope's first bytes are the locale name.
        fixed (byte* scope = System.Text.Encoding.ASCII.GetBytes("C\0"))
            Module1.LocaleScope_Apply((NEd.CLocaleScope*)scope);
        Assert.Equal("C", Marshal.PtrToStringAnsi(libcSetlocale(GlibcNumeric, null)));
        // Module1's own setlocale query for category 0 also reports C.
        Assert.Equal("C", Marshal.PtrToStringAnsi((IntPtr)Module1.setlocale(0, null)));
    }

    [Fact]
    public void AssignTracerTakesNewReferenceBeforeReleasingOld()
    {
        var first = (rcStdOutTracer*)Module1.@new(12);
        var second = (rcStdOutTracer*)Module1.@new(12);
        *(int*)((byte*)first + 4) = 1;
        *(int*)((byte*)second + 4) = 1;
        var reference = (Native.TracerReference*)Module1.@new(8);
        Module1.ClearRefCountedPointer((Native.RefCountedPointer*)reference);
        Module1.AssignTracer(reference, first);
        // The same object again: its count never reaches zero in between.
        Module1.AssignTracer(reference, first);
        // After the repeated assignment the count is still 2, not 3.
        Assert.Equal(2, Count(first));
        Module1.AssignTracer(reference, second);
        // Switching to second releases the reference on first and takes one on second.
        Assert.Equal(1, Count(first));
        Assert.Equal(2, Count(second));
        // The value read back is second's interface word at +8.
        Assert.Equal((int)second + 8, (int)Module1.GetTracerValue(reference));
    }
}
