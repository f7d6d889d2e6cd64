/*
 * Holds one run of text for drawing: its font metrics, fill and stroke colours, position, measured
 * size, rotation, spacing, transform and container. The full constructor checks its arguments and
 * sets every field, and the shorter constructors fill in defaults and pass through to it. Bottom,
 * Top, Frame and Origin are worked out from Location and the font's ascent and descent. Accept
 * sends the element to a visitor and then, based on Alignment, builds one or two extra line paths
 * and sends those to the same visitor.
 */
using System;
using System.Collections;
using System.Text;

internal class TextElement2 : ContentElement, ITransformable
{
	private float angle;

	private ColorValue2 fillColor;

	private FontMetrics metrics;

	/// <summary>
	/// Set only by the full constructor and never changed after that; ReversedText reads it to
	/// decide whether to reverse.
	/// </summary>
	private readonly bool reversed;

	private readonly ColorValue2 strokeColor;

	public bool IsBold;

	public bool IsItalic;

	private System.Drawing.PointF location = System.Drawing.PointF.Empty;

	private System.Drawing.SizeF size = System.Drawing.SizeF.Empty;

	private string text;

	/// <summary>
	/// Zero means Accept draws no extra lines. The values 1, 3 and 99 draw one line, and 2 and 4
	/// draw two lines. Any other value draws nothing after the visit.
	/// </summary>
	public int Alignment;

	private string caption = "";

	private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

	private float spacing;

	private HyperlinkAnnotation style;

	private object tag;

	private PathBuilder2 link;

	private bool visible;

	private TransformMatrix3 transform;

	private PdfPath2 container;

	public FontMetrics Page()
	{
		return metrics;
	}

	public void Page(FontMetrics value)
	{
		metrics = value;
	}

	public ColorValue2 FillColor()
	{
		return fillColor;
	}

	public void FillColor(ColorValue2 value)
	{
		fillColor = value;
	}

	public ColorValue2 StrokeColor()
	{
		return strokeColor;
	}

	public System.Drawing.PointF Location()
	{
		return location;
	}

	public void Location(System.Drawing.PointF value)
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

	public virtual System.Drawing.RectangleF Bounds()
	{
		return bounds;
	}

	public virtual void Bounds(System.Drawing.RectangleF value)
	{
		bounds = value;
	}

