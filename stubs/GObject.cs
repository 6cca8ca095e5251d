/*
 * Replacement for the GObject binding assembly, which can't be had here: only the members the
 * library calls, each doing its work by P/Invoke into Debian's native libgobject-2.0.so.0.
 */
namespace GObject.Internal {
	using System;
	using System.Runtime.InteropServices;

	public static class Object {
		[DllImport ("libgobject-2.0.so.0", EntryPoint = "g_object_ref")]
		public static extern IntPtr Ref (IntPtr instance);

		[DllImport ("libgobject-2.0.so.0", EntryPoint = "g_object_unref")]
		internal static extern void Unref (IntPtr instance);
	}

	// Holds one reference on a native GObject and drops it when released.
	public class ObjectHandle : SafeHandle {
		public ObjectHandle (IntPtr ptr, bool ownedRef) : base (IntPtr.Zero, true)
		{
			SetHandle (ownedRef ? ptr : Object.Ref (ptr));
		}

		public override bool IsInvalid => handle == IntPtr.Zero;

		protected override bool ReleaseHandle ()
		{
			Object.Unref (handle);
			return true;
		}
	}

	public static class InstanceWrapper {
		// ownedRef false: the wrapper takes a reference of its own; true: it adopts the caller's.
		public static T WrapHandle<T> (IntPtr handle, bool ownedRef) where T : class
		{
			if (handle == IntPtr.Zero)
				return null;
			return (T) Activator.CreateInstance (typeof (T), new ObjectHandle (handle, ownedRef));
		}
	}
}
