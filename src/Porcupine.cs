/*
 * Four fieldless types fixed at byte sizes, so sizeof and pointer steps over them match the memory
 * they describe.
 */
using System.Runtime.InteropServices;

namespace Porcupine
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ByteArrayReader { }
	[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct Exception { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct Int128 { }
	[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct Porcupine { }
}
