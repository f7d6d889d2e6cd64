/*
 * Builds, once per process when the type is first used, two sparse lookup tables keyed by array
 * slot. ElementRules ties a slot to a MetaGroup that carries a container type, a code from
 * ElementCodes (or a literal 0) and an optional array of attribute rules. ElementMappings ties a
 * slot to an integer and an element-name parser. Each attribute rule pairs an HtmlNameIndex with
 * an integer and an AttributeNameRef, and the nested AttributeNames and ElementNames classes bind
 * those references to static methods of HtmlDocumentReader. Slots that are not assigned here stay
 * null in both tables.
 */
using RenvoNex.Implementation.IO.Html;
using RenvoNex.Implementation.IO.Common;

/// <summary>
/// Holds the tables which describe html elements, their attributes and the way attribute values get parsed
/// </summary>
internal sealed class HtmlElementTables
{
    /// <summary>
    /// Array of length 137 in which only 19 slots are filled. It is assigned at the end of the
    /// static constructor, so it stays null until every mapping has been written.
    /// </summary>
    internal static ElementMapping[] ElementMappings;
    /// <summary>
    /// Array of length 120 indexed by slot number. Slots the static constructor skips, such as 0
    /// through 7 and 116 through 119, stay null.
    /// </summary>
    internal static MetaGroup[] ElementRules;

