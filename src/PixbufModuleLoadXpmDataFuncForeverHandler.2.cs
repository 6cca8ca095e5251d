/*
 * Adapts a managed XPM-data loader so native code can call it any number of times. The GCHandle
 * allocated in the constructor is not released anywhere in this class, so the handler and its
 * delegate stay reachable for the rest of the process.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModuleLoadXpmDataFuncForeverHandler
	{
	private GdkPixbuf.PixbufModuleLoadXpmDataFunc managedCallback;
	private GCHandle gch;
		public GdkPixbuf.Internal.PixbufModuleLoadXpmDataFunc NativeCallback;

		public PixbufModuleLoadXpmDataFuncForeverHandler (GdkPixbuf.PixbufModuleLoadXpmDataFunc managed)
		{
			managedCallback = managed;
			gch = GCHandle.Alloc (this);
			NativeCallback = (IntPtr data) => {
				String[] managedData = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (data).ConvertToStringArray ();
				return managedCallback (managedData).Handle.DangerousGetHandle ();
			};
		}
	}
}
