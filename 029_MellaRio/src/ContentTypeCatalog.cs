/*
 * Translates between numeric codes and the program's enum values, mostly in pairs of methods where
 * a FromCode or FromByte method decodes a number into a member and the matching ToCode or ToByte
 * method encodes it back. Each pair is a self-contained switch table. The only shared state is the
 * name map that LookupRecordIndex caches in LookupTables.LookupTable110. Most decoders fall back
 * to a default member for unknown numbers, but the scale-type and cell-error pairs throw
 * CriteriaException with StatusCode.InvalidValue. Several encoders fold more than one member onto
 * one code, so decoding an encoded value does not return the original for every member.
 * WriteCellRecord differs from the rest: it reads a byte buffer and sets fields on a FormulaCell3
 * instead of returning a value.
 */
using System;
using System.Collections.Generic;

internal class ContentTypeCatalog
{
    /// <summary>
    /// Content-type strings, one per kind of part. Because these are const fields, each use
    /// compiles the literal in place, so a changed value reaches only code that is rebuilt.
    /// </summary>
    internal const string StylesContentType = "application/vnd.ms-excel.styles";

    internal const string MIME_SHEET_MACRO = "application/vnd.ms-excel.sheet.binary.macroEnabled.main";

    internal const string MIME_SHEET = "application/vnd.ms-excel.worksheet";

    internal const string MIME_CHART_SHEET = "application/application/vnd.ms-excel.chartsheet";

    internal const string CommentsContentType = "application/vnd.ms-excel.comments";

    internal const string MIME_TABLE = "application/vnd.ms-excel.table";

    internal const string MIME_SHARED_STRINGS = "application/vnd.ms-excel.sharedStrings";

