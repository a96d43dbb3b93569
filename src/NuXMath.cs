using System.Runtime.InteropServices;

namespace NuXMath
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct XorshiftRandom2x32 { }
}
