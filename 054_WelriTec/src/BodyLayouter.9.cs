/*
 * Measures line heights and answers layout checks for paragraphs, table cells, frames and field
 * results. MeasureRunHeight finds the paragraph behind a layout node and picks the largest font,
 * by jfc().cvk, among its text ranges and any bullet. It then scales that font by the Multiple
 * spacing rule or takes a fixed spacing, and rounds the result up to the section's line pitch when
 * grid snapping applies. UnwrapTextRange supplies the text ranges it measures.
 * GetParagraphLineSpacing reads spacing through format inheritance for cells of styled tables. The
 * other methods are separate checks on owners, frames, the item from jer.gbv() and the children of
 * jfr.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class BodyLayouter : LayoutBase
{
	/// <summary>
	/// Fonts created here are disposed before each return that happens after they are made;
	/// isExactSpacing is only ever set to true, never reset.
	/// </summary>
	private float MeasureRunHeight(LayoutNode node, ref bool isExactSpacing)
	{
		float height = 0f;
		TextRange textRange = null;
		Paragraph paragraph;
		if (node.gbv() is Paragraph)
		{
			paragraph = node.gbv() as Paragraph;
		}
		else
		{
			paragraph = (node.gbv() as ParagraphHolder).cdf() as Paragraph;
		}
		// An empty paragraph that carries the section end mark takes no height.
		if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
		{
			return 0f;
		}
		Font font = null;
		// A node holding only a line break measures 0 when the break follows a non-break sibling;
		// otherwise the break's own font sets the height.
		if (node.gba().Count == 1 && node.gba()[0].gbv() is Break && (node.gba()[0].gbv() as Break).BreakType == BreakType.LineBreak)
		{
			int breakIndex = paragraph.ChildObjects.IndexOf(node.gba()[0].gbv() as DocumentObject);
			if (breakIndex > 0 && !(paragraph.ChildObjects[breakIndex - 1] is Break))
			{
				return height;
			}
			font = jfc().cvq((node.gba()[0].gbv() as Break).TextRange);
		}
		if (paragraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
		{
			int ownerIndex = 0;
			// Takes the font of the first text range found, or the break character font when that
			// range has no owner paragraph. It returns 0 if a child paragraph with its own
			// children appears first.
			for (int i = 0; i < node.gba().Count; i++)
			{
				if (node.gba()[i].gbv() is Paragraph && node.gba()[i].gba().Count != 0)
				{
					if (font != null)
					{
						font.Dispose();
						font = null;
					}
					return height;
				}
				textRange = UnwrapTextRange(node.gba()[i].gbv());
				if (textRange == null)
				{
					continue;
				}
				if (textRange.OwnerParagraph != null)
				{
					ownerIndex = i;
					font = jfc().cvq(textRange);
				}
				else
				{
					font = jfc().cvh(paragraph.BreakCharacterFormat);
				}
				break;
			}
			// Keeps whichever candidate font has the larger cvk value and disposes the other,
			// skipping the range already used above.
			for (int i = 0; i < node.gba().Count; i++)
			{
				textRange = UnwrapTextRange(node.gba()[i].gbv());
				if (textRange == null || i == ownerIndex || textRange.OwnerParagraph == null)
				{
					continue;
				}
				Font candidate = jfc().cvq(textRange);
				if (candidate != null && jfc().cvk(font) < jfc().cvk(candidate))
				{
					if (font != null) font.Dispose();
					font = candidate;
				}
				else if (candidate != null)
				{
					candidate.Dispose();
				}
			}
			// A bulleted list level's font can raise the height, but only when the paragraph's
			// layout info reports eys().
			Paragraph listParagraph = node.gbv() as Paragraph;
			if (listParagraph != null
				&& listParagraph.ListFormat != null
				&& listParagraph.ListFormat.ListType == ListType.Bulleted
				&& listParagraph.ListFormat.CurrentListLevel != null
				&& listParagraph.ListFormat.CurrentListLevel.CharacterFormat != null
				&& listParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font != null
				&& node.gbv().__n6b86b273ff34fce19d6b804e() is ParagraphLayoutInfo
				&& (node.gbv().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutInfo).eys())
			{
				Font bulletFont = jfc().cvh(listParagraph.ListFormat.CurrentListLevel.CharacterFormat);
				if (font != null && jfc().cvk(font) < jfc().cvk(bulletFont))
				{
					font.Dispose();
					font = bulletFont;
				}
				else if (bulletFont != null)
				{
					bulletFont.Dispose();
				}
			}
			if (font == null)
			{
				font = jfc().cvh(paragraph.BreakCharacterFormat);
			}
			// For example, with cvk returning 12 and a LineSpacing of 18, the factor is 1.5 and
			// the height is 18.
			height = jfc().cvk(font) * (paragraph.Format.LineSpacing / 12f);
		}
		else
		{
			if (paragraph.Format.LineSpacingRule == LineSpacingRule.Exactly)
			{
				isExactSpacing = true;
			}
			// Other rules use the spacing as a point value; its sign is dropped.
			height = Math.Abs(paragraph.Format.LineSpacing);
		}
		// Rounds up to whole grid lines. With a height of 20 and a pitch of 18, the remainder is
		// 2, so the count of 1 becomes 2 and the result is 36. A height of 36 gives exactly 36.
		if (paragraph != null && paragraph.Format.SnapToGrid && paragraph.Format.LineSpacingRule != LineSpacingRule.Exactly)
		{
			Section section = paragraph.vfo();
			if (section != null && section.PageSetup.PitchType != GridPitchType.NoGrid && section.PageSetup.PitchType != GridPitchType.SnapToChars)
			{
				float linePitch = section.PageSetup.LinePitch;
				float remainder = height % linePitch;
				int lineCount = (int)(height / linePitch);
				if (remainder != 0f)
				{
					lineCount++;
				}
				// This early return disposes of the font itself, as the disposal below is skipped.
				if (font != null) font.Dispose();
				return linePitch * lineCount;
			}
		}
		if (font != null)
		{
			font.Dispose();
			font = null;
		}
		return height;
	}

	/// <summary>
	/// Returns the item itself if it is a TextRange, the igg() result of a ContainerItem if that is
	/// a TextRange, or null otherwise.
	/// </summary>
	private TextRange UnwrapTextRange(DocumentItem item)
	{
		if (item is TextRange)
		{
			return item as TextRange;
		}
		if (item is ContainerItem)
		{
			return (item as ContainerItem).igg() as TextRange;
		}
		return null;
	}

	/// <summary>
	/// Walks up the Owner chain and returns the first Paragraph it meets, or null when the chain
	/// ends without one.
	/// </summary>
	internal Paragraph FindOwnerParagraph(DocumentObject DTpCkWZkNM)
	{
		Paragraph result;
		result = (DTpCkWZkNM.Owner as Paragraph);
		DocumentObject owner = DTpCkWZkNM.Owner;
		while (result == null)
		{
			bool flag = owner == null;
			if (flag)
			{
				break;
			}
			result = (owner as Paragraph);
			owner = owner.Owner;
		}
		return result;
	}

	/// <summary>
	/// Returns false unless the item is a top-aligned TableCell whose fyx() value is at most 0. It
	/// is then true for rows not of the Exactly height type, and for Exactly rows only when the
	/// absolute height is at most 1.
	/// </summary>
	private bool IsExactRowHeightClipped()
	{
		if (!(jer.gbv() is TableCell))
		{
			return false;
		}
		TableCell cell = jer.gbv() as TableCell;
		if (cell.CellFormat.VerticalAlignment != VerticalAlignment.Top)
		{
			return false;
		}
		if (!(((BoxSpacing)jer.gbv().__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyx() <= 0d))
		{
			return false;
		}
		if (cell.OwnerRow.HeightType != TableRowHeightType.Exactly)
		{
			return true;
		}
		float rowHeight = cell.OwnerRow.Height;
		if (rowHeight < 0f)
		{
			rowHeight = -rowHeight;
		}
		return rowHeight <= 1f;
	}

	/// <summary>
	/// In a table with a style name, each of the two values is taken from the nearest format in the
	/// BaseFormat chain that has it set. The result is 0 when no spacing value is found, and it is
	/// font-scaled only for Multiple.
	/// </summary>
	private float GetParagraphLineSpacing(Paragraph NrwYbGjZ8S)
	{
		float result = 0f;
		if (NrwYbGjZ8S == null || (NrwYbGjZ8S.ChildObjects.Count == 0 && NrwYbGjZ8S.SectionEndMark))
		{
			return result;
		}
		TableCell cell = NrwYbGjZ8S.Owner as TableCell;
		if (cell != null && cell.OwnerRow != null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.TableStyleName != null)
		{
			System.Nullable<float> nullable = null;
			System.Nullable<LineSpacingRule> nullable2 = null;
			ParagraphFormat format = NrwYbGjZ8S.Format;
			while (format != null && (!nullable.HasValue || !nullable2.HasValue))
			{
				if (!nullable.HasValue && format.HasValue(52))
				{
					nullable = format.LineSpacing;
				}
				if (!nullable2.HasValue && format.HasValue(53))
				{
					nullable2 = format.LineSpacingRule;
				}
				format = format.BaseFormat as ParagraphFormat;
			}
			if (!nullable.HasValue)
			{
				return result;
			}
			if (nullable2.HasValue && nullable2.Value == LineSpacingRule.Multiple)
			{
				result = jfc().cvk(NrwYbGjZ8S.BreakCharacterFormat.Font) * (nullable.Value / 12f);
			}
			else
			{
				result = nullable.Value;
			}
		}
		else if (NrwYbGjZ8S.Format.LineSpacingRule == LineSpacingRule.Multiple)
		{
			result = jfc().cvk(NrwYbGjZ8S.BreakCharacterFormat.Font) * (NrwYbGjZ8S.Format.LineSpacing / 12f);
		}
		else
		{
			result = NrwYbGjZ8S.Format.LineSpacing;
		}
		return result;
	}

	/// <summary>
	/// True only when the paragraph is framed and not in a cell.
	/// </summary>
	internal bool IsStandaloneFrameParagraph(Paragraph paragraph)
	{
		if (paragraph == null)
		{
			return false;
		}
		bool result = !paragraph.IsInCell;
		if (!paragraph.Format.IsFrame)
		{
			return false;
		}
		return result;
	}

	/// <summary>
	/// True only when the table is a frame whose text body is not a TableCell.
	/// </summary>
	internal bool IsTopLevelTable(Table table)
	{
		bool result = !(table.OwnerTextBody is TableCell);
		if (!table.IsFrame)
		{
			return false;
		}
		return result;
	}

	/// <summary>
	/// Bookmarks, field marks and whitespace-only text ranges count as empty, and paragraphs are
	/// checked one level deep. Any other item makes the result non-empty, and a missing item or no
	/// children counts as empty.
	/// </summary>
	internal bool IsFieldResultEmpty()
	{
		if (jfr.gbv() == null || jfr.gba().Count <= 0)
		{
			return true;
		}
		for (int i = 0; i < jfr.gba().Count; i++)
		{
			object item = jfr.gba()[i].gbv();
			if (!(item is BookmarkStart) && !(item is BookmarkEnd) && !(item is FieldMark) && !(item is Paragraph))
			{
				if (!(item is TextRange) || (item as TextRange).Text.Trim() != string.Empty)
				{
					return false;
				}
			}
			if (!(item is Paragraph))
			{
				continue;
			}
			LayoutNode child = jfr.gba()[i];
			Paragraph paragraph = child.gbv() as Paragraph;
			if (paragraph == null || child.gba().Count <= 0)
			{
				continue;
			}
			for (int j = 0; j < child.gba().Count; j++)
			{
				object inner = child.gba()[j].gbv();
				if (inner is BookmarkStart || inner is BookmarkEnd || inner is FieldMark)
				{
					continue;
				}
				if (!(inner is TextRange) || (inner as TextRange).Text.Trim() != string.Empty)
				{
					return false;
				}
			}
		}
		return true;
	}
}
