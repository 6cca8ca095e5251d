/*
 * Declares an empty class in the internal namespace with no members.
 */
namespace GdkPixbuf.Internal {
	public class PixbufModulePattern
	{
	}
}
