/*
 * One test for each handler kind, calling NativeCallback as native code would, then the error
 * paths those handlers rest on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GdkPixbuf;
using GdkPixbuf.Internal;
using Xunit;

public class HandlerTests {
	[Fact]
	public void LoadFuncHandlersReturnThePixbufWithOneMoreReference ()
	{
		// The wrapper adopts the new pixbuf's only reference, so the count is 1 before each
		// callback.
		var pixbuf = Native.NewWrappedPixbuf ();
		IntPtr seen = IntPtr.Zero;
		// seen records f so the test can check that the handler passes the native argument through
		// unchanged.
		GdkPixbuf.PixbufModuleLoadFunc load = f => { seen = f; return pixbuf; };
		var callbacks = new GdkPixbuf.Internal.PixbufModuleLoadFunc[] {
			new PixbufModuleLoadFuncCallHandler (load).NativeCallback,
			new PixbufModuleLoadFuncForeverHandler (load).NativeCallback,
			new PixbufModuleLoadFuncNotifiedHandler (load).NativeCallback,
		};
		IntPtr native = pixbuf.Handle.DangerousGetHandle ();
		foreach (var callback in callbacks) {
			Assert.Equal (native, callback ((IntPtr) 42, out IntPtr error));
			Assert.Equal ((IntPtr) 42, seen);
			Assert.Equal (IntPtr.Zero, error);
			// A count of 2 means the returned pointer carries its own reference for the native
			// caller; unref drops it, so each loop pass starts again at 1.
			Assert.Equal (2, Native.RefCount (native));
			Native.g_object_unref (native);
		}
	}

	[Fact]
	public void XpmDataHandlersPassTheLinesAndReturnThePixbuf ()
	{
		var pixbuf = Native.NewWrappedPixbuf ();
		string[] received = null;
		GdkPixbuf.PixbufModuleLoadXpmDataFunc load = data => { received = data; return pixbuf; };
		var callbacks = new GdkPixbuf.Internal.PixbufModuleLoadXpmDataFunc[] {
			new PixbufModuleLoadXpmDataFuncAsyncHandler (load).NativeCallback,
			new PixbufModuleLoadXpmDataFuncCallHandler (load).NativeCallback,
			new PixbufModuleLoadXpmDataFuncForeverHandler (load).NativeCallback,
			new PixbufModuleLoadXpmDataFuncNotifiedHandler (load).NativeCallback,
		};
		IntPtr native = pixbuf.Handle.DangerousGetHandle ();
		// The non-ASCII é checks that each native string is decoded as UTF-8. The array is freed
		// only once, after all four handlers have read it.
		IntPtr lines = Native.Strv ("1 1 1 1", ". c #FFFFFF", "é");
		foreach (var callback in callbacks) {
			Assert.Equal (native, callback (lines));
			Assert.Equal (new[] { "1 1 1 1", ". c #FFFFFF", "é" }, received);
			Assert.Equal (2, Native.RefCount (native));
			Native.g_object_unref (native);
		}
		Native.g_strfreev (lines);
	}

	[Fact]
	public void PreparedHandlersWrapThePixbufAndGiveNullForNoAnimation ()
	{
		// A raw pixbuf with one reference; each handler wraps it with a reference of its own,
		// which makes the 2 seen inside the delegate.
		IntPtr native = Native.NewPixbuf ();
		var calls = 0;
		GdkPixbuf.PixbufModulePreparedFunc prepared = (pixbuf, anim) => {
			Assert.Equal (native, pixbuf.Handle.DangerousGetHandle ());
			Assert.Equal (2, Native.RefCount (native));
			Assert.Null (anim);
			// Disposing the handle drops the wrapper's reference, so after all four calls the
			// count is back at 1.
			pixbuf.Handle.Dispose ();
			calls++;
		};
		var callbacks = new GdkPixbuf.Internal.PixbufModulePreparedFunc[] {
			new PixbufModulePreparedFuncAsyncHandler (prepared).NativeCallback,
			new PixbufModulePreparedFuncCallHandler (prepared).NativeCallback,
			new PixbufModulePreparedFuncForeverHandler (prepared).NativeCallback,
			new PixbufModulePreparedFuncNotifiedHandler (prepared).NativeCallback,
		};
		foreach (var callback in callbacks)
			callback (native, IntPtr.Zero, IntPtr.Zero);
		Assert.Equal (4, calls);
		Assert.Equal (1, Native.RefCount (native));
		Native.g_object_unref (native);
	}

	/// <summary>
	/// The order is Async, Call, Forever, Notified, so index 1 below picks the Call handler.
	/// </summary>
	static List<GdkPixbuf.Internal.PixbufModuleSaveCallbackFunc> SaveCallbacks (GdkPixbuf.PixbufModuleSaveCallbackFunc save) => new () {
		new PixbufModuleSaveCallbackFuncAsyncHandler (save).NativeCallback,
		new PixbufModuleSaveCallbackFuncCallHandler (save).NativeCallback,
		new PixbufModuleSaveCallbackFuncForeverHandler (save).NativeCallback,
		new PixbufModuleSaveCallbackFuncNotifiedHandler (save).NativeCallback,
	};

	[Fact]
	public void SaveCallbackHandlersWriteThroughTheNativeWriter ()
	{
		IntPtr native = Native.NewPixbuf ();
		var written = new List<byte> ();
		GdkPixbuf.Internal.PixbufSaveFunc writer = (ref byte buf, nuint count, out IntPtr error, IntPtr data) => {
			// The userData of 5 given to the callback must reach the writer unchanged as data.
			Assert.Equal ((IntPtr) 5, data);
			written.AddRange (MemoryMarshal.CreateReadOnlySpan (ref buf, (int) count).ToArray ());
			error = IntPtr.Zero;
			return true;
		};
		// The non-ASCII ü checks UTF-8 decoding of the option values.
		IntPtr keys = Native.Strv ("compression", "x-note"), values = Native.Strv ("9", "ü");
		foreach (var callback in SaveCallbacks ((write, pixbuf, optionKeys, optionValues) => {
			Assert.Equal (native, pixbuf.Handle.DangerousGetHandle ());
			Assert.Equal (new[] { "compression", "x-note" }, optionKeys);
			Assert.Equal (new[] { "9", "ü" }, optionValues);
			return write (new byte[] { 1, 2, 3 });
		})) {
			// Clearing for each handler keeps each check to that handler's three bytes.
			written.Clear ();
			Assert.True (callback (writer, (IntPtr) 5, native, keys, values, out IntPtr error));
			Assert.Equal (IntPtr.Zero, error);
			Assert.Equal (new byte[] { 1, 2, 3 }, written);
		}
		Native.g_strfreev (keys);
		Native.g_strfreev (values);
		Native.g_object_unref (native);
	}

	[Fact]
	public void SaveFuncHandlerPassesItsArgumentsAndReturnsTheResult ()
	{
		IntPtr native = Native.NewPixbuf ();
		IntPtr keys = Native.Strv ("quality"), values = Native.Strv ("90");
		// The delegate is true only when all four arguments match, so a true result checks every
		// pass-through at once.
		var handler = new PixbufModuleSaveFuncAsyncHandler ((f, pixbuf, paramKeys, paramValues) =>
			f == (IntPtr) 7 && pixbuf.Handle.DangerousGetHandle () == native && paramKeys[0] == "quality" && paramValues[0] == "90");
		Assert.True (handler.NativeCallback ((IntPtr) 7, native, keys, values, out IntPtr error));
		Assert.Equal (IntPtr.Zero, error);
		Native.g_strfreev (keys);
		Native.g_strfreev (values);
		Native.g_object_unref (native);
	}

	[Fact]
	public void ThrowingDelegatesGiveNullOrFalseWithAGError ()
	{
		// A throwing load delegate gives null, with a GError whose message is the exception's
		// message.
		Assert.Equal (IntPtr.Zero, new PixbufModuleLoadFuncCallHandler (f => throw new Exception ("bad load")).NativeCallback (IntPtr.Zero, out IntPtr loadError));
		Assert.Equal ("bad load", Native.ErrorMessage (loadError));

		IntPtr native = Native.NewPixbuf ();
		var saveFunc = new PixbufModuleSaveFuncAsyncHandler ((f, pixbuf, keys, values) => throw new Exception ("bad save"));
		// The key and value arrays are passed as IntPtr.Zero here.
		Assert.False (saveFunc.NativeCallback (IntPtr.Zero, native, IntPtr.Zero, IntPtr.Zero, out IntPtr saveError));
		Assert.Equal ("bad save", Native.ErrorMessage (saveError));
		Native.g_object_unref (native);
	}

	[Fact]
	public void WriterErrorsSurfaceAsGExceptionAndFalse ()
	{
		IntPtr native = Native.NewPixbuf ();
		GdkPixbuf.Internal.PixbufSaveFunc failing = (ref byte buf, nuint count, out IntPtr error, IntPtr data) => {
			// The writer fails with its own GError, and the handler must carry that message
			// through to the caller.
			error = GLib.Internal.Error.NewLiteralUnowned (1, 2, GLib.Internal.NonNullableUtf8StringUnownedHandle.Create ("disk full")).DangerousGetHandle ();
			return false;
		};
		Exception seen = null;
		var callback = SaveCallbacks ((write, pixbuf, keys, values) => {
			try {
				return write (new byte[] { 1 });
			} catch (Exception e) {
				seen = e;
				// The rethrow lets the test see that write threw a GException inside the delegate
				// and that the handler still returns false with the writer's error.
				throw;
			}
		})[1];
		Assert.False (callback (failing, IntPtr.Zero, native, IntPtr.Zero, IntPtr.Zero, out IntPtr error));
		Assert.IsType<GLib.GException> (seen);
		Assert.Equal ("disk full", Native.ErrorMessage (error));
		Native.g_object_unref (native);
	}

	[Fact]
	public void NotifiedHandlersWithNullDelegateHandOutNothing ()
	{
		// With a null delegate, each handler kind gives neither a callback nor a destroy notify.
		var load = new PixbufModuleLoadFuncNotifiedHandler (null);
		var xpm = new PixbufModuleLoadXpmDataFuncNotifiedHandler (null);
		var prepared = new PixbufModulePreparedFuncNotifiedHandler (null);
		var save = new PixbufModuleSaveCallbackFuncNotifiedHandler (null);
		Assert.True (load.NativeCallback == null && load.DestroyNotify == null);
		Assert.True (xpm.NativeCallback == null && xpm.DestroyNotify == null);
		Assert.True (prepared.NativeCallback == null && prepared.DestroyNotify == null);
		Assert.True (save.NativeCallback == null && save.DestroyNotify == null);
	}
}
