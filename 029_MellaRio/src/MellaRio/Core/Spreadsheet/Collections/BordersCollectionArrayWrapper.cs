/*
 * Presents the borders of all cells in a range as one set. The constructor copies the range's
 * cells once, and each setter writes the value to every cell's borders. Each getter reads the
 * first cell and returns that value only if every other cell agrees; otherwise it returns a
 * neutral value (None or transparent). The indexer instead builds a per-edge wrapper over the
 * parent range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Collections
{
	public class BordersCollectionArrayWrapper : CollectionExtended<object>, IBorders
	{
		private List<IXLSRange> cells = new List<IXLSRange>();

		public BordersCollectionArrayWrapper(IXLSRange range)
			: base(((XlsRange)range).Application, range)
		{
			// The cell list is taken once, here; the getters read cells[0], so a range with no
			// cells makes them throw ArgumentOutOfRangeException.
			cells.AddRange(range.Cells);
		}

		public ExcelColors KnownColor
		{
			get
			{
				ExcelColors knownColor = cells[0].Borders.KnownColor;
				for (int num = 1; num < cells.Count; num++)
				{
					if (cells[num].Borders.KnownColor != knownColor)
					{
						return ExcelColors.None;
					}
				}
				return knownColor;
			}
			set
			{
				int count = cells.Count;
				for (int num = 0; num < count; num++)
				{
					cells[num].Borders.KnownColor = value;
				}
			}
		}

		public Color Color
		{
			get
			{
				Color color = cells[0].Borders.Color;
				// Colors are compared by ARGB, so a named red and FromArgb(255,255,0,0) count as
				// the same color.
				int argb = color.ToArgb();
				for (int num = 1; num < cells.Count; num++)
				{
					if (cells[num].Borders.Color.ToArgb() != argb)
					{
						return PresetColors.Transparent;
					}
				}
				return color;
			}
			set
			{
				int count = cells.Count;
				for (int num = 0; num < count; num++)
				{
					cells[num].Borders.Color = value;
				}
			}
		}

		public IBorder this[BordersLineType Index]
		{
			get
			{
				// A new wrapper is built on each call from Parent, not from the cached cell list.
				return new XlsBorderArrayWrapper((IXLSRange)base.Parent, Index);
			}
		}

		public LineStyleType LineStyle
		{
			get
			{
				LineStyleType lineStyle = cells[0].Borders.LineStyle;
				for (int num = 1; num < cells.Count; num++)
				{
					if (lineStyle != cells[num].Borders.LineStyle)
					{
						return LineStyleType.None;
					}
				}
				return lineStyle;
			}
			set
			{
				int count = cells.Count;
				for (int num = 0; num < count; num++)
				{
					cells[num].Borders.LineStyle = value;
				}
			}
		}

		public LineStyleType Value
		{
			get
			{
				return LineStyle;
			}
			set
			{
				LineStyle = value;
			}
		}
	}
}
