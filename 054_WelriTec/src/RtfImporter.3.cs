/*
 * Handles one RTF control-word token and the start of an RTF group. ParseLine normalises the
 * current keyword and strips its leading character. It passes the keyword and its two split parts
 * to HandleControlWord, and then sends any trailing text to HandleTextInput. SaveGroupState runs
 * when a group opens: it pushes marker entries onto stacks chosen by the current state flags, and
 * records the nesting level, code page, character format and a fresh property dictionary.
 */
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class RtfImporter
{
    private void ParseLine()
    {
        string text = string.Empty;
        IsInList = false;
        Reader.TokenType(RtfTokenType.ControlWord);

        if (GetTableType() == RtfTableType.None && CurrentKeyword.Length > 1
            && (CurrentKeyword[1] == '\'' || CurrentKeyword[1] == '~'))
        {
            Reader.TokenType(RtfTokenType.Text);
            if (inTextGroup && IsInParagraph)
            {
                IsInParagraph = false;
            }
        }
        else
        {
            if (CurrentKeyword.EndsWith(""))
            {
                // All trailing '?' characters are removed, so "\abc??" becomes "\abc".
                CurrentKeyword = CurrentKeyword.TrimEnd(new char[] { '?' });
                if (CurrentKeyword.StartsWith(""))
                {
                    inBinaryGroup = true;
                }
            }
            else if (CurrentKeyword.Contains(""))
            {
                text = CurrentKeyword.Substring(CurrentKeyword.IndexOf(""));
                CurrentKeyword = CurrentKeyword.Substring(0, CurrentKeyword.IndexOf(""));
            }
            CurrentKeyword = CurrentKeyword.Trim();
        }

        // The keyword must hold at least one character here, or Substring throws.
        CurrentKeyword = CurrentKeyword.Substring(1);

        if (CurrentKeyword == "" || CurrentKeyword == "" || CurrentKeyword == "")
        {
            HandleTextInput(CurrentKeyword);
        }

        if (CurrentKeyword == "")
        {
            if (!IsInParagraph)
            {
                ListNameStack.Push("");
            }
            IsInParagraph = true;
        }

        // parts must have at least two elements, since parts[0] and parts[1] are read below.
        string[] parts = SplitControlWord(CurrentKeyword);
        if (CurrentKeyword == "")
        {
            CurrentProperties()[""] = string.Empty;
            Reader.KeepText2(false);
        }

        // This call runs before auxText and charCodeText are overwritten, so it still sees their
        // values from the previous keyword.
        HandleControlWord(CurrentKeyword, parts[0], parts[1]);
        auxText = parts[0];
        charCodeText = parts[1];

        if (!string.IsNullOrEmpty(text))
        {
            // The first prefixLength characters are dropped, and the rest is handled after the
            // control word so the order of input is kept.
            text = text.Substring(prefixLength);
            HandleTextInput(text);
        }
    }

    private bool HasOpenGroup()
    {
        return GetTableType() != RtfTableType.None || IsInSection || IsInInfoGroup || IsInStyle;
    }

    private void SaveGroupState()
    {
        if (groupStack == null)
        {
            groupStack = new Stack<string>();
        }
        groupStack.Push("");
        BorderStyleStack.Push(BorderStyles);

        // This stack is pushed only when it already holds entries.
        if (GroupKeywordStack != null && GroupKeywordStack.Count > 0)
        {
            GroupKeywordStack.Push("");
        }

        if (ExtraStack == null)
        {
            ExtraStack = new Stack<string>();
        }
        if (IsInPicture)
        {
            ExtraStack.Push("");
        }

        Reader.TokenType(RtfTokenType.GroupStart);
        // The nesting level and code page (0 with no encoding) are saved so the group's end can
        // restore them.
        IndexStack.Push(NestingLevel);
        GroupDepthStack.Push(encoding != null ? encoding.CodePage : 0);

        if (HasOpenGroup())
        {
            FontNameStack.Push("");
        }
        if (IsTextGroup)
        {
            ColorStack.Push("");
        }
        if (inPictureDataGroup)
        {
            ControlWordStack.Push("");
        }
        if (IsInParagraph)
        {
            ListNameStack.Push("");
        }
        if (hasColumns || inFootnoteGroup)
        {
            ParagraphStyleStack.Push("");
        }
        if (IsInListLevel)
        {
            ColorNameStack.Push("");
        }
        if (IsInFootnote)
        {
            TextStack.Push("");
        }
        if (inListGroup)
        {
            PendingTextStack.Push("");
        }
        if (IsInTableCell)
        {
            FooterTextStack.Push("");
        }
        if (IsIgnoringGroup)
        {
            NameStack.Push("");
        }
        if (inInfoGroup)
        {
            FieldCodeStack.Push("");
        }
        // Inside footnotes no format entry is pushed, so CharacterFormatStack stays unchanged for
        // such groups.
        if (!IsInFootnote)
        {
            CharacterFormatStack.Push(CurrentFormat.Clone2());
        }
        // Unlike the conditional pushes above, this push happens for every group.
        PropertyStack.Push(new Dictionary<string, object>());
    }
}
