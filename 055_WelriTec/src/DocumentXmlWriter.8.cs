/*
 * Writes list markers, list indents, bookmark starts and fields into the shared XML writer, and
 * rewrites semicolon-separated lists of key/value entries that are joined by
 * Constants.StringToken. GetListNumber advances the list counters, and WriteListItemStart then
 * opens the item element, writes its style and passes the number on to WriteListLevel.
 * WriteListLevel writes the marker span and then calls WriteListIndent for the spacing span. The
 * fields hasListItem and bulletText are set by ResolveBulletText and WriteListItemStart, and
 * WriteListLevel reads them. When hasListItem is set, the stored bulletText is written as the
 * marker and no number is computed from the counter.
 */
using System;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// DocumentXmlWriter used to serialize Document object.
/// </summary>
internal partial class DocumentXmlWriter
{
    #region Methods
    /// <summary>
    /// For each non-empty pattern entry, splits it at its first Constants.StringToken into a key
    /// and a new value. Every text entry containing that key has the part after its own token
    /// replaced by the new value. If no text entry matches, key, token, new value and token are
    /// appended to the end of text.
    /// </summary>
    private string ReplaceTokens(string pattern, string text)
    {
        string prefix = "", suffix = "", value = "", temp = "";
        // Text entries are split once from the incoming text, so later pattern entries match
        // against these original entries and never against entries appended or rewritten by
        // earlier pattern entries.
        string[] nsTokens = text.Split(new char[] { ';' });
        string[] nspattern = pattern.Split(new char[] { ';' });
        bool isFound = false;
        int index;

        foreach (string nspace in nspattern)
        {
            isFound = false;
            if (nspace.Length <= 0)
                continue;
            index = nspace.IndexOf(Constants.StringToken);
            value = nspace.Substring(0, index);
            suffix = nspace.Substring(index + 1);
            foreach (string token in nsTokens)
            {
                // This is a substring test, so a key also matches any longer entry that contains
                // it.
                if (!token.Contains(value))
                    continue;
                isFound = true;
                index = token.IndexOf(Constants.StringToken);
                prefix = token.Substring(index + 1);
                temp = token.Replace(prefix, suffix);
                text = text.Replace(token, temp);
            }
            if (!isFound)
                text = text + value + Constants.StringToken + suffix + Constants.StringToken;
        }

        return text;
    }

    /// <summary>
    /// Returns text unchanged when nspaces is null or empty, or has no entry in replacementTable.
    /// Otherwise, for each key in the mapped semicolon list, it deletes every occurrence of that
    /// key followed by Constants.StringToken.
    /// </summary>
    private string RemoveMappedTokens(string nspaces, string text)
    {
        if (string.IsNullOrEmpty(nspaces))
            return text;
        if (!replacementTable.ContainsKey(nspaces))
            return text;
        string[] namespaceTokens = replacementTable[nspaces].Split(new char[] { ';' });
        foreach (string nspace in namespaceTokens)
        {
            // Empty keys are skipped, and once text becomes empty the remaining keys are not
            // applied.
            if (nspace.Length > 0 && text.Length > 0)
            {
                text = text.Replace(nspace + Constants.StringToken, string.Empty);
            }
        }
        return text;
    }

