/*
 * Adapts a managed save function for a single native call. The handler is pinned at construction.
 * Each call wraps the pixbuf and the two null-terminated parameter arrays, passes the raw pointer
 * f through unchanged, and converts exceptions into a native error with a false result. The pin is
 * freed after the call.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModuleSaveFuncAsyncHandler
	{
	private GdkPixbuf.PixbufModuleSaveFunc managedCallback;
	private GCHandle gch;
		public GdkPixbuf.Internal.PixbufModuleSaveFunc NativeCallback;

		public PixbufModuleSaveFuncAsyncHandler (GdkPixbuf.PixbufModuleSaveFunc managed)
		{
			managedCallback = managed;
			gch = GCHandle.Alloc (this);
			NativeCallback = (IntPtr f, IntPtr pixbuf, IntPtr paramKeys, IntPtr paramValues, out IntPtr error) => {
				GdkPixbuf.Pixbuf managedpixbuf = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.Pixbuf>(pixbuf, false);
				String[] managedparamKeys = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (paramKeys).ConvertToStringArray ();
				String[] managedparamValues = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (paramValues).ConvertToStringArray ();
				// Stays false when the managed function throws, so native code gets false together
				// with the error.
				Boolean retval = false;
				try {
					retval = managedCallback (f, managedpixbuf, managedparamKeys, managedparamValues);
					error = IntPtr.Zero;
				} catch (Exception ex) {
					error = GLib.Internal.Error.NewLiteralUnowned (1, 1, GLib.Internal.NonNullableUtf8StringUnownedHandle.Create (ex.Message)).DangerousGetHandle ();
				}
				// This runs after the try/catch, so the pin is released on both the success and
				// the failure path.
				gch.Free ();
				return retval;
			};
		}
	}
}
