/*
 * Gives a view of a native array of pattern structs that is owned elsewhere. On conversion, each
 * element is copied into a new owned pattern, so the result does not depend on the native array's
 * lifetime. Releasing throws because this handle does not own memory.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace GdkPixbuf.Internal {
	public class PixbufModulePatternArrayUnownedHandle : PixbufModulePatternArrayHandle
	{
		private static PixbufModulePatternArrayUnownedHandle? nullHandle;

		/// <summary>
		/// Created on first use with a zero pointer, which IsInvalid reports as invalid, so
		/// ToNullableArray on it returns null.
		/// </summary>
		public static PixbufModulePatternArrayUnownedHandle NullHandle => nullHandle ?? (nullHandle = new PixbufModulePatternArrayUnownedHandle ());

		private Int32 length;

		internal PixbufModulePatternArrayUnownedHandle () : base (false) { }

		public PixbufModulePatternArrayUnownedHandle (IntPtr ptr, Int32 length) : base (false) 
		{
			this.length = length;
			SetHandle(ptr);
		}

		public GdkPixbuf.PixbufModulePattern[] ToArray (Int32 length)
		{
			// Turns the invalid-handle case, which ToNullableArray reports as null, into an
			// exception.
			return ToNullableArray (length) ?? throw new InvalidOperationException ("Handle is invalid");
		}

		public GdkPixbuf.PixbufModulePattern[]? ToNullableArray (Int32 length)
		{
			if (IsInvalid) {
				return null;
			}
			var resultArray = new GdkPixbuf.PixbufModulePattern[length];
			var cur = handle;
			for (var i = 0; i < length; ++i) {
				var source = cur;
				// Memdup2 duplicates the element into GLib memory that the owned handle frees on
				// its own.
				var dest = new PixbufModulePatternUnownedHandle (source).Copy ();
				resultArray[i] = new GdkPixbuf.PixbufModulePattern (dest);
				// The stride matches the array layout, so element i is read from handle +
				// i·SizeOf.
				cur += Marshal.SizeOf<PixbufModulePatternData> ();
			}
			return resultArray;
		}

		protected override Boolean ReleaseHandle ()
		{
			throw new Exception ("UnownedHandle must not be freed");
		}
	}
}
