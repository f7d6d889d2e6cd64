/*
 * Mirrors System.Drawing style drawing calls onto a PdfCanvas while keeping a GDI+ Graphics in
 * step, so that transforms, page scale, page units and containers mean the same thing on both
 * surfaces. Each drawing method checks its arguments, converts the GDI+ pen or image into its PDF
 * counterpart and forwards it to the canvas, mostly between BeginDrawing and EndDrawing. The
 * setters for transform, scale and unit change the Graphics property first and then push a
 * matching transform onto the canvas. Containers pair a saved canvas state with the GDI+ container
 * handle in savedStates. Registry value names, unit convertors and the font resource map are built
 * lazily and cached.
 */
using System.Drawing;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Resources;
using Microsoft.Win32;
using LanvoDex.Actions;
using LanvoDex.Graphics;


internal partial class PdfGraphicsAdapter : IDisposable
{
	/// <summary>
	/// Each thread gets its own copy of this field, so it is left without an initializer, which
	/// would run for only one thread.
	/// </summary>
	[ThreadStatic]
	private static Image sharedImage;

	private PdfCanvas canvas;

	private bool brushDirty = true;

	private Graphics drawingGraphics;

	private Transform2 pageTransform;

	private bool clipChanged;

	private PdfUnitConvertor pixelConvertor;

	private PdfUnitConvertor pointConvertor;

	/// <summary>
	/// Maps each GraphicsContainer returned by BeginContainer2 or BeginClippedContainer to the
	/// canvas state saved just before it was opened.
	/// </summary>
	private Hashtable savedStates = new Hashtable();

	private PdfGraphicsState graphicsState;

	/// <summary>
	/// Starts true and is set true again by BeginContainer2; BeginClippedContainer leaves it
	/// unchanged.
	/// </summary>
	private bool hasPendingSave = true;

	/// <summary>
	/// Quality given to every PdfBitmap made in the image drawing methods; the constructor taking a
	/// quality can override the default of 100.
	/// </summary>
	private long imageQuality = 100L;

	private bool isEnabled;

	private bool isLocked;

	private bool isBuffered;

	private bool isCached;

	private bool isClipped;

	private PdfBlendMode blendMode;

	private bool isReady;

	private bool isDirty;

	private List<string> pendingNames = new List<string>();

	private Dictionary<string, FontResource2> resourceMap;

	private bool isTransparent;

	private float scaleX = 1f;

	private float scaleY = 1f;

	private object userData;

	private Hashtable fontNameCache = new Hashtable();

	private RectangleF clipBounds;

	private RegistryKey registryKey;

	private string[] cachedNames;

	private bool clipVisible;

	private RectangleF pageBounds;

	internal bool IsClipped() => isClipped;

	internal void IsClipped(bool value)
	{
		isClipped = value;
	}

	internal RegistryKey OpenRegistryKey()
	{
		int stringIndex = 9;
		// The key is opened read-only under LocalMachine on the first call, and later calls get
		// back that same key object.
		if (registryKey == null)
		{
			registryKey = Registry.LocalMachine.OpenSubKey(PdfNamedAction.DecryptString("", stringIndex), writable: false);
		}
		return registryKey;
	}

	internal string[] LoadValueNames()
	{
		// Built only once, so registry values added after the first call are not seen. Names are
		// lowercased and sorted with the default string comparer.
		if (cachedNames == null)
		{
			List<string> list = new List<string>();
			string[] valueNames = OpenRegistryKey().GetValueNames();
			string[] array = valueNames;
			foreach (string text in array)
			{
				list.Add(text.ToLower());
			}
			valueNames = null;
			list.Sort();
			cachedNames = list.ToArray();
			list.Clear();
			list = null;
		}
		return cachedNames;
	}

	internal float ScaleX()
	{
		return scaleX;
	}

	internal void ScaleX(float value)
	{
		scaleX = value;
	}

	internal float ScaleY()
	{
		return scaleY;
	}

	internal void ScaleY(float value)
	{
		scaleY = value;
	}

	internal PdfBlendMode BlendMode()
	{
		return blendMode;
	}

	internal void BlendMode(PdfBlendMode value)
	{
		blendMode = value;
	}

	public PdfCanvas Canvas()
	{
		return canvas;
	}

