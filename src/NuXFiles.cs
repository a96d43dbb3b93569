/*
 * Two fieldless types, each fixed at 8 bytes.
 */
using System.Runtime.InteropServices;

namespace NuXFiles
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Int64 { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Path { }
}
