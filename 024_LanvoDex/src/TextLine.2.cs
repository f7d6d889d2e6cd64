/*
 * Holds a line of layout elements stored across rows, which the indexer presents as one flat
 * sequence. Glyphs added through AddElement are moved to a shared baseline, which the first glyph
 * sets. The line also reports measurements over its items: an average of item ratios and gaps, a
 * summed extent, and the tallest measured glyph text, looking one level into text blocks.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class TextLine : ElementContainer
{
	internal TextLine()
	{
		// The sentinel shows that no glyph has fixed the baseline yet.
		this.baseline = TextLine.NoBaseline;
	}

	internal TextLine(ArrayList elements)
	{
		this.baseline = TextLine.NoBaseline;
		this.rows.AddRow(elements);
	}

	/// <summary>
	/// Another TextLine is copied item by item, so each glyph goes through baseline alignment. Any
	/// other element becomes a single item.
	/// </summary>
	internal TextLine(LayoutElement element)
	{
		this.baseline = TextLine.NoBaseline;
		TextLine line = element as TextLine;
		if (line == null)
		{
			this.AddElement(element);
			return;
		}
		for (int i = 0; i < line.ItemCount; i++)
		{
			this.AddElement(line[i]);
		}
	}

	/// <summary>
	/// The run is built from position 0 over this line's rows.
	/// </summary>
	internal TextRun CreateSegment(int count)
	{
		return new TextRun(0, count, this.rows);
	}

	internal override bool AddElement(LayoutElement element)
	{
		GlyphElement glyph = element as GlyphElement;
		if (glyph != null)
		{
			this.AlignToBaseline(glyph);
		}
		return base.AddElement(element);
	}

	/// <summary>
	/// The first glyph fixes the baseline at its anchor Y. Later glyphs keep their X but are moved
	/// to that Y. Example: with baseline 12, a glyph at (30, 15) becomes (30, 12).
	/// </summary>
	private void AlignToBaseline(GlyphElement glyph)
	{
		if (this.baseline == TextLine.NoBaseline)
		{
			this.baseline = glyph.Anchor.Y;
			return;
		}
		if (glyph.Anchor.Y != this.baseline)
		{
			PointF anchor = glyph.Anchor;
			glyph.Anchor = new PointF(anchor.X, this.baseline);
		}
	}

	/// <summary>
	/// Shifts every item's anchor by delta, taking items in flattened index order.
	/// </summary>
	internal void Offset(PointF delta)
	{
		for (int i = 0; i < this.ItemCount; i++)
		{
			PointF pointF = this[i].Anchor;
			this[i].Anchor = new PointF(pointF.X + delta.X, pointF.Y + delta.Y);
		}
	}

	internal override float AverageRatio
	{
		get
		{
			// Averages n item ratios together with the n-1 gaps between neighbours, hence the
			// divisor 2n-1. Example: three items with ratio 2 and gaps of 1 give (2+3+3)/5 = 1.6.
			float total = 0f;
			float lastRatio;
			if (this.ItemCount > 0)
			{
				lastRatio = this[this.ItemCount - 1].AverageRatio;
			}
			else
			{
				lastRatio = 0f;
			}
			total = lastRatio;
			for (int i = 0; i < this.ItemCount - 1; i++)
			{
				total += (float)GeometryUtil.Distance(this[i], this[i + 1]);
				total += this[i].AverageRatio;
			}
			// An empty line returns 0.
			if (this.ItemCount <= 0)
			{
				return 0f;
			}
			return total / (float)(2 * this.ItemCount - 1);
		}
	}

	internal new RectangleF ContentBounds
	{
		get
		{
			return base.ContentBounds;
		}
	}

	internal LayoutElement this[int index]
	{
		get
		{
			// With exactly one row, the index is checked against that row directly.
			if (this.RowCount2 == 1)
			{
				if (index < 0 || index >= this.rows.GetRow(0).Count)
				{
					throw new InvalidOperationException(PdfNamedAction.b("", 3));
				}
				return (LayoutElement)this.rows.GetRow(0)[index];
			}
			// Zero rows throw for every index.
			if (this.RowCount2 <= 1)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 3));
			}
			for (int row = 0; row < this.rows.Count; row++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException(PdfNamedAction.b("", 3));
				}
				if (index < this.rows.GetRow(row).Count)
				{
					return (LayoutElement)this.rows.GetRow(row)[index];
				}
				// The index is reduced by each earlier row's count until it falls inside a row.
				// Example: with rows of 3 and 4 items, index 5 becomes 2 in the second row.
				// Indexes past the end throw.
				index -= this.rows.GetRow(row).Count;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 3));
		}
	}

	internal override float LargestExtent
	{
		get
		{
			float num = 0f;
			// Enumerating the line yields TextRun items. The extents are summed rather than
			// maximised, giving the total along the line.
			foreach (object obj in ((IEnumerable)this))
			{
				TextRun run = (TextRun)obj;
				num += run.Element.LargestExtent;
			}
			return num;
		}
	}

	internal int RowCount2
	{
		get
		{
			return this.RowCount;
		}
	}

	/// <summary>
	/// Reading returns the first item's anchor, so it throws on an empty line. Setting updates only
	/// the base anchor and moves no items.
	/// </summary>
	internal override PointF Anchor
	{
		get
		{
			return this[0].Anchor;
		}
		set
		{
			base.Anchor = value;
		}
	}

	internal int ItemCount
	{
		get
		{
			int num = 0;
			// With a single row, its count is returned directly. Otherwise the counts of all rows
			// are summed.
			if (this.rows.Count == 1)
			{
				return this.rows.GetRow(0).Count;
			}
			int row = 0;
			while (row < this.rows.Count)
			{
				num += this.rows.GetRow(row).Count;
				row++;
			}
			return num;
		}
	}

	internal float MaxHeight
	{
		get
		{
			// Takes the largest measured text height among glyph items. For TextBlock items it
			// also checks glyphs from the block's enumeration and from its AllElements. Other
			// element types add nothing, and the result is 0 when no glyph is found.
			float num = 0f;
			IEnumerator enumerator = this.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Current;
					TextRun run = (TextRun)obj;
					GlyphElement glyph = run.Element as GlyphElement;
					if (glyph != null)
					{
						num = Math.Max(num, glyph.Font.MeasureString(glyph.Description).Height);
					}
					else
					{
						TextBlock block = run.Element as TextBlock;
						if (block != null)
						{
							IEnumerator enumerator2 = block.GetEnumerator();
							try
							{
								while (enumerator2.MoveNext())
								{
									object obj2 = enumerator2.Current;
									TextRun run2 = (TextRun)obj2;
									num = TextLine.MaxGlyphHeight(num, run2);
								}
							}
							finally
							{
								IDisposable disposable = enumerator2 as IDisposable;
								if (disposable != null)
								{
									disposable.Dispose();
								}
							}
							IEnumerator enumerator3 = block.AllElements.GetEnumerator();
							try
							{
								while (enumerator3.MoveNext())
								{
									object obj3 = enumerator3.Current;
									TextRun run3 = (TextRun)obj3;
									num = TextLine.MaxGlyphHeight(num, run3);
								}
							}
							finally
							{
								IDisposable disposable2 = enumerator3 as IDisposable;
								if (disposable2 != null)
								{
									disposable2.Dispose();
								}
							}
						}
					}
				}
			}
			finally
			{
				IDisposable disposable3 = enumerator as IDisposable;
				if (disposable3 != null)
				{
					disposable3.Dispose();
				}
			}
			return num;
		}
	}

	/// <summary>
	/// Non-glyph runs leave the height unchanged.
	/// </summary>
	private static float MaxGlyphHeight(float height, TextRun run)
	{
		GlyphElement glyph = run.Element as GlyphElement;
		if (glyph != null)
		{
			height = Math.Max(height, glyph.Font.MeasureString(glyph.Description).Height);
		}
		return height;
	}

	/// <summary>
	/// The Y shared by this line's glyphs, or NoBaseline until the first glyph arrives.
	/// </summary>
	private float baseline;

	private static readonly float NoBaseline = -1f;
}
