/*
 * Reads the current element's attributes from the document reader and turns them into a
 * ShapeProperties set that is stored on the given Bounds. ApplyShapeProperties starts from a clone
 * of a referenced shape's anchor properties when one is found, walks the attributes, lets the
 * Bounds' own style, extra and offset readers claim attributes first, and maps the rest through a
 * lazily built name-to-index table onto numbered property keys. Some values are only collected
 * during the walk and resolved afterwards, because they depend on other attributes or on package
 * lookups. The private helpers then add line-end, label and border settings before the set is
 * attached.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;

internal class ShapeAttributeMapper
{
    /// <summary>
    /// The constructor is private and every member is static, so the class is used only through its
    /// static entry point.
    /// </summary>
    private ShapeAttributeMapper()
    {
    }

    /// <summary>
    /// A_0 supplies the reader positioned on the element and the package used for reference
    /// lookups; A_1 is both an input (reference id, styles, offsets) and the target that receives
    /// coordinates and the finished property set.
    /// </summary>
    internal static void ApplyShapeProperties(DocumentContext4 A_0, Bounds A_1)
    {
        DocumentStreamReader reader = A_0.GetReader();
        ShapeProperties properties = new ShapeProperties();
        // When the Bounds carries a reference id that resolves to another Bounds with anchor
        // properties, a clone of those properties becomes the starting set, so the attributes read
        // below override inherited values instead of editing the referenced shape's set directly.
        if (SupportUtils.HasText(A_1.ReferenceId))
        {
            object obj1 = A_0.GetPackage().GetRef(A_1.ReferenceId, "");
            if (obj1 is Bounds)
            {
                Bounds source = (Bounds)obj1;
                if (source.Anchor() != null)
                    properties = (ShapeProperties)source.Anchor().Clone();
            }
        }
        // These locals hold values that cannot be applied while walking, because they need other
        // attributes or package lookups; they are resolved after the loop.
        string url = null;
        string blipId = null;
        string layoutPosHOffset = "";
        string layoutPosVOffset = "";
        string picFillName = null;
        string fillTileImageName = null;
        // Starts as None so that, if no vertical-alignment attribute appears, key 913 is still
        // written as None after the loop unless key 914 is Line.
        ShapeVerticalAlignment textBoxVAlign = ShapeVerticalAlignment.None;
        // Key 4097 defaults to Square and replaces any inherited value; case 3 overwrites it when
        // its attribute appears.
        properties.SetAttr(4097, TextWrappingStyle.Square);
        // These three values are read by name before the walk so that case 3 can use them no
        // matter where their attributes appear in the element.
        string layoutPosHRelFrom = reader.GetAttribute("", "");
        string layoutPosHAlign = reader.GetAttribute("", "");
        string layoutAllowOverlap = reader.GetAttribute("", "");

        while (reader.MoveToNextAttribute())
        {
            // An attribute recognised by the styles, extras or offsets reader is consumed there
            // and never reaches the switch below.
            if (DocumentContext4.TryReadAttribute(reader, A_1.GetStyles())
                || DocumentContext4.TryReadAttribute(reader, A_1.GetExtras())
                || DocumentContext4.TryReadAttribute(reader, A_1.GetOffsets()))
            {
                continue;
            }
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            // The name-to-index table is built on first use and kept in LookupTables, so later
            // calls reuse it; names not in it are skipped.
            if (LookupTables.ShapeAttributeIndex == null)
            {
                LookupTables.ShapeAttributeIndex = new Dictionary<string, int>(37) {
            { "",0 },
            { "",1 },
            { "",2 },
            { "",3 },
            { "",4 },
            { "",5 },
            { "",6 },
            { "",7 },
            { "",8},
            {   "",9},
            {   "",10},
            {   "",11},
            {   "",12},
            {   "",13},
            {   "",14},
            {   "",15},
            {   "",16},
            {   "",17},
            {   "",18},
            {   "",19},
            {   "",20},
            {   "",21},
            {   "",22},
            {   "",23},
            {   "",24},
            {   "",25},
            {   "",26},
            {   "",27},
            {   "",28},
            {   "",29},
            {   "",30},
            {   "",31},
            {   "",32},
            {   "",33},
            {   "",34},
            {   "",35},
            {   "",36}
                };
            }
            int index;
            if (!LookupTables.ShapeAttributeIndex.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                // Cases 0 and 1 share one rule: key 190 becomes true only when the value matches
                // the literal, and false for any other value.
                case 0:
                case 1:
                    if (reader.GetValue() == "")
                        properties.SetAttr(190, true);
                    else
                        properties.SetAttr(190, false);
                    break;
                case 2:
                    // After the replacements and trimming, the value must split into at least four
                    // space-separated tokens; they are taken in the order left, top, bottom,
                    // right, and fewer tokens make the indexing throw.
                    string[] strArrayRight = reader.GetValue().Replace("", "").Replace("", "").Replace("", "").Replace("", "").Replace("", "").Trim(' ').Split(' ');
                    A_1.SetLeft(UnitConverter4.ParseCoordinate(strArrayRight[0]));
                    A_1.SetTop(UnitConverter4.ParseCoordinate(strArrayRight[1]));
                    A_1.SetBottom(UnitConverter4.ParseCoordinate(strArrayRight[2]));
                    A_1.SetRight(UnitConverter4.ParseCoordinate(strArrayRight[3]));
                    break;
                case 3:
                    // The wrap style combines this attribute's value with the three values read
                    // before the loop, while key 4098 uses this value alone.
                    properties.SetAttr(4097, CharacterCodes.ParseTextWrappingStyle(reader.GetValue(), layoutPosHRelFrom, layoutPosHAlign, layoutAllowOverlap));
                    properties.SetAttr(4098, CharacterCodes.ParseTextWrappingType(reader.GetValue()));
                    break;
                case 4:
                    properties.SetAttr(911, CharacterCodes.ParseShapeHorizontalAlignment(reader.GetValue()));
                    break;
                case 5:
                    properties.SetAttr(912, CharacterCodes.ParseRelativeHorizontalPosition(reader.GetValue()));
                    break;
                case 6:
                    // The alignment is only remembered here and key 913 removed; whether it is
                    // written back depends on key 914 once all attributes are read.
                    textBoxVAlign = CharacterCodes.ParseShapeVerticalAlignment(reader.GetValue());
                    properties.Remove(913);
                    break;
                case 7:
                    properties.SetAttr(914, CharacterCodes.ParseRelativeVerticalPosition(reader.GetValue()));
                    break;
                case 8:
                    properties.SetAttr(459, UnitConverter4.ParseFlag(reader.GetValue()));
                    break;
                case 9:
                    properties.SetAttr(448, UnitConverter4.ParseLength(reader.GetValue()));
                    break;
                case 10:
                    properties.SetAttr(449, UnitConverter4.ParseDistance(reader.GetValue()));
                    break;
                case 11:
                    properties.SetAttr(513, UnitConverter4.ParseLength(reader.GetValue()));
                    break;
                case 12:
                    if (reader.GetValue() == "")
                        properties.SetAttr(574, true);
                    else if (reader.GetValue() == "")
                        properties.SetAttr(574, false);
                    break;
                case 13:
                    properties.SetAttr(516, UnitConverter4.ParseDistance(reader.GetValue()));
                    break;
                case 14:
                    properties.SetAttr(517, UnitConverter4.ParseFlag(reader.GetValue()));
                    break;
                case 15:
                    properties.SetAttr(518, UnitConverter4.ParseFlag(reader.GetValue()));
                    break;
                case 16:
                    properties.SetAttr(954, reader.GetValue() == "");
                    break;
                case 17:
                    // The raw value is kept because it also feeds the dash parsing and the border
                    // flag after the loop; key 508 is set only when the value matches one of the
                    // literals.
                    url = reader.GetValue();
                    if (url != null)
                    {
                        if (url == "")
                            properties.SetAttr(508, false);
                        else if (url == "")
                            properties.SetAttr(508, true);
                    }
                    break;
                case 18:
                    // Only the extracted id is kept; it is resolved to a record in the package
                    // after the loop.
                    blipId = UnitConverter4.ExtractId(reader.GetValue());
                    break;
                case 19:
                    // Both cases hand the value to the same dash helper, differing only in the
                    // final flag.
                    CharacterCodes.ApplyDashAttributes(A_0, reader.GetValue(), properties, true);
                    break;
                case 20:
                    CharacterCodes.ApplyDashAttributes(A_0, reader.GetValue(), properties, false);
                    break;
                case 21:
                    // Case 21 fills key 385 only when nothing set it yet, either from the cloned
                    // set or an earlier case 22, whereas case 22 always overwrites; so case 22
                    // wins whatever the attribute order.
                    if (properties.GetAttr(385) == null)
                        properties.SetAttr(385, UnitConverter4.ParseLength(reader.GetValue()));
                    break;
                case 22:
                    properties.SetAttr(385, UnitConverter4.ParseLength(reader.GetValue()));
                    break;
                case 23:
                    properties.SetAttr(647, UnitConverter4.ParseLength(reader.GetValue()));
                    break;
                case 24:
                    picFillName = reader.GetValue();
                    break;
                case 25:
                    fillTileImageName = reader.GetValue();
                    break;
                case 26:
                    // Cases 26 and 27 both write key 386 with different parsers, so whichever
                    // attribute comes later decides the value.
                    properties.SetAttr(386, UnitConverter4.ParseSize(reader.GetValue()));
                    break;
                case 27:
                    properties.SetAttr(386, UnitConverter4.ParseDistance(reader.GetValue()));
                    break;
                case 28:
                    properties.SetAttr(265, UnitConverter4.ParseFixed(reader.GetValue()));
                    break;
                case 29:
                    properties.SetAttr(264, UnitConverter4.ParseMeasure(reader.GetValue()));
                    break;
                case 30:
                    // Depending on which literal matches, either key 317 or key 318 is set to
                    // true; the other key is left as it was.
                    if (reader.GetValue() == "")
                        properties.SetAttr(317, true);
                    else if (reader.GetValue() == "")
                        properties.SetAttr(318, true);
                    break;
                case 31:
                    // Both offset strings are only stored here and passed to ApplyLineEnd after
                    // the loop, with true for the first and false for the second.
                    layoutPosHOffset = reader.GetValue();
                    break;
                case 32:
                    layoutPosVOffset = reader.GetValue();
                    break;
                case 33:
                    // Key 133 becomes Behind when the value matches the literal and Default for
                    // any other value.
                    if (reader.GetValue() == "")
                        properties.SetAttr(133, ContentPosition.Behind);
                    else
                        properties.SetAttr(133, ContentPosition.Default);
                    break;
            }
        }

        // Key 913 gets the remembered alignment unless key 914 holds Line; for example, with no
        // 914 attribute and no alignment attribute, 913 ends up as None.
        object one = properties.GetAttr(914);
        if (one == null || (RelativeVerticalPosition)one != RelativeVerticalPosition.Line)
        {
            properties.SetAttr(913, textBoxVAlign);
        }
        // The "as" cast yields null when the lookup does not return a TextRecord2, and the record
        // is then ignored below apart from the dash parsing.
        TextRecord2 epInAn = A_0.GetPackage().GetRef(blipId, null, false, false) as TextRecord2;
        LineDashing lineDashing = CharacterCodes.ParseDashing(url, epInAn);
        // Only a non-solid dashing is stored, so a solid result leaves any inherited key 462 in
        // place.
        if (lineDashing != LineDashing.Solid)
        {
            properties.SetAttr(462, lineDashing);
        }
        if (epInAn != null)
        {
            if (epInAn.FirstValue == "")
                properties.SetAttr(471, HeaderKind.Default);
            else if (SupportUtils.HasText(epInAn.FirstValue))
                properties.SetAttr(471, HeaderKind.Custom);
        }
        // The border flag is true whenever url differs from the literal, including when no url
        // attribute was read and url is still null.
        ApplyBorders(properties, (BoundsBase)A_1, url != "");
        ApplyLineEnd(layoutPosHOffset, properties, true);
        ApplyLineEnd(layoutPosVOffset, properties, false);
        LabelSet labels = A_0.GetPackage().GetRef(picFillName, null, false, false) as LabelSet;
        ApplyLabelSettings(properties, fillTileImageName, labels);
        // The set is attached only when it holds at least one entry.
        if (properties.Count > 0)
        {
            A_1.SetShapeProperties(properties);
        }
    }

    /// <summary>
    /// A_1 is the tile image name gathered in case 25 and A_2 the label set resolved from the
    /// picture fill name; a null name leaves every key untouched.
    /// </summary>
    private static void ApplyLabelSettings(ShapeProperties A_0, string A_1, LabelSet A_2)
    {
            if (A_1 == null)
                return;
            if (A_1 == "")
            {
                A_0.SetAttr(443, false);
                return;
            }
            // For any other name, key 443 is switched on and key 384 is derived from the name
            // together with the label set.
            A_0.SetAttr(443, true);
            A_0.SetAttr(384, CharacterCodes.ResolveResultCode(A_1, A_2));
            if (A_1 != "" || A_2 == null)
                return;

            // Each non-blank text field of the label set is parsed into its own key; NoteText is
            // divided by 10 before it is stored in key 395.
            if (SupportUtils.HasText(A_2.PrefixText))
                A_0.SetAttr(385, UnitConverter4.ParseLength(A_2.PrefixText));

            if (SupportUtils.HasText(A_2.SuffixText))
                A_0.SetAttr(387, UnitConverter4.ParseLength(A_2.SuffixText));

            if (SupportUtils.HasText(A_2.SeparatorText))
                A_0.SetAttr(386, UnitConverter4.ParseDistance(A_2.SeparatorText));

            if (SupportUtils.HasText(A_2.EmptyText))
                A_0.SetAttr(388, UnitConverter4.ParseDistance(A_2.EmptyText));

            if (SupportUtils.HasText(A_2.FooterText))
                A_0.SetAttr(397, UnitConverter4.ParseFraction(A_2.FooterText));

            if (SupportUtils.HasText(A_2.TitleText))
                A_0.SetAttr(398, UnitConverter4.ParseFraction(A_2.TitleText));

            if (SupportUtils.HasText(A_2.NoteText))
                A_0.SetAttr(395, UnitConverter4.ParseNumber(A_2.NoteText) / 10);

            if (A_2.HeaderText == "")
                A_0.SetAttr(396, -1);
            if (A_2.HeaderText == "")
                A_0.SetAttr(396, 100);
    }

    /// <summary>
    /// A_2 selects the key pair: true writes size to 466 and style to 464, false writes size to 468
    /// and style to 465.
    /// </summary>
    private static void ApplyLineEnd(string A_0, ShapeProperties A_1, bool A_2)
    {
            if (!SupportUtils.HasText(A_0))
                return;

            int value = UnitConverter4.ParseCode(A_0);
            int sizeKey = A_2 ? 466 : 468;
            int styleKey = A_2 ? 464 : 465;

            // Codes 140, 210 and 350 set only the size (Narrow, Medium, Wide), while 245, 315 and
            // 420 also set the style to Open; for example, code 315 with A_2 false gives 465 =
            // Open and 468 = Medium, and any other code changes nothing.
            switch (value)
            {
                case 140:
                    A_1.SetAttr(sizeKey, ColumnKind.Narrow);
                    break;
                case 210:
                    A_1.SetAttr(sizeKey, ColumnKind.Medium);
                    break;
                case 245:
                    A_1.SetAttr(styleKey, LineStyle2.Open);
                    A_1.SetAttr(sizeKey, ColumnKind.Narrow);
                    break;
                case 315:
                    A_1.SetAttr(styleKey, LineStyle2.Open);
                    A_1.SetAttr(sizeKey, ColumnKind.Medium);
                    break;
                case 350:
                    A_1.SetAttr(sizeKey, ColumnKind.Wide);
                    break;
                case 420:
                    A_1.SetAttr(styleKey, LineStyle2.Open);
                    A_1.SetAttr(sizeKey, ColumnKind.Wide);
                    break;
            }
    }

    /// <summary>
    /// Each side is written when its style exists and is not None, when A_2 forces it, or when that
    /// side's offset is non-zero; Header maps to Top, Footer to Bottom, Body to Left and Sidebar to
    /// Right, each with its matching offset.
    /// </summary>
    private static void ApplyBorders(ShapeProperties A_0, BoundsBase A_1, bool A_2)
    {
            StyleSet styles = A_1.GetStyles();
            BorderOffsets offset = A_1.GetOffsets();

            A_1.GetExtras();

            if ((styles.Header != null && styles.Header.Style() != BorderStyle.None) || A_2 || offset.Top != 0d)
                ParagraphReader.ApplyBorder(A_0.GetBorders().Top, BorderFormat2.BuildElement(styles.Header, offset.Top, 0));

            if ((styles.Footer != null && styles.Footer.Style() != BorderStyle.None) || A_2 || offset.Bottom != 0d)
                ParagraphReader.ApplyBorder(A_0.GetBorders().Bottom, BorderFormat2.BuildElement(styles.Footer, offset.Bottom, 0));

            if ((styles.Body != null && styles.Body.Style() != BorderStyle.None) || A_2 || offset.Left != 0d)
                ParagraphReader.ApplyBorder(A_0.GetBorders().Left, BorderFormat2.BuildElement(styles.Body, offset.Left, 0));

            if ((styles.Sidebar != null && styles.Sidebar.Style() != BorderStyle.None) || A_2 || offset.Right != 0d)
                ParagraphReader.ApplyBorder(A_0.GetBorders().Right, BorderFormat2.BuildElement(styles.Sidebar, offset.Right, 0));
    }
}
