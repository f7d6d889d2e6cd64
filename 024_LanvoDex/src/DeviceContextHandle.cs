/*
 * Tracks the drawing state of a GDI device context and the GDI+ objects selected into it, for use
 * while rendering a metafile. Drawing happens on a 1x1 bitmap surface. The Graphics object for it
 * and its HDC are created only when first used. Reads and writes of text, arc and fill settings
 * are forwarded to GdiNative on that HDC. Save pushes a shallow copy of the fields onto a stack,
 * and Restore copies one back. Dispose releases the HDC, the non-stock objects and every cached
 * object.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class DeviceContextHandle : IDisposable
{
	/// <summary>
	/// 2540 hundredths of a millimetre make one inch, since one inch is 25.4 mm.
	/// </summary>
	private const float HundredthsOfMillimeterPerInch = 2540f;

	/// <summary>
	/// Created on first access through Objects. It holds both the stock objects and the cached
	/// objects that Dispose frees.
	/// </summary>
	private ResourceCache objects;

	private IntPtr hdc;

	private Font font;

	private Brush brush;

	private Pen pen;

	private GraphicsPath path;

	private Bitmap image;

	private GraphicsState state;

	private Graphics graphics;

	/// <summary>
	/// Only meaningful together with Path: PathOpen reports false while Path is null, even if this
	/// flag is set.
	/// </summary>
	private bool pathOpen;

	private float scale;

	private Stack stateStack;

	private Bitmap surface;

	private PointF pageSize;
	public DeviceContextHandle(SizeF A_0)
	{
		// A minimal backing image, so that Graphics.FromImage can produce a device context without
		// a real output target.
		surface = new Bitmap(1, 1);
		pageSize = A_0.ToPointF();
	}
	public ResourceCache Objects
	{
		get
		{
			if (objects == null)
			{
				objects = new ResourceCache();
			}
			return objects;
		}
	}
	public IntPtr Hdc
	{
		get
		{
			if (hdc == IntPtr.Zero)
			{
				// Stays acquired until Dispose calls ReleaseHdc. Every native getter and setter
				// below goes through here.
				hdc = Graphics.GetHdc();
			}
			return hdc;
		}
	}
	public GraphicsState State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
		}
	}
	public Font Font
	{
		get
		{
			if (font == null)
			{
				// A null font falls back to the stock GUI font, so the getter never hands back
				// null unless the stock lookup isn't a Font.
				font = Objects.GetStock(STOCK.DEFAULT_GUI_FONT) as Font;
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
				brush = Objects.GetStock(STOCK.DC_BRUSH) as Brush;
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
				pen = Objects.GetStock(STOCK.DC_PEN) as Pen;
			}
			return pen;
		}
		set
		{
			if (pen != value)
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
				// Replacing a path disposes the old one unless it is a stock value. Callers must
				// not keep using a path after assigning a new one.
				if (path != null && !Objects.IsStockValue(path))
				{
					path.Dispose();
				}
				path = value;
			}
		}
	}
	public Bitmap Image
	{
		get
		{
			return image;
		}
		set
		{
			if (image != value)
			{
				image = value;
			}
		}
	}
	public Graphics Graphics
	{
		get
		{
			if (graphics == null)
			{
				graphics = Graphics.FromImage(surface);
			}
			return graphics;
		}
	}
	public PointF CurrentPoint
	{
		get
		{
			PackedPoint A_ = default(PackedPoint);
			// Moving to (0,0) returns the previous position in A_. The second MoveToEx moves back
			// there, so reading the property leaves the position unchanged.
			bool flag = GdiNative.MoveToEx(Hdc, 0, 0, ref A_);
			MetafileRenderer2.CheckResult(flag);
			if (flag)
			{
				PackedPoint previous = default(PackedPoint);
				flag = GdiNative.MoveToEx(Hdc, A_.aric, A_.arid, ref previous);
				MetafileRenderer2.CheckResult(flag);
			}
			return PackedPoint.ToPointF(A_);
		}
		set
		{
			PackedPoint A_ = default(PackedPoint);
			// The casts truncate toward zero, so (3.7, -2.9) moves to (3, -2).
			int x = (int)value.X;
			int y = (int)value.Y;
			bool flag = GdiNative.MoveToEx(Hdc, x, y, ref A_);
			MetafileRenderer2.CheckResult(flag);
		}
	}
	public bool PathOpen
	{
		get
		{
			return pathOpen && Path != null;
		}
		set
		{
			if (pathOpen != value)
			{
				pathOpen = value;
			}
		}
	}
	public AD_ANGLEDIRECTION ArcDirection
	{
		get
		{
			int arcDirection = 0;
			arcDirection = GdiNative.GetArcDirection(Hdc);
			// A zero result signals failure and is reported through CheckResult, but the zero is
			// still returned.
			if (arcDirection == 0)
			{
				MetafileRenderer2.CheckResult(false);
			}
			return (AD_ANGLEDIRECTION)arcDirection;
		}
		set
		{
			int num = GdiNative.SetArcDirection(Hdc, (int)value);
			if (num == 0)
			{
				MetafileRenderer2.CheckResult(false);
			}
		}
	}
	public TA_TEXT_ALIGN TextAlign
	{
		get
		{
			int textAlign = GdiNative.GetTextAlign(Hdc);
			return (TA_TEXT_ALIGN)textAlign;
		}
		set
		{
			GdiNative.SetTextAlign(Hdc, (int)value);
		}
	}
	public Color TextColor
	{
		get
		{
			int textColor = GdiNative.GetTextColor(Hdc);
			return ColorTranslator.FromWin32(textColor);
		}
		set
		{
			int colorref = ColorTranslator.ToWin32(value);
			GdiNative.SetTextColor(Hdc, colorref);
		}
	}
	public Color BackgroundColor
	{
		get
		{
			int bkColor = GdiNative.GetBkColor(Hdc);
			return ColorTranslator.FromWin32(bkColor);
		}
		set
		{
			int colorref = ColorTranslator.ToWin32(value);
			GdiNative.SetBkColor(Hdc, colorref);
		}
	}
	public FillMode PolyFillMode
	{
		get
		{
			FillMode fillMode = FillMode.Winding;
			int polyFillMode = GdiNative.GetPolyFillMode(Hdc);
			if (polyFillMode > 0)
			{
				// GDI fill-mode values are one higher than FillMode: a native 2 becomes
				// (FillMode)1, which is Winding. The setter adds the 1 back.
				fillMode = (FillMode)(polyFillMode - 1);
			}
			else
			{
				MetafileRenderer2.CheckResult(false);
			}
			return fillMode;
		}
		set
		{
			int num = GdiNative.SetPolyFillMode(Hdc, (int)value + 1);
			if (num == 0)
			{
				MetafileRenderer2.CheckResult(false);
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
	public float Scale
	{
		get
		{
			return scale;
		}
		set
		{
			if (scale != value)
			{
				scale = value;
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
		if (font != null && !Objects.IsStockValue(font))
		{
			font.Dispose();
		}
		if (pen != null && !Objects.IsStockValue(pen))
		{
			pen.Dispose();
		}
		if (brush != null && !Objects.IsStockValue(brush))
		{
			brush.Dispose();
		}
		if (path != null && !Objects.IsStockValue(path))
		{
			path.Dispose();
		}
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
		DisposeCachedObjects();
		font = null;
		pen = null;
		brush = null;
		path = null;
	}
	public void RestoreState(object A_0)
	{
		if (A_0 is Pen)
		{
			Pen = A_0 as Pen;
			return;
		}
		if (A_0 is Font)
		{
			Font = A_0 as Font;
			// A bare Font carries no scale, so Scale is reset to 0. A FontHolder supplies both the
			// font and its scale.
			Scale = 0f;
			return;
		}
		if (A_0 is Brush)
		{
			Brush = A_0 as Brush;
			return;
		}
		if (A_0 is FontHolder)
		{
			FontHolder holder = A_0 as FontHolder;
			Font = holder.aegv();
			Scale = holder.aegw();
		}
	}
	public void DisposeObject(object A_0)
	{
		if (A_0 is Pen)
		{
			(A_0 as Pen).Dispose();
		}
		else if (A_0 is Font)
		{
			(A_0 as Font).Dispose();
		}
		else if (A_0 is Brush)
		{
			(A_0 as Brush).Dispose();
		}
		else if (A_0 is FontHolder)
		{
			((FontHolder)A_0).Dispose();
		}
	}
	public void Save()
	{
		DeviceContextHandle saved = new DeviceContextHandle(new SizeF(pageSize.X, pageSize.Y));
		CopyTo(saved);
		// The copy shares every object with this instance, including the stack itself, so later
		// changes to those objects affect the saved state too.
		StateStack.Push(saved);
	}
	public void Restore(int A_0)
	{
		// A non-negative argument pops until Count equals it: with 5 saved and argument 2, three
		// entries are popped. A negative argument pops that many, capped at Count: -1 pops only
		// the newest.
		int num = (A_0 >= 0) ? Math.Max(StateStack.Count - A_0, 0) : Math.Min(-A_0, StateStack.Count);
		if (num <= 0)
		{
			return;
		}
		DeviceContextHandle saved = null;
		while (num-- != 0)
		{
			saved = (DeviceContextHandle)StateStack.Pop();
		}
		// The last entry popped is the one restored. Entries popped above it are discarded.
		saved.CopyTo(this);
	}
	private void CopyTo(DeviceContextHandle A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u5f2a\u3340\u3e44\u4746\u436e\u6114\u4f6c\u3561\u507a\u577e\u5b6e\u4740\u5e68", 6));
		}
		// All fields are copied by reference, and surface is not copied. The target keeps its own
		// bitmap while using this instance's Graphics and HDC.
		A_0.objects = objects;
		A_0.hdc = hdc;
		A_0.font = font;
		A_0.brush = brush;
		A_0.pen = pen;
		A_0.path = path;
		A_0.image = image;
		A_0.state = state;
		A_0.graphics = graphics;
		A_0.pathOpen = pathOpen;
		A_0.scale = scale;
		A_0.stateStack = stateStack;
	}
	private void DisposeCachedObjects()
	{
		if (Objects.ItemTable.Count > 0)
		{
			// Every cached value is disposed, whether or not it is also selected as the current
			// font, pen or brush. Dispose therefore nulls those fields afterwards.
			foreach (object key in Objects.ItemTable.Keys)
			{
				object obj = Objects.ItemTable[key];
				if (obj != null)
				{
					DisposeObject(obj);
				}
			}
		}
		Objects.Clear();
	}
}
