/*
 * Keeps drawing objects in two 256-entry tables and owns them: storing into an occupied entry
 * disposes the object already there, and Dispose disposes every disposable entry in both tables.
 * Typed accessors read the slots table with an as cast, so asking for a font where a pen is stored
 * yields null. Canvas is a Graphics over a private 1×1 bitmap.
 */
using System;
using System.Drawing;

/// <summary>
/// Holds GDI drawing objects in two tables of 256 slots each.
/// </summary>
internal class GdiResourceCache : IDisposable {
	/// <summary>
	/// Every index is ANDed with this mask, so any int maps into 0–255: 300 becomes 44 and -1
	/// becomes 255, wrapping instead of failing.
	/// </summary>
	private const int SlotMask = 255;
	private object[] slots;
	private object[] values;
	private Graphics graphics;
	private Image image;

	public Graphics Canvas {
		get {
			return graphics;
		}
	}

	public GdiResourceCache() {
		image = new Bitmap(1, 1);
		// The Graphics is built on this bitmap, which is why Dispose releases the Graphics before
		// the bitmap.
		graphics = Graphics.FromImage(image);
		slots = new object[256];
		values = new object[256];
	}

	public void Dispose() {
		ReleaseSlots();
		ReleaseValues();
		if (graphics != null) {
			graphics.Dispose();
			graphics = null;
		}
		if (image != null) {
			image.Dispose();
			image = null;
		}
	}

	public Font GetFont(int index) {
		index &= SlotMask;
		return GetSlot(index) as Font;
	}

	public Brush GetBrush(int index) {
		index &= SlotMask;
		return GetSlot(index) as Brush;
	}

	public Pen GetPen(int index) {
		index &= SlotMask;
		return GetSlot(index) as Pen;
	}

	public void SetPen(int index, Pen pen) {
		index &= SlotMask;
		SetSlot(index, pen);
	}

	public object GetSlot(int index) {
		index &= SlotMask;
		if (index >= 0 && index < slots.Length) {
			return slots[index];
		}
		return null;
	}

	public void SetSlot(int index, object value) {
		index &= SlotMask;
		// A null value is ignored, so this method cannot empty a slot.
		if (index < 0 || index >= slots.Length || value == null) {
			return;
		}
		// The old occupant is disposed before being replaced, so a caller must not keep using an
		// object after storing another in its slot. Storing the same object again keeps it without
		// disposing it.
		IDisposable previous = slots[index] as IDisposable;
		if (previous != null && !ReferenceEquals(previous, value)) {
			previous.Dispose();
		}
		slots[index] = value;
	}

	public object GetValue(int index) {
		index &= SlotMask;
		if (index >= 0 && index < values.Length) {
			return values[index];
		}
		return null;
	}

	public void SetValue(int index, object value) {
		index &= SlotMask;
		if (index < 0 || index >= values.Length || value == null) {
			return;
		}
		IDisposable previous = values[index] as IDisposable;
		if (previous != null) {
			previous.Dispose();
		}
		values[index] = value;
	}

	private void ReleaseSlots() {
		if (slots == null) {
			return;
		}
		for (int i = 0; i < slots.Length; i++) {
			IDisposable item = slots[i] as IDisposable;
			if (item != null) {
				item.Dispose();
				slots[i] = null;
			}
		}
		// Nulling the table makes a second Dispose return early here.
		slots = null;
	}

	private void ReleaseValues() {
		if (values == null) {
			return;
		}
		for (int i = 0; i < values.Length; i++) {
			IDisposable item = values[i] as IDisposable;
			if (item != null) {
				item.Dispose();
				values[i] = null;
			}
		}
		values = null;
	}
}
