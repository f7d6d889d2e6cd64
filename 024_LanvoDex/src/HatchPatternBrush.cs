/*
 * Holds a hatch style and two colours for a brush tagged PsBrushType.Hatch through the base
 * constructor.
 */
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;
internal class HatchPatternBrush : BrushBase2 {
	private ColorValue2 foreBrush;
	private ColorValue2 backBrush;
	private HatchStyle style;

	public HatchPatternBrush(HatchStyle hatchStyle, ColorValue2 back, ColorValue2 fore)
		: base(PsBrushType.Hatch)
	{
		// Going through the setters applies their null checks during construction, so a null back
		// or fore colour throws ArgumentNullException.
		Style(hatchStyle);
		BackBrush(back);
		ForeBrush(fore);
	}

	[SpecialName]
	public HatchStyle Style()
	{
		return style;
	}

	[SpecialName]
	public void Style(HatchStyle value)
	{
		style = value;
	}

	[SpecialName]
	public ColorValue2 BackBrush()
	{
		return backBrush;
	}

	[SpecialName]
	public void BackBrush(ColorValue2 value)
	{
		// The null test goes through ColorValue2.aaoa, and backBrush is left unchanged when it
		// throws.
		if (ColorValue2.aaoa(value, (ColorValue2)null))
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("", 5));
		}
		backBrush = value;
	}

	[SpecialName]
	public ColorValue2 ForeBrush()
	{
		return foreBrush;
	}

	[SpecialName]
	public void ForeBrush(ColorValue2 value)
	{
		if (ColorValue2.aaoa(value, (ColorValue2)null))
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("", 13));
		}
		foreBrush = value;
	}
}
