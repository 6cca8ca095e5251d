/*
 * The native GdkPixbufModulePattern record that the pattern handles read and write.
 */
namespace GdkPixbuf.Internal {
	using System;
	using System.Runtime.InteropServices;

	[StructLayout (LayoutKind.Sequential)]
	public struct PixbufModulePatternData {
		public IntPtr Prefix;
		public IntPtr Mask;
		public int Relevance;
	}
}
