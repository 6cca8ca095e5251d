/*
 * Replacement for the GLib binding assembly, which can't be had here: only the members the library
 * calls, each doing its work by P/Invoke into Debian's native libglib-2.0.so.0.
 */
namespace GLib {
	using System;
	using System.Runtime.InteropServices;

	public static class Functions {
		const string Lib = "libglib-2.0.so.0";

		[DllImport (Lib, EntryPoint = "g_malloc")]
		public static extern IntPtr Malloc (UIntPtr size);

		[DllImport (Lib, EntryPoint = "g_malloc_n")]
		public static extern IntPtr MallocN (UIntPtr count, UIntPtr size);

		[DllImport (Lib, EntryPoint = "g_memdup2")]
		public static extern IntPtr Memdup2 (IntPtr mem, UIntPtr size);

		[DllImport (Lib, EntryPoint = "g_free")]
		public static extern void Free (IntPtr mem);
	}

	public class GException : Exception {
		[StructLayout (LayoutKind.Sequential)]
		struct ErrorData {
			public uint Domain;
			public int Code;
			public IntPtr Message;
		}

		public GException (Internal.ErrorUnownedHandle error)
			: base (Marshal.PtrToStringUTF8 (Marshal.PtrToStructure<ErrorData> (error.DangerousGetHandle ()).Message))
		{
		}
	}

	public static class UnhandledException {
		public static void Raise (Exception e)
		{
			Console.Error.WriteLine ("Unhandled exception in a callback: " + e.Message);
		}
	}
}

namespace GLib.Internal {
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	public delegate void DestroyNotify (IntPtr data);

	public class Utf8StringArrayNullTerminatedUnownedHandle {
		readonly IntPtr array;

		public Utf8StringArrayNullTerminatedUnownedHandle (IntPtr array)
		{
			this.array = array;
		}

		// A NULL array gives an empty list; the native strings are read, never freed.
		public string[] ConvertToStringArray ()
		{
			var strings = new List<string> ();
			if (array == IntPtr.Zero)
				return strings.ToArray ();
			for (IntPtr item; (item = Marshal.ReadIntPtr (array, strings.Count * IntPtr.Size)) != IntPtr.Zero; )
				strings.Add (Marshal.PtrToStringUTF8 (item));
			return strings.ToArray ();
		}
	}

	// A UTF-8 copy of a managed string that native code never takes over; the handle frees it.
	public class NonNullableUtf8StringUnownedHandle : SafeHandle {
		NonNullableUtf8StringUnownedHandle (IntPtr ptr) : base (IntPtr.Zero, true)
		{
			SetHandle (ptr);
		}

		public override bool IsInvalid => handle == IntPtr.Zero;

		public static NonNullableUtf8StringUnownedHandle Create (string value)
		{
			return new NonNullableUtf8StringUnownedHandle (Marshal.StringToCoTaskMemUTF8 (value ?? throw new ArgumentNullException (nameof (value))));
		}

		protected override bool ReleaseHandle ()
		{
			Marshal.FreeCoTaskMem (handle);
			return true;
		}
	}

	// A GError* that this handle never frees: it goes on to the native caller, or native code owns it.
	public class ErrorUnownedHandle : SafeHandle {
		public ErrorUnownedHandle (IntPtr ptr) : base (IntPtr.Zero, false)
		{
			SetHandle (ptr);
		}

		public override bool IsInvalid => handle == IntPtr.Zero;

		protected override bool ReleaseHandle () => false;
	}

	public static class Error {
		[DllImport ("libglib-2.0.so.0")]
		static extern IntPtr g_error_new_literal (uint domain, int code, NonNullableUtf8StringUnownedHandle message);

		public static ErrorUnownedHandle NewLiteralUnowned (uint domain, int code, NonNullableUtf8StringUnownedHandle message)
		{
			return new ErrorUnownedHandle (g_error_new_literal (domain, code, message));
		}
	}
}
