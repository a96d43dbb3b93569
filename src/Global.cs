/*
 * Declares the native structures that the library passes around as sizes only, with no fields.
 * Code can allocate them, point at them and offset into them, while every field is reached by byte
 * offset in Module1's code. Each Size is the structure's byte size in the 32-bit layout that this
 * code assumes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _RTL_CRITICAL_SECTION { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct cDateTime { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct cGregorianDate { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct cGregorianDateTime { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct cThreadLocalVariable { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct cTimeOfDay { }
/// <summary>
/// ct is the byte array that rcString keeps at +8, so 8 bytes of vtable and count plus these 28
/// bytes give rcString's 36.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct ct { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct iThreadRunner { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct iTracer { }
[StructLayout(LayoutKind.Sequential, Size = 76)] internal struct pg { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct rcABCThread { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct rcBinary { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct rcBinaryContainer { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct rcGlobalEvent { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct rcGlobalMutex { }
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct rcOblaVanRegistry { }
[StructLayout(LayoutKind.Sequential, Size = 332)] internal struct rcRevolverCipher { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct rcStdOutTracer { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct rcThreadRunnerThread { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct rcWinDebuggerTracer { }
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct tm { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct xGlobalMutexEnterTimedOut { }
/// <summary>
/// Module1's libc imports take FILE only as a pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct FILE { }