	public Graphics Graphics()
	{
		return drawingGraphics;
	}

	internal RectangleF PageBounds()
	{
		return pageBounds;
	}

	internal void PageBounds(RectangleF value)
	{
		pageBounds = value;
	}

	public Matrix Transform()
	{
		return Graphics().Transform;
	}

	/// <summary>
	/// ResetState runs before the GDI+ transform changes. The canvas matrix is built from the new
	/// matrix together with the current page scale, and it is applied only after SyncGraphicsState.
	/// </summary>
	public void Transform(Matrix matrix)
	{
		int stringIndex = 5;
		ResetState();
		Graphics().Transform = matrix;
		Transform2 pwblend = BuildScaledTransform(matrix, PageScale());
		Canvas().ShowText(PdfNamedAction.DecryptString("", stringIndex));
		SyncGraphicsState();
		Canvas().ApplyMatrix(pwblend);
	}

	public float PageScale()
	{
		return Graphics().PageScale;
	}

	/// <summary>
	/// One scale value is applied to both axes on the canvas, the same way GDI+ PageScale scales
	/// uniformly.
	/// </summary>
	public void PageScale(float value)
	{
		int stringIndex = 19;
		Graphics().PageScale = value;
		Canvas().ShowText(PdfNamedAction.DecryptString("", stringIndex));
		SyncGraphicsState();
		Canvas().ScaleTransform(value, value);
	}

	public GraphicsUnit PageUnit()
	{
		return Graphics().PageUnit;
	}

	public void PageUnit(GraphicsUnit unit)
	{
		int stringIndex = 19;
		Graphics().PageUnit = unit;
		float sx = 1f;
		float sy = 1f;
		// Display keeps a scale of 1 on both axes. Any other unit converts one unit into pixels,
		// with sx going through the pixel convertor and sy through the point convertor.
		if (unit != GraphicsUnit.Display)
		{
			sx = PixelConvertor().ConvertUnits(sx, ToPdfGraphicsUnit(unit), PdfGraphicsUnit.Pixel);
			sy = PointConvertor().ConvertUnits(sy, ToPdfGraphicsUnit(unit), PdfGraphicsUnit.Pixel);
		}
		Canvas().ShowText(PdfNamedAction.DecryptString("", stringIndex));
		Canvas().ScaleTransform(sx, sy);
	}

	/// <summary>
	/// Created lazily from Graphics(), so it must not be called before a Graphics is available; the
	/// point convertor below follows the same rule.
	/// </summary>
	private PdfUnitConvertor PixelConvertor()
	{
		if (pixelConvertor == null)
		{
			pixelConvertor = new PdfUnitConvertor(Graphics());
		}
		return pixelConvertor;
	}

