/*
 * Holds a primary and a secondary color plus an opacity scale, resolving the colors against an
 * evaluation context. Opacity is stored in thousandths of a percent and exposed both as whole
 * percent and as a 0 to 1 transparency. Each color setter calls DetachTarget when the owner is a
 * FillFormat2. CopyFrom moves state between instances that may use different contexts.
 */
using System;
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellStyleState
{
	private object owner;

	internal EvaluationContext context;

	internal ColorFormat primaryColors = new ColorFormat(true);

	internal ColorFormat secondaryColors = new ColorFormat(true);

	/// <summary>
	/// Opacity in thousandths of a percent; the default 100000 means fully opaque, so Transparency
	/// starts at 0.
	/// </summary>
	private int scaleThousandths = 100000;

	internal CellStyleState(object owner, EvaluationContext context)
	{
		this.owner = owner;
		this.context = context;
	}

	public Color PrimaryColor()
	{
		return primaryColors.ResolveColor(context);
	}

	public void SetPrimaryColor(Color value)
	{
		primaryColors.SetColor(ColorKind.Rgb, value.ToArgb());
		if (owner is FillFormat2)
		{
			((FillFormat2)owner).DetachTarget();
		}
	}

	public CellsColor PrimaryCellsColor()
	{
		return new CellsColor(context, primaryColors);
	}

	public void SetPrimaryCellsColor(CellsColor value)
	{
		primaryColors = value.Format;
		if (owner is FillFormat2)
		{
			((FillFormat2)owner).DetachTarget();
		}
	}

	internal Color SecondaryColor()
	{
		return secondaryColors.ResolveColor(context);
	}

	internal void SetSecondaryColor(Color value)
	{
		secondaryColors.SetColor(ColorKind.Rgb, value.ToArgb());
		if (owner is FillFormat2)
		{
			((FillFormat2)owner).DetachTarget();
		}
	}

	internal int ScaleThousandths()
	{
		return scaleThousandths;
	}

	internal void SetScaleThousandths(int value)
	{
		scaleThousandths = value;
	}

	internal int ScaleWhole()
	{
		return scaleThousandths / 1000;
	}

	internal void SetScaleWhole(int value)
	{
		scaleThousandths = value * 1000;
	}

	public double Transparency()
	{
		// Integer division drops the thousandths first: 75500 gives 75, and (100 - 75) / 100
		// returns 0.25.
		return Math.Round((100 - ScaleWhole()) / 100.0, 2);
	}

	public void SetTransparency(double value)
	{
		int key = 13;
		if (value > 1.0 || value < 0.0)
		{
			throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.DecodeText("ᒤ獲穤兦䁨ↁ᩼楤纔怖㉘ᩄ᜜᩼䍯㰳搵㽷", key));
		}
		// Turns transparency into opacity percent: 0.25 gives 75, which is stored as 75000.
		int scale = 100 - (int)(value * 100.0);
		SetScaleWhole(scale);
	}

	internal void CopyFrom(CellStyleState other)
	{
		scaleThousandths = other.scaleThousandths;
		// A theme color is copied as is only when both instances share a context; otherwise it is
		// resolved to RGB with the source's context, so it shows the same color here.
		if (other.primaryColors.ColorType() != ColorKind.Theme || other.context == context)
		{
			primaryColors.CopyFrom(other.primaryColors);
		}
		else
		{
			primaryColors.SetColor(ColorKind.Rgb, other.primaryColors.ToRgb(other.context));
		}
		if (other.secondaryColors.ColorType() != ColorKind.Theme || other.context == context)
		{
			secondaryColors.CopyFrom(other.secondaryColors);
		}
		else
		{
			secondaryColors.SetColor(ColorKind.Rgb, other.secondaryColors.ToRgb(other.context));
		}
	}
}
