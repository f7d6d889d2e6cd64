using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Builds the paragraph style with the break format flag, then appends the paragraph mark's
    /// character format. The incoming style argument is always overwritten.
    /// </summary>
    private string BuildListText(ListFormat listFormat, Paragraph paragraph, string style)
    {
        string listStyle = null;
        style = this.BuildParagraphStyle(paragraph, paragraph.Format, true, this.useBreakFormat, listFormat);
        if (paragraph.BreakCharacterFormat != null)
        {
            style = style + this.ToStyleString(paragraph.BreakCharacterFormat);
        }
        if (listFormat != null)
        {
            if (!(listFormat.CurrentListLevel == null))
            {
                listStyle = this.ToStyleString(listFormat.CurrentListLevel.CharacterFormat);
            }
        }
        // Merges the list level's character pairs into the paragraph style, so that level values
        // win for shared keys.
        if (listStyle != null)
        {
            style = this.ReplaceDelimitedPairs(listStyle, style);
        }
        return style;
    }

    private string ReplaceDelimitedPairs(string source, string target)
    {
        bool found = false;
        string[] targetParts = target.Split(new char[]
        {
            ';'
        });
        string[] sourceParts = source.Split(new char[]
        {
            ';'
        });
        for (int i = 0; i < sourceParts.Length; i++)
        {
            string part = sourceParts[i];
            found = false;
            if (part.Length > 0)
            {
                // Each non-empty source part must contain the delimiter; otherwise IndexOf returns
                // -1 and Substring throws.
                int index = part.IndexOf("\u2064");
                string key = part.Substring(0, index);
                string value = part.Substring(index + 1);
                for (int j = 0; j < targetParts.Length; j++)
                {
                    string existing = targetParts[j];
                    // Key matching is by substring, so every target part containing the key is
                    // rewritten, not only an exact key match.
                    if (existing.Contains(key))
                    {
                        found = true;
                        int separator = existing.IndexOf("\u2064");
                        string oldValue = existing.Substring(separator + 1);
                        string replaced = existing.Replace(oldValue, value);
                        // targetParts keeps the pre-replacement split, so later keys are still
                        // matched against the original parts.
                        target = target.Replace(existing, replaced);
                    }
                }
                if (!found)
                {
                    target = string.Concat(new string[]
                    {
                        target,
                        key,
                        "「\u2064",
                        value,
                        "\u2064」"
                    });
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Looks up a ';'-separated name list for the key and removes every run of delimiter, name,
    /// delimiter, name, delimiter from the text. Names go into the pattern unescaped, so any regex
    /// metacharacters in them act as pattern syntax. An empty or unknown key returns the text
    /// unchanged.
    /// </summary>
    private string ApplyKeyedReplacements(string key, string text)
    {
        if (!string.IsNullOrEmpty(key))
        {
            if (replacements.ContainsKey(key))
            {
                string[] names = replacements[key].Split(new char[]
                {
                    ';'
                });
                System.Text.RegularExpressions.Regex regex = null;
                for (int i = 0; i < names.Length; i++)
                {
                    string name = names[i];
                    regex = new System.Text.RegularExpressions.Regex("\u2064" + name + "\u2064" + name + "\u2064");
                    if (name.Length > 0 && text.Length > 0)
                    {
                        if (regex.IsMatch(text))
                        {
                            text = regex.Replace(text, string.Empty);
                        }
                    }
                }
            }
        }
        return text;
    }

    /// <summary>
    /// Only runs at a non-negative current level and always sets hasCustomBullet when it does.
    /// Numbered levels, or bullets with no character, take their text from the document.
    /// </summary>
    private void SetBulletCharacter(ListFormat listFormat, int number, Paragraph paragraph)
    {
        if (this.currentLevel >= 0)
        {
            if (listFormat.CurrentListLevel.PatternType != ListPatternType.Bullet || string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
            {
                this.hasCustomBullet = true;
                this.bulletText = paragraph.Document.bjm(paragraph, listFormat, listFormat.CurrentListLevel);
            }
            else
            {
                this.hasCustomBullet = true;
                // For a Wingdings font (case-insensitive), the bullet is stored as the decimal
                // value of its character's low byte between delimiters.
                if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == "wingdings")
                {
                    byte code = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
                    this.bulletText = "\u2064" + code.ToString() + "\u2064";
                }
                else
                {
                    this.bulletText = listFormat.CurrentListLevel.BulletCharacter;
                }
            }
        }
    }

    /// <summary>
    /// Counters are reset before the next number is fetched. An explicit restart resets with true;
    /// otherwise a top-level item (level 0) resets with false. Deeper levels just continue
    /// counting.
    /// </summary>
    private int GetStartNumber(ListFormat listFormat)
    {
        int result = 0;
        if (listFormat.IsRestartNumbering)
        {
            this.ResetListCounters(listFormat, true);
        }
        else if (listFormat.ListLevelNumber == 0)
        {
            this.ResetListCounters(listFormat, false);
        }
        result = this.NextListNumber(listFormat);
        return result;
    }

    /// <summary>
    /// Opens pPr, which stays open after this method returns. A level with a prefix or suffix
    /// switches to document-built bullet text before the level element is written.
    /// </summary>
    private void WriteListNumberElement(ListFormat listFormat, Paragraph paragraph, string style)
    {
        int num = 0;
        num = this.GetStartNumber(listFormat);
        this.writer.WriteStartElement("pPr");
        style = this.BuildParagraphStyle(paragraph, paragraph.Format, true, listFormat);
        if (!string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberPrefix) || !string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberSufix))
        {
            this.hasCustomBullet = true;
            this.bulletText = paragraph.Document.bjm(paragraph, listFormat, listFormat.CurrentListLevel);
        }
        this.WriteParagraphStyleAttribute(paragraph, style);
        this.WriteListLevelElement(listFormat, num);
    }

    /// <summary>
    /// Writes an rFonts element whose rFonts attribute holds the level's character style. Its
    /// content follows a fixed precedence: a real bullet character first, then any custom
    /// bulletText, then the formatted number.
    /// </summary>
    private void WriteListLevelElement(ListFormat listFormat, int number)
    {
        string name = "rFonts";
        string value = this.ToStyleString(listFormat.CurrentListLevel.CharacterFormat);
        this.writer.WriteStartElement(name);
        this.writer.WriteAttributeString(name, value);
        if (listFormat.CurrentListLevel.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
        {
            if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == "wingdings")
            {
                byte code = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
                this.writer.WriteRaw("w\u2064" + code.ToString() + "\u2064");
            }
            else
            {
                this.writer.WriteRaw(listFormat.CurrentListLevel.BulletCharacter);
            }
        }
        else if (this.hasCustomBullet)
        {
            this.writer.WriteRaw(this.bulletText);
        }
        else
        {
            string numberText = this.FormatPatternNumber(listFormat.CurrentListLevel.PatternType, number);
            this.writer.WriteRaw(numberText);
        }
        // The raw suffix is added only after a plain number, because custom bullet text already
        // includes it. hasCustomBullet is not cleared here.
        if (!this.hasCustomBullet && listFormat.CurrentListLevel.NumberSufix != null)
        {
            this.writer.WriteRaw(listFormat.CurrentListLevel.NumberSufix.ToString());
        }
        this.writer.WriteEndElement();
        this.WriteIndentElement(listFormat);
    }

    /// <summary>
    /// Converts the gap between number and text into a tab count, using TabSpaceAfter when it is
    /// positive. Example: TextPosition 36 and NumberPosition -18 give numberPosition 18; with
    /// TabSpaceAfter 90, (90 - 18) / 36 = 2 yields 44 raw tabs.
    /// </summary>
    private void WriteIndentElement(ListFormat listFormat)
    {
        int tabCount = 0;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        float textPosition = listFormat.CurrentListLevel.TextPosition;
        float numberPosition = listFormat.CurrentListLevel.TextPosition + listFormat.CurrentListLevel.NumberPosition;
        if (listFormat.CurrentListLevel.TabSpaceAfter > 0f)
        {
            // Math.Round uses banker's rounding, so a gap of 18 gives 0.5, which rounds to 0 and
            // falls through to the single-tab branch.
            tabCount = (int)Math.Round((listFormat.CurrentListLevel.TabSpaceAfter - numberPosition) / 36d);
        }
        else
        {
            tabCount = (int)Math.Round((textPosition - numberPosition) / 36d);
        }
        this.writer.WriteStartElement("tabs");
        // Math.Round(0.58333…, 2) is 0.58, written in invariant XML form.
        stringBuilder.Append("<w:tab w:val=\"" + System.Xml.XmlConvert.ToString(Math.Round(0.5833333333333334, 2)) + "\"/>");
        stringBuilder.Append(BookmarkStart.b("", 4));
        this.writer.WriteAttributeString("val", stringBuilder.ToString());
        if (tabCount > 0)
        {
            for (int i = 0; i < tabCount; i++)
            {
                for (int j = 0; j < 22; j++)
                {
                    this.writer.WriteRaw("<w:tab/>");
                }
            }
        }
        else
        {
            this.writer.WriteRaw("<w:tab/>");
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Letter patterns map by code point without wrapping. For number 3, LowLetter gives 97 + 2 =
    /// 99, which is "c", and UpLetter gives "C"; values above 26 run past the alphabet.
    /// </summary>
    private string FormatPatternNumber(ListPatternType patternType, int number)
    {
        int num = 0;
        string result = string.Empty;
        ListPatternType listPatternType = patternType;
        if (listPatternType != ListPatternType.LowLetter)
        {
            switch (listPatternType)
            {
                case ListPatternType.UpRoman:
                    result = this.ToRomanNumeral(number).ToUpper();
                    break;
                case ListPatternType.LowRoman:
                    result = this.ToRomanNumeral(number).ToLower();
                    break;
                case ListPatternType.UpLetter:
                    num = 65 + (number - 1);
                    result = char.ConvertFromUtf32(num);
                    break;
                default:
                    result = number.ToString();
                    break;
            }
        }
        else
        {
            num = 97 + (number - 1);
            result = char.ConvertFromUtf32(num);
        }
        return result;
    }

    /// <summary>
    /// Greedily subtracts each place value and appends its glyph. The outer loop runs once for
    /// positive input, because the inner loops drive number to 0; zero or negative input returns an
    /// empty string.
    /// </summary>
    private string ToRomanNumeral(int number)
    {
        string text = "";
        int pass = 0;
        while (pass < number)
        {
            while (number >= 1000)
            {
                text += "ⅿ";
                number -= 1000;
            }
            while (number >= 900)
            {
                text += BookmarkStart.b("", 9);
                number -= 900;
            }
            while (number >= 500)
            {
                text += "ⅾ";
                number -= 500;
            }
            while (number >= 400)
            {
                text += BookmarkStart.b("", 9);
                number -= 400;
            }
            while (number >= 100)
            {
                text += "ⅽ";
                number -= 100;
            }
            while (number >= 90)
            {
                text += BookmarkStart.b("", 9);
                number -= 90;
            }
            while (number >= 50)
            {
                text += "ⅼ";
                number -= 50;
            }
            while (number >= 40)
            {
                text += BookmarkStart.b("", 9);
                number -= 40;
            }
            while (number >= 10)
            {
                text += "ⅹ";
                number -= 10;
            }
            while (number >= 9)
            {
                text += BookmarkStart.b("", 9);
                number -= 9;
            }
            while (number >= 5)
            {
                text += "ⅴ";
                number -= 5;
            }
            while (number >= 4)
            {
                text += "ⅰ";
                number -= 4;
            }
            while (number >= 1)
            {
                text += BookmarkStart.b("", 9);
                number--;
            }
            pass++;
        }
        return text;
    }

    private string GetListItemText(ListFormat listFormat, int number)
    {
        // The level's lookup is zero-based, so the one-based list number is shifted down by one.
        return listFormat.CurrentListLevel.GetListItemText(number - 1, listFormat.ListType);
    }

    /// <summary>
    /// When aaas() is false, the element is left open, and the previous inBookmark state is pushed
    /// so that nested bookmarks can restore it.
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart bookmark)
    {
        this.writer.WriteStartElement("bookmarkStart");
        this.writer.WriteAttributeString("name", bookmark.Name);
        if (this.aaas())
        {
            this.writer.WriteEndElement();
        }
        else
        {
            this.nestingStack.Push(this.inBookmark);
            this.inBookmark = true;
        }
    }

    /// <summary>
    /// IF fields only set inField and write nothing. Merge fields are written whole, with a val
    /// attribute only when the style string is non-empty and the value written raw.
    /// </summary>
    private void WriteField(Field field)
    {
        string value;
        if (field.Type == FieldType.FieldIf)
        {
            this.inField = true;
        }
        else if (field.Type == FieldType.FieldMergeField)
        {
            this.writer.WriteStartElement("mergeField");
            value = this.ToStyleString(field.CharacterFormat);
            if (value.Length > 0)
            {
                this.writer.WriteAttributeString("val", value);
            }
            this.writer.WriteRaw(field.Value);
            this.writer.WriteEndElement();
        }
        else
        {
            // Hyperlinks return early, so they never touch hasPendingStart or fieldStack; the
            // element is closed now or flagged as open through inHyperlink.
            if (field.Type == FieldType.FieldHyperlink)
            {
                Hyperlink fieldHyperlink = new Hyperlink(field);
                this.WriteHyperlink(fieldHyperlink);
                if (this.aaas())
                {
                    this.writer.WriteEndElement();
                }
                else
                {
                    this.inHyperlink = true;
                }
                return;
            }
            // Every other field type marks a pending start and pushes a marker for the closing
            // code to match.
            this.hasPendingStart = true;
            this.fieldStack.Push(true);
        }
    }
}
