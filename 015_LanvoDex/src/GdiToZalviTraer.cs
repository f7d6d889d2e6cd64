using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using LanvoDex.Graphics;

internal partial class GdiToZalviTraer : IDisposable
{
	#region Static fields

	[ThreadStatic]
	private static Image measureBitmap;

	#endregion

	#region Fields

	private PdfCanvas canvas;
	private Graphics gdiGraphics;
	private Transform2 currentTransformState;
	private bool clipChanged;
	private bool enableTracking = true;

	private PdfUnitConvertor xConvertor;
	private PdfUnitConvertor yConvertor;

	private Hashtable savedStates = new Hashtable();
	private PdfGraphicsState baseState;
	private bool isContainerOpen = true;
	private long imageQuality = 100L;

	private bool isEnabled;
	private bool isDirty;
	private bool useCache;
	private List<string> filterNames = new List<string>();
	private bool useRaster;
	private Dictionary<string, EmbeddedFont> resourceCache;
	private bool isSuspended;
	private Hashtable fontPathCache = new Hashtable();

	private float scaleX = 1f;
	private float scaleY = 1f;

	private bool isBuffered;
	private PdfBlendMode blendMode;
	private bool compoundDrawing;
	private bool isReady;
	private object owner;
	private RectangleF cachedBounds;
	private RegistryKey registryKey;
	private string[] names;
	private bool clipVisible;
	private RectangleF bounds;

	#endregion

	#region Ctors

	public GdiToZalviTraer(PdfCanvas canvas)
	{
		// Verify argument.
		if(canvas == null) 
			throw new ArgumentNullException("canvas");
		this.canvas = canvas;
	}

	public GdiToZalviTraer(PdfCanvas canvas, long compressionQuality, bool compressed) : this(canvas)
	{
		imageQuality = compressionQuality;
		useCache = compressed;
	}

	public GdiToZalviTraer(PdfCanvas canvas, long compressionQuality, bool compressed, List<string> fonts):
		this(canvas, compressionQuality, compressed)
	{
		filterNames = fonts;
	}

	public GdiToZalviTraer(PdfCanvas canvas, long compressionQuality, bool compressed, List<string> fonts, bool isEMF):
		this(canvas, compressionQuality, compressed, fonts)
	{
		useRaster = isEMF;
	}

	public GdiToZalviTraer(PdfCanvas canvas, long compressionQuality, bool compressed, List<string> fonts, bool isEMF, Dictionary<string, EmbeddedFont> graphicsModesDictionary):
		this(canvas, compressionQuality, compressed, fonts, isEMF)
	{
		resourceCache = graphicsModesDictionary;
	}

	#endregion

	#region Methods
	/// <summary>
	/// Saves the state of the <see cref="GdiToZalviTraer">GdiToZalviTraer</see> .
	/// </summary>
	/// <returns>
	/// A <see cref="GraphicsContainer">GraphicsContainer</see> .
	/// </returns>
	public GraphicsContainer BeginContainer2()
	{
		Reset();
		MarkDisposed();
		GetCanvas().WriteComment("");
		PdfGraphicsState state = GetCanvas().Save();
		GraphicsContainer container = GetGraphics().BeginContainer();
		savedStates[container] = state;
		isContainerOpen = true;

		return container;
	}

	/// <summary>
	/// Saves the state of the <see cref="Graphics">Graphics</see> and identifies the saved
	/// state with a <see cref="GraphicsContainer">GraphicsContainer</see> .
	/// </summary>
	/// <param name="dstrect">
	/// A <see cref="RectangleF">RectangleF</see> structure that, along with <paramref name="srcrect" />
	/// , specifies the portions of the current <see cref="Graphics">Graphics</see> to save.
	/// </param>
	/// <param name="srcrect">
	/// A <see cref="RectangleF">RectangleF</see> structure that, along with <paramref name="dstrect" />
	/// , specifies the portions of the current <see cref="Graphics">Graphics</see> to save
	/// </param>
	/// <param name="unit">
	/// A member of the <see cref="GraphicsUnit">GraphicsUnit</see> enumeration that
	/// specifies the unit of measure for <paramref name="srcrect" /> and <paramref name="dstrect" />
	/// .
	/// </param>
	/// <returns>
	/// A GraphicsContainer that represents the state of the <see cref="Graphics">Graphics</see> at the moment the method was called.
	/// </returns>
	public GraphicsContainer BeginClippedContainer
		(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit)
	{
		Reset();
		MarkDisposed();
		GetCanvas().WriteComment("");
		PdfGraphicsState state = GetCanvas().Save();
		GraphicsContainer container = GetGraphics().BeginContainer
			(dstrect, srcrect, unit);
		savedStates[container] = state;
		return container;
	}

