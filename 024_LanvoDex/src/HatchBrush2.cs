/*
 * Holds a hatch-pattern brush: a HatchStyle plus foreground and background colours, registered
 * with the base class as the hatch brush type. The constructor sends all three values through the
 * setters, so the colour checks in those setters also run at construction.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;

internal class HatchBrush2 : BrushBase
{
	private ColorValue2 backgroundBrush;

	private ColorValue2 foregroundBrush;

	private HatchStyle hatchStyle;

	public HatchBrush2(HatchStyle hatchStyle, ColorValue2 foreColor, ColorValue2 backColor)
		: base(PsBrushType.Hatch)
	{
		SetHatchStyle(hatchStyle);
		SetForegroundBrush(foreColor);
		SetBackgroundBrush(backColor);
	}

	/// <summary>
	/// Returns the stored hatch style; nothing is created here.
	/// </summary>
	public HatchStyle CreateDefault()
	{
		return hatchStyle;
	}

	public void SetHatchStyle(HatchStyle value)
	{
		hatchStyle = value;
	}

	public ColorValue2 ForegroundBrush()
	{
		return foregroundBrush;
	}

	public void SetForegroundBrush(ColorValue2 value)
	{
		// When this check holds, the assignment is skipped and an ArgumentNullException is thrown
		// instead.
		if (ColorValue2.ᜁ(value, null))
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		foregroundBrush = value;
	}

	public ColorValue2 BackgroundBrush()
	{
		return backgroundBrush;
	}

	public void SetBackgroundBrush(ColorValue2 value)
	{
		if (ColorValue2.ᜁ(value, null))
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		backgroundBrush = value;
	}
}
