/*
 * Parses one control-word token and handles group starts for a rich-text reader, sharing state
 * through instance fields and stacks. ParseControlWord strips the token's leading character and
 * splits it with SplitFieldArguments into a name, a parameter and trailing text. It passes these
 * to ProcessToken and sets flags such as hasBookmarks and hasPendingSpace that later tokens read.
 * PushParagraphState saves groupDepth, the encoding's code page, the active block, the style map,
 * the current list, a fresh property bag and a copy of the paragraph format on stacks. It also
 * pushes a marker onto each name stack whose mode flag is set.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ListFormatter
{
    /// <summary>
    /// Reads currentText, sets the token type, and may split off trailing text into remainder,
    /// which is processed after the control word itself.
    /// </summary>
    private void ParseControlWord()
    {
        string remainder = string.Empty;
        isFirstRun = false;
        tokenizer.TokenType = RtfTokenType.ControlWord;

        // A token whose second character is an apostrophe or tilde, such as \'e9, is typed as Text
        // rather than as a control word, but only when the character kind is Normal.
        bool isEscapedText = GetCharKind() == FormFieldState.Normal
            && currentText.Length > 1
            && (currentText[1] == '\'' || currentText[1] == '~');

        if (isEscapedText)
        {
            tokenizer.TokenType = RtfTokenType.Text;
            if (isUnicodeSkip && hasBookmarks)
            {
                hasBookmarks = false;
            }
        }
        else
        {
            if (currentText.EndsWith(BookmarkStart.DecodeString("", 18)))
            {
                // Trailing question marks are removed before the prefix test below.
                currentText = currentText.TrimEnd(new char[] { '?' });
                if (currentText.StartsWith(BookmarkStart.DecodeString("", 18)))
                {
                    hasPendingSpace = true;
                }
            }
            else if (currentText.Contains(BookmarkStart.DecodeString("\uE88D\uCB8F\uEF91\u5790\u8999\u9C9B", 18)))
            {
                // The text from the located marker onward becomes remainder and is processed
                // separately after the control word.
                remainder = currentText.Substring(currentText.IndexOf(BookmarkStart.DecodeString("\uF18E\uCD90\u609C\u5F98\u6F74", 18)));
                currentText = currentText.Substring(0, currentText.IndexOf(BookmarkStart.DecodeString("\uF18E\uCD90\u609C\u5F98\u6F74", 18)));
                if (currentText.StartsWith(BookmarkStart.DecodeString("\uD289\uCC8B\uF08D\u5E8F\u5481\u991F", 18))
                    && remainder.StartsWith(BookmarkStart.DecodeString("", 18)))
                {
                    hasPendingSpace = true;
                    remainder = remainder.Substring(1);
                }
            }
            else if (currentText.Contains(BookmarkStart.DecodeString("", 18)))
            {
                // The split keeps empty entries, so a double space yields a blank word. For "\abc
                // def" the words are "\abc" and "def", so cut is 4 + 1 = 5, remainder becomes
                // "def" and currentText becomes "\abc ", trimmed later.
                string[] words = currentText.Split(new char[] { ' ' }, StringSplitOptions.None);
                int cut = -1;
                if (words.Length == 2 && !string.IsNullOrEmpty(words[1].Trim()))
                {
                    cut = words[0].Length + 1;
                }
                else if (words.Length > 2)
                {
                    if (string.IsNullOrEmpty(words[1].Trim()))
                    {
                        // With three or more words and a blank second word, the cut also covers
                        // that blank word's length, which is zero.
                        cut = words[0].Length + words[1].Length + 1;
                    }
                    else
                    {
                        cut = words[0].Length + 1;
                    }
                }

                // cut stays -1 for a single word, or for two words when the second is blank, and
                // then the text is kept whole.
                if (cut > 0)
                {
                    remainder = currentText.Substring(cut);
                    currentText = currentText.Substring(0, cut);
                }
            }

            currentText = currentText.Trim();
        }

        // The first character is dropped, so every comparison below works on the bare word.
        currentText = currentText.Substring(1);

        if (currentText == BookmarkStart.DecodeString("", 18)
            || currentText == BookmarkStart.DecodeString("", 18)
            || currentText == BookmarkStart.DecodeString("", 18))
        {
            ProcessToken(currentText);
        }

        if (currentText == BookmarkStart.DecodeString("", 18))
        {
            if (!hasBookmarks)
            {
                fieldNames.Push(BookmarkStart.DecodeString("", 18));
            }
            hasBookmarks = true;
        }

        // The code reads parts[0], parts[1] and parts[2], so the split must return at least three
        // entries: name, parameter and trailing text.
        string[] parts = SplitFieldArguments(currentText);
        if (currentText == BookmarkStart.DecodeString("", 18))
        {
            GetPropertyBag()[BookmarkStart.DecodeString("", 18)] = string.Empty;
            tokenizer.AtStart = false;
        }

        ProcessToken(currentText, parts[0], parts[1]);
        // The parsed name and parameter are kept in fields for code that runs after this token.
        controlName = parts[0];
        charCodeText = parts[1];

        if (!string.IsNullOrEmpty(remainder))
        {
            // The first groupDepth characters of the remainder are skipped before it is processed.
            remainder = remainder.Substring(groupDepth);
            ProcessToken(remainder);
        }

        // Nothing more is done when there is no trailing text.
        if (string.IsNullOrEmpty(parts[2]) || parts[0].StartsWith(BookmarkStart.DecodeString("", 18)))
        {
            return;
        }

        // groupDepth is restored from the value PushParagraphState saved for the enclosing group.
        // A pending space lowers it by one, so a saved depth of 2 skips only 1 leading character
        // of the trailing text. The flag is then cleared.
        if (parts[0] == BookmarkStart.DecodeString("", 18))
        {
            if (groupDepthStack.Count > 0)
            {
                groupDepth = groupDepthStack.Peek();
            }
            if (hasPendingSpace)
            {
                groupDepth--;
                hasPendingSpace = false;
            }
            string text = parts[2].Substring(groupDepth);
            ProcessToken(text);
            return;
        }

        // Trailing text after a word with one of these prefixes is discarded.
        if (currentText.StartsWith(BookmarkStart.DecodeString("", 18))
            || currentText.StartsWith(BookmarkStart.DecodeString("", 18))
            || currentText.StartsWith(BookmarkStart.DecodeString("", 18))
            || currentText.StartsWith(BookmarkStart.DecodeString("", 18)))
        {
            return;
        }

        ProcessToken(parts[2]);
    }

    /// <summary>
    /// Returns true when the character kind is not Normal, inside a list or in inline mode;
    /// otherwise it returns PendingParagraphBreak.
    /// </summary>
    private bool ShouldSkipGroup()
    {
        if (GetCharKind() != FormFieldState.Normal)
        {
            return true;
        }
        if (inList)
        {
            return true;
        }
        if (IsInlineMode)
        {
            return true;
        }
        return PendingParagraphBreak;
    }

    /// <summary>
    /// Runs when a group opens and sets the token type to GroupStart. It snapshots per-group state
    /// so the group's own changes can be undone when it closes.
    /// </summary>
    private void PushParagraphState()
    {
        // An open table is ended at level 0 when the reader has left the table and a paragraph is
        // pending.
        if (currentTable != null && !inTable && isParagraphPending)
        {
            EndTableLevel(0);
            isParagraphPending = false;
        }

        if (HasDeferredEnd && GetCharKind() == FormFieldState.Normal)
        {
            ParseTrail.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        // flagStack2 and groupStack gain an entry only once they already hold one, so they grow
        // only after some other code has seeded them.
        if (flagStack2.Count > 0)
        {
            flagStack2.Push(false);
        }

        // Stacks that start as null are created here on first use, so later pushes and reads find
        // them present.
        if (groupStack3 == null)
        {
            groupStack3 = new Stack<string>();
        }

        if (groupStack != null && groupStack.Count > 0)
        {
            groupStack.Push(true);
        }

        groupStack3.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        savedStyleStack.Push(CloneStyleMap(paragraphContexts));
        listStack.Push(currentList);

        if (ScopeNames != null && ScopeNames.Count > 0)
        {
            ScopeNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (shapeNames2 == null)
        {
            shapeNames2 = new Stack<string>();
        }

        if (inTab && inEmbeddedObject && shapeNames2 != null)
        {
            shapeNames2.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (nameHistory == null)
        {
            nameHistory = new Stack<string>();
        }

        if (inTab && nameHistory != null)
        {
            nameHistory.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (borderNames == null)
        {
            borderNames = new Stack<string>();
        }

        if (inComment && borderNames != null)
        {
            borderNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (bookmarkNames != null)
        {
            bookmarkNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        tokenizer.TokenType = RtfTokenType.GroupStart;
        // The depth and the code page (0 when no encoding is active) are saved per group;
        // ParseControlWord reads the depth back through Peek.
        groupDepthStack.Push(groupDepth);
        indentStack.Push(activeEncoding == null ? 0 : activeEncoding.CodePage);

        if (ShouldSkipGroup())
        {
            ParseTrail.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (hasPendingEntry)
        {
            headerNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (isSkipping)
        {
            keywordStack.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (hasBookmarks)
        {
            fieldNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (isFieldResult || isListText)
        {
            levelTextStack.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (inPageBreak)
        {
            textNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (inTable2)
        {
            // When the top of bookmarkNames2 is the group marker, the active block is backed up
            // before another marker is pushed.
            if (bookmarkNames2.Peek() == BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0))
            {
                contextBackupStack.Push(activeBlock.Clone());
            }
            bookmarkNames2.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (isNested)
        {
            bookmarkStack.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (inPicture)
        {
            bookmarkNames3.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (IsSuppressed)
        {
            shapeNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        if (isFloating)
        {
            annotationNames.Push(BookmarkStart.DecodeString("\u8188\uD39A\uC39C\u579E", 0));
        }

        // Outside inTable2 the active block is saved on blockStack instead, so each group saves it
        // on exactly one of the two stacks.
        if (!inTable2)
        {
            blockStack.Push(activeBlock.Clone());
        }

        // Each group gets its own empty property bag, which GetPropertyBag presumably returns for
        // the innermost group.
        propertyBagStack.Push(new Dictionary<string, object>());

        // null is pushed so paragraphFormats still gains one entry per group when there is no
        // current paragraph.
        if (currentParagraph == null)
        {
            paragraphFormats.Push(null);
            return;
        }

        // Pushes a copy of the current paragraph format rather than a reference, so formatting
        // changes inside the group leave the saved state unchanged.
        ParagraphFormat format = new ParagraphFormat(document);
        format.ImportContainer(currentParagraph.Format);
        format.CopyExtendedFrom(currentParagraph.Format);
        paragraphFormats.Push(format);
    }
}
