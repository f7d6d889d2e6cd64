/*
 * Reads border and character-shading attributes from the reader's current XML element into
 * formatting objects. ReadBorderAttributes takes size, style, spacing, color and shadow from the
 * element, with attributeNames supplying the namespace URI for each local name, and sends the
 * style through ParseBorderStyle, which also records when a style came out as None.
 * BorderStyleFromName and ParseTextureStyle turn names into enum values through dictionaries built
 * on first use and kept in LookupTables fields; null or unknown names give the None value.
 * GetDefaultBorderSpacing chooses a spacing from the kind of format that owns a border.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

internal partial class WordXmlImporter : IDisposable {
    // Methods
    private void ReadBorderAttributes(XmlReader reader, Border border) {
        // IsRead stays true while the attributes are applied and is cleared on the last line. If
        // float.Parse throws a FormatException on a non-numeric Sz or Space, that reset is not
        // reached.
        border.IsRead = true;
        string attribute = reader.GetAttribute("Sz", this.attributeNames["Sz"]);
        if (attribute != null) {
            // The raw value is taken as eighths and divided by 8, so Sz="12" gives a LineWidth of
            // 1.5 and Sz="4" gives 0.5.
            border.LineWidth = ((float)float.Parse(attribute, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture)) / 8f;
            border.IsChanged = true;
        }
        string str2 = reader.GetAttribute("Val", this.attributeNames["Val"]);
        if (str2 != null) {
            // ParseBorderStyle may also set HasNoneStyle, which the fallback check at the end of
            // this method reads.
            border.BorderType = this.ParseBorderStyle(str2, border);
            border.IsChanged = true;
        }
        string str3 = reader.GetAttribute("Space", this.attributeNames["Space"]);
        if (str3 != null) {
            // Unlike the other attributes, Space is stored unscaled and does not set IsChanged.
            border.Space = float.Parse(str3, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        string str4 = reader.GetAttribute("Color", this.attributeNames["Color"]);
        if (str4 != null) {
            // "Auto" becomes Color.Empty only when the style is still None. With any other style,
            // "Auto" goes to ParseColor like an ordinary value. Because Val is read first, a Val
            // on the same element already counts here.
            if (str4 == "Auto" && border.BorderType == BorderStyle.None) {
                border.Color = Color.Empty;
            }
            else {
                border.Color = this.ParseColor(str4);
            }
            border.IsChanged = true;
        }
        string shadow = reader.GetAttribute("Shadow", this.attributeNames["Shadow"]);
        // The match is case-sensitive and only ever sets Shadow to true. "0", "off", "false" or
        // any other value leaves the existing Shadow unchanged.
        if (shadow != null && (shadow == "1" || shadow == "on" || shadow == "true")) {
            border.Shadow = true;
        }
        // A border with style None that did not come from an explicit or unknown Val, has zero
        // width and is exactly Color.Black becomes a single 0.5-wide line. HasNoneStyle is never
        // cleared here, so a value set by an earlier read also blocks this fallback.
        if (border.BorderType == BorderStyle.None && !border.HasNoneStyle && border.LineWidth == 0f && border.Color == Color.Black) {
            border.BorderType = BorderStyle.Single;
            border.LineWidth = 0.5f;
        }
        border.IsRead = false;
    }

    /// <summary>
    /// Returns the mapped style and marks the border when the result is None. That happens both for
    /// an explicit "None" and for any name the table lacks, because BorderStyleFromName returns
    /// None for unknown names.
    /// </summary>
    private BorderStyle ParseBorderStyle(string name, Border border) {
        BorderStyle style = this.BorderStyleFromName(name);
        if (style == BorderStyle.None) {
            border.HasNoneStyle = true;
        }
        return style;
    }

    /// <summary>
    /// Name lookup is case-sensitive because the dictionary uses the default string comparer. Only
    /// the lowercase-initial spellings listed in the table are accepted, so "Thick" maps but
    /// "thick" falls through to None.
    /// </summary>
    private BorderStyle BorderStyleFromName(string name) {
        if (name == null) {
            return BorderStyle.None;
        }
        // The dictionary is built on the first call and reused afterwards. The capacity of 35
        // matches its entry count.
        if (LookupTables.ahry == null) {
            LookupTables.ahry = new Dictionary<string, int>(35) { 
                { "TwistedLines1", 0 },
                { "Triple", 1 },
                { "triple", 2 },
                { "DashSmallGap", 3 },
                { "Single", 4 },
                { "single", 5 },
                { "Dot", 6 },
                { "DotDash", 7 },
                { "DotDotDash", 8 },
                { "DashLargeGap", 9 },
                { "Double", 10 },
                { "double", 11 },
                { "ThickThinSmallGap", 12 },
                { "thickThinSmallGap", 13 },
                { "ThinThickSmallGap", 14 },
                { "ThinThickThinSmallGap", 15 },
                { "ThinThickThinMediumGap", 16 },
                { "thinThickThinMediumGap", 17 },
                { "ThickThinMediumGap", 18 },
                { "thickThinMediumGap", 19 },
                { "ThinThickMediumGap", 20 },
                { "thinThickMediumGap", 21 },
                { "ThickThinLargeGap", 22 },
                { "ThinThickLargeGap", 23 },
                { "ThinThickThinLargeGap", 24 },
                { "Thick", 25 },
                { "Wave", 26 },
                { "DoubleWave", 27 },
                { "DashDotStroker", 28 },
                { "Engrave3D", 29 },
                { "Emboss3D", 30 },
                { "Outset", 31 },
                { "Inset", 32 },
                { "Cleared", 33 },
                { "None", 34 }
            };
        }
        int index;
        // Unknown names return None without any error, so a misspelled Val looks the same as an
        // explicit "None" to the caller.
        if (!LookupTables.ahry.TryGetValue(name, out index)) {
            return BorderStyle.None;
        }
        // Alias indices share a case. For example "double" has index 11 and falls into the case-10
        // branch to return Double, just as "Double" does.
        switch (index) {
            case 0:
                return BorderStyle.TwistedLines1;

            case 1:
            case 2:
                return BorderStyle.Triple;

            case 3:
                return BorderStyle.DashSmallGap;

            case 4:
            case 5:
                return BorderStyle.Single;

            case 6:
                return BorderStyle.Dot;

            case 7:
                return BorderStyle.DotDash;

            case 8:
                return BorderStyle.DotDotDash;

            case 9:
                return BorderStyle.DashLargeGap;

            case 10:
            case 11:
                return BorderStyle.Double;

            case 12:
            case 13:
                return BorderStyle.ThickThinSmallGap;

            case 14:
                return BorderStyle.ThinThickSmallGap;

            case 15:
                return BorderStyle.ThinThickThinSmallGap;

            case 16:
            case 17:
                return BorderStyle.ThinThickThinMediumGap;

            case 18:
            case 19:
                return BorderStyle.ThickThinMediumGap;

            case 20:
            case 21:
                return BorderStyle.ThinThickMediumGap;

            case 22:
                return BorderStyle.ThickThinLargeGap;

            case 23:
                return BorderStyle.ThinThickLargeGap;

            case 24:
                return BorderStyle.ThinThickThinLargeGap;

            case 25:
                return BorderStyle.Thick;

            case 26:
                return BorderStyle.Wave;

            case 27:
                return BorderStyle.DoubleWave;

            case 28:
                return BorderStyle.DashDotStroker;

            case 29:
                return BorderStyle.Engrave3D;

            case 30:
                return BorderStyle.Emboss3D;

            case 31:
                return BorderStyle.Outset;

            case 32:
                return BorderStyle.Inset;

            case 33:
                return BorderStyle.Cleared;

            case 34:
                return BorderStyle.None;
        }
        // Every index from 0 to 34 has a case above, so this return is reached only if the table
        // gains an index without a matching case.
        return BorderStyle.None;
    }

    /// <summary>
    /// Returns 20 when the border belongs to a CharacterFormat, a ParagraphFormat, or has no owner.
    /// One Borders level is skipped first, so a border inside a Borders collection is judged by
    /// that collection's owner. Any other owner gives 8. For example, Border under Borders under
    /// ParagraphFormat gives 20. A Borders collection with a null parent also gives 20.
    /// </summary>
    private int GetDefaultBorderSpacing(Border border) {
        FormatBase parentFormat = border.ParentFormat;
        if (parentFormat is CharacterFormat) {
            return 20;
        }
        if (parentFormat is Borders) {
            parentFormat = parentFormat.ParentFormat;
        }
        if (parentFormat == null) {
            return 20;
        }
        if (parentFormat is ParagraphFormat) {
            return 20;
        }
        return 8;
    }

    /// <summary>
    /// Both attributes are read up front. Val only changes TextureStyle, and Color only changes
    /// TextBackgroundColor, so an element carrying just one of them leaves the other property as it
    /// was.
    /// </summary>
    private void ReadCharacterShading(XmlReader reader, CharacterFormat format) {
        string attribute = reader.GetAttribute("Val", this.attributeNames["Val"]);
        string str2 = reader.GetAttribute("Color", this.attributeNames["Color"]);
        if (attribute != null) {
            format.TextureStyle = this.ParseTextureStyle(attribute);
        }
        // With no Color attribute, the background color is left unchanged rather than reset.
        if (str2 == null) {
            return;
        }
        // The comparison is case-sensitive. "Auto" clears the background to Color.Empty, while
        // "auto" would be passed to ParseColor.
        if (str2 == "Auto") {
            format.TextBackgroundColor = Color.Empty;
        }
        else {
            format.TextBackgroundColor = this.ParseColor(str2);
        }
    }

    /// <summary>
    /// Null or unrecognized names map to TextureNone. Each of the 36 table entries has exactly one
    /// spelling and maps one-to-one to a TextureStyle value, with no aliases as in the border
    /// table.
    /// </summary>
    private TextureStyle ParseTextureStyle(string name) {
        if (name == null) {
            return TextureStyle.TextureNone;
        }
        // The table is built once on first use and kept in LookupTables for later calls.
        if (LookupTables.ahrz == null) {
            LookupTables.ahrz = new Dictionary<string, int>(36) { 
                { "Texture5Percent", 0 },
                { "Texture10Percent", 1 },
                { "Texture12Pt5Percent", 2 },
                { "Texture15Percent", 3 },
                { "Texture20Percent", 4 },
                { "Texture25Percent", 5 },
                { "Texture30Percent", 6 },
                { "Texture35Percent", 7 },
                { "Texture37Pt5Percent", 8 },
                { "Texture40Percent", 9 },
                { "Texture45Percent", 10 },
                { "Texture50Percent", 11 },
                { "Texture55Percent", 12 },
                { "Texture60Percent", 13 },
                { "Texture62Pt5Percent", 14 },
                { "Texture65Percent", 15 },
                { "Texture70Percent", 16 },
                { "Texture75Percent", 17 },
                { "Texture80Percent", 18 },
                { "Texture85Percent", 19 },
                { "Texture87Pt5Percent", 20 },
                { "Texture90Percent", 21 },
                { "Texture95Percent", 22 },
                { "TextureCross", 23 },
                { "TextureDarkCross", 24 },
                { "TextureDarkDiagonalCross", 25 },
                { "TextureDarkDiagonalDown", 26 },
                { "TextureDarkDiagonalUp", 27 },
                { "TextureDarkHorizontal", 28 },
                { "TextureDarkVertical", 29 },
                { "TextureDiagonalCross", 30 },
                { "TextureDiagonalDown", 31 },
                { "TextureDiagonalUp", 32 },
                { "TextureHorizontal", 33 },
                { "TextureSolid", 34 },
                { "TextureVertical", 35 }
            };
        }
        int index;
        // A name missing from the table, including any differently cased spelling, returns
        // TextureNone.
        if (!LookupTables.ahrz.TryGetValue(name, out index)) {
            return TextureStyle.TextureNone;
        }
        switch (index) {
            case 0:
                return TextureStyle.Texture5Percent;

            case 1:
                return TextureStyle.Texture10Percent;

            case 2:
                return TextureStyle.Texture12Pt5Percent;

            case 3:
                return TextureStyle.Texture15Percent;

            case 4:
                return TextureStyle.Texture20Percent;

            case 5:
                return TextureStyle.Texture25Percent;

            case 6:
                return TextureStyle.Texture30Percent;

            case 7:
                return TextureStyle.Texture35Percent;

            case 8:
                return TextureStyle.Texture37Pt5Percent;

            case 9:
                return TextureStyle.Texture40Percent;

            case 10:
                return TextureStyle.Texture45Percent;

            case 11:
                return TextureStyle.Texture50Percent;

            case 12:
                return TextureStyle.Texture55Percent;

            case 13:
                return TextureStyle.Texture60Percent;

            case 14:
                return TextureStyle.Texture62Pt5Percent;

            case 15:
                return TextureStyle.Texture65Percent;

            case 16:
                return TextureStyle.Texture70Percent;

            case 17:
                return TextureStyle.Texture75Percent;

            case 18:
                return TextureStyle.Texture80Percent;

            case 19:
                return TextureStyle.Texture85Percent;

            case 20:
                return TextureStyle.Texture87Pt5Percent;

            case 21:
                return TextureStyle.Texture90Percent;

            case 22:
                return TextureStyle.Texture95Percent;

            case 23:
                return TextureStyle.TextureCross;

            case 24:
                return TextureStyle.TextureDarkCross;

            case 25:
                return TextureStyle.TextureDarkDiagonalCross;

            case 26:
                return TextureStyle.TextureDarkDiagonalDown;

            case 27:
                return TextureStyle.TextureDarkDiagonalUp;

            case 28:
                return TextureStyle.TextureDarkHorizontal;

            case 29:
                return TextureStyle.TextureDarkVertical;

            case 30:
                return TextureStyle.TextureDiagonalCross;

            case 31:
                return TextureStyle.TextureDiagonalDown;

            case 32:
                return TextureStyle.TextureDiagonalUp;

            case 33:
                return TextureStyle.TextureHorizontal;

            case 34:
                return TextureStyle.TextureSolid;

            case 35:
                return TextureStyle.TextureVertical;
        }
        // Indices 0 through 35 all have cases, so this line only runs for an index that has no
        // case.
        return TextureStyle.TextureNone;
    }
}
