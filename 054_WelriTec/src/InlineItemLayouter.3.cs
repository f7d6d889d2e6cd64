/*
 * Decides whether an inline element that reaches the end of a line can break earlier, so that its
 * tail, or text already placed on the line, moves to the next line. It finds the text range that
 * follows the element and measures that range's leading word. It compares the width left on the
 * line against a small negative tolerance, adjusted for table cells, character-spacing control,
 * justification and floating objects. When a break is chosen, it may walk back over boxes already
 * on the line (the children of get_Context().method_6()), pop them and lower the context counter
 * through method_36. It then builds the first piece in class623_0, parks the second piece in
 * interface8_0 and sets enum263_0 to BreakKind.const_2. Every other outcome returns null; the
 * Symbol path only flags the symbol and sets BreakKind.const_1.
 */
using WelriTec.Interface;
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing.Text;

internal partial class InlineItemLayouter : BlockLayouter
{
	/// <summary>
	/// interface7_0 is the element being placed and sizeF_1 its measured size. rectangleF_0 is its
	/// proposed bounds, and float_2 is the width the code treats as available. The overflow used
	/// throughout is float_2 minus the element width minus the next word's width, rounded.
	/// </summary>
	private BoundsBox FitTextFragment(ILayoutElement interface7_0, SizeF sizeF_1, RectangleF rectangleF_0, float float_2)
	{
		// When method_75 accepts the element's width, no break is attempted at all.
		if (method_75(sizeF_1.Width))
		{
			return null;
		}
		// Symbols are handled only while imethod_60 is false. Here the symbol is just flagged
		// through imethod_61 and enum263_0 is set. Control then falls through to the final null,
		// because no split pieces are built.
		if (interface7_0 is Symbol symbol && !interface7_0.imethod_0().imethod_60())
		{
			TextRange textRange = method_51(symbol);
			if (textRange != null)
			{
				string text = textRange.Text;
				// Nothing is flagged when the following text is empty, starts with a space, or its
				// first character passes sprㄼ.smethod_1.
				if (!text.StartsWith(" ") && text.Length > 0 && !sprㄼ.smethod_1(text[0]))
				{
					// Only the first piece produced by method_64 is measured. Trailing spaces are
					// trimmed so they do not count toward the overflow.
					string[] array = method_64(textRange.Text);
					if (array != null && array.Length > 1)
					{
						text = array[0].TrimEnd(' ');
					}
					else
					{
						text = textRange.Text.TrimEnd(' ');
					}
					SizeF sizeF_2 = method_5().method_409(textRange, text);
					// The tolerance is -0.4 for a word wider than 0.5 and -1 for a near-empty one.
					// Example: float_2=100, symbol 60, word 40.6 gives round(-0.6,1) = -0.6, which
					// is at most -0.4, so the symbol is flagged. A word of 40.3 gives -0.3 and is
					// not flagged.
					float num2 = ((sizeF_2.Width > 0.5f) ? (-0.4f) : (-1f));
					if ((float)Math.Round(float_2 - sizeF_1.Width - sizeF_2.Width, 1) <= num2)
					{
						interface7_0.imethod_0().imethod_61(true);
						enum263_0 = BreakKind.const_1;
					}
				}
			}
		}
		else
		{
			bool flag = false;
			// The element's text and source range are resolved the same way for a plain TextRange
			// and for a RangeWrapper piece. A wrapper contributes its own imethod_5 text, not the
			// full range text. Any other element type yields null and skips the main block.
			TextRange textRange = ((interface7_0 is TextRange) ? (interface7_0 as TextRange) : ((!(interface7_0 is RangeWrapper)) ? null : ((interface7_0 as RangeWrapper).method_4() as TextRange)));
			string text2 = ((interface7_0 is TextRange) ? (interface7_0 as TextRange).Text : ((interface7_0 is RangeWrapper) ? (interface7_0 as ITextContent).imethod_5() : null));
			// Paragraph layout info is only available when the range sits directly in a Paragraph.
			// Later justification and right-edge checks are skipped when it is null.
			LineLayoutInfo class638_ = ((textRange != null && textRange.Owner is WelriTec.Documents.Paragraph) ? ((textRange.Owner as IElementHost).imethod_0() as LineLayoutInfo) : null);
			// Besides a positive width, the element must be a plain text range or a hyperlink
			// field with non-empty text. This check also guarantees that text2 is non-null for the
			// rest of the block.
			if (float_2 > 0f && textRange != null && (textRange.DocumentObjectType == DocumentObjectType.TextRange || (textRange is Field field && field.Type == FieldType.FieldHyperlink)) && (!string.IsNullOrEmpty(text2) || (text2 != null && !string.IsNullOrEmpty(((ITextContent)textRange).imethod_5()))))
			{
				// flag2 only matters when choosing the split position inside text2, where it lets
				// the last string_7 win over the last space.
				bool flag2 = textRange.Document.Settings.characterSpacing_0 == CharacterSpacing.doNotCompress;
				TextRange textRange2 = method_51(textRange);
				// A hyperlink field is usable only when its FieldLayoutInfo.method_43 is true. The
				// next word is then taken from the range just after the matching FieldEnd mark.
				// Without such a mark textRange2 becomes null and nothing is split.
				if (textRange is Field && (textRange as Field).Type == FieldType.FieldHyperlink)
				{
					if (!(((IElementHost)textRange).imethod_0() as FieldLayoutInfo).method_43())
					{
						return null;
					}
					IDocumentObject widgetSibling = textRange.GetNextWidgetSibling();
					while (widgetSibling != null)
					{
						if (widgetSibling is FieldMark && (widgetSibling as FieldMark).Type == FieldMarkType.FieldEnd)
						{
							break;
						}
						widgetSibling = widgetSibling.GetNextWidgetSibling();
					}
					textRange2 = ((widgetSibling?.GetNextWidgetSibling() is TextRange) ? (widgetSibling.GetNextWidgetSibling() as TextRange) : null);
				}
				if (textRange2 != null)
				{
					string text3 = string.Empty;
					bool flag3 = false;
					float cellWidth = 0f;
					// num3 is the width limit for the backward walks. It defaults to float_2 and
					// is replaced by the section-based width from method_105 when the range
					// belongs to a section.
					float num3 = float_2;
					Section section = textRange.method_1();
					if (section != null)
					{
						num3 = method_5().vmethod_0().method_105(section, method_15().imethod_4());
					}
					string text4 = method_52(textRange2);
					// text3 becomes the next range's leading word: the first piece from method_65,
					// or else the whole text, with char_19 trimmed from the end.
					string[] array2 = method_65(text4);
					if (array2 != null && array2.Length > 1)
					{
						text3 = array2[0].TrimEnd(method_5().char_19);
					}
					else
					{
						text3 = textRange2.Text.TrimEnd(method_5().char_19);
					}
					// The word is cut after the first occurrence of a break string, checked in the
					// fixed order string_7, string_6, string_8, string_9, string_10. Only one
					// character of the match is kept, because of the +1.
					if (text3.Contains(method_5().string_7))
					{
						text3 = text3.Substring(0, text3.IndexOf(method_5().string_7) + 1);
					}
					else if (text3.Contains(method_5().string_6))
					{
						text3 = text3.Substring(0, text3.IndexOf(method_5().string_6) + 1);
					}
					else if (text3.Contains(method_5().string_8))
					{
						text3 = text3.Substring(0, text3.IndexOf(method_5().string_8) + 1);
					}
					else if (text3.Contains(method_5().string_9))
					{
						text3 = text3.Substring(0, text3.IndexOf(method_5().string_9) + 1);
					}
					else if (text3.Contains(method_5().string_10))
					{
						text3 = text3.Substring(0, text3.IndexOf(method_5().string_10) + 1);
					}
					// sizeF_2 is the width of the next word alone. Every fit test below adds it to
					// the current element's width.
					SizeF sizeF_2 = method_5().method_409(textRange2, text3);
					SizeF sizeF_3;
					// Inside a table cell the limit is the cell's inner width, not the section
					// width. num4 comes from the paragraph's layout info and is kept free at the
					// right.
					if (textRange.Owner != null && textRange.Owner.Owner != null && textRange.Owner.Owner is TableCell)
					{
						WelriTec.Documents.Paragraph paragraph = get_Context().method_81(textRange);
						IElementHost interface8_ = paragraph;
						float num4 = (float)(interface8_.imethod_0().imethod_1().method_0() + interface8_.imethod_0().imethod_1().method_8());
						float num5 = ((paragraph.Format.FirstLineIndent < 0f) ? paragraph.Format.FirstLineIndent : 0f);
						TableCell tableCell = textRange.Owner.Owner as TableCell;
						float num6 = (tableCell.CellFormat.SamePaddingsAsTable ? tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth : tableCell.CellFormat.Paddings.PaddingWidth);
						// A negative first-line indent widens the usable cell width, so its
						// magnitude is added after the padding is taken off.
						cellWidth = tableCell.LayoutWidth - num6 - num5;
						int num7 = 0;
						// method_54 supplies the range before the current one, the starting point
						// for measuring the unbreakable run that ends at this element.
						TextRange textRange3 = method_54(textRange, ref num7);
						// The run is only measured when the current text has no space. Ranges are
						// accumulated backwards until a non-text range, a range with a space, or
						// the cell width (tolerance 0.005) is reached.
						if (textRange3 != null && !text2.Contains(" "))
						{
							float num8 = sizeF_1.Width;
							while (textRange3 != null)
							{
								if (textRange3.DocumentObjectType != DocumentObjectType.TextRange)
								{
									break;
								}
								if (textRange3.Text.Contains(" "))
								{
									break;
								}
								ILayoutElement interface7_ = textRange3;
								sizeF_3 = interface7_.imethod_3(method_5());
								num8 += sizeF_3.Width;
								if (FloatComparer.smethod_8(num8, cellWidth, 0.005) > 0)
								{
									break;
								}
								textRange3 = textRange3.GetPreviousWidgetSibling() as TextRange;
							}
							// When the walk stopped at a range containing a space, only its tail
							// after the last space is part of the run.
							if (textRange3 != null && textRange3.Text.Contains(" "))
							{
								string text5 = textRange3.Text.Substring(textRange3.Text.LastIndexOf(" ") + 1);
								sizeF_3 = method_5().method_409(textRange3, text5);
								float num9 = sizeF_3.Width;
								num8 += num9;
							}
							// If the run plus the next word cannot fit the cell even on a fresh
							// line, breaking here would not help, so null is returned. Example:
							// cellWidth 100, num4 4, run 70, next word 30 gives 100 > 96, so null
							// is returned.
							if (num8 + sizeF_2.Width > cellWidth - num4)
							{
								return null;
							}
						}
						else if (interface7_0 is TextRange && textRange3 == null && !text2.Contains(" ") && sizeF_1.Width + sizeF_2.Width > cellWidth - num4)
						{
							return null;
						}
						// flag3 makes the later fit tests compare against cellWidth instead of
						// num3.
						flag3 = true;
					}
					// The box spans the element plus the next word. It is the area tested against
					// floating objects at method_68.
					RectangleF rectangleF = new RectangleF(rectangleF_0.Location, new SizeF(sizeF_1.Width + sizeF_2.Width, sizeF_1.Height));
					// With character-spacing control on, the box is shifted left by num10 and
					// widened by num10 plus spacingAfter. spacingAfter includes half of method_55
					// of the next range. float_2 grows by the same amount, so the overflow test
					// sees the compressed spacing.
					if (section != null && section.PageSetup.CharacterSpacingControl != 0)
					{
						float spacingAfter = 0f;
						float num10 = get_Context().method_6().method_91(textRange, method_5(), class638_ != null && class638_.method_36(), ref spacingAfter);
						get_Context().method_6().method_50(get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
							.Count);
						textRange2.method_59(method_5(), false);
						spacingAfter += textRange2.method_55(false) / 2f;
						rectangleF.X -= num10;
						rectangleF.Width += spacingAfter + num10;
						float_2 += spacingAfter + num10;
					}
					bool flag4 = false;
					// Justified lines in compatibility mode 15 may gain extra room from method_90.
					// When text2 contains string_3, that room is measured on a temporary box
					// holding the existing line children plus this element.
					if (class638_ != null && class638_.method_24() == HorizontalAlignment.Justify && textRange.Document.CompatibilityMode == 15)
					{
						float justifyExtra = 0f;
						if (text2.Contains(method_5().string_3))
						{
							BoundsBox class623_ = new BoundsBox(get_Context().method_6().__n2b5a9ce37229da82c841e0f3());
							foreach (BoundsBox item in get_Context().method_6().__n7e9b26bfacc5b658214e59b0())
							{
								class623_.__n7e9b26bfacc5b658214e59b0().method_8(item);
							}
							class623_.__n7e9b26bfacc5b658214e59b0().method_8(new BoundsBox((IElementHost)interface7_0));
							justifyExtra = class623_.method_90(method_5());
						}
						else
						{
							justifyExtra = get_Context().method_6().method_90(method_5());
						}
						if (justifyExtra > 0f)
						{
							// The extra room is only used if float_2 plus the extra covers two
							// parts: the tail of text2 after its last string_3, and the next
							// word's leading part.
							float num11 = float_2 + justifyExtra;
							float num12 = 0f;
							if (text2.Contains(method_5().string_3) && !text2.EndsWith(method_5().string_3))
							{
								string text6 = text2.Substring(text2.LastIndexOf(method_5().string_3) + 1);
								sizeF_3 = method_5().method_409(textRange, text6);
								num12 = sizeF_3.Width;
							}
							float num13 = 0f;
							string text7 = textRange2.Text;
							TextRange textRange4 = textRange2;
							// When the next range has no space, its leading part continues into
							// following ranges via method_51. Their widths are added until a range
							// contains a space or tab, and only the text before that character is
							// counted.
							if (!text7.Contains(" "))
							{
								sizeF_3 = method_5().method_409(textRange4, text7);
								num13 = sizeF_3.Width;
								while (textRange4 != null)
								{
									textRange4 = method_51(textRange4);
									if (textRange4 == null)
									{
										break;
									}
									if (textRange4.Text.Contains(" "))
									{
										string text8 = textRange4.Text;
										string text9 = text8.Substring(0, text8.IndexOf(" "));
										sizeF_3 = method_5().method_409(textRange4, text9);
										float num14 = sizeF_3.Width;
										num13 += num14;
										break;
									}
									if (textRange4.Text.Contains("\t"))
									{
										string text10 = textRange4.Text;
										string text11 = text10.Substring(0, text10.IndexOf("\t"));
										sizeF_3 = method_5().method_409(textRange4, text11);
										float num15 = sizeF_3.Width;
										num13 += num15;
										break;
									}
									sizeF_3 = method_5().method_409(textRange4, textRange4.Text);
									float num16 = sizeF_3.Width;
									num13 += num16;
								}
							}
							else
							{
								// Otherwise only the part of the next range before its first
								// string_3 is counted.
								string text12 = text7.Substring(0, text7.IndexOf(method_5().string_3));
								sizeF_3 = method_5().method_409(textRange4, text12);
								num13 = sizeF_3.Width;
							}
							num12 += num13;
							if (num11 >= num12)
							{
								// Accepting the justification room shifts the box left by the
								// extra and widens float_2. Through flag4 it also tightens the
								// tolerance to -0.05.
								rectangleF.X -= justifyExtra;
								float_2 = num11;
								flag4 = true;
							}
						}
					}
					// method_68 reports the floating object, if any, that the combined box runs
					// into. An empty method_0 rectangle means none.
					FloatingLayoutInfo floatingInfo = method_5().vmethod_0().method_68(rectangleF, textRange);
					// The base tolerance is again -0.4 or -1, depending on whether the next word
					// is wider than 0.5.
					float num17 = ((sizeF_2.Width > 0.5f) ? (-0.4f) : (-1f));
					float num18 = (float)Math.Round(float_2 - sizeF_1.Width - sizeF_2.Width, 1);
					bool flag5 = ((text3.Length > 0) ? char.IsPunctuation(text3[text3.Length - 1]) : false);
					// Two pieces split from the same owner range use the tighter -0.2. The second
					// case only applies when the tolerance is -0.4, since -1 fails num17 > -0.5.
					// It also needs both categories plain or Value3 and word boundaries without
					// string_3 or punctuation.
					if (num17 < -0.3f && textRange.SplitOwnerTextRange != null && textRange2.SplitOwnerTextRange != null && textRange.SplitOwnerTextRange == textRange2.SplitOwnerTextRange)
					{
						num17 = -0.2f;
					}
					else if (num18 < 0.5 && num17 > -0.5 && (textRange.CharacterCategory == default(OpacityKind) || textRange.CharacterCategory == OpacityKind.Value3) && (textRange2.CharacterCategory == default(OpacityKind) || textRange2.CharacterCategory == OpacityKind.Value3) && !string.IsNullOrEmpty(text2) && !text2.EndsWith(method_5().string_3) && !char.IsPunctuation(text2[text2.Length - 1]) && !string.IsNullOrEmpty(text3) && !text3.StartsWith(method_5().string_3) && !char.IsPunctuation(text3[0]) && ((textRange2.GetNextWidgetSibling() != null && array2.Length <= 1) || (array2.Length > 1 && !char.IsPunctuation(text3[text3.Length - 1]))))
					{
						num17 = -0.2f;
					}
					if (flag4)
					{
						num17 = -0.05f;
					}
					// No break is made unless one of three holds. The overflow is at or below the
					// tolerance. Or the words fit but the floating object takes the slack, with
					// the box's right edge more than 0.5 past the object's left. Or a small
					// overflow ends in punctuation and the paragraph forbids OverflowPunc.
					// Example: slack -0.3 with tolerance -0.4, no float and no punctuation returns
					// null.
					if (!(num18 <= num17) && !(num18 > 0f && !floatingInfo.method_0().IsEmpty && num18 - floatingInfo.method_0().Width <= 0f && FloatComparer.smethod_8(rectangleF.Right, floatingInfo.method_0().Left, 0.5) > 0) && (!(num18 < 0f && num18 > num17 && flag5) || textRange2.OwnerParagraph.Format.OverflowPunc))
					{
						return null;
					}
					// When the paragraph allows hanging punctuation that sprㄼ.smethod_5 accepts,
					// the next word is re-measured without its final character. num19 is then the
					// overflow rounded to two places.
					if (flag5 && textRange2.OwnerParagraph != null && textRange2.OwnerParagraph.Format.OverflowPunc && sprㄼ.smethod_5(textRange2, false, text3[text3.Length - 1]))
					{
						sizeF_3 = method_5().method_409(textRange2, text3.Substring(0, text3.Length - 1));
						float num19 = (float)Math.Round(float_2 - sizeF_1.Width - sizeF_3.Width, 2);
						if (FloatComparer.smethod_9(num19, num17) > 0)
						{
							// If the word without its punctuation clears the tolerance by the 0.75
							// margin, null is returned. This applies when the first piece ends
							// with string_3 and does not start with a digit.
							if (array2.Length != 0 && !string.IsNullOrEmpty(array2[0]) && array2[0].EndsWith(method_5().string_3) && !char.IsDigit(array2[0][0]) && FloatComparer.smethod_8(num19, num17, 0.75) > 0)
							{
								return null;
							}
							// For a single-piece word, null is also returned in two cases. Either
							// it is the last sibling, text2 does not end in punctuation, and the
							// margin is 0.5. Or the following range starts with string_3; that
							// range is resolved through method_51 when it is split or not a
							// TextRange.
							if (array2.Length < 2)
							{
								IDocumentObject nextWidgetSibling = textRange2.GetNextWidgetSibling();
								if (!string.IsNullOrEmpty(text2) && !char.IsPunctuation(text2[text2.Length - 1]) && FloatComparer.smethod_8(num19, num17, 0.5) > 0 && nextWidgetSibling == null)
								{
									return null;
								}
								TextRange nextRange = ((!(nextWidgetSibling is TextRange) || (nextWidgetSibling as TextRange).SplitOwnerTextRange != null) ? method_51(nextWidgetSibling) : (nextWidgetSibling as TextRange));
								if (nextRange != null && nextRange.Text.StartsWith(method_5().string_3))
								{
									return null;
								}
							}
						}
					}
					// array3 receives the two split pieces. rectangleF2 is where the first piece
					// is placed, by default the element's location minus the method_3 offsets.
					bool flag6 = false;
					ITextContent[] array3 = new ITextContent[2];
					RectangleF rectangleF2 = new RectangleF(new PointF((float)(rectangleF_0.X - method_3().imethod_0().method_0()), (float)(rectangleF_0.Y - method_3().imethod_0().method_4())), new SizeF(0f, 0f));
					int num20 = get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
						.Count - 1;
					string text13 = string.Empty;
					// method_55 walks back from the last line child and returns the previous range
					// with its text in text13. flag6 records whether method_68 accepts that text.
					TextRange previousRange = method_55(ref num20, ref text13);
					if (previousRange != null && method_68(text13))
					{
						flag6 = true;
					}
					// A tab element whose layout already has imethod_8 set, or that hits a
					// floating object, gets imethod_9 cleared. It is then left unbroken.
					if (textRange != null && text2 == "\t")
					{
						if (((IElementHost)textRange).imethod_0().imethod_8() || !floatingInfo.method_0().IsEmpty)
						{
							((IElementHost)textRange).imethod_0().imethod_9(false);
							return null;
						}
					}
					// A tab followed by a word with no space or hyphen, not of category Value1, is
					// split into an empty piece and the tab. The tab is marked through imethod_9.
					if (text2 == "\t" && text3 != "\t" && !text3.Contains(" ") && !text3.Contains("-") && textRange2.CharacterCategory != OpacityKind.Value1)
					{
						array3[0] = new RangeWrapper(textRange, string.Empty);
						array3[1] = new RangeWrapper(textRange, "\t");
						flag = true;
						((IElementHost)textRange).imethod_0().imethod_9(true);
					}
					else
					{
						// A next word starting with string_3 while text2 does not end with it
						// already provides a break point, so nothing is split here.
						if (!text2.EndsWith(method_5().string_3) && text3.StartsWith(method_5().string_3))
						{
							return null;
						}
						// This branch tries to break inside text2 or on earlier ranges. Both
						// neighbouring boundaries must avoid string_3 and pass the method_66 and
						// sprㄼ.smethod_7 tests. Neither text may match method_542, and flag6 must
						// be false unless text2 contains string_3.
						if (!text2.EndsWith(method_5().string_3) && !text3.StartsWith(method_5().string_3) && text2.Length > 0 && text3.Length > 0 && ((!method_66(text2[text2.Length - 1]) || sprㄼ.smethod_7(text2[text2.Length - 1])) || (!sprㄼ.smethod_7(text2[text2.Length - 1]) && !sprㄼ.smethod_7(text3[0]))) && !method_5().method_542(text2) && !method_5().method_542(text3) && (!flag6 || text2.Contains(method_5().string_3)))
						{
							WelriTec.Documents.Paragraph ownerParagraph = textRange2.OwnerParagraph;
							// text14 is the paragraph text from the next range onward. A lone
							// trailing character, or a pair both matching method_47, blocks the
							// break.
							if (ownerParagraph != null && sprㄼ.smethod_1(text3[0]))
							{
								string text14 = ownerParagraph.Text.Substring(textRange2.StartPos);
								if (text14.TrimEnd().Length == 1 || (method_66(text2[text2.Length - 1]) && text2.Length > 1 && text14.Length > 1 && method_47(text2) && method_47(text14)))
								{
									return null;
								}
							}
							// A one-character split piece that matches string_7 or string_8, or
							// that sprㄼ.smethod_5 accepts, is not pushed to the next line.
							if (textRange2.SplitOwnerTextRange != null && text3.Length == 1 && (text3.Equals(method_5().string_7) || text3.Contains(method_5().string_8) || sprㄼ.smethod_5(textRange2, true, text3[0])))
							{
								return null;
							}
							// Null is returned when the next split word ends in punctuation
							// accepted by smethod_5 and still fits once that character is dropped
							// (within 0.005).
							if (!text2.Contains(method_5().string_3) && !text2.EndsWith(method_5().string_4) && !text3.Contains(method_5().string_3) && text3.Length > 0 && char.IsPunctuation(text3[text3.Length - 1]) && textRange2.SplitOwnerTextRange != null && sprㄼ.smethod_5(textRange2, true, text3[text3.Length - 1]))
							{
								string text15 = text3.Substring(0, text3.Length - 1);
								sizeF_3 = method_5().method_409(textRange2, text15);
								float width = sizeF_3.Width;
								if (FloatComparer.smethod_8(float_2 - sizeF_1.Width - width, 0.0, 0.005) >= 0)
								{
									return null;
								}
							}
							// Null is returned when text2, the next word and the previous text13
							// all match method_47 and meet at punctuation.
							if (!text2.Contains(method_5().string_3) && text2.Length > 0 && method_47(text2) && text3.Length > 1 && char.IsPunctuation(text3[0]) && method_47(text3) && text13.Length > 0 && char.IsPunctuation(text13[text13.Length - 1]) && method_47(text13))
							{
								return null;
							}
							// A one-character element equal to string_7, string_8 or string_9 is
							// never split.
							if (text2.Length == 1 && (text2.Equals(method_5().string_7) || text2.Equals(method_5().string_8) || text2.Equals(method_5().string_9)))
							{
								return null;
							}
							// The split falls after the last space, or after the last string_7
							// when flag2 is set and it lies later. Example: "alpha beta gamma"
							// splits at index 10 into "alpha beta " and "gamma".
							if (text2.Contains(method_5().string_3))
							{
								string text16 = text2;
								int num21 = text16.LastIndexOf(method_5().string_7);
								int num22 = text16.LastIndexOf(' ');
								int num23 = ((!flag2 || num21 <= num22) ? num22 : num21);
								string text17 = text16.Substring(0, num23);
								SizeF sizeF_4 = method_5().method_409(textRange, text17);
								rectangleF = new RectangleF(rectangleF_0.Location, sizeF_4);
								// The first part is shortened word by word while it overlaps a
								// floating object and then while it passes the paragraph's
								// method_104 right edge. Shortening stops when no earlier space
								// remains.
								for (floatingInfo = method_5().vmethod_0().method_68(rectangleF, textRange); !floatingInfo.method_0().IsEmpty; floatingInfo = method_5().vmethod_0().method_68(rectangleF, textRange))
								{
									num23 = text17.LastIndexOf(' ');
									if (num23 <= 0)
									{
										break;
									}
									text17 = text17.Substring(0, num23);
									sizeF_4 = method_5().method_409(textRange, text17);
									rectangleF = new RectangleF(rectangleF_0.Location, sizeF_4);
								}
								if (class638_ != null)
								{
									while (FloatComparer.smethod_8(rectangleF.Right, class638_.method_104().Right, 0.005) > 0)
									{
										num23 = text17.LastIndexOf(' ');
										if (num23 <= 0)
										{
											break;
										}
										text17 = text17.Substring(0, num23);
										sizeF_4 = method_5().method_409(textRange, text17);
										rectangleF = new RectangleF(rectangleF_0.Location, sizeF_4);
									}
								}
								array3[0] = new RangeWrapper(textRange, text16.Substring(0, num23 + 1));
								array3[1] = new RangeWrapper(textRange, text16.Substring(num23 + 1, text16.Length - num23 - 1).TrimStart());
								flag = true;
								if (text2 == "\t")
								{
									((IElementHost)textRange).imethod_0().imethod_9(true);
								}
							}
							else
							{
								// Without string_3 in text2, earlier ranges are walked backwards
								// from this one. num24 counts how many trailing line boxes the
								// walk covers. Skipped marks, bookmarks, imethod_14 ranges and
								// hyperlinks whose method_43 is false also add to num24, except
								// FieldMarks.
								int num24 = 0;
								int num25 = -1;
								TextRange textRange5 = textRange;
								OpacityKind characterCategory_ = textRange.CharacterCategory;
								float width2 = sizeF_2.Width;
								string text18 = string.Empty;
								while (textRange5 != null)
								{
									if (textRange5.DocumentObjectType != DocumentObjectType.TextRange && (!(textRange5 is Field) || (textRange5 as Field).Type != FieldType.FieldHyperlink))
									{
										break;
									}
									string text19 = textRange5.Text;
									// The walk stops at a method_56 boundary or at a lone
									// string_8. It also stops at a lone string_7, unless the text
									// already walked starts with string_4.
									if (method_56(textRange5, text19, text18, ref num25) || (text19.Length == 1 && ((text19.Equals(method_5().string_7) && !text18.StartsWith(method_5().string_4)) || text19.Equals(method_5().string_8))))
									{
										break;
									}
									OpacityKind characterCategory = textRange5.CharacterCategory;
									// A change into or out of category Value1 ends the walk. num24
									// is decremented there so the boundary range is not counted.
									if (characterCategory_ != characterCategory && (characterCategory == OpacityKind.Value1 || characterCategory_ == OpacityKind.Value1))
									{
										num24--;
										break;
									}
									ILayoutElement interface7_ = textRange5;
									sizeF_3 = interface7_.imethod_3(method_5());
									width2 += sizeF_3.Width;
									if (FloatComparer.smethod_8(width2, num3, 0.005) > 0)
									{
										break;
									}
									num24++;
									IDocumentObject previousSibling = textRange5.GetPreviousWidgetSibling();
									while (previousSibling is FieldMark || previousSibling is BookmarkStart || previousSibling is BookmarkEnd || (previousSibling is TextRange && ((IElementHost)previousSibling).imethod_0().imethod_14()) || (previousSibling is Field && (previousSibling as Field).Type == FieldType.FieldHyperlink && !(((IElementHost)previousSibling).imethod_0() as FieldLayoutInfo).method_43()))
									{
										if (!(previousSibling is FieldMark))
										{
											num24++;
										}
										previousSibling = previousSibling.GetPreviousWidgetSibling();
									}
									text18 = text19 + text18;
									textRange5 = previousSibling as TextRange;
									characterCategory_ = characterCategory;
								}
								// If the walk stopped inside a range, only that range's tail after
								// its last space adds to the width.
								if (textRange5 != null && !textRange5.Text.EndsWith(" "))
								{
									string text20 = textRange5.Text.Substring(textRange5.Text.LastIndexOf(" ") + 1);
									sizeF_3 = method_5().method_409(textRange5, text20);
									width2 += sizeF_3.Width;
								}
								// The break moves back only if the whole run fits a fresh line,
								// using cellWidth in a table cell and num3 elsewhere.
								if (((flag3 && width2 <= cellWidth) || (!flag3 && width2 <= num3)) && textRange5 != null)
								{
									string text21 = textRange5.Text;
									if (!string.IsNullOrEmpty(text21) && text21.Length == 1 && text21.Equals(method_5().string_7))
									{
										array3[0] = new RangeWrapper(textRange, string.Empty);
										array3[1] = new RangeWrapper(textRange, textRange.Text.TrimStart());
										flag = true;
									}
									else if (get_Context().method_6().__n7e9b26bfacc5b658214e59b0().Count > 0 && num24 > 0 && num24 <= get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
										.Count)
									{
										IElementHost element = get_Context().method_6().__n7e9b26bfacc5b658214e59b0().method_4(get_Context().method_6().__n7e9b26bfacc5b658214e59b0().Count - num24).__n2b5a9ce37229da82c841e0f3();
										// If that box holds only part of its range, the box's own
										// text and source range are used in place of the full
										// range.
										if (element is ITextContent && text21.Length != (element as ITextContent).imethod_5().Length)
										{
											text21 = (element as ITextContent).imethod_5();
											textRange5 = ((element is TextRange) ? (element as TextRange) : ((!(element is RangeWrapper)) ? textRange5 : ((element as RangeWrapper).method_4() as TextRange)));
										}
										if (get_Context().method_35() != num24 || (get_Context().method_35() == num24 && text21.Contains(" ")))
										{
											// method_36 lowers the context counter by num24, and
											// the first piece is placed at the inspected box's
											// bounds.
											get_Context().method_36(get_Context().method_35() - num24);
											rectangleF2 = get_Context().method_6().__n7e9b26bfacc5b658214e59b0().method_4(get_Context().method_6().__n7e9b26bfacc5b658214e59b0().Count - num24).__nacd8b3b92b2a594483ba5d5b();
											if (text21.Contains(" "))
											{
												int num26 = text21.LastIndexOf(' ');
												array3[0] = new RangeWrapper(textRange5, text21.Substring(0, num26 + 1));
												array3[1] = new RangeWrapper(textRange5, text21.Substring(num26 + 1, text21.Length - num26 - 1).TrimStart(' '));
											}
											else if (textRange5.CharacterCategory == OpacityKind.Value1)
											{
												array3[0] = new RangeWrapper(textRange5, text21.Substring(0, text21.Length - 1));
												array3[1] = new RangeWrapper(textRange5, text21.Substring(text21.Length - 1));
											}
											else
											{
												// An empty first piece gets a new TextRange carrying
												// the same owner, font and size. The whole trimmed
												// text becomes the second piece.
												TextRange textRange6 = textRange5;
												if (textRange.Document != null)
												{
													textRange6 = new TextRange(textRange.Document);
													textRange6.SetOwner(textRange5.Owner);
													textRange6.CharacterFormat.Font = textRange5.CharacterFormat.Font;
													textRange6.CharacterFormat.FontSize = textRange5.CharacterFormat.FontSize;
												}
												array3[0] = new RangeWrapper(textRange6, string.Empty);
												array3[1] = new RangeWrapper(textRange5, text21.TrimStart());
											}
											flag = true;
											if (text2 == "\t")
											{
												((IElementHost)textRange).imethod_0().imethod_9(true);
											}
											for (int i = 0; i < num24; i++)
											{
												get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
													.method_14(get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
														.Count - 1);
											}
											// method_110 runs only after the trailing boxes are
											// removed.
											get_Context().method_6().method_110();
										}
									}
								}
							}
						}
						else if (!text2.Contains(" ") && !method_68(text2) && !method_69(text2) && !text2.StartsWith(" ") && text2.Length > 0 && sprㄼ.smethod_7(text2[text2.Length - 1]) && previousRange != null && !text13.EndsWith(" ") && !text13.Contains(" ") && !flag6)
						{
							// num27 starts at 1 to count the box of previousRange before any
							// further walking.
							int num27 = 1;
							TextRange textRange7 = previousRange;
							float num28 = sizeF_2.Width;
							while (textRange7 != null)
							{
								if (textRange7.DocumentObjectType != DocumentObjectType.TextRange)
								{
									break;
								}
								if (textRange7.Text.Contains(" "))
								{
									break;
								}
								ILayoutElement interface7_ = textRange7;
								sizeF_3 = interface7_.imethod_3(method_5());
								num28 += sizeF_3.Width;
								if (FloatComparer.smethod_8(num28, num3, 0.005) > 0)
								{
									break;
								}
								num27++;
								textRange7 = textRange7.GetPreviousWidgetSibling() as TextRange;
							}
							if (textRange7 != null && !textRange7.Text.EndsWith(" "))
							{
								string text22 = textRange7.Text.Substring(textRange7.Text.LastIndexOf(" ") + 1);
								// The tail is measured here through method_382 with the font from
								// method_439, not through method_409.
								sizeF_3 = method_5().method_382(text22, textRange7.CharacterFormat, method_5().method_439(textRange7.CharacterFormat));
								float num29 = sizeF_3.Width;
								num28 += num29;
							}
							if (((flag3 && num28 <= cellWidth) || (!flag3 && num28 <= num3)) && textRange7 != null && num27 <= get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
								.Count)
							{
								string text23 = textRange7.Text;
								IElementHost element = get_Context().method_6().__n7e9b26bfacc5b658214e59b0().method_4(get_Context().method_6().__n7e9b26bfacc5b658214e59b0().Count - num27).__n2b5a9ce37229da82c841e0f3();
								if (element is TextRange && text23.Length != (element as TextRange).Text.Length)
								{
									text23 = (element as TextRange).Text;
								}
								else if (element is RangeWrapper && text23.Length != (element as ITextContent).imethod_5().Length)
								{
									text23 = (element as ITextContent).imethod_5();
								}
								// Boxes are only popped when the inspected box holds the range's
								// whole text, so a partially placed range is left alone.
								if (text23 == textRange7.Text)
								{
									get_Context().method_36(get_Context().method_35() - num27);
									rectangleF2 = get_Context().method_6().__n7e9b26bfacc5b658214e59b0().method_4(get_Context().method_6().__n7e9b26bfacc5b658214e59b0().Count - num27).__nacd8b3b92b2a594483ba5d5b();
									if (textRange7.Text.Contains(" "))
									{
										int num30 = text23.LastIndexOf(' ');
										array3[0] = new RangeWrapper(textRange7, text23.Substring(0, num30 + 1));
										array3[1] = new RangeWrapper(textRange7, text23.Substring(num30 + 1, text23.Length - num30 - 1).TrimStart());
										flag = true;
										if (text2 == "\t")
										{
											((IElementHost)textRange).imethod_0().imethod_9(true);
										}
									}
									else
									{
										TextRange textRange8 = textRange7;
										if (textRange.Document != null)
										{
											textRange8 = new TextRange(textRange.Document);
											textRange8.SetOwner(textRange7.Owner);
											textRange8.CharacterFormat.Font = textRange7.CharacterFormat.Font;
											textRange8.CharacterFormat.FontSize = textRange7.CharacterFormat.FontSize;
										}
										array3[0] = new RangeWrapper(textRange8, string.Empty);
										array3[1] = new RangeWrapper(textRange7, text23.TrimStart());
										flag = true;
										if (text2 == "\t")
										{
											((IElementHost)textRange).imethod_0().imethod_9(true);
										}
									}
									for (int j = 0; j < num27; j++)
									{
										get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
											.method_14(get_Context().method_6().__n7e9b26bfacc5b658214e59b0()
												.Count - 1);
									}
									get_Context().method_6().method_110();
								}
							}
						}
						else if ((textRange2.Text.Length > 1 || flag6) && !textRange2.Text.Contains(" ") && !method_68(textRange2.Text) && !text2.Contains(" ") && !method_68(text2) && !method_70(text2))
						{
							int num31 = 0;
							int num32 = text2.Length - 1;
							while (num32 >= 0)
							{
								string text24 = text2.Substring(num32, 1);
								if (string.IsNullOrEmpty(text24) || !sprㄼ.smethod_1(text24[0]))
								{
									num32--;
									continue;
								}
								// The scan breaks after a character passing smethod_8 and before
								// one passing smethod_7. sprㄼ.smethod_10 then adjusts the
								// position.
								if (sprㄼ.smethod_8(text24[0]))
								{
									num31 = num32 + 1;
								}
								else if (sprㄼ.smethod_7(text24[0]))
								{
									num31 = num32;
								}
								flag = true;
								break;
							}
							if (flag || flag6)
							{
								flag = true;
								num31 += sprㄼ.smethod_10(text2, num31);
								// A break right after a first character passing smethod_7 would
								// leave it alone, so the whole text moves to the next line
								// instead.
								if (num31 == 1 && sprㄼ.smethod_7(textRange.Text.ToCharArray()[0]))
								{
									array3[0] = new RangeWrapper(textRange, string.Empty);
									array3[1] = new RangeWrapper(textRange, text2.TrimStart());
									if (text2 == "\t")
									{
										((IElementHost)textRange).imethod_0().imethod_9(true);
									}
								}
								else
								{
									array3[0] = new RangeWrapper(textRange, text2.Substring(0, num31));
									array3[1] = new RangeWrapper(textRange, text2.Substring(num31).TrimStart());
									if (text2 == "\t")
									{
										((IElementHost)textRange).imethod_0().imethod_9(true);
									}
								}
							}
						}
						else if (!(interface7_0 is RangeWrapper) && ((ITextContent)textRange).imethod_5() == "\t" && !textRange2.Text.StartsWith(" ") && textRange2.CharacterCategory != OpacityKind.Value1)
						{
							array3[0] = new RangeWrapper(textRange, string.Empty);
							array3[1] = new RangeWrapper(textRange, "\t");
							flag = true;
							if (text2 == "\t")
							{
								((IElementHost)textRange).imethod_0().imethod_9(true);
							}
						}
					}
					if (flag)
					{
						// The first piece becomes class623_0, sized by its own measurement at
						// rectangleF2. interface8_0 and enum263_0 tell the caller to lay out the
						// second piece next.
						class623_0 = new BoundsBox((IElementHost)array3[0]);
						SizeF sizeF_5 = array3[0].imethod_3(method_5());
						class623_0.imethod_1(new RectangleF(rectangleF2.Location, sizeF_5));
						if (array3[1] != null)
						{
							interface8_0 = array3[1];
							enum263_0 = BreakKind.const_2;
						}
						return class623_0;
					}
				}
			}
		}
		return null;
	}
}
