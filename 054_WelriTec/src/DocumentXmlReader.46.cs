internal partial class DocumentXmlReader : System.IDisposable {
    /// <summary>
    /// Maps a border style name to a BorderStyle value in two steps: a shared dictionary turns the
    /// name into an index from 0 to 31, and the switch below turns that index into the enum member.
    /// A null or unrecognised name yields BorderStyle.None rather than an exception.
    /// </summary>
    private WelriTec.Documents.BorderStyle ParseBorderStyle(string A_0) {
        int key = 5;
        string name = A_0;
        // A null name returns None before the table is touched, because Dictionary.TryGetValue
        // throws on a null key.
        if (name == null) {
            return WelriTec.Documents.BorderStyle.None;
        }
        // The name table is built on the first call only and then kept in the static
        // LookupTables.vyw, so later calls in any reader instance reuse it.
        if (LookupTables.vyw == null) {
            // Capacity 32 matches the 32 entries added below, so the dictionary does not resize
            // while it is filled.
            System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(32);
            // Every name is decoded with the same key, and indices run 0 to 31 in order.
            // Dictionary.Add throws if two decoded names are equal, so the names must stay
            // distinct.
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 0);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 1);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 2);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 3);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 4);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 5);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 6);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 7);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 8);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 9);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 10);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 11);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 12);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 13);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 14);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 15);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 16);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 17);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 18);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 19);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 20);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 21);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 22);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 23);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 24);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 25);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 26);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 27);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 28);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 29);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 30);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 31);
            // The table is published only after all 32 entries are added. If an Add throws, vyw
            // stays null and the next call rebuilds it from the start.
            LookupTables.vyw = map;
        }
        int index;
        // Lookup uses the dictionary's default ordinal, case-sensitive comparer. A name differing
        // only in letter case is a miss and returns None.
        if (!LookupTables.vyw.TryGetValue(name, out index)) {
            return WelriTec.Documents.BorderStyle.None;
        }
        // Each index matches the position of its name in the table above. For example, the fourth
        // name added has index 3 and yields Single. Reordering either list without the other
        // silently changes the results.
        switch (index) {
        case 0:
            return WelriTec.Documents.BorderStyle.TwistedLines1;
        case 1:
            return WelriTec.Documents.BorderStyle.Triple;
        case 2:
            return WelriTec.Documents.BorderStyle.DashSmallGap;
        case 3:
            return WelriTec.Documents.BorderStyle.Single;
        case 4:
            return WelriTec.Documents.BorderStyle.Dot;
        case 5:
            return WelriTec.Documents.BorderStyle.DotDash;
        case 6:
            return WelriTec.Documents.BorderStyle.DotDotDash;
        case 7:
            return WelriTec.Documents.BorderStyle.DashLargeGap;
        case 8:
            return WelriTec.Documents.BorderStyle.Double;
        // Indices 9 and 10 are two different names that both map to ThinThinSmallGap. Indices
        // 13/14, 15/16 and 17/18 below are paired the same way.
        case 9:
        case 10:
            return WelriTec.Documents.BorderStyle.ThinThinSmallGap;
        case 11:
            return WelriTec.Documents.BorderStyle.ThinThickSmallGap;
        case 12:
            return WelriTec.Documents.BorderStyle.ThinThickThinSmallGap;
        case 13:
        case 14:
            return WelriTec.Documents.BorderStyle.ThickThickThinMediumGap;
        case 15:
        case 16:
            return WelriTec.Documents.BorderStyle.ThickThinMediumGap;
        case 17:
        case 18:
            return WelriTec.Documents.BorderStyle.ThinThickMediumGap;
        case 19:
            return WelriTec.Documents.BorderStyle.ThickThinLargeGap;
        case 20:
            return WelriTec.Documents.BorderStyle.ThinThickLargeGap;
        case 21:
            return WelriTec.Documents.BorderStyle.ThinThickThinLargeGap;
        case 22:
            return WelriTec.Documents.BorderStyle.Thick;
        case 23:
            return WelriTec.Documents.BorderStyle.Wave;
        case 24:
            return WelriTec.Documents.BorderStyle.DoubleWave;
        case 25:
            return WelriTec.Documents.BorderStyle.DashDotStroker;
        case 26:
            return WelriTec.Documents.BorderStyle.Engrave3D;
        case 27:
            return WelriTec.Documents.BorderStyle.Emboss3D;
        case 28:
            return WelriTec.Documents.BorderStyle.Outset;
        case 29:
            return WelriTec.Documents.BorderStyle.Inset;
        case 30:
            return WelriTec.Documents.BorderStyle.Cleared;
        // Index 31 is an explicit name for None, so it gives the same result as an unknown name.
        case 31:
            return WelriTec.Documents.BorderStyle.None;
        }
        // Reached only for an index outside 0 to 31, which the table never holds.
        return WelriTec.Documents.BorderStyle.None;
    }
    /// <summary>
    /// Classifies which kind of format owns a border and returns 20 or 8; callers depend on these
    /// two exact numbers. The border must not be null, since its ParentFormat is read at once.
    /// </summary>
    private int GetBorderOwnerKind(WelriTec.Formatting.Border A_0) {
        WelriTec.Formatting.FormatBase parent = A_0.ParentFormat;
        // A border attached directly to character formatting counts as kind 20.
        if (parent is WelriTec.Formatting.CharacterFormat) {
            return 20;
        }
        // When the parent is a Borders container, the check moves up exactly one level to that
        // container's owner. A deeper chain is not walked.
        if (parent is WelriTec.Documents.Borders) {
            parent = parent.ParentFormat;
        }
        // A missing owner or a paragraph owner gives 20. For example, Border → Borders →
        // ParagraphFormat returns 20.
        if (parent == null || parent is WelriTec.Formatting.ParagraphFormat) {
            return 20;
        }
        // Any other owner, such as Border → Borders → some non-paragraph format, gives 8.
        return 8;
    }
    /// <summary>
    /// Reads a shading element's color and pattern attributes from the reader's current element and
    /// applies them to the character format. The reader's position is not moved.
    /// </summary>
    private void ReadShading(System.Xml.XmlReader A_0, WelriTec.Formatting.CharacterFormat A_1) {
        int key = 8;
        // XmlReader.GetAttribute(localName, namespaceURI) returns null when the attribute is
        // absent, and each null is handled separately below.
        string color = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        string pattern = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // The pattern is applied before the color checks so that the early returns for a missing
        // or special color never skip it.
        if (pattern != null) {
            A_1.TextureStyle = ParseTextureStyle(pattern);
        }
        // Without a color attribute, TextBackgroundColor keeps whatever value it already had.
        if (color == null) {
            return;
        }
        // One reserved color value clears the background to Color.Empty instead of being passed to
        // ParseColor.
        if (color == Spire.CompoundFile.Doc.ClipboardData.b("", key)) {
            A_1.TextBackgroundColor = System.Drawing.Color.Empty;
            return;
        }
        // Any other color string is converted by ParseColor.
        A_1.TextBackgroundColor = ParseColor(color);
    }
    /// <summary>
    /// Maps a texture name to a TextureStyle in the same two steps as ParseBorderStyle, through the
    /// shared table in LookupTables.vyx. A null or unknown name yields TextureNone.
    /// </summary>
    private WelriTec.TextureStyle ParseTextureStyle(string A_0) {
        int key = 16;
        string name = A_0;
        if (name == null) {
            return WelriTec.TextureStyle.TextureNone;
        }
        // Built once on first use and cached statically. Capacity 36 matches the 36 entries, which
        // must decode to distinct strings or Add throws.
        if (LookupTables.vyx == null) {
            System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(36);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 0);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 1);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 2);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 3);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 4);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 5);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 6);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 7);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 8);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 9);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 10);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 11);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 12);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 13);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 14);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 15);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 16);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 17);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 18);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 19);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 20);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 21);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 22);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 23);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 24);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 25);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 26);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 27);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 28);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 29);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 30);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 31);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 32);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 33);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 34);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 35);
            // Assigned only after the table is complete, so a failed build leaves vyx null for a
            // retry.
            LookupTables.vyx = map;
        }
        int index;
        // Matching is exact and case-sensitive. No table entry maps to TextureNone, so TextureNone
        // comes only from null, a miss, or the fallback.
        if (!LookupTables.vyx.TryGetValue(name, out index)) {
            return WelriTec.TextureStyle.TextureNone;
        }
        // Indices 0 to 22 run through the percentage textures in ascending order. For example,
        // index 11 is Texture50Percent. Indices 23 to 35 are the patterned and solid styles.
        switch (index) {
        case 0:
            return WelriTec.TextureStyle.Texture5Percent;
        case 1:
            return WelriTec.TextureStyle.Texture10Percent;
        case 2:
            return WelriTec.TextureStyle.Texture12Pt5Percent;
        case 3:
            return WelriTec.TextureStyle.Texture15Percent;
        case 4:
            return WelriTec.TextureStyle.Texture20Percent;
        case 5:
            return WelriTec.TextureStyle.Texture25Percent;
        case 6:
            return WelriTec.TextureStyle.Texture30Percent;
        case 7:
            return WelriTec.TextureStyle.Texture35Percent;
        case 8:
            return WelriTec.TextureStyle.Texture37Pt5Percent;
        case 9:
            return WelriTec.TextureStyle.Texture40Percent;
        case 10:
            return WelriTec.TextureStyle.Texture45Percent;
        case 11:
            return WelriTec.TextureStyle.Texture50Percent;
        case 12:
            return WelriTec.TextureStyle.Texture55Percent;
        case 13:
            return WelriTec.TextureStyle.Texture60Percent;
        case 14:
            return WelriTec.TextureStyle.Texture62Pt5Percent;
        case 15:
            return WelriTec.TextureStyle.Texture65Percent;
        case 16:
            return WelriTec.TextureStyle.Texture70Percent;
        case 17:
            return WelriTec.TextureStyle.Texture75Percent;
        case 18:
            return WelriTec.TextureStyle.Texture80Percent;
        case 19:
            return WelriTec.TextureStyle.Texture85Percent;
        case 20:
            return WelriTec.TextureStyle.Texture87Pt5Percent;
        case 21:
            return WelriTec.TextureStyle.Texture90Percent;
        case 22:
            return WelriTec.TextureStyle.Texture95Percent;
        case 23:
            return WelriTec.TextureStyle.TextureCross;
        case 24:
            return WelriTec.TextureStyle.TextureDarkCross;
        case 25:
            return WelriTec.TextureStyle.TextureDarkDiagonalCross;
        case 26:
            return WelriTec.TextureStyle.TextureDarkDiagonalDown;
        case 27:
            return WelriTec.TextureStyle.TextureDarkDiagonalUp;
        case 28:
            return WelriTec.TextureStyle.TextureDarkHorizontal;
        case 29:
            return WelriTec.TextureStyle.TextureDarkVertical;
        case 30:
            return WelriTec.TextureStyle.TextureDiagonalCross;
        case 31:
            return WelriTec.TextureStyle.TextureDiagonalDown;
        case 32:
            return WelriTec.TextureStyle.TextureDiagonalUp;
        case 33:
            return WelriTec.TextureStyle.TextureHorizontal;
        case 34:
            return WelriTec.TextureStyle.TextureSolid;
        case 35:
            return WelriTec.TextureStyle.TextureVertical;
        }
        // Reached only for an index outside 0 to 35, which the table never holds.
        return WelriTec.TextureStyle.TextureNone;
    }
    /// <summary>
    /// Sets subscript, superscript or normal position from one attribute on the current element.
    /// </summary>
    private void ReadVerticalAlign(System.Xml.XmlReader A_0, WelriTec.Formatting.CharacterFormat A_1) {
        int key = 14;
        string value = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // With no attribute present, SubSuperScript is left unchanged.
        if (value == null) {
            return;
        }
        // Each comparison uses C# string equality, which is exact and case-sensitive. The first
        // matching value wins.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", key)) {
            A_1.SubSuperScript = WelriTec.Documents.SubSuperScript.SubScript;
            return;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", key)) {
            A_1.SubSuperScript = WelriTec.Documents.SubSuperScript.SuperScript;
            return;
        }
        // This value resets the format to None. A value matching none of the three leaves
        // SubSuperScript unchanged rather than resetting it.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", key)) {
            A_1.SubSuperScript = WelriTec.Documents.SubSuperScript.None;
        }
    }
}
