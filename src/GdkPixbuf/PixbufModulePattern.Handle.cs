/*
 * The managed pattern's record: an owned handle over its native GdkPixbufModulePattern.
 */
namespace GdkPixbuf {
	public partial class PixbufModulePattern {
		public Internal.PixbufModulePatternOwnedHandle Handle { get; }

		public PixbufModulePattern (Internal.PixbufModulePatternOwnedHandle handle)
		{
			Handle = handle;
		}
	}
}
