/*
 * Keeps a color format and two scale values tied to a color stop list, and builds its CellsColor
 * view from the context of that list's parent. The transparency members work like those of
 * CellStyleState, and CopyFrom copies all three values.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ScalingOptions
{
	private ColorStopList colorStops;

	private int scale;

	internal ColorFormat colorSet;

	private int scaleThousandths = 100000;

	internal ScalingOptions(ColorStopList colorStops)
	{
		this.colorStops = colorStops;
		colorSet = new ColorFormat(true);
	}

	public double Scale()
	{
		return (double)scale / 1000.0;
	}

	public void SetScale(double value)
	{
		// Stored in thousandths, rounding half up for positive input: 1.2345 gives (int)1235.0 =
		// 1235, which reads back as 1.235.
		scale = (int)(value * 1000.0 + 0.5);
	}

	public CellsColor CellsColor()
	{
		// The returned object uses colorSet as its format and takes the context of the color stop
		// list's parent.
		return new CellsColor(colorStops.Parent().Context)
		{
			Format = colorSet
		};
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
		return Math.Round((100 - ScaleWhole()) / 100.0, 2);
	}

	public void SetTransparency(double value)
	{
		int key = 6;
		if (value > 1.0 || value < 0.0)
		{
			throw new FormulaException3(ErrorCode.InvalidArgument, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.DecodeText("ᒤ獲穤兦䁨ↁ᩼楤纔怖㉘ᩄ᜜᩼䍯㰳搵㽷", key));
		}
		int scale = 100 - (int)(value * 100.0);
		SetScaleWhole(scale);
	}

	internal void CopyFrom(ScalingOptions other)
	{
		scaleThousandths = other.scaleThousandths;
		colorSet.CopyFrom(other.colorSet);
		scale = other.scale;
	}
}
