/*
 * Lays out list labels on a line and decides whether a line layout step ends. SplitWordLine breaks
 * text into words that keep their spaces. CountFirstLineLableSize moves the line's first rectangle
 * according to the label tab stop's justification, then computes a label width and writes it to
 * the layout context, the label info and the outer panel size. CountLayout returns a flag built
 * from the begin item's kind, a marker-string test and whether the panel fits the line area. Every
 * method reads shared base-converter state through labelContext, lineArea and GetBeginText.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace LanvoDex.Convertion
{
	internal partial class DocConverter : DocumentConverter
	{
		/// <summary>
		/// Splits on single spaces and reattaches them to words, so joining the result gives back
		/// the source. For "a  b" the pieces are "a", "" and "b": the empty piece turns "a" into "a
		/// ", then "b" adds another space and is appended, giving ["a  ", "b"]. Spaces before the
		/// first word are held in text and prefixed to it. Null or empty input returns null, and
		/// input of only spaces returns an empty array.
		/// </summary>
		private string[] SplitWordLine(string source)
		{
			if (string.IsNullOrEmpty(source))
			{
				return null;
			}
			string[] array = source.Split(new char[]
			{
				' '
			});
			List<string> list = new List<string>();
			string text = string.Empty;
			int i = 0;
			int num = array.Length;
			while (i < num)
			{
				string text2 = array[i];
				if (string.IsNullOrEmpty(text2))
				{
					if (list.Count == 0)
					{
						text += ' ';
					}
					else
					{
						list[list.Count - 1] = list[list.Count - 1] + ' ';
					}
				}
				else if (list.Count > 0)
				{
					// Each split point between two words was one space, so the previous word gets
					// it back before the next is added.
					list[list.Count - 1] = list[list.Count - 1] + ' ';
					list.Add(text2);
				}
				else
				{
					list.Add(text + text2);
				}
				i++;
			}
			Array.Clear(array, 0, array.Length);
			array = null;
			return list.ToArray();
		}

		/// <summary>
		/// Straight and typographic apostrophes count as non-punctuation; every other character
		/// follows char.IsPunctuation.
		/// </summary>
		private bool IsPunctuation(char c)
		{
			return c != '\'' && c != '’' && char.IsPunctuation(c);
		}

		private void CountFirstLineLableSize(ref RectangleF rect, ref SizeF outerPanelSize)
		{
			LayoutContext context = labelContext as LayoutContext;
			float num = rect.X;
			// num2 is how far the rectangle's left edge lies past the label start, which is the
			// tab-stop position minus the label width. For a tab stop at 100, label width 30 and
			// rect.X 90, num2 is 20.
			float num2 = rect.X - (context.GetTabStop().GetPosition() - context.GetLabelWidth());
			// For a centered tab the left edge moves to tab position plus half of num2, capped at
			// rect.Right, and the width shrinks by the shift so the right edge stays put. In the
			// example, num becomes 110 and the width drops by 20.
			if (context.GetTabStop().GetJustification() == Spire.Layouting.TabJustification.Centered && num2 / 2f < context.GetLabelWidth())
			{
				num = context.GetTabStop().GetPosition() + num2 / 2f;
				if (rect.Right < context.GetTabStop().GetPosition() + num2 / 2f)
				{
					num = rect.Right;
				}
				rect.Width -= num - rect.X;
				rect.X = num;
				base.RemoveTabAndSpace(rect);
			}
			else if (context.GetTabStop().GetJustification() == Spire.Layouting.TabJustification.Right && rect.X < context.GetTabStop().GetPosition())
			{
				// For a right tab, a rectangle starting left of the tab stop is moved onto it,
				// again keeping its right edge.
				num = context.GetTabStop().GetPosition();
				rect.Width -= num - rect.X;
				rect.X = num;
				base.RemoveTabAndSpace(rect);
			}
			else if (context.GetTabStop().GetJustification() == Spire.Layouting.TabJustification.Decimal)
			{
				// Decimal tabs hand off to CountFirstLineTextInFrame, which may update num and the
				// rectangle.
				CountFirstLineTextInFrame(ref rect, ref num, num2);
			}
			object beginText = GetBeginText();
			ListLabelLayoutInfo labelInfo = ((ILayoutInfoOwner)beginText).GetLayoutInfo() as ListLabelLayoutInfo;
			float leftIndent = 0f;
			bool inTableCell = IsInTableCell();
			WelriTec.Fields.TextRange textRange;
			// For a field the text range is its first item; otherwise beginText itself is cast.
			// The remaining steps read paragraph, format and document data through textRange.
			if (beginText is FieldItem)
			{
				textRange = ((FieldItem)beginText).GetFirstItem() as WelriTec.Fields.TextRange;
			}
			else
			{
				textRange = beginText as WelriTec.Fields.TextRange;
			}
			// Inside a table cell, the label info receives the cell's laid-out width.
			if (inTableCell && beginText is WelriTec.Fields.TextRange)
			{
				WelriTec.TableCell tableCell = ((WelriTec.Fields.TextRange)beginText).OwnerParagraph.Owner as WelriTec.TableCell;
				labelInfo.SetCellWidth((double)(((DocumentBase)tableCell).LayoutData as CellLayoutInfo).GetWidth());
			}
			WelriTec.Section section = GetOwnerSection((DocumentObject)textRange);
			// With more than one section column, each tab layout is placed at the tab position
			// plus the label indent plus the summed width and spacing of the first columnCount
			// columns.
			if (section != null && section.Columns.Count > 1 && GetSectionContext() is LayoutContext && (GetSectionContext() as LayoutContext).GetColumnCount() > 0)
			{
				int columnCount = (GetSectionContext() as LayoutContext).GetColumnCount();
				float columnsWidth = 0f;
				for (int i = 0; i < columnCount; i++)
				{
					columnsWidth += section.Columns[i].Width + section.Columns[i].Space;
				}
				int j = 0;
				int count = labelInfo.tabStops.Count;
				while (j < count)
				{
					// Positions are rewritten only when tabs and tab layouts have equal counts, so
					// index j pairs them.
					if (labelInfo.GetTabs().Count == labelInfo.GetTabLayouts().Count)
					{
						ListLabelLayoutInfo.TabLayout tabLayout = labelInfo.GetTabLayouts()[j];
						float position;
						if (labelInfo.GetTabs()[j].Position != 0f)
						{
							position = labelInfo.GetTabs()[j].Position;
						}
						else
						{
							// A zero Position falls back to DeletePosition scaled by 1/20.
							position = labelInfo.GetTabs()[j].DeletePosition / 20f;
						}
						tabLayout.SetPosition(position + (float)labelInfo.GetIndent() + columnsWidth);
					}
					j++;
				}
			}
			// The paragraph's left indent is used only when the first-line indent is zero or
			// negative.
			if (textRange.OwnerParagraph.Format.FirstLineIndent <= 0f)
			{
				leftIndent = textRange.OwnerParagraph.Format.LeftIndent;
			}
			float width = (float)labelInfo.MeasureWidth((double)num, textRange.OwnerParagraph);
			// Example: leftIndent 36, label indent 0, num 10 and a measured width of 40 crosses
			// the boundary at 36, so the width is trimmed to 26.
			if (num < leftIndent + (float)labelInfo.GetIndent() && width + num > leftIndent + (float)labelInfo.GetIndent() && textRange.OwnerParagraph.Format.FirstLineIndent != 0f)
			{
				width = leftIndent - (num - (float)labelInfo.GetIndent());
			}
			// Without legacy tab layout and with no tab stops, a label ending short of the indent
			// boundary is widened to reach it.
			if (!textRange.Document.DOP.GetCompatibilityOptions().IsLegacyTabLayout() && labelInfo.tabStops.Count == 0 && leftIndent != 0f && num + width < leftIndent + (float)labelInfo.GetIndent())
			{
				width = leftIndent - (num - (float)labelInfo.GetIndent());
			}
			if (num > leftIndent + (float)labelInfo.GetIndent() && textRange.CharacterFormat.CharacterSpacing != 0f)
			{
				width += textRange.CharacterFormat.CharacterSpacing;
			}
			// In a table cell that has a tab kind or tab width, the width is capped at the line
			// area's width.
			if (inTableCell && width > lineArea.GetBounds().Width && (labelInfo.tabInfo.GetKind() != TabInfoKind.None || labelInfo.tabInfo.GetWidth() != 0f))
			{
				width = lineArea.GetBounds().Width;
			}
			outerPanelSize.Width = width;
			// For centered, right or decimal justification, the panel width becomes 0 unless a
			// list-label text range follows the begin item. The context and label info still
			// receive the full width.
			if ((labelInfo.GetJustification() == Spire.Layouting.TabJustification.Centered || labelInfo.GetJustification() == Spire.Layouting.TabJustification.Right || labelInfo.GetJustification() == Spire.Layouting.TabJustification.Decimal) && !CanCountFirstLineText())
			{
				outerPanelSize.Width = 0f;
			}
			context.SetWidth(width);
			labelInfo.SetWidth(width);
			context.SetTabInfo(labelInfo.tabInfo);
		}

		private bool IsMatch(string source)
		{
			Regex regex = new Regex("[A-Za-z\\d||0-9]");
			Regex regex2 = new Regex("[A-Za-z\\d||0-9]");
			Regex regex3 = new Regex(",");
			return regex.IsMatch(source) || regex2.IsMatch(source) || regex3.IsMatch(source);
		}

		/// <summary>
		/// Measures the label from the nearest earlier list-label text range up to the begin item.
		/// If it is narrower than the context's label width, the rectangle moves to the tab
		/// position plus the remaining width, and beforeRowWidth receives that new left edge. num3
		/// stays 0 when no such range exists, so measuring starts at the first child.
		/// </summary>
		private void CountFirstLineTextInFrame(ref RectangleF rect, ref float beforeRowWidth, float width)
		{
			WelriTec.Documents.Paragraph paragraph = (GetBeginText() as WelriTec.Fields.TextRange).OwnerParagraph;
			int num = paragraph.ChildObjects.IndexOf(GetBeginText() as WelriTec.Fields.TextRange);
			int num3 = 0;
			for (int i = num - 1; i >= 0; i--)
			{
				if (paragraph.ChildObjects[i] is WelriTec.Fields.TextRange && ((ILayoutInfoOwner)(paragraph.ChildObjects[i] as LayoutItem)).GetLayoutInfo() is ListLabelLayoutInfo)
				{
					num3 = i;
					break;
				}
			}
			float labelWidth = GetLabelMeasurer().MeasureLabel(paragraph, num3, num);
			if (labelWidth < (labelContext as LayoutContext).GetLabelWidth())
			{
				width -= labelWidth;
				beforeRowWidth = (labelContext as LayoutContext).GetTabStop().GetPosition() + width;
				rect.Width -= beforeRowWidth - rect.X;
				rect.X = beforeRowWidth;
				base.RemoveTabAndSpace(rect);
			}
		}

		/// <summary>
		/// Finds the begin range among the paragraph items, and the first text range after it
		/// decides the result: true only if its layout info is a list label. Returns false when the
		/// begin item is neither a text range nor a field starting with one, or when no text range
		/// follows.
		/// </summary>
		private bool CanCountFirstLineText()
		{
			bool found = false;
			WelriTec.Documents.Paragraph paragraph = null;
			WelriTec.Fields.TextRange beginRange = null;
			if (GetBeginText() is WelriTec.Fields.TextRange)
			{
				paragraph = (GetBeginText() as WelriTec.Fields.TextRange).OwnerParagraph;
				beginRange = GetBeginText() as WelriTec.Fields.TextRange;
			}
			else if (GetBeginText() is FieldItem && (GetBeginText() as FieldItem).GetFirstItem() is WelriTec.Fields.TextRange)
			{
				paragraph = ((GetBeginText() as FieldItem).GetFirstItem() as WelriTec.Fields.TextRange).OwnerParagraph;
				beginRange = (GetBeginText() as FieldItem).GetFirstItem() as WelriTec.Fields.TextRange;
			}
			if (paragraph == null || beginRange == null)
			{
				return false;
			}
			for (int i = 0; i < paragraph.Items.Count - 1; i++)
			{
				ParagraphBase item = paragraph.Items[i];
				if (!found)
				{
					if ((object)item == (object)beginRange)
					{
						found = true;
					}
				}
				else
				{
					WelriTec.Fields.TextRange textRange = paragraph.Items[i] as WelriTec.Fields.TextRange;
					if (textRange != null)
					{
						return (((ILayoutInfoOwner)textRange).GetLayoutInfo() as ListLabelLayoutInfo) != null;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The marker test wins first, returning true; an over-wide panel returns false, as does a
		/// fit or an out-of-area panel. Pictures and OLE objects are checked with CanCountObject
		/// instead of lineArea.Fits. Otherwise the result is true unless the begin item is text or
		/// a field and CanCountText passes.
		/// </summary>
		internal bool CountLayout(SizeF outerPanelSize)
		{
			bool outOfArea = IsOutOfArea(outerPanelSize);
			if (CanCountFirstLineTextInFrame())
			{
				return true;
			}
			if (IsExceedMaxWidth(outerPanelSize.Width))
			{
				return false;
			}
			bool fits;
			if (GetBeginText() is DocPicture || GetBeginText() is DocOleObject)
			{
				fits = CanCountObject(outerPanelSize);
			}
			else
			{
				fits = lineArea.Fits(outerPanelSize);
			}
			if (fits || outOfArea)
			{
				return false;
			}
			bool textFits;
			if (GetBeginText() is WelriTec.Fields.TextRange || GetBeginText() is FieldItem)
			{
				textFits = CanCountText(outerPanelSize);
			}
			else
			{
				textFits = false;
			}
			return !textFits;
		}

		/// <summary>
		/// True when the begin text range's text, or a field's non-null text, contains the string
		/// returned by BookmarkStart.b("", 17).
		/// </summary>
		private bool CanCountFirstLineTextInFrame()
		{
			if (GetBeginText() is WelriTec.Fields.TextRange && (GetBeginText() as WelriTec.Fields.TextRange).Text.Contains(BookmarkStart.b("", 17)))
			{
				return true;
			}
			if (!(GetBeginText() is FieldItem))
			{
				return false;
			}
			if ((GetBeginText() as FieldItem).GetText() == null)
			{
				return false;
			}
			return (GetBeginText() as FieldItem).GetText().Contains(BookmarkStart.b("", 17));
		}
	}
}
