/*
 * Lays out one row of labels across columns. LayoutRows builds a label for each tick whose wgi()
 * is non-zero and raises TotalHeight to the tallest label. BuildBlocks then places each collected
 * label in a slot of the given width, centred both ways within TotalHeight. LayoutRows has to run
 * first, because BuildBlocks reads the labels list and the final height.
 */
using System;
using System.Collections;

internal class RowLayout2
	{
		private readonly AxisTitleBox titleBox;

		private readonly SeriesItem series;

		private readonly PageSection section;

		private readonly int columnIndex;

		private float totalHeight;

		private readonly ArrayList labels = new ArrayList();

		internal int ColumnIndex => columnIndex;

		internal float TotalHeight => totalHeight;

		internal RowLayout2(AxisTitleBox titleBox, SeriesItem series, PageSection section, int columnIndex)
		{
			this.titleBox = titleBox;
			this.series = series;
			this.section = section;
			this.columnIndex = columnIndex;
			// The height starts at the section's own height, so the row is never shorter than that
			// even with no labels.
			totalHeight = section.akrk().Height;
		}

		internal void LayoutRows(float width, AxisTick[] ticks, bool reverse)
		{
			for (int i = 0; i < ticks.Length; i++)
			{
				// With reverse set the ticks are visited from last to first, which also reverses
				// the order of labels.
				AxisTick tick = (reverse ? ticks[ticks.Length - (i + 1)] : ticks[i]);
				if ((int)tick.wgi() != 0)
				{
					int index = tick.wgh();
					AxisTick value = series.aqbq().asuh(index);
					LabelFormatter label = titleBox.oht(width, value);
					labels.Add(label);
					totalHeight = Math.Max(totalHeight, label.amwn().Height);
				}
			}
		}

		internal ShapeGroup BuildBlocks(float width, float startX)
		{
			ShapeGroup group = new ShapeGroup();
			group.imh(section.akrl());
			float x = startX;
			foreach (LabelFormatter label in labels)
			{
				if (!label.amwl())
				{
					// Centring example: a width of 50 and a label 30 wide give an offset of (50 -
					// 30) / 2 = 10.
					float offsetX = (width - label.amwn().Width) / 2f;
					float offsetY = (totalHeight - label.amwn().Height) / 2f;
					label.amwm().GetParent().akwk(x + offsetX, offsetY);
					group.imh(label.amwm());
				}
				// x advances even for labels that are skipped, so their slot stays empty and later
				// labels keep their columns.
				x += width;
			}
			return group;
		}
	}
