/*
 * Declares fieldless types that keep only a byte size. Their contents are reached through raw byte
 * offsets, never through declared fields. The short names stand as given and say nothing about the
 * contents. What matters to callers is that sizeof and pointer steps match the memory these types
 * describe.
 */
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// These underscore-named types take 4 or 8 bytes each; no field is declared, so no C# code
	/// reads them by name.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Container_base0 { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Exception_ptr { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Iterator_base12 { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Nonscalar_ptr_iterator_tag { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Scalar_ptr_iterator_tag { }
	/// <summary>
	/// The one- and two-letter types from here on declare only a size. Any reader of their bytes
	/// uses offsets computed elsewhere.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bg { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ch { }
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct ci { }
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct cs { }
	[StructLayout(LayoutKind.Sequential, Size = 60)] internal struct de { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ek { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct em { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct eo { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct es { }
	/// <summary>
	/// With no fields and an explicit Size of 9, these types are 9 bytes rather than a multiple of
	/// 4. Arrays of them therefore step by 9.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 9)] internal struct exception { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct forward_iterator_tag { }
	/// <summary>
	/// ios_base is 4 bytes even though it contains the 9-byte failure. A nested type only scopes
	/// the name and adds nothing to the outer type's size.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ios_base
	{
		[StructLayout(LayoutKind.Sequential, Size = 9)] internal struct failure { }
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct locale { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct mk { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct mx { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct my { }
	[StructLayout(LayoutKind.Sequential, Size = 68)] internal struct na { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct nb { }
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct nc { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct nd { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ne { }
	/// <summary>
	/// The tag types take 4 bytes each, like the other small entries.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct random_access_iterator_tag { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct rf { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct rg { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct rh { }
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct rj { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct rk { }
	[StructLayout(LayoutKind.Sequential, Size = 9)] internal struct runtime_error { }
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct rv { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct sg { }
	[StructLayout(LayoutKind.Sequential, Size = 9)] internal struct system_error { }
	/// <summary>
	/// The larger entries (de 60, na 68, uk and un 56 bytes) must keep these sizes. Any memory laid
	/// out around them keeps its offsets only if they do.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct uk { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct um { }
	[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct un { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct uo { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct up { }
}