	private PdfUnitConvertor PointConvertor()
	{
		if (pointConvertor == null)
		{
			pointConvertor = new PdfUnitConvertor(Graphics());
		}
		return pointConvertor;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public void IsEnabled(bool value)
	{
		isEnabled = value;
	}

	internal bool IsBuffered()
	{
		return isBuffered;
	}

	/// <summary>
	/// Recreates the list when a constructor stored null from its iccProfiles argument.
	/// </summary>
	internal List<string> PendingNames()
	{
		if (pendingNames == null)
		{
			pendingNames = new List<string>();
		}
		return pendingNames;
	}

	internal bool IsCached()
	{
		return isCached;
	}

	internal Dictionary<string, FontResource2> ResourceMap()
	{
		if (resourceMap == null)
		{
			resourceMap = new Dictionary<string, FontResource2>();
		}
		return resourceMap;
	}

	internal bool IsTransparent()
	{
		return isTransparent;
	}

	internal void IsTransparent(bool value)
	{
		isTransparent = value;
	}

	/// <summary>
	/// Returns null whenever the user data is not an ItemCollection2.
	/// </summary>
	private ItemCollection2 OwnerContext()
	{
		return UserData() as ItemCollection2;
	}

	internal object UserData()
	{
		return userData;
	}

	internal void UserData(object value)
	{
		// Assigning the same reference again returns early without rewriting the field.
		if (userData == value)
		{
			return;
		}
		userData = value;
	}

	private RectangleF ClipBounds()
	{
		return clipBounds;
	}

	private void ClipBounds(RectangleF value)
	{
		clipBounds = value;
	}

	/// <summary>
	/// Every longer constructor chains back to this one, so the null check on the canvas always
	/// runs first.
	/// </summary>
	public PdfGraphicsAdapter(PdfCanvas pdfGraphics)
	{
		int stringIndex = 16;
		if (pdfGraphics == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		canvas = pdfGraphics;
	}

	public PdfGraphicsAdapter(PdfCanvas pdfGraphics, long imageQuality, bool colorSpaceInversion)
		: this(pdfGraphics)
	{
		this.imageQuality = imageQuality;
		// The colorSpaceInversion argument is stored in isBuffered, and shading in a later
		// overload is stored in isCached.
		isBuffered = colorSpaceInversion;
	}

	public PdfGraphicsAdapter(PdfCanvas pdfGraphics, long imageQuality, bool colorSpaceInversion, List<string> iccProfiles)
		: this(pdfGraphics, imageQuality, colorSpaceInversion)
	{
		pendingNames = iccProfiles;
	}

	public PdfGraphicsAdapter(PdfCanvas pdfGraphics, long imageQuality, bool colorSpaceInversion, List<string> iccProfiles, bool shading)
		: this(pdfGraphics, imageQuality, colorSpaceInversion, iccProfiles)
	{
		isCached = shading;
	}

	public PdfGraphicsAdapter(PdfCanvas pdfGraphics, long imageQuality, bool colorSpaceInversion, List<string> iccProfiles, bool shading, Dictionary<string, FontResource2> profileDataHashtable)
		: this(pdfGraphics, imageQuality, colorSpaceInversion, iccProfiles, shading)
	{
		// A null dictionary here is replaced by an empty one the first time ResourceMap() is
		// called.
		resourceMap = profileDataHashtable;
	}

	/// <summary>
	/// Canvas state is saved before the GDI+ container opens. The returned container is then the
	/// key for finding that PDF state when the container is ended.
	/// </summary>
	public GraphicsContainer BeginContainer2()
	{
		int stringIndex = 0;
		ResetState();
		Dispose2();
		Canvas().ShowText(PdfNamedAction.DecryptString("", stringIndex));
		PdfGraphicsState graphicsStateGDIP = Canvas().Save();
		GraphicsContainer graphicsContainer = Graphics().BeginContainer();
		savedStates[graphicsContainer] = graphicsStateGDIP;
		hasPendingSave = true;
		return graphicsContainer;
	}

	/// <summary>
	/// Same sequence as BeginContainer2, but GDI+ maps srcrect onto dstrect in the given unit, and
	/// hasPendingSave is not touched.
	/// </summary>
	public GraphicsContainer BeginClippedContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit)
	{
		int stringIndex = 15;
		ResetState();
		Dispose2();
		Canvas().ShowText(PdfNamedAction.DecryptString("", stringIndex));
		PdfGraphicsState graphicsStateGDIP = Canvas().Save();
		GraphicsContainer graphicsContainer = Graphics().BeginContainer(dstrect, srcrect, unit);
		savedStates[graphicsContainer] = graphicsStateGDIP;
		return graphicsContainer;
	}

	/// <summary>
	/// Clears the GDI+ surface, then paints the current clip bounds on the PDF side with a solid
	/// brush of the same colour. The brush is disposed even if the fill throws.
	/// </summary>
	public void FillBackground(Color color)
	{
		Graphics().Clear(color);
		Brush brush = new SolidBrush(color);
		try
		{
			FillRectangles(brush, new RectangleF[] { Graphics().ClipBounds });
		}
		finally
		{
			if (brush != null)
			{
				brush.Dispose();
			}
		}
	}

	public void DrawArc2(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
		int stringIndex = 9;
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		BeginDrawing();
		PdfPen pdfPen = ConvertPen(pen);
		Canvas().DrawArc(pdfPen, rect, startAngle, sweepAngle);
		EndDrawing();
	}

	/// <summary>
	/// The first point starts the path, and each following group of three points (two control
	/// points and an end point) makes one segment, with each end point becoming the next start.
	/// With 7 points num goes 1, 4, 7 and two segments are drawn. With 8 points the check 7+3&lt;=8
	/// fails, so point 7 is left undrawn.
	/// </summary>
	public void DrawBezierPath(Pen pen, PointF[] points)
	{
		int stringIndex = 0;
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		if (points.Length < 4)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", stringIndex), PdfNamedAction.DecryptString("", stringIndex));
		}
		BeginDrawing();
		PdfPen pdfPen = ConvertPen(pen);
		int step = 3;
		int num = 0;
		PointF cpStartPoint = points[num++];
		while (num + step <= points.Length)
		{
			PointF firstControlPoint = points[num++];
			PointF secondControlPoint = points[num++];
			PointF pointF = points[num++];
			Canvas().DrawBezier(pdfPen, cpStartPoint, firstControlPoint, secondControlPoint, pointF);
			cpStartPoint = pointF;
		}
		EndDrawing();
	}