	public void ClearWith(Color color)
	{
		GetGraphics().Clear(color);
		Brush backBrush = new SolidBrush(color);
		try
		{
			FillRectangles(backBrush, new RectangleF[] { GetGraphics().ClipBounds });
		}
		finally
		{
			if (backBrush != null)
				backBrush.Dispose();
		}
	}

	/// <summary>
	/// Draws an arc representing a portion of an ellipse specified by a
	/// <see cref="RectangleF" /> structure.
	/// </summary>
	/// <param name="pen">
	///     A <see cref="Pen" /> that determines the color, width, and style of the arc.
	/// </param>
	/// <param name="rect">
	///     A <see cref="RectangleF" /> structure that represents the
	///     bounding rectangle that defines the ellipse from which the
	///     arc is drawn
	/// </param>
	/// <param name="startAngle">
	///     The angle measured in degrees clockwise from the x-axis to the
	///     starting point of the arc.
	/// </param>
	/// <param name="sweepAngle">
	///     The angle measured in degrees clockwise from the x-axis to the
	///     ending point of the arc.
	/// </param>
	public void DrawArc2
		(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
		// Verify arguments.
		if(pen == null)
			throw new ArgumentNullException("pen");

		FlushPending();

		// Create a PDF pen from the passed .NET pen.
		PdfPen wfPen = ToPdfPen(pen);

		// Draw arc.
		GetCanvas().DrawArc(wfPen, rect, startAngle, sweepAngle);

		ClearPendingState();
	}

	/// <summary>
	/// Draws a cubic Bézier curve defined by the <see cref="PointF" />
	/// structures specified in an array. The first point specifies the
	/// starting point for the curve, the second and the third point specify
	/// the two control points of the curve, and the fourth point
	/// specifies the ending point of the curve.
	/// </summary>
	/// <param name="pen">
	///     A <see cref="Pen" /> that determines the color, width, and style of the curve.
	/// </param>
	/// <param name="points">
	///     An array of <see cref="PointF" /> structures whose first element
	///     specifies the starting point of the curve, second and third
	///     specify the control points and the fourth specifies the
	///     ending point.
	/// </param>
	public void DrawBezierCurve(Pen pen, PointF[] points)
	{
		// Verify arguments.
		if(pen == null)
			throw new ArgumentNullException("pen");
		if(points == null)
			throw new ArgumentNullException("points");
		if(points.Length < 4)
			throw new ArgumentException("points", "points");

		FlushPending();
		
		// Create a PDF pen from the passed .NET pen.
		PdfPen wfPen = ToPdfPen(pen);

		// Draw bezier.
		int lengthI = 3;
		int iPoint = 0;
		PointF currP = points[iPoint];
		iPoint++;
		while(iPoint + lengthI <= points.Length)
		{
			PointF nextP1 = points[iPoint];
			iPoint++;
			PointF nextP2 = points[iPoint];
			iPoint++;
			PointF endP = points[iPoint];
			iPoint++;
			GetCanvas().DrawBezier(wfPen, currP, nextP1, nextP2, endP);
			currP = endP;
		}

		ClearPendingState();
	}

	/// <summary>
	/// Draws a closed polygon defined by an array of <see cref="PointF" />
	/// structures.
	/// </summary>
	/// <param name="pen">
	///     <see cref="Pen" /> that determines the color, width, and style of the curve.
	/// </param>
	/// <param name="points">
	///     An array of <see cref="PointF" /> structures that represent the
	///     vertices of the polygon to draw.
	/// </param>
	public void DrawPolygon3(Pen pen, PointF[] points, float tension, PdfFillMode fillMode)
	{
		// Verify arguments.
		if(pen == null)
			throw new ArgumentNullException("pen");

		// Draw polygon.
		PdfPen wfPen = ToPdfPen(pen);
		GetCanvas().DrawPolygon(wfPen, points);
	}

	/// <summary>
	/// Draws a curve through the specified points with the specified tension,
	/// or straight lines when the points intersect themselves, followed by the
	/// caps of the pen.
	/// </summary>
	/// <param name="pen">
	///     <see cref="Pen" /> that determines the color, width, and style of the curve.
	/// </param>
	/// <param name="points">
	///     An array of <see cref="PointF" /> structures that the curve passes through.
	/// </param>
	/// <param name="capPoints">The points used to draw the caps.</param>
	/// <param name="offset"></param>
	/// <param name="numberOfSegments"></param>
	/// <param name="tension">A value greater than or equal to 0.0F that specifies the tension of the curve.</param>
	public void DrawPath3(Pen pen, PointF[] points, PointF[] capPoints, int offset, int numberOfSegments, float tension)
	{
		GraphicsPath path = new GraphicsPath();
		bool isSelfIntersecting = IsSelfIntersecting(points);
		if (isSelfIntersecting)
		{
			path.AddLines(points);
		}
		else
		{
			path.AddCurve(points, tension);
		}
		
		this.DrawPathWithPen(pen, path);
		this.DrawArrowCap(pen, points, capPoints, false);
	}

