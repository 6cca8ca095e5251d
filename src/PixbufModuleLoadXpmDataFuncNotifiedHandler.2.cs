/*
 * Adapts a managed XPM-data loader into a native delegate that stays usable until a destroy
 * notification arrives. The constructor pins the handler and publishes NativeCallback plus
 * DestroyNotify, and the pin is released only when DestroyNotify runs.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModuleLoadXpmDataFuncNotifiedHandler
	{
		public GdkPixbuf.Internal.PixbufModuleLoadXpmDataFunc NativeCallback;
		public GLib.Internal.DestroyNotify DestroyNotify;
	private GdkPixbuf.PixbufModuleLoadXpmDataFunc managedCallback;
	private GCHandle gch;

		public PixbufModuleLoadXpmDataFuncNotifiedHandler (GdkPixbuf.PixbufModuleLoadXpmDataFunc managed)
		{
			DestroyNotify = new GLib.Internal.DestroyNotify (DestroyCallback);
			managedCallback = managed;
			// With no managed callback, both delegates are null and no pin is taken.
			if (managedCallback == null) {
				NativeCallback = null;
				DestroyNotify = null;
				return;
			}
			gch = GCHandle.Alloc (this);
			NativeCallback = (IntPtr data) => {
				String[] managedData = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (data).ConvertToStringArray ();
				return managedCallback (managedData).Handle.DangerousGetHandle ();
			};
		}

		/// <summary>
		/// Once the pin is freed, the handler can be collected, so NativeCallback is not valid
		/// after this runs.
		/// </summary>
		private void DestroyCallback (IntPtr userData) {
			gch.Free ();
		}
	}
}
