/*
 * Reads one list-level element of a Word XML document into a ListLevel object by walking its child
 * elements with a forward-only XmlReader. ReadListLevel dispatches each child by local name:
 * simple attributes are parsed inline or through small helpers, and nested blocks go to
 * ReadParagraphProperties, ReadRunProperties, ReadListPattern and ReadLegacySettings. Style and
 * picture-bullet references are resolved through the maps from GetStyleIdMap and GetPictureMap.
 * ApplyLevelText splits the level text around the placeholder for the level's own number into a
 * prefix and a suffix. Both loops read past the start tag, skip to an element, and stop at the
 * first node whose local name equals the parent's, or at end of file.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec.Documents;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Parses properties of a list level.
    /// </summary>
    private void ReadListLevel(XmlReader r, ListLevel para)
    {
        if (para == null)
            throw new ArgumentException("The list level is not set.");

        // The reader must already be positioned on the list-level start tag.
        if (r.LocalName != Tag.ListLevel)
            throw new XmlException("Unexpected element: " + r.LocalName);

        // A self-closing element has no end tag, so the loop below would never meet the parent
        // name and would run on into sibling elements.
        if (r.IsEmptyElement)
            return;

        //Get parent tag
        string parent = r.LocalName;
        bool haschild = false;
        string child, styleid, name, number, restart;
        r.Read();
        SkipToElement(r);

        //Break when exiting parent
        while (r.LocalName != parent)
        {
            //Avoid unclosed parent tag
            if (r.EOF)
                break;

            //Reset
            haschild = false;

            //Skip till start tag
            if (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
                SkipToElement(r);
                continue;
            }

            //Get child value
            child = r.LocalName;

            //Child action
            switch (child)
            {
                case Tag.StartAt:
                    // int.Parse throws if the attribute is missing or is not an integer in the
                    // current culture.
                    para.StartAt = int.Parse(r.GetAttribute(At.Val, attributeNames[At.Val]));
                    break;
                case Tag.ParaProperties:
                    ReadParagraphProperties(r, para.ParagraphFormat);
                    break;
                case Tag.RunProperties:
                    ReadRunProperties(r, para.CharacterFormat);
                    break;
                case Tag.LegalNumberingStyle:
                    // The element's presence alone turns legal numbering on; no attribute is read.
                    para.IsLegalStyleNumbering = true;
                    break;
                case Tag.NoRestartByHigher:
                    restart = r.GetAttribute(At.Val, attributeNames[At.Val]);
                    // Only a value equal to Val.On sets the flag; any other value, or no
                    // attribute, leaves the property as it was.
                    if (restart == Val.On)
                    {
                        para.NoRestartByHigher = true;
                    }
                    break;
                case Tag.ParaStyleId:
                    styleid = r.GetAttribute(At.Val, attributeNames[At.Val]);
                    // An id with no entry in the style map is stored as the raw id; a known id is
                    // replaced by the mapped style name.
                    if (!GetStyleIdMap().ContainsKey(styleid))
                    {
                        para.ParaStyleName = styleid;
                    }
                    else
                    {
                        para.ParaStyleName = GetStyleIdMap()[styleid];
                    }
                    break;
                case Tag.PicBullet:
                    name = r.GetAttribute(At.PicBulletId, attributeNames[At.PicBulletId]);
                    // An unknown picture id leaves PicBullet unchanged.
                    if (GetPictureMap().ContainsKey(name))
                    {
                        para.PicBullet = GetPictureMap()[name];
                    }
                    break;
                case Tag.NumberType:
                    number = r.GetAttribute(At.Val, attributeNames[At.Val]);
                    para.PatternType = ResolvePatternType(number);
                    break;
                case Tag.Align:
                    // ReadListPattern can overwrite PatternType with CustomType, so the result
                    // depends on whether this child comes before or after the number-type child.
                    ReadListPattern(r, para);
                    break;
                case Tag.Text:
                    // ApplyLevelText branches on PatternType, so text that appears before the
                    // number-type child is treated as numbered text even if the level later
                    // becomes a bullet.
                    ApplyLevelText(para, r.GetAttribute(At.Val, attributeNames[At.Val]));
                    break;
                case Tag.MsoLevelNumberPosition:
                    para.NumberAlignment = ParseNumberAlignment(r.GetAttribute(At.Val, attributeNames[At.Val]));
                    break;
                case Tag.FollowCharacter:
                    para.FollowCharacter = ParseFollowCharacter(r.GetAttribute(At.Val, attributeNames[At.Val]));
                    break;
                case Tag.Legacy:
                    ReadLegacySettings(r, para);
                    break;
            }

            // After handling a child, the reader advances one node and then skips to the next
            // element.
            if (!haschild)
                r.Read();
            SkipToElement(r);
        }
    }

    /// <summary>
    /// Parses the number format pattern of a list level.
    /// </summary>
    private void ReadListPattern(XmlReader r, ListLevel para)
    {
        if (r.IsEmptyElement)
            return;

        //Get parent tag
        string parent = r.LocalName;
        bool haschild = false;
        string child;
        string val;
        string kind;
        r.Read();
        SkipToElement(r);

        //Break on exit of parent.
        while (r.LocalName != parent)
        {
            //Avoid unclosed parent tag.
            if (r.EOF)
                break;

            //Reset
            haschild = false;

            //Skip till start tag
            if (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
                SkipToElement(r);
                continue;
            }

            //Get child value
            child = r.LocalName.ToLower();

            if (child == Tag.NumberFormat)
            {
                val = r.GetAttribute(At.Val, attributeNames[At.Val]);
                // A custom value starts a fresh PatternDefinition; its kind is set from the format
                // attribute, and an unrecognised format leaves the kind at its default.
                if (val == Val.Custom)
                {
                    para.PatternType = ListPatternType.CustomType;
                    para.CustomPattern = new PatternDefinition();
                    kind = r.GetAttribute(At.Format, attributeNames[At.Format]);
                    switch (kind)
                    {
                        case Tag.LvlType4:
                            para.CustomPattern.SetKind(PatternKind.Custom);
                            break;
                        case Tag.LvlType5:
                            para.CustomPattern.SetKind(PatternKind.Rectangle);
                            break;
                        case Tag.LvlType6:
                            para.CustomPattern.SetKind(PatternKind.Ellipse);
                            break;
                    }
                }
                else if (val != Val.None && para.PatternType == ListPatternType.CustomType)
                {
                    para.CustomPattern.SetKind(ResolvePatternType(val));
                }
            }

            if (!haschild)
                r.Read();
            SkipToElement(r);
        }
    }

    /// <summary>
    /// Parses legacy settings of a list level.
    /// </summary>
    private void ReadLegacySettings(XmlReader r, ListLevel para)
    {
        string val = r.GetAttribute(At.Legacy, attributeNames[At.Legacy]);
        // Any other value, including a missing attribute, turns legacy mode on.
        if (val == Val.Off || val == Val.False || val == Val.Zero)
        {
            para.Word6Legacy = false;
        }
        else
        {
            para.Word6Legacy = true;
        }

        #region For supporting word6 legacy.
        val = r.GetAttribute(At.LegacySpace, attributeNames[At.LegacySpace]);
        // The value is parsed as a float in the current culture and truncated toward zero, so
        // "12.7" becomes 12; a missing attribute makes float.Parse throw.
        para.LegacySpace = (int)(float.Parse(val, NumberStyles.Number));
        val = r.GetAttribute(At.LegacyIndent, attributeNames[At.LegacyIndent]);
        para.LegacyIndent = (int)(float.Parse(val, NumberStyles.Number));
        #endregion
    }

    /// <summary>
    /// Anything other than tab or space, null included, maps to Nothing.
    /// </summary>
    private FollowCharacterType ParseFollowCharacter(string value)
    {
        switch (value)
        {
            case Val.Tab:
                return FollowCharacterType.Tab;
            case Val.Space:
                return FollowCharacterType.Space;
        }
        return FollowCharacterType.Nothing;
    }

    /// <summary>
    /// Any value other than center or right, null included, maps to Left.
    /// </summary>
    private ListNumberAlignment ParseNumberAlignment(string value)
    {
        switch (value)
        {
            case Val.Center:
                return ListNumberAlignment.Center;
            case Val.Right:
                return ListNumberAlignment.Right;
        }
        return ListNumberAlignment.Left;
    }

    private void ApplyLevelText(ListLevel level, string text)
    {
        // Bullet levels keep the text verbatim as the bullet character and skip placeholder
        // handling.
        if (level.PatternType == ListPatternType.Bullet)
        {
            level.BulletCharacter = text;
            return;
        }

        level.LevelText = text;
        int index;
        // The placeholder is followed by the one-based level number, so level 0 looks for the
        // placeholder plus "1"; only the first match counts.
        index = text.IndexOf(Val.LevelPlaceholder + (level.LevelNumber + (1)).ToString());
        if (index == -1)
        {
            level.NoPlaceholder = true;
            // With no placeholder, non-empty text becomes the prefix, while empty text clears both
            // prefix and suffix.
            if (!string.IsNullOrEmpty(text))
            {
                level.NumberPrefix = text;
            }
            else
            {
                level.NumberSufix = (level.NumberPrefix = null);
            }
            level.NoLevelText = true;
            return;
        }
        level.NumberPrefix = text.Substring(0, index);
        level.NumberPrefix = UnescapeLevelText(level.NumberPrefix);
        // The suffix begins two characters after the match, so with a match at index 3 it starts
        // at index 5; unlike the prefix, it is not unescaped.
        int second = (index + (2));
        level.NumberSufix = text.Substring(second, text.Length - second);
    }

    private string UnescapeLevelText(string text)
    {
        // Null or empty input is returned as is.
        if (text == null || text == string.Empty)
        {
            return text;
        }

        string result = text;
        // The nine replacements run in sequence, each on the previous result, so text produced by
        // an earlier replacement can be matched again by a later one.
        result = result.Replace(Val.Escaped1, Val.Unescaped1);
        result = result.Replace(Val.Escaped2, Val.Unescaped2);
        result = result.Replace(Val.Escaped3, Val.Unescaped3);
        result = result.Replace(Val.Escaped4, Val.Unescaped4);
        result = result.Replace(Val.Escaped5, Val.Unescaped5);
        result = result.Replace(Val.Escaped6, Val.Unescaped6);
        result = result.Replace(Val.Escaped7, Val.Unescaped7);
        result = result.Replace(Val.Escaped8, Val.Unescaped8);
        result = result.Replace(Val.Escaped9, Val.Unescaped9);

        return result;
    }
}
