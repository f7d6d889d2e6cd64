/*
 * Helper routines for a layouter: splitting text at mark positions from the draw state, testing
 * for opaque white, snapping a rectangle's origin to a 0.75 grid, computing a table cell's inner
 * width, and checking a named bookmark against an empty current paragraph.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	private string[] SplitByRanges(string text, DrawState state)
	{
		if (state.esv == null)
		{
			return new string[1]
			{
				text
			};
		}
		// One slot more than marks; an early return leaves later slots null.
		string[] parts = new string[state.esv.Count + 1];
		if (state.esv.Count <= 0)
		{
			parts[0] = text;
			return parts;
		}
		int start = 0;
		int count = state.esv.Count;
		for (int index = 0; index < count; index++)
		{
			PunctuationMark mark = state.esv[index];
			// A mark at the current start or at the last character splits off one character and
			// puts the rest in the next slot. Example: "abcdef" with marks 2 and 4 gives "ab",
			// "cd", "ef".
			if (mark.ewq() >= text.Length - 1 || mark.ewq() == start)
			{
				parts[index] = text.Substring(start, 1);
				start++;
				parts[index + 1] = text.Substring(start);
				return parts;
			}
			parts[index] = text.Substring(start, mark.ewq() - start);
			start = mark.ewq();
			if (index == count - 1)
			{
				parts[index + 1] = text.Substring(start);
			}
		}
		return parts;
	}

	private bool IsOpaqueWhite(Color color)
	{
		return color.A == 255 && color.B == 255 && color.R == 255 && color.G == 255;
	}

	private void ResetState()
	{
	}

	private RectangleF SnapRectangleToGrid(RectangleF rect, float width, float offsetY)
	{
		float x = rect.X;
		float y = rect.Y + offsetY;
		// Remainders of 0.02 or less count as aligned. Example: x = 10.0 has remainder 0.25, so it
		// snaps down to 9.75.
		if (x % 0.75 != 0.0 && Math.Round(x % 0.75, 2) > 0.02)
		{
			float snappedX = (float)(x - Math.Round(x % 0.75, 2));
			if (snappedX % 0.75 < 0.03)
			{
				x = (float)Math.Round(x - Math.Round(x % 0.75, 2), 2);
			}
			else
			{
				x = (float)Math.Round(x - Math.Round(x % 0.75, 2) - 0.75, 2);
			}
		}
		if (y % 0.75 != 0.0 && Math.Round(y % 0.75, 2) > 0.02)
		{
			float snappedY = (float)(y - Math.Round(y % 0.75, 2));
			if (snappedY % 0.75 < 0.03)
			{
				y = (float)Math.Round(y - Math.Round(y % 0.75, 2), 2);
			}
			else
			{
				y = (float)Math.Round(y - Math.Round(y % 0.75, 2) - 0.75, 2);
			}
		}
		// Width and height grow by the shift so the right edge and rect.Bottom stay where they
		// were.
		width += rect.X - x;
		float height = rect.Height + rect.Y - y;
		return new RectangleF(x, y, width, height);
	}

	private float GetCellContentWidth(DocumentObject item)
	{
		// Assumes the item is a ParagraphBase whose paragraph sits in a TableCell; otherwise this
		// throws.
		TableCell tableCell = (item as ParagraphBase).OwnerParagraph.OwnerTextBody as TableCell;
		float spacing = 0f;
		// Spacing is doubled and reduces both side values only when positive.
		if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			spacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
		}
		float layoutWidth = tableCell.LayoutWidth;
		float left = (float)(((DocumentElement2)tableCell).__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iqg() + ((DocumentElement2)tableCell).__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqg() - spacing);
		float right = (float)(((DocumentElement2)tableCell).__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iql() + ((DocumentElement2)tableCell).__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iql() - spacing);
		return layoutWidth - left - right;
	}

	internal bool IsEmptyBookmark(string name)
	{
		// True only for that fixed name when the current paragraph has no text and no items.
		if (!(name == BookmarkStart.b("", 18)))
		{
			return false;
		}
		if (CurrentParagraph == null)
		{
			return false;
		}
		if (!(CurrentParagraph.Text == ""))
		{
			return false;
		}
		return CurrentParagraph.Items.Count == 0;
	}
}
