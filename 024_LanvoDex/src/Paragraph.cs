/*
 * Groups words and shapes into a paragraph block and derives line metrics from its lines' vertical
 * positions. Add routes each incoming item by kind: it flattens paragraphs and blocks, wraps bare
 * shapes in a ShapeBlock, and puts a word or shape block into an existing ShapeBlock when the two
 * sit on the same row. The line spacing, line height and alignment offsets all read the positions
 * of the lines that GetLine returns.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class Paragraph : Block
{
	/// <summary>
	/// Threshold for GeometryHelper.GetOverlapRatio, checked in both directions, before Add looks
	/// for a ShapeBlock to merge an item into. It is set to 0.75 in the static constructor.
	/// </summary>
	internal static float minOverlapRatio;

	internal static float verticalTolerance;

	internal override void WriteXml(XmlWriter xmlWriter)
	{
		base.WriteXml(xmlWriter);
		XmlHelper.WriteAttribute(xmlWriter, GetBounds(), XmlHelper.BoundsName);
	}

	internal override bool Add(ConvertObject item)
	{
		bool result = true;
		if (item is ShapeBlock || item is Word)
		{
			// Either overlap direction is enough, so a small item lying mostly inside this
			// paragraph still qualifies.
			if (GeometryHelper.GetOverlapRatio(item, this) >= minOverlapRatio || GeometryHelper.GetOverlapRatio(this, item) >= minOverlapRatio)
			{
				bool added = false;
				System.Collections.IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						LayoutItem current = (LayoutItem)enumerator.Current;
						PointF location = current.GetContent().GetLocation();
						// Both the location Y and the bounds Y of a child must match the item's
						// (bounds within 1.5) before it counts as the same row.
						if (!GeometryHelper.AreEqual(location.Y, item.GetLocation().Y))
						{
							continue;
						}
						RectangleF bounds = current.GetContent().GetBounds();
						if (!GeometryHelper.AreEqual(bounds.Y, item.GetBounds().Y, 1.5))
						{
							continue;
						}
						// A matching child that is not a ShapeBlock does not stop the search, and
						// later children are still checked.
						if (current.GetContent() is ShapeBlock)
						{
							((ShapeBlock)current.GetContent()).Add(item);
							added = true;
							break;
						}
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				// When no same-row ShapeBlock was found, the item becomes a direct child of this
				// paragraph.
				if (!added)
				{
					base.Add(item);
				}
			}
			else
			{
				base.Add(item);
			}
			return result;
		}
		// Nested paragraphs are flattened: each child's content goes back through Add, so the
		// overlap and merge rules apply to it too.
		Paragraph paragraph = item as Paragraph;
		if (paragraph != null)
		{
			System.Collections.IEnumerator enumerator2 = paragraph.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					LayoutItem current2 = (LayoutItem)enumerator2.Current;
					Add(current2.GetContent());
				}
			}
			finally
			{
				if (enumerator2 is IDisposable disposable2)
				{
					disposable2.Dispose();
				}
			}
			return result;
		}
		Shape shape = item as Shape;
		if (shape != null)
		{
			// The wrapped shape re-enters Add as a ShapeBlock, so it takes the overlap path above.
			ShapeBlock shapeBlock = new ShapeBlock(shape);
			Add((ConvertObject)shapeBlock);
			return result;
		}
		Block block = item as Block;
		if (block != null)
		{
			System.Collections.IEnumerator enumerator3 = block.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					LayoutItem current3 = (LayoutItem)enumerator3.Current;
					Add(current3.GetContent());
				}
			}
			finally
			{
				if (enumerator3 is IDisposable disposable3)
				{
					disposable3.Dispose();
				}
			}
			return result;
		}
		// Only unsupported item kinds return false.
		result = false;
		return result;
	}

	internal override void AddRange(ArrayList items)
	{
		System.Collections.IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ConvertObject current = (ConvertObject)enumerator.Current;
				Add(current);
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	internal float RelativeLineSpacing
	{
		get
		{
			double num = 0.0;
			// With two lines or fewer this is 0. Otherwise it is the typical gap between lines
			// divided by the text height.
			if (GetLineCount() > 2)
			{
				num = MathHelper.GetTypicalValue(GetLineSpacing());
				num /= GetTextHeight();
			}
			else
			{
				num = 0.0;
			}
			return (float)num;
		}
	}

	internal ArrayList GetLineSpacing(int startIndex, int endIndex)
	{
		ArrayList arrayList = null;
		if (startIndex < 0)
		{
			throw new ArgumentException("Out of index." + ToString());
		}
		if (endIndex > GetLineCount())
		{
			throw new ArgumentException("Out of index." + ToString());
		}
		arrayList = new ArrayList();
		// This gives end - start - 1 gaps. For example, start 1 and end 4 give line2-line1 and
		// line3-line2.
		int num = endIndex - startIndex - 1;
		int num2 = 0;
		while (num2 < num)
		{
			PointF bottomLeft = GetLine(num2 + startIndex + 1).GetLocation();
			float y = bottomLeft.Y;
			PointF topLeft = GetLine(num2 + startIndex).GetLocation();
			double value = y - topLeft.Y;
			arrayList.Add(value);
			num2++;
		}
		return arrayList;
	}

	internal ArrayList GetLineSpacing()
	{
		ArrayList arrayList = new ArrayList();
		// Holds boxed doubles, one gap per pair of neighbouring lines, so n lines give n-1
		// entries.
		if (GetLineCount() <= 1)
		{
			return arrayList;
		}
		PointF location = GetLine(0).GetLocation();
		double num = location.Y;
		for (int i = 1; i < GetLineCount(); i++)
		{
			PointF location2 = GetLine(i).GetLocation();
			double y = location2.Y;
			double value = y - num;
			arrayList.Add(value);
			num = y;
		}
		return arrayList;
	}

	internal int GetSpacingIndex(ConvertObject item)
	{
		for (int i = 1; i < GetLineCount(); i++)
		{
			PointF location = GetLine(i).GetLocation();
			if (location.Y == item.GetLocation().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float LineHeight
	{
		get
		{
			double num = 0.0;
			if (GetLineCount() > 1)
			{
				ArrayList lineSpacing = GetLineSpacing();
				// This rounds to the nearest half. For example, 13.3 becomes 26.6, then 27, then
				// 13.5. The int cast at the end then truncates it to 13.
				num = MathHelper.GetTypicalValue(lineSpacing);
				num *= 2.0;
				num = Math.Round(num);
				num /= 2.0;
			}
			else if (GetPrevious() != null)
			{
				Paragraph paragraph = GetPrevious() as Paragraph;
				if (paragraph != null)
				{
					ArrayList lineSpacing2 = paragraph.GetLineSpacing();
					// Looks for this paragraph's Y among the previous paragraph's lines. If none
					// matches, it falls back to that paragraph's own LineHeight, which may recurse
					// further back.
					int spacingIndex = paragraph.GetSpacingIndex(this);
					if (spacingIndex > -1)
					{
						num = (double)lineSpacing2[spacingIndex];
					}
					else
					{
						num = paragraph.LineHeight;
					}
					// A spacing under 6 is replaced by this paragraph's height when that height
					// exceeds it by more than 1.
					if (num < 6.0 && GetBounds().Height - num > 1.0)
					{
						num = GetBounds().Height;
					}
				}
			}
			if (num == 0.0)
			{
				if (GetLineCount() == 1)
				{
					for (int i = 0; i < GetLine(0).GetItemCount(); i++)
					{
						Word word = GetLine(0).GetItem(i) as Word;
						if (word != null)
						{
							// On a lone line, words count as height 1 and other items as their
							// height plus 0.5. The default of 12 covers empty paragraphs.
							num = Math.Max(num, 1.0);
						}
						else
						{
							num = Math.Max(num, GetLine(0).GetItem(i).GetBounds().Height + 0.5);
						}
					}
				}
				if (num == 0.0)
				{
					num = 12.0;
				}
			}
			if (num < 0.0)
			{
				return 0f;
			}
			return (int)num;
		}
	}

	internal HorizontalAlignmentEnum HorizontalAlignment
	{
		get
		{
			return GetDefaultAlignment();
		}
	}

	private HorizontalAlignmentEnum GetDefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	private bool GetAlignOffsets(out ArrayList leftAligns, out ArrayList middleAligns, out ArrayList rightAligns)
	{
		bool result = true;
		leftAligns = new ArrayList();
		middleAligns = new ArrayList();
		rightAligns = new ArrayList();
		for (int i = 0; i < GetLineCount(); i++)
		{
			for (int j = 0; j < GetLine(i).GetItemCount(); j++)
			{
				if (GetLine(i).GetItem(j) is Word)
				{
					// The break leaves only the inner loop, but result stays false, so any Word
					// anywhere makes the method return false with empty lists.
					result = false;
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int k = 0; k < GetLineCount(); k++)
		{
			leftAligns.Add(Math.Abs((double)GetLine(k).GetBounds().Left - GetBounds().Left));
			// The last line is left out of the right and middle offsets unless it is the only
			// line. With zero lines the method returns false.
			if (k != GetLineCount() - 1 || GetLineCount() == 1)
			{
				rightAligns.Add(Math.Abs((double)GetLine(k).GetBounds().Right - GetBounds().Right));
				middleAligns.Add(Math.Abs((double)GetLine(k).GetCenter().X - GetCenter().X));
				result = true;
			}
		}
		return result;
	}

	public Paragraph()
	{
	}

	static Paragraph()
	{
		minOverlapRatio = 0.75f;
		verticalTolerance = 1.5f;
	}
}
