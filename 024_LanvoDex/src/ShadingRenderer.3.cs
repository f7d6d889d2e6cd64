/*
 * Builds Windows GDI+ output for axial (type 2) and radial (type 3) PDF shadings from a shading
 * dictionary and the color space of its pattern resource. Construction copies the Background,
 * Coords, Domain, Function, ShadingType and Extend entries into fields, and every later call reads
 * those fields. The entries then reach one of three outputs: a Brush from CreateBrush, an
 * ImageState element list from CreatePattern, or a direct fill of the current clip from Render.
 * All color sampling goes through ConvertComponetToColor, which runs the shading functions at an
 * input value and maps the result to an opaque Color. Render and the Fill methods draw on
 * m_graphics, which only the first constructor sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

/// <summary>
/// Renders axial and radial shadings.
/// </summary>
internal class ShadingRenderer
{
	#region Variables
	/// <summary>
	/// ShadingType value for axial shadings in the PDF shading dictionary, used as a switch case in
	/// CreatePattern, CreateBrush and Render.
	/// </summary>
	private const int		AxialShading = 2;
	/// <summary>
	/// ShadingType value for radial shadings, chosen by the same three switches.
	/// </summary>
	private const int		RadialShading = 3;
	/// <summary>
	/// Upper bound on the number of ellipses and surround colors that GetRadialStepCount allows for
	/// one radial brush.
	/// </summary>
	private const int		MaxRadialSteps = 14400;

	private Graphics		m_graphics;
	/// <summary>
	/// Re-read from the dictionary each time a public entry point runs, so the switch always uses
	/// the current entry.
	/// </summary>
	private PdfNumber		m_shadingType;
	private PdfDictionary	m_shadingDictionary;
	/// <summary>
	/// Two numbers [t0 t1] giving the function input range; when it is absent, most methods use
	/// 0..1 but CreateRadialPattern and CreateAxialPattern fall back to 0..0.
	/// </summary>
	private PdfArray		m_domain = null;
	/// <summary>
	/// Axial shadings hold x0 y0 x1 y1 here; radial shadings hold x0 y0 r0 x1 y1 r1, and methods
	/// index into it on that basis.
	/// </summary>
	private PdfArray		m_coords = null;
	private PDFColorSpace	m_patternResourceColorSpace;
	private IVisibility		m_background = null;
	/// <summary>
	/// Holds either one function that returns all color components, or one function per component,
	/// as built in Constructor.
	/// </summary>
	private PDFFunction[]	m_function = null;
	/// <summary>
	/// Expected to be an array of two booleans, for extending past the start and past the end.
	/// </summary>
	private IVisibility		m_extend = null;
	private bool			m_enabled = false;
	#endregion

	#region Constructor
	/// <summary>Creates a new instance of the ShadingRenderer class with the specified shading dictionary.</summary>
	/// <param name="graphics">Graphics instance</param>
	/// <param name="patternDictionary">Shading dictionary</param>
	/// <param name="patternResourceColorSpace">Pattern color space</param>
	internal ShadingRenderer(Graphics graphics, PdfDictionary patternDictionary, PDFColorSpace patternResourceColorSpace)
	{
		// This constructor keeps the Graphics target, so instances made with it can use Render.
		m_graphics = graphics;
		m_shadingDictionary = patternDictionary;
		m_patternResourceColorSpace = patternResourceColorSpace;

		Constructor();
	}

	/// <summary>
	/// Leaves m_graphics null, so an instance built this way suits CreateBrush and CreatePattern
	/// but not Render.
	/// </summary>
	internal ShadingRenderer(PdfDictionary patternDictionary, PDFColorSpace patternResourceColorSpace, bool enabled)
	{
		m_shadingDictionary = patternDictionary;
		m_patternResourceColorSpace = patternResourceColorSpace;
		Enabled = enabled;

		Constructor();
	}
	#endregion

	#region AddtionalProperty
	/// <summary>
	/// Reads the six-number CTM entry (a b c d e f) from the dictionary as a GDI+ backend matrix;
	/// CreateAxialPattern multiplies it into the axis transform.
	/// </summary>
	internal ColorValue5 RenderTransform
	{
		get
		{
			if (m_shadingDictionary != null && m_shadingDictionary.Contains("CTM"))
			{
				PdfArray ctm = PdfDocumentWriter.Dereference(m_shadingDictionary["CTM"]) as PdfArray;
				return LayerFactory.CreateBackendFromBounds(
					((PdfNumber)ctm[0]).FloatValue,
					((PdfNumber)ctm[1]).FloatValue,
					((PdfNumber)ctm[2]).FloatValue,
					((PdfNumber)ctm[3]).FloatValue,
					((PdfNumber)ctm[4]).FloatValue,
					((PdfNumber)ctm[5]).FloatValue,
					ViewLayer.LayerType.GDIPlus
					);
			}
			// No CTM entry gives the identity matrix, so the axis is left unchanged by this
			// factor.
			return LayerFactory.CreateBackendFromBounds(1f, 0f, 0f, 1f, 0f, 0f, ViewLayer.LayerType.GDIPlus);
		}
	}

	/// <summary>
	/// Background color of the shading, or Color.Empty when the dictionary has no Background entry.
	/// </summary>
	internal Color FallbackColor
	{
		get
		{
			if (m_background == null)
			{
				return Color.Empty;
			}
			// Background components are already in the pattern color space, so they are converted
			// directly without going through the shading functions.
			PdfArray background = PdfDocumentWriter.Dereference(m_background) as PdfArray;
			float[] comp = new float[background.Count];
			for (int j = 0; j < background.Count; j++)
			{
				comp[j] = ((PdfNumber)background[j]).FloatValue;
			}
			return ConvertComponetToColor(comp, m_patternResourceColorSpace);
		}
	}

	internal bool Enabled
	{
		get
		{
			return m_enabled;
		}
		set
		{
			m_enabled = value;
		}
	}
	#endregion

	#region Methods

	#region Constructor
	/// <summary>
	/// Pulls the shading entries into fields once; a null dictionary leaves every field at its
	/// default and the entry points then return early.
	/// </summary>
	private void Constructor()
	{
		if (m_shadingDictionary == null)
		{
			return;
		}

		#region ShadingDictionary
		m_background = m_shadingDictionary["Background"];
		m_coords = m_shadingDictionary["Coords"] as PdfArray;
		m_domain = m_shadingDictionary["Domain"] as PdfArray;
		IVisibility function = m_shadingDictionary["Function"];
		if (function != null)
		{
			if (function is PdfArray)
			{
				PdfArray functions = function as PdfArray;
				// One function per component must match the color space component count; for
				// example a three-component space needs exactly three functions, otherwise
				// construction throws.
				if (functions.Count != m_patternResourceColorSpace.NumComponents)
				{
					throw new Exception("The parameter error");
				}
				m_function = new PDFFunction[functions.Count];
				for (int i = 0; i < functions.Count; i++)
				{
					m_function[i] = PDFFunction.CreateInstance(functions[i]);
				}
			}
			else
			{
				// A single function is wrapped in a one-element array so ConvertComponetToColor
				// can tell the two forms apart by array length.
				m_function = new PDFFunction[1];
				m_function[0] = PDFFunction.CreateInstance(function);
			}
		}
		m_shadingType = m_shadingDictionary["ShadingType"] as PdfNumber;
		m_extend = m_shadingDictionary["Extend"];
		#endregion
	}
	#endregion

	#region CreatePattern
	/// <summary>
	/// Returns null when the dictionary or a numeric ShadingType is missing, or when the type is
	/// neither axial nor radial.
	/// </summary>
	internal ImageState CreatePattern(FontResource2 device)
	{
		ImageState pattern = null;
		if (m_shadingDictionary != null
			&& m_shadingDictionary["ShadingType"] != null
			&& m_shadingDictionary["ShadingType"] is PdfNumber)
		{
			m_shadingType = m_shadingDictionary["ShadingType"] as PdfNumber;
			switch (m_shadingType.IntValue)
			{
				case AxialShading:
					pattern = CreateAxialPattern(device);
					break;
				case RadialShading:
					pattern = CreateRadialPattern(device);
					break;
			}
		}
		return pattern;
	}
	#endregion

	#region CreateRadialPattern
	/// <summary>
	/// Approximates a radial shading by a two-color path gradient over an ellipse that encloses the
	/// whole device area, using the darkest and brightest sampled colors.
	/// </summary>
	private ImageState CreateRadialPattern(FontResource2 device)
	{
		ImageState pattern = new ImageState();
		pattern.Initialize();
		float t0 = 0f;
		float t1 = 0f;
		if (m_domain != null)
		{
			t0 = ((PdfNumber)m_domain[0]).FloatValue;
			t1 = ((PdfNumber)m_domain[1]).FloatValue;
		}

		// Rectangle covering the device area from (0,0) to (width,height); it becomes the first
		// element of the pattern.
		GraphicsPath2 pagePath = LayerFactory.CreateRasterLayer(ViewLayer.LayerType.PS);
		pagePath.MoveTo(0f, 0f);
		pagePath.LineTo(0f, (float)device.GetHeight());
		pagePath.LineTo((float)device.GetWidth(), (float)device.GetHeight());
		pagePath.LineTo((float)device.GetWidth(), 0f);

		// Ten samples at t0+step*10 down to t0+step; t0 itself is not sampled. With Domain [0 1]
		// the inputs are 1.0, 0.9, ... 0.1.
		int steps = 10;
		float step = (t1 - t0) / steps;
		ColorValue3 darkest = new ColorValue3();
		ColorValue3 brightest = new ColorValue3();
		for (int i = steps; i > 0; i--)
		{
			ColorValue3 color = new ColorValue3(ConvertComponetToColor(new float[] { t0 + step * i }, m_function, m_patternResourceColorSpace));
			// The first sample seeds both extremes; later samples replace one of them only when
			// their HSB brightness is strictly lower or higher.
			if (i == steps)
			{
				darkest = brightest = color;
			}
			else
			{
				float darkestBrightness = ((Color)darkest.GetNativeObject()).GetBrightness();
				float brightestBrightness = ((Color)brightest.GetNativeObject()).GetBrightness();
				float brightness = ((Color)color.GetNativeObject()).GetBrightness();
				if (darkestBrightness > brightness)
				{
					darkest = color;
				}
				else if (brightestBrightness < brightness)
				{
					brightest = color;
				}
			}
		}

		// Half the device diagonal, which is the radius of a circle through all four corners. For
		// 800x600: diagonal 1000, frameRatio 500, a 400, b 300, c 100, d 200.
		float frameRatio = (float)Math.Sqrt(Math.Pow((double)device.GetWidth(), 2d) + Math.Pow((double)device.GetHeight(), 2d)) / 2f;
		float a = device.GetWidth() / 2;
		float b = device.GetHeight() / 2;
		float c = frameRatio - a;
		float d = frameRatio - b;
		TextElement container = new TextElement();
		// With the 800x600 numbers this gives (-100,-200,1000,1000), a square centered on
		// (400,300) whose inscribed circle reaches every corner of the page.
		RectangleF rect = new RectangleF(-c, -d, device.GetWidth() + c * 2f, device.GetHeight() + d * 2f);
		// Thirteen points, as SetEllipseControlPoints fills indices 0 to 12.
		PointF[] points = new PointF[13];
		SetEllipseControlPoints(rect, points);
		FigurePath figure = new FigurePath();
		figure.AddPolyline(points);
		container.Add((IElement)figure);
		PathGradientBrush2 brush = new PathGradientBrush2(container, new PointF(a, b));
		List<RenderSettings> colorblends = new List<RenderSettings>();
		// The darkest color sits at blend position 0 and the brightest at position 1, so only
		// these two colors form the gradient.
		colorblends.Add(new RenderSettings(ColorValue.FromArgb((int)darkest.Red(), (int)darkest.Green(), (int)darkest.Blue()), 0f));
		colorblends.Add(new RenderSettings(ColorValue.FromArgb((int)brightest.Red(), (int)brightest.Green(), (int)brightest.Blue()), 1f));
		brush.SetInterpolationColors(colorblends.ToArray());
		pattern.Elements.Add(pagePath.GetNativeObject());
		pattern.Elements.Add(brush);
		return pattern;
	}
	#endregion

	#region SetEllipseControlPoints
	/// <summary>
	/// Fills thirteen points tracing the ellipse inscribed in bounds as four Bezier-style quarters,
	/// starting and ending at the left middle point (indices 0 and 12). Factor 0.2761424 times the
	/// full width equals about 0.5523 times the radius, the usual control-point distance for a
	/// circular quarter arc. Callers must pass an array of at least 13 points.
	/// </summary>
	internal static void SetEllipseControlPoints(RectangleF bounds, PointF[] points)
	{
		float factor = 0.2761424f;
		SizeF offset = new SizeF(bounds.Width * factor, bounds.Height * factor);
		PointF center = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);
		points[0].X = points[1].X = points[11].X = points[12].X = bounds.Left;
		points[5].X = points[6].X = points[7].X = bounds.Right;
		points[2].X = points[10].X = center.X - offset.Width;
		points[4].X = points[8].X = center.X + offset.Width;
		points[3].X = points[9].X = center.X;
		points[2].Y = points[3].Y = points[4].Y = bounds.Top;
		points[8].Y = points[9].Y = points[10].Y = bounds.Bottom;
		points[7].Y = points[11].Y = center.Y + offset.Height;
		points[1].Y = points[5].Y = center.Y - offset.Height;
		points[0].Y = points[12].Y = points[6].Y = center.Y;
	}
	#endregion

	#region CreateAxialPattern
	/// <summary>
	/// Builds an axial pattern in device space: a gradient element over the area between two edge
	/// patches, with the start and end patches placed on the page edges opposite each other.
	/// </summary>
	private ImageState CreateAxialPattern(FontResource2 device)
	{
		ImageState pattern = new ImageState();
		pattern.Elements.Clear();
		// Copies the device's current transform into a GDI+ backend matrix so it can be combined
		// with the shading's own CTM.
		ColorValue5 deviceTransform = device.GetGraphicsState().GetTransform();
		ColorValue5 ctm = LayerFactory.CreateBackendFromBounds(
			deviceTransform.GetM11(),
			deviceTransform.GetM12(),
			deviceTransform.GetM21(),
			deviceTransform.GetM22(),
			deviceTransform.GetOffsetX(),
			deviceTransform.GetOffsetY(),
			ViewLayer.LayerType.GDIPlus);
		float t0 = 0f;
		float t1 = 0f;
		float x0 = ((PdfNumber)m_coords[0]).FloatValue;
		float y0 = ((PdfNumber)m_coords[1]).FloatValue;
		float x1 = ((PdfNumber)m_coords[2]).FloatValue;
		float y1 = ((PdfNumber)m_coords[3]).FloatValue;
		if (m_domain != null)
		{
			t0 = ((PdfNumber)m_domain[0]).FloatValue;
			t1 = ((PdfNumber)m_domain[1]).FloatValue;
		}

		// Rectangle with corners (x0,y0), (x0,y1), (x1,y1), (x1,y0); after transforming, corners 0
		// and 2 give the device-space start and end of the axis.
		GraphicsPath2 axis = LayerFactory.CreateRasterLayer(ViewLayer.LayerType.GDIPlus);
		axis.MoveTo(x0, y0);
		axis.LineTo(x0, y1);
		axis.LineTo(x1, y1);
		axis.LineTo(x1, y0);
		// Starts from identity, appends the device transform, then multiplies by RenderTransform,
		// and maps the axis points through the product.
		ColorValue5 matrix = LayerFactory.CreateBackendFromBounds(1f, 0f, 0f, 1f, 0f, 0f, ViewLayer.LayerType.GDIPlus);
		matrix.Multiply(ctm, MatrixOrder.Append);
		matrix.Multiply(RenderTransform);
		axis.Transform(matrix);
		GraphicsPath axisPath = (GraphicsPath)axis.GetNativeObject();
		PointF[] points = axisPath.PathPoints;
		float startX = points[0].X;
		float startY = points[0].Y;
		float endX = points[2].X;
		float endY = points[2].Y;

		Color color1 = ConvertComponetToColor(new float[] { t0 }, m_function, m_patternResourceColorSpace);
		Color color2 = ConvertComponetToColor(new float[] { t1 }, m_function, m_patternResourceColorSpace);
		Color startColor = Color.FromArgb((int)color1.R, (int)color1.G, (int)color1.B);
		Color endColor = Color.FromArgb((int)color2.R, (int)color2.G, (int)color2.B);
		float distanceX = endX - startX;
		float distanceY = endY - startY;
		// Both flags default to false when Extend is absent.
		bool[] extend = new bool[2];
		if (m_extend != null)
		{
			extend = new bool[]
			{
				((PdfBoolean)((PdfArray)m_extend)[0]).Value,
				((PdfBoolean)((PdfArray)m_extend)[1]).Value
			};
		}

		// The start patch is anchored on the page edge behind the start point: a rightward axis
		// (distanceX > 0) uses x = 0, a leftward one uses x = width; y is chosen the same way.
		float edgeX = distanceX > 0f ? 0 : device.GetWidth();
		float edgeY = distanceY > 0f ? 0 : device.GetHeight();
		EdgePatch startEdge = new EdgePatch(edgeX, edgeY, startX, startY, distanceX, distanceY, startColor);
		startEdge.AddTo(pattern, (float)device.GetWidth(), (float)device.GetHeight(), extend[0]);
		// The end patch uses the opposite edges, so for an axis running right and down it is
		// anchored at (width, height).
		edgeX = distanceX < 0f ? 0 : device.GetWidth();
		edgeY = distanceY < 0f ? 0 : device.GetHeight();
		EdgePatch endEdge = new EdgePatch(edgeX, edgeY, endX, endY, distanceX, distanceY, endColor);
		endEdge.AddTo(pattern, (float)device.GetWidth(), (float)device.GetHeight(), extend[1]);

		// Quadrilateral joining the start patch points to the end patch points in reverse order,
		// so the outline does not cross itself.
		GraphicsPath2 area = LayerFactory.CreateRasterLayer(ViewLayer.LayerType.PS);
		area.MoveTo(startEdge.Points[0].X, startEdge.Points[0].Y);
		area.LineTo(startEdge.Points[1].X, startEdge.Points[1].Y);
		area.LineTo(endEdge.Points[1].X, endEdge.Points[1].Y);
		area.LineTo(endEdge.Points[0].X, endEdge.Points[0].Y);

		FrameElement gradient;
		// The brush built here is disposed at the end of the block and is not added to the
		// pattern; the gradient comes from the FrameElement.
		using (LinearGradientBrush brush = new LinearGradientBrush(new PointF(startX, startY), new PointF(endX, endY), startColor, endColor))
		{
			gradient = new FrameElement(new RectangleF(startX, startY, endX - startX, endY - startY), ColorValue.FromArgb(startColor), ColorValue.FromArgb(endColor));
		}

		// 51 stops at positions 0, 0.02 ... 1; with Domain [0 1], stop 25 samples the function at
		// 0.5.
		int count = 50;
		ArrayList colorblends = new ArrayList();
		for (int i = 0; i <= count; i++)
		{
			float number = t0 + i * (t1 - t0) / count;
			Color color = ConvertComponetToColor(new float[] { number }, m_function, m_patternResourceColorSpace);
			colorblends.Add(new RenderSettings(ColorValue.FromArgb((int)color.R, (int)color.G, (int)color.B), i * 1f / count));
		}
		gradient.SetInterpolationColors((RenderSettings[])colorblends.ToArray(typeof(RenderSettings)));
		// Both inserts go to index 0, so the final order is area, then gradient, then anything
		// AddTo put into Elements.
		pattern.Elements.Insert(0, gradient);
		pattern.Elements.Insert(0, area.GetNativeObject());
		return pattern;
	}
	#endregion

	#region CreateBrush
	/// <summary>
	/// Returns null when ShadingType is missing or not a number, or names a type other than axial
	/// or radial; callers must handle a null brush.
	/// </summary>
	internal Brush CreateBrush(IVisibility matrix)
	{
		if (m_shadingDictionary == null
			|| m_shadingDictionary["ShadingType"] == null
			|| !(m_shadingDictionary["ShadingType"] is PdfNumber))
		{
			return null;
		}
		m_shadingType = m_shadingDictionary["ShadingType"] as PdfNumber;
		switch (m_shadingType.IntValue)
		{
			case AxialShading:
				return CreateAxialBrush(matrix);
			case RadialShading:
				return CreateRadialBrush(matrix);
		}
		return null;
	}
	#endregion

	#region Render
	/// <summary>
	/// Fills the whole current clip of m_graphics with the shading; it silently does nothing when
	/// the shading type is missing or unsupported.
	/// </summary>
	internal void Render()
	{
		if (m_shadingDictionary == null
			|| m_shadingDictionary["ShadingType"] == null
			|| !(m_shadingDictionary["ShadingType"] is PdfNumber))
		{
			return;
		}
		m_shadingType = m_shadingDictionary["ShadingType"] as PdfNumber;
		switch (m_shadingType.IntValue)
		{
			case AxialShading:
				FillAxialShading();
				return;
			case RadialShading:
				FillRadialShading();
				return;
		}
	}
	#endregion

	#region ConvertComponetToColor
	/// <summary>
	/// Converts the shading input values to a GDI+ color.
	/// </summary>
	private Color ConvertComponetToColor(float[] gray, PDFFunction[] function, PDFColorSpace colorSpace)
	{
		// A single function yields all components at once, which the color space turns into RGB in
		// 0..1 and which is then scaled by 255.
		if (function.Length == 1)
		{
			float[] comp = function[0].Calculate(gray);
			float[] rgb = colorSpace.ToRGB(comp);
			return Color.FromArgb(255, (byte)(rgb[2] * 255f), (byte)(rgb[1] * 255f), (byte)(rgb[0] * 255f));
		}
		// Three per-component functions are each asked for their first output, and the triple is
		// converted by the color space.
		if (function.Length == 3)
		{
			float x = function[0].Calculate(gray)[0];
			float y = function[1].Calculate(gray)[0];
			float z = function[2].Calculate(gray)[0];
			float[] rgb = colorSpace.ToRGB(new float[] { x, y, z });
			return Color.FromArgb(255, (byte)(rgb[2] * 255f), (byte)(rgb[1] * 255f), (byte)(rgb[0] * 255f));
		}
		// Four per-component functions are treated as C, M, Y, K and converted by BitmapComposer
		// without using colorSpace.
		if (function.Length == 4)
		{
			float c = function[0].Calculate(gray)[0];
			float m = function[1].Calculate(gray)[0];
			float y = function[2].Calculate(gray)[0];
			float k = function[3].Calculate(gray)[0];
			double r, g, b;
			BitmapComposer.RgbFromCmyk((double)c, (double)m, (double)y, (double)k, out r, out g, out b);
			return Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
		}
		// Any other function count yields opaque white.
		return Color.FromArgb(255, 255, 255, 255);
	}

	/// <summary>
	/// Converts the color components to a GDI+ color.
	/// </summary>
	private Color ConvertComponetToColor(float[] gray, PDFColorSpace colorSpace)
	{
		// Used for Background, whose components need no function evaluation.
		float[] rgb = colorSpace.ToRGB(gray);
		return Color.FromArgb(255, (byte)(rgb[2] * 255f), (byte)(rgb[1] * 255f), (byte)(rgb[0] * 255f));
	}
	#endregion

	#region CreateAxialBrush
	/// <summary>
	/// Builds a GDI+ linear gradient along the shading axis with 51 sampled stops; a zero-length
	/// axis returns null because no direction exists.
	/// </summary>
	private Brush CreateAxialBrush(IVisibility matrix)
	{
		float startX = ((PdfNumber)m_coords[0]).FloatValue;
		float startY = ((PdfNumber)m_coords[1]).FloatValue;
		float endX = ((PdfNumber)m_coords[2]).FloatValue;
		float endY = ((PdfNumber)m_coords[3]).FloatValue;
		if (startX == endX && startY == endY)
		{
			return null;
		}

		float t0 = 0f;
		// Defaults to 0..1 here, unlike the pattern builders, which default t1 to 0.
		float t1 = 1f;
		if (m_domain != null)
		{
			t0 = ((PdfNumber)m_domain[0]).FloatValue;
			t1 = ((PdfNumber)m_domain[1]).FloatValue;
		}
		Color color1 = ConvertComponetToColor(new float[] { t0 }, m_function, m_patternResourceColorSpace);
		Color color2 = ConvertComponetToColor(new float[] { t1 }, m_function, m_patternResourceColorSpace);
		int count = 50;
		Color[] presetColor = new Color[count + 1];
		float[] fPosition = new float[count + 1];
		for (int i = 0; i <= count; i++)
		{
			float number = t0 + i * (t1 - t0) / count;
			presetColor[i] = ConvertComponetToColor(new float[] { number }, m_function, m_patternResourceColorSpace);
			fPosition[i] = i * 1f / count * 1f;
		}
		ColorBlend colorblend = new ColorBlend();
		colorblend.Colors = presetColor;
		colorblend.Positions = fPosition;
		// Y values are negated so PDF's upward y axis maps onto GDI+'s downward one; the matrix
		// translation below is negated for the same reason.
		LinearGradientBrush brush = new LinearGradientBrush(new PointF(startX, -startY), new PointF(endX, -endY), color1, color2);
		brush.InterpolationColors = colorblend;

		// Only an array of at least six numbers is applied; anything else leaves the brush
		// untransformed.
		if (matrix != null && matrix is PdfArray)
		{
			PdfArray transform = matrix as PdfArray;
			if (transform.Count >= 6)
			{
				brush.MultiplyTransform(new Matrix(
					((PdfNumber)transform[0]).FloatValue,
					((PdfNumber)transform[1]).FloatValue,
					((PdfNumber)transform[2]).FloatValue,
					((PdfNumber)transform[3]).FloatValue,
					((PdfNumber)transform[4]).FloatValue,
					-((PdfNumber)transform[5]).FloatValue), MatrixOrder.Append);
			}
		}

		// Axes that are exactly horizontal or vertical and longer than one unit tile with flipping
		// outside their span; other axes keep the default wrap mode.
		if ((startX == endX && Math.Abs(endY - startY) > 1f)
			|| (startY == endY && Math.Abs(endX - startX) > 1f))
		{
			brush.WrapMode = WrapMode.TileFlipXY;
		}
		return brush;
	}
	#endregion

	#region FillAxialShading
	/// <summary>
	/// Same 51-stop linear gradient as CreateAxialBrush, painted straight into the current clip; it
	/// applies no external matrix and no wrap mode.
	/// </summary>
	private void FillAxialShading()
	{
		float startX = ((PdfNumber)m_coords[0]).FloatValue;
		float startY = ((PdfNumber)m_coords[1]).FloatValue;
		float endX = ((PdfNumber)m_coords[2]).FloatValue;
		float endY = ((PdfNumber)m_coords[3]).FloatValue;
		float t0 = 0f;
		float t1 = 1f;
		if (m_domain != null)
		{
			t0 = ((PdfNumber)m_domain[0]).FloatValue;
			t1 = ((PdfNumber)m_domain[1]).FloatValue;
		}
		Color color1 = ConvertComponetToColor(new float[] { t0 }, m_function, m_patternResourceColorSpace);
		Color color2 = ConvertComponetToColor(new float[] { t1 }, m_function, m_patternResourceColorSpace);
		int count = 50;
		Color[] presetColor = new Color[count + 1];
		float[] fPosition = new float[count + 1];
		for (int i = 0; i <= count; i++)
		{
			float number = t0 + i * (t1 - t0) / count;
			presetColor[i] = ConvertComponetToColor(new float[] { number }, m_function, m_patternResourceColorSpace);
			fPosition[i] = i * 1f / count;
		}
		ColorBlend colorblend = new ColorBlend();
		colorblend.Colors = presetColor;
		colorblend.Positions = fPosition;
		LinearGradientBrush brush = new LinearGradientBrush(new PointF(startX, -startY), new PointF(endX, -endY), color1, color2);
		brush.InterpolationColors = colorblend;
		// Fills the entire clip region, so areas beyond the axis get GDI+'s default wrapping of
		// the gradient.
		m_graphics.FillRegion(brush, m_graphics.Clip);
		brush.Dispose();
	}
	#endregion

	#region CreateRadialBrush
	/// <summary>
	/// Builds a path gradient from a chain of ellipses interpolated between the start and end
	/// circles; returns null when neither radius is positive or the domain is empty, since t1 == t0
	/// would divide by zero below.
	/// </summary>
	private Brush CreateRadialBrush(IVisibility matrix)
	{
		float t0 = 0f;
		float t1 = 1f;
		if (m_domain != null)
		{
			t0 = ((PdfNumber)m_domain[0]).FloatValue;
			t1 = ((PdfNumber)m_domain[1]).FloatValue;
		}
		float startX = ((PdfNumber)m_coords[0]).FloatValue;
		float startY = ((PdfNumber)m_coords[1]).FloatValue;
		float startR = ((PdfNumber)m_coords[2]).FloatValue;
		float endX = ((PdfNumber)m_coords[3]).FloatValue;
		float endY = ((PdfNumber)m_coords[4]).FloatValue;
		float endR = ((PdfNumber)m_coords[5]).FloatValue;
		if (!(startR > 0f) && !(endR > 0f))
		{
			return null;
		}
		if (t1 == t0)
		{
			return null;
		}

		GraphicsPath path = new GraphicsPath();
		// The step count grows with the distance between centers; see GetRadialStepCount.
		int count = GetRadialStepCount(startX, startY, endX, endY);
		Color[] colors = new Color[count + 1];
		for (int i = 0; i <= count; i++)
		{
			float number = t0 + i * (t1 - t0) / count;
			// role always equals i / count, running from 0 to 1 whatever the domain is; the
			// functions are evaluated at this fraction, not at number.
			float role = (number - t0) / (t1 - t0);
			float tempEndX = startX + role * (endX - startX);
			float tempEndY = startY + role * (endY - startY);
			// Center and radius move linearly: with start (0,0,r 10), end (100,0,r 50) and role
			// 0.5, the circle is at (50,0) with radius 30.
			float tempEndR = startR + role * (endR - startR);
			Color color = ConvertComponetToColor(new float[] { role }, m_function, m_patternResourceColorSpace);
			colors[i] = color;
			// Circles with a radius of zero or less are skipped, so the path can hold fewer
			// figures than there are colors.
			ToGraphicsPath(tempEndX, tempEndY, tempEndR, path);
		}
		PathGradientBrush brush = new PathGradientBrush(path);
		// A zero start radius makes the start center the focal point with the t0 color; otherwise
		// a zero end radius makes the end center the focal point with the t1 color.
		if (startR == 0f)
		{
			brush.CenterColor = ConvertComponetToColor(new float[] { t0 }, m_function, m_patternResourceColorSpace);
			brush.CenterPoint = new PointF(startX, startY);
		}
		else if (endR == 0f)
		{
			brush.CenterColor = ConvertComponetToColor(new float[] { t1 }, m_function, m_patternResourceColorSpace);
			brush.CenterPoint = new PointF(endX, endY);
		}
		brush.SurroundColors = colors;

		if (matrix != null && matrix is PdfArray)
		{
			PdfArray transform = matrix as PdfArray;
			if (transform.Count >= 6)
			{
				// Replaces the brush transform outright rather than appending, with the
				// translation y negated.
				brush.Transform = new Matrix(
					((PdfNumber)transform[0]).FloatValue,
					((PdfNumber)transform[1]).FloatValue,
					((PdfNumber)transform[2]).FloatValue,
					((PdfNumber)transform[3]).FloatValue,
					((PdfNumber)transform[4]).FloatValue,
					-((PdfNumber)transform[5]).FloatValue);
			}
		}
		return brush;
	}
	#endregion

	#region FillRadialShading
	/// <summary>
	/// Radial counterpart of FillAxialShading: builds the same ellipse-chain brush and fills the
	/// current clip, with an optional solid fill underneath for Extend.
	/// </summary>
	private void FillRadialShading()
	{
		float t0 = 0f;
		float t1 = 1f;
		if (m_domain != null)
		{
			t0 = ((PdfNumber)m_domain[0]).FloatValue;
			t1 = ((PdfNumber)m_domain[1]).FloatValue;
		}
		float startX = ((PdfNumber)m_coords[0]).FloatValue;
		float startY = ((PdfNumber)m_coords[1]).FloatValue;
		float startR = ((PdfNumber)m_coords[2]).FloatValue;
		float endX = ((PdfNumber)m_coords[3]).FloatValue;
		float endY = ((PdfNumber)m_coords[4]).FloatValue;
		float endR = ((PdfNumber)m_coords[5]).FloatValue;
		if (!(startR > 0f) && !(endR > 0f))
		{
			return;
		}
		if (t1 == t0)
		{
			return;
		}

		GraphicsPath path = new GraphicsPath();
		int count = GetRadialStepCount(startX, startY, endX, endY);
		Color[] colors = new Color[count + 1];
		for (int i = 0; i <= count; i++)
		{
			float number = t0 + i * (t1 - t0) / count;
			float role = (number - t0) / (t1 - t0);
			float tempEndX = startX + role * (endX - startX);
			float tempEndY = startY + role * (endY - startY);
			float tempEndR = startR + role * (endR - startR);
			Color color = ConvertComponetToColor(new float[] { role }, m_function, m_patternResourceColorSpace);
			colors[i] = color;
			ToGraphicsPath(tempEndX, tempEndY, tempEndR, path);
		}
		PathGradientBrush brush = new PathGradientBrush(path);
		if (startR == 0f)
		{
			brush.CenterColor = ConvertComponetToColor(new float[] { t0 }, m_function, m_patternResourceColorSpace);
			brush.CenterPoint = new PointF(startX, startY);
		}
		else if (endR == 0f)
		{
			brush.CenterColor = ConvertComponetToColor(new float[] { t1 }, m_function, m_patternResourceColorSpace);
			brush.CenterPoint = new PointF(endX, endY);
		}
		brush.SurroundColors = colors;

		// The extend fill is drawn before the gradient, so it shows only where the path gradient
		// leaves the clip uncovered.
		if (m_extend != null && m_extend is PdfArray)
		{
			Color extendColor = Color.Empty;
			// The t1 color is taken when the end circle is larger and the end flag is set; the
			// else branch is tried only when that first test fails.
			if (endR > startR && ((PdfBoolean)((PdfArray)m_extend)[1]).Value)
			{
				extendColor = ConvertComponetToColor(new float[] { t1 }, m_function, m_patternResourceColorSpace);
			}
			else if (startR < endR && ((PdfBoolean)((PdfArray)m_extend)[0]).Value)
			{
				extendColor = ConvertComponetToColor(new float[] { t0 }, m_function, m_patternResourceColorSpace);
			}
			// Color.Empty means no extend color was chosen, and the solid fill is skipped.
			if (extendColor != Color.Empty)
			{
				m_graphics.FillRegion(new SolidBrush(extendColor), m_graphics.Clip);
			}
		}
		m_graphics.FillRegion(brush, m_graphics.Clip);
	}
	#endregion

	#region GetRadialStepCount
	/// <summary>
	/// Returns 50 unless the larger signed coordinate difference exceeds 50; for example start
	/// (0,0) and end (200,100) give 200, a difference of 20000 is capped at 14400, and an end up or
	/// to the left of the start keeps 50.
	/// </summary>
	private static int GetRadialStepCount(float startX, float startY, float endX, float endY)
	{
		int count = 50;
		float distance = Math.Max(endX - startX, endY - startY);
		if (distance > count)
		{
			count = (int)Math.Min(distance, (float)MaxRadialSteps);
		}
		return count;
	}
	#endregion

	#region ToPDFPath
	/// <summary>
	/// Adds the circle centered at (role, startY) with radius startR as an ellipse in its bounding
	/// square; a radius of zero or less adds nothing.
	/// </summary>
	private static void ToGraphicsPath(float role, float startY, float startR, GraphicsPath path)
	{
		if (startR > 0)
		{
			path.AddEllipse(role - startR, startY - startR, 2 * startR, 2 * startR);
		}
	}
	#endregion

	#endregion
}