	/// <summary>
	/// Draws an ellipse specified by a bounding rectangle and a pen
	/// </summary>
	/// <param name="pen">
	///     A <see cref="Pen" /> used to determine its stroke color,
	///     line style and stroke width.
	/// </param>
	/// <param name="rect">
	///     A <see cref="RectangleF" /> structure that represents the
	///     bounding rectangle that defines the ellipse
	/// </param>
	public void DrawEllipse2(Pen pen, RectangleF rect)
	{
		// Verify arguments.
		if(pen == null)
			throw new ArgumentNullException("pen");

		FlushPending();
		
		// Create a PDF pen from the passed .NET pen.
		PdfPen wfPen = ToPdfPen(pen);

		// Draw ellipse.
		GetCanvas().DrawEllipse(wfPen, rect);

		ClearPendingState();
	}

	/// <summary>
	/// Draws the specified image at the specified location and with the specified size.
	/// </summary>
	/// <param name="image">
	/// The Image object to draw.
	/// </param>
	/// <param name="srcRect">A <see cref="RectangleF"/> structure that specifies the portion of the <paramref name="image"/> to draw. The default unit is pixels.</param>
	/// <param name="destRect">A <see cref="RectangleF"/> structure that specifies the location and size of the drawn image. The default unit is pixels.</param>
	/// <param name="unit"></param>
	public void DrawImage2(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit unit)
	{
		// Verify arguments.
		if (image == null)
			throw new ArgumentNullException("image");

		FlushPending();

		// Create a PDF image from the passed .NET image.
		PdfImage wfImage;

		wfImage = PdfImage.FromImage(image);

		if (image is Bitmap)
			(wfImage as PdfBitmap).Quality = imageQuality;

		GetCanvas().DrawImage(wfImage, destRect);

		ClearPendingState();
	}

	public void DrawImageParallelogram(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit unit)
	{
		if (image == null)
			throw new ArgumentNullException("image");
		if (destPoints.Length > 3)
		{
			throw new ArgumentOutOfRangeException("destPoints", destPoints, "destPoints");
		}

		if (destPoints.Length >= 0)
		{
			FlushPending();

			// Create a PDF image from the passed .NET image.
			PdfImage wfImage = null;
			
			wfImage = PdfImage.FromImage(image);
			
			if (image is Bitmap)
				(wfImage as PdfBitmap).Quality = imageQuality;

			float minX = Math.Min(destPoints[0].X,destPoints[2].X);
			float minY = destPoints[0].Y;
			float width = destPoints[1].X - destPoints[0].X;
			float height = destPoints[2].Y - destPoints[0].Y;
			RectangleF destRect = new RectangleF(minX, minY, width, height);
			GetCanvas().DrawImage(wfImage, destRect);

			ClearPendingState();
		}
	}

	#endregion Methods

	#region Accessors

	internal bool GetBuffered()
	{
		return isBuffered;
	}

	internal void SetBuffered(bool value)
	{
		isBuffered = value;
	}

	/// <summary>
	/// Gets the <see cref="Microsoft.Win32.RegistryKey">registry key</see> storing
	/// the TrueType fonts allowed to be embedded to the PDF.
	/// </summary>
	internal RegistryKey GetSettingsKey()
	{
		if(registryKey == null)
		{
			int stringId = 240;
			registryKey = Registry.LocalMachine.OpenSubKey(Res.GetString(stringId), false);
		}
		return registryKey;
	}

	/// <summary>
	/// Gets the sorted, lower-cased names of TrueType fonts allowed to be embedded to the PDF.
	/// </summary>
	/// <returns></returns>
	internal string[] GetSortedValueNames()
	{
		if(names == null)
		{
			List<string> fontsList = new List<string>();
			string[] opensans = GetSettingsKey().GetValueNames();
			foreach(string value in opensans)
			{
				fontsList.Add(value.ToLower());
			}
			fontsList.Sort();
			names = fontsList.ToArray();
			fontsList.Clear();
			fontsList = null;
		}
		return names;
	}

	internal float GetScaleX()
	{
		return scaleX;
	}

	internal void SetScaleX(float value)
	{
		scaleX = value;
	}

	internal float GetScaleY()
	{
		return scaleY;
	}

	internal void SetScaleY(float value)
	{
		scaleY = value;
	}

	internal PdfBlendMode GetBlendMode()
	{
		return blendMode;
	}

	internal void SetBlendMode(PdfBlendMode value)
	{
		blendMode = value;
	}

