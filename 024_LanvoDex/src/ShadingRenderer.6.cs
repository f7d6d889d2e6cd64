/*
 * Turns a PDF axial (type 2) or radial (type 3) shading dictionary into drawing output in three
 * ways: Render fills the current clip of a Graphics directly, CreateBrush returns a GDI+ brush,
 * and CreatePattern builds a ShadingPattern of paths and gradient fills sized to a content layer.
 * The constructors cache the dictionary entries in fields through Initialize, and each entry point
 * re-reads the shading type and dispatches on it, doing nothing for other types. Colours come from
 * the shading function evaluated at positions in the domain and passed through the colour space by
 * ConvertColor. Coords and function must therefore be present before any drawing call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Annotations;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;
using LanvoDex.General.Render.ViewLayer;

internal class ShadingRenderer
{
	/// <summary>
	/// Target surface for Render, DrawAxial and DrawRadial; only the first constructor sets it, so
	/// those methods need an instance built that way.
	/// </summary>
	private Graphics graphics;
	private PdfNumber shadingType;
	private PdfDictionary dictionary;
	private PdfArray domain;
	private PdfArray boundingBox;
	private PdfArray coords;
	private PDFColorSpace colorSpace;
	private PdfObject background;
	/// <summary>
	/// Stays null when the dictionary has no function entry, and every colour lookup except
	/// Background calls Calculate on it.
	/// </summary>
	private PDFFunction function;
	private PdfObject auxiliaryEntry;
	private PdfObject extend;
	private bool isPattern;
	/// <summary>
	/// Upper bound on how many concentric circles GetRadialStepCount allows for one radial
	/// gradient.
	/// </summary>
	private const int MaxRadialSteps = 14400;

	/// <summary>
	/// Only stored and exposed here; nothing in this class reads it to change how it draws.
	/// </summary>
	internal bool IsPattern
	{
	  get
	  {
		return this.isPattern;
	  }
	  set
	  {
		this.isPattern = value;
	  }
	}

	/// <summary>
	/// Six numbers from the dictionary entry become a GDI+ matrix in array order (a, b, c, d, e,
	/// f); without that entry the identity matrix is returned. The entry must be an array of at
	/// least six numbers, or the casts and reads fail.
	/// </summary>
	internal AffineTransform PatternMatrix
	{
	  get
	  {
		if (this.dictionary != null && this.dictionary.ContainsName(Pdf3DActivation.b("", 18)))
		{
		  PdfArray matrix = PdfObjectResolver.bww(this.dictionary.bsm(Pdf3DActivation.b("", 18))) as PdfArray;

		  return MatrixFactory.ceg((matrix.krp(0) as PdfNumber).lxl(), (matrix.krp(1) as PdfNumber).lxl(), (matrix.krp(2) as PdfNumber).lxl(), (matrix.krp(3) as PdfNumber).lxl(), (matrix.krp(4) as PdfNumber).lxl(), (matrix.krp(5) as PdfNumber).lxl(), LayerType.GDIPlus);
		}
		return MatrixFactory.ceg(1f, 0f, 0f, 1f, 0f, 0f, LayerType.GDIPlus);
	  }
	}

	/// <summary>
	/// Color.Empty means no background; otherwise every number in the array is read as a colour
	/// component and converted through the colour space alone, without the shading function.
	/// </summary>
	internal Color Background
	{
	  get
	  {
		if (this.background == null)
		{
		  return Color.Empty;
		}

		PdfArray array = PdfObjectResolver.bww(this.background) as PdfArray;

		float[] color = new float[array.krq()];
		for (int i = 0; i < array.krq(); ++i)
		{
		  color[i] = (array.krp(i) as PdfNumber).lxl();
		}

		return this.ConvertColor(color, this.colorSpace);
	  }
	}

	/// <summary>
	/// Keeps the Graphics used by Render, then fills the cached fields from the dictionary.
	/// </summary>
	internal ShadingRenderer(Graphics graphics, PdfDictionary dic, PDFColorSpace colorspace)
	{
	  this.graphics = graphics;
	  this.dictionary = dic;
	  this.colorSpace = colorspace;
	  this.Initialize();
	}

	/// <summary>
	/// A null dictionary leaves every cached field null, and all public entry points then return
	/// early on their own null checks.
	/// </summary>
	private void Initialize()
	{
	  if (this.dictionary == null)
	  {
		return;
	  }

	  this.boundingBox = this.dictionary.bsm(Pdf3DActivation.b("", 11)) as PdfArray;
	  this.background = this.dictionary.bsm(Pdf3DActivation.b("", 11));
	  this.coords = this.dictionary.bsm(Pdf3DActivation.b("", 11)) as PdfArray;
	  this.domain = this.dictionary.bsm(Pdf3DActivation.b("", 11)) as PdfArray;
	  PdfObject functionObject = this.dictionary.bsm(Pdf3DActivation.b("", 11));
	  // The function is only built when present, so callers that evaluate colours need a
	  // dictionary that supplies it.
	  if (functionObject != null)
	  {
		this.function = PDFFunction.amit(functionObject);
	  }

	  this.shadingType = this.dictionary.bsm(Pdf3DActivation.b("", 11)) as PdfNumber;
	  this.auxiliaryEntry = this.dictionary.bsm(Pdf3DActivation.b("", 11));
	  this.extend = this.dictionary.bsm(Pdf3DActivation.b("", 11));
	}

	/// <summary>
	/// Builds a renderer without a Graphics, for use through CreatePattern or CreateBrush; Render
	/// on such an instance has no surface to fill.
	/// </summary>
	internal ShadingRenderer(PdfDictionary dic, PDFColorSpace colorspace, bool isPattern)
	{
	  this.dictionary = dic;
	  this.colorSpace = colorspace;
	  this.IsPattern = isPattern;
	  this.Initialize();
	}

	/// <summary>
	/// Returns null when the dictionary is missing, the type entry is absent or not a number, or
	/// the type is neither 2 nor 3.
	/// </summary>
	internal ShadingPattern CreatePattern(ContentLayer size)
	{
	  ShadingPattern result = null;

	  if (this.dictionary == null)
	  {
		return result;
	  }
	  if (this.dictionary.bsm(Pdf3DActivation.b("", 11)) == null)
	  {
		return result;
	  }
	  if (!(this.dictionary.bsm(Pdf3DActivation.b("", 11)) is PdfNumber))
	  {
		return result;
	  }

	  // The type is read again here instead of trusting the field, so the dispatch always follows
	  // the dictionary's current entry.
	  this.shadingType = this.dictionary.bsm(Pdf3DActivation.b("", 11)) as PdfNumber;
	  switch (this.shadingType.lxk())
	  {
		case 2:
		  result = this.CreateAxialPattern(size);
		  break;
		case 3:
		  result = this.CreateRadialPattern(size);
		  break;
	  }
	  return result;
	}

	/// <summary>
	/// Approximates a radial shading by a single two-stop gradient from the darkest to the
	/// brightest of ten sampled colours, spread over an ellipse that covers the whole layer.
	/// </summary>
	private ShadingPattern CreateRadialPattern(ContentLayer size)
	{
	  ShadingPattern group = new ShadingPattern();
	  group.adql();

	  float domainStart = 0f;
	  float domainEnd = 1f;
	  if (this.domain != null)
	  {
		domainStart = (this.domain.krp(0) as PdfNumber).lxl();
		domainEnd = (this.domain.krp(1) as PdfNumber).lxl();
	  }

	  // Rectangle covering the layer from the origin to its width and height; it is added to the
	  // pattern first, ahead of the gradient fill.
	  GraphicsPath2 pagePath = MatrixFactory.cei(LayerType.PS);
	  pagePath.__n7902699be42c8a8e46fbbb45(0f, 0f);
	  pagePath.__n2c624232cdd221771294dfbb(0f, (float)size.__n76a50887d8f1c2e930175542());
	  pagePath.__n2c624232cdd221771294dfbb((float)size.__n7a61b53701befdae0eeeffae(), (float)size.__n76a50887d8f1c2e930175542());
	  pagePath.__n2c624232cdd221771294dfbb((float)size.__n7a61b53701befdae0eeeffae(), 0f);

	  // Samples run from the domain end downwards in ten equal steps and never include
	  // domainStart; for domain [0, 1] they are 1.0, 0.9, down to 0.1.
	  int tilingCount = 10;
	  float step = (domainEnd - domainStart) / tilingCount;
	  RgbColor darkest = new RgbColor();
	  RgbColor brightest = new RgbColor();
	  for (int cnt = tilingCount; cnt > 0; cnt--)
	  {
		RgbColor current = new RgbColor(this.ConvertColor(new float[] { domainStart + step * cnt }, this.function, this.colorSpace));
		// The first sample seeds both extremes, so later comparisons always have a value to beat.
		if (cnt == 10)
		{
		  darkest = brightest = current;
		  continue;
		}

		float darkestBrightness = ((Color)darkest.__n71ee45a3c0db9a9865f7313d()).GetBrightness();
		float brightestBrightness = ((Color)brightest.__n71ee45a3c0db9a9865f7313d()).GetBrightness();
		float currentBrightness = ((Color)current.__n71ee45a3c0db9a9865f7313d()).GetBrightness();
		// Because of the else, a sample that is darker than the darkest is never also checked
		// against the brightest.
		if (darkestBrightness > currentBrightness)
		{
		  darkest = current;
		}
		else if (brightestBrightness < currentBrightness)
		{
		  brightest = current;
		}
	  }

	  // Half the layer diagonal, so the circle it defines reaches every corner. For a 300 by 400
	  // layer the diagonal is 500, radius 250, centre (150, 200), and the square below becomes
	  // (-100, -50, 500, 500).
	  float radius = (float)Math.Sqrt(Math.Pow((double)size.__n7a61b53701befdae0eeeffae(), 2d) + Math.Pow((double)size.__n76a50887d8f1c2e930175542(), 2d)) / 2f;
	  float centerW = size.__n7a61b53701befdae0eeeffae() / 2;
	  float centerH = size.__n76a50887d8f1c2e930175542() / 2;
	  float offsetw = radius - centerW;
	  float offseth = radius - centerH;
	  ElementCollection2 elements = new ElementCollection2();
	  RectangleF rectF = new RectangleF(-offsetw, -offseth, size.__n7a61b53701befdae0eeeffae() + offsetw * 2f, size.__n76a50887d8f1c2e930175542() + offseth * 2f);
	  // GetEllipsePoints writes thirteen points, so the array must hold at least that many.
	  PointF[] pts = new PointF[13];
	  GetEllipsePoints(rectF, pts);
	  ElementWrapper ellipse = new ElementWrapper();
	  ellipse.lid(pts);
	  elements.__nd6d824abba4afde81129c71d((PathElement)ellipse);
	  GradientFill2 gradientFill = new GradientFill2(elements, new PointF(centerW, centerH));
	  List<ColorStop> collection = new List<ColorStop>();
	  // The darkest colour sits at the centre (stop 0) and the brightest at the outer edge (stop
	  // 1).
	  collection.Add(new ColorStop(ArgbColor.ltq((int)darkest.jdc(), (int)darkest.jdd(), (int)darkest.jde()), 0f));
	  collection.Add(new ColorStop(ArgbColor.ltq((int)brightest.jdc(), (int)brightest.jdd(), (int)brightest.jde()), 1f));
	  gradientFill.wuz(collection.ToArray());
	  group.adqk.Add(pagePath.__n71ee45a3c0db9a9865f7313d());
	  group.adqk.Add(gradientFill);
	  return group;
	}

	/// <summary>
	/// Fills thirteen points that trace the ellipse inscribed in rect as four curve segments: point
	/// 0 at the left middle, 3 at the top centre, 6 at the right middle, 9 at the bottom centre,
	/// and 12 back at the left middle. The points between each pair are offset from the centre by c
	/// times the width or height. Arrays shorter than thirteen throw.
	/// </summary>
	internal static void GetEllipsePoints(RectangleF rect, PointF[] points)
	{
	  float c = 0.2761424f;
	  SizeF offset = new SizeF(rect.Width * c, rect.Height * c);
	  PointF center = new PointF((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
	  points[0].X = points[1].X = points[11].X = points[12].X = rect.Left;
	  points[5].X = points[6].X = points[7].X = rect.Right;
	  points[2].X = points[10].X = center.X - offset.Width;
	  points[4].X = points[8].X = center.X + offset.Width;
	  points[3].X = points[9].X = center.X;
	  points[2].Y = points[3].Y = points[4].Y = rect.Top;
	  points[8].Y = points[9].Y = points[10].Y = rect.Bottom;
	  points[7].Y = points[11].Y = center.Y + offset.Height;
	  points[1].Y = points[5].Y = center.Y - offset.Height;
	  points[0].Y = points[12].Y = points[6].Y = center.Y;
	}

	/// <summary>
	/// Builds an axial pattern: the shading axis box is transformed into layer space, one patch per
	/// end colour is laid out toward the layer edges, and a gradient brush carrying 101 sampled
	/// colour stops is placed in front of them.
	/// </summary>
	private ShadingPattern CreateAxialPattern(ContentLayer size)
	{
	  ShadingPattern group = new ShadingPattern();
	  group.adqk.Clear();
	  AffineTransform mtx = size.__nd59eced1ded07f84c145592f().__nda4ea2a5506f2693eae190d9();
	  // Six values from the layer's current matrix become a GDI+ matrix, which is then combined
	  // with the shading's own PatternMatrix below.
	  AffineTransform matrix = MatrixFactory.ceg(mtx.__ne29c9c180c6279b0b02abd6a(), mtx.__nc6f3ac57944a531490cd3990(), mtx.__n86e50149658661312a9e0b35(), mtx.__n9f14025af0065b30e47e23eb(), mtx.__n76a50887d8f1c2e930175542(), mtx.__n7a61b53701befdae0eeeffae(), LayerType.GDIPlus);

	  float domainStart = 0f;
	  float domainEnd = 1f;
	  float coords1 = (this.coords.krp(0) as PdfNumber).lxl();
	  float coords2 = (this.coords.krp(1) as PdfNumber).lxl();
	  float coords3 = (this.coords.krp(2) as PdfNumber).lxl();
	  float coords4 = (this.coords.krp(3) as PdfNumber).lxl();
	  if (this.domain != null)
	  {
		domainStart = (this.domain.krp(0) as PdfNumber).lxl();
		domainEnd = (this.domain.krp(1) as PdfNumber).lxl();
	  }

	  // Rectangle whose opposite corners are the two axis end points, so after transformation
	  // points 0 and 2 of the path give the transformed start and end of the axis.
	  GraphicsPath2 axisPath = MatrixFactory.cei(LayerType.GDIPlus);
	  axisPath.__n7902699be42c8a8e46fbbb45(coords1, coords2);
	  axisPath.__n2c624232cdd221771294dfbb(coords1, coords4);
	  axisPath.__n2c624232cdd221771294dfbb(coords3, coords4);
	  axisPath.__n2c624232cdd221771294dfbb(coords3, coords2);
	  AffineTransform af = MatrixFactory.ceg(1f, 0f, 0f, 1f, 0f, 0f, LayerType.GDIPlus);
	  af.__n7902699be42c8a8e46fbbb45(matrix, MatrixOrder.Append);
	  af.__n2c624232cdd221771294dfbb(this.PatternMatrix);
	  axisPath.__n7902699be42c8a8e46fbbb45(af);
	  GraphicsPath GPath = (GraphicsPath)axisPath.__n71ee45a3c0db9a9865f7313d();
	  PointF[] points = GPath.PathPoints;
	  float x00 = points[0].X;
	  float y00 = points[0].Y;
	  float x01 = points[2].X;
	  float y01 = points[2].Y;
	  Color color0 = this.ConvertColor(new float[] { domainStart }, this.function, this.colorSpace);
	  Color color1 = this.ConvertColor(new float[] { domainEnd }, this.function, this.colorSpace);
	  // Rebuilding from R, G and B alone forces both end colours to be fully opaque.
	  Color startColor = Color.FromArgb((int)color0.R, (int)color0.G, (int)color0.B);
	  Color endColor = Color.FromArgb((int)color1.R, (int)color1.G, (int)color1.B);
	  float dx = x01 - x00;
	  float dy = y01 - y00;

	  // Both ends default to not extended when the dictionary has no extend array.
	  bool[] extended = new bool[2];
	  if (this.extend != null)
	  {
		extended = new bool[] {((this.extend as PdfArray).krp(0) as PdfBoolean).rqj(), ((this.extend as PdfArray).krp(1) as PdfBoolean).rqj()};
	  }

	  // Picks the layer edge each patch reaches toward from the axis direction. With dx > 0 the
	  // start patch uses 0 (left edge) and the end patch uses the full width (right edge); with dx
	  // < 0 they swap; dy does the same for height.
	  float shadingWidth = dx > 0f ? 0 : size.__n7a61b53701befdae0eeeffae();
	  float shadingHeight = dy > 0f ? 0 : size.__n76a50887d8f1c2e930175542();
	  FreeformPatch path0 = new FreeformPatch(shadingWidth, shadingHeight, x00, y00, dx, dy, startColor);
	  path0.nbr(group, (float)size.__n7a61b53701befdae0eeeffae(), (float)size.__n76a50887d8f1c2e930175542(), extended[0]);

	  shadingWidth = dx < 0f ? 0 : size.__n7a61b53701befdae0eeeffae();
	  shadingHeight = dy < 0f ? 0 : size.__n76a50887d8f1c2e930175542();
	  FreeformPatch path1 = new FreeformPatch(shadingWidth, shadingHeight, x01, y01, dx, dy, endColor);
	  path1.nbr(group, (float)size.__n7a61b53701befdae0eeeffae(), (float)size.__n76a50887d8f1c2e930175542(), extended[1]);

	  // Quadrilateral joining the first two points of each patch, spanning the band between the
	  // two end patches.
	  GraphicsPath2 path = MatrixFactory.cei(LayerType.PS);
	  path.__n7902699be42c8a8e46fbbb45(path0.nbq[0].X, path0.nbq[0].Y);
	  path.__n2c624232cdd221771294dfbb(path0.nbq[1].X, path0.nbq[1].Y);
	  path.__n2c624232cdd221771294dfbb(path1.nbq[1].X, path1.nbq[1].Y);
	  path.__n2c624232cdd221771294dfbb(path1.nbq[0].X, path1.nbq[0].Y);

	  GradientBrushWrapper axialShd;
	  // The GDI+ brush is only used for its Rectangle and is disposed once that value has been
	  // copied into the wrapper.
	  using (LinearGradientBrush lgb = new LinearGradientBrush(new PointF(x00, y00), new PointF(x01, y01), startColor, endColor))
	  {
		axialShd = new GradientBrushWrapper(new RectangleF(x00, y00, x01 - x00, y01 - y00), ArgbColor.ltq(startColor), ArgbColor.ltq(endColor));
		axialShd.zxg(lgb.Rectangle);
	  }

	  // 101 stops at c * step for c from 0 to 100; with domain [0, 1] these are 0, 0.01, and so on
	  // up to 1, each used both as function input and as stop position.
	  int stepCount = 100;
	  ArrayList shadingColors = new ArrayList();
	  float step = (domainEnd - domainStart) / stepCount;
	  for (int c = 0; c <= stepCount; c++)
	  {
		float offsetValue = c * step;
		Color ptColor = this.ConvertColor(new float[] { offsetValue }, this.function, this.colorSpace);
		shadingColors.Add(new ColorStop(ArgbColor.ltq((int)ptColor.R, (int)ptColor.G, (int)ptColor.B), offsetValue));
	  }

	  axialShd.wuz((ColorStop[])shadingColors.ToArray(typeof(ColorStop)));
	  // Both inserts go to index 0, so the finished list starts with the band path, then the
	  // gradient brush, then whatever the two patches added.
	  group.adqk.Insert(0, axialShd);
	  group.adqk.Insert(0, path.__n71ee45a3c0db9a9865f7313d());
	  return group;
	}

	/// <summary>
	/// Returns null for a missing or non-numeric type entry and for any type other than axial (2)
	/// or radial (3). The value argument, when it is an array of at least six numbers, becomes the
	/// brush transform.
	/// </summary>
	internal Brush CreateBrush(PdfObject value)
	{
	  if (this.dictionary == null)
	  {
		return null;
	  }
	  if (this.dictionary.bsm(Pdf3DActivation.b("", 11)) == null)
	  {
		return null;
	  }
	  if (!(this.dictionary.bsm(Pdf3DActivation.b("", 11)) is PdfNumber))
	  {
		return null;
	  }

	  this.shadingType = this.dictionary.bsm(Pdf3DActivation.b("", 11)) as PdfNumber;
	  switch (this.shadingType.lxk())
	  {
		case 2:
		  return this.CreateLinearBrush(value);
		case 3:
		  return this.CreateRadialBrush(value);
	  }
	  return null;
	}

	/// <summary>
	/// Draws straight into the stored Graphics, clipped to its current clip; it does nothing unless
	/// the dictionary holds a numeric type of 2 or 3.
	/// </summary>
	internal void Render()
	{
	  if (this.dictionary == null)
	  {
		return;
	  }
	  if (this.dictionary.bsm(Pdf3DActivation.b("", 6)) == null)
	  {
		return;
	  }
	  if (!(this.dictionary.bsm(Pdf3DActivation.b("", 6)) is PdfNumber))
	  {
		return;
	  }

	  this.shadingType = this.dictionary.bsm(Pdf3DActivation.b("", 6)) as PdfNumber;
	  switch (this.shadingType.lxk())
	  {
		case 2:
		  this.DrawAxial();
		  return;
		case 3:
		  this.DrawRadial();
		  return;
	  }
	}

	/// <summary>
	/// Runs the values through the shading function, converts the result to RGB through the colour
	/// space, and packs an opaque colour from components scaled by 255. The third RGB component
	/// fills the red channel and the first fills blue.
	/// </summary>
	private Color ConvertColor(float[] values, PDFFunction func, PDFColorSpace color_space)
	{
	  float[] convertedValues = func.Calculate(values);
	  float[] rgb = color_space.ToRGB(convertedValues);
	  return Color.FromArgb(255, ((int)(byte)(rgb[2] * 255)), ((int)(byte)(rgb[1] * 255)), ((int)(byte)(rgb[0] * 255)));
	}

	/// <summary>
	/// Same packing as the overload above, but the values go to the colour space directly without a
	/// function.
	/// </summary>
	private Color ConvertColor(float[] values, PDFColorSpace color_space)
	{
	  float[] rgb = color_space.ToRGB(values);
	  return Color.FromArgb(255, ((int)(byte)(rgb[2] * 255)), ((int)(byte)(rgb[1] * 255)), ((int)(byte)(rgb[0] * 255)));
	}

	/// <summary>
	/// Projects point (px, py) onto the axis from (x1, y1) to (x2, y2) and maps the projection onto
	/// [tmin, tmax], clamping outside the segment. For axis (0,0) to (10,0) and point (5,3), t is
	/// 0.5, giving the midpoint of the range. A zero-length axis makes t NaN; both comparisons then
	/// fail and tmax is returned.
	/// </summary>
	private float ProjectOnAxis(float x1, float y1, float x2, float y2, float tmin, float tmax, float px, float py)
	{
	  float t = ((x2 - x1) * (px - x1) + (y2 - y1) * (py - y1)) / ((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
	  if (t < 0.0F)
	  {
		return tmin;
	  }
	  if (t >= 0.0F && t <= 1.0F)
	  {
		return tmin + (tmax - tmin) * t;
	  }
	  return tmax;
	}

	/// <summary>
	/// Builds a GDI+ linear brush along the axis with 51 evenly spaced interpolation colours; a
	/// zero-length axis gives null.
	/// </summary>
	private Brush CreateLinearBrush(PdfObject value)
	{
	  float x0 = (this.coords.krp(0) as PdfNumber).lxl();
	  float y0 = (this.coords.krp(1) as PdfNumber).lxl();
	  float x1 = (this.coords.krp(2) as PdfNumber).lxl();
	  float y1 = (this.coords.krp(3) as PdfNumber).lxl();
	  if (x0 == x1 && y0 == y1)
	  {
		return null;
	  }

	  float domainStart = 0f;
	  float domainEnd = 1f;
	  if (this.domain != null)
	  {
		domainStart = (this.domain.krp(0) as PdfNumber).lxl();
		domainEnd = (this.domain.krp(1) as PdfNumber).lxl();
	  }

	  Color startColor = this.ConvertColor(new float[] { domainStart }, this.function, this.colorSpace);
	  Color endColor = this.ConvertColor(new float[] { domainEnd }, this.function, this.colorSpace);
	  int length = 50;
	  Color[] colors = new Color[length + 1];
	  float[] poses = new float[length + 1];
	  for (int c = 0; c <= length; c++)
	  {
		// For domain [0, 1] and c = 25 the function input is 0.5, while the matching blend
		// position is 25 / 50 = 0.5; positions always run from exactly 0 to exactly 1 in steps of
		// 0.02, which ColorBlend needs.
		float offsetValue = domainStart + c * (domainEnd - domainStart) / length;
		colors[c] = this.ConvertColor(new float[] { offsetValue }, this.function, this.colorSpace);
		poses[c] = c * 1f / length * 1f;
	  }

	  ColorBlend blend = new ColorBlend();
	  blend.Colors = colors;
	  blend.Positions = poses;
	  // Y coordinates are negated here, and the translation f is negated in the transform below,
	  // so both use the same flipped vertical axis.
	  LinearGradientBrush lgb = new LinearGradientBrush(new PointF(x0, -y0), new PointF(x1, -y1), startColor, endColor);
	  lgb.InterpolationColors = blend;

	  PdfArray matrixArray = value as PdfArray;
	  if (matrixArray != null && matrixArray.krq() >= 6)
	  {
		float a = (matrixArray.krp(0) as PdfNumber).lxl();
		float b = (matrixArray.krp(1) as PdfNumber).lxl();
		float c = (matrixArray.krp(2) as PdfNumber).lxl();
		float d = (matrixArray.krp(3) as PdfNumber).lxl();
		float e = (matrixArray.krp(4) as PdfNumber).lxl();
		float f = (matrixArray.krp(5) as PdfNumber).lxl();
		lgb.Transform = new Matrix(a, b, c, d, e, -f);
	  }
	  return lgb;
	}

	/// <summary>
	/// Fills the whole current clip with a linear gradient along the axis, using the same 51-colour
	/// blend as CreateLinearBrush but without any transform.
	/// </summary>
	private void DrawAxial()
	{
	  float x0 = (this.coords.krp(0) as PdfNumber).lxl();
	  float y0 = (this.coords.krp(1) as PdfNumber).lxl();
	  float x1 = (this.coords.krp(2) as PdfNumber).lxl();
	  float y1 = (this.coords.krp(3) as PdfNumber).lxl();
	  float domainStart = 0f;
	  float domainEnd = 1f;
	  if (this.domain != null)
	  {
		domainStart = (this.domain.krp(0) as PdfNumber).lxl();
		domainEnd = (this.domain.krp(1) as PdfNumber).lxl();
	  }

	  int length = 50;
	  FunctionType0 sampledFunction = this.function as FunctionType0;
	  // For CMYK with a sampled function holding more than 50 samples, colours come straight from
	  // sample indices 0 to 50 instead of evaluating the function across the domain.
	  bool useSamples = this.colorSpace.ColorSpace == ColorSpaceType.CMYK && sampledFunction != null && sampledFunction.Samples[0].Length > length;

	  Color startColor;
	  Color endColor;
	  if (useSamples)
	  {
		startColor = sampledFunction.GetColorFunction(0);
		// The end colour of the brush uses index length - 1 (49), while the blend itself goes up
		// to index 50.
		endColor = sampledFunction.GetColorFunction(length - 1);
	  }
	  else
	  {
		startColor = this.ConvertColor(new float[] { domainStart }, this.function, this.colorSpace);
		endColor = this.ConvertColor(new float[] { domainEnd }, this.function, this.colorSpace);
	  }

	  Color[] colors = new Color[length + 1];
	  float[] poses = new float[length + 1];
	  if (useSamples)
	  {
		for (int c = 0; c <= length; c++)
		{
		  colors[c] = sampledFunction.GetColorFunction(c);
		  poses[c] = c * 1f / length * 1f;
		}
	  }
	  else
	  {
		for (int c = 0; c <= length; c++)
		{
		  float offsetValue = domainStart + c * (domainEnd - domainStart) / length;
		  colors[c] = this.ConvertColor(new float[] { offsetValue }, this.function, this.colorSpace);
		  poses[c] = c * 1f / length * 1f;
		}
	  }

	  ColorBlend blend = new ColorBlend();
	  blend.Colors = colors;
	  blend.Positions = poses;
	  LinearGradientBrush lgb = new LinearGradientBrush(new PointF(x0, -y0), new PointF(x1, -y1), startColor, endColor);
	  lgb.InterpolationColors = blend;
	  this.graphics.FillRegion(lgb, this.graphics.Clip);
	}

	/// <summary>
	/// Skips zero and negative radii, so degenerate circles never enter the path.
	/// </summary>
	private void AddCircle(float centerX, float centerY, float radius, GraphicsPath path)
	{
	  if (radius > 0f)
	  {
		path.AddEllipse(centerX - radius, centerY - radius, 2f * radius, 2f * radius);
	  }
	}

	/// <summary>
	/// Uses the larger of the horizontal and vertical distance between the centres, truncated to an
	/// int and kept within 50 to MaxRadialSteps. For centres (0,0) and (300,100) the span is 300,
	/// giving 300 steps; a span of 20 or a negative span gives 50.
	/// </summary>
	private static int GetRadialStepCount(float x0, float y0, float x1, float y1)
	{
	  float span = Math.Max(x1 - x0, y1 - y0);
	  int length = span > MaxRadialSteps ? MaxRadialSteps : (int)span;
	  return Math.Max(length, 50);
	}

	/// <summary>
	/// Start is tested before end, so when both are zero first is returned. Otherwise, for first 2,
	/// second 10, start 1 and end 5 the result is 10 - 8 / 4 = 8.
	/// </summary>
	private float ResolveBound(float first, float second, float start, float end)
	{
	  if (start == 0f)
	  {
		return first;
	  }
	  if (end == 0f)
	  {
		return second;
	  }
	  return second - (second - first) / (end - start);
	}

	/// <summary>
	/// Builds a GDI+ path gradient from evenly spaced circles whose centre and radius are
	/// interpolated between the start and end circles. It returns null when neither radius is
	/// positive or when the domain has zero width, which also keeps the ratio below from dividing
	/// by zero.
	/// </summary>
	private Brush CreateRadialBrush(PdfObject value)
	{
	  float domainStart = 0f;
	  float domainEnd = 1f;
	  if (this.domain != null)
	  {
		domainStart = (this.domain.krp(0) as PdfNumber).lxl();
		domainEnd = (this.domain.krp(1) as PdfNumber).lxl();
	  }

	  float x0 = (this.coords.krp(0) as PdfNumber).lxl();
	  float y0 = (this.coords.krp(1) as PdfNumber).lxl();
	  float r0 = (this.coords.krp(2) as PdfNumber).lxl();
	  float x1 = (this.coords.krp(3) as PdfNumber).lxl();
	  float y1 = (this.coords.krp(4) as PdfNumber).lxl();
	  float r1 = (this.coords.krp(5) as PdfNumber).lxl();
	  if (!(r0 > 0f || r1 > 0f))
	  {
		return null;
	  }
	  if (domainEnd == domainStart)
	  {
		return null;
	  }

	  GraphicsPath graphicsPath = new GraphicsPath();
	  int length = GetRadialStepCount(x0, y0, x1, y1);
	  Color[] colors = new Color[length + 1];
	  for (int c = 0; c <= length; c++)
	  {
		float offsetValue = domainStart + c * (domainEnd - domainStart) / length;
		// The ratio always runs from 0 to 1 whatever the domain; with 50 steps, c = 25 gives ratio
		// 0.5, a centre halfway between the two circles and the average of the radii. The function
		// is evaluated at this ratio, not at offsetValue.
		float ratio = (offsetValue - domainStart) / (domainEnd - domainStart);
		float centerX = x0 + ratio * (x1 - x0);
		float centerY = y0 + ratio * (y1 - y0);
		float radius = r0 + ratio * (r1 - r0);
		colors[c] = this.ConvertColor(new float[] { ratio }, this.function, this.colorSpace);
		this.AddCircle(centerX, centerY, radius, graphicsPath);
	  }

	  // Only a zero start or end radius sets an explicit centre point and colour; otherwise the
	  // brush keeps the defaults PathGradientBrush derives from the path.
	  PathGradientBrush br = new PathGradientBrush(graphicsPath);
	  if (r0 == 0f)
	  {
		br.CenterColor = this.ConvertColor(new float[] { domainStart }, this.function, this.colorSpace);
		br.CenterPoint = new PointF(x0, y0);
	  }
	  else if (r1 == 0f)
	  {
		br.CenterColor = this.ConvertColor(new float[] { domainEnd }, this.function, this.colorSpace);
		br.CenterPoint = new PointF(x1, y1);
	  }
	  br.SurroundColors = colors;

	  PdfArray matrixArray = value as PdfArray;
	  if (matrixArray != null && matrixArray.krq() >= 6)
	  {
		float a = (matrixArray.krp(0) as PdfNumber).lxl();
		float b = (matrixArray.krp(1) as PdfNumber).lxl();
		float c = (matrixArray.krp(2) as PdfNumber).lxl();
		float d = (matrixArray.krp(3) as PdfNumber).lxl();
		float e = (matrixArray.krp(4) as PdfNumber).lxl();
		float f = (matrixArray.krp(5) as PdfNumber).lxl();
		br.Transform = new Matrix(a, b, c, d, e, -f);
	  }
	  return br;
	}

	/// <summary>
	/// Draws the same circle-based gradient as CreateRadialBrush straight into the current clip,
	/// with the same early exits for non-positive radii and a zero-width domain.
	/// </summary>
	private void DrawRadial()
	{
	  float domainStart = 0f;
	  float domainEnd = 1f;
	  if (this.domain != null)
	  {
		domainStart = (this.domain.krp(0) as PdfNumber).lxl();
		domainEnd = (this.domain.krp(1) as PdfNumber).lxl();
	  }

	  float x0 = (this.coords.krp(0) as PdfNumber).lxl();
	  float y0 = (this.coords.krp(1) as PdfNumber).lxl();
	  float r0 = (this.coords.krp(2) as PdfNumber).lxl();
	  float x1 = (this.coords.krp(3) as PdfNumber).lxl();
	  float y1 = (this.coords.krp(4) as PdfNumber).lxl();
	  float r1 = (this.coords.krp(5) as PdfNumber).lxl();
	  if (!(r0 > 0f || r1 > 0f))
	  {
		return;
	  }
	  if (domainEnd == domainStart)
	  {
		return;
	  }

	  GraphicsPath graphicsPath = new GraphicsPath();
	  int length = GetRadialStepCount(x0, y0, x1, y1);
	  Color[] colors = new Color[length + 1];
	  for (int c = 0; c <= length; c++)
	  {
		float offsetValue = domainStart + c * (domainEnd - domainStart) / length;
		float ratio = (offsetValue - domainStart) / (domainEnd - domainStart);
		float centerX = x0 + ratio * (x1 - x0);
		float centerY = y0 + ratio * (y1 - y0);
		float radius = r0 + ratio * (r1 - r0);
		colors[c] = this.ConvertColor(new float[] { ratio }, this.function, this.colorSpace);
		this.AddCircle(centerX, centerY, radius, graphicsPath);
	  }

	  PathGradientBrush br = new PathGradientBrush(graphicsPath);
	  if (r0 == 0f)
	  {
		br.CenterColor = this.ConvertColor(new float[] { domainStart }, this.function, this.colorSpace);
		br.CenterPoint = new PointF(x0, y0);
	  }
	  else if (r1 == 0f)
	  {
		br.CenterColor = this.ConvertColor(new float[] { domainEnd }, this.function, this.colorSpace);
		br.CenterPoint = new PointF(x1, y1);
	  }
	  br.SurroundColors = colors;

	  // Before the gradient is drawn, an extend flag can flood the clip with an end colour. Both
	  // branches require r1 > r0, so the start colour is used only when the second flag is false
	  // and the first is true.
	  PdfArray extendArray = this.extend as PdfArray;
	  if (extendArray != null)
	  {
		Color backColor = Color.Empty;
		if (r1 > r0 && (extendArray.krp(1) as PdfBoolean).rqj())
		{
		  backColor = this.ConvertColor(new float[] { domainEnd }, this.function, this.colorSpace);
		}
		else if (r0 < r1 && (extendArray.krp(0) as PdfBoolean).rqj())
		{
		  backColor = this.ConvertColor(new float[] { domainStart }, this.function, this.colorSpace);
		}

		if (backColor != Color.Empty)
		{
		  // Painted first so that the gradient drawn next lies on top of it.
		  this.graphics.FillRegion(new SolidBrush(backColor), this.graphics.Clip);
		}
	  }

	  this.graphics.FillRegion(br, this.graphics.Clip);
	}

	/// <summary>
	/// Reads the bit widths for coordinates and components (8 unless the dictionary gives a value),
	/// then walks the stream's decoded data through a decoder. It returns without reading when the
	/// dictionary is not a stream.
	/// </summary>
	private void ReadMeshData()
	{
	  int bitsPerCoordinate = 8;
	  if (this.dictionary.ContainsName(Pdf3DActivation.b("", 7)))
	  {
		bitsPerCoordinate = PdfNumbers.cdy(this.dictionary.bsm(Pdf3DActivation.b("", 7))).lxk();
	  }

	  int bitsPerComponent = 8;
	  if (this.dictionary.ContainsName(Pdf3DActivation.b("", 7)))
	  {
		bitsPerComponent = PdfNumbers.cdy(this.dictionary.bsm(Pdf3DActivation.b("", 7))).lxk();
	  }

	  PdfStream stream = this.dictionary as PdfStream;
	  if (stream == null)
	  {
		return;
	  }

	  stream.bts();
	  // The position is reset to the start between the two stream calls so the reader begins at
	  // the first byte.
	  stream.btm().Position = 0L;
	  stream.bto();
	  IDataReader reader = new IDataReader(stream.btm());
	  ImageDecoder decoder = new ImageDecoder(reader, bitsPerCoordinate, bitsPerComponent);
	  DecodeState state = new DecodeState();
	  byte flag = decoder.aapk();
	  // Each loop reads one flag byte and stops at the first flag above 3. Flag 0 starts from a
	  // fresh decoder result, while flags 1 to 3 each pass in the state left by the previous step.
	  while (flag <= 3)
	  {
		switch (flag)
		{
		  case 0:
			state = decoder.aapl();
			break;
		  case 1:
			state = decoder.aapk(state);
			break;
		  case 2:
			state = decoder.aapm(state);
			break;
		  case 3:
			state = decoder.aapl(state);
			break;
		}
		flag = decoder.aapk();
	  }
	}
}
