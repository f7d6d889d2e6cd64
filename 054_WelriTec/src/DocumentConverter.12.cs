/*
 * Merges paragraph formatting from one format into another, routes group keywords to the handler
 * for the current parse state, copies cell-state dictionaries, and builds a list level's number
 * prefix, suffix or bullet from collected level-text pieces. MergeParagraphFormat copies only the
 * properties the source has a key for, so unset source values leave the target alone.
 * HandleGroupKeyword reads CurrentState(); in the Document state it can push saved tables onto
 * stacks or switch states, and it passes any other keyword to ApplyControlWord. BuildLevelText
 * reads CurrentListProperties() and writes its results onto CurrentListLevel().
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentConverter : IDisposable
{
	/// <summary>
	/// Copies formatting from A_0 onto A_1 and does nothing when either is null. Most properties
	/// are copied only when A_0.HasKey reports that key, so keys A_0 never set keep A_1's values.
	/// Borders are always handed to CopyPropertiesTo.
	/// </summary>
	private void MergeParagraphFormat(ParagraphFormat A_0, ParagraphFormat A_1)
	{
		if (A_0 != null && A_1 != null)
		{
			if (A_0.HasKey(21))
			{
				A_1.BackColor = A_0.BackColor;
			}
			if (A_0.HasKey(1200))
			{
				A_1.BeforeSpacing = A_0.BeforeSpacing;
			}
			if (A_0.HasKey(1220))
			{
				A_1.AfterSpacing = A_0.AfterSpacing;
			}
			if (A_0.HasKey(1560))
			{
				A_1.IsBidi = A_0.IsBidi;
			}
			A_0.Borders.CopyPropertiesTo(A_1.Borders);
			// Flags tested together with their value, such as this one, are only ever raised on
			// A_1 and never cleared by a false source value.
			if (A_0.HasKey(22) && A_0.IsColumnBreakAfter)
			{
				A_1.IsColumnBreakAfter = true;
			}
			if (A_0.HasKey(1022) && A_0.IsContextualSpacing)
			{
				A_1.IsContextualSpacing = true;
			}
			if (A_0.HasKey(32))
			{
				A_1.ForeColor = A_0.ForeColor;
			}
			if (A_0.HasKey(1020))
			{
				A_1.HorizontalAlignment = A_0.HorizontalAlignment;
			}
			if (A_0.HasKey(1040) && A_0.KeepLines)
			{
				A_1.KeepLines = true;
			}
			if (A_0.HasKey(1050) && A_0.KeepFollow)
			{
				A_1.KeepFollow = true;
			}
			if (A_0.HasKey(1160))
			{
				A_1.LeftIndent = A_0.LeftIndent;
			}
			if (A_0.HasKey(1150))
			{
				A_1.RightIndent = A_0.RightIndent;
			}
			if (A_0.HasKey(1170))
			{
				A_1.FirstLineIndent = A_0.FirstLineIndent;
			}
			// This tests A_1 rather than A_0, so it runs after the IsBidi copy above. The bidi
			// indents are merged only when the target carries that key.
			if (A_1.HasKey(1560))
			{
				if (A_0.HasKey(68))
				{
					A_1.LeftIndentBi = A_0.LeftIndentBi;
				}
				if (A_0.HasKey(69))
				{
					A_1.RightIndentBi = A_0.RightIndentBi;
				}
				if (A_0.HasKey(70))
				{
					A_1.FirstLineIndentBi = A_0.FirstLineIndentBi;
				}
			}
			// Line spacing and its rule are copied as a pair, gated by the wcd field rather than
			// by a source key.
			if (wcd)
			{
				A_1.LineSpacing = A_0.LineSpacing;
				A_1.LineSpacingRule = A_0.LineSpacingRule;
			}
			if (A_0.HasKey(1280))
			{
				A_1.OutlineLevel = A_0.OutlineLevel;
			}
			if (A_0.HasKey(13))
			{
				A_1.PageBreakAfter = A_0.PageBreakAfter;
			}
			if (A_0.HasKey(1060))
			{
				A_1.PageBreakBefore = A_0.PageBreakBefore;
			}
			if (A_0.HasKey(1040))
			{
				A_1.KeepLines = A_0.KeepLines;
			}
			if (A_0.HasKey(1230))
			{
				A_1.AfterAutoSpacing = A_0.AfterAutoSpacing;
			}
			if (A_0.HasKey(1210))
			{
				A_1.BeforeAutoSpacing = A_0.BeforeAutoSpacing;
			}
			if (A_0.HasKey(33))
			{
				A_1.TextureStyle = A_0.TextureStyle;
			}
			if (A_0.HasKey(1470))
			{
				A_1.IsWidowControl = A_0.IsWidowControl;
			}
			// Copied without a key check but only raised, so a false source never clears the
			// target's value.
			if (A_0.WrapFrameAround)
			{
				A_1.WrapFrameAround = true;
			}
			if (A_0.HasKey(33))
			{
				A_1.TextureStyle = A_0.TextureStyle;
			}
			// A tab is added only if A_1 has none with the same position, justification and
			// leader, so merging the same source twice adds no duplicates.
			if (A_0.HasKey(1140))
			{
				foreach (Tab item in A_0.Tabs)
				{
					if (!A_1.Tabs.HasTab(item.Position, item.Justification, item.TabLeader))
					{
						A_1.Tabs.AddTab(item.Position, item.Justification, item.TabLeader);
					}
				}
			}
			// Frame values are gated by keys on A_0.Frame, which has its own key numbers separate
			// from the paragraph keys above.
			if (A_0.Frame.HasKey(5))
			{
				A_1.FrameAnchorLock = A_0.FrameAnchorLock;
			}
			if (A_0.Frame.HasKey(6))
			{
				A_1.FrameHeight = A_0.FrameHeight;
			}
			if (A_0.Frame.HasKey(18))
			{
				A_1.FrameWrapType = A_0.FrameWrapType;
			}
			if (A_0.Frame.HasKey(12))
			{
				A_1.FrameVerticalPos = A_0.FrameVerticalPos;
			}
			if (A_0.Frame.HasKey(9))
			{
				A_1.FrameHorizontalDistanceFromText = A_0.FrameHorizontalDistanceFromText;
			}
			if (A_0.Frame.HasKey(11))
			{
				A_1.FrameHorizontalPos = A_0.FrameHorizontalPos;
			}
			if (A_0.Frame.HasKey(16))
			{
				A_1.FrameVerticalDistanceFromText = A_0.FrameVerticalDistanceFromText;
			}
			if (A_0.Frame.HasKey(17))
			{
				A_1.FrameWidth = A_0.FrameWidth;
			}
			if (A_0.Frame.HasKey(3))
			{
				A_1.FrameX = A_0.FrameX;
			}
			if (A_0.Frame.HasKey(4))
			{
				A_1.FrameY = A_0.FrameY;
			}
		}
	}

	/// <summary>
	/// Keywords are dispatched by CurrentState(). States that have no case here ignore the keyword.
	/// </summary>
	private void HandleGroupKeyword(string A_0, string A_1, string A_2)
	{
		int key = 13;
		ParseState parseState = CurrentState();
		switch (parseState)
		{
		case ParseState.Document:
		{
			int value = default;
			if (A_1 != null)
			{
				// The keyword table is built once, on first use, and kept in
				// LookupTables.GroupKeywords. Later calls reuse it.
				if (LookupTables.GroupKeywords == null)
				{
					Dictionary<string, int> keywords = new Dictionary<string, int>(13);
					keywords.Add(BookmarkStart.Decrypt("", key), 0);
					keywords.Add(BookmarkStart.Decrypt("", key), 1);
					keywords.Add(BookmarkStart.Decrypt("", key), 2);
					keywords.Add(BookmarkStart.Decrypt("", key), 3);
					keywords.Add(BookmarkStart.Decrypt("", key), 4);
					keywords.Add(BookmarkStart.Decrypt("", key), 5);
					keywords.Add(BookmarkStart.Decrypt("", key), 6);
					keywords.Add(BookmarkStart.Decrypt("", key), 7);
					keywords.Add(BookmarkStart.Decrypt("", key), 8);
					keywords.Add(BookmarkStart.Decrypt("", key), 9);
					keywords.Add(BookmarkStart.Decrypt("", key), 10);
					keywords.Add(BookmarkStart.Decrypt("", key), 11);
					keywords.Add(BookmarkStart.Decrypt("", key), 12);
					LookupTables.GroupKeywords = keywords;
				}
				if (LookupTables.GroupKeywords.TryGetValue(A_1, out value))
				{
					switch (value)
					{
					// Saves the current vxn and vxo dictionaries on their stacks and starts empty
					// ones, so definitions inside the group do not mix with the outer ones. vyq is
					// reset as well.
					case 0:
						vxp.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						vxq.Push(vxn);
						vxn = new Dictionary<string, FontEntry2>();
						vxr.Push(vxo);
						vxo = new Dictionary<int, BorderSpec>();
						vyq = null;
						return;
					case 1:
						vyo = new FontEntry2();
						EnterState(ParseState.FontTable);
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					case 2:
						EnterState(ParseState.Destination);
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					case 3:
						EnterState(ParseState.ListTable);
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					case 4:
						EnterState(ParseState.ListOverrideTable);
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					case 5:
						EnterState(ParseState.StyleSheet);
						vyq = new BorderSpec();
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					case 6:
						EnterState(ParseState.ColorTable);
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					// Takes effect only when vxd equals the decoded value. Otherwise the keyword
					// is consumed with no effect.
					case 7:
						if (vxd == BookmarkStart.Decrypt("", key))
						{
							wex = true;
							vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						}
						return;
					case 8:
						vzh = true;
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					case 9:
						wbk = true;
						vyg.Push(BookmarkStart.Decrypt("OozgmlrIFcaBttXTz", key));
						return;
					case 10:
						// int.Parse throws if A_2 is null or not a whole number.
						vxl = int.Parse(A_2);
						return;
					case 11:
					// The current wew value is pushed onto wey before it is forced true, so it can
					// be restored later.
					case 12:
						wey.Push(wew);
						wew = true;
						return;
					}
				}
			}
			// Keywords not in the table, and any keyword when A_1 is null, reach this point. They
			// are applied unless wev is set.
			if (!wev)
			{
				ApplyControlWord(A_0, A_1, A_2);
			}
			break;
		}
		case ParseState.FontTable:
			ProcessFontControl(vwz, A_1, A_2);
			break;
		case ParseState.ListTable:
		case ParseState.ListOverrideTable:
			ApplyListDirective(vwz, A_1, A_2);
			break;
		case ParseState.StyleSheet:
			ApplyPageNumberSetting(vwz, A_1, A_2);
			break;
		case ParseState.Destination:
			ApplyControlWord(A_0, A_1, A_2);
			break;
		case ParseState.ColorTable:
			ApplyBorderAttribute(vwz, A_1, A_2);
			break;
		}
	}

	/// <summary>
	/// Returns a new dictionary with the same keys, where each value is the result of that value's
	/// Clone(). A null A_0 throws when it is enumerated.
	/// </summary>
	private Dictionary<int, CellStyleState> CloneCellStates(Dictionary<int, CellStyleState> A_0)
	{
		Dictionary<int, CellStyleState> dictionary = new Dictionary<int, CellStyleState>();
		foreach (KeyValuePair<int, CellStyleState> item in A_0)
		{
			dictionary.Add(item.Key, item.Value.Clone());
		}
		return dictionary;
	}

	/// <summary>
	/// The list holds a number string at index 0 and leading text at index 1, then token/text pairs
	/// from index 2. A token equal to the current level number ends the prefix, and the text after
	/// it becomes the suffix. For example, with level 1 and ["x", "(", "1", ")"], and if "1"
	/// matches vww, "(" becomes NumberPrefix and ")" becomes NumberSufix.
	/// </summary>
	private void BuildLevelText()
	{
		int key = 1;
		List<string> list = (List<string>)CurrentListProperties()[BookmarkStart.Decrypt("TwuzOq", key)];
		if (list.Count > 0)
		{
			if (CurrentListLevel().PatternType != ListPatternType.Bullet)
			{
				StringBuilder stringBuilder = new StringBuilder();
				bool flag = false;
				if (list[1].Length > 0)
				{
					stringBuilder.Append(list[1]);
				}
				for (int i = 2; i < list.Count; i += 2)
				{
					string text3 = list[i];
					if (vww.IsMatch(text3))
					{
						int result = int.Parse(text3);
						if (result == CurrentListLevel().LevelNumber)
						{
							if (stringBuilder.Length > 0)
							{
								CurrentListLevel().NumberPrefix = CleanNumberPrefix(stringBuilder.ToString());
								stringBuilder.Length = 0;
							}
							flag = true;
						}
						else
						{
							// A placeholder for some other level is kept in the text as the
							// decoded marker followed by that level number.
							stringBuilder.Append(BookmarkStart.Decrypt("TwuzOqVq", key) + result);
						}
					}
					else if (vwx.IsMatch(text3) && text3.Length == 2)
					{
						string text4 = DecodeHexEscape(text3);
						stringBuilder.Append(text4);
					}
					else
					{
						stringBuilder.Append(text3);
					}
					stringBuilder.Append(list[i + 1]);
				}
				if (stringBuilder.Length > 0)
				{
					if (flag)
					{
						CurrentListLevel().NumberSufix = stringBuilder.ToString();
						return;
					}
					CurrentListLevel().NumberPrefix = stringBuilder.ToString();
					return;
				}
				// When no text was gathered at all, a count of 0 at index 0 marks the level as
				// having no level text.
				int number = 1;
				if (int.TryParse(list[0], out number) && number == 0)
				{
					CurrentListLevel().NoLevelText = true;
				}
			}
			else if (list.Count > 2 && list[2].Length > 0)
			{
				// For bullets the character comes from the pair text at index 2, decoded through
				// DecodeText. One decoded value is turned into an empty bullet.
				string text = DecodeText(BookmarkStart.Decrypt("TwuzOqVq", key) + list[2]);
				if (text == BookmarkStart.Decrypt("TwuzOqVqVq", key))
				{
					text = string.Empty;
				}
				CurrentListLevel().BulletCharacter = text;
			}
			else if (list[1].Length > 0)
			{
				CurrentListLevel().BulletCharacter = list[1];
			}
		}
	}
}
