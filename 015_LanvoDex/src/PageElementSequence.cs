/*
 * Adapts a single text element into a layout element. Position, text, area and font come straight
 * from the wrapped element, while the bounding rectangle is a copy taken at construction that only
 * Merge and Clear change. The font's System.Drawing style is translated once into element font
 * style flags. The enumeration members all throw, and width and opacity are static values shared
 * by every instance.
 */
using System;
using System.Collections;
using System.Drawing;
using ElementFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class PageElementSequence : LayoutElement, IEnumerator, IEnumerable
{
	internal PageElementSequence(TextElement5 element)
	{
		akxj = element;
		akxi = akxj.Frame();
		InitializeStyle();
	}

	internal override void Render(SizedShape shape)
	{
	}

	/// <summary>
	/// Regular is assigned only when no style bits are set; otherwise the Bold and Italic bits are
	/// ORed in, so a bold italic font gets both flags.
	/// </summary>
	private void InitializeStyle()
	{
		if (akxj.Page().Style == FontStyle.Regular)
		{
			akxk = ElementFontStyle.Regular;
		}
		if ((akxj.Page().Style & FontStyle.Bold) == FontStyle.Bold)
		{
			akxk |= ElementFontStyle.Bold;
		}
		if ((akxj.Page().Style & FontStyle.Italic) == FontStyle.Italic)
		{
			akxk |= ElementFontStyle.Italic;
		}
	}

	internal override PointF IsEnabled()
	{
		return akxj.Location();
	}

	internal override void SetPosition(PointF value)
	{
		akxj.Location(value);
	}

	internal override string Label()
	{
		return akxj.Text();
	}

	internal override RectangleF GetArea()
	{
		return akxj.Bounds();
	}

	internal override void SetArea(RectangleF value)
	{
		akxj.Bounds(value);
	}

	/// <summary>
	/// Appends the other run's text together with its width, then grows the cached bounds to the
	/// union of both rectangles.
	/// </summary>
	internal void Merge(PageElementSequence other)
	{
		akxj.AppendText(other.Label(), other.Bounds().Width);
		akxi = RectangleF.Union(Bounds(), other.Bounds());
	}

	internal void Clear()
	{
		akxj.ClearText();
		// After the reset the cached bounds are an empty rectangle at the origin, so a later Merge
		// produces a union that includes the point (0,0).
		akxi = default(RectangleF);
	}

	internal override float Scale()
	{
		return akxj.Page().Size;
	}

	internal ScaledFont Font
	{
		get
		{
			return akxj.Page();
		}
	}

	internal ScaledFont Font2
	{
		get
		{
			return akxj.Page();
		}
	}

	internal override ElementFontStyle Style()
	{
		return akxk;
	}

	internal ArgbColor Decoration
	{
		get
		{
			return akxj.FillColor();
		}
	}

	/// <summary>
	/// Returns the cached rectangle, which can differ from GetArea, because GetArea asks the
	/// wrapped element.
	/// </summary>
	internal override RectangleF Bounds()
	{
		return akxi;
	}

	internal override PointF Anchor()
	{
		RectangleF rect = Bounds();
		// Centre of the cached bounds; for example, the rectangle (10, 20, 40, 8) gives (30, 24).
		return new PointF(rect.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Opacity()
	{
		return akxm;
	}

	internal override float Width()
	{
		return akxl;
	}

	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4) + ToString());
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8) + ToString());
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 11) + ToString());
	}

	internal override bool IsSelected()
	{
		return false;
	}

	public override object Current
	{
		get
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4) + ToString());
		}
	}

	internal override float Weight()
	{
		return Bounds().Width;
	}

	internal override string Caption()
	{
		return akxj.Page().FontName;
	}

	internal override bool IsVisible()
	{
		return true;
	}

	static PageElementSequence()
	{
		akxl = 0.3f;
		akxm = 1;
	}
}
