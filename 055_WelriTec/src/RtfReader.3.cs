/*
 * Drives a whole RTF import: ReadRtf pulls tokens from Lexer one at a time into CurrentStyleName
 * and sends each one to group push or pop, to a handler for the table being read (list, list
 * override, color, font, stylesheet), to control-word handling or to plain-text handling. Between
 * tokens it keeps the previous token in AttributeName and the last control word in TagName, and it
 * looks ahead at the next token to set lexer and picture flags. The private helpers use the state
 * built up for the current table entry, such as the current font, color or style, and then reset
 * it. After the loop, open tables are closed and the last paragraph, section and page setup are
 * added to the document.
 */
using System;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    public void ReadRtf()
    {
        // The importing flag stays set until every step after the loop has run.
        document.IsImporting = true;
        // The first token is read here and each later one at the bottom of the loop, so every pass
        // handles a token that was read before the pass began.
        CurrentStyleName = Lexer.ReadText();
        // The loop runs until the group stack exists and is empty, or until the end-of-stream
        // check below breaks out.
        while (DocumentPartStack == null || DocumentPartStack.Count > 0)
        {
            // At end of stream the loop stops on a blank token, a token with the control
            // character, or a token that repeats the previous one; any other final token is still
            // handled.
            if (Lexer.Source().IsEndOfStream())
            {
                if (!Lexer.Source().IsEndOfStream()
                    || string.IsNullOrEmpty(CurrentStyleName.Trim())
                    || CurrentStyleName.Contains("\u000f")
                    || CurrentStyleName == AttributeName)
                {
                    break;
                }
            }

            if (CurrentStyleName == "\u0002738")
            {
                currentTokenType = RtfTokenType.GroupStart;
                PushGroupState();
            }
            else if (CurrentStyleName == "\u0002752")
            {
                currentTokenType = RtfTokenType.GroupEnd;
                ParseRtfDocument();
            }
            else if (CurrentStyleName == "\u002727")
            {
                // A pending list or override entry is finished before the delimiter itself is
                // handled.
                if (hasPendingStyle)
                {
                    if (CurrentTableType() == RtfTableType.ListTable)
                    {
                        BuildBulletText();
                    }
                    else if (CurrentTableType() == RtfTableType.ListOverrideTable)
                    {
                        // Override names are mapped through ListOverrideNames, so every entry with
                        // the same currentListName2 reuses one ListOverride, and only the first
                        // one creates it under a new GUID-based name.
                        if (ListOverrideNames().ContainsKey(currentListName2))
                        {
                            currentListOverride = document.ListOverrides.FindByName(ListOverrideNames()[currentListName2]);
                        }
                        else
                        {
                            currentListOverride = new ListOverride(document);
                            currentListOverride.Name = "C$" + Guid.NewGuid();
                            ListOverrideNames().Add(currentListName2, currentListOverride.Name);
                            document.ListOverrides.Add(currentListOverride);
                        }

                        // overrideIndex goes up after each level, so successive entries fill
                        // consecutive level slots.
                        currentListOverride.Levels().SetLevel(overrideIndex, BuildOverrideLevel());
                        overrideIndex++;
                    }

                    hasPendingStyle = false;
                }

                currentTokenType = RtfTokenType.Unknown;
                Lexer.TokenType(RtfTokenType.Unknown);
                // The rest of the delimiter's handling depends on the table being read; outside
                // any known table it is passed on as text.
                if (CurrentTableType() == RtfTableType.ColorTable)
                {
                    if (PendingName == "\u00027")
                    {
                        StoreListLevel();
                    }

                    if (TagName == "\u0002774")
                    {
                        StoreListLevel();
                    }
                }
                else if (CurrentTableType() == RtfTableType.FontTable)
                {
                    RegisterListEntry();
                }
                else if (CurrentTableType() == RtfTableType.StyleSheet)
                {
                    ResolveStyle();
                }
                else
                {
                    ProcessText(CurrentStyleName);
                }
            }
            else if (CurrentStyleName.StartsWith("\u0002778") && !(CurrentStyleName == "\u0002785" && HasPendingTag))
            {
                currentTokenType = RtfTokenType.ControlWord;
                ProcessToken();
            }
            else if (CurrentStyleName == "\u00027\u00027" || CurrentStyleName == "\u00026" || CurrentStyleName == string.Empty)
            {
                currentTokenType = RtfTokenType.Unknown;
                Lexer.TokenType(RtfTokenType.Text);
            }
            else
            {
                // When the previous token is one of these two values, a multi-character token with
                // this prefix loses its first character before it is handled as text.
                if ((AttributeName == "\u0002750" || AttributeName == "\u0002749")
                    && CurrentStyleName.StartsWith("\u0002729")
                    && CurrentStyleName.Length > 1)
                {
                    CurrentStyleName = CurrentStyleName.Substring(1);
                }

                ProcessText(CurrentStyleName);
            }

            // AttributeName keeps the previous token for the end-of-stream check and the prefix
            // rule above; two tokens never replace it.
            if (CurrentStyleName != null && CurrentStyleName != "\u0002730" && CurrentStyleName != "\u0002753")
            {
                AttributeName = CurrentStyleName;
            }

            // TagName keeps the last control word, which the color-table branch compares against.
            if (CurrentStyleName != null && currentTokenType == RtfTokenType.ControlWord && !string.IsNullOrEmpty(CurrentStyleName))
            {
                TagName = CurrentStyleName;
            }

            CurrentStyleName = Lexer.ReadText();
            if (CurrentStyleName.Contains("\u0002725"))
            {
                // Each time the next token contains this sequence, a fresh FormFieldData replaces
                // the old one.
                Items = new FormFieldData();
            }

            // This is a look-ahead on the token just read: before it is handled, these values turn
            // on the lexer's pending state, and some of them also set picture flags.
            if (!IsDone
                && (CurrentStyleName == "\u0002754"
                    || CurrentStyleName.StartsWith("\u0002755")
                    || CurrentStyleName == "\u0002756"
                    || CurrentStyleName.StartsWith("\u0002757")
                    || CurrentStyleName == "\u0002746"
                    || CurrentStyleName == "\u0002747"
                    || CurrentStyleName.StartsWith("\u0002748")
                    || CurrentStyleName.StartsWith("\u0002740")))
            {
                Lexer.HasPending(true);
                if ((CurrentStyleName.StartsWith("\u0002764") || CurrentStyleName.StartsWith("\u0002763")) && IsFieldResult)
                {
                    // The result flag is set only while IsFieldResult is true.
                    PictureTarget.ResultFlag = true;
                }

                if (CurrentStyleName.StartsWith("\u0002736"))
                {
                    PictureTarget.ShapeFlag = true;
                }
            }

            if ((CurrentStyleName.StartsWith("\u0002737") || CurrentStyleName == "\u0002751") && IsFieldResult)
            {
                isBottomLocked = true;
            }
        }

        // Tables still open at end of input are closed down to level zero.
        if (currentTable != null)
        {
            CloseTablesAbove(0);
            isInitial = false;
        }

        // The last paragraph must be flushed before its section is added.
        AddParagraphToBody();
        AddSection(CurrentSection());
        ApplyPageSetup();
        document.IsImporting = false;
    }

    private void AddParagraphToBody()
    {
        // Paragraphs with no child objects are never added.
        if (currentParagraph != null)
        {
            if (currentParagraph.ChildObjects.Count > 0)
            {
                // The body is preferred. If the body already holds the paragraph, control falls
                // through to the section check.
                if (currentBody != null && !currentBody.Paragraphs.Contains(currentParagraph))
                {
                    currentBody.Paragraphs.Add(currentParagraph);
                    return;
                }

                if (!CurrentSection().Paragraphs.Contains(currentParagraph))
                {
                    CurrentSection().Paragraphs.Add(currentParagraph);
                }
            }
        }
    }

    private void RegisterListEntry()
    {
        bool found = false;
        hasPendingList = false;
        // The check compares each FontTable key with the font's name.
        foreach (var entry in FontTable)
        {
            if (entry.Key == CurrentFont.GetName())
            {
                found = true;
                break;
            }
        }

        // A new font is stored under its trimmed raw name, and that name becomes the font's name.
        if (found == false && CurrentFont.GetRawName() != null && CurrentFont.GetName() != null)
        {
            CurrentFont.SetName(CurrentFont.GetRawName().Trim());
            FontTable.Add(CurrentFont.GetName(), CurrentFont);
        }
    }

    private void StoreListLevel()
    {
        // The key equals the current count, so colors get keys 0, 1, 2 in the order they are read;
        // after two colors, the third is stored under key 2.
        int index = ColorsByIndex.Count;
        ColorsByIndex.Add(index, CurrentColor);
        // A fresh converter holds the next color entry.
        CurrentColor = new ColorConverter();
    }

    private void ResolveStyle()
    {
        // A style with no name gets a generated unique "CustomS-" name.
        if (string.IsNullOrEmpty(styleBaseName))
        {
            styleBaseName = "CustomS-" + Guid.NewGuid();
        }

        if (currentStyle != null)
        {
            currentStyle.Name = styleBaseName;
            Style existing = document.Styles.FindByName(currentStyle.Name);
            // When a style by that name already exists, CurrentFrame's character format and the
            // paragraph formats are applied to it instead of adding a duplicate.
            if (existing != null)
            {
                ApplyCharacterFormat(existing.CharacterFormat, CurrentFrame);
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
                    ApplyCharacterFormat(paragraphStyle.CharacterFormat, CurrentFrame);
                }
                else if (!(currentStyle is StyleDefinition) && currentStyle is CharacterStyle2)
                {
                    IStyle d = document.GetOrAddStyle(StyleType.CharacterStyle, currentStyle.Name);
                    ApplyCharacterFormat((d as CharacterStyle2).CharacterFormat, CurrentFrame);
                }

                // NamedStyles is keyed by currentStyleName, not by the generated name, and the
                // first style stored under a key is kept.
                if (!NamedStyles.ContainsKey(currentStyleName))
                {
                    NamedStyles.Add(currentStyleName, currentStyle);
                }
            }
        }

        // The name and style are reset so the next stylesheet entry starts empty.
        styleBaseName = string.Empty;
        currentStyle = null;
    }

    private bool HasStyleNamed(string A_0)
    {
        bool found = false;
        // A linear, case-sensitive name comparison; an empty style collection gives false.
        foreach (Style style in document.Styles)
        {
            if (style.Name == A_0)
            {
                found = true;
                break;
            }
        }

        return found;
    }
}
