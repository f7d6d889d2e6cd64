internal partial class CharacterFormatSerializer
{
    /// <summary>
    /// Each non-empty ';'-separated token is split at its first separator into a name and a value.
    /// Every ';'-part of target that contains that name has the text after its own separator
    /// replaced with the new value. A token whose name is found in no part is appended to the end
    /// of target as name, separator, value, separator. For example, one token whose name matches
    /// nothing leaves every existing part unchanged and adds one new entry at the end.
    /// </summary>
    private string ReplaceTokens(string tokens, string target)
    {
        int stringKey = 8;
        bool found = false;
        string[] targetParts = target.Split(new char[] { ';' });
        string[] tokenParts = tokens.Split(new char[] { ';' });
        for (int tokenIndex = 0; tokenIndex < tokenParts.Length; tokenIndex++)
        {
            string token = tokenParts[tokenIndex];
            // Reset for each token, so the choice to append is made per token and not for the
            // whole token list.
            found = false;
            // Empty pieces, such as the one after a trailing ';' or between two ';', are skipped.
            if (token.Length <= 0)
            {
                continue;
            }

            // Each non-empty token must contain the separator: otherwise IndexOf returns -1 and
            // Substring(0, -1) throws ArgumentOutOfRangeException. The name is everything before
            // the first separator and the value is everything after it.
            int separatorIndex = token.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            string name = token.Substring(0, separatorIndex);
            string value = token.Substring(separatorIndex + 1);
            for (int partIndex = 0; partIndex < targetParts.Length; partIndex++)
            {
                string part = targetParts[partIndex];
                // The match is by substring, not exact name, so every part whose text contains the
                // name is rewritten.
                if (!part.Contains(name))
                {
                    continue;
                }

                // targetParts was split from the original target, but the replacement below runs
                // on the already-updated target string.
                found = true;
                int valueIndex = part.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                string oldValue = part.Substring(valueIndex + 1);
                // string.Replace changes every occurrence of the old value within the part, and
                // the next line changes every occurrence of that whole part within target.
                string replaced = part.Replace(oldValue, value);
                target = target.Replace(part, replaced);
            }

            if (!found)
            {
                // Reached only when no part contained the name. The new entry goes directly after
                // the existing target text.
                target = string.Concat(new string[]
                {
                    target,
                    name,
                    Spire.CompoundFile.Doc.ClipboardData.b("", stringKey),
                    value,
                    Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)
                });
            }
        }

        return target;
    }

    /// <summary>
    /// Removes from value each ';'-separated entry stored under key in stringTable, each followed
    /// by a fixed suffix string. A null or empty key, or a key that is not in the table, returns
    /// value unchanged.
    /// </summary>
    private string ExpandLookup(string key, string value)
    {
        int stringKey = 0;
        if (string.IsNullOrEmpty(key))
        {
            return value;
        }

        if (!stringTable.ContainsKey(key))
        {
            return value;
        }

        string[] entries = stringTable[key].Split(new char[] { ';' });
        for (int index = 0; index < entries.Length; index++)
        {
            string entry = entries[index];
            // Empty entries are skipped. Once value is empty, no further replacements are
            // attempted.
            if (entry.Length > 0 && value.Length > 0)
            {
                // Every occurrence of entry-plus-suffix is removed, not just the first one.
                value = value.Replace(entry + Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), string.Empty);
            }
        }

        return value;
    }

    /// <summary>
    /// Writes list item bullet.
    /// </summary>
    /// <param name="listFormat">The list format.</param>
    /// <param name="number">The list item number.</param>
    /// <param name="paragraph">The paragraph.</param>
    private void WriteBulletText(WelriTec.Formatting.ListFormat listFormat, int number, WelriTec.Documents.Paragraph paragraph)
    {
        // The early return means nothing is prepared when currentListIndex is negative.
        // isFontExported and currentStyleName then keep whatever values they held before.
        int stringKey = 4;
        if (currentListIndex < 0)
        {
            return;
        }

        // For numbered levels, and for bullets with no character, awo builds the whole label text.
        // Setting isFontExported makes WriteListLevel write that text raw instead of formatting
        // the number itself.
        if (listFormat.CurrentListLevel.PatternType != WelriTec.Documents.ListPatternType.Bullet
            || string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
        {
            isFontExported = true;
            currentStyleName = paragraph.Document.awo(paragraph, listFormat, listFormat.CurrentListLevel);
            return;
        }

        isFontExported = true;
        if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)
            || listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
        {
            byte bulletCode = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
            currentStyleName = Spire.CompoundFile.Doc.ClipboardData.b("", stringKey) + bulletCode.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
            return;
        }

        // The bullet is HTML-encoded because WriteListLevel emits currentStyleName through
        // WriteRaw, which does no escaping of its own.
        currentStyleName = System.Net.WebUtility.HtmlEncode(listFormat.CurrentListLevel.BulletCharacter);
    }

    private int GetListNumber(WelriTec.Formatting.ListFormat listFormat)
    {
        // A restart resets the counters with true. A first-level item without a restart resets
        // them with false. Both resets happen before NextListItemNumber, so the returned number
        // reflects the reset.
        if (listFormat.IsRestartNumbering)
        {
            ResetListCounters(listFormat, true);
        }
        else if (listFormat.ListLevelNumber == 0)
        {
            ResetListCounters(listFormat, false);
        }

        return NextListItemNumber(listFormat);
    }

    /// <summary>
    /// Writes the list number.
    /// </summary>
    /// <param name="listFormat">The list format.</param>
    /// <param name="paragraph">The paragraph.</param>
    /// <param name="itemText">The list item text.</param>
    private void WriteListItemStart(WelriTec.Formatting.ListFormat listFormat, WelriTec.Documents.Paragraph paragraph, string itemText)
    {
        int stringKey = 12;
        int number = 0;
        // The number is taken before any markup is written, so the counter advances once per list
        // item.
        number = GetListNumber(listFormat);
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        // The itemText argument is overwritten here, so the value passed in by the caller is never
        // used.
        itemText = BuildParagraphMarkup(paragraph, paragraph.Format, true, listFormat);
        // A prefix or suffix makes awo supply the full label. WriteListLevel then writes that
        // label raw and skips its own suffix output.
        if (!string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberPrefix)
            || !string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberSufix))
        {
            isFontExported = true;
            currentStyleName = paragraph.Document.awo(paragraph, listFormat, listFormat.CurrentListLevel);
        }

        // The style attribute must be written before WriteListLevel opens a child element.
        // XmlWriter accepts attributes only while the start tag is still open.
        WriteStyleAttribute(paragraph, itemText);
        WriteListLevel(listFormat, number);
    }

    private void WriteListLevel(WelriTec.Formatting.ListFormat listFormat, int number)
    {
        int stringKey = 3;
        // Opens the label element, styled from the level's own character format rather than the
        // paragraph's.
        string style = BuildCharacterStyle(listFormat.CurrentListLevel.CharacterFormat);
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), style);

        if (listFormat.CurrentListLevel.PatternType != WelriTec.Documents.ListPatternType.Bullet
            || string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
        {
            // A false isFontExported means the label is built here from the pattern type and
            // number. A true value means the text prepared earlier by WriteBulletText or
            // WriteListItemStart is written unescaped.
            if (!isFontExported)
            {
                string numberText = FormatNumberText(listFormat.CurrentListLevel.PatternType, number);
                xmlWriter.WriteString(numberText);
            }
            else
            {
                xmlWriter.WriteRaw(currentStyleName);
            }
        }
        else if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)
            || listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
        {
            // The same byte-narrowing as in WriteBulletText is applied, but here the result is
            // written directly.
            byte bulletCode = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
            xmlWriter.WriteRaw(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey) + bulletCode.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        }
        else
        {
            // Any other bullet is written through WriteString, which escapes markup characters.
            xmlWriter.WriteString(listFormat.CurrentListLevel.BulletCharacter);
        }

        // The suffix is added only to numbers formatted here. Exported label text in
        // currentStyleName is written without it.
        if (!isFontExported && listFormat.CurrentListLevel.NumberSufix != null)
        {
            xmlWriter.WriteString(listFormat.CurrentListLevel.NumberSufix.ToString());
        }

        xmlWriter.WriteEndElement();
        // Called after WriteEndElement, so the tab element becomes a sibling of the label, not a
        // child of it.
        WriteTabStops(listFormat);
    }

    /// <summary>
    /// Writes the list indentation.
    /// </summary>
    /// <param name="listFormat">The list format.</param>
    private void WriteTabStops(WelriTec.Formatting.ListFormat listFormat)
    {
        int stringKey = 4;
        int tabCount = 0;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        float textPosition = listFormat.CurrentListLevel.TextPosition;
        float startPosition = listFormat.CurrentListLevel.TextPosition + listFormat.CurrentListLevel.NumberPosition;

        // The count is the gap to the text position divided by 36, or the gap to TabSpaceAfter
        // when that value is positive. Math.Round rounds halves to even. With TextPosition 36 and
        // NumberPosition -18, the start is 18, and (36-18)/36 = 0.5 rounds to 0. With
        // TabSpaceAfter 108 and the same start, 90/36 = 2.5 rounds to 2.
        if (listFormat.CurrentListLevel.TabSpaceAfter <= 0f)
        {
            tabCount = (int)System.Math.Round((textPosition - startPosition) / 36d);
        }
        else
        {
            tabCount = (int)System.Math.Round((listFormat.CurrentListLevel.TabSpaceAfter - startPosition) / 36d);
        }

        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        // Math.Round(0.5833…, 2) is 0.58, and XmlConvert.ToString writes it as "0.58" regardless
        // of culture.
        builder.Append(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey) + System.Xml.XmlConvert.ToString(System.Math.Round(0.5833333333333334, 2)) + Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        builder.Append(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), builder.ToString());

        // A count of zero or less still writes one raw string, so the element is never empty.
        // Otherwise each tab adds 22 raw writes: a count of 2 gives 44.
        if (tabCount <= 0)
        {
            xmlWriter.WriteRaw(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        }
        else
        {
            for (int tabIndex = 0; tabIndex < tabCount; tabIndex++)
            {
                for (int spaceIndex = 0; spaceIndex < 22; spaceIndex++)
                {
                    xmlWriter.WriteRaw(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                }
            }
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Creates the numeric list item text.
    /// </summary>
    /// <param name="patternType">The list pattern type.</param>
    /// <param name="number">The list item number.</param>
    private string FormatNumberText(WelriTec.Documents.ListPatternType patternType, int number)
    {
        int charCode = 0;
        string text = string.Empty;
        // Roman numerals are computed once and then only re-cased. Letters are offset from 'A' or
        // 'a' without wrapping: 1 gives "A", 26 gives "Z", and 27 gives code 91.
        switch (patternType)
        {
            case WelriTec.Documents.ListPatternType.UpRoman:
                text = ToRomanNumeral(number).ToUpper();
                break;
            case WelriTec.Documents.ListPatternType.LowRoman:
                text = ToRomanNumeral(number).ToLower();
                break;
            case WelriTec.Documents.ListPatternType.UpLetter:
                charCode = 65 + (number - 1);
                text = char.ConvertFromUtf32(charCode);
                break;
            case WelriTec.Documents.ListPatternType.LowLetter:
                charCode = 97 + (number - 1);
                text = char.ConvertFromUtf32(charCode);
                break;
            // Every other pattern type falls back to plain decimal digits.
            default:
                text = number.ToString();
                break;
        }

        return text;
    }

    /// <summary>
    /// Converts the specified number to roman numbering.
    /// </summary>
    /// <param name="number">The number.</param>
    private string ToRomanNumeral(int number)
    {
        // Greedy subtraction, largest value first. For 1994 the steps are M, CM, XC, IV, giving
        // "MCMXCIV". The inner loops bring number to 0 during the first pass, so the outer loop
        // runs once. An input of 0 or less returns an empty string.
        int stringKey = 5;
        string result = "";
        int pass = 0;
        while (pass < number)
        {
            while (number >= 1000)
            {
                result += "M";
                number -= 1000;
            }

            while (number >= 900)
            {
                result += "CM";
                number -= 900;
            }

            while (number >= 500)
            {
                result += "D";
                number -= 500;
            }

            while (number >= 400)
            {
                result += "CD";
                number -= 400;
            }

            while (number >= 100)
            {
                result += "C";
                number -= 100;
            }

            while (number >= 90)
            {
                result += "XC";
                number -= 90;
            }

            while (number >= 50)
            {
                result += "L";
                number -= 50;
            }

            while (number >= 40)
            {
                result += "XL";
                number -= 40;
            }

            while (number >= 10)
            {
                result += "X";
                number -= 10;
            }

            while (number >= 9)
            {
                result += Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
                number -= 9;
            }

            while (number >= 5)
            {
                result += "V";
                number -= 5;
            }

            while (number >= 4)
            {
                result += "IV";
                number -= 4;
            }

            while (number >= 1)
            {
                result += "I";
                number -= 1;
            }

            pass++;
        }

        return result;
    }

    /// <summary>
    /// Gets the list text for the specified list.
    /// </summary>
    /// <param name="listFormat">The list format.</param>
    /// <param name="number">The list item number.</param>
    /// <returns>The List text.</returns>
    private string GetListItemString(WelriTec.Formatting.ListFormat listFormat, int number)
    {
        // The caller's number is 1-based, while GetListItemText receives a 0-based index, so item
        // 1 asks for index 0.
        return listFormat.CurrentListLevel.GetListItemText(number - 1, listFormat.ListType);
    }

    /// <summary>
    /// Writes the bookmark start.
    /// </summary>
    /// <param name="bookmarkStart">The bookmark start.</param>
    private void WriteBookmark(WelriTec.BookmarkStart bookmarkStart)
    {
        int stringKey = 0;
        // The element is left open, so anything written next nests inside it until a
        // WriteEndElement closes it.
        hasBookmark = true;
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), bookmarkStart.Name);
    }

    /// <summary>
    /// Writes the specified field.
    /// </summary>
    /// <param name="field">The field.</param>
    private void WriteField(WelriTec.Fields.Field field)
    {
        int stringKey = 19;
        // IF fields write no output and only set hasIfField. Field types not handled below also
        // produce no output.
        WelriTec.FieldType type = field.Type;
        if (type == WelriTec.FieldType.FieldIf)
        {
            hasIfField = true;
            return;
        }

        if (type == WelriTec.FieldType.FieldMergeField)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            string text = BuildCharacterStyle(field.CharacterFormat);
            // The style attribute is omitted when the field's character format yields an empty
            // style string.
            if (text.Length > 0)
            {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), text);
            }

            // The field's current value is written as escaped text; the field code itself is not
            // written.
            xmlWriter.WriteString(field.Value);
            xmlWriter.WriteEndElement();
            return;
        }

        if (type == WelriTec.FieldType.FieldHyperlink)
        {
            // The field is wrapped in a Hyperlink, and writing is passed to WriteHyperlink.
            // hasHyperlink is set only after that call returns.
            WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field);
            WriteHyperlink(hyperlink);
            hasHyperlink = true;
        }
    }
}
