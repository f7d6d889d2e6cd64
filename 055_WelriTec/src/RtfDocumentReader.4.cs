/*
 * Normalises the current control keyword and dispatches it, and saves per-group state when a group
 * opens. ParseLine classifies the keyword: outside tables, apostrophe or tilde forms become text.
 * Otherwise it splits trailing text off the keyword, drops the keyword's first character, and
 * passes the result to HandleRtfKeyword. Any leftover text then goes to ProcessTextToken.
 * ProcessTokens pushes the font table, depth, code page, a character style clone and an empty
 * attribute dictionary, plus markers on name stacks whose flags are set.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class RtfDocumentReader : IDisposable
{
    private void ParseLine()
    {
        string[] parts = null;
        int splitIndex = 0;
        string[] entries = null;
        string remainder = string.Empty;

        // Every call starts by assuming a control word; only the escape branch below changes the
        // token type to text.
        hasPendingControl = false;
        tokenizer.SetTokenType(RtfTokenType.ControlWord);

        // Outside a table, a second character of apostrophe or tilde marks an escape form, so the
        // keyword is kept whole with no splitting or trimming.
        if (GetTableType() == RtfTableType.None && currentKeyword.Length > 1
            && (currentKeyword[1] == '\'' || currentKeyword[1] == '~'))
        {
            tokenizer.SetTokenType(RtfTokenType.Text);
            if (isEscaped && hasPendingList)
                hasPendingList = false;
        }
        else
        {
            if (currentKeyword.EndsWith(WelriTec.Collections.ColumnCollection.b(@"", 8)))
            {
                // TrimEnd removes every trailing question mark, not just one.
                currentKeyword = currentKeyword.TrimEnd('?');
                if (currentKeyword.StartsWith(WelriTec.Collections.ColumnCollection.b(@"", 8)))
                {
                    hasText = true;
                }
            }
            else if (currentKeyword.Contains(WelriTec.Collections.ColumnCollection.b(@"", 8)))
            {
                // The remainder begins at the delimiter itself, so the delimiter is passed on as
                // text rather than lost.
                remainder = currentKeyword.Substring(currentKeyword.IndexOf(WelriTec.Collections.ColumnCollection.b(@"", 8)));
                currentKeyword = currentKeyword.Substring(0, currentKeyword.IndexOf(WelriTec.Collections.ColumnCollection.b(@"", 8)));
            }
            else if (currentKeyword.Contains(WelriTec.Collections.ColumnCollection.b(@"", 8)))
            {
                // For "\fs24 Hello" the parts are "\fs24" and "Hello", giving splitIndex 6,
                // keyword "\fs24 " and remainder "Hello".
                parts = currentKeyword.Split(' ');
                splitIndex = -1;

                if (parts.Length == 2 && !string.IsNullOrEmpty(parts[1].Trim()))
                {
                    splitIndex = parts[0].Length + 1;
                }
                else if (parts.Length > 2)
                {
                    if (string.IsNullOrEmpty(parts[1].Trim()))
                    {
                        // An empty second part means two spaces: for "\b  x", splitIndex is
                        // 2+0+1=3, so the remainder is " x".
                        splitIndex = parts[0].Length + parts[1].Length + 1;
                    }
                    else
                    {
                        splitIndex = parts[0].Length + 1;
                    }
                }

                // splitIndex stays -1 when nothing follows the space, leaving the keyword intact.
                if (splitIndex > 0)
                {
                    remainder = currentKeyword.Substring(splitIndex);
                    currentKeyword = currentKeyword.Substring(0, splitIndex);
                }
            }

            currentKeyword = currentKeyword.Trim();
        }

        // This drops the first character in both branches, so an empty keyword here would throw.
        currentKeyword = currentKeyword.Substring(1);

        if (currentKeyword == WelriTec.Collections.ColumnCollection.b(@"", 8)
            || currentKeyword == WelriTec.Collections.ColumnCollection.b(@"", 8)
            || currentKeyword == WelriTec.Collections.ColumnCollection.b(@"", 8))
        {
            ProcessTextToken(currentKeyword);
        }

        if (currentKeyword == WelriTec.Collections.ColumnCollection.b(@"", 8))
        {
            if (!hasPendingList)
            {
                pendingNames.Push(WelriTec.Collections.ColumnCollection.b(@"", 8));
            }
            hasPendingList = true;
        }

        // Both elements of the result are read below, so SplitFontEntries must return at least two
        // entries.
        entries = SplitFontEntries(currentKeyword);

        if (currentKeyword == WelriTec.Collections.ColumnCollection.b(@"", 8))
        {
            GetCurrentAttributes()[WelriTec.Collections.ColumnCollection.b(@"", 8)] = string.Empty;
            tokenizer.SetFlag(false);
        }

        // The handler runs before controlWord and charCodeText are updated, so it still sees the
        // previous keyword's values in those fields.
        HandleRtfKeyword(currentKeyword, entries[0], entries[1]);
        controlWord = entries[0];
        charCodeText = entries[1];

        if (!string.IsNullOrEmpty(remainder))
        {
            // The first nestingDepth characters of the remainder are skipped; a depth longer than
            // the remainder throws.
            remainder = remainder.Substring(nestingDepth);
            ProcessTextToken(remainder);
        }
    }

    /// <summary>
    /// Returns true when any one of the table, hidden, open-group or binary conditions holds.
    /// </summary>
    private bool CanEmitText()
    {
        if (GetTableType() != RtfTableType.None)
            return true;
        if (isHidden)
            return true;
        if (isGroupOpen)
            return true;
        if (isBinary)
            return true;
        return false;
    }

    private void ProcessTokens()
    {
        int key = 5;

        if (groupStack == null)
            groupStack = new Stack<string>();
        groupStack.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        // The font table is pushed for every group, whatever the flags are.
        fontTableStack.Push(fontTable);

        if (fontNameStack != null && fontNameStack.Count > 0)
            fontNameStack.Push(WelriTec.Collections.ColumnCollection.b(@"", key));

        if (frameNames == null)
            frameNames = new Stack<string>();
        if (isHyperlink && isBackgroundPending)
            frameNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));

        if (fieldNameStack == null)
            fieldNameStack = new Stack<string>();
        if (isHyperlink)
            fieldNameStack.Push(WelriTec.Collections.ColumnCollection.b(@"", key));

        if (fontNames != null)
            fontNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));

        tokenizer.SetTokenType(RtfTokenType.GroupStart);
        depthStack.Push(depth);
        var c = codePages;
        int i = 0;
        // With no encoding set, code page 0 is pushed so the code page stack still gets one entry
        // per group.
        if (encoding != null)
            i = encoding.CodePage;
        c.Push(i);

        if (CanEmitText())
            bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (hasPendingLevel)
            fieldNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (hasRestartedList)
            cellNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (hasPendingList)
            pendingNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (isFlagged || isClosed)
            listNameStack.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (isHeaderFooter)
            rowNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (isDocumentOpen)
            bookmarkNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (isAnnotation)
            listNameStack3.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (hasPendingSpacing)
            headerNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (isInfoBlock)
            footerNames.Push(WelriTec.Collections.ColumnCollection.b(@"", key));
        if (isHeader)
            listNameStack2.Push(WelriTec.Collections.ColumnCollection.b(@"", key));

        // The character style is cloned only while isDocumentOpen is false, so this stack grows
        // only for those groups.
        if (!isDocumentOpen)
            groupStateStack.Push(characterStyle.Clone2());

        // Each group gets its own empty attribute dictionary on top of the stack.
        attributeStack.Push(new Dictionary<string, object>());
    }
}
