/*
 * Measures how much horizontal room is left on a laid-out line and tidies its trailing items. ᜋ
 * takes the line width from ᜥ(), subtracts the right edge of the last content that counts and
 * subtracts the ᝪ().ᜇ() value from the layout info. ᜀ(gp, spr᪁, bool) walks neighbouring items
 * while ᜁ reports them as skippable, which lets the justify case ignore trailing blanks. ᜉ removes
 * or narrows trailing empty text items and calls ᜦ() after any removal.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;


using WelriTec;
	internal partial class spr᪺ : RendererBase, IDisposable
	{
		/// <summary>
		/// As a side effect, the first child is flagged with ᜄ(true) and the last with ᜁ(true).
		/// Example: a width of 500, a right edge of 420 and ᜇ() of 10 give 70.
		/// </summary>
		internal double ᜋ(spr᪁ A_0)
		{
			nf adapter = A_0.dph().GetLayoutInfo() as nf;
			double result = 0.0;
			float right = 0f;
			int count = A_0.ᜈ().Count;
			if (count > 0)
			{
				A_0.ᜈ().ᜀ(0).ᜄ(true);
				A_0.ᜈ().ᜀ(count - 1).ᜁ(true);
			}
			// With one child or none, the line's own bounds stand in for the content's right edge.
			if (count <= 1)
			{
				float lineWidth = A_0.ᜥ();
				RectangleF lineBounds = A_0.dpe();
				result = lineWidth - lineBounds.Right - adapter.ᝪ().ᜇ();
				return result;
			}
			for (int index = 0; index < count; index++)
			{
				spr᪁ item = A_0.ᜈ().ᜀ(index);
				if (item.dph() is WelriTec.Table)
				{
					WelriTec.Table table = item.dph() as WelriTec.Table;
					if (table.IsTextBox && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
					{
						right = item.dpe().Right;
					}
				}
				if (item.dph() is DocPicture && (item.dph() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
				{
					right = item.dpe().Right;
				}
				// Inline text boxes and pictures set the right edge above and are then skipped
				// here, like every other item that is not text, a bookmark or an OLE object.
				if (!(item.dph() is TextRange) && !(item.dph() is TextSegment) && !(item.dph() is DocOleObject) && !(item.dph() is BookmarkStart) && !(item.dph() is BookmarkEnd))
				{
					continue;
				}
				if (adapter.ᝁ() == Spire.Layouting.HorizontalAlignment.Center || adapter.ᝁ() == Spire.Layouting.HorizontalAlignment.Right)
				{
					TabLayoutInfo paragraphStyle = item.dph().GetLayoutInfo() as TabLayoutInfo;
					if (paragraphStyle != null && (item.doz() == WelriTec.Documents.TabJustification.Right || item.doz() == WelriTec.Documents.TabJustification.Centered))
					{
						int tabEnd = index;
						if (index < count - 1)
						{
							// Inline text boxes and pictures set the right edge above and are then
							// skipped here, like every other item that is not text, a bookmark or
							// an OLE object.
							tabEnd = ᜀ(A_0, index + 1);
						}
						float offset;
						// A non-zero spacing value wins. Otherwise the offset is the distance from
						// the item's X to the current tab position.
						if (paragraphStyle.GetSpacing() != 0f)
						{
							offset = paragraphStyle.GetSpacing();
						}
						else
						{
							RectangleF itemBounds = item.dpe();
							offset = paragraphStyle.currentTab.GetPosition() - itemBounds.X;
						}
						if (tabEnd == count - 1)
						{
							right = item.dpe().Left + offset;
							RectangleF lastBounds = A_0.ᜈ().ᜀ(A_0.ᜈ().Count - 1).dpe();
							// When the tab stretches past the last item's right edge, the loop
							// stops so that edge stays as the tab end. If no break happens, the
							// edge is reset from the item bounds below.
							if (right > lastBounds.Right)
							{
								break;
							}
						}
					}
				}
				else if (adapter.ᝁ() == Spire.Layouting.HorizontalAlignment.Justify)
				{
					// Justified lines take the right edge of the last item that ᜁ does not treat
					// as blank, then stop at the first text item.
					int lastIndex = ᜀ(A_0.ᜈ(), A_0.ᜈ().ᜀ(count - 1), false);
					right = A_0.ᜈ().ᜀ(lastIndex).dpe().Right;
					break;
				}
				RectangleF rectangleF = item.dpe();
				// An item with negative width is measured from its left edge.
				if (rectangleF.Width < 0f)
				{
					right = item.dpe().Left;
				}
				else
				{
					right = item.dpe().Right;
				}
			}
			result = A_0.ᜥ() - right - adapter.ᝪ().ᜇ();
			return result;
		}
		internal int ᜀ(gp A_0, spr᪁ A_1, bool A_2)
		{
			spr᪁ current = A_1;
			// The walk follows dpi() when A_2 is true and ᜪ() when it is false. If it runs past
			// the end, it falls back to the starting item.
			while (current != null && ᜁ(current, A_2))
			{
				if (A_2)
				{
					current = current.dpi();
				}
				else
				{
					current = current.ᜪ();
				}
			}
			if (current == null)
			{
				current = A_1;
			}
			return A_0.IndexOf(current);
		}
		private bool ᜁ(spr᪁ A_0, bool A_1)
		{
			// A_1 chooses leading (true) or trailing (false) space trimming. Text counts as blank
			// only when it is empty or all spaces: "  " gives true, "a " gives false and null
			// gives false.
			TextRange textRange = A_0.dph() as TextRange;
			TextSegment segment = A_0.dph() as TextSegment;
			char[] trimChars = new char[1]
			{
				' '
			};
			if (segment != null)
			{
				string text = segment.GetText();
				if (text == null)
				{
					return false;
				}
				string trimmed;
				if (A_1)
				{
					trimmed = text.TrimStart(trimChars);
				}
				else
				{
					trimmed = text.TrimEnd(trimChars);
				}
				if (text == trimmed && !string.IsNullOrEmpty(text))
				{
					return false;
				}
				return trimmed.Length <= 0;
			}
			if (A_0.dph() is TextFormField)
			{
				if (A_0.dpi() == null)
				{
					return true;
				}
				if (!(A_0.dpi().dph() is TextRange))
				{
					return true;
				}
			}
			if (A_0.dph() is Field)
			{
				return false;
			}
			if (textRange == null)
			{
				// Only floating shapes placed in front of or behind text are skippable. Bookmarks
				// and breaks always are.
				if (A_0.dph() is ShapeObject)
				{
					ShapeObject shape = A_0.dph() as ShapeObject;
					if (shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
					{
						return true;
					}
					if (shape.TextWrappingStyle == TextWrappingStyle.Behind)
					{
						return true;
					}
					return false;
				}
				if (A_0.dph() is BookmarkStart)
				{
					return true;
				}
				if (A_0.dph() is BookmarkEnd)
				{
					return true;
				}
				if (A_0.dph() is Break)
				{
					return true;
				}
				return false;
			}
			string text2 = textRange.Text;
			if (text2 == null)
			{
				return false;
			}
			string trimmed2;
			if (A_1)
			{
				trimmed2 = text2.TrimStart(trimChars);
			}
			else
			{
				trimmed2 = text2.TrimEnd(trimChars);
			}
			if (text2 == trimmed2 && !string.IsNullOrEmpty(text2))
			{
				return false;
			}
			return trimmed2.Length <= 0;
		}
		private void ᜉ(spr᪁ A_0)
		{
			int num = 13;
			if (A_0 == null)
			{
				return;
			}
			if (A_0.ᜈ().Count <= 0)
			{
				return;
			}
			bool flag = false;
			// Scans backward from the last item and stops at the first item that is not text.
			for (int i = A_0.ᜈ().Count - 1; i >= 0; i--)
			{
				spr᪁ item = A_0.ᜈ().ᜀ(i);
				string text;
				if (item.dph() is TextRange)
				{
					text = (item.dph() as TextRange).Text;
				}
				else if (item.dph() is TextSegment)
				{
					text = (item.dph() as TextSegment).GetText();
				}
				else
				{
					break;
				}
				if (!string.IsNullOrEmpty(text) && text.EndsWith(BookmarkStart.b("", num)))
				{
					TextRange textRange;
					if (item.dph() is TextRange)
					{
						textRange = item.dph() as TextRange;
					}
					else if (item.dph() is TextSegment)
					{
						textRange = (item.dph() as TextSegment).Source as TextRange;
					}
					else
					{
						textRange = null;
					}
					if (textRange == null)
					{
						continue;
					}
					// The trimmed text is measured again and the item's width is set to that
					// measure, keeping its location and height.
					text = text.TrimEnd(' ');
					SizeF sizeF = ᜀ(textRange, text);
					RectangleF rectangleF = item.dpe();
					item.ᜁ(new RectangleF(rectangleF.Location, new SizeF(sizeF.Width, item.dpe().Height)));
					if (text.Length > 0)
					{
						break;
					}
					// The line never loses its last remaining item.
					if (A_0.ᜈ().Count > 1)
					{
						A_0.ᜈ().ᜁ(item);
						flag = true;
					}
					continue;
				}
				if (!string.IsNullOrEmpty(text))
				{
					break;
				}
				if (A_0.ᜈ().Count <= 1)
				{
					break;
				}
				A_0.ᜈ().ᜁ(item);
				flag = true;
			}
			// ᜦ() runs only after at least one item was removed.
			if (flag)
			{
				A_0.ᜦ();
			}
		}
	}
