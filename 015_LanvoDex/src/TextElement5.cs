/*
 * Holds one run of text to be drawn: font metrics, fill and border colors, a baseline point, a
 * measured size, line thickness and spacing, plus an optional transform and shape. Vertical extent
 * comes from the baseline: Top subtracts the font ascent, Bottom adds the descent, and Frame pairs
 * Left and Top with the stored size. Accept hands the element to the dispatcher and then, for
 * decoration types 1 to 4, draws one or two horizontal lines in the fill color with the element's
 * transform. AppendText and ClearText keep text and width in step, so those lines span the whole
 * run.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TextElement5 : PathElement2, IProviderFactory
{
	private float thickness;
	private ArgbColor fillColor;
	/// <summary>
	/// Font metrics; Top, Bottom and Accept read it, so an element made with the parameterless
	/// constructor needs Page set before any geometry call.
	/// </summary>
	private ScaledFont page;
	private bool isRightToLeft;
	private ArgbColor borderColor;
	internal bool firstOption;
	internal bool secondOption;
	private PointF location;
	private SizeF size;
	private string text;
	/// <summary>
	/// Chooses Accept's decoration: 0 draws nothing, 1 and 3 draw one thin line, 2 and 4 draw a
	/// pair of heavier lines; other values also draw nothing.
	/// </summary>
	internal int decorationType;
	private string fontName;
	private RectangleF bounds;
	private float spacing;
	private PsHyperlink font;
	private object tag;
	private ElementContainer2 container;
	private bool isVisible;
	private TransformMatrix transform;
	private PathGeometry2 shape;

	/// <summary>
	/// Stores the string as given, without EncodeHex, and leaves size empty and thickness and
	/// spacing at zero.
	/// </summary>
	public TextElement5(ScaledFont metrics, Color color, PointF point, string value)
	{
		location = PointF.Empty;
		size = SizeF.Empty;
		fontName = "";
		bounds = RectangleF.Empty;
		page = metrics;
		fillColor = ArgbColor.FromColor(color);
		borderColor = ArgbColor.ArgbZero;
		location = point;
		text = value;
	}

	/// <summary>
	/// Chains to the measuring constructor with ArgbColor.ArgbZero as border and zero thickness,
	/// then sets the two option flags.
	/// </summary>
	public TextElement5(ScaledFont metrics, Color color, PointF point, string value, bool first, bool second)
		: this(metrics, ArgbColor.FromColor(color), ArgbColor.ArgbZero, point, value, 0f)
	{
		secondOption = second;
		firstOption = first;
	}

	/// <summary>
	/// Measures the caller's unencoded string; this call runs before the null checks below, so a
	/// null metrics fails here and not with ArgumentNullException.
	/// </summary>
	public TextElement5(ScaledFont metrics, ArgbColor fill, ArgbColor border, PointF point, string value, float lineThickness)
		: this(metrics, fill, border, point, value, metrics.MeasureSize(value), lineThickness)
	{
	}

	public TextElement5(ScaledFont metrics, ArgbColor fill, ArgbColor border, PointF point, string value, SizeF textSize, float lineThickness)
		: this(metrics, fill, border, point, value, textSize, lineThickness, 0f)
	{
	}

	public TextElement5(ScaledFont metrics, ArgbColor fill, ArgbColor border, PointF point, string value, SizeF textSize, float lineThickness, float lineSpacing)
		: this(metrics, fill, border, point, value, textSize, lineThickness, lineSpacing, false)
	{
	}

	/// <summary>
	/// Rejects null metrics, colors or text, then stores the text passed through the typeface's
	/// EncodeHex, so Text returns the encoded form.
	/// </summary>
	public TextElement5(ScaledFont metrics, ArgbColor fill, ArgbColor border, PointF point, string value, SizeF textSize, float lineThickness, float lineSpacing, bool rightToLeft)
	{
		location = PointF.Empty;
		size = SizeF.Empty;
		fontName = "";
		bounds = RectangleF.Empty;
		if (metrics == null)
		{
			throw new ArgumentNullException();
		}
		if (fill == null)
		{
			throw new ArgumentNullException();
		}
		if (border == null)
		{
			throw new ArgumentNullException();
		}
		if (value == null)
		{
			throw new ArgumentNullException();
		}
		page = metrics;
		fillColor = fill;
		borderColor = border;
		location = point;
		text = metrics.Typeface.EncodeHex(value);
		size = textSize;
		thickness = lineThickness;
		spacing = lineSpacing;
		isRightToLeft = rightToLeft;
	}

	public TextElement5()
	{
		location = PointF.Empty;
		size = SizeF.Empty;
		fontName = "";
		bounds = RectangleF.Empty;
	}

	public ScaledFont Page()
	{
		return page;
	}

	public void Page(ScaledFont value)
	{
		page = value;
	}

	public ArgbColor FillColor()
	{
		return fillColor;
	}

	public void FillColor(ArgbColor value)
	{
		fillColor = value;
	}

	public ArgbColor BorderColor()
	{
		return borderColor;
	}

	public PointF Location()
	{
		return location;
	}

	public void Location(PointF value)
	{
		location = value;
	}

	public virtual string Text()
	{
		return text;
	}

	public virtual void Text(string value)
	{
		text = value;
	}

	public virtual RectangleF Bounds()
	{
		return bounds;
	}

	public virtual void Bounds(RectangleF value)
	{
		bounds = value;
	}

	/// <summary>
	/// Right-to-left runs are split into code points, reversed and rebuilt, so code points A B C
	/// come back as C B A; other text is returned as stored.
	/// </summary>
	public string GetVisualText()
	{
		if (!isRightToLeft)
		{
			return text;
		}
		ArrayList codes = new ArrayList();
		foreach (int code in new TextCodeEnumerator(text))
		{
			codes.Add(code);
		}
		codes.Reverse();
		StringBuilder builder = new StringBuilder();
		foreach (int code in codes)
		{
			builder.Append(CodePoints.FromCodePoint(code));
		}
		return builder.ToString();
	}

	public PointF Origin()
	{
		return new PointF(Left(), Top());
	}

	public SizeF Size()
	{
		return size;
	}

	public void Size(SizeF value)
	{
		size = value;
	}

	/// <summary>
	/// Location is the baseline point: Y 100 with ascent 8 gives a top of 92.
	/// </summary>
	public float Top()
	{
		return location.Y - page.Ascent;
	}

	/// <summary>
	/// Y 100 with descent 3 gives 103; the decoration lines in Accept are placed from this value.
	/// </summary>
	public float Bottom()
	{
		return location.Y + page.Descent;
	}

	public float Left()
	{
		return location.X;
	}

	public PsHyperlink Font()
	{
		return font;
	}

	public void Font(PsHyperlink value)
	{
		font = value;
	}

	public float Thickness()
	{
		return thickness;
	}

	public void Thickness(float value)
	{
		thickness = value;
	}

	public float Spacing()
	{
		return spacing;
	}

	public void Spacing(float value)
	{
		spacing = value;
	}

	/// <summary>
	/// Height comes from the stored size, not from Bottom, so it can differ from ascent plus
	/// descent.
	/// </summary>
	public RectangleF Frame()
	{
		return new RectangleF(Left(), Top(), Size().Width, Size().Height);
	}

	public object Tag()
	{
		return tag;
	}

	public void Tag(object value)
	{
		tag = value;
	}

	internal ElementContainer2 Container()
	{
		return container;
	}

	internal void Container(ElementContainer2 value)
	{
		container = value;
	}

	public bool IsVisible()
	{
		return isVisible;
	}

	public void IsVisible(bool value)
	{
		isVisible = value;
	}

	/// <summary>
	/// Paired with the Transform setter; the same matrix is given to every decoration line and
	/// handled separately by Clone.
	/// </summary>
	public TransformMatrix Effect()
	{
		return transform;
	}

	public void Transform(TransformMatrix value)
	{
		transform = value;
	}

	public PathGeometry2 Shape()
	{
		return shape;
	}

	public void Shape(PathGeometry2 value)
	{
		shape = value;
	}

	public string FontName()
	{
		return fontName;
	}

	public void FontName(string value)
	{
		fontName = value;
	}

	/// <summary>
	/// Visits the element itself first, then sends any decoration to the same dispatcher as
	/// separate line geometries.
	/// </summary>
	public override void Accept(Dispatcher dispatcher)
	{
		dispatcher.Visit(this);
		if (decorationType == 0)
		{
			return;
		}
		PathGeometry2 line;
		float lineWidth;
		switch (decorationType)
		{
		case 1:
		case 3:
		{
			// Types 1 and 3 draw nothing for a PdfPagePainter; types 2 and 4 draw for every
			// dispatcher.
			if (dispatcher is PdfPagePainter)
			{
				return;
			}
			// Font size 12.7 gives width 0.5, or 0.825 when bold.
			lineWidth = Page().Size / 25.4f;
			if (Page().IsBold)
			{
				lineWidth *= 1.65f;
			}
			// The line runs from Left to Left plus the measured width, size/50.8 above Bottom:
			// 0.25 for size 12.7.
			PointF start = new PointF(Left(), Bottom() - Page().Size / 50.8f);
			line = PathGeometry2.FromLine(start, new PointF(Left() + Size().Width, Bottom() - Page().Size / 50.8f));
			line.Matrix(new PenSettings(FillColor()));
			line.Effect(Effect());
			// Width is set through the pen returned by Matrix(), so it must follow attaching the
			// pen.
			line.Matrix().Width = lineWidth;
			line.Accept(dispatcher);
			return;
		}
		case 2:
		case 4:
		{
			// Font size 12 gives width 1.2, or 1.98 when bold.
			lineWidth = Page().Size / 10f;
			if (Page().IsBold)
			{
				lineWidth *= 1.65f;
			}
			// Lines sit half a width above and below Bottom: with width 1.2, at Bottom minus 0.6
			// and Bottom plus 0.6.
			PointF upper = new PointF(Left(), Bottom() - 0.5f * lineWidth);
			line = PathGeometry2.FromLine(upper, new PointF(Left() + Size().Width, Bottom() - 0.5f * lineWidth));
			// One pen object serves both lines, so its width is set twice to the same value.
			PenSettings pen = new PenSettings(FillColor());
			line.Matrix(pen);
			line.Effect(Effect());
			line.Matrix().Width = lineWidth;
			line.Accept(dispatcher);
			PointF lower = new PointF(Left(), Bottom() + 0.5f * lineWidth);
			line = PathGeometry2.FromLine(lower, new PointF(Left() + Size().Width, Bottom() + 0.5f * lineWidth));
			line.Effect(Effect());
			line.Matrix(pen);
			line.Matrix().Width = lineWidth;
			line.Accept(dispatcher);
			return;
		}
		}
	}

	/// <summary>
	/// Starts from base.Clone, then replaces the copy's transform with Effect().ahbo() when
	/// TransformMatrix.ahbe(Effect(), null) holds, and its shape with Shape().Clone() when one
	/// exists.
	/// </summary>
	public override PathElement2 Clone()
	{
		TextElement5 copy = (TextElement5)base.Clone();
		if (TransformMatrix.ahbe(Effect(), null))
		{
			copy.Transform(Effect().ahbo());
		}
		if (Shape() != null)
		{
			copy.Shape((PathGeometry2)Shape().Clone());
		}
		return copy;
	}

	/// <summary>
	/// Calls ahbe with the location, ahbg with a fixed matrix whose only off-diagonal entry is
	/// -0.34906587, then ahbe with the negated location.
	/// </summary>
	internal TransformMatrix CreateItalicTransform()
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF pointF = Location();
		matrix.ahbe(pointF.X, pointF.Y);
		matrix.ahbg(new TransformMatrix(1f, 0f, -0.34906587f, 1f, 0f, 0f));
		pointF = Location();
		matrix.ahbe(0f - pointF.X, 0f - pointF.Y);
		return matrix;
	}

	/// <summary>
	/// Appends the value as given and widens the stored size by the given width, keeping the
	/// height, so Frame and the decoration lines cover the longer run.
	/// </summary>
	public void AppendText(string value, float width)
	{
		text += value;
		size = new SizeF(size.Width + width, size.Height);
	}

	/// <summary>
	/// Empties text and size together, so decoration lines drawn afterwards have zero length.
	/// </summary>
	public void ClearText()
	{
		text = string.Empty;
		size = SizeF.Empty;
	}
}