	/// <summary>
	/// Reverses the integer codes that CharSequence yields, not the raw chars, and turns each code
	/// back into text with CharCodec.ToText.
	/// </summary>
	public string ReversedText()
	{
		if (!reversed)
		{
			return text;
		}
		ArrayList codes = new ArrayList();
		foreach (int code in new CharSequence(text))
		{
			codes.Add(code);
		}
		codes.Reverse();
		StringBuilder builder = new StringBuilder();
		foreach (int code in codes)
		{
			builder.Append(CharCodec.ToText(code));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Stores content exactly as given, with an empty stroke colour, and leaves size at
	/// SizeF.Empty.
	/// </summary>
	public TextElement2(FontMetrics fontMetrics, System.Drawing.Color color, System.Drawing.PointF position, string content)
	{
		metrics = fontMetrics;
		fillColor = ColorValue2.FromColor(color);
		strokeColor = ColorValue2.Empty;
		location = position;
		text = content;
	}

	public TextElement2(FontMetrics fontMetrics, System.Drawing.Color color, System.Drawing.PointF position, string content, bool bold, bool italic)
		: this(fontMetrics, ColorValue2.FromColor(color), ColorValue2.Empty, position, content, 0f)
	{
		IsItalic = italic;
		IsBold = bold;
	}

	/// <summary>
	/// The size comes from fontMetrics.MeasureText on content as passed, before the main
	/// constructor converts the text.
	/// </summary>
	public TextElement2(FontMetrics fontMetrics, ColorValue2 fill, ColorValue2 stroke, System.Drawing.PointF position, string content, float rotation)
		: this(fontMetrics, fill, stroke, position, content, fontMetrics.MeasureText(content), rotation)
	{
	}

	public TextElement2(FontMetrics fontMetrics, ColorValue2 fill, ColorValue2 stroke, System.Drawing.PointF position, string content, System.Drawing.SizeF textSize, float rotation)
		: this(fontMetrics, fill, stroke, position, content, textSize, rotation, 0f)
	{
	}

	public TextElement2(FontMetrics fontMetrics, ColorValue2 fill, ColorValue2 stroke, System.Drawing.PointF position, string content, System.Drawing.SizeF textSize, float rotation, float charSpacing)
		: this(fontMetrics, fill, stroke, position, content, textSize, rotation, charSpacing, isReversed: false)
	{
	}

	public TextElement2(FontMetrics fontMetrics, ColorValue2 fill, ColorValue2 stroke, System.Drawing.PointF position, string content, System.Drawing.SizeF textSize, float rotation, float charSpacing, bool isReversed)
	{
		int num = 3;
		if (fontMetrics == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		if (fill == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		if (stroke == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		if (content == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		metrics = fontMetrics;
		fillColor = fill;
		strokeColor = stroke;
		location = position;
		// The stored text is the font's converted form of content, so Text() can differ from the
		// string that was passed in.
		text = fontMetrics.Font().ConvertText(content);
		size = textSize;
		angle = rotation;
		spacing = charSpacing;
		reversed = isReversed;
	}

	public TextElement2()
	{
	}

	public System.Drawing.PointF Origin()
	{
		return new System.Drawing.PointF(Left(), Bottom());
	}

	public System.Drawing.SizeF Size()
	{
		return size;
	}

	public void Size(System.Drawing.SizeF value)
	{
		size = value;
	}

	/// <summary>
	/// Bottom lies Ascent below the baseline Y, and Top lies Descent above it. Frame and Origin
	/// both use Bottom as their Y.
	/// </summary>
	public float Bottom()
	{
		return location.Y - metrics.Ascent();
	}

	public float Top()
	{
		return location.Y + metrics.Descent();
	}

	public float Left()
	{
		return location.X;
	}

	public HyperlinkAnnotation Style()
	{
		return style;
	}

	public void Style(HyperlinkAnnotation value)
	{
		style = value;
	}

	public float Angle()
	{
		return angle;
	}

	public void Angle(float value)
	{
		angle = value;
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
	/// Left and Bottom set the corner, and the stored Size sets the extent. Bounds is a separate
	/// field and is not worked out from this frame.
	/// </summary>
	public System.Drawing.RectangleF Frame()
	{
		return new System.Drawing.RectangleF(Left(), Bottom(), Size().Width, Size().Height);
	}

	public object Tag()
	{
		return tag;
	}

	public void Tag(object value)
	{
		tag = value;
	}

	internal PathBuilder2 Link()
	{
		return link;
	}

	internal void Link(PathBuilder2 value)
	{
		link = value;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void IsVisible(bool value)
	{
		visible = value;
	}

	public TransformMatrix3 Transform()
	{
		return transform;
	}

	TransformMatrix3 ITransformable.Transform()
	{
		return Transform();
	}

	public void Transform(TransformMatrix3 value)
	{
		transform = value;
	}

	public PdfPath2 Container()
	{
		return container;
	}

	PdfPath2 ITransformable.Container()
	{
		return Container();
	}

	public void Container(PdfPath2 value)
	{
		container = value;
	}

	public string Caption()
	{
		return caption;
	}

	public void Caption(string value)
	{
		caption = value;
	}

	public override void Accept(IShapeVisitor visitor)
	{
		visitor.Visit(this);
		// The element itself is always visited first, and any line paths are visited after it.
		if (Alignment == 0)
		{
			return;
		}
		float width;
		PdfPath2 path;
		switch (Alignment)
		{
		case 1:
		case 3:
		case 99:
		{
			// Text extraction visitors see only the text, so no line is built for them in this
			// branch.
			if (visitor is TextExtractionVisitor)
			{
				return;
			}
			// The thickness is font size / 25.4, raised by 1.65 for bold. For size 12 that gives
			// 12/25.4 ≈ 0.472, or about 0.779 when bold. The line sits 12/50.8 ≈ 0.236 below Top,
			// which is half the non-bold thickness.
			width = Page().Size() / 25.4f;
			if (Page().IsBold())
			{
				width *= 1.65f;
			}
			System.Drawing.PointF start = new System.Drawing.PointF(Left(), Top() - Page().Size() / 50.8f);
			System.Drawing.PointF end = new System.Drawing.PointF(Left() + Size().Width, Top() - Page().Size() / 50.8f);
			path = PdfPath2.CreateLine(start, end);
			path.Pen(new PenDefinition(FillColor()));
			// The line takes the element's own transform, so it follows any rotation or shear of
			// the text.
			path.Transform(Transform());
			path.Pen().Width(width);
			((ContentElement)path).Accept(visitor);
			break;
		}
		case 2:
		case 4:
		{
			// The thickness is font size / 10. For size 10 that is 1, so one line is centred at
			// Top − 0.5 and the other at Top + 0.5. Together they form a band two units thick,
			// centred on Top. This branch has no extraction-visitor check.
			width = Page().Size() / 10f;
			if (Page().IsBold())
			{
				width *= 1.65f;
			}
			System.Drawing.PointF start = new System.Drawing.PointF(Left(), Top() - 0.5f * width);
			System.Drawing.PointF end = new System.Drawing.PointF(Left() + Size().Width, Top() - 0.5f * width);
			path = PdfPath2.CreateLine(start, end);
			PenDefinition pen = new PenDefinition(FillColor());
			path.Pen(pen);
			path.Transform(Transform());
			path.Pen().Width(width);
			((ContentElement)path).Accept(visitor);
			start = new System.Drawing.PointF(Left(), Top() + 0.5f * width);
			end = new System.Drawing.PointF(Left() + Size().Width, Top() + 0.5f * width);
			path = PdfPath2.CreateLine(start, end);
			path.Transform(Transform());
			// Both lines share one PenDefinition, so setting the width again here also changes the
			// pen of the first path.
			path.Pen(pen);
			path.Pen().Width(width);
			((ContentElement)path).Accept(visitor);
			break;
		}
		}
	}

	public override ContentElement Clone()
	{
		// Transform and Container get their own copies below, so changing them on the copy leaves
		// the original alone. Other reference fields stay as base.Clone leaves them.
		TextElement2 copy = (TextElement2)base.Clone();
		if (Transform() != null)
		{
			copy.Transform(Transform().Clone());
		}
		if (Container() != null)
		{
			copy.Container((PdfPath2)Container().Clone());
		}
		return copy;
	}

	internal TransformMatrix3 CreateTransform()
	{
		// Translating to Location, applying the shear matrix with −0.34906587 in its third slot,
		// and translating back centres the shear on Location rather than on the page origin.
		TransformMatrix3 matrix = new TransformMatrix3();
		matrix.Translate(Location().X, Location().Y);
		matrix.Multiply(new TransformMatrix3(1f, 0f, -0.34906587f, 1f, 0f, 0f));
		matrix.Translate(0f - Location().X, 0f - Location().Y);
		return matrix;
	}

	/// <summary>
	/// The caller must give the measured width of value. Only the width grows, and the height stays
	/// as it was.
	/// </summary>
	public void AppendText(string value, float width)
	{
		text += value;
		size = new System.Drawing.SizeF(size.Width + width, size.Height);
	}

	/// <summary>
	/// Clears the text and size but keeps the position, colours and font.
	/// </summary>
	public void Reset()
	{
		text = string.Empty;
		size = System.Drawing.SizeF.Empty;
	}
}
