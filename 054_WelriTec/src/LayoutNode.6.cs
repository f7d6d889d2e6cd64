/*
 * Adjusts laid-out nodes of one line and reports child measurements for the layout pass.
 * JustifyLine trims trailing spaces from the last text runs, shrinks their rectangles and tracks
 * the freed width. ComputeLineOffset turns paragraph line spacing, alignment and run metrics into
 * a vertical offset. ScaleWidths spreads a total width evenly over the children from a start
 * index. The remaining helpers read the child list from iub() to find a trailing break, the
 * largest child sizes, or whether every child starts below this node's top.
 */
using System.Collections.Generic;
using System.Drawing;

internal partial class LayoutNode : System.IDisposable
{
	/// <summary>
	/// Walks the runs from the last one back, skipping null texts; it stops at the first non-null
	/// text that does not end with U+0013, or after the first run it re-measures.
	/// </summary>
	private void JustifyLine(int count, string[] texts, ref int[] lengths, ref int totalLength, ref double extraWidth, List<LayoutNode> nodes, FontResolver resolver)
	{
		for (int i = count - 1; i >= 0; i--)
		{
			if (texts[i] == null)
			{
				continue;
			}
			if (!texts[i].EndsWith("\u0013"))
			{
				return;
			}
			// Counts the trailing spaces that TrimEnd(' ') removes, and takes them off the run
			// length, the line total and the node's ito() value.
			int length = texts[i].Length - texts[i].TrimEnd(' ').Length;
			lengths[i] -= length;
			totalLength -= length;
			nodes[i].itk(nodes[i].ito() - length);
			// When the whole text is trimmed away, the node width drops to zero and the loop moves
			// on to the previous run. The old width counts as extra only if ita() is positive and
			// the node's right edge fits within it.
			if (length == texts[i].Length)
			{
				if (ita() > 0f && nodes[i].itw().Right <= ita())
				{
					extraWidth += nodes[i].itw().Width;
				}
				nodes[i].isl(new RectangleF(nodes[i].itw().Location, new SizeF(0f, nodes[i].itw().Height)));
				continue;
			}
			if (length <= 0)
			{
				continue;
			}
			if (nodes[i].iua() is ITextRenderer)
			{
				WelriTec.Fields.TextRange textRange = nodes[i].iua() as WelriTec.Fields.TextRange;
				nodes[i].isj(texts[i].TrimEnd(' '));
				SizeF sizeF = resolver.MeasureText(textRange, textRange.Text.TrimEnd(' '));
				float widthDelta = nodes[i].itw().Width - sizeF.Width;
				// Example: an old width of 50 re-measured as 42 gives a delta of 8. If the
				// identity check is true, extraWidth becomes 8; otherwise an extraWidth of 5
				// becomes 13.
				extraWidth = (nodes[i].iua().Identity().__nf5ca38f748a1d6eaf726b8a4() ? widthDelta : (widthDelta + extraWidth));
				nodes[i].isl(new RectangleF(nodes[i].itw().Location, new SizeF(sizeF.Width, nodes[i].itw().Height)));
			}
			else if (nodes[i].iua() is FieldWrapper)
			{
				FieldWrapper field = nodes[i].iua() as FieldWrapper;
				field.SetText(texts[i].TrimEnd(' '));
				SizeF sizeF = field.__nd4735e3a265e16eee03f5971(resolver);
				float widthDelta = nodes[i].itw().Width - sizeF.Width;
				extraWidth = (nodes[i].iua().Identity().__nf5ca38f748a1d6eaf726b8a4() ? widthDelta : (widthDelta + extraWidth));
				nodes[i].isl(new RectangleF(nodes[i].itw().Location, new SizeF(sizeF.Width, nodes[i].itw().Height)));
			}
			// Only a partly trimmed run reaches this point, so at most one node per call gets
			// iti(true).
			nodes[i].iti(true);
			return;
		}
	}

