/*
 * Converts HTML attribute and style text into document-model values such as border styles,
 * horizontal alignment, sub/superscript and sizes in points, and applies list and alignment
 * formatting to the paragraph being built. These helpers share importer state: the paragraph being
 * built (`currentParagraph`), the element-state stacks (`formatStack`, `floatStates`), `listLevel`
 * and the list-style stack. Every `PushListState` call must later be balanced by
 * `PopListLevel(true)`. The list helpers assume a current paragraph already exists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Collections;
using System.Xml.Schema;
using WelriTec.Formatting;
using System.Globalization;

/// <summary>
/// Convert Html to document content.
/// </summary>
internal partial class HtmlDocumentImporter : IDisposable
{
    #region Conversion methods
    //Covert border style
    private WelriTec.Documents.BorderStyle ParseBorderStyle(string value)
    {
        // Lowercasing first lets the case labels match any capitalization; a null value would
        // throw here.
        value = value.ToLower();
        switch (value)
        {
            case "single": return WelriTec.Documents.BorderStyle.Single; 
            case "dash-large-gap": return WelriTec.Documents.BorderStyle.DashLargeGap; 
            case "dot": return WelriTec.Documents.BorderStyle.Dot;
            case "double": return WelriTec.Documents.BorderStyle.Double;
            case "emboss-3-d": return WelriTec.Documents.BorderStyle.Emboss3D;
            case "engrave-3-d": return WelriTec.Documents.BorderStyle.Engrave3D; 
            case "inset": return WelriTec.Documents.BorderStyle.Inset;
            case "outset": return WelriTec.Documents.BorderStyle.Outset; 
            case "none":
            case "nil": return WelriTec.Documents.BorderStyle.None;

            // Unrecognized names fall back to None instead of throwing, so an unknown keyword
            // simply yields no border.
            default:
                return BorderStyle.None;
        }
    }

    //Remove the last format state.
    private void PopListLevel(bool pop)
    {
        // The flag lets a caller pass its earlier decision about whether it pushed a state,
        // keeping pushes and pops paired; popping an empty stack throws InvalidOperationException.
        if (pop)
        {
            formatStack.Pop();
        }
    }

    //Apply alignment of the node to the current paragraph.
    private void ApplyParagraphAlignment(XmlNode node)
    {
        if (currentParagraph == null)
            return;

        ParagraphFormat format = currentParagraph.Format;
        // GetAttributeValue returns an empty string when the attribute is missing, so the ToLower
        // call cannot fail on absence.
        string alignment = this.GetAttributeValue(node, ColumnCollection.b("", 17)).ToLower();
        if (alignment != string.Empty && node.Name.ToLower() != ColumnCollection.b("", 17))
        {
            // For bidirectional paragraphs the existing alignment is mirrored, Left to Right and
            // Right to Left, and the attribute value itself is not applied; other alignments stay
            // unchanged.
            if (format.IsBidi)
            {
                switch (format.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        format.HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case HorizontalAlignment.Right:
                        format.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                }
                return;
            }

            if (alignment == ColumnCollection.b("", 17))
            {
                format.HorizontalAlignment = HorizontalAlignment.Center;
                return;
            }

            if (alignment == ColumnCollection.b("", 17))
            {
                format.HorizontalAlignment = HorizontalAlignment.Right;
            }
            return;
        }

        // With no usable attribute, the alignment carried by the current element state is used,
        // but only when key 10 is set, so an unset state never overwrites the paragraph.
        if (GetOrCreateState().HasKey(10))
        {
            format.HorizontalAlignment = GetOrCreateState().Alignment;
        }
    }

    //Push a copy of the current format state.
    private ElementState PushListState()
    {
        ElementState state;
        // The new state inherits from the top of `formatStack`, else the top of `floatStates`,
        // else defaults; a null entry on top makes it fall through to the next source. Cloning
        // keeps the child's changes out of the parent state.
        if (formatStack.Count > 0 && formatStack.Peek() != null)
        {
            state = formatStack.Peek().Clone();
        }
        else if (floatStates.Count > 0 && floatStates.Peek() != null)
        {
            state = floatStates.Peek().Clone();
        }
        else
        {
            state = new ElementState();
        }
        // The caller owns this entry and must pop it when the element ends.
        formatStack.Push(state);
        return state;
    }

    //Convert size from string to points.
    private double ParseFontSizePoints(string margin, float width)
    {
        // `width` is the reference size for relative units; a negative value means it is unknown
        // and 3 is used instead.
        margin = margin.Trim();
        if (width < 0f)
        {
            width = 3f;
        }

        // Ten keyword strings map to indices that pick fixed point sizes; lookup is exact and
        // case-sensitive after trimming.
        Dictionary<string, int> dMap = new Dictionary<string, int>(10);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠ۡޯ", 9), 0);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠۠އ", 9), 1);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠۟޳", 9), 2);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠۟ߣ", 9), 3);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠ۡޟ", 9), 4);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠۠ު", 9), 5);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠ۡބ", 9), 6);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠۠ވ", 9), 7);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠۠ނ", 9), 8);
        dMap.Add(ColumnCollection.b("۠۟۟ܭܩ۠۟ߡ", 9), 9);

        int index = 0;
        if (dMap != null && dMap.TryGetValue(margin, out index))
        {
            // For example, index 3 returns 13.5 points; indices 7 to 9 repeat the sizes of indices
            // 1 to 3.
            switch (index)
            {
                case 0:
                    return 7.5;
                case 1:
                    return 10;
                case 2:
                    return 12;
                case 3:
                    return 13.5;
                case 4:
                    return 18;
                case 5:
                    return 24;
                case 6:
                    return 36;
                case 7:
                    return 10;
                case 8:
                    return 12;
                case 9:
                    return 13.5;
            }
        }

        // This suffix scales `width` by the number divided by 100: width 12 with number 150 gives
        // 18.
        if (margin.EndsWith(ColumnCollection.b("۠۟۟ܭܩ۠ۡޢ", 9)))
        {
            // width
            return width * ParseNumberBeforeUnit(margin, ColumnCollection.b("۠۟۟ܭܩ۠ۡޢ", 9)) / 100f;
        }
        else if (margin.EndsWith(ColumnCollection.b("", 9)))
        {
            // Multiplies `width` by the number: width 12 and number 1.5 give 18.
            return width * ParseNumberBeforeUnit(margin, ColumnCollection.b("", 9));
        }
        else if (margin.EndsWith(ColumnCollection.b("", 9)))
        {
            // Uses half of `width` as the unit: width 12 and number 2 give 12.
            return width / 2f * ParseNumberBeforeUnit(margin, ColumnCollection.b("", 9));
        }
        else if (margin.EndsWith(ColumnCollection.b("", 9)))
        {
            // The number is returned unchanged, treated as already in points.
            return ParseNumberBeforeUnit(margin, ColumnCollection.b("", 9));
        }
        else if (margin.EndsWith(ColumnCollection.b("۠۟۟ܭܩ۠۠ނ", 9)))
        {
            // The remaining suffixes build a System.Drawing Font in the matching GraphicsUnit and
            // read SizeInPoints to convert; one inch gives 72 points.
            Font font = new Font("", ParseNumberBeforeUnit(margin, ColumnCollection.b("۠۟۟ܭܩ۠۠ނ", 9)), GraphicsUnit.Inch);
            return font.SizeInPoints;
        }
        else if (margin.EndsWith(ColumnCollection.b("۠۟۟ܭܩ۠۟޵", 9)))
        {
            // The number is divided by 10 before being read as millimetres, so 10 units give 1 mm,
            // about 2.83 points.
            Font font = new Font("", ParseNumberBeforeUnit(margin, ColumnCollection.b("۠۟۟ܭܩ۠۟޵", 9)) / 10f, GraphicsUnit.Millimeter);
            return font.SizeInPoints;
        }
        else if (margin.EndsWith(ColumnCollection.b("", 9)))
        {
            Font font = new Font("", ParseNumberBeforeUnit(margin, ColumnCollection.b("", 9)), GraphicsUnit.Millimeter);
            return font.SizeInPoints;
        }
        else if (margin.EndsWith(ColumnCollection.b("۠۟۟ܭܩ۠۟޻", 9)))
        {
            // The number is multiplied by 12 and read as points: 2 gives 24.
            Font font = new Font("", ParseNumberBeforeUnit(margin, ColumnCollection.b("۠۟۟ܭܩ۠۟޻", 9)) * 12f, GraphicsUnit.Point);
            return font.SizeInPoints;
        }
        else if (margin.EndsWith(ColumnCollection.b("۠۟۟ܭܩ۠۠؀", 9)))
        {
            // The pixel-to-point result depends on the display resolution System.Drawing uses; at
            // 96 DPI, 16 pixels give 12 points.
            Font font = new Font("", ParseNumberBeforeUnit(margin, ColumnCollection.b("۠۟۟ܭܩ۠۠؀", 9)), GraphicsUnit.Pixel);
            return font.SizeInPoints;
        }
        else
        {
            // Without a known suffix, the whole string is parsed as a pixel count with invariant
            // culture; non-numeric text throws FormatException.
            float value = float.Parse(margin, CultureInfo.InvariantCulture);
            Font font = new Font("", value, GraphicsUnit.Pixel);
            return font.SizeInPoints;
        }
    }

    //Convert size from string to float and round.
    private float RoundFontSize(string margin, float width)
    {
        // Rounds to one decimal place, for example 13.333 becomes 13.3, using Math.Round's default
        // to-even midpoint rule.
        return (float)Math.Round(ParseFontSizePoints(margin, width), 1);
    }

    //Convert horizonal alignment from string to HorizontalAlignment
    private HorizontalAlignment ParseHorizontalAlignment(string alignment, HorizontalAlignment defaultAlignment)
    {
        // Trimmed and lowercased before matching; any other value returns `defaultAlignment`.
        alignment = alignment.Trim().ToLower();
        if (alignment == ColumnCollection.b("۟۟ܭܩ۠۟ߥ", 1))
            return HorizontalAlignment.Justify;
        if (alignment == ColumnCollection.b("۠۟۟ܭܩ۠۟ߧ", 1))
            return HorizontalAlignment.Left;
        if (alignment == ColumnCollection.b("۠۟۟ܭܩ۠۟߫", 1))
            return HorizontalAlignment.Center;
        if (alignment == ColumnCollection.b("۠۟۟ܭܩ۠۰߯", 1))
            return HorizontalAlignment.Right;

        return defaultAlignment;
    }

    /// <summary>
    /// Convert SubSuperScript.
    /// </summary>
    /// <param name="value">string value</param>
    /// <returns>SubSuperScript value </returns>
    private SubSuperScript ParseSubSuperScript(string value)
    {
        // Null yields None; the other comparisons are exact, with no trimming or lowercasing.
        if (value == null)
            return SubSuperScript.None;

        if (value == ColumnCollection.b("۟۟ܭܩ۠۠ߎ", 1))
            return SubSuperScript.SuperScript;
        if (value == ColumnCollection.b("۟۟ܭܩ۠۟߻", 1))
            return SubSuperScript.SubScript;

        return SubSuperScript.None;
    }

    private float ParseNumberBeforeUnit(string value, string unit)
    {
        // Keeps the text before the first occurrence of `unit`, so "2.5" followed by the unit
        // gives 2.5; if the unit is absent, IndexOf returns -1 and Substring throws
        // ArgumentOutOfRangeException.
        value = value.Substring(0, value.IndexOf(unit));
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Event handler
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">ValidationEvent variable</param>
    private void ThrowOnValidationError(object sender, ValidationEventArgs e)
    {
        // Turns any validation event it receives into a NotSupportedException, stopping the import
        // at the first reported problem.
        throw new NotSupportedException(e.Message, e.Exception);
    }
    #endregion

    #region Conversion Node
    /// <summary>
    /// Apply list style to the current paragraph.
    /// </summary>
    /// <param name="pattern">List effect</param>
    /// <param name="node">XML node</param>
    private void ApplyListStyle(ListPatternType pattern, XmlNode node)
    {
        // A matching previous sibling always starts a new, deeper list style; the later checks are
        // skipped.
        if (HasMatchingPreviousSibling(node))
        {
            CreateListStyle2(pattern, node);
            return;
        }

        // When this attribute is present, the top list style is replaced by one built from this
        // node; an empty stack makes Pop throw.
        if (!string.IsNullOrEmpty(this.GetAttributeValue(node, ColumnCollection.b("۟۟ܭܩ۠۟ީ", 13))))
        {
            EnsureListStyleStack().Pop();
            ListStyle listStyle = this.CreateListStyle(pattern, node);
            EnsureListStyleStack().Push(listStyle);
        }

        //Has no late list 
        if (PeekListStyle() == null)
        {
            CreateListStyle2(pattern, node);
            return;
        }

        // A style with an empty name cannot be looked up in the document, so a new one is created.
        if (string.IsNullOrEmpty(PeekListStyle().Name))
        {
            CreateListStyle2(pattern, node);
            return;
        }

        //next list style 
        if (currentParagraph.Document.ListStyles.FindByName(PeekListStyle().Name) != null)
        {
            currentParagraph.ListFormat.ApplyStyle(PeekListStyle().Name);
            currentParagraph.ListFormat.ListLevelNumber = listLevel;
            return;
        }

        CreateListStyle2(pattern, node);
    }

    /// <summary>
    /// Matches the attribute's local name case-insensitively, ignoring any namespace prefix; the
    /// first match wins and a missing attribute yields an empty string.
    /// </summary>
    private string GetAttributeValue(XmlNode node, string attributeName)
    {
        attributeName = attributeName.ToLower();
        XmlAttribute attribute = null;
        for (int i = 0; i < node.Attributes.Count; i++)
        {
            attribute = node.Attributes[i];
            if (attribute.LocalName.ToLower() == attributeName)
            {
                return attribute.Value;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Convert to List.
    /// </summary>
    /// <param name="pattern">ListPatternType.</param>
    /// <param name="node">XmlNode.</param>
    private void CreateListStyle2(ListPatternType pattern, XmlNode node)
    {
        // Each new style deepens `listLevel`; nothing in this method lowers it again.
        listLevel++;
        // Add next list style 
        ListStyle nextListStyle = this.CreateListStyle(pattern, node);
        currentParagraph.ListFormat.ApplyStyle(nextListStyle.Name);
        currentParagraph.ListFormat.ListLevelNumber = listLevel;
        // Numbering restarts so the new list begins at its first number rather than continuing an
        // earlier list.
        currentParagraph.ListFormat.IsRestartNumbering = true;
        // Pushed so that later siblings can find and reuse it through PeekListStyle.
        EnsureListStyleStack().Push(nextListStyle);
    }
    #endregion
}
