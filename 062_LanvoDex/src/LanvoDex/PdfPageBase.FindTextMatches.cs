/*
 * Finds every regex match of a pattern in a page's text and adds one PdfTextFind per match, with
 * an estimated position and size, to the supplied collection. A first pass goes through each line
 * and builds, by line index, glyph strings, spacing values and per-character advance widths, and
 * joins the resolved line strings into one page string. Each match's index in that string is then
 * mapped back to a line and column through running line lengths. Its x offset and width are summed
 * from font measurement or advances plus spacing terms. All per-line lists (LineTexts,
 * LineFormatters, LineDescents, xPositions, fontList and the rest) are read with the same index,
 * so they must stay the same length and order.
 */
using LanvoDex.General.Find;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace LanvoDex
{
	public abstract partial class PdfPageBase : IPdfWrapper
	{
		/// <summary>
		/// A_0 receives the results and A_1 is the search pattern, which is reassigned after
		/// unescaping and stored on each result in that form.
		/// </summary>
		private void FindTextMatches(PdfTextFindCollection A_0, string A_1)
		{
			// All four dictionaries are keyed by zero-based line index: the first holds the string
			// list from ᜀ, the second those strings passed through ResolveFontName, the third the
			// float list from ᜀ, and the fourth the per-character advances.
			Dictionary<int, List<string>> dictionary = new Dictionary<int, List<string>>();
			Dictionary<int, List<string>> dictionary2 = new Dictionary<int, List<string>>();
			Dictionary<int, List<float>> dictionary3 = new Dictionary<int, List<float>>();
			Dictionary<int, List<float>> dictionary4 = new Dictionary<int, List<float>>();
			// text2 is the whole page text searched by the regex, and list keeps each line's share
			// of it, so a match index can be placed on a line by adding up list lengths.
			string text2 = string.Empty;
			List<string> list = new List<string>();
			for (int num = 0; num < LineTexts.Count; num++)
			{
				string text3 = LineTexts[num];
				sprἊ s = LineFormatters[num];
				string a = LanvoDex.Actions.PdfNamedAction.DecryptString("ͻ", 428);
				float variable = LineDescents[num];
				List<string> list4 = new List<string>();
				List<string> value = new List<string>();
				List<float> list5 = new List<float>();
				float variable2 = 0f;
				// The float returned through variable2 is discarded here and overwritten on the
				// next call.
				s.ᜀ(a, text3, out variable2, out list4, out list5);
				dictionary.Add(num, list4);
				dictionary3.Add(num, list5);
				for (int i = 0; i < list4.Count; i++)
				{
					value.Add(s.ResolveFontName(list4[i], string.Empty, false));
				}
				dictionary2.Add(num, value);
				string str = s.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("KN", 428), text3, out variable2);
				str = s.NormalizeWhitespace(str);
				string text4 = s.ResolveFontName(str, string.Empty, false);
				list.Add(text4);
				text2 += text4;
				// TextScale is divided by 100, so a value of 100 passes a factor of 1.0 to the
				// advance measurement.
				List<float> value2 = s.MeasureGlyphAdvances(str, text4, variable, TextScale / 100f);
				dictionary4.Add(num, value2);
			}

			// A doubled backslash collapses to one, and a backslash-star becomes a bare star,
			// which the regex then reads as a quantifier rather than a literal asterisk.
			A_1 = A_1.Replace("\\\\", "\\").Replace("\\*", "*");
			Regex regex = new Regex(A_1, RegexOptions.IgnoreCase);
			if (!regex.IsMatch(text2) || string.IsNullOrEmpty(A_1))
			{
				return;
			}
			// Matches are non-overlapping and come in index order, and each one is handled on its
			// own with fresh locals.
			MatchCollection matchCollection = regex.Matches(text2);
			for (int m = 0; m < matchCollection.Count; m++)
			{
				Match match = matchCollection[m];
				int matchIndex = match.Index;
				int matchLength = match.Value.Length;
				float x = LastPoint.X;
				float offset = 0f;
				int line = 0;
				int column = 0;
				int total = 0;
				bool atLineStart = false;

				for (int j = 0; j < list.Count; j++)
				{
					int lineLength = list[j].Length;
					total += lineLength;
					if (total == matchIndex)
					{
						line = j + 1;
						column = lineLength;
						atLineStart = true;
						break;
					}
					if (total > matchIndex)
					{
						line = j + 1;
						column = lineLength - (total - matchIndex);
						break;
					}
				}

				// At a boundary, line already equals the zero-based index of the line the match
				// starts on. In both branches, if that line has the same x as the line before it,
				// x is taken from LineHeights of the earlier line instead.
				if (atLineStart)
				{
					int startLine = line;
					x = xPositions[startLine];
					if (startLine > 0 && xPositions[startLine] == xPositions[startLine - 1])
					{
						x = LineHeights[startLine - 1];
					}
				}
				else
				{
					int startLine = line - 1;
					x = xPositions[startLine];
					if (startLine > 0 && xPositions[startLine] == xPositions[startLine - 1])
					{
						x = LineHeights[startLine - 1];
					}
					// The prefix width is the sum of the first column advances when the line has
					// no font. Otherwise the prefix string is measured with the font.
					List<float> widths = dictionary4[startLine];
					Font font = fontList[startLine];
					string prefix = list[startLine].Substring(0, column);
					if (font == null)
					{
						for (int j = 0; j < column; j++)
						{
							offset += widths[j];
						}
					}
					else
					{
						offset += MeasureTextWidth(font, prefix);
					}
					float descent = LineDescents[startLine];
					float lineOffset = LineOffsets[startLine];
					bool lineFlag = LineFlags[startLine];
					List<float> spacings = dictionary3[startLine];
					// glyphCount counts the glyph strings that end at or before column. Spacing
					// times descent is added for one fewer than that count.
					if (spacings.Count > 0)
					{
						List<string> glyphs = dictionary2[startLine];
						int glyphCount = 0;
						int glyphChars = 0;
						for (int j = 0; j < glyphs.Count; j++)
						{
							glyphChars += glyphs[j].Length;
							if (glyphChars == column)
							{
								glyphCount = j + 1;
								break;
							}
							if (glyphChars > column)
							{
								glyphCount = j;
								break;
							}
						}
						for (int j = 0; j < glyphCount - 1; j++)
						{
							offset += spacings[j] * descent;
						}
					}
					float glyphSpacing = GlyphSpacings[startLine];
					float glyphOffset = GlyphOffsets[startLine];
					// MeasureSpacingWidth covers the prefix, and one extra glyphSpacing times
					// descent is added on top.
					float spacingWidth = MeasureSpacingWidth(prefix, glyphSpacing, glyphOffset, descent, lineOffset, lineFlag);
					spacingWidth += glyphSpacing * descent;
					offset += spacingWidth;
					x += offset;
				}

				float width = 0f;
				int covered = 0;
				int endLine = 0;
				int endColumn = 0;
				// At a boundary, counting starts at the match's own line and endLine is j + 1, so
				// endLine is always greater than line. The multi-line branch below therefore
				// handles these matches.
				if (atLineStart)
				{
					for (int j = line; j < list.Count; j++)
					{
						int lineLength = list[j].Length;
						covered += lineLength;
						if (covered == matchLength)
						{
							endLine = j + 1;
							endColumn = lineLength;
							break;
						}
						if (covered > matchLength)
						{
							endLine = j + 1;
							endColumn = lineLength - (covered - matchLength);
							break;
						}
					}
				}
				else
				{
					// Otherwise the rest of the start line is counted first. With a line of length
					// 4, column 2 and a match of length 2, covered reaches 2, which is not less
					// than 2, so endLine = line.
					covered += list[line - 1].Length - column;
					if (covered < matchLength)
					{
						for (int j = line; j < list.Count; j++)
						{
							int lineLength = list[j].Length;
							covered += lineLength;
							if (covered == matchLength)
							{
								endLine = j + 1;
								endColumn = lineLength;
								break;
							}
							if (covered > matchLength)
							{
								endLine = j + 1;
								endColumn = lineLength - (covered - matchLength);
								break;
							}
						}
					}
					else
					{
						endLine = line;
					}
				}

				// Single-line match: the width is the measured matched text plus spacing, plus
				// glyph spacing between its first and last glyph.
				if (endLine == line)
				{
					int lineIndex = line - 1;
					Font font = fontList[lineIndex];
					List<string> glyphs = dictionary2[lineIndex];
					string matched = list[lineIndex].Substring(column, matchLength);
					int firstGlyph = 0;
					int lastGlyph = 0;
					int glyphChars = 0;
					int skipped = 0;
					if (font == null)
					{
						List<float> widths = dictionary4[lineIndex];
						for (int j = column; j < column + matchLength; j++)
						{
							width += widths[j];
						}
					}
					else
					{
						width += MeasureTextWidth(font, matched);
					}
					float descent = LineDescents[lineIndex];
					float lineOffset = LineOffsets[lineIndex];
					float glyphSpacing = GlyphSpacings[lineIndex];
					float glyphOffset = GlyphOffsets[lineIndex];
					bool lineFlag = LineFlags[lineIndex];
					width += MeasureSpacingWidth(match.Value, glyphSpacing, glyphOffset, descent, lineOffset, lineFlag);
					// With glyphs "ab","cd","ef" and column 3, the running count reaches 4 > 3, so
					// firstGlyph = 1 and skipped = 2 - (4 - 3) = 1. The next loop then adds 1 and
					// then 2, which stops at lastGlyph = 2 for a match of length 2.
					for (int j = 0; j < glyphs.Count; j++)
					{
						glyphChars += glyphs[j].Length;
						if (glyphChars == column)
						{
							firstGlyph = j + 1;
							skipped = 0;
							break;
						}
						if (glyphChars > column)
						{
							firstGlyph = j;
							skipped = glyphs[j].Length - (glyphChars - column);
							break;
						}
					}
					glyphChars = 0;
					for (int j = firstGlyph; j < glyphs.Count; j++)
					{
						if (j == firstGlyph)
						{
							glyphChars += glyphs[j].Length - skipped;
						}
						else
						{
							glyphChars += glyphs[j].Length;
						}
						if (glyphChars >= matchLength)
						{
							lastGlyph = j;
							break;
						}
					}
					List<float> spacings = dictionary3[lineIndex];
					if (spacings.Count > 0 && lastGlyph > firstGlyph)
					{
						for (int j = firstGlyph; j < lastGlyph; j++)
						{
							width += spacings[j] * descent;
						}
					}
				}
				else
				{
					// For boundary matches column equals the previous line's length, so this
					// start-line part is skipped.
					if (column < list[line - 1].Length)
					{
						int lineIndex = line - 1;
						List<float> widths = dictionary4[lineIndex];
						Font font = fontList[lineIndex];
						float descent = LineDescents[lineIndex];
						float lineOffset = LineOffsets[lineIndex];
						string lineText = list[lineIndex];
						List<string> glyphs = dictionary2[lineIndex];
						List<float> spacings = dictionary3[lineIndex];
						string rest = lineText.Substring(column);
						int firstGlyph = 0;
						int glyphChars = 0;
						// lineEnd is the line's x plus its full measured width. Any gap to the
						// next line's x is added to the width, so the box reaches across to where
						// the next line begins.
						float lineEnd = xPositions[lineIndex];
						if (font == null)
						{
							for (int j = column; j < lineText.Length; j++)
							{
								width += widths[j];
							}
							for (int j = 0; j < widths.Count; j++)
							{
								lineEnd += widths[j];
							}
						}
						else
						{
							width += MeasureTextWidth(font, rest);
							lineEnd += MeasureTextWidth(font, lineText);
						}
						float glyphSpacing = GlyphSpacings[lineIndex];
						float glyphOffset = GlyphOffsets[lineIndex];
						bool lineFlag = LineFlags[lineIndex];
						width += MeasureSpacingWidth(rest, glyphSpacing, glyphOffset, descent, lineOffset, lineFlag);
						lineEnd += MeasureSpacingWidth(lineText, glyphSpacing, glyphOffset, descent, lineOffset, lineFlag);
						for (int j = 0; j < glyphs.Count; j++)
						{
							glyphChars += glyphs[j].Length;
							if (glyphChars == column)
							{
								firstGlyph = j + 1;
								break;
							}
							if (glyphChars > column)
							{
								firstGlyph = j;
								break;
							}
						}
						if (spacings.Count > 0)
						{
							for (int j = 0; j < spacings.Count; j++)
							{
								lineEnd += spacings[j] * descent;
							}
							if (firstGlyph < spacings.Count - 1)
							{
								for (int j = firstGlyph; j < spacings.Count; j++)
								{
									width += spacings[j] * descent;
								}
							}
						}
						float nextX = xPositions[line];
						if (lineEnd != nextX)
						{
							width += nextX - lineEnd;
						}
					}

					// Lines before endLine - 1 add their full width plus the gap to the following
					// line's x. The last line adds only the width of its first endColumn
					// characters.
					for (int j = line; j < endLine; j++)
					{
						List<float> widths = dictionary4[j];
						Font font = fontList[j];
						float descent = LineDescents[j];
						float lineOffset = LineOffsets[j];
						float glyphSpacing = GlyphSpacings[j];
						float glyphOffset = GlyphOffsets[j];
						bool lineFlag = LineFlags[j];
						List<float> spacings = dictionary3[j];
						if (j < endLine - 1)
						{
							float lineWidth = 0f;
							if (font == null)
							{
								for (int k = 0; k < widths.Count; k++)
								{
									lineWidth += widths[k];
								}
							}
							else
							{
								lineWidth += MeasureTextWidth(font, list[j]);
							}
							lineWidth += MeasureSpacingWidth(list[j], glyphSpacing, glyphOffset, descent, lineOffset, lineFlag);
							for (int k = 0; k < spacings.Count; k++)
							{
								lineWidth += spacings[k] * descent;
							}
							width += lineWidth;
							float lineEnd = xPositions[j] + lineWidth;
							float nextX = xPositions[j + 1];
							if (lineEnd != nextX)
							{
								width += nextX - lineEnd;
							}
						}
						else
						{
							string head = list[j].Substring(0, endColumn);
							if (font == null)
							{
								for (int k = 0; k < endColumn; k++)
								{
									width += widths[k];
								}
							}
							else
							{
								width += MeasureTextWidth(font, head);
							}
							width += MeasureSpacingWidth(head, glyphSpacing, glyphOffset, descent, lineOffset, lineFlag);
							if (spacings.Count > 0)
							{
								List<string> glyphs = dictionary2[j];
								int glyphChars = 0;
								int lastGlyph = 0;
								for (int k = 0; k < glyphs.Count; k++)
								{
									glyphChars += glyphs[k].Length;
									if (glyphChars >= endColumn)
									{
										lastGlyph = k;
									}
								}
								for (int k = 0; k < lastGlyph - 1; k++)
								{
									width += spacings[k] * descent;
								}
							}
						}
					}
				}

				PdfTextFind pdfTextFind = new PdfTextFind();
				pdfTextFind.SearchPage = this;
				pdfTextFind.SearchText = A_1;
				pdfTextFind.MatchText = match.Value;
				int fontLine;
				if (atLineStart)
				{
					// At a boundary, line is already the zero-based start line, and it is clamped
					// to the last LineDescents index. Otherwise the one-based line is shifted down
					// by one.
					fontLine = (line > LineDescents.Count - 1) ? (LineDescents.Count - 1) : line;
				}
				else
				{
					fontLine = line - 1;
				}
				sprἊ formatter = LineFormatters[fontLine];
				float height = LineDescents[fontLine];
				Font matchFont = null;
				// A formatter that is not ready gets its font through GetFontWithRefresh. A ready
				// one resolves it directly from the line height.
				if (!formatter.IsReady)
				{
					matchFont = formatter.GetFontWithRefresh(height, formatter.IsResolved());
				}
				else
				{
					matchFont = formatter.ResolveFont(height);
				}
				pdfTextFind.font = matchFont;
				// Every match uses LastPoint.Y whatever its line, raised by 0.8 of the line
				// height. A height of 10 places the top 8 units above LastPoint.Y.
				float y = LastPoint.Y - height * 0.8f;
				pdfTextFind.Position = new PointF(x, y);
				pdfTextFind.Size = new SizeF(width, height);
				pdfTextFind.Bounds = new RectangleF(pdfTextFind.Position, pdfTextFind.Size);
				// For multi-line matches OuterText joins the line strings from fontLine up to
				// endLine - 1. A single-line match keeps only its own line.
				if (endLine == line)
				{
					pdfTextFind.OuterText = list[fontLine];
				}
				else
				{
					for (int j = fontLine; j < endLine; j++)
					{
						pdfTextFind.OuterText += list[j];
					}
				}
				// LineText gets the full joined page text, not just the matched line.
				pdfTextFind.LineText = text2;
				A_0.Add(pdfTextFind);
			}
		}
	}
}