	/// <summary>
	/// Returns 0 when metrics.ere() is not positive, or for an AtLeast rule when the parent width
	/// is within 0.005 of zero.
	/// </summary>
	private double ComputeLineOffset(WelriTec.Documents.Paragraph paragraph, FontMetrics metrics, FontResolver resolver, LayoutNode node)
	{
		double offset = 0.0;
		if (metrics.ere() <= 0.0)
		{
			return 0.0;
		}
		offset = 0.0;
		double nodeHeight = node.itw().Height;
		double parentWidth = node.ity().itw().Width;
		double lineHeight;
		if (metrics.erp())
		{
			lineHeight = metrics.erk();
		}
		else
		{
			lineHeight = metrics.erh();
		}
		WelriTec.LineSpacingRule lineSpacingRule = paragraph.Format.LineSpacingRule;
		// Multiple keeps the base height. AtLeast raises it to the absolute LineSpacing, and
		// Exactly replaces it with that value.
		if (lineSpacingRule != WelriTec.LineSpacingRule.Multiple)
		{
			float lineSpacing = System.Math.Abs(paragraph.Format.LineSpacing);
			switch (lineSpacingRule)
			{
			case WelriTec.LineSpacingRule.AtLeast:
				lineHeight = System.Math.Max(lineHeight, (double)lineSpacing);
				break;
			case WelriTec.LineSpacingRule.Exactly:
				lineHeight = (double)lineSpacing;
				break;
			}
		}
		if (lineSpacingRule == WelriTec.LineSpacingRule.AtLeast && FloatComparer.cnf(parentWidth, 0.0, 0.005) <= 0)
		{
			return 0.0;
		}
		WelriTec.Fields.TextRange textRange = null;
		// Content that is not a text range, field, footnote or symbol keeps default run metrics.
		FontMetrics runMetrics = default(FontMetrics);
		if (node.iua() is WelriTec.Fields.TextRange)
		{
			textRange = node.iua() as WelriTec.Fields.TextRange;
			runMetrics = resolver.GetRangeMetricsDefault(textRange);
		}
		else if (node.iua() is FieldWrapper)
		{
			textRange = (node.iua() as FieldWrapper).GetTextRange() as WelriTec.Fields.TextRange;
			runMetrics = resolver.GetRangeMetricsDefault(textRange);
		}
		else if (node.iua() is WelriTec.Fields.Footnote)
		{
			runMetrics = resolver.elx(node.iua() as WelriTec.Fields.Footnote);
		}
		else if (node.iua() is WelriTec.Fields.Symbol)
		{
			runMetrics.era(resolver.GetSymbolMetrics(node.iua() as WelriTec.Fields.Symbol));
		}
		WelriTec.Documents.TextAlignment textAlignment = paragraph.Format.TextAlignment;
		WelriTec.Documents.TextDirection textDirection = paragraph.adoe().TextDirection;
		// Right-to-left or rotated text with no adof() value turns Auto alignment into Center.
		if (paragraph.adof() == null && (textDirection == WelriTec.Documents.TextDirection.RightToLeft || textDirection == WelriTec.Documents.TextDirection.TopToBottomRotated))
		{
			if (textAlignment == WelriTec.Documents.TextAlignment.Auto)
			{
				textAlignment = WelriTec.Documents.TextAlignment.Center;
			}
		}
		// Example: with a line height of 20, a node height of 12 and erg() equal to 0, Center
		// gives 4 and Bottom gives 8. Any other alignment leaves the offset at 0 before the
		// adjustment below.
		switch (textAlignment)
		{
		case WelriTec.Documents.TextAlignment.Baseline:
		case WelriTec.Documents.TextAlignment.Auto:
		{
			double baseline = lineHeight * metrics.erc();
			offset = baseline - ((runMetrics.erg() == 0.0) ? (nodeHeight + metrics.era()) : runMetrics.eqz());
			break;
		}
		case WelriTec.Documents.TextAlignment.Center:
			offset = (lineHeight - ((runMetrics.erg() == 0.0) ? nodeHeight : runMetrics.erg())) / 2.0;
			break;
		case WelriTec.Documents.TextAlignment.Bottom:
			offset = lineHeight - ((runMetrics.erg() == 0.0) ? nodeHeight : runMetrics.erg());
			break;
		}
		// When err() is not positive and erg() differs from ere() by more than 0.005, the offset
		// moves back by half that difference.
		if (runMetrics.erp())
		{
			offset += runMetrics.err();
			if (runMetrics.err() <= 0.0 && FloatComparer.cnf(runMetrics.erg(), runMetrics.ere(), 0.005) != 0)
			{
				double heightDelta = runMetrics.ere() - runMetrics.erg();
				offset -= heightDelta * 0.5;
			}
		}
		return offset;
	}

