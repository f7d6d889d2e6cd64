/*
 * Converts HTML-like XML nodes into document formatting: it keeps a stack of CssPropertyReader
 * objects that tracks element nesting, reads attributes without regard to case, turns font-size
 * strings into points, maps alignment and script keywords to enums, and builds or reuses list
 * styles for list items. Each PushLevel call is meant to be matched by PopLevels(true) so that
 * elementStack stays in step with the element depth. ApplyListStyle either keeps the list style
 * already in effect or calls StartList, which raises listLevel, builds a style through
 * CreateListStyle and pushes it onto the stack returned by sgy(). Schema validation events are
 * turned into exceptions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Globalization;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Pops only when pop is true, so a caller can pass whether it pushed a level for the current
    /// element; popping an empty Stack throws InvalidOperationException.
    /// </summary>
    private void PopLevels(bool pop)
    {
        if (pop)
        {
            elementStack.Pop();
        }
    }

    private void SetAlignment(XmlNode node)
    {
        ParagraphFormat paragraphFormat;
        // With no current paragraph there is nothing to format, so the method does nothing.
        if (this.currentParagraph == null)
        {
            return;
        }
        paragraphFormat = this.currentParagraph.Format;
        // GetAttributeValue returns an empty string rather than null for a missing attribute, so
        // ToLower is safe to call here.
        string lower = this.GetAttributeValue(node, "align").ToLower();
        if (lower != string.Empty && node.Name.ToLower() != "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
        {
            // In a bidi paragraph the attribute value is not read; an existing Left becomes Right
            // and Right becomes Left, and any other alignment is left as it is.
            if (paragraphFormat.IsBidi)
            {
                HorizontalAlignment horizontalAlignment = paragraphFormat.HorizontalAlignment;
                if (horizontalAlignment == HorizontalAlignment.Right)
                {
                    paragraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else if (horizontalAlignment == HorizontalAlignment.Left)
                {
                    paragraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
                }
            }
            else if (lower == "center")
            {
                paragraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
            }
            else if (lower == "right")
            {
                paragraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
            }
        }
        else if (this.sgv().HasKey(10))
        {
            paragraphFormat.HorizontalAlignment = this.sgv().GetAlignment();
        }
    }

    /// <summary>
    /// Each new level starts from Copy() of the innermost reader, so values set on an outer element
    /// carry down to nested ones. When elementStack is empty or its top is null, the seed is the
    /// top of parentElementStack, and a new reader is used only when that is also empty. The pushed
    /// reader is returned so the caller can fill in this element's properties.
    /// </summary>
    private CssPropertyReader PushLevel()
    {
        CssPropertyReader source;
        if (elementStack.Count <= 0 || elementStack.Peek() == null)
        {
            if (parentElementStack.Count > 0 && parentElementStack.Peek() != null)
            {
                source = parentElementStack.Peek().Copy();
            }
            else
            {
                source = new CssPropertyReader();
            }
        }
        else
        {
            source = elementStack.Peek().Copy();
        }
        CssPropertyReader reader = source;
        this.elementStack.Push(reader);
        return reader;
    }

    /// <summary>
    /// Matches on LocalName without regard to case, and the first match wins. A missing attribute
    /// and an empty one both yield an empty string. The node must have an Attributes collection,
    /// which XmlNode gives only for elements.
    /// </summary>
    private string GetAttributeValue(XmlNode node, string name)
    {
        name = name.ToLower();
        foreach (XmlAttribute xmlAttribute in node.Attributes)
        {
            if (xmlAttribute.LocalName.ToLower() == name)
            {
                return xmlAttribute.Value;
            }
        }
        return string.Empty;
    }

    private double ParseFontSize(string value, float parentSize)
    {
        int index;
        value = value.Trim();
        // A negative parent size is replaced by 3, so relative units still yield a number, e.g. a
        // value of 200 in the first suffix branch gives 3 * 200 / 100 = 6.
        if (parentSize < 0f)
        {
            parentSize = 3f;
        }
        // The keyword table is built on first use and cached in LookupTables.ahwn for later calls.
        if (LookupTables.ahwn == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(10)
            {
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    0
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    1
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    2
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    3
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    4
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    5
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    6
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    7
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    8
                },
                {
                    "xxxxx.xxxxx.xxxxxxxxxxxxxxxx",
                    9
                }
            };
            LookupTables.ahwn = dictionary;
        }
        if (LookupTables.ahwn.TryGetValue(value, out index))
        {
            // Indices 7 to 9 give the same sizes as indices 1 to 3.
            switch (index)
            {
                case 0:
                    return 7.5;
                case 1:
                    return 10.0;
                case 2:
                    return 12.0;
                case 3:
                    return 13.5;
                case 4:
                    return 18.0;
                case 5:
                    return 24.0;
                case 6:
                    return 36.0;
                case 7:
                    return 10.0;
                case 8:
                    return 12.0;
                case 9:
                    return 13.5;
                default:
                    break;
            }
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            // Scales the parent size by the number over 100, e.g. 150 with a parent of 12 gives
            // 18.
            return parentSize * this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx") / 100f;
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            return parentSize * this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx");
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            // Uses half the parent size as the unit, e.g. 3 with a parent of 12 gives 6 * 3 = 18.
            return parentSize / 2f * this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx");
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            return this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx");
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            // System.Drawing reports SizeInPoints at 72 points per inch, so 0.5 gives 36.
            return new System.Drawing.Font(string.Empty, this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx"), System.Drawing.GraphicsUnit.Inch).SizeInPoints;
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            // The number is divided by 10 before being read as millimetres, e.g. 25.4 becomes 2.54
            // mm, about 7.2 points.
            return new System.Drawing.Font(string.Empty, this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx") / 10f, System.Drawing.GraphicsUnit.Millimeter).SizeInPoints;
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            return new System.Drawing.Font(string.Empty, this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx"), System.Drawing.GraphicsUnit.Millimeter).SizeInPoints;
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            // The number is multiplied by 12 points, e.g. 2 gives 24.
            return new System.Drawing.Font(string.Empty, this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx") * 12f, System.Drawing.GraphicsUnit.Point).SizeInPoints;
        }
        if (value.EndsWith("xxxxx.xxxxx.xxxxxxxxxxxxxxxx"))
        {
            // Pixel sizes are converted to points through System.Drawing, which depends on the
            // display resolution; at 96 DPI, 16 becomes 12.
            return new System.Drawing.Font(string.Empty, this.ParseNumberBefore(value, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx"), System.Drawing.GraphicsUnit.Pixel).SizeInPoints;
        }
        // A bare number is read as pixels; text that is not a number makes float.Parse throw
        // FormatException.
        float size = float.Parse(value, CultureInfo.InvariantCulture);
        return new System.Drawing.Font(string.Empty, size, System.Drawing.GraphicsUnit.Pixel).SizeInPoints;
    }

    private float RoundFontSize(string value, float parentSize)
    {
        // Rounds to one decimal place, e.g. 13.333 becomes 13.3.
        return (float)Math.Round(this.ParseFontSize(value, parentSize), 1);
    }

    private HorizontalAlignment ParseAlignment(string value, HorizontalAlignment defaultAlignment)
    {
        // Input is trimmed and lowercased, so spacing and case do not matter; unrecognised text
        // returns defaultAlignment.
        value = value.Trim().ToLower();
        if (value == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
        {
            return HorizontalAlignment.Justify;
        }
        if (value == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
        {
            return HorizontalAlignment.Left;
        }
        if (value == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
        {
            return HorizontalAlignment.Center;
        }
        if (value == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
        {
            return HorizontalAlignment.Right;
        }
        return defaultAlignment;
    }

    /// <summary>
    /// Unlike ParseAlignment, the comparison here keeps case and whitespace, and null or
    /// unrecognised text gives None.
    /// </summary>
    private SubSuperScript ParseScript(string value)
    {
        if (value != null)
        {
            if (value == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
            {
                return SubSuperScript.SuperScript;
            }
            if (value == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
            {
                return SubSuperScript.SubScript;
            }
        }

        return SubSuperScript.None;
    }

    private float ParseNumberBefore(string value, string suffix)
    {
        // Keeps the text before the first occurrence of suffix. Callers test EndsWith first, so
        // IndexOf never returns -1 here. The invariant culture makes "1.5" parse the same under
        // any locale.
        value = value.Substring(0, value.IndexOf(suffix));
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    private void HandleValidationError(object sender, System.Xml.Schema.ValidationEventArgs args)
    {
        // The handler throws without checking Severity, so warnings also stop the load.
        throw new NotSupportedException(args.Message, args.Exception);
    }

    private void ApplyListStyle(XmlNode node)
    {
        // A matching previous sibling always begins a new list level.
        if (HasMatchingPreviousSibling(node))
        {
            StartList(node);
            return;
        }
        // A src attribute swaps the style on top of the sgy() stack for one built from this node.
        if (!string.IsNullOrEmpty(this.GetAttributeValue(node, "src")))
        {
            this.sgy().Pop();
            ListStyle item = CreateListStyle(node);
            this.sgy().Push(item);
        }
        // The style from sgz() is reused only when it has a name registered in the document; the
        // paragraph then joins that list at the current level without restarting numbering.
        if (sgz() != null && !string.IsNullOrEmpty(sgz().Name) && this.currentParagraph.Document.ListStyles.FindByName(sgz().Name) != null)
        {
            this.currentParagraph.ListFormat.ApplyStyle(sgz().Name);
            this.currentParagraph.ListFormat.ListLevelNumber = this.listLevel;
            return;
        }
        this.StartList(node);
    }

    private void StartList(XmlNode node)
    {
        // listLevel is raised before CreateListStyle runs, because that method configures
        // style.Levels[this.listLevel].
        this.listLevel++;
        ListStyle style = this.CreateListStyle(node);
        this.currentParagraph.ListFormat.ApplyStyle(style.Name);
        this.currentParagraph.ListFormat.ListLevelNumber = this.listLevel;
        this.currentParagraph.ListFormat.IsRestartNumbering = true;
        // Only numbered lists with a resolved level get sgw applied with sgv() and that level's
        // character format.
        if (this.currentParagraph.ListFormat.CurrentListLevel != null && this.currentParagraph.ListFormat.ListType == ListType.Numbered && this.sgv() != null)
        {
            this.sgw(this.sgv(), this.currentParagraph.ListFormat.CurrentListLevel.CharacterFormat);
        }
        // The new style is pushed so later items and ApplyListStyle can find it on the sgy()
        // stack.
        this.sgy().Push(style);
    }

    private ListStyle CreateListStyle(XmlNode node)
    {
        ListPatternType patternType;
        string name = null;
        ListStyle style = null;
        // The parent element's name sets the default pattern, Arabic for one name and Bullet for
        // all others; ParseListPattern may still change it.
        if (node.ParentNode.Name.ToLower() == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
        {
            patternType = ListPatternType.Arabic;
        }
        else
        {
            patternType = ListPatternType.Bullet;
        }
        string fontName = string.Empty;
        string bulletCharacter = string.Empty;
        string pattern = string.Empty;
        // If several parent attributes share the matched name, the last one wins.
        foreach (XmlAttribute xmlAttribute in node.ParentNode.Attributes)
        {
            if (xmlAttribute.Name == "xxxxx.xxxxx.xxxxxxxxxxxxxxxx")
            {
                pattern = xmlAttribute.Value;
            }
        }
        // The pattern string is the result of nodeConverter.ftz for the parent, then the parent's
        // attribute, and then the item's own attribute after a separator when the item has it.
        pattern = this.nodeConverter.ftz(node.ParentNode) + pattern;
        if (node.Attributes["xxxxx.xxxxx.xxxxxxxxxxxxxxxx"] != null)
        {
            pattern = pattern + "xxxxx.xxxxx.xxxxxxxxxxxxxxxx" + node.Attributes["xxxxx.xxxxx.xxxxxxxxxxxxxxxx"].Value;
        }
        this.ParseListPattern(pattern, ref patternType, ref fontName, ref bulletCharacter);
        // A set listStyle field takes precedence over everything parsed above.
        if (this.listStyle != null)
        {
            return this.listStyle;
        }
        ParagraphStyle ownStyle = this.paragraphStyle as ParagraphStyle;
        // The paragraph style's list is reused only when the kinds agree: Bulleted with a Bullet
        // pattern, or Numbered with any other pattern.
        if (ownStyle != null && ownStyle.ListFormat != null && ownStyle.ListFormat.ListType != ListType.NoList)
        {
            if ((ownStyle.ListFormat.ListType == ListType.Bulleted && patternType == ListPatternType.Bullet)
                || (ownStyle.ListFormat.ListType == ListType.Numbered && patternType != ListPatternType.Bullet))
            {
                return ownStyle.ListFormat.CurrentListStyle;
            }
        }
        if (patternType == ListPatternType.Bullet)
        {
            // The name ends in the document's current list-style count, e.g. "...3" when three
            // styles exist, so each new style gets a different suffix.
            name = "xxxxx.xxxxx.xxxxxxxxxxxxxxxx" + (this.currentParagraph.Document.ListStyles.Count);
            style = this.currentParagraph.Document.AddListStyle(ListType.Bulleted, name);
        }
        else
        {
            name = "xxxxx.xxxxx.xxxxxxxxxxxxxxxx" + (this.currentParagraph.Document.ListStyles.Count);
            style = this.currentParagraph.Document.AddListStyle(ListType.Numbered, name);
        }
        // Only the level at listLevel is configured; the other levels keep the defaults from
        // AddListStyle.
        ListLevel level = style.Levels[this.listLevel];
        if (!string.IsNullOrEmpty(bulletCharacter))
        {
            level.BulletCharacter = bulletCharacter;
            if (!string.IsNullOrEmpty(fontName))
            {
                level.CharacterFormat.FontName = fontName;
            }
        }
        level.PatternType = patternType;
        level.TabSpaceAfter = 10f;
        level.FollowCharacter = FollowCharacterType.Tab;
        string start = this.GetAttributeValue(node, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx");
        string parentStart = this.GetAttributeValue(node.ParentNode, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx");
        // The item's own start value overrides the parent's. Text that Convert.ToInt32 rejects,
        // through FormatException or OverflowException, falls through to GetAlphabeticIndex
        // together with a parent attribute.
        if (!string.IsNullOrEmpty(start))
        {
            try
            {
                level.StartAt = Convert.ToInt32(start);
            }
            catch
            {
                level.StartAt = this.GetAlphabeticIndex(start, this.GetAttributeValue(node.ParentNode, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx"));
            }
        }
        else if (!string.IsNullOrEmpty(parentStart))
        {
            try
            {
                level.StartAt = Convert.ToInt32(parentStart);
            }
            catch
            {
                level.StartAt = this.GetAlphabeticIndex(parentStart, this.GetAttributeValue(node.ParentNode, "xxxxx.xxxxx.xxxxxxxxxxxxxxxx"));
            }
        }
        return style;
    }
}
