/*
 * Tests of the pattern record handle, the pattern array handles and the managed pattern.
 */
using System;
using System.Runtime.InteropServices;
using GdkPixbuf;
using GdkPixbuf.Internal;
using Xunit;

public class PatternTests {
	[Fact]
	public void PatternRecordHandleCopiesTheRecord ()
	{
		// A freshly created record starts with a zero prefix.
		using var owned = PixbufModulePatternOwnedHandle.Create ();
		Assert.Equal (IntPtr.Zero, owned.GetPrefix ());
		// Prefix and mask are stored as raw pointer values, so the test compares them as numbers.
		owned.SetPrefix ((IntPtr) 0x10);
		owned.SetMask ((IntPtr) 0x20);
		owned.SetRelevance (80);

		// The unowned copy belongs to the test, which frees it with g_free before reading from
		// copy; this checks that Copy made its own record rather than sharing one.
		var unowned = owned.UnownedCopy ();
		using var copy = unowned.Copy ();
		GLib.Functions.Free (unowned.DangerousGetHandle ());
		IntPtr target = Marshal.AllocHGlobal (Marshal.SizeOf<PixbufModulePatternData> ());
		// CopyTo writes the record into caller memory, which is then read back through the struct
		// layout.
		copy.CopyTo (target);
		var data = Marshal.PtrToStructure<PixbufModulePatternData> (target);
		Marshal.FreeHGlobal (target);
		Assert.Equal (((IntPtr) 0x10, (IntPtr) 0x20, 80), (data.Prefix, data.Mask, data.Relevance));
		Assert.Equal (((IntPtr) 0x10, (IntPtr) 0x20, 80), (copy.GetPrefix (), copy.GetMask (), copy.GetRelevance ()));
	}

	[Fact]
	public void PatternsRoundTripThroughTheArrayHandles ()
	{
		var patterns = new[] { new GdkPixbuf.PixbufModulePattern (), new GdkPixbuf.PixbufModulePattern () };
		patterns[1].Handle.SetPrefix ((IntPtr) 0x30);
		patterns[1].Handle.SetMask ((IntPtr) 0x40);
		patterns[1].Handle.SetRelevance (100);

		// The managed patterns are laid out in one native block, and two entries are read back
		// from its pointer.
		using var block = PixbufModulePatternArrayOwnedHandle.Create (patterns);
		var back = new PixbufModulePatternArrayUnownedHandle (block.DangerousGetHandle (), 2).ToArray (2);
		// The untouched first pattern comes back with all fields zero.
		Assert.Equal ((IntPtr.Zero, IntPtr.Zero, 0), (back[0].Handle.GetPrefix (), back[0].Handle.GetMask (), back[0].Handle.GetRelevance ()));
		Assert.Equal (((IntPtr) 0x30, (IntPtr) 0x40, 100), (back[1].Handle.GetPrefix (), back[1].Handle.GetMask (), back[1].Handle.GetRelevance ()));
	}

	[Fact]
	public void ZeroHandlesRefuseAccess ()
	{
		// A null record handle refuses every accessor, whether it gets or sets.
		var nullRecord = PixbufModulePatternUnownedHandle.NullHandle;
		Assert.Throws<InvalidOperationException> (() => nullRecord.GetPrefix ());
		Assert.Throws<InvalidOperationException> (() => nullRecord.SetMask (IntPtr.Zero));
		Assert.Throws<InvalidOperationException> (() => nullRecord.GetRelevance ());

		var nullArray = PixbufModulePatternArrayUnownedHandle.NullHandle;
		// The array handle maps null to a null result when asked for a nullable array, and throws
		// when a plain array is required.
		Assert.Null (nullArray.ToNullableArray (1));
		Assert.Throws<InvalidOperationException> (() => nullArray.ToArray (1));
	}
}
