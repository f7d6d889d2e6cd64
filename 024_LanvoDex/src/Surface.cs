/*
 * Keeps the drawing state for a renderer: a GDI+ Graphics over a private 1x1 bitmap, whose device
 * context is fetched once and then used for native GDI calls such as current position, arc
 * direction, text alignment, colors and fill mode. The font, brush and pen fall back on stock
 * objects from a lazily created GdiObjectStore until SetObject replaces them. SaveState pushes a
 * snapshot Surface holding copied field values onto a stack, and RestoreState pops snapshots and
 * copies the last one back. Dispose frees owned objects that the store does not hold, releases the
 * device context, and then disposes every object the store has selected.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

#region Surface
internal class Surface : IDisposable
{
	private const float TWIPS_PER_INCH = 2540F;
	/// <summary>
	/// Created on first use by ObjectStore; Dispose, Path and Release consult it to tell shared
	/// stock objects from owned ones.
	/// </summary>
	private GdiObjectStore m_cache;
	/// <summary>
	/// Obtained once from Graphics.GetHdc and held until Dispose passes it back to ReleaseHdc.
	/// </summary>
	private nint m_hdc;
	private Font m_font;
	private Brush m_brush;
	private Pen m_pen;
	private GraphicsPath m_path;
	private Bitmap m_bitmap;
	private GraphicsState m_state;
	private Graphics m_referenceDevice;
	/// <summary>
	/// Set through HasPath; HasPath reads true only when this flag is set and Path is non-null.
	/// </summary>
	private bool m_PolygonClosed;
	private float m_pixelHeight;
	private Stack m_stack;
	private Bitmap m_cachedBitmap;
	private PointF m_screenSize;

	public Surface(SizeF size)
	{
		// Backs the reference Graphics, so native calls have a device context even with nothing to
		// draw on.
		m_cachedBitmap = new Bitmap(1, 1);
		m_screenSize = size.ToPointF();
	}

	public GdiObjectStore ObjectStore
	{
		get { if (m_cache == null) m_cache = new GdiObjectStore(); return m_cache; }
	}

	public nint DeviceHandle
	{
		// The handle stays held after the first read, so later native calls reuse the same device
		// context.
		get { if (m_hdc == IntPtr.Zero) m_hdc = this.Graphics.GetHdc(); return m_hdc; }
	}

	public GraphicsState GraphicsState
	{
		get { return m_state; }
		set { m_state = value; }
	}

	public Font Font
	{
		get { if (m_font == null) m_font = this.ObjectStore.GetObject(STOCK.DEFAULT_GUI_FONT) as Font; return m_font; }
		set { if (m_font != value) m_font = value; }
	}

	public Brush DcBrush
	{
		get { if (m_brush == null) m_brush = this.ObjectStore.GetObject(STOCK.DC_BRUSH) as Brush; return m_brush; }
		set { if (m_brush != value) m_brush = value; }
	}

	public Pen DcPen
	{
		get { if (m_pen == null) m_pen = this.ObjectStore.GetObject(STOCK.DC_PEN) as Pen; return m_pen; }
		set { if (m_pen != value) m_pen = value; }
	}

	public GraphicsPath Path
	{
		get { return m_path; }
		set
		{
			// When the old path is not in the object store, it is disposed on replacement, so the
			// caller gives up ownership of any path assigned here.
			if (m_path != value)
			{
				if (m_path != null)
					if (!this.ObjectStore.Contains(m_path))
						m_path.Dispose();
				m_path = value;
			}

		}
	}

	public Bitmap Bitmap
	{
		get { return m_bitmap; }
		set
		{
			if (m_bitmap != value)
			{
				m_bitmap = value;
			}
		}
	}

	public Graphics Graphics
	{
		get { if (m_referenceDevice == null) m_referenceDevice = Graphics.FromImage(m_cachedBitmap); return m_referenceDevice; }
	}

	public PointF CurrentPosition
	{
		get
		{
			PointConverter point = new PointConverter();
			// MoveToEx reports the previous position only by moving, so the position is read by
			// moving to (0,0) and then moving back to the point it returned. If the first move
			// fails, the point is returned without moving back.
			bool success = GdiNative.MoveToEx(this.DeviceHandle, 0, 0, ref point);
			MetafileRenderer2.CheckResult(success);
			if (success)
			{
				PointConverter previous = new PointConverter();
				success = GdiNative.MoveToEx(this.DeviceHandle, point.X, point.Y, ref previous);
				MetafileRenderer2.CheckResult(success);
			}
			return PointConverter.ToPointF(point);
		}
		set
		{
			PointConverter point = new PointConverter();
			// The casts truncate toward zero, so (3.9, -2.7) moves to (3, -2).
			int x = (int)value.X;
			int y = (int)value.Y;
			bool success = GdiNative.MoveToEx(this.DeviceHandle, x, y, ref point);
			MetafileRenderer2.CheckResult(success);
		}
	}

	public bool HasPath
	{
		get
		{
			if (this.m_PolygonClosed)
				return this.Path != null;
			return false;
		}
		set
		{
			if (m_PolygonClosed != value)
			{
				m_PolygonClosed = value;
			}

		}
	}

	public AD_ANGLEDIRECTION ArcDirection
	{
		get
		{
			int current = default(int);
			current = GdiNative.GetArcDirection(this.DeviceHandle);
			MetafileRenderer2.CheckResult(current != 0);
			return (AD_ANGLEDIRECTION)current;
		}
		set
		{
			int status = GdiNative.SetArcDirection(this.DeviceHandle, (int)value);
			MetafileRenderer2.CheckResult(status != 0);
		}
	}

	public TA_TEXT_ALIGN TextAlign
	{
		get
		{
			int align = GdiNative.GetTextAlign(this.DeviceHandle);
			return (TA_TEXT_ALIGN)align;
		}
		set
		{
			GdiNative.SetTextAlign(this.DeviceHandle, (int)value);
		}
	}

	public Color TextColor
	{
		get
		{
			int color = GdiNative.GetTextColor(this.DeviceHandle);
			Color retColor = ColorTranslator.FromWin32(color);
			return retColor;
		}
		set
		{
			int color = ColorTranslator.ToWin32(value);
			GdiNative.SetTextColor(this.DeviceHandle, color);
		}
	}

	public Color BackColor
	{
		get
		{
			int color = GdiNative.GetBkColor(this.DeviceHandle);
			Color retColor = ColorTranslator.FromWin32(color);
			return retColor;
		}
		set
		{
			int color = ColorTranslator.ToWin32(value);
			GdiNative.SetBkColor(this.DeviceHandle, color);
		}
	}

	public FillMode PolyFillMode
	{
		get
		{
			const FillMode WINDING = System.Drawing.Drawing2D.FillMode.Winding;
			int fillmode;
			fillmode = GdiNative.GetPolyFillMode(this.DeviceHandle);
			MetafileRenderer2.CheckResult(fillmode > 0);

			// GDI numbers its fill modes from 1 and FillMode from 0, so GDI's 2 becomes
			// FillMode.Winding (1). A failed read returns 0 and falls back to Winding.
			return fillmode > 0 ? (FillMode)(fillmode - 1) : WINDING;
		}
		set
		{
			// Shifts by one the other way, so FillMode.Alternate (0) is sent as GDI's 1.
			int fillmode = (int)value + 1;
			int status = GdiNative.SetPolyFillMode(DeviceHandle, fillmode);
			MetafileRenderer2.CheckResult(status != 0);
		}
	}

	public PointF CanvasSize
	{
		get { return m_screenSize; }
	}

	public float LineWidth
	{
		get { return m_pixelHeight; }
		set
		{
			if (m_pixelHeight != value)
				m_pixelHeight = value;
		}
	}

	private Stack GraphicsStateStack
	{
		get
		{
			if (m_stack == null)
			{
				m_stack = new Stack();
			}
			return m_stack;
		}
	}

	public void Dispose()
	{
		if (this.m_font != null)
			if (!this.ObjectStore.Contains(this.m_font))
				this.m_font.Dispose();
		if (this.m_pen != null)
			if (!this.ObjectStore.Contains(this.m_pen))
				this.m_pen.Dispose();
		if (this.m_brush != null)
			if (!this.ObjectStore.Contains(this.m_brush))
				this.m_brush.Dispose();
		if (this.m_path != null)
			if (!this.ObjectStore.Contains(this.m_path))
				this.m_path.Dispose();

		// The context is handed back before the Graphics it came from is disposed.
		if (this.m_hdc != IntPtr.Zero)
			if (this.m_referenceDevice != null)
				this.m_referenceDevice.ReleaseHdc(this.m_hdc);

		if (this.m_referenceDevice != null)
		{
			this.m_referenceDevice.Dispose();
			this.m_referenceDevice = null;
		}

		if (this.m_cachedBitmap != null)
		{
			this.m_cachedBitmap.Dispose();
			this.m_cachedBitmap = null;
		}

		if (this.m_stack != null)
		{
			this.m_stack.Clear();
			this.m_stack = null;
		}

		// Runs after m_stack is cleared; ObjectStore recreates the store here if none existed yet.
		this.Release();

		this.m_font = null;
		this.m_pen = null;
		this.m_brush = null;
		this.m_path = null;
	}

	public void SetObject(object value)
	{
		Pen pen = null;
		Brush brush = null;
		GdiObjectHandle handle = null;
		Font font = null;

		if (value == null)
			return;
		else if ((pen = value as Pen) != null)
			this.DcPen = pen;
		else if ((brush = value as Brush) != null)
			this.DcBrush = brush;
		else if ((handle = value as GdiObjectHandle) != null)
		{
			this.Bitmap = handle.Bitmap;
			this.GraphicsState = handle.State;
		}
		else if ((font = value as Font) != null)
		{
			this.Font = font;
			// Selecting a font sets LineWidth back to 0, which Font, DcBrush and DcPen never do.
			this.LineWidth = 0;
		}
	}

	public void DisposeObject(object value)
	{
		Pen pen = null;
		Brush brush = null;
		GdiObjectHandle handle = null;
		Font font = null;

		if (value == null)
			return;
		else if ((pen = value as Pen) != null)
			pen.Dispose();
		else if ((brush = value as Brush) != null)
			brush.Dispose();
		else if ((handle = value as GdiObjectHandle) != null)
			handle.Dispose();
		else if ((font = value as Font) != null)
			font.Dispose();
	}

	public void SaveState()
	{
		// The snapshot gets the canvas size from the constructor, because CopyState does not copy
		// it.
		Surface state = new Surface(new SizeF(m_screenSize.X, m_screenSize.Y));
		this.CopyState(state);
		this.GraphicsStateStack.Push(state);
	}

	public void RestoreState(int state)
	{
		Surface gs = null;
		int count;
		// A negative value pops that many snapshots, capped at the stack depth; a depth of 5 with
		// -7 pops all 5. Any other value is the depth to return to: a depth of 5 with 2 pops 3,
		// and 5 or more pops nothing.
		if (state < 0)
			count = Math.Min(-state, this.GraphicsStateStack.Count);
		else
			count = Math.Max(this.GraphicsStateStack.Count - state, 0);

		if (count > 0)
		{
			while (count-- != 0)
				gs = (Surface)this.GraphicsStateStack.Pop();

			// Only the last snapshot popped is copied back; the ones popped before it are dropped.
			gs.CopyState(this);
		}

	}

	// Copy all the values for one display context to another
	private void CopyState(Surface state)
	{
		if (state == null)
			throw new ArgumentNullException("state");

		// Copies references, so the snapshot shares this surface's store, device context,
		// Graphics, drawing objects and stack.
		state.m_cache = this.m_cache;
		state.m_hdc = this.m_hdc;
		state.m_font = this.m_font;
		state.m_brush = this.m_brush;
		state.m_pen = this.m_pen;
		state.m_path = this.m_path;
		state.m_bitmap = this.m_bitmap;
		state.m_state = this.m_state;
		state.m_referenceDevice = this.m_referenceDevice;
		state.m_PolygonClosed = this.m_PolygonClosed;
		state.m_pixelHeight = this.m_pixelHeight;
		state.m_stack = this.m_stack;
	}

	private void Release()
	{
		object item;
		System.Collections.IEnumerator enumerator;
		IDisposable disposable;
		if (this.ObjectStore.SelectedObjects.Count > 0)
		{
			enumerator = this.ObjectStore.SelectedObjects.Keys.GetEnumerator();
			try
			{
				// Each non-null selected object is disposed by type through DisposeObject. The
				// enumerator is disposed in the finally block even if a disposal throws, and Reset
				// then empties the store.
				while (enumerator.MoveNext())
				{
					object key = enumerator.Current;
					item = this.ObjectStore.SelectedObjects[key];
					if (item != null)
						this.DisposeObject(item);
				}
			}
			finally
			{
				if ((disposable = enumerator as IDisposable) != null)
					disposable.Dispose();
			}

		}
		this.ObjectStore.Reset();
	}
}
#endregion
