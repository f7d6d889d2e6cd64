internal partial class ShapeXmlReader : System.IDisposable
{
    /// <summary>
    /// Reads settings elements until the closing boundary and applies each one to this.document or
    /// to reader fields. The first node of any type whose local name equals elementName ends the
    /// loop, so the caller must position the reader past the opening element of that name, or the
    /// method returns at once. Every node in between, nested children included, passes through the
    /// same lookup, because non-skipping branches step into the element with a single Read.
    /// </summary>
    private void ReadSettings(System.Xml.XmlReader reader, string elementName)
    {
        // Passed unchanged as the second argument of every ClipboardData.b call in this method.
        int ent = 1;
        bool readerAdvanced = false;
        // Collected across the whole loop and checked only on exit, so the order of elements
        // within the settings block does not matter.
        bool displayBackgroundShape = false;
        while (true)
        {
            if (reader.LocalName == elementName)
            {
                // If no element mapped to index 8 was seen, the background type is reset to
                // NoBackground. A document with no such element therefore always leaves here with
                // no background.
                if (!displayBackgroundShape)
                {
                    this.document.Background.Type = WelriTec.Documents.BackgroundType.NoBackground;
                }
                return;
            }
            // Cleared on every pass. Only branches that move the reader themselves (Skip or
            // CopyNodeToStream) set it again, which stops the Read at the bottom from skipping an
            // extra node.
            readerAdvanced = false;
            // Text, whitespace, end tags and other non-element nodes are stepped over one at a
            // time without a lookup.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            // Stays at -1 when there is no name or the lookup misses, which sends the element to
            // the default branch.
            int settingIndex = -1;
            if (localName != null)
            {
                // The name-to-index table is built on first use and kept in AlignmentLookup.vzv
                // for later calls. Its capacity of 30 matches the 30 entries, indices 0 to 29.
                if (AlignmentLookup.vzv == null)
                {
                    AlignmentLookup.vzv = new System.Collections.Generic.Dictionary<string, int>(30)
                    {
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 0 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 1 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 2 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 3 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 4 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 5 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 6 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 7 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 8 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 9 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 10 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 11 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 12 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 13 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 14 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 15 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 16 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 17 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 18 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 19 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 20 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 21 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 22 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 23 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 24 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 25 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 26 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 27 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 28 },
                        { Spire.CompoundFile.Doc.ClipboardData.b("", ent), 29 }
                    };
                }
                // TryGetValue sets the out value to 0 on a miss, which would wrongly select case
                // 0. Resetting it to -1 keeps unknown names out of that branch.
                if (!AlignmentLookup.vzv.TryGetValue(localName, out settingIndex))
                {
                    settingIndex = -1;
                }
            }
            switch (settingIndex)
            {
                case 0:
                    {
                        // A missing attribute leaves the current zoom untouched.
                        string zoomValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        if (zoomValue != null)
                        {
                            // The value is parsed with the invariant culture, so "150" gives 150
                            // whatever the thread culture is. A non-numeric or out-of-range value
                            // throws from int.Parse and aborts the whole read.
                            int zoom = int.Parse(zoomValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                            this.document.ViewSetup.ln(zoom);
                        }
                        break;
                    }
                case 1:
                    {
                        // Stored in defaultTabWidth as well as pushed to each section. The loop
                        // below reaches only sections that already exist in this.document.
                        float tabWidth = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        this.defaultTabWidth = tabWidth;
                        foreach (WelriTec.Section section in this.document.Sections)
                        {
                            section.PageSetup.DefaultTabWidth = tabWidth;
                        }
                        break;
                    }
                case 2:
                    {
                        string value = ReadAttributeValue(reader, Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        // A missing or empty attribute counts as a match here, as does either of
                        // the two compared strings. The first comparison ignores case through
                        // ToLower, and the second is exact.
                        if (string.IsNullOrEmpty(value) || value.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", ent) || value == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                        {
                            this.alignBordersAndEdges = true;
                        }
                        break;
                    }
                case 3:
                    {
                        string value = ReadAttributeValue(reader, Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        if (string.IsNullOrEmpty(value) || value.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", ent) || value == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                        {
                            // Same test as the previous case, but a match clears a pending flag
                            // instead of setting one.
                            this.gutterPending = false;
                        }
                        break;
                    }
                case 4:
                    {
                        string value = ReadAttributeValue(reader, Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        if (string.IsNullOrEmpty(value) || value.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", ent) || value == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                        {
                            this.marginPending = false;
                        }
                        break;
                    }
                case 5:
                    {
                        // Two separate attributes are read from the same element. Each one, if it
                        // equals its expected string, marks a different part of
                        // GrammarSpellingData as Clean. A missing attribute leaves that part
                        // unchanged.
                        string proofState = ReadAttributeValue(reader, Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        if (!string.IsNullOrEmpty(proofState) && proofState == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                        {
                            this.document.GrammarSpellingData.__n6b86b273ff34fce19d6b804e(WelriTec.ProofState.Clean);
                        }
                        proofState = ReadAttributeValue(reader, Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        if (!string.IsNullOrEmpty(proofState) && proofState == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                        {
                            this.document.GrammarSpellingData.nje(WelriTec.ProofState.Clean);
                        }
                        break;
                    }
                case 6:
                    {
                        string characterSpacing = ReadAttributeValue(reader, Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        // The raw string is kept even when it matches none of the three values
                        // compared below.
                        this.characterSpacingValue = characterSpacing;
                        foreach (WelriTec.Section section in this.document.Sections)
                        {
                            // Checked per section: an unmatched value leaves every section's
                            // CharacterSpacingControl as it was. With no sections, only the field
                            // above changes.
                            if (characterSpacing == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                            {
                                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.doNotCompress;
                            }
                            else if (characterSpacing == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                            {
                                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuation;
                            }
                            else if (characterSpacing == Spire.CompoundFile.Doc.ClipboardData.b("", ent))
                            {
                                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuationAndJapaneseKana;
                            }
                        }
                        break;
                    }
                case 7:
                    this.document.DOP.rcd(true);
                    break;
                case 8:
                    // Only recorded here. The background decision is made when the loop exits.
                    displayBackgroundShape = true;
                    break;
                case 9:
                    this.document.DOP.rbw().rfz(true);
                    break;
                case 10:
                    // Cases 10 and 11 share ReadNotePositions and differ only in the first flag
                    // passed.
                    ReadNotePositions(reader, true, false);
                    break;
                case 11:
                    ReadNotePositions(reader, false, false);
                    break;
                case 12:
                    this.document.TrackChanges = true;
                    break;
                case 13:
                    // Recognized but ignored. Its children, if any, are still visited by the loop
                    // after the Read below.
                    break;
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                    // Skip moves past the element together with its whole subtree, so none of its
                    // children reach the lookup.
                    reader.Skip();
                    readerAdvanced = true;
                    break;
                case 19:
                    // An element without attributes keeps the existing ThemeFontLanguage. One with
                    // attributes replaces it with a fresh LocaleIds before the locale values are
                    // read into it.
                    if (reader.AttributeCount > 0)
                    {
                        this.document.ThemeFontLanguage = new LocaleIds();
                        ReadLocaleSettings(reader, this.document.ThemeFontLanguage);
                    }
                    break;
                case 20:
                    // The flag is always set, but the page setup changes only when at least one
                    // section exists, and then only on the first section.
                    this.applySectionSettings = true;
                    if (this.document.Sections.Count != 0)
                    {
                        this.document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
                    }
                    break;
                case 21:
                    // Empty elements have no children to read, so ReadVariables is called only for
                    // elements with content.
                    if (!reader.IsEmptyElement)
                    {
                        ReadVariables(reader);
                    }
                    break;
                case 22:
                    ReadViewType(reader);
                    break;
                case 23:
                    ReadProtection(reader);
                    break;
                case 24:
                    ReadSettingsRoot(reader);
                    break;
                case 25:
                    ReadCompatibilitySettings(reader);
                    break;
                case 26:
                    // Case 29 passes the same kind of boolean attribute, but negated.
                    this.document.DOP.rcs(ReadBoolAttribute(reader));
                    break;
                case 27:
                    {
                        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        if (value != null)
                        {
                            // As with zoom, a missing attribute is ignored and a malformed number
                            // throws.
                            this.document.DOP.rck(int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case 28:
                    {
                        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", ent), Spire.CompoundFile.Doc.ClipboardData.b("", ent));
                        if (value != null)
                        {
                            this.document.DOP.rcd(int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case 29:
                    this.document.DOP.rcn(!ReadBoolAttribute(reader));
                    break;
                default:
                    // Any unrecognized element is copied, subtree included, into DocxProps2010.
                    // Its content is kept rather than interpreted. The branch treats the reader as
                    // already moved past the node, so no Read follows.
                    this.document.DocxProps2010.Add(CopyNodeToStream(reader));
                    readerAdvanced = true;
                    break;
            }
            // Moves onto the next node, which is the first child for an element with content. This
            // is how nested elements get visited by the same loop.
            if (!readerAdvanced)
            {
                reader.Read();
            }
        }
    }
}
