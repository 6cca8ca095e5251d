/*
 * Base SafeHandle over one native pattern struct that exposes its prefix, mask and relevance
 * fields. Every accessor first throws if the handle is closed or zero, then reads the whole struct
 * with PtrToStructure. Setters change that managed copy and write the full struct back with
 * StructureToPtr. Equality and hashing use the raw address, so two handle objects over the same
 * memory compare equal whether they are owned or not.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace GdkPixbuf.Internal {
	public abstract class PixbufModulePatternHandle : SafeHandle
	{
		public sealed override Boolean IsInvalid => handle == IntPtr.Zero;

		protected PixbufModulePatternHandle (Boolean ownsHandle) : base (IntPtr.Zero, ownsHandle) { }

		public IntPtr GetPrefix ()
		{
			// Reading through a closed or zero handle would dereference freed or null memory, so
			// it is rejected first.
			if (IsClosed || IsInvalid) {
				throw new InvalidOperationException ("Handle is closed or invalid");
			}
			var structure = Marshal.PtrToStructure<PixbufModulePatternData> (handle);
			var value = structure.Prefix;
			return value;
		}

		public void SetPrefix (IntPtr value)
		{
			if (IsClosed || IsInvalid) {
				throw new InvalidOperationException ("Handle is closed or invalid");
			}
			// PtrToStructure returns a copy, so changing `structure` alone would leave native
			// memory untouched, and the write-back is what stores the new value.
			var structure = Marshal.PtrToStructure<PixbufModulePatternData> (handle);
			structure.Prefix = value;
			// Passing false overwrites the previous bytes without freeing anything the old fields
			// pointed to.
			Marshal.StructureToPtr (structure, handle, false);
		}

		public IntPtr GetMask ()
		{
			if (IsClosed || IsInvalid) {
				throw new InvalidOperationException ("Handle is closed or invalid");
			}
			var structure = Marshal.PtrToStructure<PixbufModulePatternData> (handle);
			var value = structure.Mask;
			return value;
		}

		public void SetMask (IntPtr value)
		{
			if (IsClosed || IsInvalid) {
				throw new InvalidOperationException ("Handle is closed or invalid");
			}
			var structure = Marshal.PtrToStructure<PixbufModulePatternData> (handle);
			structure.Mask = value;
			Marshal.StructureToPtr (structure, handle, false);
		}

		public Int32 GetRelevance ()
		{
			if (IsClosed || IsInvalid) {
				throw new InvalidOperationException ("Handle is closed or invalid");
			}
			var structure = Marshal.PtrToStructure<PixbufModulePatternData> (handle);
			var value = structure.Relevance;
			return value;
		}

		public void SetRelevance (Int32 value)
		{
			if (IsClosed || IsInvalid) {
				throw new InvalidOperationException ("Handle is closed or invalid");
			}
			var structure = Marshal.PtrToStructure<PixbufModulePatternData> (handle);
			structure.Relevance = value;
			Marshal.StructureToPtr (structure, handle, false);
		}

		/// <summary>
		/// Compares addresses, not field contents, so two distinct structs holding equal values are
		/// not equal.
		/// </summary>
		public Boolean Equals (PixbufModulePatternHandle? other)
		{
			if (other is null) {
				return false;
			}
			if (ReferenceEquals (this, other)) {
				return true;
			}
			return handle.Equals(other.handle);
		}

		public override Boolean Equals (Object? obj)
		{
			if (ReferenceEquals (this, obj)) {
				return true;
			}
			return obj is PixbufModulePatternHandle other && Equals (other);
		}

		/// <summary>
		/// Hashes the same pointer that Equals compares, which keeps both consistent for use as
		/// dictionary keys.
		/// </summary>
		public override Int32 GetHashCode ()
		{
			return handle.GetHashCode ();
		}
	}
}
