/*
 * Adapts a managed load callback into a native delegate that can be called many times until a
 * destroy notification arrives. The constructor pins the handler with a GCHandle and publishes
 * NativeCallback together with DestroyNotify. Native code calls NativeCallback with its pointer,
 * and the pin is released only when DestroyNotify runs.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModuleLoadFuncNotifiedHandler
	{
		public GdkPixbuf.Internal.PixbufModuleLoadFunc NativeCallback;
		public GLib.Internal.DestroyNotify DestroyNotify;
	private GdkPixbuf.PixbufModuleLoadFunc managedCallback;
	private GCHandle gch;

		public PixbufModuleLoadFuncNotifiedHandler (GdkPixbuf.PixbufModuleLoadFunc managed)
		{
			DestroyNotify = new GLib.Internal.DestroyNotify (DestroyCallback);
			managedCallback = managed;
			// A null managed callback yields null for both delegates, and no GCHandle is
			// allocated, so there is nothing to release later.
			if (managedCallback == null) {
				NativeCallback = null;
				DestroyNotify = null;
				return;
			}
			gch = GCHandle.Alloc (this);
			NativeCallback = (IntPtr f, out IntPtr error) => {
				GdkPixbuf.Pixbuf retval = null;
				try {
					retval = managedCallback (f);
					error = IntPtr.Zero;
				} catch (Exception ex) {
					// Exceptions must not cross into native code, so they become a native error
					// built from the message; retval stays null and IntPtr.Zero is returned.
					error = GLib.Internal.Error.NewLiteralUnowned (1, 1, GLib.Internal.NonNullableUtf8StringUnownedHandle.Create (ex.Message)).DangerousGetHandle ();
				}
				return retval?.Handle.DangerousGetHandle () ?? IntPtr.Zero;
			};
		}

		private void DestroyCallback (IntPtr userData) {
			gch.Free ();
		}
	}
}
