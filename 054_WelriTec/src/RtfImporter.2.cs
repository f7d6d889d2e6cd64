/*
 * Runs the main token loop of an RTF import: each token read from Reader is matched against marker
 * strings from ClipboardData.b and sent to group handling, control-word parsing, table-specific
 * entry handlers chosen by jhy(), or text input. State is shared through fields such as
 * CurrentKeyword, TargetName, CurrentKeyword2, LastTokenType and the current font, color, style
 * and paragraph, which later iterations read back. After the loop ends, open tables are closed,
 * the last paragraph is flushed, jhr() is added and page setup is applied. Smaller helpers commit
 * finished font, color and style entries into the importer's lookups and the document.
 */
using System;
using WelriTec;
using Spire.CompoundFile.Doc;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class RtfImporter : IDisposable
    {
        /// <summary>
        /// Each pass handles the token already in CurrentKeyword and reads the next one at the
        /// bottom, so the first token must be read before the loop starts.
        /// </summary>
        public void ImportRtfToken()
        {
            // document.arp stays true for the whole loop and finalization and is set back to false
            // only as the last step.
            document.arp = true;
            CurrentKeyword = Reader.ReadText();
            // Continues while groupStack is null or still has entries, and either
            // Reader.Reader2().myx() is false or the token is non-blank, contains no stop marker
            // and differs from the previous token kept in TargetName.
            while ((groupStack == null || groupStack.Count > 0)
                && (!Reader.Reader2().myx()
                    || (Reader.Reader2().myx()
                        && !string.IsNullOrEmpty(CurrentKeyword.Trim())
                        && !CurrentKeyword.Contains(ClipboardData.b("", 3))
                        && CurrentKeyword != TargetName)))
            {
                if (CurrentKeyword == ClipboardData.b("", 3))
                {
                    LastTokenType = RtfTokenType.GroupStart;
                    // Group start and group end are paired: state saved here is expected to be
                    // consumed by ProcessTokens at the matching end.
                    SaveGroupState();
                }
                else if (CurrentKeyword == ClipboardData.b("", 3))
                {
                    LastTokenType = RtfTokenType.GroupEnd;
                    ProcessTokens();
                }
                else if (CurrentKeyword == ClipboardData.b("", 3))
                {
                    // A pending list entry is completed by this token; the flag is cleared
                    // afterwards so the same entry is not applied again on the next such token.
                    if (hasPendingToken)
                    {
                        if (jhy() == RtfTableType.ListTable)
                        {
                            ApplyListLevel();
                        }
                        else if (jhy() == RtfTableType.ListOverrideTable)
                        {
                            // One DocumentStyle is created per listName and remembered in jif(),
                            // so later overrides with the same listName fetch that style and add
                            // further levels to it.
                            if (!jif().ContainsKey(listName))
                            {
                                jbt = new DocumentStyle(document);
                                // Appending a new Guid keeps each generated override name unique
                                // even when listName values repeat.
                                jbt.Name = ClipboardData.b("", 3) + Guid.NewGuid();
                                jif().Add(listName, jbt.Name);
                                document.ListOverrides.jpm(jbt);
                            }
                            else
                            {
                                jbt = document.ListOverrides.jpm(jif()[listName]);
                            }
                            // listOverrideIndex grows by one per completed entry, so consecutive
                            // entries fill successive level slots of the style.
                            jbt.ika().gca(listOverrideIndex, BuildLevelFormat());
                            listOverrideIndex++;
                        }
                        hasPendingToken = false;
                    }
                    LastTokenType = RtfTokenType.Unknown;
                    Reader.TokenType(RtfTokenType.Unknown);
                    // Inside the color table, each of the two checks that matches stores the
                    // current color, and StoreListEntry starts a fresh one.
                    if (jhy() == RtfTableType.ColorTable)
                    {
                        if (auxText == ClipboardData.b("", 3))
                        {
                            StoreListEntry();
                        }
                        if (CurrentKeyword2 == ClipboardData.b("", 3))
                        {
                            StoreListEntry();
                        }
                    }
                    else if (jhy() == RtfTableType.FontTable)
                    {
                        RegisterEntry();
                    }
                    else if (jhy() == RtfTableType.StyleSheet)
                    {
                        ApplyStyle2();
                    }
                    else
                    {
                        HandleTextInput(CurrentKeyword);
                    }
                }
                else if (CurrentKeyword.StartsWith(ClipboardData.b("", 3))
                    && (CurrentKeyword != ClipboardData.b("", 3) || !IsInFootnote))
                {
                    LastTokenType = RtfTokenType.ControlWord;
                    ParseLine();
                }
                else if (CurrentKeyword == ClipboardData.b("", 3) || CurrentKeyword == ClipboardData.b("", 3) || CurrentKeyword == string.Empty)
                {
                    LastTokenType = RtfTokenType.Unknown;
                    Reader.TokenType(RtfTokenType.Text);
                }
                else
                {
                    // When the previous token is one of two markers, the first character of a
                    // longer token is dropped, so a five-character token reaches HandleTextInput
                    // as its last four characters.
                    if ((TargetName == ClipboardData.b("", 3) || TargetName == ClipboardData.b("", 3))
                        && CurrentKeyword.StartsWith(ClipboardData.b("", 3)) && CurrentKeyword.Length > 1)
                    {
                        CurrentKeyword = CurrentKeyword.Substring(1);
                    }
                    HandleTextInput(CurrentKeyword);
                }

                // TargetName keeps the previous token for the loop condition and for the prefix
                // stripping above, skipping two marker tokens so they never become the previous
                // token.
                if (CurrentKeyword != null && CurrentKeyword != ClipboardData.b("", 3) && CurrentKeyword != ClipboardData.b("", 3))
                {
                    TargetName = CurrentKeyword;
                }
                // CurrentKeyword2 keeps the most recent control word; the color-table check above
                // compares it when an entry ends.
                if (CurrentKeyword != null && LastTokenType == RtfTokenType.ControlWord && CurrentKeyword != ClipboardData.b("", 3))
                {
                    CurrentKeyword2 = CurrentKeyword;
                }
                CurrentKeyword = Reader.ReadText();
                if (CurrentKeyword.Contains(ClipboardData.b("", 3)))
                {
                    TextSink = new FormFieldData();
                }
                // Outside ignored groups, these upcoming tokens set Reader.Pending2; for some of
                // them the anchor flags are also set, which needs currentAnchor to be non-null at
                // that point.
                if (!IsIgnoringGroup
                    && (CurrentKeyword == ClipboardData.b("", 3)
                        || CurrentKeyword == ClipboardData.b("", 3)
                        || CurrentKeyword == ClipboardData.b("", 3)
                        || CurrentKeyword.StartsWith(ClipboardData.b("", 3))
                        || CurrentKeyword == ClipboardData.b("", 3)
                        || CurrentKeyword == ClipboardData.b("", 3)
                        || CurrentKeyword.StartsWith(ClipboardData.b("", 3))
                        || CurrentKeyword.StartsWith(ClipboardData.b("", 3))))
                {
                    Reader.Pending2(true);
                    if ((CurrentKeyword.StartsWith(ClipboardData.b("", 3)) || CurrentKeyword.StartsWith(ClipboardData.b("", 3))) && IsTextGroup)
                    {
                        currentAnchor.IsVisible = true;
                    }
                    if (CurrentKeyword.StartsWith(ClipboardData.b("", 3)))
                    {
                        currentAnchor.IsBehindText = true;
                    }
                }
                if ((CurrentKeyword == ClipboardData.b("", 3) || CurrentKeyword == ClipboardData.b("", 3)) && IsTextGroup)
                {
                    IsInPictureShape = true;
                }
            }
            // A table still open at the end of input is closed down to level 0 before the final
            // paragraph is flushed.
            if (currentTable != null)
            {
                CloseTables(0);
                isFirstSection = false;
            }
            // The last paragraph is attached first, so it is already in place when jhr() is added
            // and page setup is applied.
            AddCurrentParagraph();
            AddItem(jhr());
            ApplyPageSetup();
            document.arp = false;
        }
        /// <summary>
        /// Paragraphs without child objects are never added. The jhr() branch runs when currentBody
        /// is null and also when currentBody already holds the paragraph, so in that case the
        /// paragraph can also be added to jhr().
        /// </summary>
        private void AddCurrentParagraph()
        {
            if (currentParagraph != null && currentParagraph.ChildObjects.Count > 0)
            {
                if (currentBody != null && !currentBody.Paragraphs.Contains(currentParagraph))
                {
                    currentBody.Paragraphs.Add(currentParagraph);
                }
                else if (!jhr().Paragraphs.Contains(currentParagraph))
                {
                    jhr().Paragraphs.Add(currentParagraph);
                }
            }
        }
        /// <summary>
        /// Compares each existing key with CurrentFont.jnr() and stops at the first match. A font
        /// is added only when its key is new and both jnr() and jnp() are non-null, and jnp() is
        /// trimmed through jnq first; CurrentFont itself is not replaced here.
        /// </summary>
        private void RegisterEntry()
        {
            bool isFontExist = false;
            isFontTableDone = false;
            foreach (var kvp in FontsByName)
            {
                if (kvp.Key == CurrentFont.jnr())
                {
                    isFontExist = true;
                    break;
                }
            }
            if (!isFontExist)
            {
                if (CurrentFont.jnr() != null)
                {
                    if (CurrentFont.jnp() != null)
                    {
                        CurrentFont.jnq(CurrentFont.jnp().Trim());
                        FontsByName.Add(CurrentFont.jnr(), CurrentFont);
                    }
                }
            }
        }
        private void StoreListEntry()
        {
            // The key is the count before insertion, so while only this method adds entries the
            // colors get 0, 1, 2 and so on in table order.
            int index = ColorsByIndex.Count;
            ColorsByIndex.Add(index, CurrentColor);
            CurrentColor = new BorderEntry();
        }
        /// <summary>
        /// A blank FooterText gets a generated name with a Guid, and currentStyle is renamed to it.
        /// If a style with that name exists, the collected formats are applied to it; otherwise a
        /// paragraph style or a character style is created, and currentStyle is recorded under
        /// currentStyleName only if that key is free, so the first entry wins. Paragraph styles use
        /// currentParagraph, which must be non-null. FooterText and currentStyle are cleared in
        /// every case.
        /// </summary>
        private void ApplyStyle2()
        {
            if (string.IsNullOrEmpty(FooterText))
            {
                FooterText = ClipboardData.b("", 7) + Guid.NewGuid();
            }
            if (currentStyle != null)
            {
                currentStyle.Name = FooterText;
                Style st = document.Styles.FindByName(currentStyle.Name);
                if (st != null)
                {
                    ApplyCharacterFormat(st.CharacterFormat, CurrentFormat);
                    if (st is ParagraphStyle)
                    {
                        CopyParagraphFormat(currentParagraph.Format, (st as ParagraphStyle).ParagraphFormat);
                    }
                }
                else
                {
                    if (currentStyle is ParagraphStyle)
                    {
                        CopyParagraphFormat(currentParagraph.Format, (currentStyle as ParagraphStyle).ParagraphFormat);
                        IParagraphStyle res = document.AddParagraphStyle(currentStyle.Name);
                        ApplyCharacterFormat(res.CharacterFormat, CurrentFormat);
                    }
                    else if (!(currentStyle is CharacterStyle2) && currentStyle is DocCharacterStyle)
                    {
                        IStyle istyle = document.awj(StyleType.CharacterStyle, currentStyle.Name);
                        ApplyCharacterFormat((istyle as DocCharacterStyle).CharacterFormat, CurrentFormat);
                    }
                    if (!DocumentStyles.ContainsKey(currentStyleName))
                    {
                        DocumentStyles.Add(currentStyleName, currentStyle);
                    }
                }
            }
            FooterText = string.Empty;
            currentStyle = null;
        }
        /// <summary>
        /// Checks every style without stopping early, using an exact case-sensitive name
        /// comparison, and returns true if any name matches.
        /// </summary>
        private bool StyleExists(string styleName)
        {
            bool haveSameName = false;
            foreach (Style style in document.Styles)
            {
                if (style.Name == styleName)
                {
                    haveSameName = true;
                }
            }
            return haveSameName;
        }
    }
