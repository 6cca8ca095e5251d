/*
 * Owns one pattern struct in GLib-allocated memory and frees it with GLib Free on release. Create
 * allocates and initializes a fresh struct. UnownedCopy duplicates the bytes into a new block that
 * the returned handle will not release.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace GdkPixbuf.Internal {
	public class PixbufModulePatternOwnedHandle : PixbufModulePatternHandle
	{
		internal PixbufModulePatternOwnedHandle () : base (true) { }

		public PixbufModulePatternOwnedHandle (IntPtr ptr) : base (true) 
		{
			SetHandle(ptr);
		}

		public static PixbufModulePatternOwnedHandle Create ()
		{
			IntPtr mem = GLib.Functions.Malloc ((UIntPtr) Marshal.SizeOf<PixbufModulePatternData> ());
			// Writing a default struct sets the fields to zero, so the malloc'd block holds no
			// uninitialized contents.
			Marshal.StructureToPtr (new PixbufModulePatternData (), mem, false);
			return new PixbufModulePatternOwnedHandle (mem);
		}

		public void CopyTo (nint ptr)
		{
			// Only the struct's bytes are copied, so pointer fields in the destination refer to
			// the same memory as this one's.
			Marshal.StructureToPtr (Marshal.PtrToStructure<PixbufModulePatternData> (handle), ptr, false);
		}

		public PixbufModulePatternUnownedHandle UnownedCopy ()
		{
			Int32 length = Marshal.SizeOf<PixbufModulePatternData> ();
			return new PixbufModulePatternUnownedHandle (GLib.Functions.Memdup2(handle, (UIntPtr) length));
		}

		protected override Boolean ReleaseHandle ()
		{
			GLib.Functions.Free (handle);
			return true;
		}
	}
}
