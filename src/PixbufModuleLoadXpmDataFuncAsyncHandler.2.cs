/*
 * Adapts a managed XPM-data loader for a single native invocation. The handler pins itself when
 * constructed, reads the incoming pointer as a null-terminated UTF-8 string array, and frees the
 * pin inside the callback after the managed delegate returns.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModuleLoadXpmDataFuncAsyncHandler
	{
	private GdkPixbuf.PixbufModuleLoadXpmDataFunc managedCallback;
	private GCHandle gch;
		public GdkPixbuf.Internal.PixbufModuleLoadXpmDataFunc NativeCallback;

		public PixbufModuleLoadXpmDataFuncAsyncHandler (GdkPixbuf.PixbufModuleLoadXpmDataFunc managed)
		{
			managedCallback = managed;
			gch = GCHandle.Alloc (this);
			NativeCallback = (IntPtr data) => {
				String[] managedData = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (data).ConvertToStringArray ();
				GdkPixbuf.Pixbuf retval = managedCallback (managedData);
				// Releasing the pin here ties the handler's lifetime to exactly one call.
				gch.Free ();
				return retval.Handle.DangerousGetHandle ();
			};
		}
	}
}