	/// <summary>
	/// Gets the <see cref="PdfCanvas">PdfCanvas</see> object associated with this instance.
	/// </summary>
	public PdfCanvas GetCanvas()
	{
		return canvas;
	}

	/// <summary>
	/// Gets the <see cref="Graphics">Graphics</see> object associated with this
	/// <see cref="GdiToZalviTraer">GdiToZalviTraer</see> instance.
	/// </summary>
	public Graphics GetGraphics()
	{
		return gdiGraphics;
	}

	internal RectangleF GetBounds()
	{
		return bounds;
	}

	internal void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	/// <summary>
	/// Gets the <see cref="Matrix">transform matrix</see> for
	/// this <see cref="GdiToZalviTraer">GdiToZalviTraer</see> instance.
	/// </summary>
	public Matrix GetTransform()
	{
		return GetGraphics().Transform;
	}

	/// <summary>
	/// Sets the <see cref="Matrix">transform matrix</see> and applies it to the PDF canvas.
	/// </summary>
	public void SetTransform(Matrix value)
	{
		Reset();
		GetGraphics().Transform = value;
		Transform2 pdfMatrix = BuildScaledFlippedMatrix(value, GetPageScale());
		GetCanvas().WriteComment("");
		SyncGraphicsState();
		GetCanvas().Concatenate(pdfMatrix);
	}

	/// <summary>
	/// Gets the scaling between world units and page units.
	/// </summary>
	public float GetPageScale()
	{
		return GetGraphics().PageScale;
	}

	/// <summary>
	/// Sets the scaling between world units and page units and scales the PDF canvas.
	/// </summary>
	public void SetPageScale(float value)
	{
		GetGraphics().PageScale = value;
		GetCanvas().WriteComment("");
		SyncGraphicsState();
		GetCanvas().ScaleTransform(value, value);
	}

	/// <summary>
	/// Gets the unit of measure used for page coordinates.
	/// </summary>
	public GraphicsUnit GetPageUnit()
	{
		return GetGraphics().PageUnit;
	}

	/// <summary>
	/// Sets the unit of measure used for page coordinates and scales the PDF canvas.
	/// </summary>
	public void SetPageUnit(GraphicsUnit value)
	{
		GetGraphics().PageUnit = value;
		float scaleX = 1.0f;
		float scaleY = 1.0f;
		if(value != GraphicsUnit.Display)
		{
			scaleX = GetXConvertor().ConvertUnits(scaleX, ConvertGraphicsUnit(value), PdfGraphicsUnit.Pixel);
			scaleY = GetYConvertor().ConvertUnits(scaleY, ConvertGraphicsUnit(value), PdfGraphicsUnit.Pixel);
		}
		GetCanvas().WriteComment("");
		GetCanvas().ScaleTransform(scaleX, scaleY);
	}

	/// <summary>
	/// Gets the <see cref="PdfUnitConvertor">PdfUnitConvertor</see> allowing unit
	/// conversion between the <see cref="Graphics">Graphics</see> unit of measure
	/// and the PDF unit of measure.
	/// </summary>
	private PdfUnitConvertor GetXConvertor()
	{
		if(xConvertor == null)
		{
			xConvertor = new PdfUnitConvertor(GetGraphics());
		}
		return xConvertor;
	}

	private PdfUnitConvertor GetYConvertor()
	{
		if(yConvertor == null)
		{
			yConvertor = new PdfUnitConvertor(GetGraphics());
		}
		return yConvertor;
	}

	public bool GetEnabled()
	{
		return isEnabled;
	}

	public void SetEnabled(bool value)
	{
		isEnabled = value;
	}

	internal bool GetUseCache()
	{
		return useCache;
	}

	internal List<string> GetFilterNames()
	{
		if(filterNames == null)
		{
			filterNames = new List<string>();
		}
		return filterNames;
	}

	internal bool GetUseRaster()
	{
		return useRaster;
	}

	internal Dictionary<string, EmbeddedFont> GetResourceCache()
	{
		if(resourceCache ==  null)
		{
			resourceCache = new Dictionary<string, EmbeddedFont>();
		}
		return resourceCache;
	}

	internal bool GetSuspended()
	{
		return isSuspended;
	}

	internal void SetSuspended(bool value)
	{
		isSuspended = value;
	}

	private IntervalCollection GetPageObject()
	{
		return GetOwner() as IntervalCollection;
	}

	internal object GetOwner()
	{
		return owner;
	}

	internal void SetOwner(object value)
	{
		if (owner != value)
		{
			owner = value;
		}
	}

	private RectangleF GetCachedBounds()
	{
		return cachedBounds;
	}

	private void SetCachedBounds(RectangleF value)
	{
		cachedBounds = value;
	}

	#endregion Accessors
}
