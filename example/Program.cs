/*
 * Example: plays gdk-pixbuf's part for a loader module written with this library. Its XPM-data
 * delegate decodes the quoted strings of FILE.xpm natively; its save callback encodes PNG and
 * writes it through the span writer to OUT.png. Usage: Example FILE.xpm OUT.png
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using GdkPixbuf;
using GdkPixbuf.Internal;

static class Program {
	const string Lib = "libgdk_pixbuf-2.0.so.0";

	[DllImport (Lib)]
	static extern IntPtr gdk_pixbuf_new_from_xpm_data (string[] data);
	[DllImport (Lib)]
	static extern bool gdk_pixbuf_save_to_bufferv (IntPtr pixbuf, out IntPtr buffer, out nuint size, string type, string[] keys, string[] values, out IntPtr error);
	[DllImport (Lib)]
	static extern int gdk_pixbuf_get_width (IntPtr pixbuf);
	[DllImport (Lib)]
	static extern int gdk_pixbuf_get_height (IntPtr pixbuf);
	[DllImport ("libgobject-2.0.so.0")]
	static extern void g_object_unref (IntPtr instance);

	/// <summary>
	/// Wraps gdk-pixbuf's own XPM decoder: the appended null ends the marshalled char* array with a
	/// NULL entry, and WrapHandle with true adopts the one reference the new pixbuf starts with
	/// instead of taking another.
	/// </summary>
	static Pixbuf DecodeXpm (string[] lines)
	{
		IntPtr pixbuf = gdk_pixbuf_new_from_xpm_data (lines.Append (null).ToArray ());
		if (pixbuf == IntPtr.Zero)
			throw new InvalidDataException ("not XPM data");
		return GObject.Internal.InstanceWrapper.WrapHandle<Pixbuf> (pixbuf, true);
	}

	/// <summary>
	/// Encodes the whole image into one gdk-pixbuf buffer, copies it into a managed array and frees
	/// the native buffer with g_free. It then hands all the bytes to write in a single call and
	/// returns what write returns; a failed encode is thrown as a GException that carries the
	/// GError's message.
	/// </summary>
	static bool EncodePng (GdkPixbuf.PixbufSaveFunc write, Pixbuf pixbuf, string[] keys, string[] values)
	{
		if (!gdk_pixbuf_save_to_bufferv (pixbuf.Handle.DangerousGetHandle (), out IntPtr buffer, out nuint size, "png", keys.Append (null).ToArray (), values.Append (null).ToArray (), out IntPtr error))
			throw new GLib.GException (new GLib.Internal.ErrorUnownedHandle (error));
		var bytes = new byte[(int) size];
		Marshal.Copy (buffer, bytes, 0, bytes.Length);
		GLib.Functions.Free (buffer);
		return write (bytes);
	}

	// A native NULL-terminated char** as gdk-pixbuf builds it.
	static IntPtr NativeStrv (string[] strings)
	{
		IntPtr array = GLib.Functions.MallocN ((UIntPtr) (strings.Length + 1), (UIntPtr) IntPtr.Size);
		for (int i = 0; i <= strings.Length; i++)
			Marshal.WriteIntPtr (array, i * IntPtr.Size, i < strings.Length ? Marshal.StringToCoTaskMemUTF8 (strings[i]) : IntPtr.Zero);
		return array;
	}

	static int Main (string[] args)
	{
		if (args.Length != 2) {
			Console.Error.WriteLine ("usage: Example FILE.xpm OUT.png");
			return 2;
		}
		// Takes the text between each pair of double quotes, in file order, so a source line such
		// as "1 1 1 1", yields 1 1 1 1 and the C declaration around the strings is dropped.
		var lines = Regex.Matches (File.ReadAllText (args[0]), "\"([^\"]*)\"").Select (m => m.Groups[1].Value).ToArray ();
		IntPtr pixbuf;
		try {
			// The returned pointer carries a reference for the caller, as the handler tests check
			// with a count of 2, and g_object_unref drops it after saving.
			pixbuf = new PixbufModuleLoadXpmDataFuncCallHandler (DecodeXpm).NativeCallback (NativeStrv (lines));
		} catch (Exception e) {
			Console.Error.WriteLine ("load failed: " + e.Message);
			return 1;
		}
		Console.WriteLine ($"loaded {gdk_pixbuf_get_width (pixbuf)}x{gdk_pixbuf_get_height (pixbuf)}");

		FileStream output = null;
		long written = 0;
		// Plays gdk-pixbuf's writer. The file is created only on the first write, and a thrown
		// exception becomes a GError whose message the save handler hands back through saveError.
		GdkPixbuf.Internal.PixbufSaveFunc writer = (ref byte buf, nuint count, out IntPtr error, IntPtr data) => {
			try {
				output ??= new FileStream (args[1], FileMode.Create);
				output.Write (MemoryMarshal.CreateReadOnlySpan (ref buf, (int) count));
				written += (long) count;
				error = IntPtr.Zero;
				return true;
			} catch (Exception e) {
				error = GLib.Internal.Error.NewLiteralUnowned (1, 1, GLib.Internal.NonNullableUtf8StringUnownedHandle.Create (e.Message)).DangerousGetHandle ();
				return false;
			}
		};
		var save = new PixbufModuleSaveCallbackFuncCallHandler (EncodePng);
		// Keys and values pair up by index, here the PNG compression level 9, and IntPtr.Zero
		// reaches the writer as its data argument.
		bool saved = save.NativeCallback (writer, IntPtr.Zero, pixbuf, NativeStrv (new[] { "compression" }), NativeStrv (new[] { "9" }), out IntPtr saveError);
		output?.Dispose ();
		g_object_unref (pixbuf);
		if (!saved) {
			Console.Error.WriteLine ("save failed: " + new GLib.GException (new GLib.Internal.ErrorUnownedHandle (saveError)).Message);
			return 1;
		}
		Console.WriteLine ($"wrote {written} bytes to {args[1]}");
		return 0;
	}
}
