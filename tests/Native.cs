/*
 * Test helpers: native inputs made through GLib and gdk-pixbuf, and results read natively.
 */
using System;
using System.Runtime.InteropServices;

static class Native {
	[DllImport ("libgdk_pixbuf-2.0.so.0")]
	static extern IntPtr gdk_pixbuf_new (int colorspace, bool hasAlpha, int bitsPerSample, int width, int height);
	[DllImport ("libglib-2.0.so.0")]
	static extern IntPtr g_strdup (string str);
	[DllImport ("libglib-2.0.so.0")]
	public static extern void g_strfreev (IntPtr strv);
	[DllImport ("libgobject-2.0.so.0")]
	public static extern void g_object_unref (IntPtr instance);

	/// <summary>
	/// Colorspace 0 is GDK_COLORSPACE_RGB: a 2x2 RGBA pixbuf with 8 bits per sample, which starts
	/// with one reference.
	/// </summary>
	public static IntPtr NewPixbuf () => gdk_pixbuf_new (0, true, 8, 2, 2);

	public static GdkPixbuf.Pixbuf NewWrappedPixbuf () => GObject.Internal.InstanceWrapper.WrapHandle<GdkPixbuf.Pixbuf> (NewPixbuf (), true);

	// GObject's ref_count follows its GTypeInstance pointer.
	public static int RefCount (IntPtr instance) => Marshal.ReadInt32 (instance, IntPtr.Size);

	/// <summary>
	/// Each string is copied with g_strdup and the entry at index Length is NULL, so g_strfreev can
	/// free the whole array.
	/// </summary>
	public static IntPtr Strv (params string[] strings)
	{
		IntPtr array = GLib.Functions.MallocN ((UIntPtr) (strings.Length + 1), (UIntPtr) IntPtr.Size);
		for (int i = 0; i <= strings.Length; i++)
			Marshal.WriteIntPtr (array, i * IntPtr.Size, i < strings.Length ? g_strdup (strings[i]) : IntPtr.Zero);
		return array;
	}

	/// <summary>
	/// Reads only the GError's message; the error itself is left as it is.
	/// </summary>
	public static string ErrorMessage (IntPtr error) => new GLib.GException (new GLib.Internal.ErrorUnownedHandle (error)).Message;
}
