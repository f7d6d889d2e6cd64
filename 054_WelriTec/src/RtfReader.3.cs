/*
 * Drives the import of a tokenized RTF stream into the document model: ParseTokens reads tokens
 * one at a time, classifies each and dispatches it to group, control-word, table-entry or text
 * handlers, then attaches whatever paragraph, table and section are still pending. The entry
 * helpers close one definition each: RegisterEntry stores font-table entries by trimmed name,
 * StartNewEntry appends colour entries by index, and ApplyStyleDefinition creates or reuses
 * styles. IsImporting is set for the whole run and cleared only after the final section and page
 * setup have been applied.
 */
using System;
using System.Linq;

using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Reporting;
using WelriTec;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
	public void ParseTokens()
	{
		this.document.IsImporting = true;
		this.document.Settings.SplitTableBordersInSeparatePage = true;
		this.document.Settings.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
		// The first token is read before the loop, and each pass reads the next one at its end, so
		// the loop body always handles the token held in currentText.
		this.currentText = this.tokenizer.ReadNextToken();
		// The loop keeps going while encodedTextStack is null or non-empty, and either the reader
		// has more input or the last token is non-blank and differs from the previous token.
		while ((this.encodedTextStack == null || this.encodedTextStack.Count > 0)
			&& (!this.tokenizer.GetReader().IsEndOfStream()
				|| (!string.IsNullOrEmpty(this.currentText.Trim())
					&& !this.currentText.Contains(BookmarkStart.b("", 13))
					&& this.currentText != this.bookmarkName2)))
		{
			if (this.currentText == BookmarkStart.b("", 13))
			{
				this.currentTokenType = RtfTokenType.GroupStart;
				this.BeginGroup();
			}
			else if (this.currentText == BookmarkStart.b("", 13))
			{
				this.currentTokenType = RtfTokenType.GroupEnd;
				this.RunStateMachine();
			}
			else if (this.currentText == BookmarkStart.b("", 13))
			{
				// Closing a list block finishes the pending level: list-table levels are parsed
				// directly, while override-table levels are added to the override found through
				// the string map, or to a new one.
				if (this.inListBlock)
				{
					if (this.GetTableType() == RtfTableType.ListTable)
					{
						this.ParseListLevel();
					}
					else if (this.GetTableType() == RtfTableType.ListOverrideTable)
					{
						if (this.GetStringMap().ContainsKey(this.listName))
						{
							this.currentListOverride = this.document.ListOverrides.FindByName(this.GetStringMap()[this.listName]);
						}
						else
						{
							// A new override gets a GUID-based name, is mapped from listName so
							// later levels reuse it, and takes the current count of list style
							// names as its list index.
							this.currentListOverride = new ListOverrideStyle(this.document);
							this.SplitFontFields(this.listName);
							this.currentListOverride.Name = BookmarkStart.b("", 13) + Guid.NewGuid();
							this.GetStringMap().Add(this.listName, this.currentListOverride.Name);
							this.document.ListOverrides.Add(this.currentListOverride);
							this.currentListOverride.SetListIndex(this.document.ListStyles.ListStyleNames.Count);
						}
						// listIndex is the key for the next level, so two levels closed in a row
						// in one override go under consecutive keys, for example 0 and then 1.
						this.currentListOverride.GetOverrideLevels().Add(this.listIndex, this.BuildLevelFormat());
						this.listIndex++;
					}
					this.inListBlock = false;
				}
				// Resetting both the reader's and the tokenizer's token type keeps the next token
				// from being read as a continuation of this one.
				this.currentTokenType = RtfTokenType.Unknown;
				this.tokenizer.SetTokenType(RtfTokenType.Unknown);
				if (this.GetTableType() == RtfTableType.ColorTable)
				{
					if (this.controlKeyword == BookmarkStart.b("", 13))
					{
						this.StartNewEntry();
					}
					if (this.bookmarkName == BookmarkStart.b("", 13))
					{
						this.StartNewEntry();
					}
				}
				else if (this.GetTableType() == RtfTableType.FontTable)
				{
					this.RegisterEntry();
				}
				else if (this.GetTableType() == RtfTableType.StyleSheet)
				{
					this.ApplyStyleDefinition();
				}
				else
				{
					this.ProcessText(this.currentText);
				}
			}
			else if (this.currentText.StartsWith(BookmarkStart.b("", 13)) && !(this.currentText == BookmarkStart.b("", 13) && this.ignoreGroup))
			{
				this.currentTokenType = RtfTokenType.ControlWord;
				this.ParseToken();
			}
			else if (this.currentText == BookmarkStart.b("", 13) || this.currentText == BookmarkStart.b("", 13) || this.currentText == string.Empty)
			{
				this.currentTokenType = RtfTokenType.Unknown;
				this.tokenizer.SetTokenType(RtfTokenType.Text);
			}
			else
			{
				// When the previous token matched one of two strings, the token's first character
				// is dropped; a one-character token is kept whole, so it never becomes empty.
				if ((this.bookmarkName2 == BookmarkStart.b("", 13) || this.bookmarkName2 == BookmarkStart.b("", 13))
					&& this.currentText.StartsWith(BookmarkStart.b("", 13)) && this.currentText.Length > 1)
				{
					this.currentText = this.currentText.Substring(1);
				}
				this.ProcessText(this.currentText);
			}

			// bookmarkName2 keeps the previous token for the loop condition and the prefix check
			// above, skipping two strings so that it survives past them.
			if (this.currentText != null && this.currentText != BookmarkStart.b("", 13) && this.currentText != BookmarkStart.b("", 13))
			{
				this.bookmarkName2 = this.currentText;
			}
			// bookmarkName keeps the most recent control word, and the colour-table branch tests
			// it when an entry closes.
			if (this.currentText != null && this.currentTokenType == RtfTokenType.ControlWord && !string.IsNullOrEmpty(this.currentText))
			{
				this.bookmarkName = this.currentText;
			}
			this.currentText = this.tokenizer.ReadNextToken();
			if (this.currentText.Contains(BookmarkStart.b("", 13)))
			{
				this.builder = new FormFieldInfo();
			}
			// These checks look ahead at the token just read, before it is processed, so property
			// mode, anchor locking and overlap are set ahead of its handling; they apply only
			// outside a nested group.
			if (!this.hasNestedGroup
				&& (this.currentText == BookmarkStart.b("", 13)
					|| this.currentText.StartsWith(BookmarkStart.b("", 13))
					|| this.currentText == BookmarkStart.b("", 13)
					|| this.currentText.StartsWith(BookmarkStart.b("", 13))
					|| this.currentText == BookmarkStart.b("", 13)
					|| this.currentText == BookmarkStart.b("", 13)
					|| this.currentText.StartsWith(BookmarkStart.b("", 13))
					|| this.currentText.StartsWith(BookmarkStart.b("", 13))))
			{
				this.tokenizer.SetPropertyMode(true);
				if ((this.currentText.StartsWith(BookmarkStart.b("", 13)) || this.currentText.StartsWith(BookmarkStart.b("", 13))) && this.hasPendingGroup)
				{
					this.layout.IsAnchorLocked = true;
				}
				if (this.currentText.StartsWith(BookmarkStart.b("", 13)))
				{
					this.layout.AllowOverlap = true;
				}
			}
			if ((this.currentText.StartsWith(BookmarkStart.b("", 13)) || this.currentText == BookmarkStart.b("", 13)) && this.hasPendingGroup)
			{
				this.isPictureFlag = true;
			}
		}
		// A table still open at end of input is closed here so that its rows are kept, and header
		// mode is turned off with it.
		if (this.currentTable != null)
		{
			this.EndTable(0);
			this.inHeader = false;
		}
		this.AttachParagraph();
		this.AddSection(this.GetOrCreateSection());
		this.ApplyPageSetup();
		this.document.IsImporting = false;
	}

	/// <summary>
	/// Empty or missing paragraphs are skipped. Otherwise the paragraph goes into currentBody when
	/// one is set and lacks it; in any other case it goes into the section, unless the section
	/// already holds it.
	/// </summary>
	private void AttachParagraph()
	{
		if (currentParagraph == null || currentParagraph.ChildObjects.Count <= 0)
		{
			return;
		}
		if (currentBody != null && !currentBody.Paragraphs.Contains(currentParagraph))
		{
			currentBody.Paragraphs.Add(currentParagraph);
		}
		else if (!GetOrCreateSection().Paragraphs.Contains(currentParagraph))
		{
			GetOrCreateSection().Paragraphs.Add(currentParagraph);
		}
	}

	/// <summary>
	/// The scan compares each stored key with the entry's current key, but the entry is stored
	/// under its trimmed raw name, and only when both the raw name and the key are non-null.
	/// </summary>
	private void RegisterEntry()
	{
		bool found = false;
		hasDeferredState = false;
		foreach (var item in this.elementsByName)
		{
			if (item.Key == this.currentElementRef.GetKey())
			{
				found = true;
			}
		}
		if (!found && this.currentElementRef.GetRawName() != null && this.currentElementRef.GetKey() != null)
		{
			this.currentElementRef.SetKey(this.currentElementRef.GetRawName().Trim());
			this.elementsByName.Add(this.currentElementRef.GetKey(), this.currentElementRef);
		}
	}

	/// <summary>
	/// Keys follow insertion order: with three entries stored, the next one gets key 3. A fresh
	/// RtfColor then collects the next entry's values.
	/// </summary>
	private void StartNewEntry()
	{
		int index = this.cellInfoByIndex.Count;
		this.cellInfoByIndex.Add(index, this.currentCellInfo);
		this.currentCellInfo = new RtfColor();
	}

	/// <summary>
	/// An entry without a name gets a generated prefix-plus-GUID name. An existing style of that
	/// name donates its formats to the current state; otherwise a paragraph or character style is
	/// created. In both cases the style is registered once under currentStyleKey, and the name and
	/// current style are cleared for the next entry.
	/// </summary>
	private void ApplyStyleDefinition()
	{
		if (this.hyperlinkTarget == null || this.hyperlinkTarget.Length == 0)
		{
			this.hyperlinkTarget = BookmarkStart.b("", 6) + Guid.NewGuid().ToString();
		}
		if (this.currentStyle != null)
		{
			this.currentStyle.Name = this.hyperlinkTarget.Trim();
			WelriTec.Documents.Style style = this.document.Styles.FindByName(this.currentStyle.Name);
			if (style != null)
			{
				this.ApplyCharacterFormat(style.CharacterFormat, this.paragraphState);
				if (style is WelriTec.Documents.ParagraphStyle)
				{
					this.CopyParagraphFormat(this.currentParagraph.Format, (style as WelriTec.Documents.ParagraphStyle).ParagraphFormat);
				}
				if (!this.stylesByName.ContainsKey(this.currentStyleKey))
				{
					this.stylesByName.Add(this.currentStyleKey, style);
				}
			}
			else
			{
				if (this.currentStyle is WelriTec.Documents.ParagraphStyle)
				{
					WelriTec.Documents.ParagraphStyle paragraphStyle;
					if (this.currentStyle.Name.ToLower() == BookmarkStart.b("", 6))
					{
						paragraphStyle = new WelriTec.Documents.ParagraphStyle(this.document, BuiltinStyle.Normal);
					}
					else
					{
						paragraphStyle = this.document.AddParagraphStyle(this.currentStyle.Name);
					}
					if (paragraphStyle.BaseStyle != null)
					{
						paragraphStyle.ResolveBaseStyleFormatting();
					}
					if (this.currentStyle.IsCustomStyle)
					{
						paragraphStyle.IsCustomStyle = true;
					}
					this.CopyParagraphFormat(this.currentParagraph.Format, paragraphStyle.ParagraphFormat);
					this.ApplyCharacterFormat(paragraphStyle.CharacterFormat, this.paragraphState);
					if (currentStyle.BaseStyle != null)
					{
						paragraphStyle.ApplyBaseStyle(this.currentStyle.BaseStyle.Name);
					}
				}
				else if (!(this.currentStyle is ConditionalStyle) && this.currentStyle is CharacterStyle2)
				{
					CharacterStyle2 characterStyle = this.document.AddStyle(StyleType.CharacterStyle, this.currentStyle.Name) as CharacterStyle2;
					if (this.currentStyle.IsCustomStyle)
					{
						characterStyle.IsCustomStyle = true;
					}
					this.ApplyCharacterFormat(characterStyle.CharacterFormat, this.paragraphState);
					if (this.currentStyle.BaseStyle != null)
					{
						characterStyle.ApplyBaseStyle(this.currentStyle.BaseStyle.Name);
					}
				}
				if (!this.stylesByName.ContainsKey(this.currentStyleKey))
				{
					this.stylesByName.Add(this.currentStyleKey, this.currentStyle);
				}
			}
		}
		this.hyperlinkTarget = string.Empty;
		this.currentStyle = null;
	}

	/// <summary>
	/// The linear scan uses ordinal, case-sensitive string equality.
	/// </summary>
	private bool StyleNameExists(string name)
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
}
