/*
 * Turns a shading dictionary into a WPF gradient, either as a brush for a caller to use or by
 * filling the canvas directly. The constructor reads the dictionary's entries into fields once.
 * CreateBrush and Paint then re-read the type number and send types 2 and 3 to the axial or radial
 * builders. Each builder samples the colour functions at evenly spaced parameter values to make
 * gradient stops. The canvas supplies the clip, size and current matrix, and the paint methods
 * fill the clip bounds with the finished brush.
 */
using System;
using System.Windows;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal class ShadingBrushBuilder
{
	private PdfGraphicsCanvas canvas;

	/// <summary>
	/// Set in Initialize, then overwritten by CreateBrush and Paint from the entries they read
	/// themselves.
	/// </summary>
	private PdfNumber shadingType;

	private PdfObjectDictionary shading;

	private PdfArray2 domain;

	private PdfArray2 extend;

	private PdfArray2 coords;

	private PDFColorSpace colorSpace;

	private IEnabledState background;

	/// <summary>
	/// Either one function whose output is the full colour, or one function per colour-space
	/// component; GetColor picks its conversion by this array's length.
	/// </summary>
	private PDFFunction[] functions;

	private IEnabledState boundingBox;

	private IEnabledState antiAlias;

	internal ShadingBrushBuilder(PdfGraphicsCanvas canvas, PdfObjectDictionary shading, PDFColorSpace colorSpace)
	{
		this.canvas = canvas;
		this.shading = shading;
		this.colorSpace = colorSpace;
		Initialize();
	}

	/// <summary>
	/// Runs once from the constructor, so later changes to the dictionary are not seen. With a null
	/// dictionary every field stays null.
	/// </summary>
	private void Initialize()
	{
		IEnabledState function;
		if (shading != null)
		{
			extend = shading.GetValue(PdfNamedAction.DecodeString("", 9)) as PdfArray2;
			background = shading.GetValue(PdfNamedAction.DecodeString("", 9));
			coords = shading.GetValue(PdfNamedAction.DecodeString("", 9)) as PdfArray2;
			domain = shading.GetValue(PdfNamedAction.DecodeString("", 9)) as PdfArray2;
			function = shading.GetValue(PdfNamedAction.DecodeString("", 9));
			if (function != null)
			{
				if (function is PdfArray2 functionArray)
				{
					// Per-component functions must match the colour space, otherwise GetColor
					// would mix up the channels; a mismatch throws before any function is built.
					if (functionArray.ItemCount != colorSpace.NumComponents)
					{
						throw new Exception(PdfNamedAction.DecodeString("", 9));
					}
					functions = new PDFFunction[functionArray.ItemCount];
					for (int i = 0; i < functionArray.ItemCount; i++)
					{
						functions[i] = PDFFunction.Create(functionArray.GetItem(i));
					}
				}
				else
				{
					// A lone function entry is wrapped in a one-element array so GetColor can take
					// its single-function branch.
					functions = new PDFFunction[1];
					functions[0] = PDFFunction.Create(function);
				}
			}
			shadingType = shading.GetValue(PdfNamedAction.DecodeString("", 9)) as PdfNumber;
			boundingBox = shading.GetValue(PdfNamedAction.DecodeString("", 9));
			antiAlias = shading.GetValue(PdfNamedAction.DecodeString("", 9));
		}
	}

	internal System.Windows.Media.Brush CreateBrush(IEnabledState patternMatrix)
	{
		// Returns null when the dictionary is null, when the entry is missing or not a number, and
		// for any type other than 2 or 3.
		if (shading != null && shading.GetValue(PdfNamedAction.DecodeString("", 7)) != null && shading.GetValue(PdfNamedAction.DecodeString("", 7)) is PdfNumber)
		{
			shadingType = shading.GetValue(PdfNamedAction.DecodeString("", 7)) as PdfNumber;
			switch (shadingType.IntValue)
			{
			case 2:
				return CreateAxialBrush(patternMatrix);
			case 3:
				return CreateRadialBrush(patternMatrix);
			}
		}
		return null;
	}

	internal void Paint()
	{
		// Same dispatch as CreateBrush but draws straight onto the canvas; other types are
		// silently ignored.
		if (shading != null && shading.GetValue(PdfNamedAction.DecodeString("", 19)) != null && shading.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfNumber)
		{
			shadingType = shading.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfNumber;
			switch (shadingType.IntValue)
			{
			case 2:
				PaintAxial();
				break;
			case 3:
				PaintRadial();
				break;
			}
		}
	}

	/// <summary>
	/// Evaluates the functions at one parameter value and builds an opaque colour. Each channel
	/// from ToRGB is scaled from the 0 to 1 range to a byte, so 0.5 becomes 127.
	/// </summary>
	private System.Windows.Media.Color GetColor(float[] input, PDFFunction[] colorFunctions, PDFColorSpace space)
	{
		if (colorFunctions.Length == 1)
		{
			float[] array = colorFunctions[0].Calculate(input);
			float[] array2 = space.ToRGB(array);
			return System.Windows.Media.Color.FromArgb(byte.MaxValue, (byte)(array2[2] * 255f), (byte)(array2[1] * 255f), (byte)(array2[0] * 255f));
		}
		switch (colorFunctions.Length)
		{
		case 3:
		{
			// Each per-component function contributes only the first value of its output.
			float num = colorFunctions[0].Calculate(input)[0];
			float num2 = colorFunctions[1].Calculate(input)[0];
			float num3 = colorFunctions[2].Calculate(input)[0];
			float[] array2 = space.ToRGB(new float[3] { num, num2, num3 });
			return System.Windows.Media.Color.FromArgb(byte.MaxValue, (byte)(array2[2] * 255f), (byte)(array2[1] * 255f), (byte)(array2[0] * 255f));
		}
		case 4:
		{
			float num = colorFunctions[0].Calculate(input)[0];
			float num2 = colorFunctions[1].Calculate(input)[0];
			float num3 = colorFunctions[2].Calculate(input)[0];
			float num4 = colorFunctions[3].Calculate(input)[0];
			// Four functions are taken as CMYK and converted by MatrixHelper instead of the colour
			// space, and its outputs are cast straight to bytes.
			MatrixHelper.CmykToRgb(num, num2, num3, num4, out double red, out double green, out double blue);
			return System.Windows.Media.Color.FromArgb(byte.MaxValue, (byte)red, (byte)green, (byte)blue);
		}
		// Any other function count, including two, yields opaque white.
		default:
			return System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
	}

	/// <summary>
	/// Inverts an affine matrix by dividing its adjugate by the determinant M11*M22 - M12*M21. For
	/// a scale of 2 with offset (10, 0), the result scales by 0.5 with offset (-5, 0).
	/// </summary>
	private System.Windows.Media.Matrix InvertMatrix(System.Windows.Media.Matrix matrix)
	{
		return new System.Windows.Media.Matrix(matrix.M22 / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), (0.0 - matrix.M12) / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), (0.0 - matrix.M21) / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), matrix.M11 / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), (matrix.M21 * matrix.OffsetY - matrix.M22 * matrix.OffsetX) / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), (matrix.M12 * matrix.OffsetX - matrix.M11 * matrix.OffsetY) / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21));
	}

	/// <summary>
	/// The stop count follows the larger coordinate distance between the centres, capped by the
	/// larger canvas side and never below 50. Centres (0,0) and (300,100) on an 800x600 canvas give
	/// 300 steps, and centres 20 apart give 50.
	/// </summary>
	private int GetRadialStepCount(float x0, float y0, float x1, float y1)
	{
		Size size = canvas.CanvasSize;
		double span = Math.Min(Math.Max(x1 - x0, y1 - y0), Math.Max(size.Width, size.Height));
		return Math.Max((int)span, 50);
	}

	private System.Windows.Media.Brush CreateAxialBrush(IEnabledState patternMatrix)
	{
		float x0 = (coords.GetItem(0) as PdfNumber).FloatValue;
		float y0 = (coords.GetItem(1) as PdfNumber).FloatValue;
		float x1 = (coords.GetItem(2) as PdfNumber).FloatValue;
		float y1 = (coords.GetItem(3) as PdfNumber).FloatValue;
		// A zero-length axis has no direction for a linear gradient, so no brush is made.
		if (x0 == x1 && y0 == y1)
		{
			return null;
		}
		// Without a domain entry, the parameter runs from 0 to 1.
		float t0 = 0f;
		float t1 = 1f;
		if (domain != null)
		{
			t0 = (domain.GetItem(0) as PdfNumber).FloatValue;
			t1 = (domain.GetItem(1) as PdfNumber).FloatValue;
		}
		int steps = 50;
		LinearGradientBrush brush = new LinearGradientBrush();
		brush.MappingMode = BrushMappingMode.Absolute;
		// The y values are negated, which matches the canvas rectangle that starts at -Height in
		// the paint methods.
		brush.StartPoint = new Point(x0, -y0);
		brush.EndPoint = new Point(x1, -y1);
		// The loop makes 51 stops whose offsets run from 0 to 1. With domain [0,1], i = 25 gives t
		// = 0.5 at offset 0.5.
		for (int i = 0; i <= steps; i++)
		{
			float t = t0 + i * (t1 - t0) / steps;
			GradientStop stop = new GradientStop();
			stop.Color = GetColor(new float[] { t }, functions, colorSpace);
			stop.Offset = i * 1f / steps;
			brush.GradientStops.Add(stop);
		}
		// A brush is returned only when the canvas clip is a PathGeometry; the stops are built
		// before this check.
		if (!(canvas.ClipGeometry is PathGeometry))
		{
			return null;
		}
		if (patternMatrix is PdfArray2 matrixArray && matrixArray.ItemCount >= 6)
		{
			float m11 = (matrixArray.GetItem(0) as PdfNumber).FloatValue;
			float m12 = (matrixArray.GetItem(1) as PdfNumber).FloatValue;
			float m21 = (matrixArray.GetItem(2) as PdfNumber).FloatValue;
			float m22 = (matrixArray.GetItem(3) as PdfNumber).FloatValue;
			float offsetX = (matrixArray.GetItem(4) as PdfNumber).FloatValue;
			float offsetY = (matrixArray.GetItem(5) as PdfNumber).FloatValue;
			// The six pattern-matrix numbers become the brush transform, with the y offset negated
			// to match the flipped y axis.
			brush.Transform = new MatrixTransform(m11, m12, m21, m22, offsetX, -offsetY);
		}
		return brush;
	}

	private void PaintAxial()
	{
		float x0 = (coords.GetItem(0) as PdfNumber).FloatValue;
		float y0 = (coords.GetItem(1) as PdfNumber).FloatValue;
		float x1 = (coords.GetItem(2) as PdfNumber).FloatValue;
		float y1 = (coords.GetItem(3) as PdfNumber).FloatValue;
		float t0 = 0f;
		float t1 = 1f;
		if (domain != null)
		{
			t0 = (domain.GetItem(0) as PdfNumber).FloatValue;
			t1 = (domain.GetItem(1) as PdfNumber).FloatValue;
		}
		int steps = 50;
		LinearGradientBrush brush = new LinearGradientBrush();
		brush.MappingMode = BrushMappingMode.Absolute;
		brush.StartPoint = new Point(x0, -y0);
		brush.EndPoint = new Point(x1, -y1);
		for (int i = 0; i <= steps; i++)
		{
			float t = t0 + i * (t1 - t0) / steps;
			GradientStop stop = new GradientStop();
			stop.Color = GetColor(new float[] { t }, functions, colorSpace);
			stop.Offset = i * 1f / steps;
			brush.GradientStops.Add(stop);
		}
		// Without a PathGeometry clip nothing is drawn.
		PathGeometry clip = canvas.ClipGeometry as PathGeometry;
		if (clip != null)
		{
			Rect bounds = clip.Bounds;
			Size size = canvas.CanvasSize;
			// Limits the fill to the visible canvas area so an oversized clip does not produce a
			// huge rectangle.
			bounds.Intersect(new Rect(0d, -size.Height, size.Width, size.Height));
			// Mapping the bounds through the inverse of the current matrix undoes the transform
			// the canvas applies when filling, so the rectangle lands on the clip area.
			bounds.Transform(InvertMatrix(canvas.CurrentMatrix));
			canvas.FillRectangle(brush, bounds);
		}
	}

	private System.Windows.Media.Brush CreateRadialBrush(IEnabledState patternMatrix)
	{
		float t0 = 0f;
		float t1 = 1f;
		if (domain != null)
		{
			t0 = (domain.GetItem(0) as PdfNumber).FloatValue;
			t1 = (domain.GetItem(1) as PdfNumber).FloatValue;
		}
		float x0 = (coords.GetItem(0) as PdfNumber).FloatValue;
		float y0 = (coords.GetItem(1) as PdfNumber).FloatValue;
		float r0 = (coords.GetItem(2) as PdfNumber).FloatValue;
		float x1 = (coords.GetItem(3) as PdfNumber).FloatValue;
		float y1 = (coords.GetItem(4) as PdfNumber).FloatValue;
		float r1 = (coords.GetItem(5) as PdfNumber).FloatValue;
		// The negated comparisons make the brush null when both radii are zero or negative, and
		// also when either radius is NaN and the other is not positive.
		if (!(r0 > 0f) && !(r1 > 0f))
		{
			return null;
		}
		// Equal domain ends would make the offset division below divide by zero.
		if (t1 == t0)
		{
			return null;
		}
		RadialGradientBrush brush = new RadialGradientBrush();
		// WPF has one circle plus a focal point, so the larger PDF circle becomes the outline and
		// the other centre becomes the gradient origin.
		if (r1 > r0)
		{
			brush.GradientOrigin = new Point(x0, -y0);
			brush.Center = new Point(x1, -y1);
			brush.RadiusX = r1;
			brush.RadiusY = r1;
		}
		else
		{
			brush.GradientOrigin = new Point(x1, -y1);
			brush.Center = new Point(x0, -y0);
			brush.RadiusX = r0;
			brush.RadiusY = r0;
		}
		brush.MappingMode = BrushMappingMode.Absolute;
		int steps = GetRadialStepCount(x0, y0, x1, y1);
		for (int i = 0; i <= steps; i++)
		{
			float t = t0 + i * (t1 - t0) / steps;
			// When the first circle is the larger one, the offsets are mirrored so the colours
			// still run from the origin outward. With domain [0,1], t = 0.2 gets offset 0.2 when
			// r1 > r0 and 0.8 otherwise.
			float offset = r1 > r0 ? (t - t0) / (t1 - t0) : (t1 - t) / (t1 - t0);
			GradientStop stop = new GradientStop();
			stop.Color = GetColor(new float[] { t }, functions, colorSpace);
			stop.Offset = offset;
			brush.GradientStops.Add(stop);
		}
		// As in the axial builder, a non-path clip discards the finished brush.
		if (!(canvas.ClipGeometry is PathGeometry))
		{
			return null;
		}
		if (patternMatrix is PdfArray2 matrixArray && matrixArray.ItemCount >= 6)
		{
			float m11 = (matrixArray.GetItem(0) as PdfNumber).FloatValue;
			float m12 = (matrixArray.GetItem(1) as PdfNumber).FloatValue;
			float m21 = (matrixArray.GetItem(2) as PdfNumber).FloatValue;
			float m22 = (matrixArray.GetItem(3) as PdfNumber).FloatValue;
			float offsetX = (matrixArray.GetItem(4) as PdfNumber).FloatValue;
			float offsetY = (matrixArray.GetItem(5) as PdfNumber).FloatValue;
			brush.Transform = new MatrixTransform(m11, m12, m21, m22, offsetX, -offsetY);
		}
		return brush;
	}

	private void PaintRadial()
	{
		float t0 = 0f;
		float t1 = 1f;
		if (domain != null)
		{
			t0 = (domain.GetItem(0) as PdfNumber).FloatValue;
			t1 = (domain.GetItem(1) as PdfNumber).FloatValue;
		}
		float x0 = (coords.GetItem(0) as PdfNumber).FloatValue;
		float y0 = (coords.GetItem(1) as PdfNumber).FloatValue;
		float r0 = (coords.GetItem(2) as PdfNumber).FloatValue;
		float x1 = (coords.GetItem(3) as PdfNumber).FloatValue;
		float y1 = (coords.GetItem(4) as PdfNumber).FloatValue;
		float r1 = (coords.GetItem(5) as PdfNumber).FloatValue;
		// Same radius and domain guards as CreateRadialBrush, but here they simply skip painting.
		if (!(r0 > 0f) && !(r1 > 0f))
		{
			return;
		}
		if (t1 == t0)
		{
			return;
		}
		RadialGradientBrush brush = new RadialGradientBrush();
		if (r1 > r0)
		{
			brush.GradientOrigin = new Point(x0, -y0);
			brush.Center = new Point(x1, -y1);
			brush.RadiusX = r1;
			brush.RadiusY = r1;
		}
		else
		{
			brush.GradientOrigin = new Point(x1, -y1);
			brush.Center = new Point(x0, -y0);
			brush.RadiusX = r0;
			brush.RadiusY = r0;
		}
		brush.MappingMode = BrushMappingMode.Absolute;
		// The stop count depends on the canvas size, so larger canvases can get more stops.
		int steps = GetRadialStepCount(x0, y0, x1, y1);
		for (int i = 0; i <= steps; i++)
		{
			float t = t0 + i * (t1 - t0) / steps;
			float offset = r1 > r0 ? (t - t0) / (t1 - t0) : (t1 - t) / (t1 - t0);
			GradientStop stop = new GradientStop();
			stop.Color = GetColor(new float[] { t }, functions, colorSpace);
			stop.Offset = offset;
			brush.GradientStops.Add(stop);
		}
		// The fill uses the clip bounds intersected with the canvas and mapped back through the
		// current matrix, as in PaintAxial.
		PathGeometry clip = canvas.ClipGeometry as PathGeometry;
		if (clip != null)
		{
			Rect bounds = clip.Bounds;
			Size size = canvas.CanvasSize;
			bounds.Intersect(new Rect(0d, -size.Height, size.Width, size.Height));
			bounds.Transform(InvertMatrix(canvas.CurrentMatrix));
			canvas.FillRectangle(brush, bounds);
		}
	}
}
