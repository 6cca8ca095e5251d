/*
 * The native callback types of gdk-pixbuf's loader-module interface, as the handlers hand them to
 * native code.
 */
namespace GdkPixbuf.Internal {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A loader returns a GdkPixbuf* or null; with null it also sets error to a GError, as the
	/// tests check with a throwing delegate.
	/// </summary>
	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	public delegate IntPtr PixbufModuleLoadFunc (IntPtr f, out IntPtr error);
	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	public delegate IntPtr PixbufModuleLoadXpmDataFunc (IntPtr data);
	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	public delegate void PixbufModulePreparedFunc (IntPtr pixbuf, IntPtr anim, IntPtr userData);
	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	public delegate bool PixbufModuleSaveCallbackFunc (PixbufSaveFunc saveFunc, IntPtr userData, IntPtr pixbuf, IntPtr optionKeys, IntPtr optionValues, out IntPtr error);
	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	public delegate bool PixbufModuleSaveFunc (IntPtr f, IntPtr pixbuf, IntPtr paramKeys, IntPtr paramValues, out IntPtr error);
	/// <summary>
	/// buf is the first of count bytes and is passed by reference, so the callee receives a
	/// pointer; data is the userData that was given to the save callback.
	/// </summary>
	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	public delegate bool PixbufSaveFunc (ref byte buf, nuint count, out IntPtr error, IntPtr data);
}
