/*
 * Bridges a native save-callback call to a managed one while that call is in progress. The raw
 * save function and userData are wrapped as a managed PixbufSaveFunc, and the pixbuf and option
 * arrays are converted. Exceptions from the managed callback become a native error with a false
 * result. No GCHandle is held, so the handler lives only while managed code references it.
 */
using System;
using System.Runtime.InteropServices;

namespace GdkPixbuf.Internal {
	public class PixbufModuleSaveCallbackFuncCallHandler
	{
	private GdkPixbuf.PixbufModuleSaveCallbackFunc managedCallback;
		public GdkPixbuf.Internal.PixbufModuleSaveCallbackFunc NativeCallback;

		public PixbufModuleSaveCallbackFuncCallHandler (GdkPixbuf.PixbufModuleSaveCallbackFunc managed)
		{
			managedCallback = managed;
			NativeCallback = (GdkPixbuf.Internal.PixbufSaveFunc saveFunc, IntPtr userData, IntPtr pixbuf, IntPtr optionKeys, IntPtr optionValues, out IntPtr error) => {
				// Writes go straight from the span's memory by reference; userData is handed back
				// to the native save function unchanged.
				GdkPixbuf.PixbufSaveFunc managedsaveFunc = (Span<Byte> buf) => {
					IntPtr errReceive;
					Boolean raw_ret = saveFunc (ref MemoryMarshal.GetReference (buf), (nuint) buf.Length, out errReceive, userData);
					// A non-zero error from the native writer is raised as a GException; if it
					// escapes the callback, the catch below reports it as the native error.
					if (errReceive != IntPtr.Zero) {
						throw new GLib.GException (new GLib.Internal.ErrorUnownedHandle (errReceive));
					}
					return raw_ret;
				};
				GdkPixbuf.Pixbuf managedpixbuf = GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.Pixbuf>(pixbuf, false);
				String[] managedoptionKeys = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (optionKeys).ConvertToStringArray ();
				String[] managedoptionValues = new GLib.Internal.Utf8StringArrayNullTerminatedUnownedHandle (optionValues).ConvertToStringArray ();
				// The default of false is what native code sees when the callback throws.
				Boolean retval = false;
				try {
					retval = managedCallback (managedsaveFunc, managedpixbuf, managedoptionKeys, managedoptionValues);
					error = IntPtr.Zero;
				} catch (Exception ex) {
					error = GLib.Internal.Error.NewLiteralUnowned (1, 1, GLib.Internal.NonNullableUtf8StringUnownedHandle.Create (ex.Message)).DangerousGetHandle ();
				}
				return retval;
			};
		}
	}
}
