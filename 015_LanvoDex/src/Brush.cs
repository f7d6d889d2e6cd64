/*
 * Holds the settings of a hatch-type brush: a pattern style plus a back and a fore color. The
 * constructor tags the base as Hatch and assigns through the properties, so a null color fails at
 * construction.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;

internal class Brush : BrushBase
{
	private Color2 foreColor;

	private Color2 backColor;

	private HatchStyle hatchStyle;

	public Brush(HatchStyle style, Color2 backColor, Color2 foreColor)
		: base(PsBrushType.Hatch)
	{
		Style = style;
		BackColor = backColor;
		ForeColor = foreColor;
	}

	public HatchStyle Style
	{
		get
		{
			return hatchStyle;
		}
		set
		{
			hatchStyle = value;
		}
	}

	public Color2 BackColor
	{
		get
		{
			return backColor;
		}
		set
		{
			// A null color is rejected here, so both colors are non-null once the constructor
			// returns.
			if (Color2.AreEqual(value, null))
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 12));
			}
			backColor = value;
		}
	}

	public Color2 ForeColor
	{
		get
		{
			return foreColor;
		}
		set
		{
			if (Color2.AreEqual(value, null))
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 13));
			}
			foreColor = value;
		}
	}
}
