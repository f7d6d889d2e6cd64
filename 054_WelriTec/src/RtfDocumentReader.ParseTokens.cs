/*
 * Drives an RTF import by reading text runs from the tokenizer one at a time and sending each to a
 * handler chosen by its kind: group start, group end, a run that closes a destination, a control
 * word, or plain text. The loop keeps reader state in fields that later passes and helpers read,
 * so the order of the updates at the end of each pass matters. These fields are the token type,
 * the last run, the last control word and pending list and style data. After the loop, any open
 * table is unwound, the last paragraph and section are added, and page layout is applied. The
 * private helpers file entries gathered inside destinations into the reader's dictionaries or the
 * document's styles.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal partial class RtfDocumentReader : IDisposable
{
    public void ParseTokens()
    {
        // IsOpening stays true for the whole parse and is cleared only after page layout has been
        // applied.
        document.IsOpening = true;
        document.Settings.IsRtfImport = true;
        document.Settings.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
        this.currentText = tokenizer.ReadTextRun();
        // The loop runs while fontNameStack2 is null or non-empty, and while the stream has data
        // or the buffered run is still usable. A usable run is non-blank, lacks a given marker and
        // differs from the previous control word, so a run read just before end of stream is still
        // handled.
        while ((fontNameStack2 == null || fontNameStack2.Count > 0)
            && (!tokenizer.Reader.EndOfStream
                || (!string.IsNullOrEmpty(currentText.Trim())
                    && !currentText.Contains(BookmarkStart.b("", 2))
                    && currentText != controlWord)))
        {
            if (currentText == BookmarkStart.b("", 2))
            {
                currentTokenType = RtfTokenType.GroupStart;
                PushParagraphState();
            }
            else if (currentText == BookmarkStart.b("", 2))
            {
                currentTokenType = RtfTokenType.GroupEnd;
                ReadRtfDocument();
            }
            else if (currentText == BookmarkStart.b("", 2))
            {
                // Before the closing run is handled, a pending list destination is finished: a
                // list gets its numbering applied, or a list override is reused or created.
                if (hasOpenList)
                {
                    ShapeKind listKind = GetDestinationKind();
                    if (listKind == ShapeKind.List)
                    {
                        ApplyListNumbering();
                    }
                    else if (listKind == ShapeKind.ListOverride)
                    {
                        // Overrides are keyed by currentStyleId, so a repeated id reuses the
                        // override found by its recorded name instead of adding a duplicate.
                        if (GetListOverrideNames().ContainsKey(currentStyleId))
                        {
                            currentListOverride = document.ListOverrides.FindByName(GetListOverrideNames()[currentStyleId]);
                        }
                        else
                        {
                            currentListOverride = new ListOverride(document);
                            SplitFontList(currentStyleId);
                            // The generated name is a fixed prefix plus a fresh GUID, so each new
                            // override name is unique before its id-to-name mapping is stored.
                            currentListOverride.Name = string.Concat(BookmarkStart.b("", 2), Guid.NewGuid());
                            GetListOverrideNames().Add(currentStyleId, currentListOverride.Name);
                            document.ListOverrides.Add(currentListOverride);
                            // The index is the count of list style names at this moment; with
                            // three names recorded it is 3.
                            currentListOverride.SetListStyleIndex(document.ListStyles.ListStyleNames.Count);
                        }
                        // itemIndex picks the level slot and is incremented afterwards, so
                        // successive override levels fill consecutive slots.
                        currentListOverride.GetLevels().SetLevel(itemIndex, BuildOverrideLevelFormat());
                        itemIndex++;
                    }
                    hasOpenList = false;
                }

                // The token type is reset on both the reader and the tokenizer before the closed
                // destination is dispatched.
                currentTokenType = RtfTokenType.Unknown;
                tokenizer.TokenType = RtfTokenType.Unknown;
                // The Border case runs two independent checks, so when both lastText and
                // currentName match, StoreListEntry stores two entries.
                switch (GetDestinationKind())
                {
                    case ShapeKind.Border:
                        if (lastText == BookmarkStart.b("", 2))
                        {
                            StoreListEntry();
                        }
                        if (currentName == BookmarkStart.b("", 2))
                        {
                            StoreListEntry();
                        }
                        break;
                    case ShapeKind.StyleEntry:
                        StoreCurrentEntry();
                        break;
                    case ShapeKind.StyleDefinition:
                        ApplyStyleDefinition();
                        break;
                    default:
                        this.ProcessText(currentText);
                        break;
                }
            }
            else if (currentText.StartsWith(BookmarkStart.b("", 2))
                && !(currentText == BookmarkStart.b("", 2) && inHyperlink))
            {
                // A run with this prefix counts as a control word unless it equals one value while
                // inHyperlink is set; that run falls through to the later branches.
                currentTokenType = RtfTokenType.ControlWord;
                ProcessToken();
            }
            else if (currentText == BookmarkStart.b("", 2)
                || currentText == BookmarkStart.b("", 2)
                || currentText == string.Empty)
            {
                // These runs and the empty string produce no output; the reader's token type
                // becomes Unknown while the tokenizer is told Text.
                currentTokenType = RtfTokenType.Unknown;
                tokenizer.TokenType = RtfTokenType.Text;
            }
            else
            {
                // After either of two previous control words, the first character of a run longer
                // than one character is dropped, so "xabc" is processed as "abc". A one-character
                // run is processed unchanged.
                if ((controlWord == BookmarkStart.b("", 2) || controlWord == BookmarkStart.b("", 2))
                    && currentText.StartsWith(BookmarkStart.b("", 2))
                    && currentText.Length > 1)
                {
                    currentText = currentText.Substring(1);
                }
                this.ProcessText(currentText);
            }

            // controlWord keeps the last run except two excluded values, so the loop condition and
            // the stripping check see the previous significant run.
            if (currentText != null
                && currentText != BookmarkStart.b("", 2)
                && currentText != BookmarkStart.b("", 2))
            {
                controlWord = currentText;
            }
            // currentName changes only on control words; the Border case above compares it.
            if (currentText != null
                && currentTokenType == RtfTokenType.ControlWord
                && !string.IsNullOrEmpty(currentText))
            {
                currentName = currentText;
            }

            // The next run is read here, at the end of the pass, so the loop condition tests it
            // before it is handled.
            currentText = tokenizer.ReadTextRun();
            if (currentText.Contains(BookmarkStart.b("", 2)))
            {
                listFormat = new ElementSink();
            }

            // Unless flagSet is set, certain runs mark the tokenizer Finished. With
            // hasPendingBreak also set, some of them raise layout.RestartPending, and one prefix
            // raises LevelPending.
            if (!flagSet
                && (currentText == BookmarkStart.b("", 2)
                    || currentText.StartsWith(BookmarkStart.b("", 2))
                    || currentText == BookmarkStart.b("", 2)
                    || currentText.StartsWith(BookmarkStart.b("", 2))
                    || currentText == BookmarkStart.b("", 2)
                    || currentText == BookmarkStart.b("", 2)
                    || currentText.StartsWith(BookmarkStart.b("", 2))
                    || currentText.StartsWith(BookmarkStart.b("", 2))))
            {
                tokenizer.Finished = true;
                if ((currentText.StartsWith(BookmarkStart.b("", 2)) || currentText.StartsWith(BookmarkStart.b("", 2)))
                    && hasPendingBreak)
                {
                    layout.RestartPending = true;
                }
                if (currentText.StartsWith(BookmarkStart.b("", 2)))
                {
                    layout.LevelPending = true;
                }
            }

            if ((currentText.StartsWith(BookmarkStart.b("", 2)) || currentText == BookmarkStart.b("", 2))
                && hasPendingBreak)
            {
                isOpenGroup = true;
            }
        }

        // A table still open at the end is unwound to depth 0 and field state is cleared.
        if (currentTable != null)
        {
            PopTableStack(0);
            isInField = false;
        }

        // The final paragraph and section are added before ApplyPageLayout, so their content is in
        // the document when layout runs.
        AddCurrentParagraph();
        AddSection(GetCurrentSection());
        ApplyPageLayout();
        document.IsOpening = false;
    }

    /// <summary>
    /// Null or empty paragraphs are skipped. Otherwise the paragraph goes into currentBody when one
    /// exists and lacks it, or else into the current section unless the section already holds it.
    /// </summary>
    private void AddCurrentParagraph()
    {
        if (currentParagraph == null || currentParagraph.ChildObjects.Count <= 0)
        {
            return;
        }

        if (currentBody != null && !currentBody.Paragraphs.Contains(currentParagraph))
        {
            currentBody.Paragraphs.Add(currentParagraph);
            return;
        }

        if (!GetCurrentSection().Paragraphs.Contains(currentParagraph))
        {
            GetCurrentSection().Paragraphs.Add(currentParagraph);
        }
    }

    /// <summary>
    /// Clears fontTableOpen and checks the whole dictionary for the entry's id. A duplicate id
    /// keeps the first entry. A new entry is added with a trimmed name, and only if both its name
    /// and id are non-null.
    /// </summary>
    private void StoreCurrentEntry()
    {
        bool exists = false;
        fontTableOpen = false;
        foreach (KeyValuePair<string, FontDefinition> entry in currentStyles)
        {
            if (entry.Key == currentEntry.GetId())
            {
                exists = true;
            }
        }

        if (!exists && currentEntry.GetName() != null && currentEntry.GetId() != null)
        {
            currentEntry.SetName(currentEntry.GetName().Trim());
            currentStyles.Add(currentEntry.GetId(), currentEntry);
        }
    }

    private void StoreListEntry()
    {
        // The key is the current count, so while entries are only added the keys run 0, 1, 2 in
        // order. A fresh RtfColor then starts the next entry.
        int index = borderSpecs.Count;
        borderSpecs.Add(index, currentField);
        currentField = new RtfColor();
    }

    private void ApplyStyleDefinition()
    {
        // A missing caption is replaced with a prefix plus a GUID, so every definition gets some
        // name.
        if (pendingCaption == null || pendingCaption.Length == 0)
        {
            pendingCaption = string.Concat(BookmarkStart.b("", 3), Guid.NewGuid().ToString());
        }

        if (currentStyle != null)
        {
            currentStyle.Name = pendingCaption.Trim();
            Style existingStyle = document.Styles.FindByName(currentStyle.Name);
            // When a style with this name exists, the parsed formats are applied to it and
            // styleKey is mapped to it if not yet mapped.
            if (existingStyle != null)
            {
                ApplyCharacterFormat(existingStyle.CharacterFormat, currentContext);
                if (existingStyle is ParagraphStyle)
                {
                    CopyParagraphFormat(currentParagraph.Format, (existingStyle as ParagraphStyle).ParagraphFormat);
                }
                if (!documentStyles.ContainsKey(styleKey))
                {
                    documentStyles.Add(styleKey, existingStyle);
                }
            }
            else
            {
                if (currentStyle is ParagraphStyle)
                {
                    ParagraphStyle paragraphStyle;
                    // A name matching this value (compared in lower case) is built directly as the
                    // built-in Normal style instead of through AddParagraphStyle.
                    if (currentStyle.Name.ToLower() == BookmarkStart.b("", 3))
                    {
                        paragraphStyle = new ParagraphStyle(document, BuiltinStyle.Normal);
                    }
                    else
                    {
                        paragraphStyle = document.AddParagraphStyle(currentStyle.Name);
                    }

                    // Any inherited base style is reset first, so only the base named in the
                    // definition is applied at the end.
                    if (paragraphStyle.BaseStyle != null)
                    {
                        paragraphStyle.ResetBaseStyle();
                    }
                    if (currentStyle.IsCustomStyle)
                    {
                        paragraphStyle.IsCustomStyle = true;
                    }
                    CopyParagraphFormat(currentParagraph.Format, paragraphStyle.ParagraphFormat);
                    ApplyCharacterFormat(paragraphStyle.CharacterFormat, currentContext);
                    if (currentStyle.BaseStyle != null)
                    {
                        paragraphStyle.ApplyBaseStyle(currentStyle.BaseStyle.Name);
                    }
                }
                else if (!(currentStyle is TableStyleDefinition) && currentStyle is CharacterStyle2)
                {
                    IStyle characterStyle = document.CreateStyle(StyleType.CharacterStyle, currentStyle.Name);
                    if (currentStyle.IsCustomStyle)
                    {
                        (characterStyle as CharacterStyle2).IsCustomStyle = true;
                    }
                    ApplyCharacterFormat((characterStyle as CharacterStyle2).CharacterFormat, currentContext);
                    if (currentStyle.BaseStyle != null)
                    {
                        (characterStyle as CharacterStyle2).ApplyBaseStyle(currentStyle.BaseStyle.Name);
                    }
                }

                // For new styles, styleKey maps to the parsed definition in currentStyle, not to
                // the style object created above.
                if (!documentStyles.ContainsKey(styleKey))
                {
                    documentStyles.Add(styleKey, currentStyle);
                }
            }
        }

        // Both fields are reset on every call, even when currentStyle was null, ready for the next
        // definition.
        pendingCaption = string.Empty;
        currentStyle = null;
    }

    /// <summary>
    /// Scans the document's styles in order and compares names exactly, so case differences do not
    /// match.
    /// </summary>
    private bool StyleExists(string name)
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
