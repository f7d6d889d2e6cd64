/*
 * Turns the current control-word token into a keyword, a value and any trailing text, and saves
 * per-group parser state when a group opens. ProcessToken drops the leading character of
 * CurrentStyleName and splits the result with SplitIntoFields. It passes the name and value to
 * HandleRtfControl and sends any leftover text to ProcessText, cut by TextOffset. PushGroupState
 * pushes one marker or saved value onto each stack whose mode flag is set, and always adds a
 * depth, a code page, a property bag and a paragraph format entry. Both methods read and change
 * shared reader fields such as TextOffset, IsCollectingText and IsTokenReplayed.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
	private void ProcessToken()
	{
		string[] parts = null;
		int splitIndex = 0;
		string[] fields = null;
		string text = string.Empty;

		IsControlWordPending = false;
		Lexer.TokenType(RtfTokenType.ControlWord);

		// Outside tables, a name whose second character is an apostrophe or tilde (RTF's
		// hex-character and nonbreaking-space escapes) is treated as text and is not split.
		if (GetTableType() == RtfTableType.None && CurrentStyleName.Length > 1
			&& (CurrentStyleName[1] == '\'' || CurrentStyleName[1] == '~'))
		{
			Lexer.TokenType(RtfTokenType.Text);
			if (IsPictureData && IsCollectingText)
			{
				IsCollectingText = false;
			}
		}
		else
		{
			if (CurrentStyleName.EndsWith(RtfKeywordName.RTF_CW_FORMDROPDMENU))
			{
				CurrentStyleName = CurrentStyleName.TrimEnd('?');
				// This flag makes the next field-instruction step start its text one character
				// earlier, and it is then cleared.
				if (CurrentStyleName.StartsWith(RtfKeywordName.RTF_CW_FORMFIELD))
				{
					IsTokenReplayed = true;
				}
			}
			else if (CurrentStyleName.Contains(RtfKeywordName.RTF_CW_HLINK))
			{
				// The hyperlink keyword and everything after it become trailing text, and the name
				// keeps only what comes before it.
				text = CurrentStyleName.Substring(CurrentStyleName.IndexOf(RtfKeywordName.RTF_CW_HLINK));
				CurrentStyleName = CurrentStyleName.Substring(0, CurrentStyleName.IndexOf(RtfKeywordName.RTF_CW_HLINK));
			}
			else if (CurrentStyleName.Contains(RtfKeywordName.RTF_CW_SEPARATOR))
			{
				// For a name such as "\ab cd" the parts are "\ab" and "cd", so the split index is
				// 4. If there is one part, or the only later part is blank, the index stays -1 and
				// nothing is split.
				parts = CurrentStyleName.Split(new char[] { ' ' }, StringSplitOptions.None);
				splitIndex = -1;
				if (parts.Length == 2 && !string.IsNullOrEmpty(parts[1].Trim()))
				{
					splitIndex = parts[0].Length + 1;
				}
				else if (parts.Length > 2)
				{
					if (string.IsNullOrEmpty(parts[1].Trim()))
					{
						splitIndex = parts[0].Length + parts[1].Length + 1;
					}
					else
					{
						splitIndex = parts[0].Length + 1;
					}
				}
				if (splitIndex > 0)
				{
					text = CurrentStyleName.Substring(splitIndex);
					CurrentStyleName = CurrentStyleName.Substring(0, splitIndex);
				}
			}
			CurrentStyleName = CurrentStyleName.Trim();
		}

		// Drops the leading character. An empty name at this point makes Substring throw.
		CurrentStyleName = CurrentStyleName.Substring(1);

		if (CurrentStyleName == RtfKeywordName.RTF_CW_PLAIN
			|| CurrentStyleName == RtfKeywordName.RTF_CW_RESULT
			|| CurrentStyleName == RtfKeywordName.RTF_CW_LANGUAGE)
		{
			ProcessText(CurrentStyleName);
		}

		if (CurrentStyleName == RtfKeywordName.RTF_CW_BOOKMARKSTART)
		{
			// The marker is pushed only when collection starts, so nested bookmark starts add no
			// extra entries.
			if (!IsCollectingText)
			{
				CharacterStyleStack.Push(RtfKeywordName.RTF_CW_NULL);
			}
			IsCollectingText = true;
		}

		fields = SplitIntoFields(CurrentStyleName);

		if (CurrentStyleName == RtfKeywordName.RTF_CW_DOCFORMAT)
		{
			CurrentPropertyBag()[RtfKeywordName.RTF_CW_DATA] = string.Empty;
			Lexer.Collecting(false);
		}

		HandleRtfControl(CurrentStyleName, fields[0], fields[1]);
		PendingName = fields[0];
		PendingValue = fields[1];

		if (!string.IsNullOrEmpty(text))
		{
			// The first TextOffset characters are cut off, so TextOffset must not be larger than
			// the text's length.
			text = text.Substring(TextOffset);
			ProcessText(text);
		}

		// Stops when the split leaves no remainder, or when the keyword starts with the preview
		// keyword.
		if (string.IsNullOrEmpty(fields[2]) || fields[0].StartsWith(RtfKeywordName.RTF_CW_PRVIEW))
		{
			return;
		}

		if (fields[0] == RtfKeywordName.RTF_CW_FLDINST)
		{
			// For a field instruction, the offset becomes the top recorded group depth, minus one
			// after a replayed form field.
			if (DepthStack.Count > 0)
			{
				TextOffset = DepthStack.Peek();
			}
			if (IsTokenReplayed)
			{
				TextOffset--;
				IsTokenReplayed = false;
			}
			string name = fields[2].Substring(TextOffset);
			ProcessText(name);
			return;
		}

		// The remainder is dropped for keywords with these prefixes.
		if (CurrentStyleName.StartsWith(RtfKeywordName.RTF_CW_FT)
			|| CurrentStyleName.StartsWith(RtfKeywordName.RTF_CW_DATABINDITEM)
			|| CurrentStyleName.StartsWith(RtfKeywordName.RTF_CW_FC)
			|| CurrentStyleName.StartsWith(RtfKeywordName.RTF_CW_DD))
		{
			return;
		}

		ProcessText(fields[2]);
	}

	/// <summary>
	/// Returns true when inside a table or when a pending break, section break or paragraph mark is
	/// set.
	/// </summary>
	private bool ShouldSkipText()
	{
		if (GetTableType() != RtfTableType.None)
		{
			return true;
		}
		if (HasPendingBreak)
		{
			return true;
		}
		if (IsSectionBreak)
		{
			return true;
		}
		if (IsParagraphMarked)
		{
			return true;
		}
		return false;
	}

	private void PushGroupState()
	{
		if (DocumentPartStack == null)
		{
			DocumentPartStack = new Stack<string>();
		}
		DocumentPartStack.Push(RtfKeywordName.RTF_CW_NULL);
		FontDefinitionStack.Push(FontDefinitions);
		LineBreakClearStack.Push(CurrentLineBreakClear);

		if (FieldStack != null && FieldStack.Count > 0)
		{
			FieldStack.Push(RtfKeywordName.RTF_CW_NULL);
		}

		if (ContentStack == null)
		{
			ContentStack = new Stack<string>();
		}
		if (IsRowDefined && IsSymbolText && ContentStack != null)
		{
			ContentStack.Push(RtfKeywordName.RTF_CW_NULL);
		}

		if (TextRunStack == null)
		{
			TextRunStack = new Stack<string>();
		}
		if (IsRowDefined && TextRunStack != null)
		{
			TextRunStack.Push(RtfKeywordName.RTF_CW_NULL);
		}

		if (FieldCodeStack == null)
		{
			FieldCodeStack = new Stack<string>();
		}
		if (IsFontTableOpen && FieldCodeStack != null)
		{
			FieldCodeStack.Push(RtfKeywordName.RTF_CW_NULL);
		}

		if (ParagraphStyleStack2 != null)
		{
			ParagraphStyleStack2.Push(RtfKeywordName.RTF_CW_NULL);
		}

		Lexer.TokenType(RtfTokenType.GroupStart);
		DepthStack.Push(CurrentGroupDepth);
		// When no encoding is set, code page 0 is recorded.
		CodePageStack.Push(CurrentEncoding == null ? 0 : CurrentEncoding.CodePage);

		if (ShouldSkipText())
		{
			ListStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsFieldResult)
		{
			ParagraphStyleStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsOptionalGroup)
		{
			ListNameStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsCollectingText)
		{
			CharacterStyleStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsInSpecialGroup || IsDestinationSkipped)
		{
			SectionStyleStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsLevelText)
		{
			LevelNameStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (HasPendingTag)
		{
			// Peek needs FieldStack2 to be non-empty here. The frame is cloned only when its top
			// is the null marker.
			if (FieldStack2.Peek() == RtfKeywordName.RTF_CW_NULL)
			{
				SavedStateStack.Push(CurrentFrame.Clone());
			}
			FieldStack2.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsInField)
		{
			BookmarkStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsFootnote)
		{
			AnnotationStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsDone)
		{
			NameStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		if (IsFirstPass)
		{
			ControlWordStack.Push(RtfKeywordName.RTF_CW_NULL);
		}
		// When a tag is pending, this stack gets no clone. Only the SavedStateStack branch above
		// can save one.
		if (!HasPendingTag)
		{
			ChildStateStack.Push(CurrentFrame.Clone());
		}

		PropertyBagStack.Push(new Dictionary<string, object>());

		// A copy of the current paragraph format is pushed, or null when there is no paragraph, so
		// each call adds exactly one entry.
		if (currentParagraph != null)
		{
			ParagraphFormat tempParaFormat = new ParagraphFormat(document);
			tempParaFormat.ImportContainer(currentParagraph.Format);
			tempParaFormat.CopyFrom(currentParagraph.Format);
			ParagraphFormatStack.Push(tempParaFormat);
			return;
		}
		ParagraphFormatStack.Push(null);
	}
}
