/*
 * Holds yes/no checks and one positioning step used by a table-based layouter. The checks look at
 * layout items, paragraphs and tables: whether an item wraps inline, which paragraph owns an
 * object, and whether a paragraph sits in a cell or frame. They also look at what the paragraph
 * held in `jts` contains: blank content, all-hidden text, or an IF field ending there.
 * `ApplyTabStops` then moves the bounds of `jts` using the tab justification of the last child of
 * `crz`. The fields `crz` and `jts` are shared by these methods.
 */
using System;
using System.Runtime.CompilerServices;

using WelriTec.Fields;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Drawing;



internal class DocumentLayouter2 : TableLayoutBase
{
	/// <summary>
	/// A TextPiece is first swapped for the item it wraps. The result is true only for a
	/// paragraph-level picture, text box, shape, text-box table or OLE object with a picture whose
	/// wrapping style is Inline; plain text gives false.
	/// </summary>
	private bool HasNoTextWrapping(LayoutItem A_0)
	{
		if (A_0 is TextPiece)
		{
			A_0 = (A_0 as TextPiece).wvi();
		}
		return A_0 is IParagraphBase && (A_0 is DocPicture && (A_0 as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline || A_0 is TextBox && (A_0 as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline || A_0 is ShapeObject && (A_0 as ShapeObject).TextWrappingStyle == TextWrappingStyle.Inline || A_0 is TextBoxTable && (A_0 as TextBoxTable).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline || A_0 is DocOleObject && (A_0 as DocOleObject).OlePicture != null && (A_0 as DocOleObject).OlePicture.TextWrappingStyle == TextWrappingStyle.Inline);
	}

	/// <summary>
	/// For TextRange and TextPiece the text is written into A_1; for a Symbol A_1 is left as it
	/// was. Any other item type returns null.
	/// </summary>
	private TextRange GetTextRange(LayoutItem A_0, ref string A_1)
	{
		TextRange textRange;
		if (A_0 is TextRange)
		{
			textRange = (A_0 as TextRange);
			A_1 = textRange.Text;
		}
		else if (A_0 is Symbol)
		{
			textRange = (A_0 as Symbol).acb();
		}
		else
		{
			textRange = null;
			if (A_0 is TextPiece)
			{
				textRange = ((A_0 as TextPiece).wvi() as TextRange);
				A_1 = (A_0 as TextPiece).wvg();
			}
		}
		return textRange;
	}

	/// <summary>
	/// The search starts at A_0's owner, not A_0 itself. For example, for a run inside a field
	/// inside a paragraph, the loop passes twice and returns that paragraph; a chain without a
	/// Paragraph ends at null.
	/// </summary>
	internal Paragraph FindOwnerParagraph(DocumentObject A_0)
	{
		DocumentObject documentObject = A_0;
		Paragraph paragraph;
		while (true)
		{
			if (documentObject == null)
			{
				paragraph = null;
				break;
			}
			paragraph = (documentObject.Owner as Paragraph);
			if (paragraph != null)
			{
				break;
			}
			documentObject = documentObject.Owner;
		}
		return paragraph;
	}

	private bool NeedsRowHeightAdjust()
	{
		bool result = false;
		if (crz.Container() is TableCell)
		{
			// True only for a top-aligned cell with `qej()` at or below zero, when the row height
			// is not Exactly, or is Exactly with an absolute value of at most 1 (for example, -0.5
			// becomes 0.5, which gives true).
			if ((crz.Container() as TableCell).CellFormat.VerticalAlignment == VerticalAlignment.Top && crz.Container().__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qej() <= 0.0)
			{
				if ((crz.Container() as TableCell).OwnerRow.HeightType != WelriTec.Documents.TableRowHeightType.Exactly)
				{
					result = true;
				}
				else
				{
					float num = (crz.Container() as TableCell).OwnerRow.Height;
					if (num < 0f)
					{
						num = -num;
					}
					if (num <= 1f)
					{
						result = true;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Gives true only when the paragraph's layout box is a frame and the paragraph is not in a
	/// cell.
	/// </summary>
	internal bool IsTopLevelParagraph(Paragraph A_0)
	{
		bool result = true;
		if (A_0.IsInCell)
		{
			result = false;
		}
		bool flag = false;
		if (A_0 != null && ((A_0 as LayoutItem).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).GetIsFrame())
		{
			flag = true;
		}
		if (!flag)
		{
			return false;
		}
		return result;
	}

	internal bool IsNestedTable(Table A_0)
	{
		// True for a frame table whose owning body is anything but a table cell.
		return !(A_0.OwnerTextBody is TableCell) && A_0.IsFrame;
	}

	internal bool IsInCellOrFrame(Paragraph A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		if (A_0.IsInCell)
		{
			return true;
		}
		return ((A_0 as LayoutItem).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).GetIsFrame();
	}

	/// <summary>
	/// Bookmark starts, bookmark ends and field marks are skipped. Any other child that is not a
	/// whitespace-only TextRange makes the selection non-blank.
	/// </summary>
	internal bool IsSelectionBlank()
	{
		if (jts.Container() == null)
		{
			return true;
		}
		for (int i = 0; i < jts.Children().Count; i++)
		{
			object item = jts.Children()[i].Container();
			if (item is BookmarkStart || item is BookmarkEnd || item is FieldMark)
			{
				continue;
			}
			if (!(item is TextRange) || (item as TextRange).Text.Trim() != string.Empty)
			{
				return false;
			}
		}
		return true;
	}

	internal bool ContainsColumnBreak()
	{
		if (!(jts.Container() is Paragraph))
		{
			return false;
		}
		if (jts.Children().Count <= 0)
		{
			return false;
		}
		Paragraph paragraph = jts.Container() as Paragraph;
		IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
		// Any widget whose object type is exactly TextRange returns true at once. Otherwise a
		// ColumnBreak also gives true, but only when it is the paragraph's single widget.
		foreach (object current in widgetCollection)
		{
			if (current is TextRange && (current as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
			{
				return true;
			}
			if (widgetCollection.Count == 1 && current is Break && (current as Break).BreakType == BreakType.ColumnBreak)
			{
				return true;
			}
		}
		return false;
	}

	internal bool ContainsIfFieldBoundary()
	{
		bool result = false;
		if (jts.Container() is Paragraph)
		{
			Paragraph paragraph = jts.Container() as Paragraph;
			IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
			if (jts.Children().Count > 0)
			{
				foreach (object current in widgetCollection)
				{
					IfField ifField = current as IfField;
					// The IF field must end inside this same paragraph; a field whose end lies
					// elsewhere is not counted.
					if (ifField != null && ifField.DocumentObjectType == DocumentObjectType.Field && ifField.End != null && (object)ifField.End.Owner == paragraph)
					{
						result = true;
						break;
					}
				}
			}
		}
		return result;
	}

	internal bool HasHiddenText()
	{
		if (!(jts.Container() is Paragraph))
		{
			return false;
		}
		if (jts.Children().Count <= 0)
		{
			return false;
		}
		Paragraph paragraph = jts.Container() as Paragraph;
		IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
		int num = 0;
		int num2 = 0;
		foreach (object current in widgetCollection)
		{
			if (current is TextRange)
			{
				TextRange textRange = current as TextRange;
				if (textRange.CharacterFormat.Hidden)
				{
					num++;
				}
				num2++;
			}
		}
		// Compares hidden text ranges against all text ranges. A paragraph with children but no
		// text ranges gives 0 == 0, so true.
		return num2 == num;
	}

	private void ApplyTabStops()
	{
		if (crz.Children().Count > 0)
		{
			// Only the last child of `crz` is read, and its layout object serves as the tab stop.
			// Left and Right tabs are skipped.
			LayoutBreak spr = crz.Children()[crz.Children().Count - 1].Container().__n6b86b273ff34fce19d6b804e() as LayoutBreak;
			if (spr != null && jts != null && spr.ml() != Spire.Layouting.TabJustification.Left && spr.ml() != Spire.Layouting.TabJustification.Right)
			{
				RectangleF rectangleF = jts.Bounds();
				float mi = (float)spr.mi((double)rectangleF.X, null);
				Spire.Layouting.TabJustification tabJustification = spr.ml();
				if (tabJustification == Spire.Layouting.TabJustification.Centered)
				{
					// With a tab offset of 50 and a width of 40, Centered gives 50 - 20 = 30, so X
					// moves right by 30. A zero or negative offset leaves X unchanged, but the
					// bounds are still written back.
					mi -= rectangleF.Width / 2f;
				}
				else if (tabJustification == Spire.Layouting.TabJustification.Decimal)
				{
					mi -= rectangleF.Width;
				}
				if (mi > 0f)
				{
					rectangleF.X += mi;
				}
				jts.Bounds(rectangleF);
			}
		}
	}
}
