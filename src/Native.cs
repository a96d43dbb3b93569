/*
 * Declares fieldless value types whose only property is a byte size. Each has sequential layout
 * with an explicit Size, so sizeof and pointer steps over arrays of them move by that many bytes.
 * Their contents can only be reached through raw byte offsets, as Module1 does for its stream and
 * FIFO types.
 */
using System.Runtime.InteropServices;

namespace Native
{
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ObjectArray { }
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ObjectArrayView { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ObjectList { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ObjectPointer { }
	[StructLayout(LayoutKind.Sequential, Size = 36)] internal struct ObjectVector { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ObjectVectorRef { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ObjectVectorRefBase { }
	/// <summary>
	/// The Size value is the one thing each declaration fixes. Changing it changes sizeof and every
	/// offset computed from arrays of that type or from memory laid out around it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct RefCounted { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct RefCountedPointer { }
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct TracerArray { }
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct TracerArrayView { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct TracerReference { }
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct TracerVector { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TracerVectorRef { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TracerVectorRefBase { }
}
