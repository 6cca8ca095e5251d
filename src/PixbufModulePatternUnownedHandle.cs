/*
 * Refers to a pattern struct owned elsewhere and never frees it. Copy duplicates the struct with
 * Memdup2 into an owned handle that frees only the copy.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace GdkPixbuf.Internal {
	public class PixbufModulePatternUnownedHandle : PixbufModulePatternHandle
	{
		private static PixbufModulePatternUnownedHandle? nullHandle;

		/// <summary>
		/// Created on first use with a zero pointer, so its accessors throw as invalid.
		/// </summary>
		public static PixbufModulePatternUnownedHandle NullHandle => nullHandle ?? (nullHandle = new PixbufModulePatternUnownedHandle ());

		internal PixbufModulePatternUnownedHandle () : base (false) { }

		public PixbufModulePatternUnownedHandle (IntPtr ptr) : base (false) 
		{
			SetHandle(ptr);
		}

		public PixbufModulePatternOwnedHandle Copy ()
		{
			Int32 length = Marshal.SizeOf<PixbufModulePatternData> ();
			return new PixbufModulePatternOwnedHandle (GLib.Functions.Memdup2 (handle, (UIntPtr) length));
		}

		protected override Boolean ReleaseHandle ()
		{
			// The handle is constructed with ownsHandle false, so releasing is not expected, and
			// an attempt to release throws.
			throw new Exception ("UnownedHandle must not be freed");
		}
	}
}
