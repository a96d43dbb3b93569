/*
 * One fieldless type fixed at 8 bytes.
 */
using System.Runtime.InteropServices;

namespace NuXMath
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct XorshiftRandom2x32 { }
}
