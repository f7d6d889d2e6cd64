/*
 * Turns a stream of RTF tokens into document content. ParseDocument pulls tokens from the
 * tokenizer one at a time, sorts each into one of several kinds (group start, group end, a
 * delimiter handled by the current table type, control word or text) and passes it to a helper.
 * Fields such as currentSource, altKey, currentKey, tokenType and the current paragraph, style and
 * font carry state between loop passes and helpers. When the loop ends, open tables are popped,
 * the last paragraph is attached, and the section and page setup are finished. ParseToken splits a
 * control word into keyword and number and passes both to HandleRtfControlWord.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
	public void ParseDocument()
	{
		document.IsLoading = true;
		currentSource = tokenizer.ReadNextToken();
		// The loop runs while groupKeys is unset or still holds entries, and it also stops through
		// the end-of-stream check below.
		while (groupKeys == null || groupKeys.Count > 0)
		{
			// At end of stream the pass stops if the pending token is blank, contains one marker,
			// or equals altKey, the last kept token, so a repeated final token is not handled
			// twice.
			if (tokenizer.GetReader().IsEndOfStream()
				&& (string.IsNullOrEmpty(currentSource.Trim())
					|| currentSource.Contains(BookmarkStart.b("", 9))
					|| currentSource == altKey))
			{
				break;
			}

			if (currentSource == BookmarkStart.b("", 9))
			{
				tokenType = RtfTokenType.GroupStart;
				ResetStacks();
			}
			else if (currentSource == BookmarkStart.b("", 9))
			{
				tokenType = RtfTokenType.GroupEnd;
				ProcessRtfTokens();
			}
			else if (currentSource == BookmarkStart.b("", 9))
			{
				// A pending list entry is closed first. In a list table its level is applied. In
				// an override table the override for currentListId is found through the map, or it
				// is created with a GUID-suffixed name and registered in both the map and the
				// document, then given the level at nextOverrideIndex.
				if (inListOverride)
				{
					if (GetCurrentTableType() == RtfTableType.ListTable)
					{
						ApplyListLevel();
					}
					else if (GetCurrentTableType() == RtfTableType.ListOverrideTable)
					{
						if (GetListOverrideMap().ContainsKey(currentListId))
						{
							currentListOverride = document.ListOverrides.FindByName(GetListOverrideMap()[currentListId]);
						}
						else
						{
							currentListOverride = new ListOverrideEntry(document);
							currentListOverride.Name = BookmarkStart.b("", 9) + Guid.NewGuid();
							GetListOverrideMap().Add(currentListId, currentListOverride.Name);
							document.ListOverrides.Add(currentListOverride);
						}
						currentListOverride.GetLevels().Add(nextOverrideIndex, CreateOverrideLevelFormat());
						nextOverrideIndex++;
					}
					inListOverride = false;
				}

				tokenType = RtfTokenType.Unknown;
				tokenizer.SetTokenType(RtfTokenType.Unknown);
				// What this token closes depends on the table being read: color entries go through
				// AddListLevel, fonts through RegisterListOverrides, and stylesheet entries
				// through ApplyStyle2. Anything else is processed as ordinary content.
				if (GetCurrentTableType() == RtfTableType.ColorTable)
				{
					if (controlKeyword == BookmarkStart.b("", 9))
					{
						AddListLevel();
					}
					if (currentKey == BookmarkStart.b("", 9))
					{
						AddListLevel();
					}
				}
				else if (GetCurrentTableType() == RtfTableType.FontTable)
				{
					RegisterListOverrides();
				}
				else if (GetCurrentTableType() == RtfTableType.StyleSheet)
				{
					ApplyStyle2();
				}
				else
				{
					ProcessToken(currentSource);
				}
			}
			else if (currentSource.StartsWith(BookmarkStart.b("", 9))
				&& (currentSource != BookmarkStart.b("", 9) || !isFieldOpen2))
			{
				// One specific token is not treated as a control word while isFieldOpen2 is set,
				// so it falls through to the later branches.
				tokenType = RtfTokenType.ControlWord;
				ParseToken();
			}
			else if (currentSource == BookmarkStart.b("", 9)
				|| currentSource == BookmarkStart.b("", 9)
				|| currentSource == string.Empty)
			{
				tokenType = RtfTokenType.Unknown;
				tokenizer.SetTokenType(RtfTokenType.Text);
			}
			else
			{
				// Only after one of two specific previous tokens is the first character of a
				// longer text token dropped.
				if ((altKey == BookmarkStart.b("", 9) || altKey == BookmarkStart.b("", 9))
					&& currentSource.StartsWith(BookmarkStart.b("", 9))
					&& currentSource.Length > 1)
				{
					currentSource = currentSource.Substring(1);
				}
				ProcessToken(currentSource);
			}

			// altKey and currentKey are what the end-of-stream check and the color-table branch
			// compare against on later passes.
			if (currentSource != null
				&& currentSource != BookmarkStart.b("", 9)
				&& currentSource != BookmarkStart.b("", 9))
			{
				altKey = currentSource;
			}
			if (currentSource != null
				&& tokenType == RtfTokenType.ControlWord
				&& currentSource != BookmarkStart.b("", 9))
			{
				currentKey = currentSource;
			}

			// The next token is read here so the checks below can set skip and picture flags
			// before it is dispatched.
			currentSource = tokenizer.ReadNextToken();
			if (currentSource.Contains(BookmarkStart.b("", 9)))
			{
				formData = new FormControl();
			}
			if (!forceVisible
				&& (currentSource == BookmarkStart.b("", 9)
					|| currentSource == BookmarkStart.b("", 9)
					|| currentSource == BookmarkStart.b("", 9)
					|| currentSource.StartsWith(BookmarkStart.b("", 9))
					|| currentSource == BookmarkStart.b("", 9)
					|| currentSource == BookmarkStart.b("", 9)
					|| currentSource.StartsWith(BookmarkStart.b("", 9))
					|| currentSource.StartsWith(BookmarkStart.b("", 9))))
			{
				// With hasPendingBreak set, two prefixes also lock the image layout and a third
				// marks the shape hidden.
				tokenizer.SetSkipGroup(true);
				if ((currentSource.StartsWith(BookmarkStart.b("", 9)) || currentSource.StartsWith(BookmarkStart.b("", 9)))
					&& hasPendingBreak)
				{
					imageLayout.IsLocked = true;
				}
				if (currentSource.StartsWith(BookmarkStart.b("", 9)))
				{
					imageLayout.IsHiddenShape = true;
				}
			}
			if ((currentSource == BookmarkStart.b("", 9) || currentSource == BookmarkStart.b("", 9))
				&& hasPendingBreak)
			{
				isPictureDataValid = true;
			}
		}

		if (currentTable != null)
		{
			// Popping to depth 0 closes every nested table still open at end of input.
			PopTablesTo(0);
			IsNestedTable = false;
		}
		AppendParagraph();
		AddSection(GetCurrentSection());
		ApplyPageSetup();
		document.IsLoading = false;
	}

	/// <summary>
	/// An empty or missing paragraph is dropped. An open body takes it first. If that body already
	/// holds it, the code still checks the section and adds it there if absent.
	/// </summary>
	private void AppendParagraph()
	{
		if (currentParagraph == null || currentParagraph.ChildObjects.Count <= 0)
		{
			return;
		}
		if (currentBody != null && !currentBody.Paragraphs.Contains(currentParagraph))
		{
			currentBody.Paragraphs.Add(currentParagraph);
			return;
		}
		if (!GetCurrentSection().Paragraphs.Contains(currentParagraph))
		{
			GetCurrentSection().Paragraphs.Add(currentParagraph);
		}
	}

	/// <summary>
	/// Registers the current font in NamedStyles under its trimmed raw name. Nothing is added when
	/// the untrimmed name already exists or either name is null.
	/// </summary>
	private void RegisterListOverrides()
	{
		bool exists = false;
		isSyncing = false;
		foreach (KeyValuePair<string, TextBuffer> keyValuePair in NamedStyles)
		{
			if (keyValuePair.Key == currentFont.GetName())
			{
				exists = true;
			}
		}
		if (exists || currentFont.GetRawName() == null || currentFont.GetName() == null)
		{
			return;
		}
		currentFont.SetName(currentFont.GetRawName().Trim());
		NamedStyles.Add(currentFont.GetName(), currentFont);
	}

	private void AddListLevel()
	{
		// Keys follow the count, so entries land at 0, 1, 2 and so on: with 3 entries the new one
		// goes to key 3. columnSettings is then replaced so the next entry starts empty.
		int count = NumberedLists.Count;
		NumberedLists.Add(count, columnSettings);
		columnSettings = new BorderColor();
	}

	private void ApplyStyle2()
	{
		// An unnamed style gets a GUID-based name, so the name lookup below and the document's
		// style collection always receive a non-empty name.
		if (string.IsNullOrEmpty(pendingStyleName))
		{
			pendingStyleName = BookmarkStart.b("", 14) + Guid.NewGuid().ToString();
		}
		if (currentStyle != null)
		{
			currentStyle.Name = pendingStyleName;
			Style existing = document.Styles.FindByName(currentStyle.Name);
			// An existing style of the same name takes the current formatting. Otherwise a new
			// paragraph or character style is created, conditional styles excluded, and it is
			// recorded under styleName.
			if (existing != null)
			{
				ApplyCharacterFormat(existing.CharacterFormat, currentFormat);
				if (existing is ParagraphStyle)
				{
					CopyParagraphFormat(currentParagraph.Format, (existing as ParagraphStyle).ParagraphFormat);
				}
			}
			else
			{
				if (currentStyle is ParagraphStyle)
				{
					CopyParagraphFormat(currentParagraph.Format, (currentStyle as ParagraphStyle).ParagraphFormat);
					IParagraphStyle paragraphStyle = document.AddParagraphStyle(currentStyle.Name);
					ApplyCharacterFormat(paragraphStyle.CharacterFormat, currentFormat);
				}
				else if (!(currentStyle is ConditionalStyle) && currentStyle is global::CharacterStyle2)
				{
					IStyle characterStyle = document.AddStyle(StyleType.CharacterStyle, currentStyle.Name);
					ApplyCharacterFormat((characterStyle as global::CharacterStyle2).CharacterFormat, currentFormat);
				}
				if (!ParagraphStyles.ContainsKey(styleName))
				{
					ParagraphStyles.Add(styleName, currentStyle);
				}
			}
		}
		// Both are cleared on every path, so the next stylesheet entry starts fresh.
		pendingStyleName = string.Empty;
		currentStyle = null;
	}

	private bool StyleExists(string name)
	{
		foreach (Style style in document.Styles)
		{
			if (style.Name == name)
			{
				return true;
			}
		}
		return false;
	}

	private void ParseToken()
	{
		string remainder = string.Empty;
		isStyleOverridden = false;
		tokenizer.SetTokenType(RtfTokenType.ControlWord);
		// Outside any table, a second character of apostrophe or tilde marks the token as text
		// rather than a control word.
		if (GetCurrentTableType() == RtfTableType.None
			&& currentSource.Length > 1
			&& (currentSource[1] == '\'' || currentSource[1] == '~'))
		{
			tokenizer.SetTokenType(RtfTokenType.Text);
			if (isMultiline && hasEscape)
			{
				hasEscape = false;
			}
		}
		else
		{
			if (currentSource.EndsWith(BookmarkStart.b("", 2)))
			{
				// Trailing question marks are removed. Otherwise a marker inside the token splits
				// off a remainder that is processed after the keyword.
				currentSource = currentSource.TrimEnd('?');
				if (currentSource.StartsWith(BookmarkStart.b("", 2)))
				{
					hasOpenParagraph2 = true;
				}
			}
			else if (currentSource.Contains(BookmarkStart.b("", 2)))
			{
				remainder = currentSource.Substring(currentSource.IndexOf(BookmarkStart.b("", 2)));
				currentSource = currentSource.Substring(0, currentSource.IndexOf(BookmarkStart.b("", 2)));
			}
			currentSource = currentSource.Trim();
		}

		// Drops the leading character so the remaining keyword can be compared and split.
		currentSource = currentSource.Substring(1);
		if (currentSource == BookmarkStart.b("", 2)
			|| currentSource == BookmarkStart.b("", 2)
			|| currentSource == BookmarkStart.b("", 2))
		{
			ProcessToken(currentSource);
		}
		if (currentSource == BookmarkStart.b("", 2))
		{
			// The push happens only on the first occurrence while hasEscape is false, so repeats
			// do not stack entries.
			if (!hasEscape)
			{
				ColorStack.Push(BookmarkStart.b("", 2));
			}
			hasEscape = true;
		}

		string[] parts = SplitNumberAndSuffix(currentSource);
		if (currentSource == BookmarkStart.b("", 2))
		{
			GetControlProperties()[BookmarkStart.b("", 2)] = string.Empty;
			tokenizer.SetIgnoreText(false);
		}
		HandleRtfControlWord(currentSource, parts[0], parts[1]);
		// The keyword and its numeric part are kept for the next pass, where the color-table
		// branch tests controlKeyword.
		controlKeyword = parts[0];
		charCodeText = parts[1];
		if (!string.IsNullOrEmpty(remainder))
		{
			// The first pendingLevels characters of the remainder are skipped before the rest is
			// processed as content.
			remainder = remainder.Substring(pendingLevels);
			ProcessToken(remainder);
		}
	}
}
