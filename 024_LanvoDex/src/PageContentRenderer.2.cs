/*
 * Turns parsed content-stream operands into GDI+ drawing. Rectangles and clip regions become
 * GraphicsPath figures with the y axis negated. Paths are stroked or filled with pens and brushes
 * built from the current line and colour state, and colour operands are turned into stroke or fill
 * colours through a colour space or a cached pattern brush. The drawing methods share the current
 * path and reset it after painting, so each paint needs a freshly built path. fillBrush is shared
 * state: SetColorFromOperands sets it, and FillWithPattern uses it once and disposes it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class PageContentRenderer : IDisposable, IRenderTarget
{
	private void WriteTextPosition()
	{
		// Moves the text position down by the leading: a leading of 12 gives operands {"0",
		// "-12"}, applied through ApplyTranslation with false.
		string[] operands = new string[2] { "0", "0" };
		operands[1] = (-GetTextLeading()).ToString();
		ApplyTranslation(operands, false);
	}

	private void SetBounds(string[] operands)
	{
		float x = float.Parse(operands[0]);
		// Only y is negated here, so width and height keep their signs; AppendRectangle also
		// negates height.
		float y = 0.0f - float.Parse(operands[1]);
		float width = float.Parse(operands[2]);
		float height = float.Parse(operands[3]);
		clipBounds = new RectangleF(x, y, width, height);
	}

	private void AppendRectangle(string[] operands)
	{

		float x = float.Parse(operands[0]);
		// Operands 10 20 30 40 give x=10, y=-20, height=-40, so the figure spans y from -20 to
		// -60.
		float y = 0.0f - float.Parse(operands[1]);
		float width = float.Parse(operands[2]);
		float height = 0.0f - float.Parse(operands[3]);
		// The current point is set to the start corner both before and after the figure is added.
		SetCurrentPoint(new PointF(x, y));
		GetCurrentPath().StartFigure();
		GetCurrentPath().AddLine(x, y, x + width, y);
		GetCurrentPath().AddLine(x + width, y, x + width, y + height);
		GetCurrentPath().AddLine(x + width, y + height, x, y + height);
		GetCurrentPath().CloseFigure();
		SetCurrentPoint(new PointF(x, y));
	}

	internal void SetClipRect(float left, float top, float right, float bottom)
	{
		// Both edges are negated to match the flipped y axis, and the clip is intersected with the
		// existing one, so each call can only shrink the clip.
		top = 0.0f - top;
		bottom = 0.0f - bottom;
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left, top, right, top);
		graphicsPath.AddLine(right, top, right, bottom);
		graphicsPath.AddLine(right, bottom, left, bottom);
		graphicsPath.CloseFigure();
		GetGraphics().SetClip(graphicsPath, CombineMode.Intersect);
	}

	private void DrawStrokedPath(FillMode fillMode)
	{
		Pen pen = new Pen(GetStrokeColor());
		pen.Width = lineWidth;
		pen.StartCap = LineCapStyle;
		pen.EndCap = LineCapStyle;
		pen.LineJoin = LineJoinStyle;
		pen.MiterLimit = MiterLimit;
		Pen pen2 = pen;
		// Dashes are rescaled by GetScaleFactor through ScaleWidths, so they keep their length
		// under the current scale.
		if (DashArray != null && DashArray.Length > 0)
		{
			float scale = GetScaleFactor();
			pen2.DashPattern = ScaleWidths(scale);
		}
		if (GetCurrentPath() != null)
		{
			try
			{
				// Skips paths with fewer than two points, or exactly two identical points, since
				// there is no length to stroke.
				if (GetCurrentPath().PointCount > 1 && !(GetCurrentPath().PointCount == 2 && GetCurrentPath().PathPoints[0] == GetCurrentPath().PathPoints[1]))
				{
					GetCurrentPath().FillMode = fillMode;
					GetGraphics().DrawPath(pen2, GetCurrentPath());
				}
			}
			catch (Exception)
			{
			}
			// The path is reset even when drawing threw, because the catch ignores the exception.
			GetCurrentPath().Reset();
		}
	}

	private void FillPathWithBrush(FillMode fillMode)
	{
		Pen pen = new Pen(GetStrokeColor());
		pen.Width = lineWidth;
		pen.StartCap = LineCapStyle;
		pen.EndCap = LineCapStyle;
		pen.LineJoin = LineJoinStyle;
		pen.MiterLimit = MiterLimit;
		Pen pen2 = pen;
		SolidBrush solidBrush = new SolidBrush(GetFillColor());
		if (DashArray != null && DashArray.Length > 0)
		{
			float scale = GetScaleFactor();
			pen2.DashPattern = ScaleWidths(scale);
		}
		if (GetCurrentPath() != null)
		{
			try
			{
				GetCurrentPath().FillMode = fillMode;
				// A pattern in the colour state, or no fillBrush, means a solid fill in the fill
				// colour; otherwise fillBrush paints the path.
				if (GetColorState().GetPattern() != null || fillBrush == null)
				{
					GetGraphics().FillPath(solidBrush, GetCurrentPath());
				}
				else
				{
					if (fillBrush is LinearGradientBrush)
					{
						Matrix transform = (fillBrush as LinearGradientBrush).Transform;
						// If the gradient's x offset is smaller than the graphics' x offset, it
						// becomes the difference between the two, and the other elements are kept.
						if (transform.Elements[4] < graphics.Transform.Elements[4])
						{
							(fillBrush as LinearGradientBrush).Transform = new Matrix(transform.Elements[0], transform.Elements[1], transform.Elements[2], transform.Elements[3], graphics.Transform.Elements[4] - transform.Elements[4], transform.Elements[5]);
						}
					}
					graphics.FillPath(fillBrush, GetCurrentPath());
				}
				// After filling, the outline is also drawn with the stroke pen.
				GetGraphics().DrawPath(pen2, GetCurrentPath());
			}
			catch
			{
			}
			GetCurrentPath().Reset();
		}
		pen2.Dispose();
		solidBrush.Dispose();
	}

	private void FillWithPattern(FillMode fillMode)
	{
		if (GetCurrentPath() == null)
		{
			return;
		}
		try
		{
			GetCurrentPath().FillMode = fillMode;
			Color color = GetFillColor();
			bool flag = false;
			// flag is set when the ".DEFAULT" entry is a name equal to ".DEFAULT" and TextOperand
			// is non-empty and different; a set flag suppresses the solid fallback fill.
			if (ExtraResources != null && ExtraResources.ContainsName(".DEFAULT"))
			{
				PdfObject entry = ExtraResources.GetEntry(".DEFAULT");
				if (entry is PdfName && (entry as PdfName).GetValue() == ".DEFAULT" && TextOperand != "" && TextOperand != ".DEFAULT")
				{
					flag = true;
				}
			}
			if (fillBrush != null)
			{
				if (fillBrush is TextureBrush)
				{
					TextureBrush textureBrush = fillBrush as TextureBrush;
					// The texture gets the page matrix appended, while the graphics transform
					// moves onto the path points; both transforms are restored after filling.
					Matrix transform = GetGraphics().Transform;
					Matrix transform2 = textureBrush.Transform;
					textureBrush.MultiplyTransform(pageMatrix, MatrixOrder.Append);
					GetGraphics().Transform = new Matrix();
					GetCurrentPath().Transform(transform);
					GetGraphics().FillPath(textureBrush, GetCurrentPath());
					textureBrush.Transform = transform2;
					GetGraphics().Transform = transform;
				}
				else
				{
					GetGraphics().FillPath(fillBrush, GetCurrentPath());
				}
				// The brush is disposed after one fill, so the next pattern fill needs a new
				// fillBrush.
				fillBrush.Dispose();
				fillBrush = null;
				flag = true;
			}
			if (!flag)
			{
				if (IsStrokeEnabled)
				{
					// With stroking enabled, the fill uses the smaller of the stroke and fill
					// alphas.
					int alpha = Math.Min(StrokeAlpha, FillAlpha);
					Brush brush = new SolidBrush(Color.FromArgb(alpha, color));
					GetGraphics().FillPath(brush, GetCurrentPath());
				}
				else
				{
					GetGraphics().FillPath(new Pen(color).Brush, GetCurrentPath());
				}
			}
		}
		catch (Exception)
		{
		}
		GetCurrentPath().Reset();
	}

	private void SetDashOffset(string[] operands)
	{
		float value = float.Parse(operands[0]);
		Scale = value;
	}

	private PDFColorSpace ResolveColorSpace(string[] operands)
	{
		string text = operands[0];
		// Leading slashes are removed before the lookup; any failure in Create leaves the result
		// null.
		text = text.Replace("/", string.Empty);
		PDFColorSpace result = null;
		try
		{
			result = PDFColorSpace.Create(new PdfName(text), Page.GetPageBase().GetResources(), resources, secondaryResources);
		}
		catch (Exception)
		{
		}
		return result;
	}

	private void SetColorFromOperands(string[] operands, string op, PDFColorSpace colorSpace)
	{
		bool brushApplied = false;
		float[] array;
		// Returns early for an RGB-based colour space whose operand count is neither 3 nor 4.
		if (operands.Length != 3 && operands.Length != 4 && colorSpace != null && colorSpace.BaseColorSpace == ColorSpaceType.RGB)
		{
			return;
		}
		array = new float[3];
		if (colorSpace == null)
		{
			string text = string.Join("", operands);
			// With no colour space, an operand starting with "/" names a pattern: a cached brush
			// is cloned, otherwise LoadPatternBrush is called. A resulting brush returns early;
			// otherwise the colour falls back to white.
			if (text.Substring(0, 1) == "/")
			{
				string key = text.TrimStart('/');
				if (brushCache.ContainsKey(key))
				{
					fillBrush = brushCache[key].Clone() as Brush;
				}
				else
				{
					LoadPatternBrush(key);
				}
				if (fillBrush != null)
				{
					return;
				}
				array = new float[3] { 1f, 1f, 1f };
			}
			else
			{
				float[] values = new float[operands.Length];
				for (int i = 0; i < operands.Length; i++)
				{
					float.TryParse(operands[i], out values[i]);
				}
				// Otherwise the first operand is used as grey: "0.5" gives {0.5, 0.5, 0.5}.
				array = new float[3] { values[0], values[0], values[0] };
			}
		}
		else
		{
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			// Invariant culture makes "0.5" parse with a dot decimal separator; the thread culture
			// is restored after parsing.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			float[] components = new float[operands.Length];
			for (int j = 0; j < operands.Length; j++)
			{
				float.TryParse(operands[j], out components[j]);
			}
			// Other colour spaces convert through ToRGB; plain RGB components are stored in
			// reverse, so index 2 holds red.
			if (colorSpace.ColorSpace != ColorSpaceType.RGB || components.Length == 1 || colorSpace is CalRGBColor || colorSpace.NumComponents == 2 || colorSpace.NumComponents == 4)
			{
				array = colorSpace.ToRGB(components);
			}
			else
			{
				array[2] = components[0];
				array[1] = components[1];
				array[0] = components[2];
			}
			// A fourth operand that is a name sets the colour first and then loads the pattern
			// brush, and the second SetRgbColor is skipped.
			if (operands != null && operands.Length == 4 && operands[3][0] == '/')
			{
				SetRgbColor(op, array);
				string key = operands[3].TrimStart('/');
				if (brushCache.ContainsKey(key))
				{
					fillBrush = brushCache[key].Clone() as Brush;
				}
				else
				{
					LoadPatternBrush(key);
				}
				brushApplied = true;
			}
			Thread.CurrentThread.CurrentCulture = currentCulture;
		}
		if (!brushApplied)
		{
			SetRgbColor(op, array);
		}
	}

	private void SetRgbColor(string op, float[] rgb)
	{
		// Values above 1 are taken as already 0–255, others are scaled: 0.5 becomes 127.5, and the
		// byte cast truncates it to 127.
		float red = rgb[2] > 1f ? rgb[2] : rgb[2] * 255f;
		float green = rgb[1] > 1f ? rgb[1] : rgb[1] * 255f;
		float blue = rgb[0] > 1f ? rgb[0] : rgb[0] * 255f;
		// When op equals the value returned by this PdfNamedAction.b call, the stroke colour
		// changes; any other op changes the fill colour.
		if (op == PdfNamedAction.b("྿", 13))
		{
			// An Empty colour gets alpha 255; otherwise the existing alpha is kept and only the
			// RGB channels are replaced.
			if (GetColorState().GetStrokeColor() == Color.Empty)
			{
				GetColorState().SetStrokeColor(Color.FromArgb(255, (byte)red, (byte)green, (byte)blue));
			}
			else
			{
				GetColorState().SetStrokeColor(Color.FromArgb(GetColorState().GetStrokeColor().A, (byte)red, (byte)green, (byte)blue));
			}
		}
		else if (GetColorState().GetFillColor() == Color.Empty)
		{
			GetColorState().SetFillColor(Color.FromArgb(255, (byte)red, (byte)green, (byte)blue));
		}
		else
		{
			GetColorState().SetFillColor(Color.FromArgb(GetColorState().GetFillColor().A, (byte)red, (byte)green, (byte)blue));
		}
	}
}
