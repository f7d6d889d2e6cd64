/*
 * Helper routines for an HTML importer that turn attribute and style strings into document
 * formatting values and attach list styles to the paragraph being built. GetOrCreateContext pushes
 * a format snapshot onto ElementStack so that nested elements inherit the formatting in force
 * around them. The size, alignment and script-position parsers map text to point sizes,
 * HorizontalAlignment and SubSuperScript values. ApplyListFormat, PushListLevel and
 * CreateListStyle share listLevel, currentParagraph and the list style stack: opening a new level
 * increments listLevel and pushes its style, so later items can reuse that style by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Tables;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    /// <summary>
    /// Each call pushes exactly one entry, so callers must pop once per call to keep the stack
    /// balanced. Only a non-null stack top is duplicated, letting a child change its copy without
    /// touching the parent's; otherwise the head of ElementQueue, or a new snapshot when the queue
    /// is empty or its head is null, is pushed.
    /// </summary>
    private FormatSnapshot GetOrCreateContext()
        {
             FormatSnapshot state;
            if (ElementStack.Count <= 0 || ElementStack.Peek() == null)
            {
                FormatSnapshot currentState = ElementQueue.Count <= 0 || ElementQueue.Peek() == null?new FormatSnapshot():ElementQueue.Peek();
                state = currentState;
            }
            else
            {                      
                state = ElementStack.Peek().Duplicate();
            }           
            ElementStack.Push(state);
            return state;
        }

    /// <summary>
    /// Matching ignores case by lowering both the requested name and each attribute's local name,
    /// and the first match wins. A missing attribute yields an empty string, so callers test with
    /// IsNullOrEmpty rather than against null.
    /// </summary>
    private string GetAttributeValue(XmlNode node, string attribute)
    {
        attribute = attribute.ToLower();
        foreach (XmlAttribute nodeAttribute in node.Attributes)
        {
            if (nodeAttribute.LocalName.ToLower() == attribute)
            {
                return nodeAttribute.Value;
            }
        }
        return String.Empty;
    }

    /// <summary>
    /// Keywords are matched exactly and case-sensitively and return fixed sizes. Relative units
    /// scale defaultSize: with 12, "150%" gives 12*150/100 = 18, "2em" gives 24 and "2ex" gives 12.
    /// Absolute units go through a System.Drawing Font built in that unit and read back as
    /// SizeInPoints. A bare number is treated as pixels, and any other suffix reaches float.Parse
    /// and throws.
    /// </summary>
    private double MeasureFontSizePoints(string stringValue, float defaultSize)
    {
        // A negative default is replaced by 3 before the relative units use it.
        if (defaultSize < 0)
        {
            defaultSize = 3;
        }

        switch (stringValue)
        {
            case "x-small":
                return 7.5;
            case "small":
                return 10;
            case "medium":
                return 12;
            case "xx-small":
                return 13.5;
            case "large":
                return 18;
            case "x-large":
                return 24;
            case "xx-large":
                return 36;
            case "smaller":
                return 10;
            case "larger":
                return 12;
        }

        Font font;
        if (stringValue.EndsWith("%"))
        {
            return defaultSize * ParseLeadingNumber(stringValue, "%") / 100;
        }
        if (stringValue.EndsWith("em"))
        {
            return defaultSize * ParseLeadingNumber(stringValue, "em");
        }
        if (stringValue.EndsWith("ex"))
        {
            return defaultSize / 2 * ParseLeadingNumber(stringValue, "ex");
        }
        if (stringValue.EndsWith("pt"))
        {
            return ParseLeadingNumber(stringValue, "pt");
        }
        if (stringValue.EndsWith("in"))
        {
            font = new Font("", ParseLeadingNumber(stringValue, "in"), GraphicsUnit.Inch);
            return font.SizeInPoints;
        }
        if (stringValue.EndsWith("cm"))
        {
            // Centimetres are multiplied by 10 and converted as millimetres, so "2cm" is handled
            // as 20 mm.
            font = new Font("", ParseLeadingNumber(stringValue, "cm") * 10, GraphicsUnit.Millimeter);
            return font.SizeInPoints;
        }
        if (stringValue.EndsWith("mm"))
        {
            font = new Font("", ParseLeadingNumber(stringValue, "mm"), GraphicsUnit.Millimeter);
            return font.SizeInPoints;
        }
        if (stringValue.EndsWith("pc"))
        {
            // Picas are multiplied by 12 and handed over as points, so "2pc" becomes 24 points.
            font = new Font("", ParseLeadingNumber(stringValue, "pc") * 12, GraphicsUnit.Point);
            return font.SizeInPoints;

        }
        if (stringValue.EndsWith("px"))
        {
            font = new Font("", ParseLeadingNumber(stringValue, "px"), GraphicsUnit.Pixel);
            return font.SizeInPoints;
        }
        float size = float.Parse(stringValue, CultureInfo.InvariantCulture);
        font = new Font("", size, GraphicsUnit.Pixel);
        return font.SizeInPoints;

    }

    /// <summary>
    /// Rounds to one decimal place, so a computed 13.333 becomes 13.3.
    /// </summary>
    private float ParseRoundedSize(string stringValue, float defaultSize)
    {
        return (float)Math.Round(MeasureFontSizePoints(stringValue, defaultSize), 1);
    }

    private HorizontalAlignment ParseAlignment(string alignment, HorizontalAlignment defaultAlignment)
    {
        // The value is trimmed and lowered, so " Center " matches; any other value, including an
        // empty one, returns the caller's default.
        switch (alignment.Trim().ToLower())
        {
            case "justify":
                return HorizontalAlignment.Justify;
            case "left":
                return HorizontalAlignment.Left;
            case "center":
                return HorizontalAlignment.Center;
            case "right":
                return HorizontalAlignment.Right;
            default:
                return defaultAlignment;
        }
    }

    private SubSuperScript ParseSubSuperScript(string position)
    {
        // Only the exact, case-sensitive values "super" and "sub" are recognised; everything else
        // gives None.
        switch (position)
        {
            case "super":
                return SubSuperScript.SuperScript;
            case "sub":
                return SubSuperScript.SubScript;
            default:
                return SubSuperScript.None;
        }
    }

    private float ParseLeadingNumber(string value, string suffix)
    {
        // The number is cut off at the first occurrence of the suffix, so "12.5pt" leaves "12.5".
        // Invariant culture makes '.' the decimal separator whatever the machine locale is.
        value = value.Substring(0, value.IndexOf(suffix));
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    private void ThrowOnValidationError(object sender, ValidationEventArgs args)
    {
        // Any validation event, whatever its severity, is turned into NotSupportedException and
        // aborts the load.
        throw new NotSupportedException(args.Message, args.Exception);
    }

    private void ApplyListFormat(ListPatternType defaultPattern, XmlNode node)
    {
        // When the node's previous siblings are all named "head", or it has none, a new list level
        // is always opened.
        if (HasNamedPreviousSibling(node))
        {
            PushListLevel(defaultPattern, node);
            return;
        }
        // A "start" attribute replaces the top of the list style stack with a newly built style,
        // so the restarted value takes effect.
        if (!string.IsNullOrEmpty(GetAttributeValue(node, "start")))
        {
            GetListStyleStack().Pop();
            ListStyle listStyle = CreateListStyle(defaultPattern, node);
            GetListStyleStack().Push(listStyle);
        }
        // The stacked style is reused only when it has a name that the document's list styles can
        // find; otherwise a new level is opened.
        if (PeekListStyle() == null || string.IsNullOrEmpty(PeekListStyle().Name) 
            || currentParagraph.Document.ListStyles.FindByName(PeekListStyle().Name) == null)
        {
            PushListLevel(defaultPattern, node);
            return;
        }
        // Reuse keeps the current listLevel and does not set a restart, so numbering continues
        // from the previous item.
        currentParagraph.ListFormat.ApplyStyle(PeekListStyle().Name);
        currentParagraph.ListFormat.ListLevelNumber = listLevel;


    }

    private void PushListLevel(ListPatternType defaultPattern, XmlNode node)
    {
        // listLevel is incremented before CreateListStyle reads Levels[listLevel], so the
        // configured level matches the paragraph's level number.
        listLevel++;
        ListStyle listStyle = CreateListStyle(defaultPattern, node);
        currentParagraph.ListFormat.ApplyStyle(listStyle.Name);
        currentParagraph.ListFormat.ListLevelNumber = listLevel;
        // Restarting makes the new list count from its own StartAt instead of continuing an
        // earlier list.
        currentParagraph.ListFormat.IsRestartNumbering = true;
        GetListStyleStack().Push(listStyle);
    }

    private ListStyle CreateListStyle(WelriTec.Documents.ListPatternType defaultPattern, XmlNode node)
    {
        string style = string.Empty, startnumber=string.Empty;
        string listName = string.Empty;
        ListStyle listStyle = null;

        // Lookup order: CurrentListStyle, then the paragraph style's own list when its type
        // matches (bulleted for Bullet, numbered for any other pattern), then a new document
        // style. Styles returned early skip the level and start-number setup below.
        if (CurrentListStyle != null)
        {
            return CurrentListStyle;
        }

        WelriTec.Documents.ParagraphStyle paragraphStyle = ParagraphStyle as WelriTec.Documents.ParagraphStyle;
        if (paragraphStyle != null && paragraphStyle.ListFormat != null && paragraphStyle.ListFormat.ListType != ListType.NoList)
        {
            if (paragraphStyle.ListFormat.ListType == ListType.Bulleted && defaultPattern == ListPatternType.Bullet)
            {
                return paragraphStyle.ListFormat.CurrentListStyle;
            }
            if (paragraphStyle.ListFormat.ListType == ListType.Numbered && defaultPattern != ListPatternType.Bullet)
            {
                return paragraphStyle.ListFormat.CurrentListStyle;
            }
        }

        if (defaultPattern == ListPatternType.Bullet)
        {
            // The name carries the count of list styles before adding, for example "numberedlist3"
            // when three exist, so names differ as the collection grows.
            listName = "bulletedlist" + currentParagraph.Document.ListStyles.Count;
            listStyle = currentParagraph.Document.AddListStyle(ListType.Bulleted, listName);

        }
        else
        {

            listName = "numberedlist" + currentParagraph.Document.ListStyles.Count;
            listStyle = currentParagraph.Document.AddListStyle(ListType.Numbered, listName);
        }

        ListLevel level = listStyle.Levels[listLevel];
        level.PatternType = defaultPattern;
        level.TabSpaceAfter = 10;        
        level.FollowCharacter = FollowCharacterType.Tab;
        style = GetAttributeValue(node, "start");
        startnumber = GetAttributeValue(node.ParentNode, "start");
        // The item's own "start" takes precedence over its parent's "start". A value that does not
        // convert to an integer falls back to letter or Roman parsing.
        if (!string.IsNullOrEmpty(style))
        {
            try
            {
                level.StartAt = Convert.ToInt32(style);
            }
            catch (Exception e)
            {
                level.StartAt = ConvertLetterToNumber(style, GetAttributeValue(node.ParentNode, "type"));
            }
        }
        else if (!string.IsNullOrEmpty(startnumber))
        {
            try
            {
                level.StartAt = Convert.ToInt32(startnumber);
            }
            catch (Exception e)
            {
                level.StartAt = ConvertLetterToNumber(startnumber, GetAttributeValue(node.ParentNode, "type"));
            }
        }
        return listStyle;
    }
    /// <summary>
    /// Get StartNumber from String Text and list type
    /// </summary>
    /// <param name="style"> Start text of the list </param>
    /// <param name="listType"> List type of the parent list </param>
    private int ConvertLetterToNumber(string style, string listType)
    {
        // The comparison is case-sensitive: Roman parsing is used only for list type "i" or "I",
        // and any other type, including an empty one, uses letter parsing.
        if (listType == "i")
        {
            return ParseRomanNumeral(style);
        }
        if (listType == "I")
        {
            return ParseRomanNumeral(style);
        }
        // Only the first character counts: "C" gives 67-64 = 3 and "c" gives 99-96 = 3. Digits and
        // symbols give 1.
        byte normal = (byte)style.ToCharArray()[0];
        if (normal >= 65 && normal <= 90)
            return normal - 64;
        if (normal >= 97 && normal <= 122)
            return normal - 96;
        return 1;

    }    
    private bool HasNamedNextSibling(XmlNode node)
    {
             
        // Returns true when every following sibling is named "li", including when there are none,
        // and stops at the first sibling with another name.
        while(node.NextSibling  != null)
        {
            if (node.NextSibling.Name != "li")
                return false;
            node = node.NextSibling;       
        }
        return true;
        
    }

    private bool HasNamedPreviousSibling(XmlNode curnode)
    {
        // Returns true when the node has no previous siblings or when all of them are named
        // "head".
        while (curnode.PreviousSibling != null)
        {
            if (curnode.PreviousSibling.Name != "head")
                return false;
            curnode = curnode.PreviousSibling;
        }
        return true;
    }

    private bool IsNotNestedInList(XmlNode node)
    {
        // Returns false only when both parent and grandparent are LI, compared case-insensitively.
        // A missing parent or grandparent gives true.
        if (node.ParentNode == null)
        {
            return true;
        }
        else if (node.ParentNode.Name.ToUpper() != "LI")
        {
            return true;
        }
        else if (node.ParentNode.ParentNode == null)
        {
            return true;
        }
        else if (node.ParentNode.ParentNode.Name.ToUpper() == "LI")
        {
            return false;
        }
        return true;
    }
}