	/// <summary>
	/// Example: a totalWidth of 30 over 3 gives a scale of 10. Each child from startIndex then gets
	/// itk(10) and itg(weights[i] * 10). A scale below 1, including the 0 used when count is 0, is
	/// passed to itk negated.
	/// </summary>
	private float ScaleWidths(int count, double totalWidth, int[] weights, int startIndex)
	{
		float scale;
		if (count == 0)
		{
			scale = 0f;
		}
		else
		{
			scale = System.Convert.ToSingle(totalWidth) / count;
		}
		itg(System.Convert.ToSingle(totalWidth));
		for (int i = startIndex; i < iub().Count; i++)
		{
			if (scale < 1f)
			{
				iub().iuu(i).itk(System.Convert.ToSingle(scale) * -1f);
			}
			else
			{
				iub().iuu(i).itk(System.Convert.ToSingle(scale));
			}
			iub().iuu(i).itg(weights[i] * scale);
		}
		return scale;
	}

	/// <summary>
	/// Descends through the last child at each level down to a leaf. It returns true for a page
	/// break as well as a column break.
	/// </summary>
	internal bool EndsWithColumnBreak()
	{
		LayoutNode node = iub().iuu(iub().Count - 1);
		IHasIdentity content = node.iua();
		while (node != null && node.iub().Count > 0)
		{
			node = node.iub().iuu(node.iub().Count - 1);
			content = node.iua();
		}
		WelriTec.Break lineBreak = content as WelriTec.Break;
		if (lineBreak == null)
		{
			return false;
		}
		if (lineBreak.BreakType == WelriTec.Documents.BreakType.PageBreak)
		{
			return true;
		}
		return lineBreak.BreakType == WelriTec.Documents.BreakType.ColumnBreak;
	}

	internal void ResetLayout()
	{
		// The list is only reset when it holds entries, and content that is not a DocumentObject
		// is left untouched.
		if (lines != null && lines.Count > 0)
		{
			lines.iuv();
		}
		if (contentNode != null)
		{
			WelriTec.DocumentObject documentBase = contentNode as WelriTec.DocumentObject;
			if (documentBase != null)
			{
				documentBase.ResetLayoutInfo();
			}
		}
	}

	public override bool Equals(object obj)
	{
		LayoutNode other = obj as LayoutNode;
		// The itw() rectangles compare by value, while the iua() contents compare as references.
		return other != null && itw() == other.itw() && iua() == other.iua();
	}

	/// <summary>
	/// Only a table row is measured, and only through children whose content is a cell and whose
	/// first child is also a cell. The height comes from that first child, so anything else yields
	/// 0.
	/// </summary>
	internal float GetMaxCellHeight()
	{
		float maxHeight = 0f;
		if (iua() is WelriTec.TableRow)
		{
			int count = iub().Count;
			for (int i = 0; i < count; i++)
			{
				LayoutNode child = iub().iuu(i);
				if (child.iua() is WelriTec.TableCell && child.iub().Count > 0 && child.iub().iuu(0).iua() is WelriTec.TableCell)
				{
					RectangleF rectangleF = child.iub().iuu(0).itw();
					maxHeight = System.Math.Max(maxHeight, rectangleF.Height);
				}
			}
		}
		return maxHeight;
	}

	/// <summary>
	/// Returns 0 for no children, because the running maximum starts at 0.
	/// </summary>
	internal float GetMaxChildHeight()
	{
		float maxHeight = 0f;
		using (List<LayoutNode>.Enumerator enumerator = iub().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				LayoutNode current = enumerator.Current;
				maxHeight = System.Math.Max(maxHeight, current.isr());
			}
		}
		return maxHeight;
	}

	internal float GetMaxChildWidth()
	{
		float maxWidth = 0f;
		using (List<LayoutNode>.Enumerator enumerator = iub().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				LayoutNode current = enumerator.Current;
				RectangleF rectangleF = current.itw();
				maxWidth = System.Math.Max(maxWidth, rectangleF.Width);
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// Returns true only if every child's top lies strictly below this node's top, which includes
	/// the case of no children. Any child whose top is at or above it gives false.
	/// </summary>
	internal bool HasTopAboveView()
	{
		using (List<LayoutNode>.Enumerator enumerator = iub().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				RectangleF rectangleF = enumerator.Current.itw();
				if (rectangleF.Top <= bounds.Top)
				{
					return false;
				}
			}
		}
		return true;
	}
}
