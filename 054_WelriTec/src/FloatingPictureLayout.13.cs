/*
 * Lays out a text element that does not fully fit by splitting it in two, placing the first part
 * and keeping the second for the next pass. The split comes from the element itself, or, inside a
 * frame, is forced so that all the text moves to the second part. An empty first part is replaced
 * by an empty marker range in the field's character format, so that it still has a line height.
 * The method reports its outcome through layoutStatus, remainingElement and heightExceeded.
 */
using System;
using System.Drawing;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : LayoutBase2
{
	/// <summary>
	/// split to two parts and lay out the first one
	/// </summary>
	/// <param name="element"></param>
	/// <param name="maxHeight"></param>
	private void LayoutRange(DocumentElement2 element, float maxHeight)
	{
		SizeF size = new SizeF();
		string beforeText;
		string afterText;
		TextRange rangeOfField;
		TextFragment mark;
		ParagraphBase paraOfBefore;
		DocumentElement2[] parts = null;
		TextRange copy;
		// Outside a frame, the element splits itself against the client area, the cell's content
		// width and maxHeight.
		if (!(GetLayoutContext() is FrameLayoutContext))
		{
			RectangleF clientArea = LayoutHelper.GetClientArea();
			RectangleF contentArea = (currentTableCell as PageLayoutItem).GetContentArea();
			parts = element.Split(GetFontResolver(), clientArea.Size, contentArea.Width, maxHeight);
		}
		else
		{
			if (element is TextFragment)
			{
				afterText = (element as TextFragment).GetText();
			}
			else if (element is TextRange)
			{
				afterText = (element as TextRange).TextToSplit;
			}
			else
			{
				afterText = string.Empty;
			}
			// Inside a frame, the first part is left empty and the whole text goes to the second
			// part, so the result is always a split.
			parts = new DocumentElement2[2];
			if (element is TextFragment)
			{
				parts[0] = new TextFragment((element as TextFragment).GetSource(), string.Empty);
				parts[1] = new TextFragment((element as TextFragment).GetSource(), afterText);
			}
			else
			{
				parts[0] = new TextFragment(element as DocumentSource, string.Empty);
				parts[1] = new TextFragment(element as DocumentSource, afterText);
			}
		}
		// Set before the null check so that a failed split leaves the status NotFitted.
		layoutStatus = LayoutStatus.NotFitted;
		if (parts == null)
		{
			return;
		}
		MergeTextRuns(parts);
		if (parts[0] is TextFragment)
		{
			beforeText = (parts[0] as TextFragment).GetText();
		}
		else if (parts[0] is TextRange)
		{
			beforeText = (parts[0] as TextRange).TextToSplit;
		}
		else
		{
			beforeText = null;
		}
		if (string.IsNullOrEmpty(beforeText))
		{
			if (element is TextRange)
			{
				rangeOfField = element as TextRange;
			}
			else if (element is TextFragment && (element as TextFragment).GetSource() is TextRange)
			{
				rangeOfField = (element as TextFragment).GetSource() as TextRange;
			}
			else
			{
				rangeOfField = null;
			}
			// The marker copies the field's character format. If a paragraph comes before it, the
			// marker takes the smaller of the two font sizes, so 12 pt and 10 pt give 10 pt.
			copy = new TextRange(rangeOfField.Document);
			copy.CharacterFormat.ApplyBase(rangeOfField.CharacterFormat);
			mark = new TextFragment((DocumentSource)copy, "");
			paraOfBefore = rangeOfField.PreviousSibling as ParagraphBase;
			if (paraOfBefore != null)
			{
				(mark.GetSource() as TextRange).CharacterFormat.FontSize = Math.Min(rangeOfField.CharacterFormat.FontSize, paraOfBefore.CharacterFormat.FontSize);
			}
			(mark.GetSource() as TextRange).LayoutInfo = rangeOfField.LayoutInfo;
			parts[0] = mark;
			size = GetFontResolver().MeasureTextSize(mark.GetSource() as TextRange, "");
			// The marker supplies only a height and takes up no width.
			size.Width = 0f;
		}
		else
		{
			size = parts[0].Measure(GetFontResolver());
		}
		if (!LayoutHelper.CanFit(size))
		{
			// With a matching bookmark, nothing is placed. heightExceeded records whether the part
			// is taller than the remaining height.
			if (HasMatchingBookmarkText())
			{
				layoutStatus = LayoutStatus.NotFitted;
				heightExceeded = size.Height > LayoutHelper.GetRemainingArea().Height;
				return;
			}
			if (parts[0] is TextFragment && string.IsNullOrEmpty((parts[0] as TextFragment).GetText()))
			{
				// An empty first part that does not fit takes up the rest of the line's width.
				size.Width = LayoutHelper.GetRemainingArea().Width;
			}
		}
		PositionFloatingPicture(size, (LayoutItem2)parts[0]);
		// A non-null second part becomes the remainder, which is laid out later.
		if (parts[1] != null)
		{
			remainingElement = parts[1];
			layoutStatus = LayoutStatus.Splitted;
			return;
		}
		layoutStatus = LayoutStatus.Fitted;
	}
}
