/*
 * Managed wrapper of a native GdkPixbuf; its handle holds one reference of its own.
 */
namespace GdkPixbuf {
	public class Pixbuf {
		public GObject.Internal.ObjectHandle Handle { get; }

		public Pixbuf (GObject.Internal.ObjectHandle handle)
		{
			Handle = handle;
		}
	}
}
