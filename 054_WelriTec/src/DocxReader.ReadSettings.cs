/*
 * Reads a document settings element from an XmlReader and copies what it finds onto the shared
 * document object and onto flags held by this reader. ReadSettings walks the child elements until
 * it reaches the closing name it is given, and looks up each element's local name in a lookup
 * table that is built once. It then either applies the value directly, hands the reader to a
 * helper such as ReadNoteSettings or ReadAttributes, skips the subtree, or stores an unknown
 * element in document.DocxProps2010. LoadFontLanguage is separate: it rewinds a stream, checks its
 * root element and loads the theme font language into the same document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class DocxReader : System.IDisposable {

    /// <summary>
    /// Consumes nodes from A_0 until the reader's current LocalName equals A_1, so the caller must
    /// pass the name of the enclosing element. Every case except those that advance the reader
    /// themselves ends with one A_0.Read().
    /// </summary>
    private void ReadSettings(System.Xml.XmlReader A_0, string A_1)
    {
        // Set by any case whose call already left the reader on the next node to process, so that
        // the shared Read at the bottom of the loop does not skip a sibling.
        bool skipRead = false;
        // Tracks whether the background-shape element was seen anywhere in the loop; this decides
        // the background type once the loop ends.
        bool hasBackgroundShape = false;

        // The loop exits only on a node named A_1, whatever its node type, so a document that
        // lacks that name keeps reading until the reader stops moving.
        while (A_0.LocalName != A_1)
        {
            skipRead = false;
            // Text, whitespace and end-tag nodes carry nothing here and are stepped over one at a
            // time.
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            string localName = A_0.LocalName;
            // -1 falls through to the default case, so an element with no table entry is kept
            // instead of dropped.
            int index = -1;
            if (localName != null)
            {
                // The table is static and is filled only on first use, and every later call reuses
                // the same dictionary.
                if (KeywordTables.TokenTable106 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(36)
                {
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        0
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        1
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        2
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        3
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        4
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        5
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        6
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        7
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        8
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        9
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        10
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        11
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        12
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        13
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        14
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        15
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        16
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        17
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        18
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        19
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        20
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        21
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        22
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        23
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        24
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        25
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        26
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        27
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        28
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        29
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        30
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        31
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        32
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        33
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        34
                    },
                    {
                        WelriTec.BookmarkStart.b("", 19),
                        35
                    }
                };
                    KeywordTables.TokenTable106 = dictionary;
                }

                // TryGetValue leaves index at 0 on a miss, so it is reset to -1 to avoid treating
                // an unknown name as case 0.
                if (!KeywordTables.TokenTable106.TryGetValue(localName, out index))
                    index = -1;
            }

            switch (index)
            {
                case 0:
                    {
                        // Sets gutter-at-top on the document settings and on each section that
                        // already exists, so sections added after this point do not get the flag
                        // from here.
                        HasSectionsLoaded = true;
                        document.Settings.GutterAtTop = true;
                        // The explicit enumerator with Dispose in finally does the same work as a
                        // foreach over the non-generic Sections collection.
                        IEnumerator enumerator = document.Sections.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                WelriTec.Section current = (WelriTec.Section)enumerator.Current;
                                current.PageSetup.GutterAtTop = true;
                            }
                        }
                        finally
                        {
                            IDisposable disposable = enumerator as IDisposable;
                            if (disposable != null) disposable.Dispose();
                        }

                        break;
                    }

                case 1:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string val = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19), space);
                        if (val == null)
                            break;
                        // Trailing percent signs are removed before parsing, so "150%" and "150"
                        // both give 150. Text that is not an integer makes int.Parse throw, and
                        // the exception leaves ReadSettings.
                        int value = int.Parse(val.TrimEnd('%'), NumberStyles.Integer, CultureInfo.InvariantCulture);
                        document.ViewSetup.SetZoomPercent(value);
                        break;
                    }

                case 2:
                    document.EmbedFontsInFile = true;
                    break;

                case 3:
                    document.EmbedSystemFonts = true;
                    break;

                case 4:
                    document.SaveSubsetFonts = true;
                    break;

                case 5:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        // The attribute value is multiplied by 20 and truncated toward zero, so 36
                        // becomes 720 and 0.04 becomes 0.
                        document.Settings.DefaultTabStop = (int)(ReadTwipsAttribute(A_0, WelriTec.BookmarkStart.b("", 19), space) * 20f);
                        break;
                    }

                case 6:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string align = ReadAttributeValue(A_0, WelriTec.BookmarkStart.b("", 19), space);
                        // A missing or empty value also sets the flag. The first comparison
                        // lower-cases with the current culture, and the second is an exact match.
                        if (string.IsNullOrEmpty(align)
                            || align.ToLower() == WelriTec.BookmarkStart.b("", 19)
                            || align == WelriTec.BookmarkStart.b("", 19))
                            ShouldSkipSection = true;
                        break;
                    }

                case 7:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string val = ReadAttributeValue(A_0, WelriTec.BookmarkStart.b("", 19), space);
                        // The flag is raised only for a non-empty value that IsTableElementName
                        // does not recognise; an absent attribute leaves it unchanged.
                        if (!string.IsNullOrEmpty(val) && !IsTableElementName(val))
                            HasPendingNode = true;
                        break;
                    }

                case 8:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string val = ReadAttributeValue(A_0, WelriTec.BookmarkStart.b("", 19), space);
                        // Same test as the case above, but it sets IsCompatibilityMode instead.
                        if (!string.IsNullOrEmpty(val) && !IsTableElementName(val))
                            IsCompatibilityMode = true;
                        break;
                    }

                case 9:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string spelling = ReadAttributeValue(A_0, WelriTec.BookmarkStart.b("", 19), space);
                        // Spelling and grammar states are checked on their own, so either one can
                        // be marked Clean without the other; a value that does not match leaves
                        // that state untouched.
                        if (!string.IsNullOrEmpty(spelling) && spelling == WelriTec.BookmarkStart.b("", 19))
                            document.GrammarSpellingData.SetSpellState(WelriTec.ProofState.Clean);

                        string grammar = ReadAttributeValue(A_0, WelriTec.BookmarkStart.b("", 19), namespaceUris[WelriTec.BookmarkStart.b("", 19)]);
                        if (!string.IsNullOrEmpty(grammar) && grammar == WelriTec.BookmarkStart.b("", 19))
                            document.GrammarSpellingData.SetGrammarState(WelriTec.ProofState.Clean);
                        break;
                    }

                case 10:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string val = ReadAttributeValue(A_0, WelriTec.BookmarkStart.b("", 19), space);
                        // ThemeFontName is assigned even when the attribute is absent, which
                        // overwrites any earlier value with null.
                        ThemeFontName = val;
                        IEnumerator enumerator1 = document.Sections.GetEnumerator();
                        WelriTec.Section section;
                        try
                        {
                            while (enumerator1.MoveNext())
                            {
                                section = (WelriTec.Section)enumerator1.Current;
                                // With no value, every section keeps its current spacing control;
                                // the loop still runs but changes nothing.
                                if (val == null)
                                    continue;
                                // Only three values are recognised, and any other value leaves
                                // each section's setting as it was.
                                if (val == WelriTec.BookmarkStart.b("", 19))
                                    section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.doNotCompress;
                                else if (val == WelriTec.BookmarkStart.b("", 19))
                                    section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuation;
                                else if (val == WelriTec.BookmarkStart.b("", 19))
                                    section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuationAndJapaneseKana;
                            }
                        }
                        finally
                        {
                            IDisposable disposable = enumerator1 as IDisposable;
                            if (disposable != null) disposable.Dispose();
                        }

                        break;
                    }

                case 11:
                    document.Settings.HideSpellingErrors = true;
                    break;

                case 12:
                    // Recording this lets the check after the loop tell that a background-shape
                    // element was present.
                    hasBackgroundShape = true;
                    document.ViewSetup.DisplayBackgroundShape = true;
                    break;

                case 13:
                    document.ViewSetup.DoNotDisplayPageBoundaries = true;
                    break;

                case 14:
                    // The two note cases share one reader and differ only in the first flag passed
                    // to ReadNoteSettings.
                    ReadNoteSettings(A_0, true, false);
                    break;

                case 15:
                    ReadNoteSettings(A_0, false, false);
                    break;

                case 16:
                    document.TrackChanges = true;
                    break;

                // The element is recognised but ignored; only the common Read below moves past it.
                case 17:
                    break;

                case 18:
                    // ReadAttributes leaves the reader on the element's last attribute, and the
                    // Read after the switch moves on from there.
                    ReadAttributes(A_0);
                    break;

                case 19:
                case 20:
                case 21:
                case 22:
                    // Skip already moves past the whole subtree to the next node, which is why
                    // skipRead stops the extra Read.
                    A_0.Skip();
                    skipRead = true;
                    break;

                case 23:
                    // A new LocaleIds is created only when the element has attributes, and it
                    // replaces any language already set on the document.
                    if (A_0.AttributeCount > 0)
                    {
                        document.ThemeFontLanguage = new LocaleIds();
                        ReadLocaleTarget(A_0, document.ThemeFontLanguage);
                    }
                    break;

                case 24:
                    HasHeaderFooterSection = true;
                    // Only the first section gets odd/even headers here. With no sections the flag
                    // HasHeaderFooterSection is still set, but no page setup is changed.
                    if (document.Sections.Count != 0)
                        document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
                    break;

                case 25:
                    // An empty element has no children to read, so ReadVariables is called only
                    // when content may follow.
                    if (!A_0.IsEmptyElement)
                        ReadVariables(A_0);
                    break;

                case 26:
                    ReadViewSetup(A_0);
                    break;

                case 27:
                    ReadDocumentProtection(A_0);
                    break;

                case 28:
                    ReadBookmarks(A_0);
                    break;

                case 29:
                    ReadCompatibilitySettings(A_0);
                    break;

                case 30:
                    // The toggle cases 30, 33, 34 and 35 assign the parsed value directly, so an
                    // explicit false clears a setting that was set earlier.
                    document.Settings.AutoHyphenation = ReadToggleValue(A_0);
                    break;

                case 31:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string val = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19), space);
                        // An absent attribute leaves the limit unchanged, while text that is not
                        // an integer throws from int.Parse.
                        if (val != null)
                            document.Settings.ConsecutiveHyphenLimit = int.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        break;
                    }

                case 32:
                    {
                        string space = namespaceUris[WelriTec.BookmarkStart.b("", 19)];
                        string val = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19), space);
                        // Converted like the default tab stop: the parsed value times 20,
                        // truncated, so 18.5 gives 370.
                        if (!string.IsNullOrEmpty(val))
                            document.Settings.HyphenationZone = (int)(ParseTwips(val) * 20f);
                        break;
                    }

                case 33:
                    document.Settings.DoNotHyphenateCaps = ReadToggleValue(A_0);
                    break;

                case 34:
                    document.Settings.RemovePersonalInformation = ReadToggleValue(A_0);
                    break;

                case 35:
                    // Inverted: a true toggle turns EmbedLinguisticData off.
                    document.Settings.EmbedLinguisticData = !ReadToggleValue(A_0);
                    break;

                default:
                    // Unknown elements are copied whole into DocxProps2010 so they are kept with
                    // the document. No Read follows, so scanning resumes wherever CopyNodeToStream
                    // leaves the reader.
                    document.DocxProps2010.Add(CopyNodeToStream(A_0));
                    skipRead = true;
                    break;
            }

            // Each handled element is followed by exactly one Read unless its case already moved
            // the reader.
            if (!skipRead)
                A_0.Read();
        }

        // Without the background-shape element, the document background is forced to NoBackground,
        // whatever it was before.
        if (!hasBackgroundShape)
            document.Background.Type = WelriTec.Documents.BackgroundType.NoBackground;
    }

    /// <summary>
    /// Copies every attribute of the current element into the settings' extended-attribute map,
    /// keyed by local name.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlReader A_0)
    {
        for (int i = 0; i < A_0.AttributeCount; i++)
        {
            // Moving to each attribute by index reaches all of them in document order; the reader
            // is not moved back to the element afterwards.
            A_0.MoveToAttribute(i);
            string name = A_0.LocalName;
            // The value is looked up under one fixed namespace, so an attribute from another
            // namespace is stored with a null value under its local name.
            string value = A_0.GetAttribute(name, namespaceUris[WelriTec.BookmarkStart.b("", 4)]);
            // A repeated local name overwrites the earlier value instead of throwing on a
            // duplicate key.
            if (document.Settings.GetExtendedAttributes().ContainsKey(name))
                document.Settings.GetExtendedAttributes()[name] = value;
            else
                document.Settings.GetExtendedAttributes().Add(name, value);
        }
    }

    /// <summary>
    /// Parses a separate XML stream and copies the language settings it holds into
    /// document.ThemeFontLanguage.
    /// </summary>
    private void LoadFontLanguage(System.IO.Stream A_0)
    {
        // The stream is rewound first, so the same stream can be passed after an earlier read has
        // moved its position.
        A_0.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(A_0);
        if (reader == null)
            throw new Exception(WelriTec.BookmarkStart.b("", 12));

        // Skips the declaration, comments and whitespace to reach the first element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        // Only two root names are accepted; any other throws an XmlException whose message ends
        // with the name actually found.
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 12) && reader.LocalName != WelriTec.BookmarkStart.b("", 12))
            throw new XmlException(WelriTec.BookmarkStart.b("", 12) + reader.LocalName);

        // An empty root has nothing to load, so the theme font language is left as it was.
        if (reader.IsEmptyElement)
            return;

        // Language data is read only when a matching element in the expected namespace is found;
        // otherwise the method returns without changing anything.
        if (reader.ReadToNextSibling(WelriTec.BookmarkStart.b("", 12), namespaceUris[WelriTec.BookmarkStart.b("", 12)]))
            ReadLocaleTarget(reader, document.ThemeFontLanguage);
    }
}
