/*
 * Reads a list-override style from XML into a ListStyle and its ListLevel objects. ReadListStyle
 * walks the children of a ListOverideStyle element and hands each ListLevel child to
 * ReadListLevel, which fills the level directly or through ReadLevelPattern, SetLevelText,
 * ReadLegacyLevelProperties and the small Parse helpers. Each reader expects the XmlReader on its
 * start element, then steps through child elements until it meets a node with the same local name
 * again (normally its end tag) or end of file. It leaves the reader on that node, so the caller's
 * own Read moves past it. Values come from attributes looked up with namespaceUris["Val"].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using WelriTec.Documents;

internal partial class CharacterFormatReader
{
    #region ListOverideStyle
    private void ReadListStyle(XmlReader reader, ListStyle style)
    {
        if (style == null)
            throw new ArgumentException("style");
        if (reader.LocalName != "ListOverideStyle")
            throw new XmlException("Not supported element in List Overide:" + reader.LocalName);
        // An empty element has no children and no end tag, so returning here keeps the loop from
        // running on into the following siblings.
        if (reader.IsEmptyElement)
            return;

        string tagName = reader.LocalName;
        bool readAgain = false;
        reader.Read();
        SkipWhitespace(reader);

        // The loop ends on the first node whose local name equals the element's own, which is
        // normally its closing tag.
        while (reader.LocalName != tagName && !reader.EOF)
        {
            readAgain = false;
            // End tags of children, text and comments carry nothing to read and are stepped over.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            switch (reader.LocalName)
            {
                case "ListLevel":
                    // The level is tied to its style and added to Levels before its contents are
                    // read, so the list order follows document order.
                    ListLevel level = new ListLevel(style);
                    style.Levels.Add(level);
                    ReadListLevel(reader, level);
                    break;

                case "LfoStyleName":
                    style.StyleLink = reader.GetAttribute("Val", namespaceUris["Val"]);
                    break;
                case "StyleLink":
                    style.BaseListStyleName = reader.GetAttribute("Val", namespaceUris["Val"]);
                    break;
                case "IsHybrid":
                    // Only the value "Char" sets IsHybrid; any other value, or a missing
                    // attribute, leaves it as it was.
                    if (reader.GetAttribute("Val", namespaceUris["Val"]) == "Char")
                        style.IsHybrid = true;
                    break;
            }

            // After a child that a nested reader consumed, the reader sits on that child's end
            // tag, and this Read moves past it.
            if (!readAgain)
                reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadListLevel(XmlReader reader, ListLevel level)
    {
        if (level == null)
            throw new ArgumentException("level");
        if (reader.LocalName != "ListLevel")
            throw new XmlException("Not supported element " + reader.LocalName);
        if (reader.IsEmptyElement)
            return;

        string tagName = reader.LocalName;
        bool readAgain = false;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != tagName && !reader.EOF)
        {
            readAgain = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            switch (reader.LocalName)
            {
                case "StartAt":
                    // Int32.Parse throws if the attribute is missing or not an integer, and the
                    // exception leaves the method.
                    level.StartAt = Int32.Parse(reader.GetAttribute("Val", namespaceUris["Val"]));
                    break;
                case "PPr":
                    ReadParagraphFormat(reader, level.ParagraphFormat);
                    break;
                case "RPr":
                    ReadRunProperties(reader, level.CharacterFormat);
                    break;
                case "LegalFormattingNumbers":
                    level.IsLegalStyleNumbering = true;
                    break;
                case "RestartNumberingAfterBreak":
                    // Only "on" sets NoRestartByHigher; other values leave it unchanged.
                    string restart = reader.GetAttribute("Val", namespaceUris["Val"]);
                    if (restart == "on")
                        level.NoRestartByHigher = true;
                    break;
                case "ListParagraphStyle":
                    // A known style id is translated to its style name through DocumentStyleIds;
                    // an unknown id is stored as it is.
                    string styleId = reader.GetAttribute("Val", namespaceUris["Val"]);
                    if (DocumentStyleIds().ContainsKey(styleId))
                        level.ParaStyleName = DocumentStyleIds()[styleId];
                    else
                        level.ParaStyleName = styleId;
                    break;
                case "PznPicBulletId":
                    string id = reader.GetAttribute("Val", namespaceUris["Val"]);
                    // An id with no matching picture leaves PicBullet unchanged.
                    if (Pictures().ContainsKey(id))
                        level.PicBullet = Pictures()[id];
                    break;
                case "NumberFormat":
                    string val = reader.GetAttribute("Val", namespaceUris["Val"]);
                    level.PatternType = ParseListPatternType(val);
                    break;
                case "Xst":
                    ReadLevelPattern(reader, level);
                    break;
                case "LevelText":
                    string suffix = reader.GetAttribute("Val", namespaceUris["Val"]);
                    SetLevelText(level, suffix);
                    break;
                case "Alignment":
                    string alignment = reader.GetAttribute("Val", namespaceUris["Val"]);
                    level.NumberAlignment = ParseNumberAlignment(alignment);
                    break;
                case "FollowChar":
                    string followChar = reader.GetAttribute("Val", namespaceUris["Val"]);
                    level.FollowCharacter = ParseFollowCharacter(followChar);
                    break;
                case "WentR":
                    ReadLegacyLevelProperties(reader, level);
                    break;
            }

            if (!readAgain)
                reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadLevelPattern(XmlReader reader, ListLevel level)
    {
        if (reader.IsEmptyElement)
            return;

        string tagName = reader.LocalName;
        bool readAgain = false;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != tagName && !reader.EOF)
        {
            readAgain = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            // The name is lowercased, so "Part", "part" and "PART" are all treated alike.
            string name = reader.LocalName.ToLower();
            if (name == "part")
            {
                string format = reader.GetAttribute("Val", namespaceUris["Val"]);
                // A "custom" part switches the level to CustomType and gives CustomPattern a fresh
                // ListFormat2 holding one Prefix, Number or Suffix part, as named by the Part
                // attribute.
                if (format == "custom")
                {
                    level.PatternType = ListPatternType.CustomType;
                    level.CustomPattern = new ListFormat2();
                    string part = reader.GetAttribute("Part", namespaceUris["Val"]);
                    if (part == "prefix")
                        level.CustomPattern.AddPart(CustomPatternPart.Prefix);
                    else if (part == "number")
                        level.CustomPattern.AddPart(CustomPatternPart.Number);
                    else if (part == "suffix")
                        level.CustomPattern.AddPart(CustomPatternPart.Suffix);
                }
                else if (format != "none" && level.PatternType == ListPatternType.CustomType)
                {
                    // Other formats are appended only once the level is already CustomType, as it
                    // is after a custom part, and "none" is ignored.
                    level.CustomPattern.AddPart(ParseListPatternType(format));
                }
            }

            if (!readAgain)
                reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadLegacyLevelProperties(XmlReader reader, ListLevel level)
    {
        string value = reader.GetAttribute("Legacy", namespaceUris["Val"]);
        // Only "off", "0" or "false" clear Word6Legacy; any other value, including a missing
        // attribute, sets it.
        if (value == "off" || value == "0" || value == "false")
            level.Word6Legacy = false;
        else
            level.Word6Legacy = true;

        value = reader.GetAttribute("LegacySpace", namespaceUris["Val"]);
        // The value is parsed as a float with invariant culture and then truncated, so "12.7"
        // gives 12; a missing attribute makes float.Parse throw.
        level.LegacySpace = (int)float.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture);
        value = reader.GetAttribute("LegacyIndent", namespaceUris["Val"]);
        level.LegacyIndent = (int)float.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    private void SetLevelText(ListLevel level, string suffix)
    {
        // For a bullet level the whole text is the bullet character, and no prefix or suffix is
        // split out.
        if (level.PatternType == ListPatternType.Bullet)
        {
            level.BulletCharacter = suffix;
            return;
        }

        level.LevelText = suffix;
        // The placeholder is "%" plus the 1-based level number. For example, with LevelNumber 0
        // and text "(%1)", p is "%1" and is found at index 1, so the prefix is "(", the suffix
        // starts at 3 and is ")".
        string p = "%" + (level.LevelNumber + 1);
        int startLocation = suffix.IndexOf(p);
        if (startLocation != -1)
        {
            level.NumberPrefix = suffix.Substring(0, startLocation);
            level.NumberPrefix = NormalizeNumberPrefix(level.NumberPrefix);

            int endLocation = startLocation + 2;
            level.NumberSufix = suffix.Substring(endLocation, suffix.Length - endLocation);
            return;
        }

        // Text without this level's placeholder is kept whole as the prefix, or clears both parts
        // when empty, and the level is flagged as having no number placeholder.
        level.NoPlaceholder = true;
        if (string.IsNullOrEmpty(suffix))
        {
            level.NumberPrefix = null;
            level.NumberSufix = null;
        }
        else
        {
            level.NumberPrefix = suffix;
        }
        level.NoLevelText = true;
    }

    /// <summary>
    /// Null and empty text are returned unchanged.
    /// </summary>
    private string NormalizeNumberPrefix(string text)
    {
        if (text == null)
            return null;
        if (text == string.Empty)
            return text;

        string value = text;
        // The replacements run in order, so a middle dot first becomes a bullet and then, through
        // the bullet rule below, ends up as ’ too.
        value = value.Replace("·", "•");
        value = value.Replace("‘", "’");
        value = value.Replace("‚", "’");
        value = value.Replace("¡", "’");
        value = value.Replace("|", "’");
        value = value.Replace(@"\", "’");
        value = value.Replace("•", "’");
        value = value.Replace("–", "’");
        value = value.Replace("—", "’");
        return value;
    }

    private FollowCharacterType ParseFollowCharacter(string followChar)
    {
        // "tab" and "space" are the only values recognized; anything else, including null, gives
        // Nothing.
        switch (followChar)
        {
            case "tab":
                return FollowCharacterType.Tab;
            case "space":
                return FollowCharacterType.Space;
            default:
                return FollowCharacterType.Nothing;
        }
    }
    private ListNumberAlignment ParseNumberAlignment(string alignment)
    {
        // Unknown or missing values fall back to Left, the same result as "left".
        switch (alignment)
        {
            case "left":
                return ListNumberAlignment.Left;
            case "center":
                return ListNumberAlignment.Center;
            case "right":
                return ListNumberAlignment.Right;
            default:
                return ListNumberAlignment.Left;
        }
    }
    #endregion
}
