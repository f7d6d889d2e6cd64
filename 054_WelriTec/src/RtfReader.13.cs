/*
 * Merges explicitly set paragraph properties from one ParagraphFormat into another, routes RTF
 * control words by the destination table being read, copies a cell-border map, and builds a list
 * level's bullet or number text from parsed tokens. The routing and list code share reader state:
 * the current table type via GetTableType and SetTableType, stacks such as pendingNames,
 * fontNameStack and flagStack, and the current list level returned by GetCurrentListLevel. Keyword
 * indexes come from a dictionary that is built on first use and then reused.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfReader : IDisposable
{
		/// <summary>
		/// Keys passed to HasKey; a property is copied only when its key is present on the source,
		/// so unset source properties leave the target untouched.
		/// </summary>
		private const int BackColorKey = 21;
		private const int BeforeSpacingKey = 1200;
		private const int AfterSpacingKey = 1220;
		private const int IsBidiKey = 1560;
		private const int IsColumnBreakAfterKey = 22;
		private const int IsContextualSpacingKey = 1022;
		private const int ForeColorKey = 32;
		private const int HorizontalAlignmentKey = 1020;
		private const int KeepLinesKey = 1040;
		private const int KeepFollowKey = 1050;
		private const int LeftIndentKey = 1160;
		private const int RightIndentKey = 1150;
		private const int FirstLineIndentKey = 1170;
		private const int LeftIndentBiKey = 68;
		private const int RightIndentBiKey = 69;
		private const int FirstLineIndentBiKey = 70;
		private const int OutlineLevelKey = 1280;
		private const int PageBreakAfterKey = 13;
		private const int PageBreakBeforeKey = 1060;
		private const int AfterAutoSpacingKey = 1230;
		private const int BeforeAutoSpacingKey = 1210;
		private const int TextureStyleKey = 33;
		private const int IsWidowControlKey = 1470;
		private const int TabKey = 1140;

		/// <summary>
		/// These keys are looked up on source.Frame, while the values themselves are read through
		/// the format's Frame-prefixed properties.
		/// </summary>
		private const int FrameAnchorLockKey = 5;
		private const int FrameHeightKey = 6;
		private const int FrameWrapKey = 18;
		private const int FrameVerticalPosKey = 12;
		private const int FrameHorizontalSpaceKey = 9;
		private const int FrameHorizontalPosKey = 11;
		private const int FrameVerticalSpaceKey = 16;
		private const int FrameWidthKey = 17;
		private const int FrameXKey = 3;
		private const int FrameYKey = 4;

		/// <summary>
		/// Does nothing if either argument is null. IsColumnBreakAfter, IsContextualSpacing,
		/// KeepFollow and WrapFrameAround can only be switched on here, so a false in source never
		/// clears a true in target.
		/// </summary>
		void CopyParagraphFormat(ParagraphFormat source, ParagraphFormat target)
		{
			if (source != null && target != null)
			{
				if (source.HasKey(BackColorKey))
				{
					target.BackColor = source.BackColor;
				}

				if (source.HasKey(BeforeSpacingKey))
				{
					target.BeforeSpacing = source.BeforeSpacing;
				}

				if (source.HasKey(AfterSpacingKey))
				{
					target.AfterSpacing = source.AfterSpacing;
				}

				if (source.HasKey(IsBidiKey))
				{
					target.IsBidi = source.IsBidi;
				}

				// Borders are handed to CopyPropertiesTo without any key check on this side.
				source.Borders.CopyPropertiesTo(target.Borders);

				// Example: source has the key with value false and target holds true, so target
				// stays true.
				if (source.HasKey(IsColumnBreakAfterKey))
				{
					if (source.IsColumnBreakAfter)
					{
						target.IsColumnBreakAfter = true;
					}
				}

				if (source.HasKey(IsContextualSpacingKey))
				{
					if (source.IsContextualSpacing)
					{
						target.IsContextualSpacing = true;
					}
				}

				if (source.HasKey(ForeColorKey))
				{
					target.ForeColor = source.ForeColor;
				}

				if (source.HasKey(HorizontalAlignmentKey))
				{
					target.HorizontalAlignment = source.HorizontalAlignment;
				}

				if (source.HasKey(KeepLinesKey))
				{
					if (source.KeepLines)
					{
						target.KeepLines = true;
					}
				}

				if (source.HasKey(KeepFollowKey))
				{
					if (source.KeepFollow)
					{
						target.KeepFollow = true;
					}
				}

				if (source.HasKey(LeftIndentKey))
				{
					target.LeftIndent = source.LeftIndent;
				}

				if (source.HasKey(RightIndentKey))
				{
					target.RightIndent = source.RightIndent;
				}

				if (source.HasKey(FirstLineIndentKey))
				{
					target.FirstLineIndent = source.FirstLineIndent;
				}

				// The bidi indents depend on the target's IsBidi key, which the IsBidi step above
				// may have just set, so that step must run first.
				if (target.HasKey(IsBidiKey))
				{
					if (source.HasKey(LeftIndentBiKey))
					{
						target.LeftIndentBi = source.LeftIndentBi;
					}

					if (source.HasKey(RightIndentBiKey))
					{
						target.RightIndentBi = source.RightIndentBi;
					}

					if (source.HasKey(FirstLineIndentBiKey))
					{
						target.FirstLineIndentBi = source.FirstLineIndentBi;
					}
				}

				// Line spacing and its rule are copied as a pair, with no key check, only while
				// the reader's isBorderPending field is set.
				if (isBorderPending)
				{
					target.LineSpacing = source.LineSpacing;
					target.LineSpacingRule = source.LineSpacingRule;
				}

				if (source.HasKey(OutlineLevelKey))
				{
					target.OutlineLevel = source.OutlineLevel;
				}

				if (source.HasKey(PageBreakAfterKey))
				{
					target.PageBreakAfter = source.PageBreakAfter;
				}

				if (source.HasKey(PageBreakBeforeKey))
				{
					target.PageBreakBefore = source.PageBreakBefore;
				}

				// Unlike the earlier KeepLines step, this copies the value itself, so a false in
				// source does clear target.KeepLines.
				if (source.HasKey(KeepLinesKey))
				{
					target.KeepLines = source.KeepLines;
				}

				if (source.HasKey(AfterAutoSpacingKey))
				{
					target.AfterAutoSpacing = source.AfterAutoSpacing;
				}

				if (source.HasKey(BeforeAutoSpacingKey))
				{
					target.BeforeAutoSpacing = source.BeforeAutoSpacing;
				}

				if (source.HasKey(TextureStyleKey))
				{
					target.TextureStyle = source.TextureStyle;
				}

				if (source.HasKey(IsWidowControlKey))
				{
					target.IsWidowControl = source.IsWidowControl;
				}

				if (source.WrapFrameAround)
				{
					target.WrapFrameAround = true;
				}

				if (source.HasKey(TextureStyleKey))
				{
					target.TextureStyle = source.TextureStyle;
				}

				// Tabs are merged rather than replaced: a tab is added only if target has none
				// with the same position, justification and leader.
				if (source.HasKey(TabKey))
				{
					foreach (Tab tab in source.Tabs)
					{
						if (!target.Tabs.Contains(tab.Position, tab.Justification, tab.TabLeader))
						{
							target.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
						}
					}
				}

				if (source.Frame.HasKey(FrameAnchorLockKey))
				{
					target.FrameAnchorLock = source.FrameAnchorLock;
				}

				if (source.Frame.HasKey(FrameHeightKey))
				{
					target.FrameHeight = source.FrameHeight;
				}

				if (source.Frame.HasKey(FrameWrapKey))
				{
					target.FrameWrapType = source.FrameWrapType;
				}

				if (source.Frame.HasKey(FrameVerticalPosKey))
				{
					target.FrameVerticalPos = source.FrameVerticalPos;
				}

				if (source.Frame.HasKey(FrameHorizontalSpaceKey))
				{
					target.FrameHorizontalDistanceFromText = source.FrameHorizontalDistanceFromText;
				}

				if (source.Frame.HasKey(FrameHorizontalPosKey))
				{
					target.FrameHorizontalPos = source.FrameHorizontalPos;
				}

				if (source.Frame.HasKey(FrameVerticalSpaceKey))
				{
					target.FrameVerticalDistanceFromText = source.FrameVerticalDistanceFromText;
				}

				if (source.Frame.HasKey(FrameWidthKey))
				{
					target.FrameWidth = source.FrameWidth;
				}

				if (source.Frame.HasKey(FrameXKey))
				{
					target.FrameX = source.FrameX;
				}

				if (source.Frame.HasKey(FrameYKey))
				{
					target.FrameY = source.FrameY;
				}
			}
		}

		/// <summary>
		/// Outside any destination table, a recognised keyword opens a destination or saves state
		/// and returns early; unknown or null keywords are applied as general formatting unless
		/// hasNestedGroup is set. Inside a table, the table type picks the handler.
		/// </summary>
		private void HandleControlWord(string token, string keyword, string parameter)
		{
			if (GetTableType() == RtfTableType.None)
			{
				if (keyword != null)
				{
					// The keyword-to-index dictionary is built on the first call, stored on
					// KeywordTables, and reused by later calls.
					if (KeywordTables.TokenTable160 == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(13);
						table.Add("keyword00", 0);
						table.Add("keyword01", 1);
						table.Add("keyword02", 2);
						table.Add("keyword03", 3);
						table.Add("keyword04", 4);
						table.Add("keyword05", 5);
						table.Add("keyword06", 6);
						table.Add("keyword07", 7);
						table.Add("keyword08", 8);
						table.Add("keyword09", 9);
						table.Add("keyword10", 10);
						table.Add("keyword11", 11);
						table.Add("keyword12", 12);
						KeywordTables.TokenTable160 = table;
					}

					int index;
					if (KeywordTables.TokenTable160.TryGetValue(keyword, out index))
					{
						switch (index)
						{
							// Saves the current font name, element map and colour map on their
							// stacks and replaces them with empty ones, so definitions read from
							// here on do not mix with the saved ones.
							case 0:
								fontNameStack.Push("");
								elementsStack.Push(elementsByName);
								elementsByName = new Dictionary<string, FontEntry2>();
								cellInfoStack.Push(cellInfoByIndex);
								cellInfoByIndex = new Dictionary<int, RtfColor>();
								currentCellInfo = null;
								return;

							// Each destination-opening case sets the table type and pushes an
							// empty entry on pendingNames.
							case 1:
								currentElementRef = new FontEntry2();
								SetTableType(RtfTableType.FontTable);
								pendingNames.Push("");
								return;

							case 2:
								SetTableType(RtfTableType.StyleSheet);
								pendingNames.Push("");
								return;

							case 3:
								SetTableType(RtfTableType.ListTable);
								pendingNames.Push("");
								return;

							case 4:
								SetTableType(RtfTableType.ListOverrideTable);
								pendingNames.Push("");
								return;

							case 5:
								SetTableType(RtfTableType.ColorTable);
								currentCellInfo = new RtfColor();
								pendingNames.Push("");
								return;

							case 6:
								SetTableType(RtfTableType.PgpTable);
								pendingNames.Push("");
								return;

							case 7:
								// When bookmarkName2 is not empty the keyword is consumed with no
								// state change.
								if (bookmarkName2 == "")
								{
									inHyperlink = true;
									pendingNames.Push("");
								}
								return;

							case 8:
								inFieldResult = true;
								pendingNames.Push("");
								return;

							case 9:
								inDrawing = true;
								pendingNames.Push("");
								return;

							case 10:
								// int.Parse throws if parameter is null or not a whole number.
								groupDepth2 = int.Parse(parameter);
								return;

							case 11:
							// Both keywords save the previous inParagraphGroup on flagStack before
							// setting it, so the earlier value can be restored.
							case 12:
								flagStack.Push(inParagraphGroup);
								inParagraphGroup = true;
								return;
						}
					}
				}

				if (!hasNestedGroup)
				{
					ApplyRtfControlWord(token, keyword, parameter);
				}
				return;
			}

			// Table types not listed here, including None, leave the control word unused; the
			// colour table is handled by ApplyTabStopSetting.
			switch (GetTableType())
			{
				case RtfTableType.FontTable:
					this.ApplyFontControl(currentText, keyword, parameter);
					break;
				case RtfTableType.ListTable:
				case RtfTableType.ListOverrideTable:
					ApplyListTableControl(currentText, keyword, parameter);
					break;
				case RtfTableType.ColorTable:
					ApplyTabStopSetting(currentText, keyword, parameter);
					break;
				case RtfTableType.StyleSheet:
					ApplyRtfControlWord(token, keyword, parameter);
					break;
				case RtfTableType.PgpTable:
					ApplySectionSetting(currentText, keyword, parameter);
					break;
			}
		}

		/// <summary>
		/// Builds a new dictionary with the same keys, each value being the result of Clone on the
		/// source entry. A null source throws.
		/// </summary>
		private Dictionary<int, CellBorderInfo> CloneStyleMap(Dictionary<int, CellBorderInfo> source)
		{
			Dictionary<int, CellBorderInfo> result = new Dictionary<int, CellBorderInfo>();
			foreach (KeyValuePair<int, CellBorderInfo> pair in source)
			{
				result.Add(pair.Key, pair.Value.Clone());
			}
			return result;
		}

		/// <summary>
		/// 根据 RTF 中相关标签的取值来设置 ListLevel 对象的相关属性
		/// </summary>
		private void ParseListLevel()
		{
			// The level's text tokens are stored under the empty-string key of the attributes; the
			// cast throws if that entry is not a List<string>.
			List<string> tokens = (List<string>)GetAttributes()[""];

			if (tokens.Count > 0)
			{
				string bullet = string.Empty;
				// For bullet levels, a non-empty third token is decoded into the bullet character;
				// otherwise a non-empty second token is used as is.
				if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
				{
					if (tokens.Count > 2 && tokens[2].Length > 0)
					{
						bullet = DecodeCharacter("" + tokens[2]);
						if (bullet == "")
						{
							bullet = string.Empty;
						}
						GetCurrentListLevel().BulletCharacter = bullet;
					}
					else if (tokens[1].Length > 0)
					{
						GetCurrentListLevel().BulletCharacter = tokens[1];
					}
				}
				else
				{
					// For numbered levels, tokens from index 2 alternate between a code and the
					// literal text that follows it at index + 1. Text gathered before this level's
					// own placeholder becomes NumberPrefix, text after it becomes NumberSufix.
					StringBuilder builder = new StringBuilder();
					bool levelSeen = false;
					if (tokens[1].Length > 0)
					{
						builder.Append(tokens[1]);
					}
					for (int index = 2; index < tokens.Count; index += 2)
					{
						string token = tokens[index];
						// Example: level 1 with tokens ["x", "(", "1", ")"], where "1" matches
						// ControlSymbolPattern: "(" is stored as the prefix, the builder is
						// cleared, ")" is appended, and after the loop ")" becomes the suffix.
						if (ControlSymbolPattern.IsMatch(token))
						{
							int level = int.Parse(token);
							if (level == GetCurrentListLevel().LevelNumber)
							{
								if (builder.Length > 0)
								{
									GetCurrentListLevel().NumberPrefix = ReplaceEscapes(builder.ToString());
									builder.Length = 0;
								}
								levelSeen = true;
							}
							else
							{
								// A placeholder for another level is kept in the text as its
								// digits.
								builder.Append("" + level);
							}
						}
						else if (GroupPattern.IsMatch(token) && token.Length == 2)
						{
							builder.Append(DecodeHexString(token));
						}
						else
						{
							builder.Append(token);
						}
						builder.Append(tokens[index + 1]);
					}

					// With no placeholder for this level, all gathered text becomes the prefix.
					if (builder.Length > 0)
					{
						if (levelSeen)
						{
							GetCurrentListLevel().NumberSufix = builder.ToString();
						}
						else
						{
							GetCurrentListLevel().NumberPrefix = builder.ToString();
						}
					}
					else
					{
						// No text at all and a first token that parses to 0 mark the level as
						// having no level text.
						int value;
						if (int.TryParse(tokens[0], out value) && value == 0)
						{
							GetCurrentListLevel().NoLevelText = true;
						}
					}
				}
			}
		}

	}
