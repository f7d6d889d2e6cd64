/*
 * Computes vertical placement and size figures for layout blocks in a line layout tree.
 * ComputeLineOffset works out an effective line height from the paragraph's spacing rule, then
 * places an item within that line according to the paragraph's alignment and the item owner's font
 * metrics. MeasureContent makes one pass over the children and returns three maxima: the tallest
 * child, the tallest text ascent and the tallest floating object. During that pass it also moves
 * the shared context and currentIndex fields to the child with the greatest ascent. The other
 * helpers read Children() and Bounds(), and only ScaleSegments and ResetLayout change state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutBlock : IDisposable
{
	/// <summary>
	/// Returns the distance an item is pushed down inside its line. It returns 0 when the line has
	/// no positive spacing.
	/// </summary>
	private double ComputeLineOffset(Paragraph paragraph, FontMetrics lineMetrics, FontResolver layouter, LayoutBlock block)
	{
		if (lineMetrics.GetLineSpacing() <= 0.0)
		{
			return 0.0;
		}
		double offset = 0.0;
		RectangleF blockBounds = block.Bounds();
		double height = blockBounds.Height;
		RectangleF parentBounds = block.Parent().Bounds();
		double width = parentBounds.Width;
		// Active metrics supply a dedicated line height; otherwise the plain metric height is
		// used.
		double lineHeight = lineMetrics.IsActive() ? lineMetrics.GetLineHeight() : lineMetrics.Height();
		LineSpacingRule lineSpacingRule = paragraph.Format.LineSpacingRule;
		// Multiple keeps the measured height. Exactly replaces it with the absolute spacing, and
		// AtLeast takes the larger of the two. For example, a measured 14 with AtLeast 12 stays
		// 14, while Exactly 12 gives 12.
		if (lineSpacingRule != LineSpacingRule.Multiple)
		{
			double spacing = Math.Abs(paragraph.Format.LineSpacing);
			switch (lineSpacingRule)
			{
			case LineSpacingRule.Exactly:
				lineHeight = spacing;
				break;
			case LineSpacingRule.AtLeast:
				lineHeight = Math.Max(lineHeight, spacing);
				break;
			}
		}
		// With AtLeast, a parent width at or below zero (within 0.005) yields no offset.
		if (lineSpacingRule == LineSpacingRule.AtLeast && FloatComparer.Compare(width, 0.0, 0.005) <= 0)
		{
			return 0.0;
		}
		TextRange textRange = null;
		// Metrics remain default unless the owner is a text range or segment, a footnote or a
		// symbol. For a symbol, the metric height is set from the symbol's width.
		FontMetrics metrics = default(FontMetrics);
		object owner = block.Owner();
		if (owner is TextRange || owner is TextSegment)
		{
			if (owner is TextRange)
			{
				textRange = owner as TextRange;
			}
			else
			{
				textRange = (owner as TextSegment).GetSourceItem() as TextRange;
			}
			metrics = layouter.GetRangeMetricsDefault(textRange);
		}
		else if (owner is Footnote)
		{
			metrics = layouter.GetFootnoteMarkerMetrics(owner as Footnote);
		}
		else if (owner is Symbol)
		{
			metrics.Height(layouter.GetSymbolWidth(owner as Symbol));
		}
		TextAlignment alignment = paragraph.Format.TextAlignment;
		TextDirection direction = paragraph.GetOwnerSection().TextDirection;
		// Outside table cells, Auto alignment in right-to-left or rotated sections is treated as
		// Center.
		if (paragraph.GetOwnerCell() == null && (direction == TextDirection.RightToLeft || direction == TextDirection.TopToBottomRotated) && alignment == TextAlignment.Auto)
		{
			alignment = TextAlignment.Center;
		}
		switch (alignment)
		{
		case TextAlignment.Center:
			offset = (lineHeight - ((metrics.GetHeight() == 0.0) ? height : metrics.GetHeight())) / 2.0;
			break;
		case TextAlignment.Baseline:
		case TextAlignment.Auto:
			// Places the item's ascent on the line's baseline, found by scaling the line height by
			// the line metric ratio.
			offset = lineHeight * lineMetrics.Ratio() - ((metrics.GetHeight() == 0.0) ? (height + lineMetrics.GetOffset()) : metrics.GetAscent());
			break;
		case TextAlignment.Bottom:
			offset = lineHeight - ((metrics.GetHeight() == 0.0) ? height : metrics.GetHeight());
			break;
		}
		// Extra spacing is added. When there is none and the item height differs from its line
		// spacing, the offset moves up by half the gap. For example, height 12 and spacing 14
		// subtract 1.
		if (metrics.IsActive())
		{
			offset += metrics.GetExtraSpacing();
			if (metrics.GetExtraSpacing() <= 0.0 && FloatComparer.Compare(metrics.GetHeight(), metrics.GetLineSpacing(), 0.005) != 0)
			{
				double difference = metrics.GetLineSpacing() - metrics.GetHeight();
				offset -= difference * 0.5;
			}
		}
		return offset;
	}

	/// <summary>
	/// Splits length evenly by count, so length 10 over 4 gives 2.5, and count 0 gives 0. Each
	/// child from startIndex gets that ratio as its offset, negated below 1, and a line spacing of
	/// weight times ratio (weight 2 gives 5). weights needs an entry for every child index.
	/// </summary>
	private float ScaleSegments(int count, double length, int[] weights, int startIndex)
	{
		float ratio = (count != 0) ? (Convert.ToSingle(length) / count) : 0f;
		LineSpacing = Convert.ToSingle(length);
		for (int i = startIndex; i < Children().Count; i++)
		{
			if (ratio < 1f)
			{
				Children().ItemAt(i).AbsoluteOffset = Convert.ToSingle(ratio) * -1f;
			}
			else
			{
				Children().ItemAt(i).AbsoluteOffset = Convert.ToSingle(ratio);
			}
			Children().ItemAt(i).LineSpacing = weights[i] * ratio;
		}
		return ratio;
	}

	/// <summary>
	/// The first step reads the child at Count - 1, so at least one child is assumed. It then
	/// descends last children to the deepest leaf and returns true only for a page or column break.
	/// </summary>
	internal bool EndsWithBreak()
	{
		LayoutBlock last = Children().ItemAt(Children().Count - 1);
		object owner = last.Owner();
		while (last != null && last.Children().Count > 0)
		{
			last = last.Children().ItemAt(last.Children().Count - 1);
			owner = last.Owner();
		}
		if (owner is Break)
		{
			BreakType breakType = (owner as Break).BreakType;
			return breakType == BreakType.PageBreak || breakType == BreakType.ColumnBreak;
		}
		return false;
	}

	/// <summary>
	/// Drops the child blocks, then clears the cached layout of the container when it is a
	/// DocumentObject.
	/// </summary>
	internal void ResetLayout()
	{
		if (children != null && children.Count > 0)
		{
			children.ClearItems();
		}
		if (container != null && container is WelriTec.DocumentObject)
		{
			(container as WelriTec.DocumentObject).ResetLayoutInfo();
		}
	}

	/// <summary>
	/// Two blocks are equal when their bounds match and their owners are the same object reference.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is LayoutBlock)
		{
			LayoutBlock other = obj as LayoutBlock;
			if (Bounds() == other.Bounds())
			{
				return Owner() == other.Owner();
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Only row blocks count. For each cell child whose first child is also owned by a cell, it
	/// takes that first child's height. The result is 0 when no child matches.
	/// </summary>
	internal float GetMaxRowHeight()
	{
		float num = 0f;
		if (Owner() is TableRow)
		{
			int count = Children().Count;
			for (int i = 0; i < count; i++)
			{
				LayoutBlock cell = Children().ItemAt(i);
				if (cell.Owner() is TableCell && cell.Children().Count > 0 && cell.Children().ItemAt(0).Owner() is TableCell)
				{
					float num2 = num;
					RectangleF rectangleF = cell.Children().ItemAt(0).Bounds();
					num = Math.Max(num2, rectangleF.Height);
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Tallest Height among the children, or 0 with no children.
	/// </summary>
	internal float GetMaxChildMetric()
	{
		float num = 0f;
		List<LayoutBlock>.Enumerator enumerator = Children().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutBlock current = enumerator.Current;
				num = Math.Max(num, current.Height);
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		return num;
	}

	/// <summary>
	/// Widest child bounds, or 0 with no children.
	/// </summary>
	internal float GetMaxWidth()
	{
		float num = 0f;
		List<LayoutBlock>.Enumerator enumerator = Children().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutBlock current = enumerator.Current;
				float num2 = num;
				RectangleF rectangleF = current.Bounds();
				num = Math.Max(num2, rectangleF.Width);
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		return num;
	}

	/// <summary>
	/// Returns true only if every child's top is strictly greater than this block's top. No
	/// children gives true.
	/// </summary>
	internal bool IsTopAligned()
	{
		bool result = true;
		List<LayoutBlock>.Enumerator enumerator = Children().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutBlock current = enumerator.Current;
				RectangleF rectangleF = current.Bounds();
				if (rectangleF.Top > bounds.Top)
				{
					continue;
				}
				result = false;
				break;
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		return result;
	}

	/// <summary>
	/// The three outputs are the tallest child, the tallest text ascent and the tallest floating
	/// object height.
	/// </summary>
	private void MeasureContent(FontResolver layouter, out double lineHeight, out double textHeight, out double objectHeight)
	{
		lineHeight = 0.0;
		textHeight = 0.0;
		objectHeight = 0.0;
		for (int i = 0; i < Children().Count; i++)
		{
			LayoutBlock child = Children().ItemAt(i);
			RectangleF childBounds = child.Bounds();
			// Zero-height children and those whose layout info is marked skipped add nothing.
			if (childBounds.Height <= 0f)
			{
				continue;
			}
			if (child == null)
			{
				continue;
			}
			if ((child.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped())
			{
				continue;
			}
			lineHeight = Math.Max(lineHeight, (double)child.Bounds().Height);
			object owner = child.Owner();
			if (owner is TextRunBase || owner is TextSegment)
			{
				TextRunBase run = null;
				if (owner is TextRunBase)
				{
					run = owner as TextRunBase;
				}
				else
				{
					TextSegment shape = owner as TextSegment;
					if (shape != null)
					{
						run = shape.GetSourceItem() as TextRunBase;
					}
				}
				if (run == null)
				{
					continue;
				}
				FontMetrics metrics = run.GetMetrics(layouter, true);
				double runHeight = metrics.GetAscent();
				// Auto-sized checkboxes use the measured height of a fixed glyph string in place
				// of the font ascent. The string is measured with the resolved default font on the
				// PS conversion path, and with the format's font otherwise.
				if (owner is CheckBoxFormField && (owner as CheckBoxFormField).SizeType == CheckBoxSizeType.Auto)
				{
					CheckBoxFormField checkBox = owner as CheckBoxFormField;
					if (layouter.GetUsePsConversion())
					{
						SizeF size = layouter.MeasureText(BookmarkStart.b("", 11), layouter.ResolveDefaultFont(checkBox.CharacterFormat), null);
						runHeight = size.Height;
					}
					else
					{
						SizeF size = layouter.MeasureFormattedText(BookmarkStart.b("", 11), checkBox.CharacterFormat.Font, null);
						runHeight = size.Height;
					}
				}
				textHeight = Math.Max(textHeight, runHeight);
				// context and currentIndex are not reset in this method, so a child replaces them
				// only when its ascent beats the values already held.
				if (context.GetAscent() < runHeight)
				{
					context = metrics;
					currentIndex = i;
				}
			}
			else if (owner is Symbol)
			{
				FontMetrics symbolMetrics = layouter.GetSymbolMetrics(owner as Symbol);
				double symbolHeight = symbolMetrics.GetAscent();
				if (context.GetAscent() < symbolHeight)
				{
					context = symbolMetrics;
					currentIndex = i;
				}
			}
			else if (!(owner is BookmarkEnd) && !(owner is BookmarkStart) && !(owner is FieldMark))
			{
				// For other inline objects, textHeight takes the running tallest child. Only
				// floating ones count toward objectHeight, and horizontal rules among them may
				// also become context.
				textHeight = lineHeight;
				if ((child.Owner().GetLayoutInfo() as LayoutInfo).IsFloating)
				{
					if (owner is ShapeObject && (owner as ShapeObject).IsHorizontalRule)
					{
						FontMetrics ruleMetrics = layouter.GetShapeMetrics(owner as ShapeObject);
						double ruleHeight = ruleMetrics.GetAscent();
						if (context.GetAscent() < ruleHeight)
						{
							context = ruleMetrics;
							currentIndex = i;
						}
					}
					objectHeight = Math.Max(objectHeight, (double)child.Bounds().Height);
				}
			}
		}
	}
}
