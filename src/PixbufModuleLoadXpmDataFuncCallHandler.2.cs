/*
 * Adapts a managed XPM-data loader for use while a native call is in progress. No GCHandle is
 * taken, so the handler stays alive only as long as managed code references it.
 */
using System;

namespace GdkPixbuf.Internal {
	public class PixbufModuleLoadXpmDataFuncCallHandler
	{
	private GdkPixbuf.PixbufModuleLoadXpmDataFunc managedCallback;
		public GdkPixbuf.Internal.PixbufModuleLoadXpmDataFunc NativeCallback;

		public PixbufModuleLoadXpmDataFuncCallHandler (GdkPixbuf.PixbufModuleLoadXpmDataFunc managed)
		{
			managedCallback = managed;
			NativeCallback = (IntPtr data) => {
				String[] managedData = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (data).ConvertToStringArray ();
				// The managed pixbuf's native pointer is what native code receives as the result.
				return managedCallback (managedData).Handle.DangerousGetHandle ();
			};
		}
	}
}