    #region Convert to PhaseKind
    /// <summary>
    /// Decodes a chart-kind code from 0 to 8 into a PhaseKind, and the numbering does not follow
    /// member order: 1 gives Phase0 and 6 gives Phase4. Any code outside 0–8 falls back to Phase6,
    /// the same member code 0 gives, so an unknown code comes back as 0 through ChartKindToCode.
    /// </summary>
    internal static PhaseKind ChartKindFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return PhaseKind.Phase6;
            case 1:
                return PhaseKind.Phase0;
            case 2:
                return PhaseKind.Phase7;
            case 3:
                return PhaseKind.Phase1;
            case 4:
                return PhaseKind.Phase8;
            case 5:
                return PhaseKind.Phase2;
            case 6:
                return PhaseKind.Phase4;
            case 7:
                return PhaseKind.Phase3;
            case 8:
                return PhaseKind.Phase5;
            default:
                return PhaseKind.Phase6;
        }
    }
    #endregion

    #region Convert from PhaseKind
    /// <summary>
    /// Exact inverse of ChartKindFromCode for all nine members, so every code from 0 to 8 survives
    /// a decode and re-encode, for example 7 → Phase3 → 7. A PhaseKind value outside the listed
    /// members encodes as 0.
    /// </summary>
    internal static int ChartKindToCode(PhaseKind kind)
    {
        switch (kind)
        {
            case PhaseKind.Phase0:
                return 1;
            case PhaseKind.Phase1:
                return 3;
            case PhaseKind.Phase2:
                return 5;
            case PhaseKind.Phase3:
                return 7;
            case PhaseKind.Phase4:
                return 6;
            case PhaseKind.Phase5:
                return 8;
            case PhaseKind.Phase6:
                return 0;
            case PhaseKind.Phase7:
                return 2;
            case PhaseKind.Phase8:
                return 4;
            default:
                return 0;
        }
    }
    #endregion

    #region Display string
    /// <summary>
    /// Builds a display string from a code. index is read only for codes 1 and 2, where its decimal
    /// digits follow the literal, so an index of 5 adds "5". Codes 12–14 and every unlisted code
    /// return null, so callers must handle null as well as text.
    /// </summary>
    internal static string BuildDisplayString(int code, int index)
    {
        switch (code)
        {
            case 0:
                return "";
            case 1:
                return "" + index;
            case 2:
                return "" + index;
            case 3:
                return "";
            case 4:
                return "";
            case 5:
                return "";
            case 6:
                return "";
            case 7:
                return "";
            case 8:
                return "";
            case 9:
                return "";
            case 10:
                return "";
            case 11:
                return "";
            case 12:
            case 13:
            case 14:
                return null;
            case 15:
                return "";
            case 16:
            // Codes 16–19 append code minus 15, giving the digits 1 to 4; for example, 18 yields
            // the literal followed by "3". Code 15 is a fixed literal, not a computed "0".
            case 17:
            case 18:
            case 19:
                return "" + (code - 15);
            default:
                return null;
        }
    }
    #endregion

    #region Record index lookup
    /// <summary>
    /// Maps a name to a record index in two steps: a dictionary lookup gives a position, then the
    /// switch below remaps that position. A null name returns -1 before the map is touched, and a
    /// name that is not in the map also returns -1.
    /// </summary>
    internal static int LookupRecordIndex(string name)
    {
        if (name == null)
        {
            return -1;
        }
        // The map is built on the first call and kept in the static LookupTables.LookupTable110,
        // so later calls reuse it. Its initial capacity of 17 matches the number of entries added.
        if (LookupTables.LookupTable110 == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(17);
            map.Add("", 0);
            map.Add("", 1);
            map.Add("", 2);
            map.Add("", 3);
            map.Add("", 4);
            map.Add("", 5);
            map.Add("", 6);
            map.Add("", 7);
            map.Add("", 8);
            map.Add("", 9);
            map.Add("", 10);
            map.Add("", 11);
            map.Add("", 12);
            map.Add("", 13);
            map.Add("", 14);
            map.Add("", 15);
            map.Add("", 16);
            // The map is published only after every entry has been added, so a reader of
            // LookupTables.LookupTable110 never sees a partly filled map.
            LookupTables.LookupTable110 = map;
        }
        int index;
        // TryGetValue turns an unknown name into the -1 result instead of throwing.
        if (!LookupTables.LookupTable110.TryGetValue(name, out index))
        {
            return -1;
        }
        // Positions 0–11 pass through unchanged, while 12–16 shift up by three to 15–19. So no
        // name ever yields 12, 13 or 14, which are exactly the codes BuildDisplayString answers
        // with null. Example: position 13 returns 16, and BuildDisplayString(16, …) appends 16 −
        // 15 = 1.
        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 4;
            case 5:
                return 5;
            case 6:
                return 6;
            case 7:
                return 7;
            case 8:
                return 8;
            case 9:
                return 9;
            case 10:
                return 10;
            case 11:
                return 11;
            case 12:
                return 15;
            case 13:
                return 16;
            case 14:
                return 17;
            case 15:
                return 18;
            case 16:
                return 19;
            default:
                return -1;
        }
    }
    #endregion

    #region Convert to FontUnderlineType
    /// <summary>
    /// Decodes underline codes: 1 and 2 give the single and double styles, and 33 and 34 give the
    /// accounting variants. Any other number, including 0, gives None.
    /// </summary>
    internal static MellaRio.FontUnderlineType ReferenceTypeFromCode(int value)
    {
        switch (value)
        {
            case 1:
                return MellaRio.FontUnderlineType.Single;
            case 2:
                return MellaRio.FontUnderlineType.Double;
            case 33:
                return MellaRio.FontUnderlineType.SingleAccounting;
            case 34:
                return MellaRio.FontUnderlineType.DoubleAccounting;
            default:
                return MellaRio.FontUnderlineType.None;
        }
    }
    #endregion

    #region Convert from FontUnderlineType
    /// <summary>
    /// Inverse of ReferenceTypeFromCode. None and any unlisted value give 0, which decodes back to
    /// None, so all five named members round-trip.
    /// </summary>
    internal static int ReferenceTypeToCode(MellaRio.FontUnderlineType style)
    {
        switch (style)
        {
            case MellaRio.FontUnderlineType.Single:
                return 1;
            case MellaRio.FontUnderlineType.Double:
                return 2;
            case MellaRio.FontUnderlineType.SingleAccounting:
                return 33;
            case MellaRio.FontUnderlineType.DoubleAccounting:
                return 34;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to ItemKind
    /// <summary>
    /// Decodes a primary pattern code from 0 to 4 into one of five ItemKind members. Any other
    /// number gives Item1, the same as code 1. Only this subset of ItemKind can come out of this
    /// code set; the alternate pair below covers a different subset.
    /// </summary>
    internal static ItemKind PatternTypeFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return ItemKind.Item9;
            case 1:
                return ItemKind.Item1;
            case 2:
                return ItemKind.Item0;
            case 3:
                return ItemKind.Item6;
            case 4:
                return ItemKind.Item3;
            default:
                return ItemKind.Item1;
        }
    }
    #endregion

    #region Convert from ItemKind
    /// <summary>
    /// Encodes into the primary code set. Item2, Item4, Item5 and every unlisted member, such as
    /// Item7 or Item8, collapse to 1, which decodes to Item1; for example, Item4 → 1 → Item1. Only
    /// Item0, Item1, Item3, Item6 and Item9 survive a round trip.
    /// </summary>
    internal static int PatternTypeToCode(ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.Item0:
                return 2;
            case ItemKind.Item1:
                return 1;
            case ItemKind.Item2:
                return 1;
            case ItemKind.Item3:
                return 4;
            case ItemKind.Item4:
                return 1;
            case ItemKind.Item5:
                return 1;
            case ItemKind.Item6:
                return 3;
            case ItemKind.Item9:
                return 0;
            default:
                return 1;
        }
    }
    #endregion

    #region Convert to ItemKind (alternate)
    /// <summary>
    /// Decodes the alternate code set 1–7; 0 and every other number give Item5. This set never
    /// yields Item0 or Item9, just as the primary set never yields Item7 or Item8.
    /// </summary>
    internal static ItemKind PatternTypeFromAlternateCode(int value)
    {
        switch (value)
        {
            case 1:
                return ItemKind.Item7;
            case 2:
                return ItemKind.Item1;
            case 3:
                return ItemKind.Item8;
            case 4:
                return ItemKind.Item4;
            case 5:
                return ItemKind.Item6;
            case 6:
                return ItemKind.Item2;
            case 7:
                return ItemKind.Item3;
            default:
                return ItemKind.Item5;
        }
    }
    #endregion

    #region Convert from ItemKind (alternate)
    /// <summary>
    /// Encodes into the alternate code set. Item5 and every unlisted member, including Item0 and
    /// Item9, give 0, which decodes to Item5, so Item9 → 0 → Item5. Item1 through Item8 round-trip
    /// exactly, for example Item2 → 6 → Item2.
    /// </summary>
    internal static int PatternTypeToAlternateCode(ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.Item1:
                return 2;
            case ItemKind.Item2:
                return 6;
            case ItemKind.Item3:
                return 7;
            case ItemKind.Item4:
                return 4;
            case ItemKind.Item5:
                return 0;
            case ItemKind.Item6:
                return 5;
            case ItemKind.Item7:
                return 1;
            case ItemKind.Item8:
                return 3;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to ImageLayer
    /// <summary>
    /// Decodes codes 1–13 into ImageLayer members in a scattered order: 7 gives Layer1 and 1 gives
    /// Layer6. Code 0 and every other number give Layer0.
    /// </summary>
    internal static ImageLayer HorizontalAlignmentFromCode(int value)
    {
        switch (value)
        {
            case 1:
                return ImageLayer.Layer6;
            case 2:
                return ImageLayer.Layer11;
            case 3:
                return ImageLayer.Layer5;
            case 4:
                return ImageLayer.Layer2;
            case 5:
                return ImageLayer.Layer12;
            case 6:
                return ImageLayer.Layer13;
            case 7:
                return ImageLayer.Layer1;
            case 8:
                return ImageLayer.Layer10;
            case 9:
                return ImageLayer.Layer4;
            case 10:
                return ImageLayer.Layer9;
            case 11:
                return ImageLayer.Layer3;
            case 12:
                return ImageLayer.Layer7;
            case 13:
                return ImageLayer.Layer8;
            default:
                return ImageLayer.Layer0;
        }
    }
    #endregion

    #region Convert from ImageLayer
    /// <summary>
    /// Exact inverse of HorizontalAlignmentFromCode for Layer1–Layer13. Layer0 and any unlisted
    /// value give 0, which decodes back to Layer0, so every listed member round-trips.
    /// </summary>
    internal static int HorizontalAlignmentToCode(ImageLayer layer)
    {
        switch (layer)
        {
            case ImageLayer.Layer1:
                return 7;
            case ImageLayer.Layer2:
                return 4;
            case ImageLayer.Layer3:
                return 11;
            case ImageLayer.Layer4:
                return 9;
            case ImageLayer.Layer5:
                return 3;
            case ImageLayer.Layer6:
                return 1;
            case ImageLayer.Layer7:
                return 12;
            case ImageLayer.Layer8:
                return 13;
            case ImageLayer.Layer9:
                return 10;
            case ImageLayer.Layer10:
                return 8;
            case ImageLayer.Layer11:
                return 2;
            case ImageLayer.Layer12:
                return 5;
            case ImageLayer.Layer13:
                return 6;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert from FillPattern3
    /// <summary>
    /// Identity mapping, in which PatternN encodes as N for N from 0 to 18. Any other value gives
    /// 0, the code of Pattern0.
    /// </summary>
    internal static int NumberFormatIdToCode(FillPattern3 pattern)
    {
        switch (pattern)
        {
            case FillPattern3.Pattern0:
                return 0;
            case FillPattern3.Pattern1:
                return 1;
            case FillPattern3.Pattern2:
                return 2;
            case FillPattern3.Pattern3:
                return 3;
            case FillPattern3.Pattern4:
                return 4;
            case FillPattern3.Pattern5:
                return 5;
            case FillPattern3.Pattern6:
                return 6;
            case FillPattern3.Pattern7:
                return 7;
            case FillPattern3.Pattern8:
                return 8;
            case FillPattern3.Pattern9:
                return 9;
            case FillPattern3.Pattern10:
                return 10;
            case FillPattern3.Pattern11:
                return 11;
            case FillPattern3.Pattern12:
                return 12;
            case FillPattern3.Pattern13:
                return 13;
            case FillPattern3.Pattern14:
                return 14;
            case FillPattern3.Pattern15:
                return 15;
            case FillPattern3.Pattern16:
                return 16;
            case FillPattern3.Pattern17:
                return 17;
            case FillPattern3.Pattern18:
                return 18;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to FillPattern3
    /// <summary>
    /// Inverse of NumberFormatIdToCode: codes 0–18 return the member with the same number. Negative
    /// codes and codes above 18 fall back to Pattern0.
    /// </summary>
    internal static FillPattern3 NumberFormatIdFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return FillPattern3.Pattern0;
            case 1:
                return FillPattern3.Pattern1;
            case 2:
                return FillPattern3.Pattern2;
            case 3:
                return FillPattern3.Pattern3;
            case 4:
                return FillPattern3.Pattern4;
            case 5:
                return FillPattern3.Pattern5;
            case 6:
                return FillPattern3.Pattern6;
            case 7:
                return FillPattern3.Pattern7;
            case 8:
                return FillPattern3.Pattern8;
            case 9:
                return FillPattern3.Pattern9;
            case 10:
                return FillPattern3.Pattern10;
            case 11:
                return FillPattern3.Pattern11;
            case 12:
                return FillPattern3.Pattern12;
            case 13:
                return FillPattern3.Pattern13;
            case 14:
                return FillPattern3.Pattern14;
            case 15:
                return FillPattern3.Pattern15;
            case 16:
                return FillPattern3.Pattern16;
            case 17:
                return FillPattern3.Pattern17;
            case 18:
                return FillPattern3.Pattern18;
            default:
                return FillPattern3.Pattern0;
        }
    }
    #endregion

    #region Convert to BorderKind
    /// <summary>
    /// Decodes codes 0–16 into BorderKind, following member numbers except in three places. Codes 3
    /// and 4 give Border6 and Border7 while 5–7 give Border3–Border5, codes 10 and 11 are swapped,
    /// and so are 15 and 16. Unknown codes give Border0.
    /// </summary>
    internal static BorderKind FontFamilyFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return BorderKind.Border0;
            case 1:
                return BorderKind.Border1;
            case 2:
                return BorderKind.Border2;
            case 3:
                return BorderKind.Border6;
            case 4:
                return BorderKind.Border7;
            case 5:
                return BorderKind.Border3;
            case 6:
                return BorderKind.Border4;
            case 7:
                return BorderKind.Border5;
            case 8:
                return BorderKind.Border8;
            case 9:
                return BorderKind.Border9;
            case 10:
                return BorderKind.Border11;
            case 11:
                return BorderKind.Border10;
            case 12:
                return BorderKind.Border12;
            case 13:
                return BorderKind.Border13;
            case 14:
                return BorderKind.Border14;
            case 15:
                return BorderKind.Border16;
            case 16:
                return BorderKind.Border15;
            default:
                return BorderKind.Border0;
        }
    }
    #endregion

    #region Convert from BorderKind
    /// <summary>
    /// Inverse of FontFamilyFromCode, for example Border3 → 5 → Border3 and Border16 → 15 →
    /// Border16. An unlisted member returns -1 rather than 0, and that -1 decodes to Border0
    /// through the default branch.
    /// </summary>
    internal static int FontFamilyToCode(BorderKind kind)
    {
        switch (kind)
        {
            case BorderKind.Border0:
                return 0;
            case BorderKind.Border1:
                return 1;
            case BorderKind.Border2:
                return 2;
            case BorderKind.Border3:
                return 5;
            case BorderKind.Border4:
                return 6;
            case BorderKind.Border5:
                return 7;
            case BorderKind.Border6:
                return 3;
            case BorderKind.Border7:
                return 4;
            case BorderKind.Border8:
                return 8;
            case BorderKind.Border9:
                return 9;
            case BorderKind.Border10:
                return 11;
            case BorderKind.Border11:
                return 10;
            case BorderKind.Border12:
                return 12;
            case BorderKind.Border13:
                return 13;
            case BorderKind.Border14:
                return 14;
            case BorderKind.Border15:
                return 16;
            case BorderKind.Border16:
                return 15;
            default:
                return -1;
        }
    }
    #endregion

    #region Lookup name
    /// <summary>
    /// Returns a name for codes 1–12 and the default literal for any other number. No branch
    /// returns null, so callers always receive a string.
    /// </summary>
    internal static string GetLookupName(int value)
    {
        switch (value)
        {
            case 1:
                return "";
            case 2:
                return "";
            case 3:
                return "";
            case 4:
                return "";
            case 5:
                return "";
            case 6:
                return "";
            case 7:
                return "";
            case 8:
                return "";
            case 9:
                return "";
            case 10:
                return "";
            case 11:
                return "";
            case 12:
                return "";
            default:
                return "";
        }
    }
    #endregion

    #region Convert to FontSizeIndex
    /// <summary>
    /// Decodes codes 1–39 into FontSizeIndex. Codes 3 through 7, and every code outside 1–39
    /// including 0, all give Size22, so many distinct codes collapse onto that one member.
    /// </summary>
    internal static FontSizeIndex FunctionIdFromCode(int value)
    {
        switch (value)
        {
            case 1:
                return FontSizeIndex.Size0;
            case 2:
                return FontSizeIndex.Size1;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                return FontSizeIndex.Size22;
            case 8:
                return FontSizeIndex.Size32;
            case 9:
                return FontSizeIndex.Size31;
            case 10:
                return FontSizeIndex.Size34;
            case 11:
                return FontSizeIndex.Size20;
            case 12:
                return FontSizeIndex.Size29;
            case 13:
                return FontSizeIndex.Size4;
            case 14:
                return FontSizeIndex.Size18;
            case 15:
                return FontSizeIndex.Size27;
            case 16:
                return FontSizeIndex.Size2;
            case 17:
                return FontSizeIndex.Size19;
            case 18:
                return FontSizeIndex.Size28;
            case 19:
                return FontSizeIndex.Size3;
            case 20:
                return FontSizeIndex.Size21;
            case 21:
                return FontSizeIndex.Size30;
            case 22:
                return FontSizeIndex.Size5;
            case 23:
                return FontSizeIndex.Size33;
            case 24:
                return FontSizeIndex.Size23;
            case 25:
                return FontSizeIndex.Size24;
            case 26:
                return FontSizeIndex.Size25;
            case 27:
                return FontSizeIndex.Size26;
            case 28:
                return FontSizeIndex.Size6;
            case 29:
                return FontSizeIndex.Size10;
            case 30:
                return FontSizeIndex.Size11;
            case 31:
                return FontSizeIndex.Size12;
            case 32:
                return FontSizeIndex.Size13;
            case 33:
                return FontSizeIndex.Size14;
            case 34:
                return FontSizeIndex.Size15;
            case 35:
                return FontSizeIndex.Size16;
            case 36:
                return FontSizeIndex.Size17;
            case 37:
                return FontSizeIndex.Size7;
            case 38:
                return FontSizeIndex.Size8;
            case 39:
                return FontSizeIndex.Size9;
            default:
                return FontSizeIndex.Size22;
        }
    }
    #endregion

    #region Convert from FontSizeIndex
    /// <summary>
    /// Inverse for all 35 members, Size0 through Size34. Size22 encodes as 0, so a code from 3 to 7
    /// that is decoded and re-encoded becomes 0 (5 → Size22 → 0). Every other member returns its
    /// original code, for example Size31 → 9 → Size31.
    /// </summary>
    internal static int FunctionIdToCode(FontSizeIndex index)
    {
        switch (index)
        {
            case FontSizeIndex.Size0:
                return 1;
            case FontSizeIndex.Size1:
                return 2;
            case FontSizeIndex.Size2:
                return 16;
            case FontSizeIndex.Size3:
                return 19;
            case FontSizeIndex.Size4:
                return 13;
            case FontSizeIndex.Size5:
                return 22;
            case FontSizeIndex.Size6:
                return 28;
            case FontSizeIndex.Size7:
                return 37;
            case FontSizeIndex.Size8:
                return 38;
            case FontSizeIndex.Size9:
                return 39;
            case FontSizeIndex.Size10:
                return 29;
            case FontSizeIndex.Size11:
                return 30;
            case FontSizeIndex.Size12:
                return 31;
            case FontSizeIndex.Size13:
                return 32;
            case FontSizeIndex.Size14:
                return 33;
            case FontSizeIndex.Size15:
                return 34;
            case FontSizeIndex.Size16:
                return 35;
            case FontSizeIndex.Size17:
                return 36;
            case FontSizeIndex.Size18:
                return 14;
            case FontSizeIndex.Size19:
                return 17;
            case FontSizeIndex.Size20:
                return 11;
            case FontSizeIndex.Size21:
                return 20;
            case FontSizeIndex.Size22:
                return 0;
            case FontSizeIndex.Size23:
                return 24;
            case FontSizeIndex.Size24:
                return 25;
            case FontSizeIndex.Size25:
                return 26;
            case FontSizeIndex.Size26:
                return 27;
            case FontSizeIndex.Size27:
                return 15;
            case FontSizeIndex.Size28:
                return 18;
            case FontSizeIndex.Size29:
                return 12;
            case FontSizeIndex.Size30:
                return 21;
            case FontSizeIndex.Size31:
                return 9;
            case FontSizeIndex.Size32:
                return 8;
            case FontSizeIndex.Size33:
                return 23;
            case FontSizeIndex.Size34:
                return 10;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to AnchorType
    /// <summary>
    /// Decodes codes 1–6 into AnchorType, with 3 giving Anchor0. Code 0 and any other number give
    /// Anchor2, the same member as code 2.
    /// </summary>
    internal static AnchorType BorderEdgeFromCode(int value)
    {
        switch (value)
        {
            case 1:
                return AnchorType.Anchor1;
            case 2:
                return AnchorType.Anchor2;
            case 3:
                return AnchorType.Anchor0;
            case 4:
                return AnchorType.Anchor3;
            case 5:
                return AnchorType.Anchor4;
            case 6:
                return AnchorType.Anchor5;
            default:
                return AnchorType.Anchor2;
        }
    }
    #endregion

    #region Convert from AnchorType
    /// <summary>
    /// Returns a byte, unlike most encoders here. Anchor0–Anchor5 round-trip exactly, and an
    /// unlisted member returns 0, which BorderEdgeFromCode turns into Anchor2.
    /// </summary>
    internal static byte BorderEdgeToByte(AnchorType type)
    {
        switch (type)
        {
            case AnchorType.Anchor0:
                return 3;
            case AnchorType.Anchor1:
                return 1;
            case AnchorType.Anchor2:
                return 2;
            case AnchorType.Anchor3:
                return 4;
            case AnchorType.Anchor4:
                return 5;
            case AnchorType.Anchor5:
                return 6;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to TableStyleKind
    /// <summary>
    /// Decodes codes from -1 to 5. Both -1 and 2, as well as any unknown code, give Style0.
    /// </summary>
    internal static TableStyleKind ErrorCodeFromCode(int value)
    {
        switch (value)
        {
            case -1:
                return TableStyleKind.Style0;
            case 0:
                return TableStyleKind.Style5;
            case 1:
                return TableStyleKind.Style3;
            case 2:
                return TableStyleKind.Style0;
            case 3:
                return TableStyleKind.Style1;
            case 4:
                return TableStyleKind.Style2;
            case 5:
                return TableStyleKind.Style4;
            default:
                return TableStyleKind.Style0;
        }
    }
    #endregion

    #region Convert from TableStyleKind
    /// <summary>
    /// Style0 encodes as 2, so a decoded -1 comes back as 2. Unlisted members return -1, which
    /// decodes to Style0.
    /// </summary>
    internal static int ErrorCodeToCode(TableStyleKind kind)
    {
        switch (kind)
        {
            case TableStyleKind.Style0:
                return 2;
            case TableStyleKind.Style1:
                return 3;
            case TableStyleKind.Style2:
                return 4;
            case TableStyleKind.Style3:
                return 1;
            case TableStyleKind.Style4:
                return 5;
            case TableStyleKind.Style5:
                return 0;
            default:
                return -1;
        }
    }
    #endregion

    #region Cell record
    /// <summary>
    /// Sets cell.ValueType, and for some codes further fields, from a three-level code. kind
    /// selects the group, subKind is read only when kind is 2, and detail only when kind is 2 and
    /// subKind is 8. data is only read, and only for subKind 25, 26, 29 or 30 and for kind 5. An
    /// unknown kind throws CriteriaException, while unknown subKind and detail values fall back to
    /// Record1 and Record8.
    /// </summary>
    internal static void WriteCellRecord(byte[] data, int kind, int subKind, int detail, FormulaCell3 cell)
    {
        switch (kind)
        {
            case 1:
                cell.ValueType = RecordKind.Record0;
                return;
            case 2:
                // Within kind 2, subKinds 13, 14 and 28, and any unlisted subKind, all give
                // Record1.
                switch (subKind)
                {
                    case 7:
                        cell.ValueType = RecordKind.Record6;
                        return;
                    case 8:
                        // detail values 0–3 select Record8 through Record11 in order, and any
                        // other detail is treated like 0.
                        switch (detail)
                        {
                            case 0:
                                cell.ValueType = RecordKind.Record8;
                                return;
                            case 1:
                                cell.ValueType = RecordKind.Record9;
                                return;
                            case 2:
                                cell.ValueType = RecordKind.Record10;
                                return;
                            case 3:
                                cell.ValueType = RecordKind.Record11;
                                return;
                            default:
                                cell.ValueType = RecordKind.Record8;
                                return;
                        }
                    case 9:
                        cell.ValueType = RecordKind.Record12;
                        return;
                    case 10:
                        cell.ValueType = RecordKind.Record13;
                        return;
                    case 11:
                        cell.ValueType = RecordKind.Record14;
                        return;
                    case 12:
                        cell.ValueType = RecordKind.Record15;
                        return;
                    case 13:
                    case 14:
                        cell.ValueType = RecordKind.Record1;
                        return;
                    // subKinds 15 through 24 all give Record16 and differ only in the Comparison
                    // they set. The ValueKind2 members are not in code order: 19 gives Value5 and
                    // 22 gives Value9.
                    case 15:
                        cell.Comparison = ValueKind2.Value0;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 16:
                        cell.Comparison = ValueKind2.Value2;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 17:
                        cell.Comparison = ValueKind2.Value1;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 18:
                        cell.Comparison = ValueKind2.Value3;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 19:
                        cell.Comparison = ValueKind2.Value5;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 20:
                        cell.Comparison = ValueKind2.Value6;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 21:
                        cell.Comparison = ValueKind2.Value7;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 22:
                        cell.Comparison = ValueKind2.Value9;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 23:
                        cell.Comparison = ValueKind2.Value8;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    case 24:
                        cell.Comparison = ValueKind2.Value4;
                        cell.ValueType = RecordKind.Record16;
                        return;
                    // subKinds 25, 26, 29 and 30 all give Record17 and write into the cell.Options
                    // object already on the cell instead of creating one. They differ only in two
                    // flags: 25 is visible and unlocked, 26 hidden and unlocked, 29 visible and
                    // locked, and 30 hidden and locked.
                    case 25:
                        cell.ValueType = RecordKind.Record17;
                        cell.Options.Visible = true;
                        cell.Options.Locked = false;
                        // Level is the Int32 that BitConverter reads in the machine's byte order
                        // from bytes 16–19 of data, so data must hold at least 20 bytes or the
                        // call throws.
                        cell.Options.Level = BitConverter.ToInt32(data, 16);
                        return;
                    case 26:
                        cell.ValueType = RecordKind.Record17;
                        cell.Options.Visible = false;
                        cell.Options.Locked = false;
                        cell.Options.Level = BitConverter.ToInt32(data, 16);
                        return;
                    case 27:
                        cell.ValueType = RecordKind.Record7;
                        return;
                    case 28:
                        cell.ValueType = RecordKind.Record1;
                        return;
                    case 29:
                        cell.ValueType = RecordKind.Record17;
                        cell.Options.Visible = true;
                        cell.Options.Locked = true;
                        cell.Options.Level = BitConverter.ToInt32(data, 16);
                        return;
                    case 30:
                        cell.ValueType = RecordKind.Record17;
                        cell.Options.Visible = false;
                        cell.Options.Locked = true;
                        cell.Options.Level = BitConverter.ToInt32(data, 16);
                        return;
                    default:
                        cell.ValueType = RecordKind.Record1;
                        return;
                }
            case 3:
                cell.ValueType = RecordKind.Record2;
                return;
            case 4:
                cell.ValueType = RecordKind.Record3;
                return;
            case 5:
                {
                    // Kind 5 creates a fresh ToolOptions and attaches it to cell.Layout before
                    // filling it. Limit comes from the Int32 at bytes 16–19, and byte 28 is also
                    // read, so data must be at least 29 bytes long.
                    cell.ValueType = RecordKind.Record5;
                    ToolOptions layout = new ToolOptions();
                    cell.Layout = layout;
                    // Visible tests the bit worth 8 and Enabled the bit worth 16 of data[28], each
                    // on its own. For example, 0x18 sets both flags and 0x10 sets only Enabled.
                    layout.Visible = (data[28] & 8) != 0;
                    layout.Enabled = (data[28] & 16) != 0;
                    layout.Limit = BitConverter.ToInt32(data, 16);
                    return;
                }
            case 6:
                cell.ValueType = RecordKind.Record4;
                return;
            // A kind outside 1–6 ends here with an exception, and because nothing is assigned
            // before the switch, cell is left untouched.
            default:
                throw new CriteriaException(StatusCode.InvalidValue, "");
        }
    }
    #endregion

    #region Convert to ValueKind3
    /// <summary>
    /// Decodes scale codes 1–5 and 7. Codes 0 and 6, and any other number, throw CriteriaException
    /// instead of defaulting, so callers must validate the code or catch the exception.
    /// </summary>
    internal static ValueKind3 ScaleTypeFromCode(int value)
    {
        switch (value)
        {
            case 1:
                return ValueKind3.Value3;
            case 2:
                return ValueKind3.Value2;
            case 3:
                return ValueKind3.Value1;
            case 4:
                return ValueKind3.Value4;
            case 5:
                return ValueKind3.Value5;
            case 7:
                return ValueKind3.Value0;
            default:
                throw new CriteriaException(StatusCode.InvalidValue, "");
        }
    }
    #endregion

    #region Convert from ValueKind3
    /// <summary>
    /// Exact inverse of ScaleTypeFromCode for Value0–Value5, for example Value0 → 7 → Value0. Any
    /// other member also throws.
    /// </summary>
    internal static int ScaleTypeToCode(ValueKind3 kind)
    {
        switch (kind)
        {
            case ValueKind3.Value0:
                return 7;
            case ValueKind3.Value1:
                return 3;
            case ValueKind3.Value2:
                return 2;
            case ValueKind3.Value3:
                return 1;
            case ValueKind3.Value4:
                return 4;
            case ValueKind3.Value5:
                return 5;
            default:
                throw new CriteriaException(StatusCode.InvalidValue, "");
        }
    }
    #endregion

    #region Convert to RecalcPolicy
    /// <summary>
    /// Codes 0 and 1, and any unknown code, decode to Policy0, while 2 and 3 map to Policy2 and
    /// Policy3.
    /// </summary>
    internal static RecalcPolicy SortOrderFromCode(int value)
    {
        switch (value)
        {
            case 0:
            case 1:
                return RecalcPolicy.Policy0;
            case 2:
                return RecalcPolicy.Policy2;
            case 3:
                return RecalcPolicy.Policy3;
            default:
                return RecalcPolicy.Policy0;
        }
    }
    #endregion

    #region Convert from RecalcPolicy
    /// <summary>
    /// Policy0 and Policy1 both encode as 0, so Policy1 does not survive a round trip: Policy1 → 0
    /// → Policy0. This method never produces code 1, although the decoder accepts it.
    /// </summary>
    internal static int SortOrderToCode(RecalcPolicy policy)
    {
        switch (policy)
        {
            case RecalcPolicy.Policy0:
            case RecalcPolicy.Policy1:
                return 0;
            case RecalcPolicy.Policy2:
                return 2;
            case RecalcPolicy.Policy3:
                return 3;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to CellKind4
    /// <summary>
    /// Maps codes 0–9 to the ten CellKind4 members in the listed order; unknown codes give None.
    /// </summary>
    internal static CellKind4 LineStyleFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return CellKind4.None;
            case 1:
                return CellKind4.Average;
            case 2:
                return CellKind4.Count;
            case 3:
                return CellKind4.CountNums;
            case 4:
                return CellKind4.Max;
            case 5:
                return CellKind4.Min;
            case 6:
                return CellKind4.Sum;
            case 7:
                return CellKind4.StdDev;
            case 8:
                return CellKind4.Var;
            case 9:
                return CellKind4.Custom;
            default:
                return CellKind4.None;
        }
    }
    #endregion

    #region Convert from CellKind4
    /// <summary>
    /// Inverse of LineStyleFromCode. All ten members round-trip, and unlisted values encode as 0,
    /// which decodes to None.
    /// </summary>
    internal static int LineStyleToCode(CellKind4 style)
    {
        switch (style)
        {
            case CellKind4.None:
                return 0;
            case CellKind4.Average:
                return 1;
            case CellKind4.Count:
                return 2;
            case CellKind4.CountNums:
                return 3;
            case CellKind4.Max:
                return 4;
            case CellKind4.Min:
                return 5;
            case CellKind4.Sum:
                return 6;
            case CellKind4.StdDev:
                return 7;
            case CellKind4.Var:
                return 8;
            case CellKind4.Custom:
                return 9;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to CommentKind
    /// <summary>
    /// Decodes codes 0–27 into CommentKind in a permuted order, where 1 gives Comment9 and 26 gives
    /// Comment1. Any other code, including 28 and 29, throws CriteriaException.
    /// </summary>
    internal static CommentKind CellErrorKindFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return CommentKind.Comment0;
            case 1:
                return CommentKind.Comment9;
            case 2:
                return CommentKind.Comment10;
            case 3:
                return CommentKind.Comment8;
            case 4:
                return CommentKind.Comment7;
            case 5:
                return CommentKind.Comment5;
            case 6:
                return CommentKind.Comment6;
            case 7:
                return CommentKind.Comment3;
            case 8:
                return CommentKind.Comment4;
            case 9:
                return CommentKind.Comment11;
            case 10:
                return CommentKind.Comment12;
            case 11:
                return CommentKind.Comment13;
            case 12:
                return CommentKind.Comment14;
            case 13:
                return CommentKind.Comment15;
            case 14:
                return CommentKind.Comment16;
            case 15:
                return CommentKind.Comment17;
            case 16:
                return CommentKind.Comment19;
            case 17:
                return CommentKind.Comment20;
            case 18:
                return CommentKind.Comment21;
            case 19:
                return CommentKind.Comment18;
            case 20:
                return CommentKind.Comment22;
            case 21:
                return CommentKind.Comment23;
            case 22:
                return CommentKind.Comment24;
            case 23:
                return CommentKind.Comment25;
            case 24:
                return CommentKind.Comment26;
            case 25:
                return CommentKind.Comment27;
            case 26:
                return CommentKind.Comment1;
            case 27:
                return CommentKind.Comment2;
            default:
                throw new CriteriaException(StatusCode.InvalidValue, "");
        }
    }
    #endregion

    #region Convert from CommentKind
    /// <summary>
    /// Encodes Comment0–Comment27 as the inverse of CellErrorKindFromCode, for example Comment18 →
    /// 19 → Comment18. Comment28 and Comment29 encode as 28 and 29, codes for which
    /// CellErrorKindFromCode throws. Any other member throws here as well.
    /// </summary>
    internal static int CellErrorKindToCode(CommentKind kind)
    {
        switch (kind)
        {
            case CommentKind.Comment0:
                return 0;
            case CommentKind.Comment1:
                return 26;
            case CommentKind.Comment2:
                return 27;
            case CommentKind.Comment3:
                return 7;
            case CommentKind.Comment4:
                return 8;
            case CommentKind.Comment5:
                return 5;
            case CommentKind.Comment6:
                return 6;
            case CommentKind.Comment7:
                return 4;
            case CommentKind.Comment8:
                return 3;
            case CommentKind.Comment9:
                return 1;
            case CommentKind.Comment10:
                return 2;
            case CommentKind.Comment11:
                return 9;
            case CommentKind.Comment12:
                return 10;
            case CommentKind.Comment13:
                return 11;
            case CommentKind.Comment14:
                return 12;
            case CommentKind.Comment15:
                return 13;
            case CommentKind.Comment16:
                return 14;
            case CommentKind.Comment17:
                return 15;
            case CommentKind.Comment18:
                return 19;
            case CommentKind.Comment19:
                return 16;
            case CommentKind.Comment20:
                return 17;
            case CommentKind.Comment21:
                return 18;
            case CommentKind.Comment22:
                return 20;
            case CommentKind.Comment23:
                return 21;
            case CommentKind.Comment24:
                return 22;
            case CommentKind.Comment25:
                return 23;
            case CommentKind.Comment26:
                return 24;
            case CommentKind.Comment27:
                return 25;
            case CommentKind.Comment28:
                return 28;
            case CommentKind.Comment29:
                return 29;
            default:
                throw new CriteriaException(StatusCode.InvalidValue, "");
        }
    }
    #endregion

    #region Convert to Flag
    /// <summary>
    /// Decodes byte codes 2–12 into single Flag members. The order follows the member values except
    /// that 3 gives Value128 and 8 gives Value4. Codes 0, 1 and 13–255 give Value1.
    /// </summary>
    internal static Flag CellStyleFlagsFromByte(byte value)
    {
        switch (value)
        {
            case 2:
                return Flag.Value2;
            case 3:
                return Flag.Value128;
            case 4:
                return Flag.Value8;
            case 5:
                return Flag.Value16;
            case 6:
                return Flag.Value32;
            case 7:
                return Flag.Value64;
            case 8:
                return Flag.Value4;
            case 9:
                return Flag.Value256;
            case 10:
                return Flag.Value512;
            case 11:
                return Flag.Value1024;
            case 12:
                return Flag.Value2048;
            default:
                return Flag.Value1;
        }
    }
    #endregion

    #region Convert from Flag
    /// <summary>
    /// Inverse of CellStyleFlagsFromByte for the eleven listed members, for example Value4 → 8 →
    /// Value4. Value1 and any Flag value not listed return 1, which decodes to Value1.
    /// </summary>
    internal static byte CellStyleFlagsToByte(Flag flags)
    {
        switch (flags)
        {
            case Flag.Value2:
                return 2;
            case Flag.Value4:
                return 8;
            case Flag.Value8:
                return 4;
            case Flag.Value16:
                return 5;
            case Flag.Value32:
                return 6;
            case Flag.Value64:
                return 7;
            case Flag.Value128:
                return 3;
            case Flag.Value256:
                return 9;
            case Flag.Value512:
                return 10;
            case Flag.Value1024:
                return 11;
            case Flag.Value2048:
                return 12;
            default:
                return 1;
        }
    }
    #endregion

    #region Convert to SourceKind
    /// <summary>
    /// Codes 0–3 give Source1, Source2, Source4 and Source8 in that order; any other code gives
    /// Source1.
    /// </summary>
    internal static SourceKind SheetVisibilityFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return SourceKind.Source1;
            case 1:
                return SourceKind.Source2;
            case 2:
                return SourceKind.Source4;
            case 3:
                return SourceKind.Source8;
            default:
                return SourceKind.Source1;
        }
    }
    #endregion

    #region Convert from SourceKind
    /// <summary>
    /// Unlike the other converters, this is an instance method, so calling it needs a
    /// ContentTypeCatalog object. Source3 encodes as 0 like Source1, so Source3 → 0 → Source1,
    /// while the other four listed members round-trip.
    /// </summary>
    internal int SheetVisibilityToCode(SourceKind kind)
    {
        switch (kind)
        {
            case SourceKind.Source1:
                return 0;
            case SourceKind.Source2:
                return 1;
            case SourceKind.Source3:
                return 0;
            case SourceKind.Source4:
                return 2;
            case SourceKind.Source8:
                return 3;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to ValueKind6
    /// <summary>
    /// Decodes codes 1–65 into ValueKind6 members in a permuted order, for example 1 gives Token14
    /// and 18 gives Token57. Code 0, negative codes and any code above 65 give Token55, the one
    /// member with no code of its own.
    /// </summary>
    internal static ValueKind6 FormulaTokenKindFromCode(int value)
    {
        switch (value)
        {
            case 1:
                return ValueKind6.Token14;
            case 2:
                return ValueKind6.Token43;
            case 3:
                return ValueKind6.Token48;
            case 4:
                return ValueKind6.Token4;
            case 5:
                return ValueKind6.Token13;
            case 6:
                return ValueKind6.Token0;
            case 7:
                return ValueKind6.Token9;
            case 8:
                return ValueKind6.Token3;
            case 9:
                return ValueKind6.Token12;
            case 10:
                return ValueKind6.Token2;
            case 11:
                return ValueKind6.Token11;
            case 12:
                return ValueKind6.Token5;
            case 13:
                return ValueKind6.Token6;
            case 14:
                return ValueKind6.Token7;
            case 15:
                return ValueKind6.Token8;
            case 16:
                return ValueKind6.Token1;
            case 17:
                return ValueKind6.Token10;
            case 18:
                return ValueKind6.Token57;
            case 19:
                return ValueKind6.Token63;
            case 20:
                return ValueKind6.Token58;
            case 21:
                return ValueKind6.Token59;
            case 22:
                return ValueKind6.Token60;
            case 23:
                return ValueKind6.Token61;
            case 24:
                return ValueKind6.Token56;
            case 25:
                return ValueKind6.Token62;
            case 26:
                return ValueKind6.Token16;
            case 27:
                return ValueKind6.Token21;
            case 28:
                return ValueKind6.Token17;
            case 29:
                return ValueKind6.Token15;
            case 30:
                return ValueKind6.Token54;
            case 31:
                return ValueKind6.Token53;
            case 32:
                return ValueKind6.Token65;
            case 33:
                return ValueKind6.Token41;
            case 34:
                return ValueKind6.Token51;
            case 35:
                return ValueKind6.Token25;
            case 36:
                return ValueKind6.Token39;
            case 37:
                return ValueKind6.Token49;
            case 38:
                return ValueKind6.Token23;
            case 39:
                return ValueKind6.Token40;
            case 40:
                return ValueKind6.Token50;
            case 41:
                return ValueKind6.Token24;
            case 42:
                return ValueKind6.Token42;
            case 43:
                return ValueKind6.Token52;
            case 44:
                return ValueKind6.Token26;
            case 45:
                return ValueKind6.Token64;
            case 46:
                return ValueKind6.Token44;
            case 47:
                return ValueKind6.Token45;
            case 48:
                return ValueKind6.Token46;
            case 49:
                return ValueKind6.Token47;
            case 50:
                return ValueKind6.Token27;
            case 51:
                return ValueKind6.Token28;
            case 52:
                return ValueKind6.Token29;
            case 53:
                return ValueKind6.Token30;
            case 54:
                return ValueKind6.Token31;
            case 55:
                return ValueKind6.Token32;
            case 56:
                return ValueKind6.Token33;
            case 57:
                return ValueKind6.Token34;
            case 58:
                return ValueKind6.Token35;
            case 59:
                return ValueKind6.Token36;
            case 60:
                return ValueKind6.Token37;
            case 61:
                return ValueKind6.Token38;
            case 62:
                return ValueKind6.Token20;
            case 63:
                return ValueKind6.Token22;
            case 64:
                return ValueKind6.Token18;
            case 65:
                return ValueKind6.Token19;
            default:
                return ValueKind6.Token55;
        }
    }
    #endregion

    #region Convert from ValueKind6
    /// <summary>
    /// Inverse for the 65 members other than Token55, for example Token57 → 18 → Token57. Token55
    /// and any unlisted value return -1, which FormulaTokenKindFromCode turns back into Token55.
    /// </summary>
    internal static int FormulaTokenKindToCode(ValueKind6 kind)
    {
        switch (kind)
        {
            case ValueKind6.Token0:
                return 6;
            case ValueKind6.Token1:
                return 16;
            case ValueKind6.Token2:
                return 10;
            case ValueKind6.Token3:
                return 8;
            case ValueKind6.Token4:
                return 4;
            case ValueKind6.Token5:
                return 12;
            case ValueKind6.Token6:
                return 13;
            case ValueKind6.Token7:
                return 14;
            case ValueKind6.Token8:
                return 15;
            case ValueKind6.Token9:
                return 7;
            case ValueKind6.Token10:
                return 17;
            case ValueKind6.Token11:
                return 11;
            case ValueKind6.Token12:
                return 9;
            case ValueKind6.Token13:
                return 5;
            case ValueKind6.Token14:
                return 1;
            case ValueKind6.Token15:
                return 29;
            case ValueKind6.Token16:
                return 26;
            case ValueKind6.Token17:
                return 28;
            case ValueKind6.Token18:
                return 64;
            case ValueKind6.Token19:
                return 65;
            case ValueKind6.Token20:
                return 62;
            case ValueKind6.Token21:
                return 27;
            case ValueKind6.Token22:
                return 63;
            case ValueKind6.Token23:
                return 38;
            case ValueKind6.Token24:
                return 41;
            case ValueKind6.Token25:
                return 35;
            case ValueKind6.Token26:
                return 44;
            case ValueKind6.Token27:
                return 50;
            case ValueKind6.Token28:
                return 51;
            case ValueKind6.Token29:
                return 52;
            case ValueKind6.Token30:
                return 53;
            case ValueKind6.Token31:
                return 54;
            case ValueKind6.Token32:
                return 55;
            case ValueKind6.Token33:
                return 56;
            case ValueKind6.Token34:
                return 57;
            case ValueKind6.Token35:
                return 58;
            case ValueKind6.Token36:
                return 59;
            case ValueKind6.Token37:
                return 60;
            case ValueKind6.Token38:
                return 61;
            case ValueKind6.Token39:
                return 36;
            case ValueKind6.Token40:
                return 39;
            case ValueKind6.Token41:
                return 33;
            case ValueKind6.Token42:
                return 42;
            case ValueKind6.Token43:
                return 2;
            case ValueKind6.Token44:
                return 46;
            case ValueKind6.Token45:
                return 47;
            case ValueKind6.Token46:
                return 48;
            case ValueKind6.Token47:
                return 49;
            case ValueKind6.Token48:
                return 3;
            case ValueKind6.Token49:
                return 37;
            case ValueKind6.Token50:
                return 40;
            case ValueKind6.Token51:
                return 34;
            case ValueKind6.Token52:
                return 43;
            case ValueKind6.Token53:
                return 31;
            case ValueKind6.Token54:
                return 30;
            case ValueKind6.Token56:
                return 24;
            case ValueKind6.Token57:
                return 18;
            case ValueKind6.Token58:
                return 20;
            case ValueKind6.Token59:
                return 21;
            case ValueKind6.Token60:
                return 22;
            case ValueKind6.Token61:
                return 23;
            case ValueKind6.Token62:
                return 25;
            case ValueKind6.Token63:
                return 19;
            case ValueKind6.Token64:
                return 45;
            case ValueKind6.Token65:
                return 32;
            case ValueKind6.Token55:
            default:
                return -1;
        }
    }
    #endregion

    #region Convert to AnchorMode
    /// <summary>
    /// Codes 1 and 2 give Mode0 and Mode1, while 0 and any unknown code give Mode2.
    /// </summary>
    internal static AnchorMode ProtectionModeFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return AnchorMode.Mode2;
            case 1:
                return AnchorMode.Mode0;
            case 2:
                return AnchorMode.Mode1;
            default:
                return AnchorMode.Mode2;
        }
    }
    #endregion

    #region Convert from AnchorMode
    /// <summary>
    /// Inverse of ProtectionModeFromCode. Mode2 and unlisted values both encode as 0, which decodes
    /// to Mode2, so all three members round-trip.
    /// </summary>
    internal static int ProtectionModeToCode(AnchorMode mode)
    {
        switch (mode)
        {
            case AnchorMode.Mode0:
                return 1;
            case AnchorMode.Mode1:
                return 2;
            case AnchorMode.Mode2:
                return 0;
            default:
                return 0;
        }
    }
    #endregion

    #region Convert to DataValidationType
    /// <summary>
    /// Maps codes 0–7 to the eight DataValidationType members in the listed order; unknown codes
    /// give AnyValue.
    /// </summary>
    internal static DataValidationType DataValidationTypeFromCode(int value)
    {
        switch (value)
        {
            case 0:
                return DataValidationType.AnyValue;
            case 1:
                return DataValidationType.WholeNumber;
            case 2:
                return DataValidationType.Decimal;
            case 3:
                return DataValidationType.List;
            case 4:
                return DataValidationType.Date;
            case 5:
                return DataValidationType.Time;
            case 6:
                return DataValidationType.TextLength;
            case 7:
                return DataValidationType.Custom;
            default:
                return DataValidationType.AnyValue;
        }
    }
    #endregion

    #region Convert from DataValidationType
    /// <summary>
    /// Inverse of DataValidationTypeFromCode. Every listed member round-trips, and unlisted values
    /// encode as 0, which decodes to AnyValue.
    /// </summary>
    internal static int DataValidationTypeToCode(DataValidationType type)
    {
        switch (type)
        {
            case DataValidationType.AnyValue:
                return 0;
            case DataValidationType.WholeNumber:
                return 1;
            case DataValidationType.Decimal:
                return 2;
            case DataValidationType.List:
                return 3;
            case DataValidationType.Date:
                return 4;
            case DataValidationType.Time:
                return 5;
            case DataValidationType.TextLength:
                return 6;
            case DataValidationType.Custom:
                return 7;
            default:
                return 0;
        }
    }
    #endregion

    #region Compression
    /// <summary>
    /// Byte codes 1 and 2 give Kind1 and Kind2; 0 and any other byte give Kind0.
    /// </summary>
    internal static ConnectorKind2 CompressionMethodFromByte(byte value)
    {
        switch (value)
        {
            case 1:
                return ConnectorKind2.Kind1;
            case 2:
                return ConnectorKind2.Kind2;
            default:
                return ConnectorKind2.Kind0;
        }
    }

    /// <summary>
    /// Returns a text label for compression bytes 1 and 2. Byte 0 and every other byte return null
    /// rather than a string.
    /// </summary>
    internal static string GetCompressionLabel(byte value)
    {
        switch (value)
        {
            case 0:
                return null;
            case 1:
                return "";
            case 2:
                return "";
            default:
                return null;
        }
    }

    /// <summary>
    /// Turns a label back into a byte. null gives 0, matching the null that GetCompressionLabel
    /// returns for 0. A string equal to one of the label literals gives 1 or 2, with the checks
    /// tried in order so the first equal one wins, and any other text gives 0. The string ==
    /// comparison is ordinal and case-sensitive.
    /// </summary>
    internal static byte ParseCompressionCode(string code)
    {
        if (code == null)
        {
            return 0;
        }
        if (code == "")
        {
            return 1;
        }
        if (code == "")
        {
            return 2;
        }
        return 0;
    }
    #endregion
}
