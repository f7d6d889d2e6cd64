using System.Drawing;

/// <summary>
/// A drawable element with text, a font value fixed at construction, a bold flag and a line spacing
/// that also sizes its bounds. Accept passes this element to the visitor.
/// </summary>
internal class TextElement : DrawableElement
{
	private readonly Color2 font;

	private bool isBold;

	private float lineSpacing;

	public TextElement(PointF location, string text, float lineSpacing)
		: this(location, text, lineSpacing, Color2.ᜋ)
	{
	}

	public TextElement(PointF location, string text, float lineSpacing, Color2 font)
		: base(location, text)
	{
		LineSpacing = lineSpacing;
		this.font = font;
	}

	public override RectangleF Bounds
	{
		get
		{
			// The bounds are a square whose side is LineSpacing, placed at the point that ᜌ()
			// returns, so changing LineSpacing resizes them.
			return new RectangleF(ᜌ(), new SizeF(LineSpacing, LineSpacing));
		}
	}

	public bool IsBold
	{
		get
		{
			return isBold;
		}
		set
		{
			isBold = value;
		}
	}

	public float LineSpacing
	{
		get
		{
			return lineSpacing;
		}
		set
		{
			lineSpacing = value;
		}
	}

	public Color2 Font
	{
		get
		{
			return font;
		}
	}

	public override void Accept(IElementVisitor visitor)
	{
		visitor.ᜀ(this);
	}
}
