/*
 * Handles one RTF control token and the opening of a group for the reader. ProcessToken normalises
 * currentText, may split trailing text off into a remainder, and passes the word and its parts to
 * SplitFontList and ProcessFieldCode. It then sends leftover text to ProcessText, sometimes
 * cutting off as many leading characters as the saved group depth. PushParagraphState marks a
 * group start. It saves depth, code page, context, attributes, list levels, current format and
 * paragraph format on parallel stacks, and pushes a marker onto each conditional stack whose flag
 * is set. Both methods share currentDepth, depthStack, skipNext and inParagraph.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Handles currentText as a control token. The text is split at most once, either at a marker
    /// or after its first space-separated word. The tail is kept in remainder and given to
    /// ProcessText only after the word itself has been handled.
    /// </summary>
    private void ProcessToken()
    {
        string[] array;
        string remainder = string.Empty;
        this.hasContent = false;
        // Defaults to control-word type; only the escaped-character case below switches it to
        // text.
        this.tokenizer.TokenType = RtfTokenType.ControlWord;
        // An apostrophe or tilde as the second character marks an escaped character rather than a
        // word. It is treated as text and, inside a text run, clears the paragraph flag.
        if (this.ReadNextToken() == ShapeKind.NeedGetNextToken && this.currentText.Length > 1 && (this.currentText[1] == '\'' || this.currentText[1] == '~'))
        {
            this.tokenizer.TokenType = RtfTokenType.Text;
            if (this.inTextRun && this.inParagraph)
            {
                this.inParagraph = false;
            }
        }
        else
        {
            if (this.currentText.EndsWith(BookmarkStart.b("摚", 0)))
            {
                // Trailing question marks are removed before the prefix check; skipNext later
                // reduces the depth-based trim by one.
                this.currentText = this.currentText.TrimEnd('?');
                if (this.currentText.StartsWith(BookmarkStart.b("ݚ⡜", 0)))
                {
                    this.skipNext = true;
                }
            }
            else if (this.currentText.Contains(BookmarkStart.b("摚", 0)))
            {
                // Split at the first marker: the marker and everything after it go to remainder,
                // and the part before stays as the token.
                remainder = this.currentText.Substring(this.currentText.IndexOf(BookmarkStart.b("摚", 0)));
                this.currentText = this.currentText.Substring(0, this.currentText.IndexOf(BookmarkStart.b("摚", 0)));
                if (this.currentText.StartsWith(BookmarkStart.b("ݚ⡜", 0)) && remainder.StartsWith(BookmarkStart.b("摚", 0)))
                {
                    this.skipNext = true;
                    remainder = remainder.Substring(1);
                }
            }
            else if (this.currentText.Contains(BookmarkStart.b("筚", 0)))
            {
                // Split on single spaces, so consecutive spaces give empty parts.
                array = this.currentText.Split(new char[]
                {
                    ' '
                });
                // num is the cut position after the first word. With parts "\ab","cd" it is 3 + 1
                // = 4 and remainder becomes "cd". With parts "\ab","","cd" it is 3 + 0 + 1 = 4 and
                // remainder becomes " cd". A single part, or two parts with a blank second, leaves
                // num at -1, so nothing is split.
                int num = -1;
                if (array.Length == 2 && !string.IsNullOrEmpty(array[1].Trim()))
                {
                    num = array[0].Length + 1;
                }
                else if (array.Length > 2)
                {
                    if (string.IsNullOrEmpty(array[1].Trim()))
                    {
                        num = array[0].Length + array[1].Length + 1;
                    }
                    else
                    {
                        num = array[0].Length + 1;
                    }
                }
                if (num > 0)
                {
                    remainder = this.currentText.Substring(num);
                    this.currentText = this.currentText.Substring(0, num);
                }
            }
            // Trim runs only on this path, so an escaped-character token keeps any surrounding
            // spaces.
            this.currentText = this.currentText.Trim();
        }
        // Removes the first character; every comparison below expects it to be gone.
        this.currentText = this.currentText.Substring(1);
        if (this.currentText == BookmarkStart.b("ݚ", 0) || this.currentText == BookmarkStart.b("⁚", 0) || this.currentText == BookmarkStart.b("♚", 0))
        {
            this.ProcessText(this.currentText);
        }
        if (this.currentText == BookmarkStart.b("煚", 0))
        {
            // fieldStack gets an entry only when inParagraph turns on, so repeats while it is
            // already set add nothing.
            if (!this.inParagraph)
            {
                this.fieldStack.Push(BookmarkStart.b("⁚", 0));
            }
            this.inParagraph = true;
        }
        // The result is indexed up to 2, so SplitFontList must return at least three parts. Part 0
        // becomes lastText, part 1 becomes charCodeText, and part 2 is trailing text.
        array = this.SplitFontList(this.currentText);
        if (this.currentText == BookmarkStart.b("⭚㑜㱞ᕠ", 0))
        {
            // Records this token in the property table with an empty value and clears the
            // tokenizer's start flag.
            this.GetPropertyTable()[BookmarkStart.b("⭚㑜㱞ᕠ", 0)] = string.Empty;
            this.tokenizer.AtStart = false;
        }
        this.ProcessFieldCode(this.currentText, array[0], array[1]);
        this.lastText = array[0];
        this.charCodeText = array[1];
        if (!string.IsNullOrEmpty(remainder))
        {
            // The first currentDepth characters are cut off before output; remainder must be at
            // least that long or Substring throws.
            remainder = remainder.Substring(this.currentDepth);
            this.ProcessText(remainder);
        }
        // Stops when there is no trailing text or the word starts with this marker.
        if (string.IsNullOrEmpty(array[2]) || array[0].StartsWith(BookmarkStart.b("籚", 0)))
        {
            return;
        }
        if (array[0] == BookmarkStart.b("⹚", 0))
        {
            // The cut length comes from the depth saved by the innermost open group, less one if
            // skipNext was set above. skipNext is reset here, so it affects only one token.
            if (this.depthStack.Count > 0)
            {
                this.currentDepth = this.depthStack.Peek();
            }
            if (this.skipNext)
            {
                this.currentDepth--;
                this.skipNext = false;
            }
            this.ProcessText(array[2].Substring(this.currentDepth));
            return;
        }
        // Words with these prefixes drop their trailing text.
        if (this.currentText.StartsWith(BookmarkStart.b("њ", 0)) || this.currentText.StartsWith(BookmarkStart.b("╚", 0)) || this.currentText.StartsWith(BookmarkStart.b("癚", 0)) || this.currentText.StartsWith(BookmarkStart.b("慚", 0)))
        {
            return;
        }
        this.ProcessText(array[2]);
    }

    /// <summary>
    /// Used only to decide whether a group start pushes a marker onto bookmarkStack. It returns
    /// true when the next token is not NeedGetNextToken or when the field, table or pending-state
    /// flag is set, and ReadNextToken is always evaluated first.
    /// </summary>
    private bool CanContinue()
    {
        if (this.ReadNextToken() != ShapeKind.NeedGetNextToken)
        {
            return true;
        }
        if (this.inField)
        {
            return true;
        }
        if (this.inTable)
        {
            return true;
        }
        if (this.hasPendingState)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Saves reader state at a group start. Stacks pushed unconditionally gain one entry per group,
    /// while the marker stacks grow only when their flag is on.
    /// </summary>
    private void PushParagraphState()
    {
        // An open table with pending text outside a field is closed first through
        // PopTableStack(0).
        if (this.currentTable != null && !this.isInField && this.hasPendingText)
        {
            this.PopTableStack(0);
            this.hasPendingText = false;
        }
        if (this.hasTrailingBreak && this.ReadNextToken() == ShapeKind.NeedGetNextToken)
        {
            this.bookmarkStack.Push(BookmarkStart.b("᭟", 5));
        }
        // flagStack2 and formatStack get an entry only if already non-empty, so an empty one stays
        // empty.
        if (this.flagStack2.Count > 0)
        {
            this.flagStack2.Push(false);
        }
        if (this.fontNameStack2 == null)
        {
            this.fontNameStack2 = new Stack<string>();
        }
        if (this.formatStack != null && this.formatStack.Count > 0)
        {
            this.formatStack.Push(true);
        }
        this.fontNameStack2.Push(BookmarkStart.b("᭟", 5));
        this.listLevelStack.Push(this.CloneLevels(this.activeEntries));
        this.controlStack.Push(this.currentFormat);
        if (this.fontNameStack != null && this.fontNameStack.Count > 0)
        {
            this.fontNameStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.themeStack == null)
        {
            this.themeStack = new Stack<string>();
        }
        if (this.inBorder && this.inSpacing && this.themeStack != null)
        {
            this.themeStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.colorNameStack2 == null)
        {
            this.colorNameStack2 = new Stack<string>();
        }
        if (this.inBorder && this.colorNameStack2 != null)
        {
            this.colorNameStack2.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.languageStack == null)
        {
            this.languageStack = new Stack<string>();
        }
        if (this.inSection2 && this.languageStack != null)
        {
            this.languageStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.stateNameStack != null)
        {
            this.stateNameStack.Push(BookmarkStart.b("᭟", 5));
        }
        this.tokenizer.TokenType = RtfTokenType.GroupStart;
        // groupCounter is saved here; ProcessToken reads it back with Peek as the number of
        // characters to cut.
        this.depthStack.Push(this.groupCounter);
        if (this.codePageEncoding != null)
        {
            // 0 is pushed when no encoding is set, so codePageStack still gets one entry per
            // group.
            this.codePageStack.Push(this.codePageEncoding.CodePage);
        }
        else
        {
            this.codePageStack.Push(0);
        }
        if (this.CanContinue())
        {
            this.bookmarkStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.hasPendingBreak)
        {
            this.borderStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.isDeferred)
        {
            this.attributeNameStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.inParagraph)
        {
            this.fieldStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.inTable2 || this.inDrawing)
        {
            this.commentStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.inNumbering)
        {
            this.contentStack.Push(BookmarkStart.b("᭟", 5));
        }
        // Inside a hyperlink, valueStack must be non-empty for Peek, and the context goes to
        // contextStack2 only when its top equals this marker. Outside a hyperlink the context goes
        // to contextStack instead.
        if (this.inHyperlink)
        {
            if (this.valueStack.Peek() == BookmarkStart.b("", 5))
            {
                this.contextStack2.Push(this.currentContext.Clone());
            }
            this.valueStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.hasPushedLevel)
        {
            this.levelNames.Push(BookmarkStart.b("㱟", 5));
        }
        if (this.hasOverride)
        {
            this.hyperlinkTargets.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.flagSet)
        {
            this.labelStack.Push(BookmarkStart.b("᭟", 5));
        }
        if (this.isFloating)
        {
            this.colorNameStack.Push(BookmarkStart.b("㱟", 5));
        }
        if (!this.inHyperlink)
        {
            this.contextStack.Push(this.currentContext.Clone());
        }
        // Each group starts with an empty attribute map.
        this.attributeStack.Push(new Dictionary<string, object>());
        // Without a current paragraph a null entry is pushed, keeping paragraphFormatStack at one
        // entry per group.
        if (this.currentParagraph == null)
        {
            this.paragraphFormatStack.Push(null);
            return;
        }
        // The saved format is a separate ParagraphFormat filled from the current one by
        // ImportContainer and then CopyFrom.
        ParagraphFormat paraFormat = new ParagraphFormat(this.document);
        paraFormat.ImportContainer(this.currentParagraph.Format);
        paraFormat.CopyFrom(this.currentParagraph.Format);
        this.paragraphFormatStack.Push(paraFormat);
    }
}
