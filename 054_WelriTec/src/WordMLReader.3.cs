/*
 * Fills a ListLevel object from one list-level XML element read forward through an XmlReader.
 * ParseListLevel walks the element's children and sends each known child name, through a shared
 * name-to-index table, to a setter or helper. ParseCustomPattern and ParseLegacyAttributes handle
 * nested or multi-attribute children, and the small Parse helpers turn attribute strings into enum
 * values with defaults. ApplyLevelText splits the level text around the placeholder for the
 * level's own number into a prefix and a suffix, and CleanNumberPrefix then rewrites the prefix.
 * Style names and picture bullets are resolved through the StyleNameIds and Pictures tables, so
 * those tables must already be filled when a level is parsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// The reader must sit on the level's start element. A null listLevel throws ArgumentException,
    /// and any other element name throws XmlException with the actual name appended. On return the
    /// reader is on the matching end node, or at EOF.
    /// </summary>
    private void ParseListLevel(XmlReader reader, ListLevel listLevel)
    {
        int seed = 3;
        if (listLevel == null)
        {
            throw new ArgumentException(BookmarkStart.b("", seed));
        }
        if (reader.LocalName != BookmarkStart.b("", seed))
        {
            throw new XmlException(BookmarkStart.b("", seed) + reader.LocalName);
        }
        // A self-closing element has no children, so the level keeps whatever values it already
        // had.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The loop stops at the first node whose local name equals the start element's name. In
        // practice that is the closing tag, so a nested element with the same name would also end
        // the loop early.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null)
                {
                    // The table is static and built lazily on first use, then shared by every
                    // later call. It maps child names to the case numbers 0 to 12 used in the
                    // switch below. Names missing from the table are skipped without error.
                    if (ElementIndexTable.ListLevelElements == null)
                    {
                        Dictionary<string, int> elements = new Dictionary<string, int>(13);
                        elements.Add(BookmarkStart.b("", seed), 0);
                        elements.Add(BookmarkStart.b("", seed), 1);
                        elements.Add(BookmarkStart.b("", seed), 2);
                        elements.Add(BookmarkStart.b("", seed), 3);
                        elements.Add(BookmarkStart.b("", seed), 4);
                        elements.Add(BookmarkStart.b("", seed), 5);
                        elements.Add(BookmarkStart.b("", seed), 6);
                        elements.Add(BookmarkStart.b("", seed), 7);
                        elements.Add(BookmarkStart.b("", seed), 8);
                        elements.Add(BookmarkStart.b("", seed), 9);
                        elements.Add(BookmarkStart.b("", seed), 10);
                        elements.Add(BookmarkStart.b("", seed), 11);
                        elements.Add(BookmarkStart.b("", seed), 12);
                        ElementIndexTable.ListLevelElements = elements;
                    }

                    int index;
                    if (ElementIndexTable.ListLevelElements.TryGetValue(localName, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                // int.Parse throws if the attribute is missing or not an integer,
                                // so a malformed start value stops the whole parse.
                                listLevel.StartAt = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]));
                                break;

                            case 1:
                                // Paragraph and character formatting are read into the level's own
                                // format objects. They are not replaced by new ones.
                                ReadParagraphProperties(reader, listLevel.ParagraphFormat);
                                break;

                            case 2:
                                ReadCharacterFormat(reader, listLevel.CharacterFormat);
                                break;

                            case 3:
                                // The element's presence alone sets the flag; none of its
                                // attributes are read.
                                listLevel.IsLegalStyleNumbering = true;
                                break;

                            case 4:
                            {
                                string restart = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                                // Only one specific restart value sets NoRestartByHigher. Any
                                // other value, or a missing attribute, leaves the flag as it was.
                                if (restart == BookmarkStart.b("", seed))
                                {
                                    listLevel.NoRestartByHigher = true;
                                }
                                break;
                            }

                            case 5:
                            {
                                string styleId = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                                // When the id is a known style id, the mapped style name is
                                // stored. Otherwise the raw id is kept as the name.
                                if (StyleNameIds.ContainsKey(styleId))
                                {
                                    listLevel.ParaStyleName = StyleNameIds[styleId];
                                }
                                else
                                {
                                    listLevel.ParaStyleName = styleId;
                                }
                                break;
                            }

                            case 6:
                            {
                                string bulletId = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                                // An id with no matching picture leaves PicBullet unchanged rather
                                // than clearing it.
                                if (Pictures.ContainsKey(bulletId))
                                {
                                    listLevel.PicBullet = Pictures[bulletId];
                                }
                                break;
                            }

                            case 7:
                            {
                                string patternType = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                                // The pattern type is set before the level text in document order,
                                // and ApplyLevelText depends on it to tell bullets from numbers.
                                listLevel.PatternType = ParseListPatternType(patternType);
                                break;
                            }

                            case 8:
                                ParseCustomPattern(reader, listLevel);
                                break;

                            case 9:
                            {
                                string levelText = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                                ApplyLevelText(listLevel, levelText);
                                break;
                            }

                            case 10:
                            {
                                string alignment = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                                listLevel.NumberAlignment = ParseNumberAlignment(alignment);
                                break;
                            }

                            case 11:
                            {
                                string followCharacter = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                                listLevel.FollowCharacter = ParseFollowCharacter(followCharacter);
                                break;
                            }

                            // This case calls a helper that reads the attributes of the current
                            // element rather than its children.
                            case 12:
                                ParseLegacyAttributes(reader, listLevel);
                                break;
                        }
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Reads the children of a custom-pattern element, matching their names in lower case. It stops
    /// at the first node that shares the start element's name.
    /// </summary>
    private void ParseCustomPattern(XmlReader reader, ListLevel listLevel)
    {
        int seed = 16;
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName.ToLower();
                if (localName != null
                    && localName != BookmarkStart.b("", seed)
                    && localName != BookmarkStart.b("", seed)
                    && localName == BookmarkStart.b("", seed))
                {
                    // When the format attribute matches one marker value, the level switches to a
                    // custom pattern with a fresh ListFormat2. The pattern attribute then picks
                    // the zero padding: two, three or four leading zeros. An unmatched pattern
                    // leaves CustomPart at its default.
                    string format = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                    if (format == BookmarkStart.b("", seed))
                    {
                        listLevel.PatternType = ListPatternType.CustomType;
                        listLevel.CustomPattern = new ListFormat2();
                        string pattern = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
                        if (pattern == BookmarkStart.b("", seed))
                        {
                            listLevel.CustomPattern.CustomPart = CustomPatternPart.LeadingTwoZero;
                        }
                        else if (pattern == BookmarkStart.b("", seed))
                        {
                            listLevel.CustomPattern.CustomPart = CustomPatternPart.LeadingThreedZero;
                        }
                        else if (pattern == BookmarkStart.b("", seed))
                        {
                            listLevel.CustomPattern.CustomPart = CustomPatternPart.LeadingFourZero;
                        }
                    }
                    else if (format != BookmarkStart.b("", seed) && listLevel.PatternType == ListPatternType.CustomType)
                    {
                        listLevel.CustomPattern.Pattern = ParseListPatternType(format);
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Reads three attributes from the current element without moving the reader. The first decides
    /// the Word6Legacy flag, and the other two give the legacy space and indent.
    /// </summary>
    private void ParseLegacyAttributes(XmlReader reader, ListLevel listLevel)
    {
        int seed = 6;
        string value = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
        // Only the three listed values clear the flag. Any other value, including a missing
        // attribute, sets it to true.
        if (value == BookmarkStart.b("", seed) || value == BookmarkStart.b("", seed) || value == BookmarkStart.b("", seed))
        {
            listLevel.Word6Legacy = false;
        }
        else
        {
            listLevel.Word6Legacy = true;
        }
        value = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
        // The value is parsed as a float with NumberStyles.Number under the current culture, then
        // truncated toward zero. For example, 12.7 gives 12 and -3.9 gives -3.
        listLevel.LegacySpace = (int)float.Parse(value, NumberStyles.Number);
        value = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
        listLevel.LegacyIndent = (int)float.Parse(value, NumberStyles.Number);
    }

    /// <summary>
    /// Maps a follow-character attribute to an enum. A null or unrecognized value yields Nothing.
    /// </summary>
    private FollowCharacterType ParseFollowCharacter(string value)
    {
        int seed = 0;
        if (value == null)
        {
            return FollowCharacterType.Nothing;
        }
        if (value == BookmarkStart.b("", seed))
        {
            return FollowCharacterType.Tab;
        }
        if (value == BookmarkStart.b("", seed))
        {
            return FollowCharacterType.Space;
        }
        return FollowCharacterType.Nothing;
    }

    /// <summary>
    /// Maps a justification attribute to an alignment. A null or unrecognized value falls back to
    /// Left.
    /// </summary>
    private ListNumberAlignment ParseNumberAlignment(string value)
    {
        int seed = 15;
        if (value == null)
        {
            return ListNumberAlignment.Left;
        }
        if (value == BookmarkStart.b("", seed))
        {
            return ListNumberAlignment.Center;
        }
        if (value == BookmarkStart.b("", seed))
        {
            return ListNumberAlignment.Right;
        }
        return ListNumberAlignment.Left;
    }

    /// <summary>
    /// A bullet level stores the whole text as its bullet character and returns early. That is why
    /// PatternType must be set before this method runs.
    /// </summary>
    private void ApplyLevelText(ListLevel listLevel, string levelText)
    {
        int seed = 8;
        if (listLevel.PatternType == ListPatternType.Bullet)
        {
            listLevel.BulletCharacter = levelText;
            return;
        }

        listLevel.LevelText = levelText;
        // LevelNumber is zero-based, while the placeholder uses the one-based number: level 0
        // looks for a placeholder ending in "1".
        int levelNumber = listLevel.LevelNumber + 1;
        string placeholder = BookmarkStart.b("", seed) + levelNumber.ToString();
        int position = levelText.IndexOf(placeholder);
        // Without the level's own placeholder, the text is treated as having no number. The whole
        // text becomes the prefix and the suffix is left untouched. Only empty text clears both
        // the prefix and the suffix.
        if (position == -1)
        {
            listLevel.NoPlaceholder = true;
            if (string.IsNullOrEmpty(levelText))
            {
                listLevel.NumberSufix = null;
                listLevel.NumberPrefix = null;
            }
            else
            {
                listLevel.NumberPrefix = levelText;
            }
            listLevel.NoLevelText = true;
            return;
        }

        listLevel.NumberPrefix = levelText.Substring(0, position);
        listLevel.NumberPrefix = CleanNumberPrefix(listLevel.NumberPrefix);
        // The suffix starts two characters after the placeholder's start. For example, with text
        // of length 5 and the placeholder at index 1, the prefix is characters 0 to 0 and the
        // suffix is characters 3 to 4.
        int suffixStart = position + 2;
        listLevel.NumberSufix = levelText.Substring(suffixStart, levelText.Length - suffixStart);
    }

    /// <summary>
    /// Null or empty input is returned unchanged. Otherwise nine replacements run in a fixed order,
    /// and each one sees the output of the one before it, so reordering them can change the result.
    /// </summary>
    private string CleanNumberPrefix(string prefix)
    {
        int seed = 10;
        if (string.IsNullOrEmpty(prefix))
        {
            return prefix;
        }

        string str = prefix;
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        str = str.Replace(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
        return str;
    }
}
