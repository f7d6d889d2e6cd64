/*
 * Holds the drawing state used while replaying metafile records: the selected font, brush, pen,
 * path, bitmap and line width, plus GDI settings read and written through a device context handle.
 * GDI attributes such as arc direction, text alignment, colors, fill mode and current position are
 * not cached here; each property calls GdiNative on Handle, which lazily takes an HDC from a
 * Graphics over a 1x1 bitmap. Font, brush and pen fall back lazily to stock objects from State.
 * SaveState pushes a field-by-field copy onto a stack and RestoreState pops back to one of them.
 * Dispose frees selected non-stock objects, then the HDC, the Graphics, the surface and whatever
 * State holds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

internal class DeviceContext : IDisposable
{
	private const float HundredthsOfMillimeterPerInch = 2540f;

	private sprḋ objects;

	private IntPtr hdc;

	private Font font;

	private Brush brush;

	private Pen pen;

	private GraphicsPath path;

	private Bitmap bitmap;

	private GraphicsState savedGraphicsState;

	private Graphics graphics;

	private bool isActive;

	private float lineWidth;

	private Stack stateStack;

	private Bitmap surface;

	private PointF pageSize;

	public DeviceContext(SizeF size)
	{
		// The 1x1 bitmap exists only to back a Graphics and its HDC; the drawing size comes from
		// pageSize.
		surface = new Bitmap(1, 1);
		pageSize = size.ToPointF();
	}

	public sprḋ State
	{
		get
		{
			if (objects == null)
			{
				objects = new sprḋ();
			}
			return objects;
		}
	}

	public IntPtr Handle
	{
		get
		{
			if (hdc == IntPtr.Zero)
			{
				// The HDC is taken once and cached until Dispose releases it. While it is held,
				// GDI+ rejects most calls on the same Graphics.
				hdc = GetGraphics().GetHdc();
			}
			return hdc;
		}
	}

	public GraphicsState SavedGraphicsState
	{
		get
		{
			return savedGraphicsState;
		}
		set
		{
			savedGraphicsState = value;
		}
	}

	public Font Font
	{
		get
		{
			if (font == null)
			{
				// The lazy default is used when nothing was selected; the 'as' cast gives null if
				// the stock entry is not a Font.
				font = (State.GetStock(STOCK.DEFAULT_GUI_FONT) as Font);
			}
			return font;
		}
		set
		{
			if (font != value)
			{
				font = value;
			}
		}
	}

	public Brush Brush
	{
		get
		{
			if (brush == null)
			{
				brush = (State.GetStock(STOCK.DC_BRUSH) as Brush);
			}
			return brush;
		}
		set
		{
			if (brush != value)
			{
				brush = value;
			}
		}
	}

	public Pen Pen
	{
		get
		{
			if (pen == null)
			{
				pen = (State.GetStock(STOCK.DC_PEN) as Pen);
			}
			return pen;
		}
		set
		{
			if (!(pen == value))
			{
				pen = value;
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
				// Stock paths are shared, so only a replaced non-stock path is disposed. The Font,
				// Brush and Pen setters do not dispose the value they replace.
				if (path != null && !State.IsStockValue(path))
				{
					path.Dispose();
				}
				path = value;
			}
		}
	}

	public Bitmap Bitmap
	{
		get
		{
			return bitmap;
		}
		set
		{
			if (bitmap != value)
			{
				bitmap = value;
			}
		}
	}

	public Graphics GetGraphics()
	{
		if (graphics == null)
		{
			graphics = Graphics.FromImage(surface);
		}
		return graphics;
	}

	public PointF CurrentPosition
	{
		get
		{
			PackedPoint point = default(PackedPoint);
			// MoveToEx reports the old position while moving to (0,0), and the second call moves
			// back. For example, from (10,20) the first call reports (10,20) and the second
			// restores (10,20), so reading leaves the position unchanged.
			bool flag = GdiNative.MoveToEx(Handle, 0, 0, ref point);
			MetafileRenderer.HandleError(flag);
			if (flag)
			{
				PackedPoint previous = default(PackedPoint);
				flag = GdiNative.MoveToEx(Handle, point.X, point.Y, ref previous);
				MetafileRenderer.HandleError(flag);
			}
			return PackedPoint.ToPointF(point);
		}
		set
		{
			PackedPoint point = default(PackedPoint);
			// The cast truncates toward zero, so 3.9 becomes 3 and -3.9 becomes -3.
			bool flag = GdiNative.MoveToEx(Handle, (int)value.X, (int)value.Y, ref point);
			MetafileRenderer.HandleError(flag);
		}
	}

	public bool IsActive
	{
		get
		{
			// The flag alone is not enough; an active context also needs a path.
			if (isActive && Path != null)
			{
				return true;
			}
			return false;
		}
		set
		{
			if (isActive != value)
			{
				isActive = value;
			}
		}
	}

	public AD_ANGLEDIRECTION ArcDirection
	{
		get
		{
			int result = 0;
			result = GdiNative.GetArcDirection(Handle);
			// A result of 0 means GetArcDirection failed.
			if (result == 0)
			{
				MetafileRenderer.HandleError(false);
			}
			return (AD_ANGLEDIRECTION)result;
		}
		set
		{
			int num = GdiNative.SetArcDirection(Handle, (int)value);
			if (num == 0)
			{
				MetafileRenderer.HandleError(false);
			}
		}
	}

	public TA_TEXT_ALIGN TextAlignment
	{
		get
		{
			int textAlign = GdiNative.GetTextAlign(Handle);
			return (TA_TEXT_ALIGN)textAlign;
		}
		set
		{
			GdiNative.SetTextAlign(Handle, (int)value);
		}
	}

	public Color TextColor
	{
		get
		{
			int textColor = GdiNative.GetTextColor(Handle);
			Color result = ColorTranslator.FromWin32(textColor);
			return result;
		}
		set
		{
			int color = ColorTranslator.ToWin32(value);
			GdiNative.SetTextColor(Handle, color);
		}
	}

	public Color BackgroundColor
	{
		get
		{
			int bkColor = GdiNative.GetBkColor(Handle);
			Color result = ColorTranslator.FromWin32(bkColor);
			return result;
		}
		set
		{
			int color = ColorTranslator.ToWin32(value);
			GdiNative.SetBkColor(Handle, color);
		}
	}

	public FillMode FillMode
	{
		get
		{
			FillMode result = FillMode.Winding;
			int polyFillMode = GdiNative.GetPolyFillMode(Handle);
			if (polyFillMode > 0)
			{
				// GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode numbers them 0 and
				// 1, so the value is shifted down by one. For example, 2 becomes FillMode.Winding.
				// A result of 0 or less reports an error and returns Winding.
				result = (FillMode)(polyFillMode - 1);
			}
			else
			{
				MetafileRenderer.HandleError(false);
			}
			return result;
		}
		set
		{
			// This is the inverse shift, so FillMode.Alternate (0) is sent as 1.
			int num = (int)value + 1;
			int num2 = GdiNative.SetPolyFillMode(Handle, num);
			if (num2 == 0)
			{
				MetafileRenderer.HandleError(false);
			}
		}
	}

	public PointF PageSize
	{
		get
		{
			return pageSize;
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
			if (!(lineWidth == value))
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

	public void Dispose()
	{
		// The stock checks keep shared stock objects from being disposed.
		if (font != null && !State.IsStockValue(font))
		{
			font.Dispose();
		}
		if (pen != null && !State.IsStockValue(pen))
		{
			pen.Dispose();
		}
		if (brush != null && !State.IsStockValue(brush))
		{
			brush.Dispose();
		}
		if (path != null && !State.IsStockValue(path))
		{
			path.Dispose();
		}
		// The HDC must go back to the Graphics before that Graphics is disposed.
		if (hdc != IntPtr.Zero && graphics != null)
		{
			graphics.ReleaseHdc(hdc);
		}
		if (graphics != null)
		{
			graphics.Dispose();
			graphics = null;
		}
		if (surface != null)
		{
			surface.Dispose();
			surface = null;
		}
		if (stateStack != null)
		{
			stateStack.Clear();
			stateStack = null;
		}
		ReleaseObjects();
		font = null;
		pen = null;
		brush = null;
		path = null;
	}

	public void SelectObject(object A_0)
	{
		if (A_0 is Pen selectedPen)
		{
			Pen = selectedPen;
		}
		else if (A_0 is Brush selectedBrush)
		{
			Brush = selectedBrush;
		}
		else if (A_0 is GdiObjects gdiObjects)
		{
			// A GdiObjects is selected by recursing on the two values it returns.
			SelectObject(gdiObjects.ᜁ());
			SelectObject(gdiObjects.ᜀ());
		}
		else if (A_0 is Font selectedFont)
		{
			Font = selectedFont;
			// Selecting a font resets LineWidth to 0.
			LineWidth = 0f;
		}
	}

	public void DisposeObject(object A_0)
	{
		if (A_0 is Pen objectPen)
		{
			objectPen.Dispose();
		}
		else if (A_0 is Brush objectBrush)
		{
			objectBrush.Dispose();
		}
		else if (A_0 is GdiObjects gdiObjects)
		{
			gdiObjects.Dispose();
		}
		else if (A_0 is Font objectFont)
		{
			objectFont.Dispose();
		}
	}

	public void SaveState()
	{
		DeviceContext deviceContext = new DeviceContext(new SizeF(pageSize.X, pageSize.Y));
		// The snapshot shares references with this context, so it records which objects were
		// selected, not copies of them.
		CopyTo(deviceContext);
		StateStack.Push(deviceContext);
	}

	public void RestoreState(int A_0)
	{
		// A negative A_0 pops -A_0 entries, capped at Count. Any other value pops until Count
		// equals A_0. For example, with 5 saved states, -2 pops 2, 2 pops 3, and 7 pops none.
		int count = (A_0 < 0) ? Math.Min(-A_0, StateStack.Count) : Math.Max(StateStack.Count - A_0, 0);
		if (count <= 0)
		{
			return;
		}
		DeviceContext deviceContext = null;
		while (count-- != 0)
		{
			deviceContext = (DeviceContext)StateStack.Pop();
		}
		// Only the last state popped, the oldest of those removed, is applied.
		deviceContext.CopyTo(this);
	}

	private void CopyTo(DeviceContext A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// This is a shallow copy that includes stateStack, so after a restore this context still
		// uses the same stack.
		A_0.objects = objects;
		A_0.hdc = hdc;
		A_0.font = font;
		A_0.brush = brush;
		A_0.pen = pen;
		A_0.path = path;
		A_0.bitmap = bitmap;
		A_0.savedGraphicsState = savedGraphicsState;
		A_0.graphics = graphics;
		A_0.isActive = isActive;
		A_0.lineWidth = lineWidth;
		A_0.stateStack = stateStack;
	}

	private void ReleaseObjects()
	{
		// With no tracked objects, State is just cleared.
		if (State.Objects.Count <= 0)
		{
			State.Clear();
			return;
		}
		IEnumerator enumerator = State.Objects.Keys.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				// Null entries are skipped, and each other entry is disposed by its type through
				// DisposeObject.
				if (State.Objects[current] != null)
				{
					DisposeObject(State.Objects[current]);
				}
			}
		}
		finally
		{
			// This does the same disposal that a foreach loop would do for the enumerator.
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		State.Clear();
	}
}
