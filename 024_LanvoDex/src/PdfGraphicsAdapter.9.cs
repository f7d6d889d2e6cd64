/*
 * Mirrors drawing calls onto a GDI+ Graphics and a LanvoDex PdfCanvas, so one sequence of calls
 * drives both outputs. Page setters (transform, page scale, page unit) change the Graphics first
 * and then apply a matching transform to the canvas. Stroke and image methods check their
 * arguments, call ProcessPendingRefresh, convert the GDI+ pen or image to its PDF type, draw on
 * the canvas and finish with ResetState2. Container methods save the canvas state and store it
 * under the GraphicsContainer returned to the caller. The registry key, its sorted value names,
 * the unit convertors, the name list and the resource cache are created on first use and then
 * kept.
 */
using System;
using LanvoDex;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : global::System.IDisposable
{
	/// <summary>
	/// ThreadStatic gives each thread its own copy, shared by every adapter on that thread.
	/// </summary>
	[global::System.ThreadStatic]
	private static global::System.Drawing.Image cachedImage;

	private global::LanvoDex.Graphics.PdfCanvas canvas;

	private global::System.Drawing.Graphics graphics;

	private TransformMatrix transform;

	private bool isDisposed;

	private bool needsSync = true;

	private global::LanvoDex.Graphics.PdfUnitConvertor horizontalConvertor;

	private global::LanvoDex.Graphics.PdfUnitConvertor verticalConvertor;

	/// <summary>
	/// Maps each GraphicsContainer handed out by the container methods to the canvas state saved
	/// just before that container began.
	/// </summary>
	private global::System.Collections.Hashtable containerStates = new global::System.Collections.Hashtable();

	private global::LanvoDex.Graphics.PdfGraphicsState savedState;

	private bool hasContainer = true;

	private long imageQuality = 100L;

	private bool autoScale;

	private bool refreshPending;

	private bool useCompression;

	private global::System.Collections.Generic.List<string> nameList = new global::System.Collections.Generic.List<string>();

	private bool isCached;

	/// <summary>
	/// Null until first requested, unless the six-argument constructor supplies a dictionary, which
	/// is then used as it is.
	/// </summary>
	private global::System.Collections.Generic.Dictionary<string, CachedFont> resourceCache;

	private bool initialized;

	private global::System.Collections.Hashtable savedStates = new global::System.Collections.Hashtable();

	private float horizontalScale = 1f;

	private float verticalScale = 1f;

	private bool hidden;

	private global::LanvoDex.Graphics.PdfBlendMode blendMode;

	private bool isClipSet;

	private bool isPathClip;

	private object contextTag;

	private global::System.Drawing.RectangleF lastRect;

	private global::Microsoft.Win32.RegistryKey registryKey;

	private string[] sortedValueNames;

	private bool isRegistryRead;

	private global::System.Drawing.RectangleF bounds;

	internal bool GetHidden()
	{
		return hidden;
	}

	internal void SetHidden(bool value)
	{
		hidden = value;
	}

	/// <summary>
	/// Opens the key under LocalMachine read-only (the false argument) on the first call and
	/// returns the same instance afterwards.
	/// </summary>
	internal global::Microsoft.Win32.RegistryKey LoadRegistryKey()
	{
		if (registryKey == null)
		{
			registryKey = global::Microsoft.Win32.Registry.LocalMachine.OpenSubKey(global::LanvoDex.Actions.PdfNamedAction.b("", 5), false);
		}
		return registryKey;
	}

	/// <summary>
	/// Built once and cached, so value names added to the key later are not seen. Names are
	/// lower-cased before sorting, so a list read as "B", "a" becomes "a", "b". Names that differ
	/// only in case end up as adjacent duplicates, and an empty key yields a cached empty array.
	/// </summary>
	internal string[] GetSortedValueNames()
	{
		if (sortedValueNames == null)
		{
			global::System.Collections.Generic.List<string> list = new global::System.Collections.Generic.List<string>();
			string[] valueNames = LoadRegistryKey().GetValueNames();
			foreach (string value in valueNames)
			{
				list.Add(value.ToLower());
			}
			list.Sort();
			sortedValueNames = list.ToArray();
			list.Clear();
		}
		return sortedValueNames;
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

	internal global::LanvoDex.Graphics.PdfBlendMode GetBlendMode()
	{
		return blendMode;
	}

	internal void SetBlendMode(global::LanvoDex.Graphics.PdfBlendMode value)
	{
		blendMode = value;
	}

	public global::LanvoDex.Graphics.PdfCanvas GetCanvas()
	{
		return canvas;
	}

	public global::System.Drawing.Graphics GetGraphics()
	{
		return graphics;
	}

	internal global::System.Drawing.RectangleF GetBounds()
	{
		return bounds;
	}

	internal void SetBounds(global::System.Drawing.RectangleF value)
	{
		bounds = value;
	}

	/// <summary>
	/// The GDI+ Transform getter returns a copy, so changing the returned Matrix alters neither the
	/// Graphics nor the canvas; call SetTransform to apply it.
	/// </summary>
	public global::System.Drawing.Drawing2D.Matrix GetTransform()
	{
		return GetGraphics().Transform;
	}

	/// <summary>
	/// Order matters: the Graphics gets the new matrix first, then CreateFlipMatrix combines it
	/// with the current page scale, and that result goes to the canvas only after SyncGraphicsState
	/// has run.
	/// </summary>
	public void SetTransform(global::System.Drawing.Drawing2D.Matrix value)
	{
		ResetState();
		GetGraphics().Transform = value;
		TransformMatrix value2 = CreateFlipMatrix(value, GetPageScale());
		GetCanvas().awyh(global::LanvoDex.Actions.PdfNamedAction.b("", 12));
		SyncGraphicsState();
		GetCanvas().awyg(value2);
	}

	public float GetPageScale()
	{
		return GetGraphics().PageScale;
	}

	/// <summary>
	/// The same factor is used for the Graphics page scale and as a uniform x and y scale on the
	/// canvas.
	/// </summary>
	public void SetPageScale(float value)
	{
		GetGraphics().PageScale = value;
		GetCanvas().awyh(global::LanvoDex.Actions.PdfNamedAction.b("", 16));
		SyncGraphicsState();
		GetCanvas().ScaleTransform(value, value);
	}

	public global::System.Drawing.GraphicsUnit GetPageUnit()
	{
		return GetGraphics().PageUnit;
	}

	/// <summary>
	/// For Display the canvas scale stays 1 by 1. For any other unit, each axis gets the size of
	/// one unit of that kind in pixels, taken from its own convertor, so canvas coordinates stretch
	/// by that factor.
	/// </summary>
	public void SetPageUnit(global::System.Drawing.GraphicsUnit value)
	{
		GetGraphics().PageUnit = value;
		float width = 1f;
		float height = 1f;
		if (value != global::System.Drawing.GraphicsUnit.Display)
		{
			width = GetHorizontalConvertor().ConvertUnits(width, ConvertGraphicsUnit(value), global::LanvoDex.Graphics.PdfGraphicsUnit.Pixel);
			height = GetVerticalConvertor().ConvertUnits(height, ConvertGraphicsUnit(value), global::LanvoDex.Graphics.PdfGraphicsUnit.Pixel);
		}
		GetCanvas().awyh(global::LanvoDex.Actions.PdfNamedAction.b("", 19));
		GetCanvas().ScaleTransform(width, height);
	}

	/// <summary>
	/// Both convertors are built from the same Graphics on first use and kept, so they reflect the
	/// Graphics present at that time.
	/// </summary>
	private global::LanvoDex.Graphics.PdfUnitConvertor GetHorizontalConvertor()
	{
		if (horizontalConvertor == null)
		{
			horizontalConvertor = new global::LanvoDex.Graphics.PdfUnitConvertor(GetGraphics());
		}
		return horizontalConvertor;
	}

	private global::LanvoDex.Graphics.PdfUnitConvertor GetVerticalConvertor()
	{
		if (verticalConvertor == null)
		{
			verticalConvertor = new global::LanvoDex.Graphics.PdfUnitConvertor(GetGraphics());
		}
		return verticalConvertor;
	}

	public bool GetAutoScale()
	{
		return autoScale;
	}

	public void SetAutoScale(bool value)
	{
		autoScale = value;
	}

	internal bool GetUseCompression()
	{
		return useCompression;
	}

	/// <summary>
	/// Recreates the list if a constructor stored a null one, so callers always receive a list.
	/// </summary>
	internal global::System.Collections.Generic.List<string> GetNameList()
	{
		if (nameList == null)
		{
			nameList = new global::System.Collections.Generic.List<string>();
		}
		return nameList;
	}

	internal bool IsCached()
	{
		return isCached;
	}

	internal global::System.Collections.Generic.Dictionary<string, CachedFont> GetResourceCache()
	{
		if (resourceCache == null)
		{
			resourceCache = new global::System.Collections.Generic.Dictionary<string, CachedFont>();
		}
		return resourceCache;
	}

	internal bool GetInitialized()
	{
		return initialized;
	}

	internal void SetInitialized(bool value)
	{
		initialized = value;
	}

	/// <summary>
	/// Returns null when the context tag is unset or is not a PenStore.
	/// </summary>
	private PenStore GetPenStore()
	{
		return GetContextTag() as PenStore;
	}

	internal object GetContextTag()
	{
		return contextTag;
	}

	/// <summary>
	/// The object comparison is by reference, so passing the current tag again changes nothing.
	/// </summary>
	internal void SetContextTag(object value)
	{
		if (contextTag != value)
		{
			contextTag = value;
		}
	}

	private global::System.Drawing.RectangleF GetLastRect()
	{
		return lastRect;
	}

	private void SetLastRect(global::System.Drawing.RectangleF value)
	{
		lastRect = value;
	}

	/// <summary>
	/// Every other constructor chains to this one, so a null canvas is always rejected before any
	/// other field is set.
	/// </summary>
	public PdfGraphicsAdapter(global::LanvoDex.Graphics.PdfCanvas canvas)
	{
		int num = 1;
		if (canvas == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		this.canvas = canvas;
	}

	public PdfGraphicsAdapter(global::LanvoDex.Graphics.PdfCanvas canvas, long imageQuality, bool useCompression)
		: this(canvas)
	{
		this.imageQuality = imageQuality;
		this.useCompression = useCompression;
	}

	/// <summary>
	/// The supplied list replaces the default empty list; if null is passed, GetNameList creates a
	/// new one later.
	/// </summary>
	public PdfGraphicsAdapter(global::LanvoDex.Graphics.PdfCanvas canvas, long imageQuality, bool useCompression, global::System.Collections.Generic.List<string> nameList)
		: this(canvas, imageQuality, useCompression)
	{
		this.nameList = nameList;
	}

	public PdfGraphicsAdapter(global::LanvoDex.Graphics.PdfCanvas canvas, long imageQuality, bool useCompression, global::System.Collections.Generic.List<string> nameList, bool isCached)
		: this(canvas, imageQuality, useCompression, nameList)
	{
		this.isCached = isCached;
	}

	public PdfGraphicsAdapter(global::LanvoDex.Graphics.PdfCanvas canvas, long imageQuality, bool useCompression, global::System.Collections.Generic.List<string> nameList, bool isCached, global::System.Collections.Generic.Dictionary<string, CachedFont> resourceCache)
		: this(canvas, imageQuality, useCompression, nameList, isCached)
	{
		this.resourceCache = resourceCache;
	}

	/// <summary>
	/// The canvas state is saved before the GDI+ container begins, and the pair is recorded under
	/// the returned container so the caller can later refer to both with one handle.
	/// </summary>
	public global::System.Drawing.Drawing2D.GraphicsContainer BeginGraphicsContainer()
	{
		ResetState();
		MarkDisposed();
		GetCanvas().awyh(global::LanvoDex.Actions.PdfNamedAction.b("", 9));
		global::LanvoDex.Graphics.PdfGraphicsState value = GetCanvas().Save();
		global::System.Drawing.Drawing2D.GraphicsContainer value2 = GetGraphics().BeginContainer();
		containerStates[value2] = value;
		hasContainer = true;
		return value2;
	}

	public global::System.Drawing.Drawing2D.GraphicsContainer BeginContainer2(global::System.Drawing.RectangleF dstRect, global::System.Drawing.RectangleF srcRect, global::System.Drawing.GraphicsUnit unit)
	{
		ResetState();
		MarkDisposed();
		GetCanvas().awyh(global::LanvoDex.Actions.PdfNamedAction.b("", 14));
		global::LanvoDex.Graphics.PdfGraphicsState value = GetCanvas().Save();
		global::System.Drawing.Drawing2D.GraphicsContainer value2 = GetGraphics().BeginContainer(dstRect, srcRect, unit);
		containerStates[value2] = value;
		return value2;
	}

	/// <summary>
	/// Clears the GDI+ surface, then paints the current clip bounds on the canvas with a solid
	/// brush of the same colour; the using block disposes the brush after the fill.
	/// </summary>
	public void ClearWithColor(global::System.Drawing.Color color)
	{
		GetGraphics().Clear(color);
		using (global::System.Drawing.Brush brush = new global::System.Drawing.SolidBrush(color))
		{
			global::System.Drawing.RectangleF[] array = new global::System.Drawing.RectangleF[1];
			array[0] = GetGraphics().ClipBounds;
			FillRectangles(brush, array);
		}
	}

	public void DrawArc2(global::System.Drawing.Pen pen, global::System.Drawing.RectangleF rect, float startAngle, float sweepAngle)
	{
		if (pen == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		ProcessPendingRefresh();
		global::LanvoDex.Graphics.PdfPen pdfPen = ToPdfPen(pen);
		GetCanvas().DrawArc(pdfPen, rect, startAngle, sweepAngle);
		ResetState2();
	}

	/// <summary>
	/// The first point starts the chain and each curve then takes three more points, the last of
	/// which starts the next curve. With 7 points, index goes 1, 4, 7, giving curves 0-1-2-3 and
	/// 3-4-5-6 before the check 10 &lt;= 7 fails. With 5 points only 0-1-2-3 is drawn and point 4
	/// is left over.
	/// </summary>
	public void DrawBezierCurves(global::System.Drawing.Pen pen, global::System.Drawing.PointF[] points)
	{
		if (pen == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		if (points == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		// Four points are the minimum for one cubic Bezier segment.
		if (points.Length < 4)
		{
			throw new global::System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		ProcessPendingRefresh();
		global::LanvoDex.Graphics.PdfPen pdfPen = ToPdfPen(pen);
		int step = 3;
		int index = 0;
		global::System.Drawing.PointF pointF = points[index];
		index++;
		while (index + step <= points.Length)
		{
			global::System.Drawing.PointF pointF2 = points[index];
			index++;
			global::System.Drawing.PointF pointF3 = points[index];
			index++;
			global::System.Drawing.PointF p = points[index];
			index++;
			GetCanvas().DrawBezier(pdfPen, pointF, pointF2, pointF3, p);
			pointF = p;
		}
		ResetState2();
	}

	public void DrawPolygon3(global::System.Drawing.Pen pen, global::System.Drawing.PointF[] points, float tension, global::LanvoDex.Graphics.PdfFillMode fillMode)
	{
		if (pen == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		global::LanvoDex.Graphics.PdfPen pdfPen = ToPdfPen(pen);
		GetCanvas().DrawPolygon(pdfPen, points);
	}

	/// <summary>
	/// IsPointInPolygon on the points decides whether they are joined by straight lines or by a
	/// curve of the given tension. The path is then stroked through DrawPath2, and DrawLineEnd is
	/// called with false for the end points.
	/// </summary>
	public void DrawPath(global::System.Drawing.Pen pen, global::System.Drawing.PointF[] points, global::System.Drawing.PointF[] endPoints, int offset, int count, float tension)
	{
		global::System.Drawing.Drawing2D.GraphicsPath graphicsPath = new global::System.Drawing.Drawing2D.GraphicsPath();
		bool flag = IsPointInPolygon(points);
		if (flag)
		{
			graphicsPath.AddLines(points);
		}
		else
		{
			graphicsPath.AddCurve(points, tension);
		}
		DrawPath2(pen, graphicsPath);
		DrawLineEnd(pen, points, endPoints, false);
	}

	public void DrawEllipse2(global::System.Drawing.Pen pen, global::System.Drawing.RectangleF rect)
	{
		if (pen == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		ProcessPendingRefresh();
		global::LanvoDex.Graphics.PdfPen pdfPen = ToPdfPen(pen);
		GetCanvas().DrawEllipse(pdfPen, rect);
		ResetState2();
	}

	/// <summary>
	/// Only destRect reaches the canvas, so the whole image is scaled into that rectangle.
	/// </summary>
	public void DrawImage2(global::System.Drawing.Image image, global::System.Drawing.RectangleF destRect, global::System.Drawing.RectangleF srcRect, global::System.Drawing.GraphicsUnit srcUnit)
	{
		if (image == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		ProcessPendingRefresh();
		global::LanvoDex.Graphics.PdfImage pdfImage = global::LanvoDex.Graphics.PdfImage.FromImage(image);
		// Only Bitmap sources get the quality value, which defaults to 100 unless a constructor
		// set it.
		if (image is global::System.Drawing.Bitmap)
		{
			(pdfImage as global::LanvoDex.Graphics.PdfBitmap).Quality = imageQuality;
		}
		GetCanvas().DrawImage(pdfImage, destRect);
		ResetState2();
	}

	/// <summary>
	/// Exactly three points are accepted: upper-left, upper-right and lower-left of the target.
	/// </summary>
	public void DrawImageParallelogram(global::System.Drawing.Image image, global::System.Drawing.PointF[] destPoints, global::System.Drawing.RectangleF srcRect, global::System.Drawing.GraphicsUnit srcUnit)
	{
		if (image == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		if (destPoints.Length < 3 || destPoints.Length > 3)
		{
			throw new global::System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 7), destPoints, LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		ProcessPendingRefresh();
		global::LanvoDex.Graphics.PdfImage pdfImage = global::LanvoDex.Graphics.PdfImage.FromImage(image);
		if (image is global::System.Drawing.Bitmap)
		{
			(pdfImage as global::LanvoDex.Graphics.PdfBitmap).Quality = imageQuality;
		}
		// Only an axis-aligned rectangle is kept. Example: points (10,20), (110,20) and (10,70)
		// give x 10, y 20, width 110-10 = 100 and height 70-20 = 50, so any skew or rotation in
		// the points is dropped.
		float num2 = global::System.Math.Min(destPoints[0].X, destPoints[2].X);
		float y = destPoints[0].Y;
		float width = destPoints[1].X - destPoints[0].X;
		float height = destPoints[2].Y - destPoints[0].Y;
		global::System.Drawing.RectangleF destRect = new global::System.Drawing.RectangleF(num2, y, width, height);
		GetCanvas().DrawImage(pdfImage, destRect);
		ResetState2();
	}
}
