/*
 * Fieldless thread types fixed at byte sizes; each outer type stores its Impl through a pointer.
 */
using System.Runtime.InteropServices;

namespace NuXThreads
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AtomicInt { }
	/// <summary>
	/// NuXEvent_Wait reads the Impl pointer at +4, and Impl holds the handle at +0.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Event
	{
		[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct Impl { }
	}
	[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct Exception { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Mutex
	{
		[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct Impl { }
	}
	/// <summary>
	/// NuXThread_Join reads the Impl pointer at +4; Impl holds the handle at +4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Thread
	{
		[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Impl { }
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ThreadIdVoid { }
}
