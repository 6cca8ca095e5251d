using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModuleSaveCallbackFuncNotifiedHandler
	{
		public GdkPixbuf.Internal.PixbufModuleSaveCallbackFunc NativeCallback;
		public GLib.Internal.DestroyNotify DestroyNotify;
	private GdkPixbuf.PixbufModuleSaveCallbackFunc managedCallback;
	private GCHandle gch;

		public PixbufModuleSaveCallbackFuncNotifiedHandler (GdkPixbuf.PixbufModuleSaveCallbackFunc managed)
		{
			DestroyNotify = new GLib.Internal.DestroyNotify (DestroyCallback);
			managedCallback = managed;
			if (managedCallback == null) {
				NativeCallback = null;
				DestroyNotify = null;
				return;
			}
			gch = GCHandle.Alloc (this);
			NativeCallback = (GdkPixbuf.Internal.PixbufSaveFunc saveFunc, IntPtr userData, IntPtr pixbuf, IntPtr optionKeys, IntPtr optionValues, out IntPtr error) => {
				GdkPixbuf.PixbufSaveFunc managedsaveFunc = (Span<Byte> buf) => {
					IntPtr errReceive;
					Boolean __result = saveFunc (ref MemoryMarshal.GetReference (buf), (nuint) buf.Length, out errReceive, userData);
					if (errReceive != IntPtr.Zero) {
						throw new GLib.GException (new GLib.Internal.ErrorUnownedHandle (errReceive));
					}
					return __result;
				};
				GdkPixbuf.Pixbuf managedpixbuf = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.Pixbuf>(pixbuf, false);
				String[] managedoptionKeys = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (optionKeys).ConvertToStringArray ();
				String[] managedoptionValues = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (optionValues).ConvertToStringArray ();
				Boolean __result = false;
				try {
					__result = managedCallback (managedsaveFunc, managedpixbuf, managedoptionKeys, managedoptionValues);
					error = IntPtr.Zero;
				} catch (Exception ex) {
					error = GLib.Internal.Error.NewLiteralUnowned (1, 1, GLib.Internal.NonNullableUtf8StringUnownedHandle.Create (ex.Message)).DangerousGetHandle ();
				}
				return __result;
			};
		}

		private void DestroyCallback (IntPtr userData) {
			gch.Free ();
		}
	}
}