	/// <summary>
	/// Converts the pen and hands the points to the canvas polygon call, which outlines the shape
	/// with that pen.
	/// </summary>
	public void FillPolygon(Pen pen, PointF[] points, float tension, PdfFillMode fillMode)
	{
		int stringIndex = 3;
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		PdfPen pdfPen = ConvertPen(pen);
		Canvas().DrawPolygon(pdfPen, points);
	}

	/// <summary>
	/// Only the image-space points feed the path: straight segments when the polygon has crossing
	/// edges, otherwise a smoothed curve with the given tension. Line caps are then drawn from both
	/// point sets.
	/// </summary>
	public void DrawCurve(Pen pen, PointF[] boundaryPointsImage, PointF[] boundaryPointsCanvas, int boundaryPointsStart, int boundaryPointsLength, float tension)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		bool hasCrossing = PolygonHasEdgeCrossing(boundaryPointsImage);
		if (hasCrossing)
		{
			graphicsPath.AddLines(boundaryPointsImage);
		}
		else
		{
			graphicsPath.AddCurve(boundaryPointsImage, tension);
		}
		DrawPath2(pen, graphicsPath);
		DrawLineCap(pen, boundaryPointsImage, boundaryPointsCanvas, false);
	}

	public void DrawEllipse2(Pen pen, RectangleF rect)
	{
		int stringIndex = 9;
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		BeginDrawing();
		PdfPen pdfPen = ConvertPen(pen);
		Canvas().DrawEllipse(pdfPen, rect);
		EndDrawing();
	}

	public void DrawImageRegion(Image sourceImage, RectangleF destinationRect, RectangleF sourceRect, GraphicsUnit unit)
	{
		int stringIndex = 11;
		if (sourceImage == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		BeginDrawing();
		// A Bitmap source gets the adapter's quality; other image types are drawn without it. The
		// whole image is stretched into destinationRect.
		PdfImage image = PdfImage.FromImage(sourceImage);
		if (sourceImage is Bitmap)
		{
			(image as PdfBitmap).Quality = imageQuality;
		}
		Canvas().DrawImage(image, destinationRect);
		EndDrawing();
	}

	public void DrawImageParallelogram(Image sourceImage, PointF[] destinationPoints, RectangleF sourceRect, GraphicsUnit unit)
	{
		int stringIndex = 11;
		if (sourceImage == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringIndex));
		}
		// Exactly three points are accepted, read as upper-left, upper-right and lower-left, as in
		// GDI+ parallelogram drawing.
		if (destinationPoints.Length < 3 || destinationPoints.Length > 3)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", stringIndex), destinationPoints, PdfNamedAction.DecryptString("", stringIndex));
		}
		BeginDrawing();
		PdfImage image = PdfImage.FromImage(sourceImage);
		if (sourceImage is Bitmap)
		{
			(image as PdfBitmap).Quality = imageQuality;
		}
		// Builds an axis-aligned rectangle from the three points, so any skew or rotation they
		// describe is not reproduced. For example, (10,20), (110,20), (10,70) give x = min(10,10)
		// = 10, y = 20, width = 110-10 = 100 and height = 70-20 = 50.
		float num = Math.Min(destinationPoints[0].X, destinationPoints[2].X);
		float y = destinationPoints[0].Y;
		float width = destinationPoints[1].X - destinationPoints[0].X;
		float height = destinationPoints[2].Y - destinationPoints[0].Y;
		RectangleF rectangleF = new RectangleF(num, y, width, height);
		Canvas().DrawImage(image, rectangleF);
		EndDrawing();
	}
}
