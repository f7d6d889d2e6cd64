/*
 * Adapts System.Drawing drawing calls to a PdfCanvas. Each drawing method checks its GDI+
 * arguments, converts pens and images to their PDF types and forwards them to the canvas. State
 * changes such as transform, page scale and page unit go to both the wrapped Graphics and the
 * canvas, and a state marker is written to the canvas before the change. Canvas states saved with
 * a container are stored under the GraphicsContainer that GDI+ returns, so each canvas state can
 * be found from its container. Image quality, compression, names and resources arrive through a
 * chain of constructors, each calling the one with one fewer argument.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class PdfGdiGraphics : IDisposable
{
	/// <summary>
	/// Every other constructor chains down to this one, so a null canvas is rejected before any
	/// option is stored.
	/// </summary>
	public PdfGdiGraphics(PdfCanvas canvas)
	{
		if (canvas == null)
		{
			throw new System.ArgumentNullException("canvas");
		}
		this.pdfCanvas = canvas;
	}
	/// <summary>
	/// Without this overload imageQuality stays at its field default of 100 and compression stays
	/// off.
	/// </summary>
	public PdfGdiGraphics(PdfCanvas canvas, long quality, bool compression) : this(canvas)
	{
		this.imageQuality = quality;
		this.usesCompression = compression;
	}
	public PdfGdiGraphics(PdfCanvas canvas, long quality, bool compression, System.Collections.Generic.List<string> nameList) : this(canvas, quality, compression)
	{
		this.names = nameList;
	}
	public PdfGdiGraphics(PdfCanvas canvas, long quality, bool compression, System.Collections.Generic.List<string> nameList, bool showImageContent) : this(canvas, quality, compression, nameList)
	{
		this.showImages = showImageContent;
	}
	public PdfGdiGraphics(PdfCanvas canvas, long quality, bool compression, System.Collections.Generic.List<string> nameList, bool showImageContent, System.Collections.Generic.Dictionary<string, PdfResourceItem> resourceItems) : this(canvas, quality, compression, nameList, showImageContent)
	{
		this.resources = resourceItems;
	}

	/// <summary>
	/// Each thread gets its own copy of this field, and it starts as null on every thread.
	/// </summary>
	[ThreadStatic]
	private static Image placeholderBitmap;
	private PdfCanvas pdfCanvas;
	private Graphics gdiGraphics;
	private ContextTransform tileCanvas;
	private bool clipChanged;
	private bool isClipStale = true;
	private PdfUnitConvertor unitConvertor;
	private PdfUnitConvertor pixelConvertor;
	/// <summary>
	/// Maps each GraphicsContainer from SaveGraphicsState or BeginContainer2 to the canvas state
	/// saved at the same moment.
	/// </summary>
	private Hashtable savedStates = new Hashtable();
	private PdfGraphicsState savedState;
	private bool isRenderPending = true;
	private long imageQuality = 100L;
	private bool isReversed;
	private bool stateRestored;
	private bool usesCompression;
	private List<string> names = new List<string>();
	private bool showImages;
	private Dictionary<string, PdfResourceItem> resources;
	private bool isInteractive;
	private Hashtable cache = new Hashtable();
	private float scaleX = 1f;
	private float scaleY = 1f;
	private bool isOpen;
	private PdfBlendMode blendMode;
	private bool suppressLineCaps;
	private bool isLocked;
	private object tag;
	private RectangleF clipRegion;
	private RegistryKey registryKey;
	private string[] entryNames;
	private bool clipVisible;
	private RectangleF bounds;

	internal bool GetIsOpen()
	{
		return this.isOpen;
	}

	internal void SetIsOpen(bool value)
	{
		this.isOpen = value;
	}

	/// <summary>
	/// The key is opened read-only once and cached. OpenSubKey returns null when the key is absent,
	/// so the null check runs again on every later call.
	/// </summary>
	internal RegistryKey OpenRegistryKey()
	{
		if (this.registryKey == null)
		{
			this.registryKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\XPS Page Definition", false);
		}
		return this.registryKey;
	}

	/// <summary>
	/// Value names are lowercased and then sorted with the default string comparer. The array is
	/// built once per instance, so registry changes made afterwards are not seen.
	/// </summary>
	internal string[] GetValueNamesSorted()
	{
		if (this.entryNames == null)
		{
			System.Collections.Generic.List<string> valueNames = new System.Collections.Generic.List<string>();
			string[] array = this.OpenRegistryKey().GetValueNames();
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string text = array2[i];
				valueNames.Add(text.ToLower());
			}
			valueNames.Sort();
			this.entryNames = valueNames.ToArray();
			valueNames.Clear();
			valueNames = null;
		}
		return this.entryNames;
	}

	internal float GetScaleX()
	{
		return this.scaleX;
	}

	internal void SetScaleX(float value)
	{
		this.scaleX = value;
	}

	internal float GetScaleY()
	{
		return this.scaleY;
	}

	internal void SetScaleY(float value)
	{
		this.scaleY = value;
	}

	internal PdfBlendMode GetBlendMode()
	{
		return this.blendMode;
	}

	internal void SetBlendMode(PdfBlendMode value)
	{
		this.blendMode = value;
	}

	public PdfCanvas GetCanvas()
	{
		return this.pdfCanvas;
	}

	public Graphics GetGraphics()
	{
		return this.gdiGraphics;
	}

	internal RectangleF GetBounds()
	{
		return this.bounds;
	}

	internal void SetBounds(RectangleF value)
	{
		this.bounds = value;
	}

	/// <summary>
	/// The Transform getter of GDI+ returns a copy, so changing the returned matrix has no effect
	/// until it is passed back through SetTransform2.
	/// </summary>
	public System.Drawing.Drawing2D.Matrix GetTransform()
	{
		return this.GetGraphics().Transform;
	}

	/// <summary>
	/// Pending state is cleared before the new matrix is applied. The canvas transform is built
	/// from the matrix and the current page scale, and the marker and state sync are written before
	/// the canvas receives the new transform.
	/// </summary>
	public void SetTransform2(System.Drawing.Drawing2D.Matrix matrix)
	{
		this.ClearState();
		this.GetGraphics().Transform = matrix;
		ContextTransform transform = this.CreateScaledTransform(matrix, this.GetPageScale());
		this.GetCanvas().SetStateMarker(LanvoDex.Actions.PdfNamedAction.DecodeString("", 3));
		this.SyncSaveState();
		this.GetCanvas().SetContextTransform(transform);
	}

	public float GetPageScale()
	{
		return this.GetGraphics().PageScale;
	}

	/// <summary>
	/// The scale is applied twice: as the GDI+ PageScale and as a uniform scale on the canvas for
	/// both axes.
	/// </summary>
	public void SetPageScale(float scale)
	{
		this.GetGraphics().PageScale = scale;
		this.GetCanvas().SetStateMarker(LanvoDex.Actions.PdfNamedAction.DecodeString("", 3));
		this.SyncSaveState();
		this.GetCanvas().ScaleTransform(scale, scale);
	}

	public GraphicsUnit GetPageUnit()
	{
		return this.GetGraphics().PageUnit;
	}

	/// <summary>
	/// With the Display unit both factors stay at 1. For any other unit, one unit of the given kind
	/// is converted to pixels separately for each axis, and the canvas is scaled by those factors.
	/// </summary>
	public void SetPageUnit(GraphicsUnit unit)
	{
		this.GetGraphics().PageUnit = unit;
		float unitScaleX = 1f;
		float unitScaleY = 1f;
		if (unit != System.Drawing.GraphicsUnit.Display)
		{
			unitScaleX = this.GetUnitConvertor().ConvertUnits(unitScaleX, this.ToPdfGraphicsUnit(unit), PdfGraphicsUnit.Pixel);
			unitScaleY = this.GetPixelConvertor().ConvertUnits(unitScaleY, this.ToPdfGraphicsUnit(unit), PdfGraphicsUnit.Pixel);
		}
		this.GetCanvas().SetStateMarker(LanvoDex.Actions.PdfNamedAction.DecodeString("", 0));
		this.GetCanvas().ScaleTransform(unitScaleX, unitScaleY);
	}

	/// <summary>
	/// Built lazily from the wrapped Graphics, so the Graphics must be set before the first unit
	/// conversion.
	/// </summary>
	private PdfUnitConvertor GetUnitConvertor()
	{
		if (this.unitConvertor == null)
		{
			this.unitConvertor = new PdfUnitConvertor(this.GetGraphics());
		}
		return this.unitConvertor;
	}

	private PdfUnitConvertor GetPixelConvertor()
	{
		if (this.pixelConvertor == null)
		{
			this.pixelConvertor = new PdfUnitConvertor(this.GetGraphics());
		}
		return this.pixelConvertor;
	}

	public bool GetIsReversed()
	{
		return this.isReversed;
	}

	public void SetIsReversed(bool value)
	{
		this.isReversed = value;
	}

	internal bool GetUsesCompression()
	{
		return this.usesCompression;
	}

	/// <summary>
	/// Never returns null: a null list passed to a constructor is replaced by an empty one on first
	/// access.
	/// </summary>
	internal System.Collections.Generic.List<string> GetNames()
	{
		if (this.names == null)
		{
			this.names = new System.Collections.Generic.List<string>();
		}
		return this.names;
	}

	internal bool GetShowImages()
	{
		return this.showImages;
	}

	/// <summary>
	/// Like GetNames, this creates an empty dictionary on first access when none was given.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, PdfResourceItem> GetResources()
	{
		if (this.resources == null)
		{
			this.resources = new System.Collections.Generic.Dictionary<string, PdfResourceItem>();
		}
		return this.resources;
	}

	internal bool GetIsInteractive()
	{
		return this.isInteractive;
	}

	internal void SetIsInteractive(bool value)
	{
		this.isInteractive = value;
	}

	private PageContext GetPageContext()
	{
		return this.GetTag() as PageContext;
	}

	internal object GetTag()
	{
		return this.tag;
	}

	internal void SetTag(object value)
	{
		if (this.tag != value)
		{
			this.tag = value;
		}
	}

	private RectangleF GetClipRegion()
	{
		return this.clipRegion;
	}

	private void SetClipRegion(RectangleF value)
	{
		this.clipRegion = value;
	}

	/// <summary>
	/// The canvas state is saved before the GDI+ container begins, so both refer to the same point
	/// in the drawing. isRenderPending is set afterwards.
	/// </summary>
	public GraphicsContainer SaveGraphicsState()
	{
		this.ClearState();
		this.Dispose6();
		this.GetCanvas().SetStateMarker(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9));
		PdfGraphicsState state = this.GetCanvas().Save();
		GraphicsContainer graphicsContainer = this.GetGraphics().BeginContainer();
		this.savedStates[graphicsContainer] = state;
		this.isRenderPending = true;
		return graphicsContainer;
	}

	/// <summary>
	/// Works like SaveGraphicsState, but the GDI+ container also maps srcRect in the given unit
	/// onto dstRect. This method leaves isRenderPending unchanged.
	/// </summary>
	public GraphicsContainer BeginContainer2(RectangleF dstRect, RectangleF srcRect, GraphicsUnit unit)
	{
		this.ClearState();
		this.Dispose6();
		this.GetCanvas().SetStateMarker(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7));
		PdfGraphicsState state = this.GetCanvas().Save();
		GraphicsContainer graphicsContainer = this.GetGraphics().BeginContainer(dstRect, srcRect, unit);
		this.savedStates[graphicsContainer] = state;
		return graphicsContainer;
	}

	/// <summary>
	/// The Graphics is cleared, and the current clip bounds are painted on the canvas with a brush
	/// of the same colour. The brush is disposed in the finally block even if drawing throws.
	/// </summary>
	public void ClearCanvas(Color color)
	{
		this.GetGraphics().Clear(color);
		SolidBrush solidBrush = new SolidBrush(color);
		try
		{
			RectangleF[] array = new RectangleF[]
			{
				this.GetGraphics().ClipBounds
			};
			this.DrawRectangles(solidBrush, array);
		}
		finally
		{
			if (solidBrush != null)
			{
				solidBrush.Dispose();
			}
		}
	}

	/// <summary>
	/// Each drawing method follows this pattern: RestoreFontState before the canvas call and
	/// ResetPendingState after it.
	/// </summary>
	public void DrawArc2(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
		if (pen == null)
		{
			throw new System.ArgumentNullException("pen");
		}
		this.RestoreFontState();
		PdfPen pdfPen = this.ConvertPen(pen);
		this.GetCanvas().DrawArc(pdfPen, rect, startAngle, sweepAngle);
		this.ResetPendingState();
	}

	public void DrawBezierCurves(Pen pen, System.Drawing.PointF[] points)
	{
		if (pen == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
		}
		if (points == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
		}
		// Four points is the minimum: one start point plus one segment of two control points and
		// an end point.
		if (points.Length < 4)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16), LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
		}
		this.RestoreFontState();
		PdfPen pdfPen = this.ConvertPen(pen);
		int segmentLength = 3;
		int index = 0;
		PointF startPoint = points[index];
		index++;
		// After the start point, points are read in groups of three. With 7 points this draws 2
		// segments. With 6 points it draws 1 segment: index goes from 1 to 4, and 4+3 > 6 ends the
		// loop, so the last two points are not drawn.
		while (index + segmentLength <= points.Length)
		{
			PointF firstControl = points[index];
			index++;
			PointF secondControl = points[index];
			index++;
			PointF endPoint = points[index];
			index++;
			this.GetCanvas().DrawBezier(pdfPen, startPoint, firstControl, secondControl, endPoint);
			// Each segment's end point becomes the next segment's start, so the curves join into
			// one continuous line.
			startPoint = endPoint;
		}
		this.ResetPendingState();
	}

	/// <summary>
	/// The pen is converted and the points are passed straight to the canvas polygon call.
	/// </summary>
	public void DrawPolygon4(System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension, PdfFillMode fillMode)
	{
		if (pen == null)
		{
			throw new System.ArgumentNullException("pen");
		}
		PdfPen pdfPen = this.ConvertPen(pen);
		this.GetCanvas().DrawPolygon(pdfPen, points);
	}

	public void DrawCurveSegments(Pen pen, PointF[] points, PointF[] capPoints, int offset, int numberOfSegments, float tension)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// When IsInsidePolygon is true the points are joined with straight lines; otherwise a
		// cardinal spline is built with the given tension. The path is then drawn, followed by the
		// custom cap.
		bool flag = this.IsInsidePolygon(points);
		if (flag)
		{
			graphicsPath.AddLines(points);
		}
		else
		{
			graphicsPath.AddCurve(points, tension);
		}
		this.DrawPath2(pen, graphicsPath);
		this.DrawCustomCap(pen, points, capPoints, false);
	}

	public void DrawEllipse2(System.Drawing.Pen pen, RectangleF rect)
	{
		if (pen == null)
		{
			throw new System.ArgumentNullException("pen");
		}
		this.RestoreFontState();
		PdfPen pdfPen = this.ConvertPen(pen);
		this.GetCanvas().DrawEllipse(pdfPen, rect);
		this.ResetPendingState();
	}

	public void DrawImageRect(System.Drawing.Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit)
	{
		if (image == null)
		{
			throw new System.ArgumentNullException("image");
		}
		this.RestoreFontState();
		// The cast sets Quality only when the source is a Bitmap, which relies on FromImage
		// returning a PdfBitmap for bitmaps.
		PdfImage pdfImage = PdfImage.FromImage(image);
		if (image is Bitmap)
		{
			((PdfBitmap)pdfImage).Quality = this.imageQuality;
		}
		this.GetCanvas().DrawImage(pdfImage, destRect);
		this.ResetPendingState();
	}

	public void DrawImageParallelogram(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit)
	{
		if (image == null)
		{
			throw new System.ArgumentNullException("image");
		}
		// Exactly three points are required, one on each side of the check: in the GDI+ convention
		// they are the upper-left, upper-right and lower-left corners.
		if (destPoints.Length < 3)
		{
			throw new System.ArgumentOutOfRangeException("location", destPoints, "location");
		}
		if (destPoints.Length > 3)
		{
			throw new System.ArgumentOutOfRangeException("location", destPoints, "location");
		}
		this.RestoreFontState();
		PdfImage pdfImage = PdfImage.FromImage(image);
		if (image is Bitmap)
		{
			((PdfBitmap)pdfImage).Quality = this.imageQuality;
		}
		// Only an axis-aligned box is derived: x is the smaller of points 0 and 2, y is point 0,
		// width is point 1 minus point 0 in X, and height is point 2 minus point 0 in Y. For
		// (10,20), (110,20), (10,70) this gives x 10, y 20, width 100, height 50.
		RectangleF position = new RectangleF(Math.Min(destPoints[0].X, destPoints[2].X), destPoints[0].Y, destPoints[1].X - destPoints[0].X, destPoints[2].Y - destPoints[0].Y);
		this.GetCanvas().DrawImage(pdfImage, position);
		this.ResetPendingState();
	}
}
