/*
 * Adapts a managed prepared callback that native code may call any number of times. Each call
 * wraps the pixbuf and animation pointers and passes them through. The GCHandle taken in the
 * constructor is not released anywhere in this class, so the handler stays reachable for the rest
 * of the process.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModulePreparedFuncForeverHandler
	{
	private GdkPixbuf.PixbufModulePreparedFunc managedCallback;
	private GCHandle gch;
		public GdkPixbuf.Internal.PixbufModulePreparedFunc NativeCallback;

		public PixbufModulePreparedFuncForeverHandler (GdkPixbuf.PixbufModulePreparedFunc managed)
		{
			managedCallback = managed;
			gch = GCHandle.Alloc (this);
			NativeCallback = (IntPtr pixbuf, IntPtr anim, IntPtr userData) => {
				GdkPixbuf.Pixbuf managedpixbuf = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.Pixbuf>(pixbuf, false);
				GdkPixbuf.PixbufAnimation managedanim = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.PixbufAnimation>(anim, false);
				managedCallback (managedpixbuf, managedanim);
			};
		}
	}
}
