/*
 * Mirrors drawing calls made against a System.Drawing Graphics onto a PdfCanvas: setters for
 * transform, page scale and page unit first update the Graphics object and then emit the matching
 * operation on the canvas. Drawing methods validate their arguments, call FlushPendingRedraw,
 * convert the GDI+ pen or image to its PDF counterpart, draw on the canvas and finish with
 * ClearState. Container methods save the canvas state and store it in a Hashtable keyed by the
 * GraphicsContainer that GDI+ returns. Unit convertors, the pending-name list, the resource map
 * and the registry settings are created lazily on first access and then reused.
 */
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


internal partial class PdfGraphicsAdapter : IDisposable
{
	/// <summary>
	/// ThreadStatic gives each thread its own copy of this field, so a value stored on one thread
	/// is null when read on another.
	/// </summary>
	[ThreadStatic]
	private static Image threadImage;
	private PdfCanvas canvas;
	private Graphics graphics;
	private PageTransform pageTransform;
	private bool stateChanged;
	private PdfUnitConvertor horizontalConvertor;
	private PdfUnitConvertor verticalConvertor;
	private PdfGraphicsState graphicsState;
	private bool isTransformed;
	private bool redrawPending;
	private bool isCompressed;
	private bool hasResources;
	private Dictionary<string, CachedFontEntry> resourceMap;
	private bool isClipped;
	private bool isDrawing;
	private PdfBlendMode blendMode;
	private bool clipChanged;
	private bool transformChanged;
	private object tag;
	private RectangleF savedBounds;
	private Microsoft.Win32.RegistryKey settingsKey;
	private string[] settingsNames;
	private bool boundsSet;
	private RectangleF bounds;

	public PdfCanvas GetCanvas()
	{
		return canvas;
	}

	public Graphics GetGraphics()
	{
		return graphics;
	}

	internal RectangleF GetBounds()
	{
		return bounds;
	}

	internal void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	public Matrix GetTransform()
	{
		return GetGraphics().Transform;
	}

