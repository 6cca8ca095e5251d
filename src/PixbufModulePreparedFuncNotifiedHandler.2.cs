/*
 * Adapts a managed prepared callback into a native delegate that stays usable until a destroy
 * notification arrives. The constructor pins the handler and publishes NativeCallback and
 * DestroyNotify. Each call wraps the pixbuf and animation pointers for the managed delegate, and
 * DestroyNotify releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModulePreparedFuncNotifiedHandler
	{
		public GdkPixbuf.Internal.PixbufModulePreparedFunc NativeCallback;
		public GLib.Internal.DestroyNotify DestroyNotify;
	private GdkPixbuf.PixbufModulePreparedFunc managedCallback;
	private GCHandle gch;

		public PixbufModulePreparedFuncNotifiedHandler (GdkPixbuf.PixbufModulePreparedFunc managed)
		{
			DestroyNotify = new GLib.Internal.DestroyNotify (DestroyCallback);
			managedCallback = managed;
			// A null managed callback leaves both delegates null and takes no pin.
			if (managedCallback == null) {
				NativeCallback = null;
				DestroyNotify = null;
				return;
			}
			gch = GCHandle.Alloc (this);
			NativeCallback = (IntPtr pixbuf, IntPtr anim, IntPtr userData) => {
				GdkPixbuf.Pixbuf managedpixbuf = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.Pixbuf>(pixbuf, false);
				GdkPixbuf.PixbufAnimation managedanim = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.PixbufAnimation>(anim, false);
				managedCallback (managedpixbuf, managedanim);
			};
		}

		/// <summary>
		/// After the pin is freed, the handler may be collected, so NativeCallback must not be
		/// invoked again.
		/// </summary>
		private void DestroyCallback (IntPtr userData) {
			gch.Free ();
		}
	}
}
