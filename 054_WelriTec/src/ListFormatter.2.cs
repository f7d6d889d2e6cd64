/*
 * Reads text runs from the tokenizer one at a time and sorts each into a group start, a group end,
 * a control word, a skipped run or plain text by comparing it with fixed tokens. A group end
 * commits whatever the current table state (from wfv()) was collecting: a list level or list
 * override, a colour entry, a font scope or a style. CurrentMarker and currentKey carry the
 * previous run into the next pass. After the loop it closes any open table, attaches the last
 * paragraph, clears headers and footers of wfo() and applies page setup. document.bdf stays true
 * for the whole parse.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal partial class ListFormatter : IDisposable
{
	public void ParseDocument()
	{
		this.document.bdf = true;
		this.document.Settings.zfz = true;
		this.document.Settings.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
		this.currentText = this.tokenizer.ReadTextRun();
		// Runs until the group stack, if one exists, is empty. After end of stream it keeps going
		// only while a buffered run is non-blank, lacks one fixed token and differs from the
		// previous marker, so a repeated run ends the loop instead of spinning.
		while ((this.groupStack3 == null || this.groupStack3.Count > 0)
			&& (!this.tokenizer.Reader.EndOfStream
				|| (this.tokenizer.Reader.EndOfStream
					&& !string.IsNullOrEmpty(this.currentText.Trim())
					&& !this.currentText.Contains(WelriTec.BookmarkStart.b("譿", 15))
					&& this.currentText != this.CurrentMarker)))
		{
			if (this.currentText == WelriTec.BookmarkStart.b("譿", 15))
			{
				this.currentTokenType = RtfTokenType.GroupStart;
				this.PushParagraphState();
			}
			else if (this.currentText == WelriTec.BookmarkStart.b("譿", 15))
			{
				this.currentTokenType = RtfTokenType.GroupEnd;
				this.ParseRtfContent();
			}
			else if (this.currentText == WelriTec.BookmarkStart.b("譿", 15))
			{
				if (this.isCollectingLists)
				{
					if (this.wfv() == FormFieldState.ListTable)
					{
						this.ParseListLevelText();
					}
					else if (this.wfv() == FormFieldState.ListOverrideTable)
					{
						// wgc() maps a style id to an override name, so later levels for the same
						// id land on the same override instead of creating another.
						if (this.wgc().ContainsKey(this.currentStyleId))
						{
							this.vxu = this.document.ListOverrides.FindByName(this.wgc()[this.currentStyleId]);
						}
						else
						{
							this.vxu = new ListOverride(this.document);
							this.SplitFieldArguments(this.currentStyleId);
							this.vxu.Name = WelriTec.BookmarkStart.b("譿", 15) + Guid.NewGuid().ToString();
							this.wgc().Add(this.currentStyleId, this.vxu.Name);
							this.document.ListOverrides.Add(this.vxu);
							// The new override points at the list style index equal to the current
							// count of list style names; with four names it gets index 4.
							this.vxu.SetListStyleIndex(this.document.ListStyles.ListStyleNames.Count);
						}
						// listIndex advances after each level, so successive levels fill
						// consecutive slots of the override.
						this.vxu.GetLevels().SetLevel(this.listIndex, this.BuildLevelOverride());
						this.listIndex++;
					}
					this.isCollectingLists = false;
				}
				// Both the parser and the tokenizer reset to Unknown, so the next run is
				// classified afresh.
				this.currentTokenType = RtfTokenType.Unknown;
				this.tokenizer.TokenType = RtfTokenType.Unknown;
				if (this.wfv() == FormFieldState.ColorTable)
				{
					// The entry is flushed when the control name or the last control word matches
					// the token.
					if (this.controlName == WelriTec.BookmarkStart.b("譿", 15))
					{
						this.FlushListEntry();
					}
					if (this.currentKey == WelriTec.BookmarkStart.b("譿", 15))
					{
						this.FlushListEntry();
					}
				}
				else if (this.wfv() == FormFieldState.FontTable)
				{
					this.CollectStyleEntries();
				}
				else if (this.wfv() == FormFieldState.StyleSheet)
				{
					this.ApplyParagraphStyle();
				}
				else
				{
					this.ProcessToken(this.currentText);
				}
			}
			else if (this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15))
				&& (this.currentText != WelriTec.BookmarkStart.b("譿", 15) || !this.inTable2))
			{
				this.currentTokenType = RtfTokenType.ControlWord;
				this.ParseControlWord();
			}
			else if (this.currentText == WelriTec.BookmarkStart.b("譿", 15)
				|| this.currentText == WelriTec.BookmarkStart.b("譿", 15)
				|| this.currentText == string.Empty)
			{
				this.currentTokenType = RtfTokenType.Unknown;
				this.tokenizer.TokenType = RtfTokenType.Text;
			}
			else
			{
				// Drops the first character only when the previous marker was one of two tokens
				// and the run is longer than one character; a five-character run becomes its last
				// four.
				if ((this.CurrentMarker == WelriTec.BookmarkStart.b("譿", 15) || this.CurrentMarker == WelriTec.BookmarkStart.b("譿", 15))
					&& this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15))
					&& this.currentText.Length > 1)
				{
					this.currentText = this.currentText.Substring(1);
				}
				this.ProcessToken(this.currentText);
			}

			// These two tokens never become the marker, so the loop's end-of-stream check compares
			// against the last other run.
			if (this.currentText != null
				&& this.currentText != WelriTec.BookmarkStart.b("譿", 15)
				&& this.currentText != WelriTec.BookmarkStart.b("譿", 15))
			{
				this.CurrentMarker = this.currentText;
			}
			if (this.currentTokenType == RtfTokenType.ControlWord && !string.IsNullOrEmpty(this.currentText))
			{
				this.currentKey = this.currentText;
			}
			// The next run is read here, so the checks below look ahead at it before it is
			// dispatched.
			this.currentText = this.tokenizer.ReadTextRun();
			if (this.currentText.Contains(WelriTec.BookmarkStart.b("譿", 15)))
			{
				this.fieldContext = new ElementSink();
			}
			// Unless suppressed, any of these look-ahead runs marks the tokenizer finished; two of
			// them also set listState flags while an entry is pending.
			if (!this.IsSuppressed
				&& (this.currentText == WelriTec.BookmarkStart.b("譿", 15)
					|| this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15))
					|| this.currentText == WelriTec.BookmarkStart.b("譿", 15)
					|| this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15))
					|| this.currentText == WelriTec.BookmarkStart.b("譿", 15)
					|| this.currentText == WelriTec.BookmarkStart.b("譿", 15)
					|| this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15))
					|| this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15))))
			{
				this.tokenizer.Finished = true;
				if ((this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15)) || this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15)))
					&& this.hasPendingEntry)
				{
					this.listState.wkn = true;
				}
				if (this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15)))
				{
					this.listState.wko = true;
				}
			}
			if ((this.currentText.StartsWith(WelriTec.BookmarkStart.b("譿", 15)) || this.currentText == WelriTec.BookmarkStart.b("譿", 15))
				&& this.hasPendingEntry)
			{
				this.isListPending = true;
			}
		}
		// An open table is closed from level 0 so nested levels are ended before the final
		// paragraph is attached.
		if (this.currentTable != null)
		{
			this.EndTableLevel(0);
			this.inTable = false;
		}
		this.AddParagraphToBody();
		this.ClearHeadersFooters(this.wfo());
		this.ApplyPageSetup();
		this.document.bdf = false;
	}

	/// <summary>
	/// Null or childless paragraphs are dropped. currentBody takes the paragraph first and wfo()
	/// only when that body is null or already holds it. The Contains checks keep a paragraph from
	/// being added twice.
	/// </summary>
	private void AddParagraphToBody()
	{
		if (this.currentParagraph == null || this.currentParagraph.ChildObjects.Count <= 0)
		{
			return;
		}
		if (this.currentBody != null && !this.currentBody.Paragraphs.Contains(this.currentParagraph))
		{
			this.currentBody.Paragraphs.Add(this.currentParagraph);
			return;
		}
		if (!this.wfo().Paragraphs.Contains(this.currentParagraph))
		{
			this.wfo().Paragraphs.Add(this.currentParagraph);
		}
	}

	private void CollectStyleEntries()
	{
		bool flag = false;
		this.hasNumbering = false;
		// The scan matches keys exactly, so it finds the same entries ContainsKey would; the flag
		// guards the Add below, which would throw on a duplicate key.
		using (Dictionary<string, FontEntry2>.Enumerator enumerator = this.NamedScopes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, FontEntry2> current = enumerator.Current;
				if (current.Key == this.CurrentScope.wms())
				{
					flag = true;
				}
			}
		}
		// The scope is stored only if its name is new and both wmq() and wms() are non-null; wmr()
		// receives the trimmed wmq() value first.
		if (!flag && this.CurrentScope.wmq() != null && this.CurrentScope.wms() != null)
		{
			this.CurrentScope.wmr(this.CurrentScope.wmq().Trim());
			this.NamedScopes.Add(this.CurrentScope.wms(), this.CurrentScope);
		}
	}

	private void FlushListEntry()
	{
		// The key is the count before adding, so with three entries stored the new one gets key 3.
		int index = this.IndexedScopes.Count;
		this.IndexedScopes.Add(index, this.CurrentGroup);
		// A fresh colour object starts the next entry so later runs don't modify the stored one.
		this.CurrentGroup = new RtfColor();
	}

	private void ApplyParagraphStyle()
	{
		// An empty or missing name gets a fixed prefix plus a GUID, so each unnamed style still
		// gets a distinct name.
		if (this.generatedStyleName == null || this.generatedStyleName.Length == 0)
		{
			this.generatedStyleName = WelriTec.BookmarkStart.b("", 10) + Guid.NewGuid().ToString();
		}
		if (this.currentStyle != null)
		{
			this.currentStyle.Name = this.generatedStyleName.Trim();
			WelriTec.Documents.Style style = this.document.Styles.FindByName(this.currentStyle.Name);
			// An existing style of that name is reused: its formats are passed with activeBlock
			// and the current paragraph format to the copy helpers, and it is recorded under
			// styleKey.
			if (style != null)
			{
				this.ApplyCharacterFormat(style.CharacterFormat, this.activeBlock);
				if (style is WelriTec.Documents.ParagraphStyle)
				{
					this.CopyParagraphFormat(this.currentParagraph.Format, (style as WelriTec.Documents.ParagraphStyle).ParagraphFormat);
				}
				if (!this.styles.ContainsKey(this.styleKey))
				{
					this.styles.Add(this.styleKey, style);
				}
			}
			else
			{
				if (this.currentStyle is WelriTec.Documents.ParagraphStyle)
				{
					ParagraphStyle style2;
					// The name is lowercased before this comparison, so matching here ignores
					// case.
					if (this.currentStyle.Name.ToLower() == WelriTec.BookmarkStart.b("", 10))
					{
						style2 = new WelriTec.Documents.ParagraphStyle(this.document, BuiltinStyle.Normal);
					}
					else
					{
						style2 = this.document.AddParagraphStyle(this.currentStyle.Name);
					}
					// The base style is reset and then reapplied by name from the parsed style, so
					// the new style links only to the base named in the parsed style.
					if (style2.BaseStyle != null)
					{
						style2.ResetBaseStyle();
					}
					if (this.currentStyle.IsCustomStyle)
					{
						style2.IsCustomStyle = true;
					}
					this.CopyParagraphFormat(this.currentParagraph.Format, style2.ParagraphFormat);
					this.ApplyCharacterFormat(style2.CharacterFormat, this.activeBlock);
					if (this.currentStyle.BaseStyle != null)
					{
						style2.ApplyBaseStyle(this.currentStyle.BaseStyle.Name);
					}
				}
				else if (!(this.currentStyle is TableStyle2) && this.currentStyle is CharacterStyle2)
				{
					CharacterStyle2 characterStyle = this.document.CreateStyle(StyleType.CharacterStyle, this.currentStyle.Name) as CharacterStyle2;
					if (this.currentStyle.IsCustomStyle)
					{
						characterStyle.IsCustomStyle = true;
					}
					this.ApplyCharacterFormat(characterStyle.CharacterFormat, this.activeBlock);
					if (this.currentStyle.BaseStyle != null)
					{
						characterStyle.ApplyBaseStyle(this.currentStyle.BaseStyle.Name);
					}
				}
				// The first style stored under a styleKey wins; later ones with the same key are
				// not recorded.
				if (!this.styles.ContainsKey(this.styleKey))
				{
					this.styles.Add(this.styleKey, this.currentStyle);
				}
			}
		}
		// Both are cleared so the next style group starts with no name and no style.
		this.generatedStyleName = string.Empty;
		this.currentStyle = null;
	}

	/// <summary>
	/// Linear scan with case-sensitive string equality; true on the first match.
	/// </summary>
	private bool HasStyleNamed(string name)
	{
		foreach (WelriTec.Documents.Style current in this.document.Styles)
		{
			if (current.Name == name)
			{
				return true;
			}
		}
		return false;
	}
}
