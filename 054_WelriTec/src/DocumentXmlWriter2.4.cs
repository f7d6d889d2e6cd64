/*
 * Writes list-related markup for paragraphs to an XmlWriter and builds the inline style strings
 * that go with it. BuildListPrefix, BuildBulletPrefix and WriteNumberedItem gather a paragraph's
 * format as semicolon-separated declarations and merge the list level's character format into them
 * with ApplySubstitutions. Label choice rests on the shared fields currentListId, hasCustomLabel
 * and bulletText: SetBulletGlyph and WriteNumberedItem fill them, and WriteListLevel reads them
 * later to write a glyph, a custom label or a number from FormatNumberLabel, followed by
 * indentation from WriteIndentation. GetRestartCount resets the counters before it reads the item
 * number that WriteListLevel then formats.
 */
using System;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter2
{
    /// <summary>
    /// Returns the style text for a list paragraph and opens its element on the writer; the
    /// incoming text argument is discarded and rebuilt from the paragraph format. An empty
    /// paragraph sets currentListId to -1 and skips label preparation.
    /// </summary>
    private string BuildListPrefix(ListFormat listFormat, Paragraph mCurPara, string text)
    {
        string fontName = null;

        if (string.IsNullOrEmpty(mCurPara.Text))
        {
            this.currentListId = -1;
        }
        else
        {
            // Bullets keep index 0; only numbered patterns consult the counters, so a bullet
            // paragraph does not reset or read them here.
            int listItemIndex = 0;
            if (listFormat.CurrentListLevel.PatternType != ListPatternType.Bullet)
            {
                //获取段落的编号
                listItemIndex = GetRestartCount(listFormat);
            }
            // SetBulletGlyph sees the currentListId left by earlier calls and returns early while
            // it is negative.
            SetBulletGlyph(listFormat, listItemIndex, mCurPara);
        }

        if (this.hasCustomLabel || string.IsNullOrEmpty(mCurPara.Text))
        {
            this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        }
        else
        {
            this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        }

        // The paragraph's own declarations come first, and break-character CSS is appended after
        // them.
        text = WriteListParagraphFormat(mCurPara, mCurPara.Format, true, listFormat);

        if (mCurPara.BreakCharacterFormat != null)
        {
            text += ToCssStyle(mCurPara.BreakCharacterFormat);
        }

        // The level's character format is merged last, so its properties replace matching
        // paragraph properties instead of being duplicated.
        if (listFormat != null && listFormat.CurrentListLevel != null)
        {
            fontName = ToCssStyle(listFormat.CurrentListLevel.CharacterFormat);
        }

        if (fontName != null)
        {
            text = ApplySubstitutions(fontName, text);
        }

        return text;
    }

    /// <summary>
    /// Same merge as BuildListPrefix, but it uses WriteParagraphFormat with the current table
    /// state, opens no element and touches no list counters or label fields.
    /// </summary>
    private string BuildBulletPrefix(ListFormat listFormat, Paragraph mCurPara, string text)
    {
        string fontName = null;
        text = WriteParagraphFormat(mCurPara, mCurPara.Format, true, this.isTableOpen, listFormat);

        if (mCurPara.BreakCharacterFormat != null)
        {
            text += ToCssStyle(mCurPara.BreakCharacterFormat);
        }

        if (listFormat != null && listFormat.CurrentListLevel != null)
        {
            fontName = ToCssStyle(listFormat.CurrentListLevel.CharacterFormat);
        }

        if (fontName != null)
        {
            text = ApplySubstitutions(fontName, text);
        }

        return text;
    }

    /// <summary>
    /// Merges the declarations in fontName into text. Both are split on ';', and each fontName
    /// entry is cut at its first separator token into a property and a value. Every text segment
    /// containing the property name gets its value portion replaced throughout text. If no segment
    /// matched, the pair is appended with a trailing separator. Example: a segment for property P
    /// with value 10, merged with an entry P with value 12, leaves P with 12.
    /// </summary>
    private string ApplySubstitutions(string fontName, string text)
    {
        char[] splitChar1 = { ';' };
        string[] before1 = text.Split(splitChar1);

        char[] splitChar2 = { ';' };
        string[] namesBeforeAdd = fontName.Split(splitChar2);

        foreach (var name in namesBeforeAdd)
        {
            bool found = false;
            // Empty pieces come from a trailing ';' and are skipped.
            if (name.Length <= 0)
            {
                continue;
            }

            // An entry without the separator makes IndexOf return -1, and the Substring call then
            // throws ArgumentOutOfRangeException.
            int separatorIndex = name.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
            string propertyName = name.Substring(0, separatorIndex);
            string propertyValue = name.Substring(separatorIndex + 1);

            for (int j = 0; j < before1.Length; j++)
            {
                string styleName = before1[j];
                // Contains is a substring test, so a property name that is part of a longer name
                // also matches that segment.
                if (!styleName.Contains(propertyName))
                {
                    continue;
                }

                found = true;
                int valueIndex = styleName.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
                // The value portion is everything after the segment's first separator.
                string nameBeforeReplace = styleName.Substring(valueIndex + 1);
                string nameAfterReplace = styleName.Replace(nameBeforeReplace, propertyValue);

                // replace original style value to new
                text = text.Replace(styleName, nameAfterReplace);
            }

            // No segment held the property, so it is appended to the end of text.
            if (!found)
            {
                text = text + propertyName + Spire.CompoundFile.Doc.ClipboardData.b("", 3) + propertyValue + Spire.CompoundFile.Doc.ClipboardData.b("", 3);
            }
        }

        return text;
    }

    /// <summary>
    /// Strips from text each declaration stored for styleName in styleCssMap; only exact matches
    /// followed by the separator token are removed. An empty or unknown style name returns text
    /// unchanged.
    /// </summary>
    private string RemoveStyleToken(string styleName, string text)
    {
        if (string.IsNullOrEmpty(styleName) || !this.styleCssMap.ContainsKey(styleName))
        {
            return text;
        }

        char[] splitChar = { ';' };
        string[] namesArray = this.styleCssMap[styleName].Split(splitChar);

        for (int i = 0; i < namesArray.Length; i++)
        {
            string name = namesArray[i];
            if (name.Length <= 0 || text.Length <= 0)
            {
                continue;
            }
            text = text.Replace(name + Spire.CompoundFile.Doc.ClipboardData.b("", 3), string.Empty);
        }

        return text;
    }

    /// <summary>
    /// Prepares the label for the current list paragraph in hasCustomLabel and bulletText, which
    /// WriteListLevel reads. Every path past the early return sets hasCustomLabel to true.
    /// </summary>
    private void SetBulletGlyph(ListFormat listFormat, int listItemIndex, Paragraph mCurPara)
    {
        if (this.currentListId < 0)
        {
            return;
        }

        // Numbered levels, and bullet levels without a character, take their label text from the
        // document via awj.
        if (listFormat.CurrentListLevel.PatternType != ListPatternType.Bullet
            || string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
        {
            this.hasCustomLabel = true;
            this.bulletText = mCurPara.Document.awj(mCurPara, listFormat, listFormat.CurrentListLevel);
            return;
        }

        this.hasCustomLabel = true;
        // For the two matched font names, the bullet is written as the decimal value of its low
        // byte between two tokens. The cast keeps only the low 8 bits, so U+F0B7 becomes 183.
        if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 7)
            || listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
        {
            byte charCode = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
            this.bulletText = Spire.CompoundFile.Doc.ClipboardData.b("", 7) + charCode.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("", 7);
        }
        else
        {
            this.bulletText = listFormat.CurrentListLevel.BulletCharacter;
        }
    }

    /// <summary>
    /// Resets the counters when the list restarts numbering (passing true) or else when the
    /// paragraph is at level 0 (passing false), then reads the item number, so the reset always
    /// happens before the read.
    /// </summary>
    private int GetRestartCount(ListFormat listFormat)
    {
        if (listFormat.IsRestartNumbering)
        {
            ResetListCounters(listFormat, true);
        }
        else if (listFormat.ListLevelNumber == 0)
        {
            ResetListCounters(listFormat, false);
        }

        return GetListItemNumber(listFormat);
    }

    /// <summary>
    /// Writes a numbered item: it computes the number first, opens the element, writes the style
    /// attribute and then the label through WriteListLevel. A non-empty number prefix or suffix
    /// switches to a custom label from awj.
    /// </summary>
    private void WriteNumberedItem(ListFormat listFormat, Paragraph mCurPara, string text)
    {
        //获取段落的编号
        int listItemIndex = GetRestartCount(listFormat);
        this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 11));
        text = WriteListParagraphFormat(mCurPara, mCurPara.Format, true, listFormat);

        if (!string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberPrefix)
            || !string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberSufix))
        {
            this.hasCustomLabel = true;
            this.bulletText = mCurPara.Document.awj(mCurPara, listFormat, listFormat.CurrentListLevel);
        }

        WriteStyleAttribute(mCurPara, text);
        WriteListLevel(listFormat, listItemIndex);
    }

    /// <summary>
    /// Writes the label element with the level's character CSS as an attribute. The content is
    /// chosen in order: a bullet glyph when the level is a bullet with a character, else bulletText
    /// when hasCustomLabel is set, else the number formatted by pattern. The level's suffix is
    /// added only when there is no custom label, and the indentation element follows once this
    /// element is closed.
    /// </summary>
    private void WriteListLevel(ListFormat listFormat, int numberText)
    {
        string fontName = ToCssStyle(listFormat.CurrentListLevel.CharacterFormat);
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 12), fontName);

        if (listFormat.CurrentListLevel.PatternType == ListPatternType.Bullet
            && !string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
        {
            if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 12)
                || listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
            {
                byte charCode = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
                xmlWriter.WriteRaw(Spire.CompoundFile.Doc.ClipboardData.b("", 12) + charCode.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            }
            else
            {
                xmlWriter.WriteString(listFormat.CurrentListLevel.BulletCharacter);
            }
        }
        else if (this.hasCustomLabel)
        {
            xmlWriter.WriteString(this.bulletText);
        }
        else
        {
            string content = FormatNumberLabel(listFormat.CurrentListLevel.PatternType, numberText);
            xmlWriter.WriteString(content);
        }

        if (!this.hasCustomLabel && listFormat.CurrentListLevel.NumberSufix != null)
        {
            xmlWriter.WriteString(listFormat.CurrentListLevel.NumberSufix.ToString());
        }

        xmlWriter.WriteEndElement();
        WriteIndentation(listFormat);
    }

    /// <summary>
    /// Writes an element whose raw content stands for the gap between label and text, counted in
    /// 36-point steps. The gap runs from the number position (TextPosition plus NumberPosition) to
    /// TabSpaceAfter when that is positive, and otherwise to TextPosition. Example: TabSpaceAfter
    /// 108, TextPosition 36 and NumberPosition 0 give (108 - 36) / 36 = 2 steps.
    /// </summary>
    private void WriteIndentation(ListFormat listFormat)
    {
        int numberTabs = 0;
        System.Text.StringBuilder sbTabs = new System.Text.StringBuilder();
        float tabInPoints = listFormat.CurrentListLevel.TextPosition;  //段落缩进值
        float numberPostion = listFormat.CurrentListLevel.TextPosition + listFormat.CurrentListLevel.NumberPosition;
        float nextTabPos = listFormat.CurrentListLevel.TabSpaceAfter;

        if (!(nextTabPos <= 0f))
        {
            // Math.Round uses banker's rounding, so 2.5 steps becomes 2 and 3.5 becomes 4.
            numberTabs = (int)Math.Round((nextTabPos - numberPostion) / 36d);
        }
        else
        {
            numberTabs = (int)Math.Round((tabInPoints - numberPostion) / 36d);
        }

        this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        // The rounded constant is written as 0.58 by XmlConvert.
        sbTabs.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0) + System.Xml.XmlConvert.ToString(Math.Round(0.5833333333333334, 2)) + Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        sbTabs.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        this.xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 0), sbTabs.ToString());

        // Each step writes the raw token 22 times; zero or negative steps write a single token.
        if (numberTabs > 0)
        {
            for (int i = 0; i < numberTabs; i++)
            {
                for (int j = 0; j < 22; j++)
                {
                    this.xmlWriter.WriteRaw(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                }
            }
        }
        else
        {
            this.xmlWriter.WriteRaw(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        }

        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps a 1-based item number to its label text. Letters count from 'A' or 'a', so 1 gives A
    /// and 3 gives C. Roman patterns use ToRoman and then change the case, and other patterns give
    /// the decimal number.
    /// </summary>
    private string FormatNumberLabel(ListPatternType PatternType, int numberText)
    {
        string result = string.Empty;
        switch (PatternType)
        {
            case ListPatternType.UpRoman:
                result = ToRoman(numberText).ToUpper();
                break;
            case ListPatternType.LowRoman:
                result = ToRoman(numberText).ToLower();
                break;
            case ListPatternType.UpLetter:
                int code = 65 + (numberText - 1);
                result = Char.ConvertFromUtf32(code);
                break;
            case ListPatternType.LowLetter:
                int code1 = 97 + (numberText - 1);
                result = Char.ConvertFromUtf32(code1);
                break;
            default:
                result = numberText.ToString();
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the Roman numeral greedily, taking the largest value that still fits, including the
    /// subtractive pairs. The first pass of the outer loop reduces roman to 0, so the loop ends
    /// after it, and zero or a negative input returns an empty string. Example: 14 takes X, leaving
    /// 4, which takes IV, giving XIV.
    /// </summary>
    private string ToRoman(int roman)
    {
        string res = "";
        for (int i = 0; i < roman; i++)
        {
            while (roman >= 1000)
            {
                res += "M";
                roman -= 1000;
            }

            while (roman >= 900)
            {
                res += "CM";
                roman -= 900;
            }

            while (roman >= 500)
            {
                res += "D";
                roman -= 500;
            }

            while (roman >= 400)
            {
                res += "CD";
                roman -= 400;
            }

            while (roman >= 100)
            {
                res += "C";
                roman -= 100;
            }

            while (roman >= 90)
            {
                res += "XC";
                roman -= 90;
            }

            while (roman >= 50)
            {
                res += "L";
                roman -= 50;
            }

            while (roman >= 40)
            {
                res += "XL";
                roman -= 40;
            }

            while (roman >= 10)
            {
                res += "X";
                roman -= 10;
            }

            while (roman >= 9)
            {
                res += "IX";
                roman -= 9;
            }

            while (roman >= 5)
            {
                res += "V";
                roman -= 5;
            }

            while (roman >= 4)
            {
                res += "IV";
                roman -= 4;
            }

            while (roman >= 1)
            {
                res += "I";
                roman--;
            }
        }

        return res;
    }

    /// <summary>
    /// Converts the 1-based item number to the 0-based index the level expects.
    /// </summary>
    private string GetListItemText(ListFormat listFormat, int i)
    {
        return listFormat.CurrentListLevel.GetListItemText(i - 1, listFormat.ListType);
    }

    /// <summary>
    /// Marks that a bookmark was written and opens its element with the name as an attribute; the
    /// element stays open on the writer after this returns.
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart bookmarkStart)
    {
        this.hasBookmark = true;
        this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
        this.xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 19), bookmarkStart.Name);
    }
}