    /// <summary>
    /// C# runs this static constructor once, before the first access to a static member of the
    /// type. Reading AttributeNames, ElementNames and ElementCodes here first triggers their own
    /// initializers, so the parser references stored below are already set.
    /// </summary>
    static HtmlElementTables()
    {
        // The table is built in a local and handed to ElementRules only after every slot is
        // written, so the field does not point at a partly filled array.
        MetaGroup[] rules = new MetaGroup[120];

        // Example: slot 8 gets HyperLink, code ElementCode01 (12) and five rules. Name (48) and
        // Href (46) both use UriAttrName, so both values go through
        // HtmlDocumentReader.ParseWithFlags.
        rules[8] = new MetaGroup(MetaContainerType.HyperLink, null, ElementCodes.ElementCode01, new HtmlAttributeRule[] {
            new HtmlAttributeRule(HtmlNameIndex.Name, 48, AttributeNames.UriAttrName),
            HrefRule(),
            TargetRule(),
            DirRule(),
            LangRule() });
        // Each DirAndLangRules call builds a new array with new rule objects, so no two groups
        // share an array or a rule instance.
        rules[10] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, DirAndLangRules());
        rules[11] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode02, DirAndLangRules());
        // Here the attribute-rule argument is null rather than an empty array, and code 0 is
        // passed as a literal, the same value ElementCode30 holds.
        rules[12] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[13] = new MetaGroup(MetaContainerType.Area, null, 0, new HtmlAttributeRule[] { HrefRule(), TargetRule() });
        rules[14] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode03, DirAndLangRules());
        // ColorRule takes the BGColorName parser, so the color value on this group is parsed by
        // HtmlDocumentReader.ParseLength, the same method bgcolor uses.
        rules[16] = new MetaGroup(MetaContainerType.BaseFont, null, 0, new HtmlAttributeRule[] { FaceRule(), SizeRule(), ColorRule() });
        rules[17] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode04, null);
        rules[19] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode05, DirAndLangRules());
        rules[20] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, DirAndLangRules());
        rules[21] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode06, DirAndLangRules());
        rules[22] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode07, new HtmlAttributeRule[] { BGColorRule(), DirRule(), LangRule() });
        rules[23] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[24] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[25] = new MetaGroup(MetaContainerType.TableCaption, null, 0, null);
        rules[26] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode08, DirAndLangRules());
        rules[27] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode09, DirAndLangRules());
        rules[28] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode10, DirAndLangRules());
        rules[32] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode11, DirAndLangRules());
        rules[33] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode12, DirAndLangRules());
        rules[34] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode13, DirAndLangRules());
        rules[35] = new MetaGroup(MetaContainerType.List, null, ElementCodes.ElementCode14, DirAndLangRules());
        rules[36] = new MetaGroup(MetaContainerType.Block, null, 0, DirAndLangRules());
        rules[37] = new MetaGroup(MetaContainerType.Block, null, 0, DirAndLangRules());
        rules[38] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode15, DirAndLangRules());
        rules[39] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode16, DirAndLangRules());
        rules[40] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[41] = new MetaGroup(MetaContainerType.Block, null, 0, null);
        rules[42] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, new HtmlAttributeRule[] { FaceRule(), SizeRule(), ColorRule(), DirRule(), LangRule() });
        rules[43] = new MetaGroup(MetaContainerType.Form, null, 0, null);
        // Slots 46 to 51 all use align, dir and lang rules and get the consecutive codes 19
        // through 24 from ElementCode17 to ElementCode22.
        rules[46] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode17, AlignDirAndLangRules());
        rules[47] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode18, AlignDirAndLangRules());
        rules[48] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode19, AlignDirAndLangRules());
        rules[49] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode20, AlignDirAndLangRules());
        rules[50] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode21, AlignDirAndLangRules());
        rules[51] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode22, AlignDirAndLangRules());
        rules[53] = new MetaGroup(MetaContainerType.HorizontalLine, null, 0, null);
        rules[55] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode23, DirAndLangRules());
        // Slots 57 and 58 are both Image groups with src, width and height rules, each built by
        // its own ImageRules call.
        rules[57] = new MetaGroup(MetaContainerType.Image, null, 0, ImageRules());
        rules[58] = new MetaGroup(MetaContainerType.Image, null, 0, ImageRules());
        rules[59] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[60] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode24, DirAndLangRules());
        rules[61] = new MetaGroup(MetaContainerType.Block, null, 0, null);
        rules[62] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode25, DirAndLangRules());
        rules[63] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[64] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        // Slot 65 (ListItem, code 1) and slot 78 (List, code 25) put StartRule ahead of dir and
        // lang, so their start value is parsed through IntegerAttrName, that is ParseInteger.
        rules[65] = new MetaGroup(MetaContainerType.ListItem, null, ElementCodes.ElementCode26, new HtmlAttributeRule[] { StartRule(), DirRule(), LangRule() });
        rules[67] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode27, DirAndLangRules());
        rules[68] = new MetaGroup(MetaContainerType.Map, null, 0, null);
        rules[69] = new MetaGroup(MetaContainerType.Block, null, 0, null);
        rules[70] = new MetaGroup(MetaContainerType.List, null, ElementCodes.ElementCode28, DirAndLangRules());
        rules[73] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode29, null);
        rules[77] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode30, null);
        rules[78] = new MetaGroup(MetaContainerType.List, null, ElementCodes.ElementCode31, new HtmlAttributeRule[] { StartRule(), DirRule(), LangRule() });
        rules[79] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[80] = new MetaGroup(MetaContainerType.Option, null, 0, null);
        rules[81] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode32, AlignDirAndLangRules());
        rules[82] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[83] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode33, DirAndLangRules());
        rules[84] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode34, DirAndLangRules());
        rules[85] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, DirAndLangRules());
        rules[86] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode35, null);
        rules[87] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode36, null);
        rules[88] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode37, null);
        rules[89] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode38, DirAndLangRules());
        rules[90] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode39, DirAndLangRules());
        rules[92] = new MetaGroup(MetaContainerType.Select, null, 0, null);
        rules[93] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode40, DirAndLangRules());
        rules[94] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, DirAndLangRules());
        rules[95] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode41, DirAndLangRules());
        rules[96] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode42, DirAndLangRules());
        rules[98] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode43, DirAndLangRules());
        rules[99] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode44, DirAndLangRules());
        // The Table group gets bgcolor, dir, lang and width, with width placed after dir and lang,
        // unlike the cell arrays.
        rules[100] = new MetaGroup(MetaContainerType.Table, null, 0, new HtmlAttributeRule[] { BGColorRule(), DirRule(), LangRule(), WidthRule() });
        rules[102] = new MetaGroup(MetaContainerType.TableCaption, null, 0, null);
        // Slots 103 and 106 are both TableCell groups with the nine rules from CellRules, in
        // separate arrays.
        rules[103] = new MetaGroup(MetaContainerType.TableCell, null, 0, CellRules());
        rules[104] = new MetaGroup(MetaContainerType.PropertyContainer, null, 0, null);
        rules[106] = new MetaGroup(MetaContainerType.TableCell, null, 0, CellRules());
        rules[108] = new MetaGroup(MetaContainerType.DocumentTitle, null, 0, null);
        // The TableRow group takes height, align and valign on top of bgcolor, dir and lang, but
        // no width rule.
        rules[109] = new MetaGroup(MetaContainerType.TableRow, null, 0, new HtmlAttributeRule[] {
            BGColorRule(), DirRule(), LangRule(), HeightRule(), AlignRule(), ValignRule() });
        rules[110] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode45, DirAndLangRules());
        rules[111] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode46, DirAndLangRules());
        rules[112] = new MetaGroup(MetaContainerType.List, null, ElementCodes.ElementCode47, DirAndLangRules());
        rules[113] = new MetaGroup(MetaContainerType.PropertyContainer, null, ElementCodes.ElementCode48, DirAndLangRules());
        rules[115] = new MetaGroup(MetaContainerType.Block, null, ElementCodes.ElementCode49, DirAndLangRules());
        // This publishes the finished rule table; from here on, readers see every slot set above.
        ElementRules = rules;

        // Each mapping pairs an integer, from 20 to 37 here, with one of the four ElementNames
        // parsers. Some pairs repeat: slots 7 and 54 are both (25, TagNameSmall), 10 and 60 are
        // both (30, TagNameCommon), and 81 and 108 are both (34, TagNameCommon).
        ElementMapping[] mappings = new ElementMapping[137];
        mappings[7] = new ElementMapping(25, ElementNames.TagNameSmall);
        mappings[10] = new ElementMapping(30, ElementNames.TagNameCommon);
        mappings[14] = new ElementMapping(24, ElementNames.TagNameCommon);
        mappings[23] = new ElementMapping(36, ElementNames.TagNameCommon);
        mappings[34] = new ElementMapping(22, ElementNames.TagNameMedium);
        mappings[37] = new ElementMapping(23, ElementNames.TagNameLarge);
        mappings[44] = new ElementMapping(33, ElementNames.TagNameCommon);
        mappings[45] = new ElementMapping(21, ElementNames.TagNameCommon);
        mappings[54] = new ElementMapping(25, ElementNames.TagNameSmall);
        mappings[59] = new ElementMapping(35, ElementNames.TagNameCommon);
        mappings[60] = new ElementMapping(30, ElementNames.TagNameCommon);
        mappings[61] = new ElementMapping(20, ElementNames.TagNameSmall);
        mappings[67] = new ElementMapping(29, ElementNames.TagNameCommon);
        mappings[71] = new ElementMapping(28, ElementNames.TagNameCommon);
        mappings[81] = new ElementMapping(34, ElementNames.TagNameCommon);
        mappings[108] = new ElementMapping(34, ElementNames.TagNameCommon);
        mappings[110] = new ElementMapping(32, ElementNames.TagNameCommon);
        mappings[116] = new ElementMapping(31, ElementNames.TagNameCommon);
        mappings[125] = new ElementMapping(37, ElementNames.TagNameCommon);
        // Assigned last, after ElementRules, so both tables are complete once the static
        // constructor returns.
        ElementMappings = mappings;
    }

    #region attribute rules
    /// <summary>
    /// Each factory below returns a new HtmlAttributeRule made of a name index, an integer and a
    /// parser reference. Editing a factory's arguments changes every group that calls it.
    /// </summary>
    private static HtmlAttributeRule HrefRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Href, 46, AttributeNames.UriAttrName);
    }

    private static HtmlAttributeRule TargetRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Target, 47, AttributeNames.TargetName);
    }

    private static HtmlAttributeRule DirRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Dir, 11, AttributeNames.DirName);
    }

    private static HtmlAttributeRule LangRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Lang, 17, AttributeNames.LangName);
    }

    private static HtmlAttributeRule FaceRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Face, 22, AttributeNames.FaceName);
    }

    private static HtmlAttributeRule SizeRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Size, 21, AttributeNames.SizeName);
    }

    /// <summary>
    /// Color carries 20 but shares the BGColorName parser with BGColorRule, which carries 25.
    /// </summary>
    private static HtmlAttributeRule ColorRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Color, 20, AttributeNames.BGColorName);
    }

    private static HtmlAttributeRule BGColorRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.BGColor, 25, AttributeNames.BGColorName);
    }

    private static HtmlAttributeRule AlignRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Align, 23, AttributeNames.AlignName);
    }

    private static HtmlAttributeRule ValignRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Valign, 26, AttributeNames.ValignName);
    }

    private static HtmlAttributeRule WidthRule()
    {
        // Width and Height differ only in name index and integer (36 and 37) and both parse
        // through LengthAttrName, that is ParseLengthValue.
        return new HtmlAttributeRule(HtmlNameIndex.Width, 36, AttributeNames.LengthAttrName);
    }

    private static HtmlAttributeRule HeightRule()
    {
        return new HtmlAttributeRule(HtmlNameIndex.Height, 37, AttributeNames.LengthAttrName);
    }

    private static HtmlAttributeRule StartRule()
    {
        // Start uses IntegerAttrName (ParseInteger), as do ColSpan (44) and RowSpan (45) in
        // CellRules.
        return new HtmlAttributeRule(HtmlNameIndex.Start, 43, AttributeNames.IntegerAttrName);
    }

    /// <summary>
    /// The arrays list rules in a fixed order, dir before lang, and AlignDirAndLangRules puts align
    /// first.
    /// </summary>
    private static HtmlAttributeRule[] DirAndLangRules()
    {
        return new HtmlAttributeRule[] { DirRule(), LangRule() };
    }

    private static HtmlAttributeRule[] AlignDirAndLangRules()
    {
        return new HtmlAttributeRule[] { AlignRule(), DirRule(), LangRule() };
    }

    /// <summary>
    /// Src (49) is created inline because no other group uses it, and it shares UriAttrName with
    /// Href and Name.
    /// </summary>
    private static HtmlAttributeRule[] ImageRules()
    {
        return new HtmlAttributeRule[] {
            new HtmlAttributeRule(HtmlNameIndex.Src, 49, AttributeNames.UriAttrName),
            WidthRule(),
            HeightRule() };
    }

    /// <summary>
    /// This yields nine rules. ColSpan and RowSpan are created inline because only the two
    /// TableCell groups use them.
    /// </summary>
    private static HtmlAttributeRule[] CellRules()
    {
        return new HtmlAttributeRule[] {
            BGColorRule(),
            DirRule(),
            LangRule(),
            HeightRule(),
            WidthRule(),
            new HtmlAttributeRule(HtmlNameIndex.ColSpan, 44, AttributeNames.IntegerAttrName),
            new HtmlAttributeRule(HtmlNameIndex.RowSpan, 45, AttributeNames.IntegerAttrName),
            AlignRule(),
            ValignRule() };
    }
    #endregion

    /// <summary>
    /// Parsers used for attribute values
    /// </summary>
    internal sealed class AttributeNames
    {
        /// <summary>
        /// These readonly fields can be set only in this type's static constructor. Several rule
        /// factories share each reference, for example UriAttrName is used by Name, Href and Src.
        /// </summary>
        internal static readonly AttributeNameRef BGColorName;
        internal static readonly AttributeNameRef DirName;
        internal static readonly AttributeNameRef FaceName;
        internal static readonly AttributeNameRef SizeName;
        internal static readonly AttributeNameRef IntegerAttrName;
        internal static readonly AttributeNameRef LangName;
        internal static readonly AttributeNameRef LengthAttrName;
        internal static readonly AttributeNameRef TargetName;
        internal static readonly AttributeNameRef AlignName;
        internal static readonly AttributeNameRef UriAttrName;
        internal static readonly AttributeNameRef ValignName;

        /// <summary>
        /// Binds each reference to a static HtmlDocumentReader method. Two references can wrap the
        /// same method as ElementNames fields do, so a value's parser is the method named here, not
        /// the field name.
        /// </summary>
        static AttributeNames()
        {
            // BGColorName wraps ParseLength and is used by both BGColorRule and ColorRule.
            BGColorName = new AttributeNameRef(HtmlDocumentReader.ParseLength);
            DirName = new AttributeNameRef(HtmlDocumentReader.ParseUnitValue);
            FaceName = new AttributeNameRef(HtmlDocumentReader.ParseWithContext);
            SizeName = new AttributeNameRef(HtmlDocumentReader.ParseFontSize);
            IntegerAttrName = new AttributeNameRef(HtmlDocumentReader.ParseInteger);
            LangName = new AttributeNameRef(HtmlDocumentReader.ParseKeyword);
            // LengthAttrName wraps ParseLengthValue, the same method ElementNames.TagNameCommon
            // wraps.
            LengthAttrName = new AttributeNameRef(HtmlDocumentReader.ParseLengthValue);
            TargetName = new AttributeNameRef(HtmlDocumentReader.ParseSpacing);
            AlignName = new AttributeNameRef(HtmlDocumentReader.ParseEnumValue);
            UriAttrName = new AttributeNameRef(HtmlDocumentReader.ParseWithFlags);
            ValignName = new AttributeNameRef(HtmlDocumentReader.ParseNumeric);
        }
    }

    /// <summary>
    /// Parsers used for element names
    /// </summary>
    internal sealed class ElementNames
    {
        /// <summary>
        /// Four name-parser references used by ElementMappings. TagNameMedium reuses
        /// ParseWithContext (as FaceName does), and TagNameLarge reuses ParseEnumValue (as
        /// AlignName does).
        /// </summary>
        internal static readonly ElementNameRef TagNameSmall;
        internal static readonly ElementNameRef TagNameMedium;
        internal static readonly ElementNameRef TagNameCommon;
        internal static readonly ElementNameRef TagNameLarge;

        static ElementNames()
        {
            TagNameSmall = new ElementNameRef(HtmlDocumentReader.ParseAbsoluteLength);
            TagNameMedium = new ElementNameRef(HtmlDocumentReader.ParseWithContext);
            TagNameCommon = new ElementNameRef(HtmlDocumentReader.ParseLengthValue);
            TagNameLarge = new ElementNameRef(HtmlDocumentReader.ParseEnumValue);
        }
    }

    /// <summary>
    /// Codes of the element rules
    /// </summary>
    internal sealed class ElementCodes
    {
        /// <summary>
        /// These are compile-time constants, so C# copies each value into every place it is used.
        /// Values repeat: 5 is shared by ElementCode02, 09, 13, 16, 23 and 48, so a value does not
        /// identify a single constant.
        /// </summary>
        internal const int ElementCode01 = 12;
        internal const int ElementCode02 = 5;
        internal const int ElementCode03 = 2;
        internal const int ElementCode04 = 1;
        internal const int ElementCode05 = 3;
        internal const int ElementCode06 = 18;
        internal const int ElementCode07 = 1;
        internal const int ElementCode08 = 14;
        internal const int ElementCode09 = 5;
        internal const int ElementCode10 = 10;
        internal const int ElementCode11 = 27;
        internal const int ElementCode12 = 4;
        internal const int ElementCode13 = 5;
        /// <summary>
        /// ElementCode14, ElementCode28 and ElementCode47 are all 26, and each is given to a List
        /// group (slots 35, 70 and 112).
        /// </summary>
        internal const int ElementCode14 = 26;
        /// <summary>
        /// ElementCode15 equals ElementCode11 (27); both go to Block groups, in slots 38 and 32.
        /// </summary>
        internal const int ElementCode15 = 27;
        internal const int ElementCode16 = 5;
        internal const int ElementCode17 = 19;
        internal const int ElementCode18 = 20;
        internal const int ElementCode19 = 21;
        internal const int ElementCode20 = 22;
        internal const int ElementCode21 = 23;
        internal const int ElementCode22 = 24;
        internal const int ElementCode23 = 5;
        internal const int ElementCode24 = 6;
        internal const int ElementCode25 = 10;
        internal const int ElementCode26 = 1;
        internal const int ElementCode27 = 16;
        internal const int ElementCode28 = 26;
        internal const int ElementCode29 = 11;
        /// <summary>
        /// ElementCode30 is 0, the same value other groups pass as a literal when they use no named
        /// code.
        /// </summary>
        internal const int ElementCode30 = 0;
        internal const int ElementCode31 = 25;
        internal const int ElementCode32 = 13;
        internal const int ElementCode33 = 17;
        internal const int ElementCode34 = 15;
        internal const int ElementCode35 = 1;
        internal const int ElementCode36 = 1;
        internal const int ElementCode37 = 1;
        internal const int ElementCode38 = 4;
        internal const int ElementCode39 = 10;
        internal const int ElementCode40 = 7;
        internal const int ElementCode41 = 4;
        internal const int ElementCode42 = 2;
        internal const int ElementCode43 = 8;
        internal const int ElementCode44 = 9;
        internal const int ElementCode45 = 10;
        internal const int ElementCode46 = 6;
        internal const int ElementCode47 = 26;
        internal const int ElementCode48 = 5;
        internal const int ElementCode49 = 15;
    }
}
