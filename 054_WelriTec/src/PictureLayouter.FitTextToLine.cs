using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class PictureLayouter : LayoutBase {
	private LayoutBlock FitTextToLine(DocElement element, SizeF size, RectangleF area, float lineWidth)
	{
		int stringKey = 0;
		if (FitTabStops(size.Width)) {
			return null;
		}
		bool splitFound = false;

		TextRange range;
		if (element is TextRange) {
			range = element as TextRange;
		} else if (element is TextSegment) {
			range = (element as TextSegment).GetSourceItem() as TextRange;
		} else {
			range = null;
		}

		string text;
		if (element is TextRange) {
			text = (element as TextRange).Text;
		} else if (element is TextSegment) {
			text = (element as TextSegment).GetText();
		} else {
			text = null;
		}

		if (!(lineWidth > 0f)) {
			return null;
		}
		if (range == null) {
			return null;
		}
		if (range.DocumentObjectType != DocumentObjectType.TextRange) {
			return null;
		}
		if (string.IsNullOrEmpty(text)) {
			if (text == null) {
				return null;
			}
			if (string.IsNullOrEmpty(range.TextToSplit)) {
				return null;
			}
		}

		TextRange next = null;
		if (range.NextSibling is TextRange && (range.NextSibling as TextRange).DocumentObjectType == DocumentObjectType.TextRange) {
			next = range.NextSibling as TextRange;
		}
		if (next == null) {
			return null;
		}

		string nextWord = string.Empty;
		bool inCell = false;
		float cellWidth = 0f;
		float maxWidth = lineWidth;
		WelriTec.Section section = FindParentSection(range);
		if (section != null) {
			maxWidth = section.PageSetup.ClientWidth;
		}
		string[] words = WrapWords(next.Text);
		if (words != null && words.Length > 1) {
			nextWord = words[0].TrimEnd(' ');
		} else {
			nextWord = next.Text.TrimEnd(' ');
		}
		SizeF nextSize = Measurer().MeasureText(next, nextWord);

		float indentWidth = 0f;
		if (range.Owner != null && range.Owner.Owner != null && range.Owner.Owner is WelriTec.TableCell) {
			Paragraph paragraph = Target().GetOwningParagraph(range);
			LayoutElement2 paragraphItem = paragraph;
			indentWidth = (float)((paragraphItem.GetLayoutInfo() as LayoutInfo).GetMargins().GetLeft() + (paragraphItem.GetLayoutInfo() as LayoutInfo).GetMargins().GetRight());
			float firstLineIndent;
			if (paragraph.Format.FirstLineIndent < 0f) {
				firstLineIndent = paragraph.Format.FirstLineIndent;
			} else {
				firstLineIndent = 0f;
			}
			WelriTec.TableCell cell = range.Owner.Owner as WelriTec.TableCell;
			float padding;
			if (cell.CellFormat.SamePaddingsAsTable) {
				padding = (cell.Owner.Owner as WelriTec.Table).TableFormat.Paddings.PaddingWidth;
			} else {
				padding = cell.CellFormat.Paddings.PaddingWidth;
			}
			cellWidth = cell.LayoutWidth - padding - firstLineIndent;
			TextRange previous = range.PreviousSibling as TextRange;
			if (previous != null && !text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
				float usedWidth = size.Width;
				while (previous != null && previous.DocumentObjectType == DocumentObjectType.TextRange && !previous.Text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
					usedWidth += previous.Measure(Measurer()).Width;
					previous = previous.PreviousSibling as TextRange;
				}
				if (previous != null && previous.Text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
					string tail = previous.Text.Substring(previous.Text.LastIndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) + 1);
					usedWidth += Measurer().MeasureString(tail, Measurer().GetFont(previous.CharacterFormat), null).Width;
				}
				if (usedWidth + nextSize.Width > cellWidth - indentWidth) {
					return null;
				}
			} else if (element is TextRange && previous == null && !text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
				if (size.Width + nextSize.Width > cellWidth - indentWidth) {
					return null;
				}
			}
			inCell = true;
		}

		RectangleF textArea = new RectangleF(area.Location, new SizeF(size.Width + nextSize.Width, size.Height));
		WrapShape region = Measurer().GetActiveItem().FindTopLayoutItem(textArea, range);
		RectangleF regionBounds;
		float tolerance;
		if (nextSize.Width > 0.5) {
			tolerance = -0.4f;
		} else {
			tolerance = -1f;
		}
		float remaining = (float)Math.Round((double)(lineWidth - size.Width - nextSize.Width), 1);
		if (remaining > tolerance) {
			if (!(remaining > 0f)) {
				return null;
			}
			regionBounds = region.GetBounds();
			if (regionBounds.IsEmpty) {
				return null;
			}
			regionBounds = region.GetBounds();
			if (!(remaining - regionBounds.Width <= 0f)) {
				return null;
			}
		}

		bool previousIsSpecial = false;
		ISplittable[] parts = new ISplittable[2];
		RectangleF key = new RectangleF(new PointF((float)(area.X - ejc().Primary().ude()), (float)(area.Y - ejc().Primary().udg())), new SizeF(0f, 0f));
		TextRange previousRange = range.PreviousSibling as TextRange;
		string previousText = string.Empty;
		if (previousRange != null) {
			previousText = previousRange.Text;
			if (IsSpecialPhrase(previousText)) {
				previousIsSpecial = true;
			}
		}

		if (range != null && text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey) && range.HasBeenSplitted) {
			range.HasBeenSplitted = false;
			return null;
		}

		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey) && nextWord != Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
			parts[0] = new TextSegment(range, string.Empty);
			parts[1] = new TextSegment(range, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
			splitFound = true;
			range.HasBeenSplitted = true;
		} else {
			bool keepTogether;
			if (text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) || nextWord.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) || text.Length <= 0 || nextWord.Length <= 0) {
				keepTogether = true;
			} else {
				keepTogether = false;
				if (IsBreakingPunctuation(text[text.Length - 1]) && !PunctuationRules.IsOpeningPunctuation(text[text.Length - 1]) && PunctuationRules.IsOpeningPunctuation(nextWord[0])) {
					keepTogether = true;
				}
				if (!keepTogether && char.IsPunctuation(nextWord, 0) && PunctuationRules.IsOpeningPunctuation(nextWord[0])) {
					keepTogether = true;
				}
#if WELRITEC_UNSETTLED_NOBREAKTEXT // the measurer's no-break text test is held nowhere (twins BookmarkLayoutChecker.3:209 IsComplexScript, CellFitLayout.4:188 lhn, FloatingPictureLayout.4:274 eld, DocumentLayoutHelper.4:172 rqs, FloatingPictureLayout.4.2:200 nvj; no body)
				if (!keepTogether && (Measurer().IsNoBreakText(text) || Measurer().IsNoBreakText(nextWord) || previousIsSpecial)) {
#else
				if (!keepTogether && previousIsSpecial) {
#endif
					keepTogether = true;
				}
			}

			if (keepTogether) {
				bool lookBack = !text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
					&& !IsSpecialPhrase(text)
					&& !text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
					&& text.Length > 0
					&& PunctuationRules.IsOpeningPunctuation(text[text.Length - 1])
					&& previousRange != null
					&& !previousText.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
					&& !previousText.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
					&& !previousIsSpecial;
				if (lookBack) {
					int count = 1;
					TextRange current = previousRange;
					float width = nextSize.Width;
					while (current != null && current.DocumentObjectType == DocumentObjectType.TextRange && !current.Text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
						width += current.Measure(Measurer()).Width;
						count++;
						current = current.PreviousSibling as TextRange;
					}
					if (current != null && !current.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
						string tail = current.Text.Substring(current.Text.LastIndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) + 1);
						width += Measurer().MeasureString(tail, current.CharacterFormat.Font, null).Width;
					}
					bool fits = inCell ? width <= cellWidth : width <= maxWidth;
					if (fits && current != null && count <= Target().CurrentBlock().Children().Count) {
						string lineText = current.Text;
						LayoutElement2 owner = Target().CurrentBlock().Children()[Target().CurrentBlock().Children().Count - count].Owner();
						if (owner is TextRange && lineText.Length != (owner as TextRange).Text.Length) {
							lineText = (owner as TextRange).Text;
						} else if (owner is TextSegment && lineText.Length != (owner as TextSegment).GetText().Length) {
							lineText = (owner as TextSegment).GetText();
						}
						if (lineText == current.Text) {
							Target().SetCurrentIndex(Target().CurrentIndex - count);
							key = Target().CurrentBlock().Children()[Target().CurrentBlock().Children().Count - count].Bounds();
							if (current.Text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
								int lastSpace = lineText.LastIndexOf(' ');
								parts[0] = new TextSegment(current, lineText.Substring(0, lastSpace + 1));
								parts[1] = new TextSegment(current, lineText.Substring(lastSpace + 1, lineText.Length - lastSpace - 1).TrimStart(new char[0]));
								splitFound = true;
								if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
									range.HasBeenSplitted = true;
								}
							} else {
								TextRange emptyRange = current;
								if (range.Document != null) {
									emptyRange = new TextRange(range.Document);
									emptyRange.SetOwner(current.Owner);
									emptyRange.CharacterFormat.Font = current.CharacterFormat.Font;
									emptyRange.CharacterFormat.FontSize = current.CharacterFormat.FontSize;
								}
								parts[0] = new TextSegment(emptyRange, string.Empty);
								parts[1] = new TextSegment(current, lineText.TrimStart(new char[0]));
								splitFound = true;
								if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
									range.HasBeenSplitted = true;
								}
							}
							for (int i = 0; i < count; i++) {
								Target().CurrentBlock().Children().RemoveAt(Target().CurrentBlock().Children().Count - 1);
							}
							Target().CurrentBlock().RecalculateWidth();
						}
					}
				} else if (next.Text.Length <= 1
					|| next.Text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
					|| IsSpecialPhrase(next.Text)
					|| text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
					|| IsSpecialPhrase(text)) {
					if (!(element is TextSegment) && range.TextToSplit == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey) && !next.Text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
						parts[0] = new TextSegment(range, string.Empty);
						parts[1] = new TextSegment(range, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
						splitFound = true;
						if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
							range.HasBeenSplitted = true;
						}
					}
				} else {
					int breakIndex = 0;
					for (int i = text.Length - 1; i >= 0; i--) {
						string character = text.Substring(i, 1);
						if (char.IsPunctuation(character.ToCharArray()[0]) && PunctuationRules.IsPunctuation(character.ToCharArray()[0])) {
							breakIndex = i + 1;
							splitFound = true;
							break;
						}
					}
					if (splitFound) {
						breakIndex += PunctuationRules.FindLineBreakIndex(text, breakIndex);
						if (breakIndex == 1 && PunctuationRules.IsOpeningPunctuation(range.Text.ToCharArray()[0])) {
							parts[0] = new TextSegment(range, string.Empty);
							parts[1] = new TextSegment(range, text.TrimStart(new char[0]));
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
								range.HasBeenSplitted = true;
							}
						} else {
							parts[0] = new TextSegment(range, text.Substring(0, breakIndex));
							parts[1] = new TextSegment(range, text.Substring(breakIndex).TrimStart(new char[0]));
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
								range.HasBeenSplitted = true;
							}
						}
					}
				}
			} else {
				Paragraph nextParagraph = next.OwnerParagraph;
				if (nextParagraph != null && PunctuationRules.IsPunctuation(nextWord[0])) {
					string restText = nextParagraph.Text.Substring(next.StartPos);
					if (restText.TrimEnd(new char[0]).Length == 1) {
						return null;
					}
					if (IsBreakingPunctuation(text[text.Length - 1]) && text.Length > 1 && restText.Length > 1 && IsAllPunctuation(text) && IsAllPunctuation(restText)) {
						return null;
					}
				}

				if (!text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
					&& text.Length > 0
					&& IsAllPunctuation(text)
					&& nextWord.Length > 1
					&& char.IsPunctuation(nextWord[0])
					&& IsAllPunctuation(nextWord)
					&& previousText.Length > 0
					&& char.IsPunctuation(previousText[previousText.Length - 1])
					&& IsAllPunctuation(previousText)) {
					return null;
				}

				if (text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
					string fullText = text;
					int lastSpace = fullText.LastIndexOf(' ');
					string head = fullText.Substring(0, lastSpace);
					SizeF headSize = Measurer().MeasureString(head, range.CharacterFormat.Font, null);
					textArea = new RectangleF(area.Location, headSize);
					region = Measurer().GetActiveItem().FindTopLayoutItem(textArea, range);
					regionBounds = region.GetBounds();
					while (!regionBounds.IsEmpty) {
						lastSpace = head.LastIndexOf(' ');
						if (lastSpace <= 0) {
							break;
						}
						head = head.Substring(0, lastSpace);
						headSize = Measurer().MeasureString(head, range.CharacterFormat.Font, null);
						textArea = new RectangleF(area.Location, headSize);
						region = Measurer().GetActiveItem().FindTopLayoutItem(textArea, range);
						regionBounds = region.GetBounds();
					}
					parts[0] = new TextSegment(range, fullText.Substring(0, lastSpace + 1));
					parts[1] = new TextSegment(range, fullText.Substring(lastSpace + 1, fullText.Length - lastSpace - 1).TrimStart(new char[0]));
					splitFound = true;
					if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
						range.HasBeenSplitted = true;
					}
				} else {
					int count = 0;
					TextRange current = range;
					float width = nextSize.Width;
					while (current != null && current.DocumentObjectType == DocumentObjectType.TextRange && !current.Text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
						width += current.Measure(Measurer()).Width;
						count++;
						current = current.PreviousSibling as TextRange;
					}
					if (current != null && !current.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
						string tail = current.Text.Substring(current.Text.LastIndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) + 1);
						width += Measurer().MeasureString(tail, current.CharacterFormat.Font, null).Width;
					}
					bool fits = inCell ? width <= cellWidth : width <= maxWidth;
					if (fits && current != null && Target().CurrentBlock().Children().Count > 0 && count <= Target().CurrentBlock().Children().Count) {
						string lineText = current.Text;
						LayoutElement2 owner = Target().CurrentBlock().Children()[Target().CurrentBlock().Children().Count - count].Owner();
						if (owner is TextRange && lineText.Length != (owner as TextRange).Text.Length) {
							lineText = (owner as TextRange).Text;
						} else if (owner is TextSegment && lineText.Length != (owner as TextSegment).GetText().Length) {
							lineText = (owner as TextSegment).GetText();
						}
						Target().SetCurrentIndex(Target().CurrentIndex - count);
						key = Target().CurrentBlock().Children()[Target().CurrentBlock().Children().Count - count].Bounds();
						if (lineText.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))) {
							int lastSpace = lineText.LastIndexOf(' ');
							parts[0] = new TextSegment(current, lineText.Substring(0, lastSpace + 1));
							parts[1] = new TextSegment(current, lineText.Substring(lastSpace + 1, lineText.Length - lastSpace - 1).TrimStart(' '));
							splitFound = true;
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
								range.HasBeenSplitted = true;
							}
						} else {
							TextRange emptyRange = current;
							if (range.Document != null) {
								emptyRange = new TextRange(range.Document);
								emptyRange.SetOwner(current.Owner);
								emptyRange.CharacterFormat.Font = current.CharacterFormat.Font;
								emptyRange.CharacterFormat.FontSize = current.CharacterFormat.FontSize;
							}
							parts[0] = new TextSegment(emptyRange, string.Empty);
							parts[1] = new TextSegment(current, lineText.TrimStart(new char[0]));
							splitFound = true;
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)) {
								range.HasBeenSplitted = true;
							}
						}
						for (int i = 0; i < count; i++) {
							Target().CurrentBlock().Children().RemoveAt(Target().CurrentBlock().Children().Count - 1);
						}
						Target().CurrentBlock().RecalculateWidth();
					}
				}
			}
		}

		if (!splitFound) {
			return null;
		}
		LayoutResult = new LayoutBlock(parts[0]);
		SizeF firstSize = parts[0].Measure(Measurer());
		LayoutResult.Bounds(new RectangleF(key.Location, firstSize));
		if (parts[1] != null) {
			SplitRemainder = parts[1];
			LayoutStatus = LayoutState.Splitted;
		}
		return LayoutResult;
	}
}
