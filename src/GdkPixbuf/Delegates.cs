/*
 * The managed delegates that loader modules written with this library implement, and the span
 * writer their save callbacks are handed.
 */
namespace GdkPixbuf {
	using System;

	public delegate Pixbuf PixbufModuleLoadFunc (IntPtr f);
	public delegate Pixbuf PixbufModuleLoadXpmDataFunc (string[] data);
	public delegate void PixbufModulePreparedFunc (Pixbuf pixbuf, PixbufAnimation anim);
	public delegate bool PixbufModuleSaveCallbackFunc (PixbufSaveFunc saveFunc, Pixbuf pixbuf, string[] optionKeys, string[] optionValues);
	public delegate bool PixbufModuleSaveFunc (IntPtr f, Pixbuf pixbuf, string[] paramKeys, string[] paramValues);
	public delegate bool PixbufSaveFunc (Span<byte> buf);
}
