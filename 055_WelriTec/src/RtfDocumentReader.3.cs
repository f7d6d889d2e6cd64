/*
 * Reads an RTF token stream into the document model. ParseDocument pulls tokens from the tokenizer
 * in one loop and routes each one to a handler: group start or end, list or list-override
 * finishing, colour, font and stylesheet tables, control words, or plain text. The loop's previous
 * token is kept in currentTag and CurrentStyleName so later branches can react to it. After the
 * loop it closes open tables, flushes the last paragraph and section, and finishes the document.
 * IsImporting stays true for the whole run.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal partial class RtfDocumentReader : IDisposable
{
    public void ParseDocument()
    {
        this.document.IsImporting = true;
        this.currentKeyword = this.tokenizer.ReadToken();
        // The loop runs while the group stack is absent or non-empty. After the reader is
        // exhausted, a last non-blank token is still handled once, unless it contains the marker
        // or equals the previous token.
        while ((this.groupStack == null || this.groupStack.Count > 0)
            && (!this.tokenizer.GetReader().IsAtEnd()
                || (!string.IsNullOrEmpty(this.currentKeyword.Trim())
                    && !this.currentKeyword.Contains("\0")
                    && this.currentKeyword != this.currentTag)))
        {
            if (this.currentKeyword == "\0")
            {
                this.lastTokenType = RtfTokenType.GroupStart;
                this.ProcessTokens();
            }
            else if (this.currentKeyword == "\0")
            {
                this.lastTokenType = RtfTokenType.GroupEnd;
                this.ProcessTokens2();
            }
            else if (this.currentKeyword == "\0")
            {
                // Finishes list data gathered since the last marker. A list override is looked up
                // through the key-to-name map, so repeated keys share one override object.
                if (this.hasPendingLists)
                {
                    if (this.GetCurrentTableType() == RtfTableType.ListTable)
                    {
                        this.ApplyListLevel();
                    }
                    else if (this.GetCurrentTableType() == RtfTableType.ListOverrideTable)
                    {
                        if (this.GetListOverrideNames().ContainsKey(this.listOverrideKey))
                        {
                            this.currentListOverride = this.document.ListOverrides.FindByName(this.GetListOverrideNames()[this.listOverrideKey]);
                        }
                        else
                        {
                            this.currentListOverride = new RtfListOverride(this.document);
                            // The ListId comes from the second piece of the split key. int.Parse
                            // throws on a non-numeric piece, and the index throws if the split
                            // yields fewer than two pieces.
                            string[] parts = this.SplitFontEntries(this.listOverrideKey);
                            this.currentListOverride.ListId = int.Parse(parts[1]);
                            // A fresh Guid keeps each generated override name distinct. The map
                            // then ties the key to that name for later lookups.
                            this.currentListOverride.Name = "\0" + Guid.NewGuid();
                            this.GetListOverrideNames().Add(this.listOverrideKey, this.currentListOverride.Name);
                            this.document.ListOverrides.Add(this.currentListOverride);
                        }
                        // Levels are keyed by a running index. For example, three levels under one
                        // override get keys 0, 1 and 2.
                        this.currentListOverride.GetLevels().Add(this.listOverrideIndex, this.CreateOverrideLevel());
                        this.listOverrideIndex++;
                    }
                    this.hasPendingLists = false;
                }
                this.lastTokenType = RtfTokenType.Unknown;
                this.tokenizer.SetTokenType(RtfTokenType.Unknown);
                // Inside the colour table, each check that passes stores the colour built so far
                // and starts a new one. If both pass, two entries are stored.
                if (this.GetCurrentTableType() == RtfTableType.ColorTable)
                {
                    if (this.controlWord == "\0")
                        this.StoreListLevel();
                    if (this.CurrentStyleName == "\0")
                        this.StoreListLevel();
                }
                else if (this.GetCurrentTableType() == RtfTableType.FontTable)
                {
                    this.RegisterListEntry();
                }
                else if (this.GetCurrentTableType() == RtfTableType.StyleSheet)
                {
                    this.ApplyParagraphStyle();
                }
                else
                {
                    this.ProcessTextToken(this.currentKeyword);
                }
            }
            else if (this.currentKeyword.StartsWith("\0") && (this.currentKeyword != "\0" || !this.isDocumentOpen))
            {
                this.lastTokenType = RtfTokenType.ControlWord;
                this.ParseLine();
            }
            else if (this.currentKeyword == "\0" || this.currentKeyword == "\0" || this.currentKeyword == string.Empty)
            {
                this.lastTokenType = RtfTokenType.Unknown;
                this.tokenizer.SetTokenType(RtfTokenType.Text);
            }
            else
            {
                // The leading character is dropped only when the token has more than one
                // character, so a one-character token is passed on whole.
                if ((this.currentTag == "\0" || this.currentTag == "\0")
                    && this.currentKeyword.StartsWith("\0")
                    && this.currentKeyword.Length > 1)
                {
                    this.currentKeyword = this.currentKeyword.Substring(1);
                }
                this.ProcessTextToken(this.currentKeyword);
            }

            // Remembers the token for the next pass. The loop's exit test and the stripping rule
            // above both compare against it.
            if (this.currentKeyword != null && this.currentKeyword != "\0" && this.currentKeyword != "\0")
                this.currentTag = this.currentKeyword;
            // Keeps the most recent control word, which the colour-table branch checks on the next
            // marker.
            if (this.currentKeyword != null && this.lastTokenType == RtfTokenType.ControlWord && this.currentKeyword != "\0")
                this.CurrentStyleName = this.currentKeyword;

            this.currentKeyword = this.tokenizer.ReadToken();
            if (this.currentKeyword.Contains("\0"))
                this.currentStyleRecord = new NameCounter();

            // Outside the info block, certain tokens make the tokenizer skip the group that
            // follows. They can also mark the current picture as visible or locked.
            if (!this.isInfoBlock)
            {
                if (this.currentKeyword == "\0"
                    || this.currentKeyword.StartsWith("\0")
                    || this.currentKeyword == "\0"
                    || this.currentKeyword.StartsWith("\0")
                    || this.currentKeyword == "\0"
                    || this.currentKeyword == "\0"
                    || this.currentKeyword.StartsWith("\0")
                    || this.currentKeyword.StartsWith("\0"))
                {
                    this.tokenizer.SetSkipGroup(true);
                    if ((this.currentKeyword.StartsWith("\0") || this.currentKeyword.StartsWith("\0")) && this.hasPendingLevel)
                        this.currentPicture.Visible = true;
                    if (this.currentKeyword.StartsWith("\0"))
                        this.currentPicture.Locked = true;
                }
            }

            if ((this.currentKeyword.StartsWith("\0") || this.currentKeyword == "\0") && this.hasPendingLevel)
                this.hasPendingPicture = true;
        }

        // Open tables are closed down to level 0 before the final paragraph is flushed, so table
        // content is not left dangling.
        if (this.currentTable != null)
        {
            this.CloseOpenTables(0);
            this.inStyleSheet = false;
        }
        // The paragraph is added before the section, so the section is added with its last
        // paragraph already in place.
        this.AddParagraphToBody();
        this.AddSection(this.GetCurrentSection());
        this.CompleteDocument();
        this.document.IsImporting = false;
    }

    private void AddParagraphToBody()
    {
        // Null or empty paragraphs are never stored.
        if (this.currentParagraph == null)
            return;
        if (this.currentParagraph.ChildObjects.Count <= 0)
            return;
        // The current body takes precedence. If the body already holds the paragraph, the code
        // still goes on to the section check.
        if (this.currentBody != null && !this.currentBody.Paragraphs.Contains(this.currentParagraph))
        {
            this.currentBody.Paragraphs.Add(this.currentParagraph);
            return;
        }
        if (!this.GetCurrentSection().Paragraphs.Contains(this.currentParagraph))
            this.GetCurrentSection().Paragraphs.Add(this.currentParagraph);
    }

    private void RegisterListEntry()
    {
        // The duplicate scan compares against the font's key as it stands, before that key is
        // replaced by the trimmed name.
        bool found = false;
        this.isFirstList = false;
        foreach (KeyValuePair<string, FontDefinition> entry in this.styleEntries)
        {
            if (entry.Key == this.currentFont.GetKey())
                found = true;
        }
        // Fonts without a name or key are dropped silently.
        if (found || this.currentFont.GetName() == null || this.currentFont.GetKey() == null)
            return;
        this.currentFont.SetKey(this.currentFont.GetName().Trim());
        this.styleEntries.Add(this.currentFont.GetKey(), this.currentFont);
    }

    private void StoreListLevel()
    {
        // Keys follow the entry count, so colours are numbered 0, 1, 2 in the order they are
        // stored.
        int index = this.listEntries.Count;
        this.listEntries.Add(index, this.columnSettings);
        // A new RtfColor is started so the next colour's parts do not build on the stored one.
        this.columnSettings = new RtfColor();
    }

    private void ApplyParagraphStyle()
    {
        // A style without a name gets an underscore plus a Guid, so it can still be found by name.
        if (string.IsNullOrEmpty(this.footnoteText))
            this.footnoteText = "_" + Guid.NewGuid().ToString();

        if (this.currentStyle != null)
        {
            this.currentStyle.Name = this.footnoteText;
            Style existing = this.document.Styles.FindByName(this.currentStyle.Name);
            // When a style of that name already exists, the parsed formats are applied to it and
            // no new style is added.
            if (existing != null)
            {
                this.ApplyCharacterStyle(existing.CharacterFormat, this.characterStyle);
                if (existing is ParagraphStyle)
                    this.CopyParagraphFormat(this.currentParagraph.Format, (existing as ParagraphStyle).ParagraphFormat);
            }
            else
            {
                if (this.currentStyle is ParagraphStyle)
                {
                    this.CopyParagraphFormat(this.currentParagraph.Format, (this.currentStyle as ParagraphStyle).ParagraphFormat);
                    IParagraphStyle paragraphStyle = this.document.AddParagraphStyle(this.currentStyle.Name);
                    this.ApplyCharacterStyle(paragraphStyle.CharacterFormat, this.characterStyle);
                }
                else if (!((object)this.currentStyle is TableStyleDefinition) && (object)this.currentStyle is DocCharacterStyle)
                {
                    IStyle style = this.document.AddStyle(StyleType.CharacterStyle, this.currentStyle.Name);
                    this.ApplyCharacterStyle(((object)style as DocCharacterStyle).CharacterFormat, this.characterStyle);
                }
                // Only the first style seen for a given key is kept in the map.
                if (!this.styles.ContainsKey(this.styleKey))
                    this.styles.Add(this.styleKey, this.currentStyle);
            }
        }

        // Clearing the name and the style lets the next stylesheet entry start empty.
        this.footnoteText = string.Empty;
        this.currentStyle = null;
    }

    private bool HasStyleNamed(string name)
    {
        // A linear scan with an exact, case-sensitive comparison. An empty style collection
        // returns false.
        foreach (Style style in this.document.Styles)
        {
            if (style.Name == name)
                return true;
        }
        return false;
    }
}
