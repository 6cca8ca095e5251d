/*
 * Managed wrapper of a native GdkPixbufAnimation; its handle holds one reference of its own.
 */
namespace GdkPixbuf {
	public class PixbufAnimation {
		public GObject.Internal.ObjectHandle Handle { get; }

		public PixbufAnimation (GObject.Internal.ObjectHandle handle)
		{
			Handle = handle;
		}
	}
}
