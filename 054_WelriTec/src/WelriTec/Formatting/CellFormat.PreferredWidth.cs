// Written from its callers (DocumentReader.ParseCellWidth; its twins NmlAttributeReader(.2).ReadCellWidth and DocFieldReader.ApplyPreferredWidth set it,
// TableWriter.WriteCellFormat and DocumentFieldWriter.14 read it).
using System;

namespace WelriTec.Formatting
{
	public partial class CellFormat
	{
		/// <summary>
		/// The cell's preferred width (w:tcW) as one value. It is kept in the width unit (3014) and the cell width
		/// (key 8, points) or, for a percentage, CellScaling; the value is in twips for Point and fiftieths of a
		/// percent for Percentage, as the readers construct it.
		/// </summary>
		internal PreferredWidth PreferredWidth
		{
			get
			{
				FtsWidth unit = WidthUnit;
				switch (unit)
				{
					case FtsWidth.Percentage:
						return new PreferredWidth(unit, (int)Math.Round(CellScaling * 50f));
					case FtsWidth.Point:
						return new PreferredWidth(unit, (int)Math.Round(CellWidth * 20f));
					default:
						return new PreferredWidth(unit, 0);
				}
			}
			set
			{
				switch (value.ResolvedWidthType)
				{
					case FtsWidth.Auto:
						WidthUnit = FtsWidth.Auto;
						CellWidth = 0f;
						break;
					case FtsWidth.None:
						WidthUnit = FtsWidth.None;
						CellWidth = 0f;
						break;
					case FtsWidth.Percentage:
						WidthUnit = FtsWidth.Percentage;
						CellScaling = value.WidthValue / 50f;
						break;
					case FtsWidth.Point:
						WidthUnit = FtsWidth.Point;
						CellWidth = value.WidthValue / 20f;
						break;
				}
			}
		}
	}
}
