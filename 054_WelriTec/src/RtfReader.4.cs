/*
 * Handles one RTF control-word token and the opening of a group. ParseToken takes the raw token in
 * currentText and picks a tokenizer mode. It may split trailing text off into a remainder, then
 * strips the leading character and splits the rest with SplitFontFields into a keyword, a
 * parameter and trailing text. It passes these to HandleControlWord and sends any leftover text to
 * ProcessText. BeginGroup saves the reader's current flags, formats, nesting level and code page
 * on per-group stacks, and idx, one of those stacks, also supplies the text offset that ParseToken
 * uses.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfReader : IDisposable
{
    #region 处理Rtf内容
    private void ParseToken()
    {
        // Text split off here is processed only after the control word itself has been handled.
        string remainder = string.Empty;
        this.hasPendingBreak = false;
        tokenizer.SwitchMode(RtfTokenType.ControlWord);

        // Outside a table, a second character of an apostrophe or tilde (RTF's hex-escaped
        // character and nonbreaking space) makes the token be read as text, with no splitting or
        // trimming.
        if (GetTableType() == RtfTableType.None && currentText.Length > 1
            && (currentText[1] == '\'' || currentText[1] == '~'))
        {
            tokenizer.SwitchMode(RtfTokenType.Text);
            if (ids && isSkipping)
                isSkipping = false;
        }
        else
        {
            // When the token ends with the marker, only trailing question marks are removed and
            // nothing is moved into remainder.
            if (currentText.EndsWith(BookmarkStart.b("", 19)))
            {
                this.currentText = currentText.TrimEnd('?');

                if (currentText.StartsWith(BookmarkStart.b("", 19)))
                    this.isFieldText = true;
            }
            else if (currentText.Contains(BookmarkStart.b("", 19)))
            {
                // Everything from the first marker onward goes to remainder and is processed after
                // the control word, while currentText keeps only what precedes it.
                remainder = currentText.Substring(currentText.IndexOf(BookmarkStart.b("", 19)));
                this.currentText = currentText.Substring(0, currentText.IndexOf(BookmarkStart.b("", 19)));
                if (currentText.StartsWith(BookmarkStart.b("", 19)) && remainder.StartsWith(BookmarkStart.b("", 19)))
                {
                    this.isFieldText = true;
                    // When both parts start with the marker, isFieldText is set and the first
                    // character of remainder is dropped.
                    remainder = remainder.Substring(1);
                }
            }
            else if (currentText.Contains(BookmarkStart.b("", 19)))
            {
                string[] words = currentText.Split(new char[] { ' ' }, StringSplitOptions.None);
                int pos = -1;
                if (words.Length == 2 && !string.IsNullOrEmpty(words[1].Trim()))
                {
                    pos = words[0].Length + 1;
                }
                else if (words.Length > 2)
                {
                    if (!string.IsNullOrEmpty(words[1].Trim()))
                        pos = words[0].Length + 1;
                    else
                        pos = words[0].Length + words[1].Length + 1;
                }
                if (pos > 0)
                {
                    remainder = currentText.Substring(pos);
                    this.currentText = currentText.Substring(0, pos);
                }
            }
            // Whitespace is trimmed only on this path, so text-mode tokens keep their spacing.
            this.currentText = currentText.Trim();
        }

        // This removes the leading control character on both paths, so currentText must hold at
        // least one character here.
        currentText = currentText.Substring(1);

        if (currentText == BookmarkStart.b("", 19) || currentText == BookmarkStart.b("", 19)
            || currentText == BookmarkStart.b("", 19))
        {
            // These keywords are also passed straight to ProcessText before normal handling.
            ProcessText(currentText);
        }

        if (currentText == BookmarkStart.b("", 19))
        {
            // The marker is pushed only on the transition into skip mode, so a repeated keyword
            // does not stack duplicate entries.
            if (!isSkipping)
                colorNameStack.Push(BookmarkStart.b("", 19));
            isSkipping = true;
        }

        // The result is used below as keyword at index 0, parameter at index 1 and trailing text
        // at index 2.
        var keyValuePair = SplitFontFields(currentText);
        if (currentText == BookmarkStart.b("", 19))
        {
            GetAttributes()[BookmarkStart.b("", 19)] = string.Empty;
            tokenizer.SwitchMode(false);
        }
        // The keyword and parameter are handled first and then kept in fields for later tokens.
        HandleControlWord(currentText, keyValuePair[0], keyValuePair[1]);
        this.controlKeyword = keyValuePair[0];
        this.charCodeText = keyValuePair[1];

        if (!string.IsNullOrEmpty(remainder))
        {
            // The first fieldIndex characters of the remainder are dropped before it is processed.
            remainder = remainder.Substring(fieldIndex);
            ProcessText(remainder);
        }

        if (string.IsNullOrEmpty(keyValuePair[2]))
            return;
        if (keyValuePair[0].StartsWith(BookmarkStart.b("", 19)))
            return;

        if (keyValuePair[0] == BookmarkStart.b("", 19))
        {
            // fieldIndex comes from the top of idx, which holds the nesting level pushed by
            // BeginGroup. With isFieldText set and a top of 3, the trailing text is processed from
            // offset 2. The flag is then cleared, so the adjustment applies only once.
            if (idx.Count > 0)
                fieldIndex = idx.Peek();
            if (isFieldText)
            {
                fieldIndex--;
                isFieldText = false;
            }
            string text = keyValuePair[2].Substring(fieldIndex);
            ProcessText(text);
            return;
        }

        // Trailing text after keywords with these prefixes is discarded.
        if (currentText.StartsWith(BookmarkStart.b("", 19)) || currentText.StartsWith(BookmarkStart.b("", 19))
            || currentText.StartsWith(BookmarkStart.b("", 19)) || currentText.StartsWith(BookmarkStart.b("", 19)))
            return;

        ProcessText(keyValuePair[2]);
    }

    /// <summary>
    /// Reports whether table, list-item, field-result or drawing context is active; BeginGroup uses
    /// it to decide whether to push onto pendingNames.
    /// </summary>
    private bool InTableContext()
    {
        if (GetTableType() != RtfTableType.None)
            return true;
        if (this.inListItem || this.inFieldResult || inDrawing)
            return true;
        return false;
    }

    private void BeginGroup()
    {
        // A pending section break inside an open table outside a header closes the table before
        // any state is saved for the new group.
        if (currentTable != null && !inHeader && isPendingSectionBreak)
        {
            this.EndTable(0);
            this.isPendingSectionBreak = false;
        }

        if (this.inHyperlink && GetTableType() == RtfTableType.None)
            this.pendingNames.Push(BookmarkStart.b("", 9));

        // These stacks are pushed only when they are already non-empty, so they grow only after
        // something else has seeded them.
        if (this.savedFlagStack.Count > 0)
            this.savedFlagStack.Push(false);

        if (this.encodedTextStack == null)
            this.encodedTextStack = new Stack<string>();

        if (this.boolStack != null && this.boolStack.Count > 0)
            this.boolStack.Push(true);

        // These three are pushed on every group, with a fresh clone of the cell border map each
        // time.
        this.encodedTextStack.Push(BookmarkStart.b("", 9));
        this.cellBordersStack.Push(this.CloneStyleMap(this.cellBorders));
        this.lineBreakStack.Push(this.lineBreakClear);

        if (this.fontNameStack != null && this.fontNameStack.Count > 0)
            this.fontNameStack.Push(BookmarkStart.b("", 9));

        if (this.borderNameStack == null)
            this.borderNameStack = new Stack<string>();
        if (this.isFirstParagraph2 && this.isOleData && this.borderNameStack != null)
            this.borderNameStack.Push(BookmarkStart.b("", 9));

        if (this.listLevelStack == null)
            this.listLevelStack = new Stack<string>();
        if (this.isFirstParagraph2 && this.listLevelStack != null)
            this.listLevelStack.Push(BookmarkStart.b("", 9));

        if (this.fontTableStack == null)
            this.fontTableStack = new Stack<string>();
        if (this.inFrame && this.fontTableStack != null)
            this.fontTableStack.Push(BookmarkStart.b("", 9));

        if (this.fieldInstructions != null)
            this.fieldInstructions.Push(BookmarkStart.b("", 9));

        tokenizer.SwitchMode(RtfTokenType.GroupStart);
        // idx records the nesting level at group start, and the code page is saved as 0 when no
        // encoding is set.
        this.idx.Push(this.nestingLevel);
        this.codePageStack.Push(this.codePageEncoding == null ? 0 : this.codePageEncoding.CodePage);

        if (this.InTableContext())
            this.pendingNames.Push(BookmarkStart.b("", 9));

        if (this.hasPendingGroup)
            this.pendingValues.Push(BookmarkStart.b("", 9));

        if (this.isImageTypeSet)
            this.bookmarkStack2.Push(BookmarkStart.b("", 9));

        if (this.isSkipping)
            this.colorNameStack.Push(BookmarkStart.b("", 9));

        if (this.hasColumnLayout || this.hasRowBreak)
            this.fieldStack.Push(BookmarkStart.b("", 9));

        if (this.inPicture)
            this.footnoteTextStack.Push(BookmarkStart.b("", 9));

        if (this.ignoreGroup)
        {
            // Peek needs ansiCodeStack to be non-empty whenever ignoreGroup is set. A paragraph
            // state clone goes to nodeStack only when the top entry is the marker.
            if (this.ansiCodeStack.Peek() == BookmarkStart.b("", 9))
                this.nodeStack.Push(this.paragraphState.Clone2());
            this.ansiCodeStack.Push(BookmarkStart.b("", 9));
        }

        if (this.bookmarkPushed)
            this.bookmarkStack.Push(BookmarkStart.b("", 9));

        if (this.isHidden)
            this.commentStack.Push(BookmarkStart.b("", 9));

        if (this.hasNestedGroup)
            this.hyperlinkStack.Push(BookmarkStart.b("", 9));

        if (this.inFootnoteBody)
            this.bookmarkStack3.Push(BookmarkStart.b("", 9));

        // cellStateStack receives a paragraph state clone only for groups that are not ignored.
        if (!this.ignoreGroup)
            this.cellStateStack.Push(this.paragraphState.Clone2());

        this.propertyStack.Push(new Dictionary<string, object>());

        // paragraphFormatStack gets exactly one entry per group: a new format filled from the
        // current paragraph's format, or null when there is no paragraph.
        if (this.currentParagraph != null)
        {
            var format = new ParagraphFormat(this.document);
            format.ImportContainer(this.currentParagraph.Format);
            format.CopyFormat(this.currentParagraph.Format);
            this.paragraphFormatStack.Push(format);
        }
        else
        {
            this.paragraphFormatStack.Push(null);
        }
    }
    #endregion
}
