/*
 * Builds an owned, contiguous native array by copying each managed pattern's struct into one
 * AllocHGlobal block, and ReleaseHandle frees that block with FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace GdkPixbuf.Internal {
	public class PixbufModulePatternArrayOwnedHandle : PixbufModulePatternArrayHandle
	{
		private PixbufModulePatternArrayOwnedHandle (IntPtr ptr) : base (true) 
		{
			SetHandle(ptr);
		}

		public static PixbufModulePatternArrayOwnedHandle Create (GdkPixbuf.PixbufModulePattern[] data)
		{
			// If the struct size is S, element i starts at result + i·S, and the block is S·Length
			// bytes.
			var size = Marshal.SizeOf<PixbufModulePatternData> ();
			var result = Marshal.AllocHGlobal (size * data.Length);
			var cur = result;
			for (var i = 0; i < data.Length; ++i) {
				// The struct is copied by value, so each pattern keeps its own memory and pointer
				// fields are copied as they are.
				Marshal.StructureToPtr (Marshal.PtrToStructure<PixbufModulePatternData> (data[i].Handle.DangerousGetHandle ()), cur, false);
				cur += size;
			}
			return new PixbufModulePatternArrayOwnedHandle (result);
		}

		protected override Boolean ReleaseHandle ()
		{
			Marshal.FreeHGlobal (handle);
			return true;
		}
	}
}
