/*
 * Base SafeHandle for native arrays of pattern structs, where a zero pointer counts as invalid and
 * subclasses choose ownership.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace GdkPixbuf.Internal {
	public abstract class PixbufModulePatternArrayHandle : SafeHandle
	{
		public sealed override Boolean IsInvalid => handle == IntPtr.Zero;

		protected PixbufModulePatternArrayHandle (Boolean ownsHandle) : base (IntPtr.Zero, ownsHandle) { }
	}
}
