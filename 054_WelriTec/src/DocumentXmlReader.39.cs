internal partial class DocumentXmlReader : System.IDisposable
{
    /// <summary>
    /// Fills a list level's legacy flag, spacing and indent from attributes of the reader's current
    /// element; GetAttribute does not move the reader.
    /// </summary>
    private void ReadLegacyLevel(System.Xml.XmlReader reader, WelriTec.Documents.ListLevel level)
    {
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        // Only an exact, case-sensitive match with one of the three compared strings clears
        // Word6Legacy; any other value sets it.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 16)
            || value == Spire.CompoundFile.Doc.ClipboardData.b("", 16)
            || value == Spire.CompoundFile.Doc.ClipboardData.b("", 16))
        {
            level.Word6Legacy = false;
        }
        else
        {
            level.Word6Legacy = true;
        }

        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        // NumberStyles.Number accepts a sign, a decimal point and thousands separators in the
        // current culture, and the cast truncates toward zero, so "1,200.7" gives 1200 and "-3.9"
        // gives -3 under an English culture; a missing or non-numeric attribute makes float.Parse
        // throw.
        level.LegacySpace = (int)float.Parse(value, System.Globalization.NumberStyles.Number);
        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        level.LegacyIndent = (int)float.Parse(value, System.Globalization.NumberStyles.Number);
    }

    /// <summary>
    /// Maps a follow-character attribute to its enum; the checks run in order and the first match
    /// wins, while null or unrecognised text yields Nothing.
    /// </summary>
    private WelriTec.Documents.FollowCharacterType ParseFollowCharacter(string value)
    {
        if (value == null)
        {
            return WelriTec.Documents.FollowCharacterType.Nothing;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
        {
            return WelriTec.Documents.FollowCharacterType.Tab;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
        {
            return WelriTec.Documents.FollowCharacterType.Space;
        }
        return WelriTec.Documents.FollowCharacterType.Nothing;
    }

    /// <summary>
    /// Only the two compared strings give Center or Right; null or any other text falls back to
    /// Left.
    /// </summary>
    private WelriTec.Documents.ListNumberAlignment ParseNumberAlignment(string value)
    {
        if (value == null)
        {
            return WelriTec.Documents.ListNumberAlignment.Left;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
        {
            return WelriTec.Documents.ListNumberAlignment.Center;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
        {
            return WelriTec.Documents.ListNumberAlignment.Right;
        }
        return WelriTec.Documents.ListNumberAlignment.Left;
    }

    /// <summary>
    /// Stores a level's text and, for numbered levels, splits it around this level's number
    /// placeholder into prefix and suffix.
    /// </summary>
    private void ApplyLevelText(WelriTec.Documents.ListLevel level, string value)
    {
        // A bullet level keeps the whole text as its bullet character, so LevelText, prefix and
        // suffix stay as they were.
        if (level.PatternType == WelriTec.Documents.ListPatternType.Bullet)
        {
            level.BulletCharacter = value;
            return;
        }

        // For every other level the value must be non-null, since IndexOf is called on it.
        level.LevelText = value;
        // The placeholder is a fixed marker followed by the one-based level number, so LevelNumber
        // 0 searches for the marker plus "1" and LevelNumber 2 for the marker plus "3".
        string text = Spire.CompoundFile.Doc.ClipboardData.b("", 9) + (level.LevelNumber + 1).ToString();
        int index = value.IndexOf(text);
        // Without the placeholder, prefix and suffix keep their previous values.
        if (index == -1)
        {
            return;
        }

        // The prefix is everything before the match and is the only part passed through
        // StripEscapes.
        level.NumberPrefix = value.Substring(0, index);
        level.NumberPrefix = StripEscapes(level.NumberPrefix);
        // The suffix runs from two characters after the match start to the end; for a match at
        // index 3 in a 7-character value, the prefix is characters 0–2 and the suffix characters
        // 5–6.
        int length = index + 2;
        level.NumberSufix = value.Substring(length, value.Length - length);
    }

    /// <summary>
    /// Returns null or empty input unchanged; otherwise applies nine replacements in sequence.
    /// </summary>
    private string StripEscapes(string value)
    {
        if (value == null || value == string.Empty)
        {
            return value;
        }

        string result = value;
        // Each Replace works on the previous one's output, so text produced by an earlier
        // replacement can be rewritten by a later one, and reordering these lines can change the
        // result.
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        result = result.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        return result;
    }

    /// <summary>
    /// Maps a number-format attribute to a pattern type through a shared string-to-index table and
    /// a switch on the index.
    /// </summary>
    private WelriTec.Documents.ListPatternType ParsePatternType(string value)
    {
        // Null, a string missing from the table and an index without a case all fall back to
        // Bullet; no table entry maps to Bullet itself.
        if (value == null)
        {
            return WelriTec.Documents.ListPatternType.Bullet;
        }

        // The table is built on first use and kept in the static LookupTables.vyp, so later calls
        // from any instance reuse it.
        if (LookupTables.vyp == null)
        {
            // The 32 keys map in order to indices 0 to 31, matching the initial capacity; the
            // default comparer makes lookups ordinal and case-sensitive.
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(32)
            {
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 0 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 1 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 2 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 3 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 4 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 5 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 6 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 7 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 8 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 9 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 10 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 11 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 12 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 13 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 14 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 15 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 16 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 17 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 18 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 19 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 20 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 21 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 22 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 23 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 24 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 25 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 26 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 27 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 28 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 29 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 30 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 31 }
            };
            LookupTables.vyp = dictionary;
        }

        int num;
        if (!LookupTables.vyp.TryGetValue(value, out num))
        {
            return WelriTec.Documents.ListPatternType.Bullet;
        }

        // Each index selects one enum member; for example a key stored with index 1 returns Arabic
        // and one with index 31 returns KoreanLegal.
        switch (num)
        {
            case 0:
                return WelriTec.Documents.ListPatternType.None;
            case 1:
                return WelriTec.Documents.ListPatternType.Arabic;
            case 2:
                return WelriTec.Documents.ListPatternType.UpRoman;
            case 3:
                return WelriTec.Documents.ListPatternType.LowRoman;
            case 4:
                return WelriTec.Documents.ListPatternType.UpLetter;
            case 5:
                return WelriTec.Documents.ListPatternType.LowLetter;
            case 6:
                return WelriTec.Documents.ListPatternType.Ordinal;
            case 7:
                return WelriTec.Documents.ListPatternType.OrdinalText;
            case 8:
                return WelriTec.Documents.ListPatternType.LeadingZero;
            case 9:
                return WelriTec.Documents.ListPatternType.CardinalText;
            case 10:
                return WelriTec.Documents.ListPatternType.AiueoFullWidth;
            case 11:
                return WelriTec.Documents.ListPatternType.Special;
            case 12:
                return WelriTec.Documents.ListPatternType.ChineseLegalSimplified;
            case 13:
                return WelriTec.Documents.ListPatternType.ChineseCountingThousand;
            case 14:
                return WelriTec.Documents.ListPatternType.IdeographTraditional;
            case 15:
                return WelriTec.Documents.ListPatternType.IdeographZodiac;
            case 16:
                return WelriTec.Documents.ListPatternType.IdeographZodiacTraditional;
            case 17:
                return WelriTec.Documents.ListPatternType.TaiwaneseCounting;
            case 18:
                return WelriTec.Documents.ListPatternType.IdeographLegalTraditional;
            case 19:
                return WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand;
            case 20:
                return WelriTec.Documents.ListPatternType.TaiwaneseDigital;
            case 21:
                return WelriTec.Documents.ListPatternType.ChineseCounting;
            case 22:
                return WelriTec.Documents.ListPatternType.JapaneseCounting;
            case 23:
                return WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand;
            case 24:
                return WelriTec.Documents.ListPatternType.JapaneseLegal;
            case 25:
                return WelriTec.Documents.ListPatternType.DecimalEnclosedCircle;
            case 26:
                return WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese;
            case 27:
                return WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop;
            case 28:
                return WelriTec.Documents.ListPatternType.KoreanCounting;
            case 29:
                return WelriTec.Documents.ListPatternType.KoreanDigital;
            case 30:
                return WelriTec.Documents.ListPatternType.KoreanDigital2;
            case 31:
                return WelriTec.Documents.ListPatternType.KoreanLegal;
        }

        return WelriTec.Documents.ListPatternType.Bullet;
    }

    /// <summary>
    /// Derives a list style's type from its levels: the style is bulleted unless at least one level
    /// has a non-bullet pattern.
    /// </summary>
    private void SetListTypeFromLevels(WelriTec.Documents.ListStyle style)
    {
        // With no level collection the existing ListType is left untouched.
        if (style.Levels == null)
        {
            return;
        }

        // Bulleted is the starting assumption, so an empty level collection yields a bulleted
        // list.
        style.ListType = WelriTec.Documents.ListType.Bulleted;
        foreach (WelriTec.Documents.ListLevel level in style.Levels)
        {
            // The first non-bullet level decides and ends the scan; levels Bullet, Arabic, Bullet
            // give Numbered at the second item.
            if (level.PatternType != WelriTec.Documents.ListPatternType.Bullet)
            {
                style.ListType = WelriTec.Documents.ListType.Numbered;
                break;
            }
        }
    }

    /// <summary>
    /// Names the style with a prefix picked by whether the list is numbered, followed by a new GUID
    /// in its default hyphenated 36-character form, so each call yields a different name.
    /// </summary>
    private void AssignUniqueStyleName(WelriTec.Documents.ListStyle style)
    {
        if (style.ListType == WelriTec.Documents.ListType.Numbered)
        {
            style.Name = Spire.CompoundFile.Doc.ClipboardData.b("", 0) + System.Guid.NewGuid().ToString();
            return;
        }

        style.Name = Spire.CompoundFile.Doc.ClipboardData.b("", 0) + System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Reads a list element's id, moves forward to a named element whose size it reads through
    /// ReadValueAttribute, then walks nodes until the stop name and registers an embedded picture
    /// under the id.
    /// </summary>
    private void ReadListElement(System.Xml.XmlReader reader)
    {
        // The id must be read first, because ReadToFollowing leaves the reader on another element.
        string id = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        // ReadToFollowing matches local name and namespace; when no such element follows, the
        // reader ends at EOF and nothing is registered.
        if (!reader.ReadToFollowing(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16)))
        {
            return;
        }

        string size = ReadValueAttribute(reader);
        // These calls step past the size element so the loop starts on the next significant node.
        reader.Read();
        SkipWhitespace(reader);

        // LocalName is checked before NodeType, so an end tag with the stop name also ends the
        // loop; the EOF test stops input that never contains it.
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 16) && !reader.EOF)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("", 16))
            {
                // An empty or missing source ends the whole read, not just this element, so later
                // nodes are not visited.
                string source = ReadStyleNameAttribute(reader);
                if (string.IsNullOrEmpty(source))
                {
                    return;
                }

                // The picture belongs to the reader's document, gets its image embedded from the
                // source, and is then sized from the size text read earlier.
                WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(document);
                EmbedPicture(docPicture, source, false, true);
                ApplyPictureSize(docPicture, size);
                // An empty id or an image that did not load returns before registration and leaves
                // the loop.
                if (id == string.Empty || docPicture.Image == null)
                {
                    return;
                }

                GetPictures().Add(id, docPicture);
            }

            // Advancing after every element, matched or not, keeps the loop moving toward the stop
            // name.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
