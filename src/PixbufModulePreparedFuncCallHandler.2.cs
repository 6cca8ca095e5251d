/*
 * Adapts a managed prepared callback for use while a native call is in progress. The pixbuf and
 * animation pointers are wrapped and passed through, and userData is ignored. No GCHandle is held,
 * so the handler lives only while managed code references it.
 */
using System;

namespace GdkPixbuf.Internal {
	public class PixbufModulePreparedFuncCallHandler
	{
	private GdkPixbuf.PixbufModulePreparedFunc managedCallback;
		public GdkPixbuf.Internal.PixbufModulePreparedFunc NativeCallback;

		public PixbufModulePreparedFuncCallHandler (GdkPixbuf.PixbufModulePreparedFunc managed)
		{
			managedCallback = managed;
			NativeCallback = (IntPtr pixbuf, IntPtr anim, IntPtr userData) => {
				GdkPixbuf.Pixbuf managedpixbuf = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.Pixbuf>(pixbuf, false);
				GdkPixbuf.PixbufAnimation managedanim = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.PixbufAnimation>(anim, false);
				managedCallback (managedpixbuf, managedanim);
			};
		}
	}
}