    /// <summary>
    /// Does nothing while defaultLevel is negative. Otherwise it always sets hasListItem and stores
    /// the marker in bulletText, which WriteListLevel then writes raw in place of a number. A level
    /// that is not a bullet, or a bullet with no character, gets its marker from the document's
    /// picture bullet.
    /// </summary>
    private void ResolveBulletText(ListFormat listFormat, int tableCount, Paragraph para)
    {
        if (defaultLevel < 0)
            return;
        if (listFormat.CurrentListLevel.PatternType != ListPatternType.Bullet ||
            string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
        {
            hasListItem = true;
            bulletText = para.Document.GetPictureBullet(para, listFormat, listFormat.CurrentListLevel);
        }
        else
        {
            hasListItem = true;
            string fontName = listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower();
            // The font name is lowercased before comparison, so the constants are matched in lower
            // case.
            if (fontName == Constants.Symbol || fontName == Constants.Wingdings)
            {
                // The cast keeps only the low 8 bits of the character code, and that number is
                // written wrapped in Constants.closeparen instead of the character itself.
                byte value = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
                bulletText = Constants.closeparen + value.ToString() + Constants.closeparen;
                return;
            }
            bulletText = listFormat.CurrentListLevel.BulletCharacter;
        }
    }

    /// <summary>
    /// Checks whether the list restarts numbering and returns the list value.
    /// </summary>
    private int GetListNumber(ListFormat listFormat)
    {
        int listValue = 0;
        // A restarting list resets its counters with true. A list that does not restart resets
        // with false only at level 0. NextListNumber then yields the value for this item.
        if (listFormat.IsRestartNumbering)
        {
            ResetListCounters(listFormat, true);
        }
        else
        {
            if (listFormat.ListLevelNumber == 0)
            {
                ResetListCounters(listFormat, false);
            }
        }
        listValue = NextListNumber(listFormat);
        return listValue;
    }

    /// <summary>
    /// The incoming fields argument is never read, because it is replaced by the built paragraph
    /// style before use.
    /// </summary>
    private void WriteListItemStart(ListFormat listFormat, Paragraph para, string fields)
    {
        int listValue = 0;

        // The number is taken before anything is written, so the counter advances even if the
        // marker later comes from bulletText.
        listValue = GetListNumber(listFormat);
        this.writer.WriteStartElement(Constants.tab);
        fields = BuildListParagraphStyle(para, para.Format, true, listFormat);
        // A level with a number prefix or suffix is switched to picture-bullet text, so
        // WriteListLevel writes bulletText instead of a formatted number.
        if (!string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberPrefix) ||
            !string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberSufix))
        {
            hasListItem = true;
            bulletText = para.Document.GetPictureBullet(para, listFormat, listFormat.CurrentListLevel);
        }
        // XmlWriter accepts attributes only before child content, so the style attribute has to be
        // written before WriteListLevel opens its child span.
        WriteStyleAttribute(para, fields);
        WriteListLevel(listFormat, listValue);
    }

    /// <summary>
    /// Writes the marker in a span styled from the level's character format. Bullet characters go
    /// through WriteString and are escaped, while the stored bulletText goes through WriteRaw
    /// unescaped. Only when no bullet or stored text applies is the counter formatted by
    /// FormatListNumber.
    /// </summary>
    private void WriteListLevel(ListFormat listFormat, int listValue)
    {
        byte value;
        string listNumString;
        string runStyle = BuildRunProperties(listFormat.CurrentListLevel.CharacterFormat);
        this.writer.WriteStartElement(Constants.span);
        this.writer.WriteAttributeString(Constants.style, runStyle);
        if (listFormat.CurrentListLevel.PatternType == ListPatternType.Bullet &&
            !string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
        {
            string fontName = listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower();
            if (fontName == Constants.Symbol || fontName == Constants.Wingdings)
            {
                value = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
                this.writer.WriteRaw(Constants.closeparen + value.ToString() + Constants.closeparen);
            }
            else
                this.writer.WriteString(listFormat.CurrentListLevel.BulletCharacter);
        }
        else if (hasListItem)
            this.writer.WriteRaw(bulletText);
        else
        {
            listNumString = FormatListNumber(listFormat.CurrentListLevel.PatternType, listValue);
            this.writer.WriteString(listNumString);
        }
        // The suffix follows only a computed number or a bullet. It is left out whenever the
        // marker came from bulletText.
        if (!hasListItem && listFormat.CurrentListLevel.NumberSufix != null)
            this.writer.WriteString(listFormat.CurrentListLevel.NumberSufix.ToString());
        this.writer.WriteEndElement();
        WriteListIndent(listFormat);
    }

    /// <summary>
    /// Writes the gap after the marker as a run of spaces in a small-font span, measuring from the
    /// tab position after the marker or else from the text position.
    /// </summary>
    private void WriteListIndent(ListFormat listFormat)
    {
        int totalLength = 0, index, count;
        float tabPos = listFormat.CurrentListLevel.TextPosition, numPos = listFormat.CurrentListLevel.TextPosition + listFormat.CurrentListLevel.NumberPosition;
        StringBuilder sb = new StringBuilder();
        float tabSpace = listFormat.CurrentListLevel.TabSpaceAfter;
        // With TabSpaceAfter 72, TextPosition 18 and NumberPosition 0, numPos is 18 and (72 - 18)
        // / 36 = 1.5. Math.Round rounds half to even, giving 2, so 2 × 22 = 44 spaces are written.
        if (tabSpace > 0)
            totalLength = (int)Math.Round((tabSpace - numPos) / 36d);
        else
            totalLength = (int)Math.Round((tabPos - numPos) / 36d);
        this.writer.WriteStartElement(Constants.span);
        // Math.Round gives 0.58, and XmlConvert formats it culture-invariantly, so the decimal
        // separator is always a dot.
        sb.Append(Constants.closeparen + XmlConvert.ToString(Math.Round(0.5833333333333334, 2)) + Constants.closeparen);
        sb.Append(Constants.closeparen);
        this.writer.WriteAttributeString(Constants.font_size, sb.ToString());
        // A zero or negative count still writes one space, so the span is never empty.
        if (totalLength <= 0)
        {
            this.writer.WriteRaw(Constants.space);
        }
        else
        {
            for (index = 0; index < totalLength; index++)
            {
                for (count = 0; count < 22; count++)
                {
                    this.writer.WriteRaw(Constants.space);
                }
            }
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Letter patterns map 1 to 'A' or 'a', so 3 gives "C". They do not wrap: 27 gives the
    /// character after 'Z', and 0 gives the one before 'A'. Unlisted patterns fall back to decimal
    /// digits.
    /// </summary>
    private string FormatListNumber(ListPatternType listPatternType, int value)
    {
        int subvalue;
        string letterString = string.Empty;
        switch (listPatternType)
        {
            case ListPatternType.UpRoman:
                letterString = ToRoman(value).ToUpper();
                break;
            case ListPatternType.UpLetter:
                subvalue = 'A' + (value - 1);
                letterString = Char.ConvertFromUtf32(subvalue);
                break;
            case ListPatternType.LowLetter:
                subvalue = 'a' + (value - 1);
                letterString = Char.ConvertFromUtf32(subvalue);
                break;
            case ListPatternType.LowRoman:
                letterString = ToRoman(value).ToLower();
                break;
            default:
                letterString = value.ToString();
                break;
        }
        return letterString;
    }

    /// <summary>
    /// Greedily appends Constants symbols from largest to smallest value. For 14, Constants.char_x
    /// is appended (14 → 4), then Constants.char_iv (4 → 0). Zero or negative input returns an
    /// empty string.
    /// </summary>
    private string ToRoman(int value)
    {
        #region Roman numbers
        string romanString = "";
        // The inner loops bring value to 0 in the first pass, so the loop condition then fails and
        // there is never a second pass.
        for (int pass = 0; pass < value; pass++)
        {
            while (value >= 1000)
            {
                romanString += Constants.char_m;
                value -= 1000;
            }
            while (value >= 900)
            {
                romanString += Constants.char_cm;
                value -= 900;
            }
            while (value >= 500)
            {
                romanString += Constants.char_d;
                value -= 500;
            }
            while (value >= 400)
            {
                romanString += Constants.char_cd;
                value -= 400;
            }
            while (value >= 100)
            {
                romanString += Constants.char_c;
                value -= 100;
            }
            while (value >= 90)
            {
                romanString += Constants.char_xc;
                value -= 90;
            }
            while (value >= 50)
            {
                romanString += Constants.char_l;
                value -= 50;
            }
            while (value >= 40)
            {
                romanString += Constants.char_xl;
                value -= 40;
            }
            while (value >= 10)
            {
                romanString += Constants.char_x;
                value -= 10;
            }
            while (value >= 9)
            {
                romanString += Constants.char_ix;
                value -= 9;
            }
            while (value >= 5)
            {
                romanString += Constants.char_v;
                value -= 5;
            }
            while (value >= 4)
            {
                romanString += Constants.char_iv;
                value -= 4;
            }
            while (value >= 1)
            {
                romanString += Constants.char_i;
                value--;
            }
        }
        return romanString;
        #endregion
    }

    private string GetListItemText(ListFormat listFormat, int val)
    {
        // val is one-based here, while the level's GetListItemText receives a zero-based index.
        return listFormat.CurrentListLevel.GetListItemText(val - 1, listFormat.ListType);
    }

    /// <summary>
    /// Sets inBookmark and leaves the element open, so the content written after it nests inside
    /// until the element is ended.
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart bookMarkStart)
    {
        inBookmark = true;
        this.writer.WriteStartElement(Constants.a);
        this.writer.WriteAttributeString(Constants.id, bookMarkStart.Name);
    }

    /// <summary>
    /// IF fields write nothing and only set hasConditionalField. Merge fields write their current
    /// value as escaped text in a span. Hyperlink fields are written through WriteHyperlink and set
    /// hasBodyStyle. Field types other than these three are skipped.
    /// </summary>
    private void WriteField(Field docField)
    {
        string fieldFormat;
        switch (docField.Type)
        {
            case FieldType.FieldIf:
                hasConditionalField = true;
                break;
            case FieldType.FieldMergeField:
                this.writer.WriteStartElement(Constants.span);
                fieldFormat = BuildRunProperties(docField.CharacterFormat);
                // The style attribute is left out when the run has no properties, to avoid an
                // empty attribute.
                if (fieldFormat.Length > 0)
                {
                    this.writer.WriteAttributeString(Constants.style, fieldFormat);
                }
                this.writer.WriteString(docField.Value);
                this.writer.WriteEndElement();
                break;
            case FieldType.FieldHyperlink:
                Hyperlink hyperlink = new Hyperlink(docField);
                WriteHyperlink(hyperlink);
                hasBodyStyle = true;
                break;
        }
    }

    #endregion
}
