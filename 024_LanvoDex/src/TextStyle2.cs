/*
 * Text drawing settings. The constructor sets the font name and size, black fill and stroke
 * colors, and a small tolerance. Every other field keeps its zero default.
 */
using System.Drawing;
using LanvoDex.Actions;

#pragma warning disable

internal class TextStyle2
{
	internal enum RenderingMode
	{
		FillStrokeText,
		FillText,
		StrokeText
	}

	/// <summary>
	/// Defaults to FillStrokeText, the zero member of RenderingMode.
	/// </summary>
	internal TextStyle2.RenderingMode Mode;

	internal string FontName;

	internal bool HasOutline;

	internal bool HasShadow;

	internal float FontSize;

	internal bool IsHidden;

	internal bool IsUnderlined;

	internal float LineSpacing;

	internal float CharSpacing;

	internal Color FillColor;

	internal Color StrokeColor;

	internal bool IsFilled;

	internal bool IsStroked;

	internal bool IsClipped;

	internal float Tolerance;

	public TextStyle2()
	{
		this.FontName = PdfNamedAction.b("", 10);
		this.FontSize = 12.001f;
		this.FillColor = Color.Black;
		this.StrokeColor = Color.Black;
		this.Tolerance = 0.001f;
	}
}
