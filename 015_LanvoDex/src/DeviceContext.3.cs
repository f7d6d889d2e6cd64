/*
 * Tracks drawing state for a renderer. Font, brush and pen fall back on first read to stock
 * objects from a StockObjectCache. Native settings such as current point, arc direction, text
 * alignment, colors and polygon fill mode are read and written through a GDI handle taken from a
 * Graphics over a 1x1 bitmap. Save pushes a field-by-field copy onto a stack, and Restore pops
 * copies and writes the last one popped back into this instance. Dispose frees the objects the
 * cache does not treat as stock, releases the handle before disposing the Graphics, then releases
 * and clears the cache's user objects.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal class DeviceContext : IDisposable
{
	private const float HiMetricPerInch = 2540f;

	private StockObjectCache registry;

	private IntPtr deviceHandle = IntPtr.Zero;

	private Font textFont;

	private Brush fillBrush;

	private Pen outlinePen;

	private GraphicsPath path;

	private Bitmap surface;

	private GraphicsState savedState;

	private Graphics canvas;

	private bool hasPath;

	private float lineWidth;

	private Stack stateStack;

	private Bitmap canvasImage;

	private PointF origin;

	/// <summary>
	/// The size is kept only as Origin. The 1x1 bitmap exists only to back the Graphics and its
	/// device handle.
	/// </summary>
	public DeviceContext(SizeF size)
	{
		canvasImage = new Bitmap(1, 1);
		origin = size.ToPointF();
	}

	public StockObjectCache Registry
	{
		get
		{
			if (registry == null)
			{
				registry = new StockObjectCache();
			}
			return registry;
		}
	}

	public IntPtr DeviceHandle
	{
		get
		{
			// The handle is taken once and reused. While it is held, the Graphics cannot be used
			// for GDI+ drawing, and Dispose releases it.
			if (deviceHandle == IntPtr.Zero)
			{
				deviceHandle = Canvas.GetHdc();
			}
			return deviceHandle;
		}
	}

	public GraphicsState SavedState
	{
		get
		{
			return savedState;
		}
		set
		{
			savedState = value;
		}
	}

	public Font TextFont
	{
		get
		{
			if (textFont == null)
			{
				textFont = (Registry.GetStockObject(STOCK.DEFAULT_GUI_FONT) as Font);
			}
			return textFont;
		}
		set
		{
			if (textFont != value)
			{
				textFont = value;
			}
		}
	}

	public Brush FillBrush
	{
		get
		{
			if (fillBrush == null)
			{
				fillBrush = (Registry.GetStockObject(STOCK.DC_BRUSH) as Brush);
			}
			return fillBrush;
		}
		set
		{
			if (fillBrush != value)
			{
				fillBrush = value;
			}
		}
	}

	public Pen OutlinePen
	{
		get
		{
			if (outlinePen == null)
			{
				outlinePen = (Registry.GetStockObject(STOCK.DC_PEN) as Pen);
			}
			return outlinePen;
		}
		set
		{
			if (outlinePen != value)
			{
				outlinePen = value;
			}
		}
	}

	public GraphicsPath Path
	{
		get
		{
			return path;
		}
		set
		{
			if (path != value)
			{
				// The replaced path is disposed unless the cache treats it as stock.
				if (path != null && !Registry.IsStockValue(path))
				{
					path.Dispose();
				}
				path = value;
			}
		}
	}

	public Bitmap Surface
	{
		get
		{
			return surface;
		}
		set
		{
			if (surface != value)
			{
				surface = value;
			}
		}
	}

	public Graphics Canvas
	{
		get
		{
			if (canvas == null)
			{
				canvas = Graphics.FromImage(canvasImage);
			}
			return canvas;
		}
	}

	public PointF CurrentPoint
	{
		get
		{
			// MoveToEx reports the previous position, so moving to (0,0) reads the current point.
			// The second call moves back to it, leaving the position unchanged.
			DevicePoint point = default(DevicePoint);
			bool moved = GdiNative.MoveToEx(DeviceHandle, 0, 0, ref point);
			EmfRenderBase.Assert(moved);
			if (moved)
			{
				DevicePoint previous = default(DevicePoint);
				moved = GdiNative.MoveToEx(DeviceHandle, point.X, point.Y, ref previous);
				EmfRenderBase.Assert(moved);
			}
			return DevicePoint.ToPointF(point);
		}
		set
		{
			DevicePoint lpPoint = default(DevicePoint);
			// The cast truncates toward zero, so 2.7 becomes 2.
			int x = (int)value.X;
			int y = (int)value.Y;
			bool moved = GdiNative.MoveToEx(DeviceHandle, x, y, ref lpPoint);
			EmfRenderBase.Assert(moved);
		}
	}

	public bool HasPath
	{
		get
		{
			if (hasPath)
			{
				return Path != null;
			}
			return false;
		}
		set
		{
			if (hasPath != value)
			{
				hasPath = value;
			}
		}
	}

	public AD_ANGLEDIRECTION ArcDirection
	{
		get
		{
			int num = GdiNative.GetArcDirection(DeviceHandle);
			// GetArcDirection returns 0 on failure. The assert reports this, but the value is
			// still cast and returned.
			if (num == 0)
			{
				EmfRenderBase.Assert(false);
			}
			return (AD_ANGLEDIRECTION)num;
		}
		set
		{
			if (GdiNative.SetArcDirection(DeviceHandle, (int)value) == 0)
			{
				EmfRenderBase.Assert(false);
			}
		}
	}

	public TA_TEXT_ALIGN TextAlignment
	{
		get
		{
			int textAlign = GdiNative.GetTextAlign(DeviceHandle);
			return (TA_TEXT_ALIGN)textAlign;
		}
		set
		{
			GdiNative.SetTextAlign(DeviceHandle, (int)value);
		}
	}

	public Color TextColor
	{
		get
		{
			int textColor = GdiNative.GetTextColor(DeviceHandle);
			return ColorTranslator.FromWin32(textColor);
		}
		set
		{
			int color2 = ColorTranslator.ToWin32(value);
			GdiNative.SetTextColor(DeviceHandle, color2);
		}
	}

	public Color BackgroundColor
	{
		get
		{
			int bkColor = GdiNative.GetBkColor(DeviceHandle);
			return ColorTranslator.FromWin32(bkColor);
		}
		set
		{
			int color2 = ColorTranslator.ToWin32(value);
			GdiNative.SetBkColor(DeviceHandle, color2);
		}
	}

	public FillMode PolygonFillMode
	{
		get
		{
			// Winding is the result if the native call fails.
			FillMode mode = FillMode.Winding;
			int polyFillMode = GdiNative.GetPolyFillMode(DeviceHandle);
			if (polyFillMode <= 0)
			{
				EmfRenderBase.Assert(false);
			}
			else
			{
				// GDI numbers the modes ALTERNATE=1 and WINDING=2, while FillMode numbers
				// Alternate=0 and Winding=1. The value therefore shifts by one in each direction.
				mode = (FillMode)(polyFillMode - 1);
			}
			return mode;
		}
		set
		{
			int num = (int)value + 1;
			if (GdiNative.SetPolyFillMode(DeviceHandle, num) == 0)
			{
				EmfRenderBase.Assert(false);
			}
		}
	}

	public PointF Origin
	{
		get
		{
			return origin;
		}
	}

	public float LineWidth
	{
		get
		{
			return lineWidth;
		}
		set
		{
			if (lineWidth != value)
			{
				lineWidth = value;
			}
		}
	}

	private Stack StateStack
	{
		get
		{
			if (stateStack == null)
			{
				stateStack = new Stack();
			}
			return stateStack;
		}
	}

	/// <summary>
	/// Objects the cache treats as stock are skipped here.
	/// </summary>
	public void Dispose()
	{
		if (textFont != null && !Registry.IsStockValue(textFont))
		{
			textFont.Dispose();
		}
		if (outlinePen != null && !Registry.IsStockValue(outlinePen))
		{
			outlinePen.Dispose();
		}
		if (fillBrush != null && !Registry.IsStockValue(fillBrush))
		{
			fillBrush.Dispose();
		}
		if (path != null && !Registry.IsStockValue(path))
		{
			path.Dispose();
		}
		if (canvas != null)
		{
			// The device handle must go back to the Graphics before the Graphics is disposed.
			if (deviceHandle != IntPtr.Zero)
			{
				canvas.ReleaseHdc(deviceHandle);
			}
			canvas.Dispose();
			canvas = null;
		}
		if (canvasImage != null)
		{
			canvasImage.Dispose();
			canvasImage = null;
		}
		if (stateStack != null)
		{
			stateStack.Clear();
			stateStack = null;
		}
		ReleaseUserObjects();
		textFont = null;
		outlinePen = null;
		fillBrush = null;
		path = null;
	}

	/// <summary>
	/// Dispatches on the runtime type. A ContextState sets both pen and brush, a font also resets
	/// LineWidth to 0, and any other type is ignored.
	/// </summary>
	public void ApplyState(object A_0)
	{
		Pen pen = A_0 as Pen;
		if (pen != null)
		{
			OutlinePen = pen;
			return;
		}
		Brush brush = A_0 as Brush;
		if (brush != null)
		{
			FillBrush = brush;
			return;
		}
		ContextState state = A_0 as ContextState;
		if (state != null)
		{
			OutlinePen = state.Pen;
			FillBrush = state.Brush;
			return;
		}
		Font font = A_0 as Font;
		if (font != null)
		{
			TextFont = font;
			LineWidth = 0f;
		}
	}

	/// <summary>
	/// Disposes a Pen, Brush, ContextState or Font. Any other object is left untouched.
	/// </summary>
	public void ReleaseObject(object A_0)
	{
		Pen pen = A_0 as Pen;
		if (pen != null)
		{
			pen.Dispose();
			return;
		}
		Brush brush = A_0 as Brush;
		if (brush != null)
		{
			brush.Dispose();
			return;
		}
		ContextState state = A_0 as ContextState;
		if (state != null)
		{
			state.Dispose();
			return;
		}
		Font font = A_0 as Font;
		if (font != null)
		{
			font.Dispose();
		}
	}

	public void Save()
	{
		// CopyTo copies references, not objects, so the saved entry shares pen, brush, font, path,
		// canvas, handle and the stack itself with this context.
		DeviceContext saved = new DeviceContext(new SizeF(origin.X, origin.Y));
		CopyTo(saved);
		StateStack.Push(saved);
	}

	public void Restore(int A_0)
	{
		int num;
		DeviceContext saved;
		if (A_0 < 0)
		{
			// A negative argument pops that many entries, capped at the stack size. For example,
			// -1 with three saved pops one entry.
			num = Math.Min(-A_0, StateStack.Count);
		}
		else
		{
			// A non-negative argument pops down to that depth. For example, 1 with three saved
			// pops two entries and restores the second one popped. 0 pops every entry.
			num = Math.Max(StateStack.Count - A_0, 0);
		}
		if (num <= 0)
		{
			return;
		}
		saved = null;
		while (num-- != 0)
		{
			saved = (DeviceContext)StateStack.Pop();
		}
		saved.CopyTo(this);
	}

	private void CopyTo(DeviceContext A_0)
	{
		// The copy covers every field except origin and canvasImage, which each instance keeps for
		// itself.
		if (A_0 == null)
		{
			throw new ArgumentNullException("savedDc");
		}
		A_0.registry = registry;
		A_0.deviceHandle = deviceHandle;
		A_0.textFont = textFont;
		A_0.fillBrush = fillBrush;
		A_0.outlinePen = outlinePen;
		A_0.path = path;
		A_0.surface = surface;
		A_0.savedState = savedState;
		A_0.canvas = canvas;
		A_0.hasPath = hasPath;
		A_0.lineWidth = lineWidth;
		A_0.stateStack = stateStack;
	}

	private void ReleaseUserObjects()
	{
		// Each non-null user object is passed to ReleaseObject, and then the whole cache is
		// cleared.
		if (Registry.GetUserObjects().Count > 0)
		{
			foreach (object key in Registry.GetUserObjects().Keys)
			{
				object value = Registry.GetUserObjects()[key];
				if (value != null)
				{
					ReleaseObject(value);
				}
			}
		}
		Registry.ClearAll();
	}
}
