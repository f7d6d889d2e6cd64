/*
 * Collects page elements into one row and measures it. Add sorts incoming elements by kind. Text
 * groups and boxes either merge into an existing text group at the same height or become items of
 * their own. Rows, paragraphs and other collections are unpacked or wrapped and fed back through
 * Add. The spacing methods take differences between consecutive items' Y locations, and
 * ComputeRowHeight averages them; a single-item row borrows its gap from the parent row instead,
 * with fallbacks when nothing is found.
 */
using Spire.License;
using LanvoDex.General.Find;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using LanvoDex.Tables;
using LanvoDex.Tables.Design;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ElementRow : ElementCollection2
{
	/// <summary>
	/// Draws the items first, then the row outline on top of them in the row color.
	/// </summary>
	internal override void Accept(LayoutVisitor visitor)
	{
		base.DrawItems(visitor);
		Painter.DrawBounds(visitor, this.Bounds(), Painter.RowColor);
	}

	internal override bool Add(Element element)
	{
		bool result = true;
		if (element is TextGroup || element is BoxElement)
		{
			// The overlap ratio is tested in both directions, so a small element inside a large
			// one, or the reverse, still counts; elements below the threshold are added as
			// separate items.
			if (Metrics.OverlapRatio(element, this) >= ElementRow.MinOverlap || Metrics.OverlapRatio(this, element) >= ElementRow.MinOverlap)
			{
				bool merged = false;
				// Merges into the first TextGroup whose location Y nearly matches and whose bounds
				// Y is within 1.5; a matching item of another type is passed over.
				foreach (ElementWrapper wrapper in this)
				{
					PointF location = wrapper.Target().Location();
					if (!Metrics.NearlyEqual(location.Y, element.Location().Y))
					{
						continue;
					}
					RectangleF bounds = wrapper.Target().Bounds();
					if (!Metrics.NearlyEqual(bounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (wrapper.Target() is TextGroup)
					{
						((TextGroup)wrapper.Target()).Add(element);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					base.Add(element);
				}
				return result;
			}
			base.Add(element);
			return result;
		}
		// Nested rows and collections are flattened: each inner target goes through Add again, so
		// the same merge rules apply to it.
		ElementRow row = element as ElementRow;
		if (row != null)
		{
			foreach (ElementWrapper wrapper in row)
			{
				this.Add(wrapper.Target());
			}
			return result;
		}
		Paragraph paragraph = element as Paragraph;
		if (paragraph != null)
		{
			// A paragraph is wrapped in a TextGroup and re-added, so it takes the text-group path
			// above.
			TextGroup group = new TextGroup(paragraph);
			this.Add(group);
			return result;
		}
		ElementCollection2 collection = element as ElementCollection2;
		if (collection != null)
		{
			foreach (ElementWrapper wrapper in collection)
			{
				this.Add(wrapper.Target());
			}
			return result;
		}
		// Only element kinds not handled above are rejected, with false.
		result = false;
		return result;
	}

	internal override void AddRange(ArrayList elements)
	{
		foreach (Element element in elements)
		{
			this.Add(element);
		}
	}

	/// <summary>
	/// Returns 0 unless the row holds more than two items.
	/// </summary>
	internal float AverageSpacing()
	{
		double num = 0.0;
		if (this.ItemCount() > 2)
		{
			num = Statistics.Average(this.GetVerticalSpacings());
			num /= (double)this.Opacity();
		}
		return (float)num;
	}

	/// <summary>
	/// Returns end - start - 1 gaps, between items i and i+1 for i from start to end - 2; start 1
	/// and end 4 give Y2 - Y1 and Y3 - Y2, and a range of one item or fewer gives an empty list.
	/// </summary>
	internal ArrayList GetVerticalSpacings(int start, int end)
	{
		if (start < 0)
		{
			throw new ArgumentException("参数错误！" + this.ToString());
		}
		if (end > this.ItemCount())
		{
			throw new ArgumentException("参数错误！" + this.ToString());
		}
		ArrayList arrayList = new ArrayList();
		int num = end - start - 1;
		int num2 = 0;
		while (num2 < num)
		{
			double num3 = (double)(this.ItemAt(num2 + start + 1).Location().Y - this.ItemAt(num2 + start).Location().Y);
			arrayList.Add(num3);
			num2++;
		}
		return arrayList;
	}

	/// <summary>
	/// n items give n - 1 gaps, so Y values 10, 24 and 38 give 14 and 14; a gap is negative when
	/// the later item has the smaller Y.
	/// </summary>
	internal ArrayList GetVerticalSpacings()
	{
		ArrayList arrayList = new ArrayList();
		if (this.ItemCount() <= 1)
		{
			return arrayList;
		}
		double num = (double)this.ItemAt(0).Location().Y;
		int num2 = 1;
		while (num2 < this.ItemCount())
		{
			double num3 = (double)this.ItemAt(num2).Location().Y;
			double num4 = num3 - num;
			arrayList.Add(num4);
			num = num3;
			num2++;
		}
		return arrayList;
	}

	/// <summary>
	/// Index i - 1 is the gap that ends at item i, so the result indexes straight into
	/// GetVerticalSpacings; Y must match exactly, and item 0 is never matched.
	/// </summary>
	internal int SpacingIndexOf(Element element)
	{
		for (int i = 1; i < this.ItemCount(); i++)
		{
			double y = (double)this.ItemAt(i).Location().Y;
			if (y == (double)element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float ComputeRowHeight()
	{
		double val = 0.0;
		// Average gap rounded to the nearest half: 13.3 becomes 26.6, then 27, then 13.5, and the
		// final int cast truncates that to 13.
		if (this.ItemCount() > 1)
		{
			val = Statistics.Average(this.GetVerticalSpacings());
			val *= 2.0;
			val = Math.Round(val);
			val /= 2.0;
		}
		else if (this.Parent() != null)
		{
			ElementRow parentRow = this.Parent() as ElementRow;
			if (parentRow != null)
			{
				ArrayList spacings = parentRow.GetVerticalSpacings();
				int index = parentRow.SpacingIndexOf(this);
				if (index > -1)
				{
					val = (double)spacings[index];
				}
				else
				{
					// Falls back to the parent's own height, which may recurse further up.
					val = (double)parentRow.ComputeRowHeight();
				}
				// A small gap that is more than 1 below this row's own height is replaced by that
				// height.
				if (val < 6.0 && this.Bounds().Height - val > 1.0)
				{
					val = (double)this.Bounds().Height;
				}
			}
		}
		if (val == 0.0)
		{
			// For a single item, takes the tallest child height plus 0.5, with box children
			// counting as 1.
			if (this.ItemCount() == 1)
			{
				for (int i = 0; i < this.ItemAt(0).ChildCount(); i++)
				{
					BoxElement box = this.ItemAt(0).ChildAt(i) as BoxElement;
					if (box == null)
					{
						val = Math.Max(val, this.ItemAt(0).ChildAt(i).Bounds().Height + 0.5);
					}
					else
					{
						val = Math.Max(val, 1.0);
					}
				}
			}
			// Anything still at zero, such as an empty row with no parent, falls back to 12.
			if (val == 0.0)
			{
				val = 12.0;
			}
		}
		if (val < 0.0)
		{
			return 0f;
		}
		// Negative results become 0; all others are truncated to whole units.
		return (float)(int)val;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return this.DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// MinOverlap is the overlap-ratio threshold that Add compares against.
	/// </summary>
	static ElementRow()
	{
		ElementRow.MinOverlap = 0.75f;
		ElementRow.LineTolerance = 1.5f;
	}
}