	/// <summary>
	/// Steps are ordered: state is reset, the GDI+ transform is replaced, and the canvas transform
	/// is built from the same matrix and the current page scale before SyncState runs and the
	/// canvas receives it.
	/// </summary>
	public void SetTransform2(Matrix value)
	{
		ResetState();
		GetGraphics().Transform = value;
		PageTransform transform = CreateFlippedScaledMatrix(value, GetPageScale());
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("", 18));
		SyncState();
		GetCanvas().asya(transform);
	}

	public float GetPageScale()
	{
		return GetGraphics().PageScale;
	}

	/// <summary>
	/// The same factor is used on both axes, so a value of 2 scales the canvas by 2 horizontally
	/// and 2 vertically.
	/// </summary>
	public void SetPageScale(float value)
	{
		GetGraphics().PageScale = value;
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("", 18));
		SyncState();
		GetCanvas().ScaleTransform(value, value);
	}

	public GraphicsUnit GetPageUnit()
	{
		return GetGraphics().PageUnit;
	}

	/// <summary>
	/// For Display the factors stay at 1, leaving the canvas scale unchanged; for other units each
	/// axis is scaled by the pixel size of one unit of the new value, as computed by its own
	/// convertor.
	/// </summary>
	public void SetPageUnit(GraphicsUnit value)
	{
		GetGraphics().PageUnit = value;
		float num = 1f;
		float num2 = 1f;
		if (value != GraphicsUnit.Display)
		{
			num = GetHorizontalConvertor().ConvertUnits(num, ConvertGraphicsUnit(value), PdfGraphicsUnit.Pixel);
			num2 = GetVerticalConvertor().ConvertUnits(num2, ConvertGraphicsUnit(value), PdfGraphicsUnit.Pixel);
		}
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("", 10));
		GetCanvas().ScaleTransform(num, num2);
	}

	/// <summary>
	/// The horizontal and vertical convertors are separate instances, each built from the current
	/// Graphics on first use and kept afterwards.
	/// </summary>
	private PdfUnitConvertor GetHorizontalConvertor()
	{
		if (horizontalConvertor == null)
		{
			horizontalConvertor = new PdfUnitConvertor(GetGraphics());
		}
		return horizontalConvertor;
	}

	private PdfUnitConvertor GetVerticalConvertor()
	{
		if (verticalConvertor == null)
		{
			verticalConvertor = new PdfUnitConvertor(GetGraphics());
		}
		return verticalConvertor;
	}

	public bool GetIsTransformed()
	{
		return isTransformed;
	}

	public void SetIsTransformed(bool value)
	{
		isTransformed = value;
	}

	internal bool GetIsCompressed()
	{
		return isCompressed;
	}

	private bool firstUse = true;

	/// <summary>
	/// Holds the canvas state saved when each GraphicsContainer was begun, keyed by that container.
	/// </summary>
	private Hashtable containerStates = new Hashtable();

	private bool containerStarted = true;

	/// <summary>
	/// Quality applied to every Bitmap image drawn; 100 unless a constructor supplies another
	/// value.
	/// </summary>
	private long imageQuality = 100L;

	private List<string> pendingNames = new List<string>();

	private Hashtable stateTable = new Hashtable();

	/// <summary>
	/// The null guard is needed because the list-taking constructors may store a null list; a fresh
	/// empty list then replaces it.
	/// </summary>
	internal List<string> GetPendingNames()
	{
		if (pendingNames == null)
		{
			pendingNames = new List<string>();
		}
		return pendingNames;
	}

	internal bool GetHasResources()
	{
		return hasResources;
	}

	/// <summary>
	/// As with the pending names, a null map passed to the constructor is replaced by an empty one
	/// on first access.
	/// </summary>
	internal Dictionary<string, CachedFontEntry> GetResourceMap()
	{
		if (resourceMap == null)
		{
			resourceMap = new Dictionary<string, CachedFontEntry>();
		}
		return resourceMap;
	}

	internal bool GetIsClipped()
	{
		return isClipped;
	}

	internal void SetIsClipped(bool value)
	{
		isClipped = value;
	}

	/// <summary>
	/// Yields null when the tag is unset or holds an object of any other type.
	/// </summary>
	private TextRegionCollection GetTextRegions()
	{
		return GetTag() as TextRegionCollection;
	}

	internal object GetTag()
	{
		return tag;
	}

	/// <summary>
	/// Assigning the reference already held returns early without touching the field.
	/// </summary>
	internal void SetTag(object value)
	{
		if (tag == value)
		{
			return;
		}
		tag = value;
	}

	private RectangleF GetSavedBounds()
	{
		return savedBounds;
	}

	private void SetSavedBounds(RectangleF value)
	{
		savedBounds = value;
	}

	internal bool GetIsDrawing()
	{
		return isDrawing;
	}

	internal void SetIsDrawing(bool value)
	{
		isDrawing = value;
	}

	/// <summary>
	/// The subkey is opened read-only under LocalMachine and cached; if it does not exist
	/// OpenSubKey returns null, so nothing is cached and the open is retried on the next call.
	/// </summary>
	internal Microsoft.Win32.RegistryKey GetSettingsKey()
	{
		if (settingsKey == null)
		{
			settingsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(LanvoDex.Actions.PdfNamedAction.b("", 6), false);
		}
		return settingsKey;
	}

	/// <summary>
	/// Value names are lowercased and sorted once, then cached, so values added to the key later
	/// are not reflected in the array.
	/// </summary>
	internal string[] GetSettingsNames()
	{
		if (settingsNames == null)
		{
			List<string> list = new List<string>();
			string[] valueNames = GetSettingsKey().GetValueNames();
			foreach (string text in valueNames)
			{
				list.Add(text.ToLower());
			}
			list.Sort();
			settingsNames = list.ToArray();
			list.Clear();
		}
		return settingsNames;
	}

	internal float GetHorizontalScale()
	{
		return horizontalScale;
	}

	internal void SetHorizontalScale(float value)
	{
		horizontalScale = value;
	}

	internal float GetVerticalScale()
	{
		return verticalScale;
	}

	internal void SetVerticalScale(float value)
	{
		verticalScale = value;
	}

	internal PdfBlendMode GetBlendMode()
	{
		return blendMode;
	}

	internal void SetBlendMode(PdfBlendMode value)
	{
		blendMode = value;
	}

	private float horizontalScale = 1f;

	private float verticalScale = 1f;

	/// <summary>
	/// Every longer constructor chains down to this one, so the null check on the canvas applies to
	/// all of them; each overload adds exactly one setting on top of the shorter one.
	/// </summary>
	public PdfGraphicsAdapter(PdfCanvas canvas)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		this.canvas = canvas;
	}

	public PdfGraphicsAdapter(PdfCanvas canvas, long quality, bool compressed)
		: this(canvas)
	{
		imageQuality = quality;
		isCompressed = compressed;
	}

	public PdfGraphicsAdapter(PdfCanvas canvas, long quality, bool compressed, List<string> names)
		: this(canvas, quality, compressed)
	{
		pendingNames = names;
	}

	public PdfGraphicsAdapter(PdfCanvas canvas, long quality, bool compressed, List<string> names, bool resources)
		: this(canvas, quality, compressed, names)
	{
		hasResources = resources;
	}

	public PdfGraphicsAdapter(PdfCanvas canvas, long quality, bool compressed, List<string> names, bool resources, Dictionary<string, CachedFontEntry> fonts)
		: this(canvas, quality, compressed, names, resources)
	{
		resourceMap = fonts;
	}

	/// <summary>
	/// The canvas state is saved before the GDI+ container opens, so the matching end call can look
	/// up and restore exactly this state.
	/// </summary>
	public GraphicsContainer BeginContainer2()
	{
		ResetState();
		MarkTransformDirty();
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("", 18));
		PdfGraphicsState state = GetCanvas().Save();
		GraphicsContainer container = GetGraphics().BeginContainer();
		containerStates[container] = state;
		containerStarted = true;
		return container;
	}

	public GraphicsContainer BeginContainerRegion(RectangleF dstRect, RectangleF srcRect, GraphicsUnit unit)
	{
		ResetState();
		MarkTransformDirty();
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("", 16));
		PdfGraphicsState state = GetCanvas().Save();
		GraphicsContainer container = GetGraphics().BeginContainer(dstRect, srcRect, unit);
		containerStates[container] = state;
		return container;
	}

	/// <summary>
	/// The GDI+ surface is cleared first, then the current clip bounds are filled on the canvas
	/// with a solid brush of the same colour; the brush is disposed when the fill completes.
	/// </summary>
	public void ClearCanvas(Color color)
	{
		GetGraphics().Clear(color);
		using (Brush brush = new SolidBrush(color))
		{
			RectangleF[] rects = new RectangleF[] { GetGraphics().ClipBounds };
			FillRectangles(brush, rects);
		}
	}

	/// <summary>
	/// Follows the drawing pattern shared by the shape methods: flush pending redraw, convert the
	/// pen, draw, then clear state.
	/// </summary>
	public void DrawArcShape(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		FlushPendingRedraw();
		PdfPen pdfPen = ConvertPen(pen);
		GetCanvas().DrawArc(pdfPen, rect, startAngle, sweepAngle);
		ClearState();
	}

	/// <summary>
	/// Points are consumed as a start point followed by groups of three, and each segment's end
	/// becomes the next start; with 7 points that gives segments 0–3 and 3–6. Trailing points that
	/// do not complete a group are not drawn, so with 5 points only segment 0–3 is drawn.
	/// </summary>
	public void DrawBezierPath(Pen pen, PointF[] points)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		if (points == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		if (points.Length < 4)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		FlushPendingRedraw();
		PdfPen pdfPen = ConvertPen(pen);
		int pointsPerSegment = 3;
		int index = 0;
		PointF start = points[index];
		index++;
		while (index + pointsPerSegment <= points.Length)
		{
			PointF control1 = points[index];
			index++;
			PointF control2 = points[index];
			index++;
			PointF end = points[index];
			index++;
			GetCanvas().DrawBezier(pdfPen, start, control1, control2, end);
			start = end;
		}
		ClearState();
	}

	/// <summary>
	/// Only the polygon outline is drawn with the converted pen; unlike the other shape methods, no
	/// flush or state clearing happens around the call.
	/// </summary>
	public void FillPolygon(Pen pen, PointF[] points, float tension, PdfFillMode fillMode)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		PdfPen pdfPen = ConvertPen(pen);
		GetCanvas().DrawPolygon(pdfPen, points);
	}

	/// <summary>
	/// When IsInsidePolygon reports true the points are joined by straight lines; otherwise a
	/// cardinal spline with the given tension is used. Line ends are then drawn separately from the
	/// cap points.
	/// </summary>
	public void DrawCurvePath(Pen pen, PointF[] points, PointF[] capPoints, int offset, int numberOfSegments, float tension)
	{
		GraphicsPath path = new GraphicsPath();
		bool inside = IsInsidePolygon(points);
		if (inside)
		{
			path.AddLines(points);
		}
		else
		{
			path.AddCurve(points, tension);
		}
		DrawPathShape(pen, path);
		DrawLineEnds(pen, points, capPoints, false);
	}

	public void DrawEllipseShape(Pen pen, RectangleF rect)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		FlushPendingRedraw();
		PdfPen pdfPen = ConvertPen(pen);
		GetCanvas().DrawEllipse(pdfPen, rect);
		ClearState();
	}

	public void DrawImageRegion(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit)
	{
		if (image == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		FlushPendingRedraw();
		// The cast to PdfBitmap relies on FromImage returning that type for a Bitmap source.
		PdfImage pdfImage = PdfImage.FromImage(image);
		if (image is Bitmap)
		{
			(pdfImage as PdfBitmap).Quality = imageQuality;
		}
		GetCanvas().DrawImage(pdfImage, destRect);
		ClearState();
	}

	/// <summary>
	/// More than three destination points are rejected.
	/// </summary>
	public void DrawImagePoints(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit)
	{
		if (image == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		if (destPoints.Length > 3)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 6), destPoints, LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		FlushPendingRedraw();
		PdfImage pdfImage = PdfImage.FromImage(image);
		if (image is Bitmap)
		{
			(pdfImage as PdfBitmap).Quality = imageQuality;
		}
		// The rectangle comes from three corner points: x is the smaller X of points 0 and 2, y
		// comes from point 0, width from point 1 minus point 0, and height from point 2 minus
		// point 0. For (10,20), (110,20), (10,80) this gives x 10, y 20, width 100, height 60.
		float x = Math.Min(destPoints[0].X, destPoints[2].X);
		float y = destPoints[0].Y;
		float width = destPoints[1].X - destPoints[0].X;
		float height = destPoints[2].Y - destPoints[0].Y;
		RectangleF rect = new RectangleF(x, y, width, height);
		GetCanvas().DrawImage(pdfImage, rect);
		ClearState();
	}
}
