/*
 * Works on the trailing end of a laid-out line block. MeasureLineOffset finds the right edge of
 * the line's last relevant child and subtracts that edge and the paragraph's right padding from
 * the block's Descent. For justified lines it calls FindContainingIndex, which walks back past
 * children that IsTrailingWhitespace treats as empty. ApplyTextWrap walks the children from the
 * end, refits a tab-ended run to its measured width, removes empty runs, and recalculates the
 * block width if any were removed.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using HorizontalAlignment = Spire.Layouting.HorizontalAlignment;
using TabJustification = WelriTec.Documents.TabJustification;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
	internal double MeasureLineOffset(LayoutBlock A_0)
	{
		ParagraphLayoutInfo obj = A_0.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
		double result = 0.0;
		float num = 0f;
		int count = A_0.Children().Count;
		if (count > 0)
		{
			// The first child is flagged as continued and the last as split before any measuring,
			// so even a one-child line gets both flags.
			A_0.Children().ItemAt(0).IsContinued(true);
			A_0.Children().ItemAt(count - 1).IsSplit = true;
		}
		if (count > 1)
		{
			for (int i = 0; i < count; i++)
			{
				LayoutBlock layoutBlock = A_0.Children().ItemAt(i);
				RectangleF rectangleF;
				// Inline textbox tables and inline pictures move the edge to their right side but
				// are then skipped by the type filter below unless they also match it.
				if (layoutBlock.Owner() as Table != null)
				{
					Table table = layoutBlock.Owner() as Table;
					if (table.IsTextBox && (table.TextBox as TextBox).ShapeInfo != null && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
					{
						rectangleF = layoutBlock.Bounds();
						num = rectangleF.Right;
					}
				}
				if (layoutBlock.Owner() as DocPicture != null)
				{
					DocPicture docPicture = layoutBlock.Owner() as DocPicture;
					if (docPicture.TextWrappingStyle == TextWrappingStyle.Inline)
					{
						rectangleF = layoutBlock.Bounds();
						num = rectangleF.Right;
					}
				}
				if (!(layoutBlock.Owner() is TextRange) && !(layoutBlock.Owner() is DrawingShape) && !(layoutBlock.Owner() is DocOleObject) && !(layoutBlock.Owner() is BookmarkStart) && !(layoutBlock.Owner() is BookmarkEnd))
				{
					continue;
				}
				HorizontalAlignment alignment = obj.HorizontalAlignment;
				if (alignment == HorizontalAlignment.Center || alignment == HorizontalAlignment.Right)
				{
					TabStopLayout tabStopLayout = layoutBlock.Owner().GetLayoutInfo() as TabStopLayout;
					if (tabStopLayout != null && (layoutBlock.TabAlignment == TabJustification.Right || layoutBlock.TabAlignment == TabJustification.Centered))
					{
						int num2 = i;
						if (i < count - 1)
						{
							num2 = FindParagraphIndex(A_0, i + 1);
						}
						// A nonzero tab spacing wins; otherwise the gap runs from this block's X
						// to the current tab position.
						float num3 = (tabStopLayout.GetSpacing() != 0f) ? tabStopLayout.GetSpacing() : (tabStopLayout.currentTab.GetPosition() - layoutBlock.Bounds().X);
						if (num2 == count - 1)
						{
							rectangleF = layoutBlock.Bounds();
							num = rectangleF.Left + num3;
							if (num > A_0.Children().ItemAt(A_0.Children().Count - 1).Bounds().Right)
							{
								// Breaking here keeps the tab-derived edge; without the break the
								// edge is reset below to this block's own right side.
								break;
							}
						}
					}
				}
				else if (alignment == HorizontalAlignment.Justify)
				{
					// Searches backward from the last child past trailing spaces, bookmarks,
					// breaks and floating shapes, so the edge is the last visible content.
					int num4 = FindContainingIndex(A_0.Children(), A_0.Children().ItemAt(count - 1), false);
					rectangleF = A_0.Children().ItemAt(num4).Bounds();
					num = rectangleF.Right;
					break;
				}
				rectangleF = layoutBlock.Bounds();
				// A negative width means the block extends leftward, so its Left is the far edge.
				num = (rectangleF.Width < 0f) ? rectangleF.Left : rectangleF.Right;
			}
			// Example: Descent 500, edge 420, right padding 10 gives an offset of 70.
			result = A_0.Descent - num - obj.GetPaddings().GetRight();
		}
		else
		{
			// With one child or none, the whole block's right edge is used instead of a child's.
			result = A_0.Descent - A_0.Bounds().Right - obj.GetPaddings().GetRight();
		}
		return result;
	}

	internal int FindContainingIndex(ChildItemList A_0, LayoutBlock A_1, bool A_2)
	{
		LayoutBlock layoutBlock = A_1;
		while (layoutBlock != null)
		{
			// A_2 true walks forward through following siblings; false walks back through
			// preceding ones.
			if (!IsTrailingWhitespace(layoutBlock, A_2))
			{
				break;
			}
			layoutBlock = (A_2 ? layoutBlock.NextSibling() : layoutBlock.PreviousSibling());
		}
		if (layoutBlock == null)
		{
			// If every block to the end of the chain counts as whitespace, the starting block is
			// used.
			layoutBlock = A_1;
		}
		return A_0.IndexOf(layoutBlock);
	}

	private bool IsTrailingWhitespace(LayoutBlock A_0, bool A_1)
	{
		TextRange textRange = A_0.Owner() as TextRange;
		DrawingShape drawingShape = A_0.Owner() as DrawingShape;
		char[] trimChars = new char[1] { ' ' };
		if (drawingShape != null)
		{
			string text = drawingShape.GetText();
			if (text == null)
			{
				return false;
			}
			// A_1 true trims leading spaces, false trims trailing ones. For example, "  " trims to
			// "" and counts as whitespace, while "ab " trims to "ab" and does not.
			string text2 = A_1 ? text.TrimStart(trimChars) : text.TrimEnd(trimChars);
			// An unchanged non-empty text has no spaces on that side. An empty text skips this
			// test and counts as whitespace.
			if (text == text2 && !string.IsNullOrEmpty(text))
			{
				return false;
			}
			return text2.Length <= 0;
		}
		if (A_0.Owner() as TextFormField != null)
		{
			// A text form field counts as whitespace when no text run follows it.
			if (A_0.NextSibling() == null || !(A_0.NextSibling().Owner() is TextRange))
			{
				return true;
			}
		}
		if (A_0.Owner() as Field != null)
		{
			return false;
		}
		if (textRange != null)
		{
			string text3 = textRange.Text;
			if (text3 == null)
			{
				return false;
			}
			string text4 = A_1 ? text3.TrimStart(trimChars) : text3.TrimEnd(trimChars);
			if (text3 == text4 && !string.IsNullOrEmpty(text3))
			{
				return false;
			}
			return text4.Length <= 0;
		}
		if (A_0.Owner() as ShapeObject != null)
		{
			ShapeObject shapeObject = A_0.Owner() as ShapeObject;
			// Only shapes floating in front of or behind the text are ignored for the line edge.
			if (shapeObject.TextWrappingStyle == TextWrappingStyle.InFrontOfText || shapeObject.TextWrappingStyle == TextWrappingStyle.Behind)
			{
				return true;
			}
			return false;
		}
		if (A_0.Owner() as BookmarkStart != null)
		{
			return true;
		}
		if (A_0.Owner() as BookmarkEnd != null)
		{
			return true;
		}
		if (A_0.Owner() as Break != null)
		{
			return true;
		}
		return false;
	}

	private void ApplyTextWrap(LayoutBlock A_0)
	{
		if (A_0 == null || A_0.Children().Count <= 0)
		{
			return;
		}
		bool flag = false;
		for (int num = A_0.Children().Count - 1; num >= 0; num--)
		{
			LayoutBlock layoutBlock = A_0.Children().ItemAt(num);
			// Only a tail of text runs and drawing shapes is examined. The walk stops at the first
			// child of any other type.
			if (!(layoutBlock.Owner() is TextRange) && !(layoutBlock.Owner() is DrawingShape))
			{
				break;
			}
			string text;
			if (layoutBlock.Owner() as TextRange != null)
			{
				text = (layoutBlock.Owner() as TextRange).Text;
			}
			else if (layoutBlock.Owner() as DrawingShape != null)
			{
				text = (layoutBlock.Owner() as DrawingShape).GetText();
			}
			else
			{
				text = string.Empty;
			}
			if (!string.IsNullOrEmpty(text) && text.EndsWith("\t"))
			{
				TextRange textRange;
				if (layoutBlock.Owner() as TextRange != null)
				{
					textRange = layoutBlock.Owner() as TextRange;
				}
				else if (layoutBlock.Owner() as DrawingShape != null)
				{
					textRange = (layoutBlock.Owner() as DrawingShape).GetTextRange() as TextRange;
				}
				else
				{
					textRange = null;
				}
				if (textRange == null)
				{
					continue;
				}
				char[] array = new char[1] { ' ' };
				text = text.TrimEnd(array);
				SizeF sizeF = MeasureRunSize(textRange, text);
				// Keeps the location and height and sets the width to the measured text.
				layoutBlock.Bounds(new RectangleF(layoutBlock.Bounds().Location, new SizeF(sizeF.Width, layoutBlock.Bounds().Height)));
				if (text.Length > 0)
				{
					break;
				}
				if (A_0.Children().Count > 1)
				{
					A_0.Children().Remove(layoutBlock);
					flag = true;
				}
				continue;
			}
			// Non-empty text ends the walk. An empty run is removed only while more than one child
			// remains.
			if (!string.IsNullOrEmpty(text) || A_0.Children().Count <= 1)
			{
				break;
			}
			A_0.Children().Remove(layoutBlock);
			flag = true;
		}
		if (flag)
		{
			// The width is recomputed only when a child was removed.
			A_0.RecalculateWidth();
		}
	}
}
