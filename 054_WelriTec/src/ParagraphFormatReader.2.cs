/// <summary>
/// Reads paragraph formatting from the builder's AttributeReader into a ParagraphFormat, with
/// unmatched names passed on as character formatting. ApplyParagraphProperties is the entry point.
/// It looks up each element name in a dictionary built on first use and cached in a static
/// LookupTables field, then either stores the value under a numeric SetAttr key or hands the
/// element to a helper. The helpers cover frame and drop-cap settings, indents and line spacing,
/// spacing before and after, tabs, borders and list membership, and each one loops on the same
/// reader until it reports no more input. Because the lookup dictionaries are static, the first
/// call fills them and every later call reuses them.
/// </summary>
internal class ParagraphFormatReader {
    private ParagraphFormatReader() {
    }
    /// <summary>
    /// Walks the elements for one paragraph's properties and applies each to format, or to
    /// charFormat through CharacterFormatHelper when the name is not a paragraph property. Returns
    /// true only if the element handled by case 32 was seen; that case attaches the builder's
    /// current paragraph through ParagraphRunHelper.abtq.
    /// </summary>
    internal static bool ApplyParagraphProperties(DocumentBuilder builder, WelriTec.Formatting.ParagraphFormat format, WelriTec.Formatting.CharacterFormat charFormat) {
        bool paragraphMarkRead = false;
        // The helpers below receive this same reader or fetch it again from the builder, so all of
        // them advance one shared position in the input.
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jgy(WelriTec.BookmarkStart.b("", 15))) {
            string name = reader.jgq();
            // The table is built only when the first non-null name arrives and then persists in
            // LookupTables for all later calls. A null name skips building, and the check on the
            // next step short-circuits before the dictionary is touched.
            if (name != null && LookupTables.ahzs == null) {
                LookupTables.ahzs = new System.Collections.Generic.Dictionary<string, int>(36){
                        { WelriTec.BookmarkStart.b("", 15), 0 },
                        { WelriTec.BookmarkStart.b("", 15), 1 },
                        { WelriTec.BookmarkStart.b("", 15), 2 },
                        { WelriTec.BookmarkStart.b("", 15), 3 },
                        { WelriTec.BookmarkStart.b("", 15), 4 },
                        { WelriTec.BookmarkStart.b("", 15), 5 },
                        { WelriTec.BookmarkStart.b("", 15), 6 },
                        { WelriTec.BookmarkStart.b("", 15), 7 },
                        { WelriTec.BookmarkStart.b("", 15), 8 },
                        { WelriTec.BookmarkStart.b("", 15), 9 },
                        { WelriTec.BookmarkStart.b("", 15), 10 },
                        { WelriTec.BookmarkStart.b("", 15), 11 },
                        { WelriTec.BookmarkStart.b("", 15), 12 },
                        { WelriTec.BookmarkStart.b("", 15), 13 },
                        { WelriTec.BookmarkStart.b("", 15), 14 },
                        { WelriTec.BookmarkStart.b("", 15), 15 },
                        { WelriTec.BookmarkStart.b("", 15), 16 },
                        { WelriTec.BookmarkStart.b("", 15), 17 },
                        { WelriTec.BookmarkStart.b("", 15), 18 },
                        { WelriTec.BookmarkStart.b("", 15), 19 },
                        { WelriTec.BookmarkStart.b("", 15), 20 },
                        { WelriTec.BookmarkStart.b("", 15), 21 },
                        { WelriTec.BookmarkStart.b("", 15), 22 },
                        { WelriTec.BookmarkStart.b("", 15), 23 },
                        { WelriTec.BookmarkStart.b("", 15), 24 },
                        { WelriTec.BookmarkStart.b("", 15), 25 },
                        { WelriTec.BookmarkStart.b("", 15), 26 },
                        { WelriTec.BookmarkStart.b("", 15), 27 },
                        { WelriTec.BookmarkStart.b("", 15), 28 },
                        { WelriTec.BookmarkStart.b("", 15), 29 },
                        { WelriTec.BookmarkStart.b("", 15), 30 },
                        { WelriTec.BookmarkStart.b("", 15), 31 },
                        { WelriTec.BookmarkStart.b("", 15), 32 },
                        { WelriTec.BookmarkStart.b("", 15), 33 },
                        { WelriTec.BookmarkStart.b("", 15), 34 },
                        { WelriTec.BookmarkStart.b("", 15), 35 }
                    };
            }
            int index;
            // Null or unknown names are not dropped; they go to the character-format handler, so
            // one element can carry paragraph and character properties mixed together.
            if (name == null || !LookupTables.ahzs.TryGetValue(name, out index)) {
                CharacterFormatHelper.rxm(builder, charFormat);
                continue;
            }
            switch (index) {
                default: {
                        CharacterFormatHelper.rxm(builder, charFormat);
                        break;
                    }
                case 0: {
                        // The style reference is resolved twice. nwg turns the raw name into an
                        // index that is stored under key 1000 at once. If the owner is a Paragraph
                        // whose document knows the trimmed name, key 1000 is then overwritten with
                        // the found style's Istd.
                        string styleName = reader.jjd();
                        int styleIndex = builder.nwg(styleName, 0);
                        format.SetAttr(1000, styleIndex);
                        if (!string.IsNullOrEmpty(styleName)) {
                            // Trimming happens after nwg has already seen the untrimmed name, so
                            // only the StyleNameIds lookup uses the trimmed form.
                            styleName = styleName.Trim();
                            if (format.OwnerBase is WelriTec.Documents.Paragraph && format.OwnerBase.Document.StyleNameIds.ContainsKey(styleName)) {
                                WelriTec.Interface.IParagraphStyle style = format.OwnerBase.Document.Styles.FindByName(format.OwnerBase.Document.StyleNameIds[styleName], WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
                                if (style != null) {
                                    // When builder.nwa is set, the style's paragraph format
                                    // becomes the base of this format. Otherwise the style is
                                    // applied to the owning paragraph through admy.
                                    if (builder.nwa)
                                        format.ApplyBase(style.ParagraphFormat);
                                    else
                                        (format.OwnerBase as WelriTec.Documents.Paragraph).admy(style);
                                    format.SetAttr(1000, (style as WelriTec.Documents.Style).Istd);
                                }
                            }
                        }
                        break;
                    }
                case 1: {
                        format.SetAttr(1050, reader.jjg());
                        break;
                    }
                case 2: {
                        format.SetAttr(1040, reader.jjg());
                        break;
                    }
                case 3: {
                        format.SetAttr(1060, reader.jjg());
                        break;
                    }
                case 4: {
                        // Frame attributes are read by ApplyFrameProperties from the same reader,
                        // which leaves it positioned after them before the loop here continues.
                        ApplyFrameProperties(reader, format);
                        break;
                    }
                case 5: {
                        format.SetAttr(1470, reader.jjg());
                        break;
                    }
                case 6:
                case 7: {
                        // ApplyListProperties takes the builder rather than the reader because it
                        // fetches the reader itself and also needs the builder's list maps.
                        ApplyListProperties(builder, format);
                        break;
                    }
                case 8:
                case 9: {
                        format.SetAttr(1130, reader.jjg());
                        break;
                    }
                case 10: {
                        ApplyBorderProperties(reader, format);
                        break;
                    }
                case 11: {
                        format.SetAttr(1460, reader.jjj());
                        break;
                    }
                case 12: {
                        ApplyTabProperties(reader, format);
                        break;
                    }
                case 13: {
                        format.SetAttr(1410, reader.jjg());
                        break;
                    }
                case 14: {
                        format.SetAttr(1070, reader.jjg());
                        break;
                    }
                case 15: {
                        format.SetAttr(1080, reader.jjg());
                        break;
                    }
                case 16: {
                        format.SetAttr(1090, reader.jjg());
                        break;
                    }
                case 17: {
                        format.SetAttr(1100, reader.jjg());
                        break;
                    }
                case 18: {
                        format.SetAttr(1240, reader.jjg());
                        break;
                    }
                case 19: {
                        format.SetAttr(1250, reader.jjg());
                        break;
                    }
                case 20: {
                        format.SetAttr(1560, reader.jjg());
                        break;
                    }
                case 21: {
                        format.SetAttr(1270, reader.jjg());
                        break;
                    }
                case 22: {
                        format.SetAttr(1260, reader.jjg());
                        break;
                    }
                case 23: {
                        ApplyLineSpacingProperties(reader, format);
                        break;
                    }
                case 24: {
                        ApplySpacingProperties(reader, format);
                        break;
                    }
                case 25: {
                        format.SetAttr(1022, reader.jjg());
                        break;
                    }
                case 26: {
                        format.SetAttr(1660, reader.jjg());
                        break;
                    }
                case 27: {
                        // Alignment, direction and text alignment all parse a string read with
                        // jjd. Case 27 passes false as the second argument to
                        // ParseHorizontalAlignment.
                        format.SetAttr(1020, EnumStringConverter.ParseHorizontalAlignment(reader.jjd(), false));
                        break;
                    }
                case 28: {
                        format.SetAttr(1480, DirectionConverter.jpy(reader.jjd()));
                        break;
                    }
                case 29: {
                        format.SetAttr(1510, EnumStringConverter.ParseTextAlignment(reader.jjd()));
                        break;
                    }
                case 30: {
                        // Values outside 0..9 fall back to Body. For example 3 becomes
                        // OutlineLevel 3, while -1 or 10 become Body. The result is stored as a
                        // byte under key 1280.
                        int level = reader.jje();
                        WelriTec.OutlineLevel outlineLevel = (level < 0 || level > 9) ? WelriTec.OutlineLevel.Body : (WelriTec.OutlineLevel)level;
                        format.SetAttr(1280, (byte)outlineLevel);
                        break;
                    }
                case 31: {
                        // This case uses rxl, not the rxm fallback, so this recognised name gets
                        // different character handling from unknown names.
                        CharacterFormatHelper.rxl(builder, charFormat);
                        break;
                    }
                case 32: {
                        // The builder's current node is cast to Paragraph without a type check, so
                        // this case expects a paragraph to be the current node. Setting
                        // paragraphMarkRead makes the method return true.
                        WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)builder.__n785f3ec7eb32f30b90cd0fcf();
                        ParagraphRunHelper.abtq(builder, paragraph.adoe());
                        paragraphMarkRead = true;
                        break;
                    }
                case 33: {
                        break;
                    }
                case 34: {
                        // Cell layout is handed to CellLayoutApplier together with both formats.
                        CellLayoutApplier.ltb(builder, format, charFormat);
                        break;
                    }
                case 35: {
                        format.SetAttr(1145, reader.jjg());
                        break;
                    }
            }
        }
        return paragraphMarkRead;
    }

    /// <summary>
    /// Reads frame and drop-cap attributes from the current element into format, choosing the
    /// property by each attribute name's index in a cached table. Unknown names are skipped without
    /// reading a value. Measurements from jjz are narrowed to short before they are assigned.
    /// </summary>
    internal static void ApplyFrameProperties(AttributeReader reader, WelriTec.Formatting.ParagraphFormat format) {
        while (reader.jhb()) {
            string name = reader.jgq();
            if (name == null) continue;
            if (LookupTables.ahzt == null) {
                // Cached in LookupTables after the first call, so the name-to-index mapping is
                // shared by all readers.
                LookupTables.ahzt = new System.Collections.Generic.Dictionary<string, int>(24){
                        { "position", 0 },
                        { "x", 1 },
                        { "y-position", 2 },
                        { "y", 3 },
                        { "drop-lines", 4 },
                        { "drop-cap", 5 },
                        { "align", 6 },
                        { "xalign", 7 },
                        { "wrap", 8 },
                        { "type", 9 },
                        { "h-anchor", 10 },
                        { "hanchor", 11 },
                        { "x-anchor", 12 },
                        { "width", 13 },
                        { "w", 14 },
                        { "v-anchor", 15 },
                        { "vanchor", 16 },
                        { "y-anchor", 17 },
                        { "h-rule", 18 },
                        { "hrule", 19 },
                        { "height", 20 },
                        { "h", 21 },
                        { "lines", 22 },
                        { "space", 23 }
                    };
            }
            int index;
            if (!LookupTables.ahzt.TryGetValue(name, out index)) continue;
            switch (index) {
                default: {
                        break;
                    }
                case 0:
                case 1: {
                        // Names with indexes 0 and 1 both set DropCapPosition from the string
                        // value. Where two names share a case they are aliases for the same
                        // property.
                        format.DropCapPosition = EnumStringConverter.ParseToggleState(reader.jgs());
                        break;
                    }
                case 2: {
                        format.DropCapLinesToDrop = reader.jgt();
                        break;
                    }
                case 3: {
                        // The (short) cast narrows whatever jjz returns. The frame size, distance
                        // and X/Y cases below all do the same.
                        format.FrameWidth = (short)reader.jjz();
                        break;
                    }
                case 4: {
                        format.FrameHeight = (short)reader.jjz();
                        break;
                    }
                case 5:
                case 6: {
                        format.FrameVerticalDistanceFromText = (short)reader.jjz();
                        break;
                    }
                case 7:
                case 8: {
                        format.FrameHorizontalDistanceFromText = (short)reader.jjz();
                        break;
                    }
                case 9: {
                        format.FrameWrapType = EnumStringConverter.ParsePatternStyle(reader.jgs());
                        break;
                    }
                case 10:
                case 11: {
                        string horizontalAnchor = reader.jgs();
                        // An empty or null anchor string leaves the frame anchor unchanged instead
                        // of passing it to the parser.
                        if (horizontalAnchor != null && horizontalAnchor != "")
                            format.Frame.nbx(EnumStringConverter.ParseFrameHorzAnchor(horizontalAnchor));
                        break;
                    }
                case 12:
                case 13: {
                        string verticalAnchor = reader.jgs();
                        // The same empty-string guard as the horizontal anchor, but parsed with
                        // ParseFrameVertAnchor and still passed to Frame.nbx.
                        if (verticalAnchor != null && verticalAnchor != "")
                            format.Frame.nbx(EnumStringConverter.ParseFrameVertAnchor(verticalAnchor));
                        break;
                    }
                case 14: {
                        format.FrameX = (short)reader.jjz();
                        break;
                    }
                case 15: {
                        format.FrameY = (short)reader.jjz();
                        break;
                    }
                case 16:
                case 17: {
                        WelriTec.HorizontalPosition horizontalPosition = EnumStringConverter.ParseHorizontalPosition(reader.jgs());
                        // A parse result of None is normally taken as no value and ignored. It is
                        // stored only when the raw string, lowercased, equals the string returned
                        // by BookmarkStart.b, so an explicit None can be told apart from one that
                        // failed to parse. jgs is called a second time here to get that raw text.
                        if (horizontalPosition != WelriTec.HorizontalPosition.None || reader.jgs().ToLower() == WelriTec.BookmarkStart.b("", 7))
                            format.FrameHorizontalPosition = horizontalPosition;
                        break;
                    }
                case 18:
                case 19: {
                        WelriTec.VerticalPosition verticalPosition = EnumStringConverter.ParseVerticalPosition(reader.jgs());
                        // The vertical counterpart of the rule above, again comparing the
                        // lowercased raw string with the string returned by BookmarkStart.b.
                        if (verticalPosition != WelriTec.VerticalPosition.None || reader.jgs().ToLower() == WelriTec.BookmarkStart.b("", 7))
                            format.FrameVerticalPosition = verticalPosition;
                        break;
                    }
                case 20:
                case 21: {
                        // The frame height rule is produced by ParseUnderlineStyle on the
                        // attribute string.
                        format.FrameHeightRule = EnumStringConverter.ParseUnderlineStyle(reader.jgs());
                        break;
                    }
                case 22: {
                        // Indexes 22 and 23 both write the jkb value to frame attribute 5, so if
                        // both appear, whichever comes last wins.
                        format.Frame.SetAttr(5, reader.jkb());
                        break;
                    }
                case 23: {
                        format.Frame.SetAttr(5, reader.jkb());
                        break;
                    }
            }
        }
        // After all attributes are read, if format.ajfu reports true for key 1420 but not for
        // 1430, key 1430 is given (ScanMode)1, so a frame with 1420 set always ends up with a 1430
        // value.
        if (format.ajfu(1420) && !format.ajfu(1430))
            format.SetAttr(1430, (ScanMode)1);
    }
    /// <summary>
    /// Reads spacing-before, spacing-after and line-height attributes into format. Each value is
    /// read with a factor argument: 20f for the plain forms and 100f for the line-unit forms. A
    /// result of float.MaxValue is treated as no value and skipped.
    /// </summary>
    internal static void ApplySpacingProperties(AttributeReader reader, WelriTec.Formatting.ParagraphFormat format) {
        while (reader.jhb()) {
            string name = reader.jgq();
            if (name == null) continue;
            if (LookupTables.ahzu == null) {
                // Names map to indexes in declaration order. The switch below groups those indexes
                // into the properties they set.
                LookupTables.ahzu = new global::System.Collections.Generic.Dictionary<string, int>(17){
                            { "before", 0 },
                            { "beforepara", 1 },
                            { "beforeauto", 2 },
                            { "after", 3 },
                            { "afterpara", 4 },
                            { "afterauto", 5 },
                            { "height", 6 },
                            { "heightptr", 7 },
                            { "heightpt", 8 },
                            { "line", 9 },
                            { "linepara", 10 },
                            { "lineauto", 11 },
                            { "lineptr", 12 },
                            { "lineatleastptr", 13 },
                            { "lineexactptr", 14 },
                            { "linept", 15 },
                            { "lineatleastpt", 16 }
                        };
            }
            int index;
            if (!LookupTables.ahzu.TryGetValue(name, out index)) continue;
            switch (index) {
                default: {
                        break;
                    }
                case 0:
                case 1: {
                        // The reader signals an absent or unreadable value with float.MaxValue, so
                        // only real values reach SetAttr.
                        float before = reader.__n5feceb66ffc86f38d952786c(20f);
                        if (before != float.MaxValue) format.SetAttr(1160, before);
                        break;
                    }
                case 2:
                case 3: {
                        float after = reader.__n5feceb66ffc86f38d952786c(20f);
                        if (after != float.MaxValue) format.SetAttr(1150, after);
                        break;
                    }
                case 4:
                case 5: {
                        // Indexes 4 and 5 store a positive value under key 1170, and index 6
                        // stores the negated value under the same key. The sign of key 1170
                        // therefore carries which kind of height it is.
                        float lineHeight = reader.__n5feceb66ffc86f38d952786c(20f);
                        if (lineHeight != float.MaxValue) format.SetAttr(1170, lineHeight);
                        break;
                    }
                case 6: {
                        float exactHeight = reader.__n5feceb66ffc86f38d952786c(20f);
                        // Example: a value of 12 is stored as -12 under key 1170, while the same
                        // 12 read by indexes 4 or 5 is stored as 12.
                        if (exactHeight != float.MaxValue) format.SetAttr(1170, -exactHeight);
                        break;
                    }
                case 7:
                case 8:
                case 9: {
                        // This group and the two after it pass 100f instead of 20f, so their
                        // values are read with a different factor from the ones above.
                        float lines = reader.__n5feceb66ffc86f38d952786c(100f);
                        if (lines != float.MaxValue) format.SetAttr(1165, lines);
                        break;
                    }
                case 10:
                case 11:
                case 12: {
                        float afterLines = reader.__n5feceb66ffc86f38d952786c(100f);
                        if (afterLines != float.MaxValue) format.SetAttr(1155, afterLines);
                        break;
                    }
                case 13:
                case 14: {
                        float beforeLines = reader.__n5feceb66ffc86f38d952786c(100f);
                        // Indexes 13 and 14 store the value positive under key 1175, and indexes
                        // 15 and 16 store it negated under the same key. A value of 2 therefore
                        // becomes 2 or -2 depending on which name carried it.
                        if (beforeLines != float.MaxValue) format.SetAttr(1175, beforeLines);
                        break;
                    }
                case 15:
                case 16: {
                        float negativeLines = reader.__n5feceb66ffc86f38d952786c(100f);
                        if (negativeLines != float.MaxValue) format.SetAttr(1175, -negativeLines);
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Despite the method's name, most of its cases set indent attributes (keys 1200 to 1230). Only
    /// indexes 10, 11 and 12 touch LineSpacing and LineSpacingRule. Values use the same 20f/100f
    /// factor and float.MaxValue convention as ApplySpacingProperties.
    /// </summary>
    internal static void ApplyLineSpacingProperties(AttributeReader reader, WelriTec.Formatting.ParagraphFormat format) {
        while (reader.jhb()) {
            string name = reader.jgq();
            if (name == null) continue;
            if (LookupTables.ahzv == null) {
                LookupTables.ahzv = new global::System.Collections.Generic.Dictionary<string, int>(13){
                            { "right", 0 },
                            { "leftindent", 1 },
                            { "rightindent", 2 },
                            { "first", 3 },
                            { "left", 4 },
                            { "indent", 5 },
                            { "hanging", 6 },
                            { "indentchars", 7 },
                            { "hangingchars", 8 },
                            { "rightchars", 9 },
                            { "leftchars", 10 },
                            { "firstchars", 11 },
                            { "atrule", 12 }
                        };
            }
            int index;
            if (!LookupTables.ahzv.TryGetValue(name, out index)) continue;
            switch (index) {
                default: {
                        break;
                    }
                case 0: {
                        float indent = reader.__n5feceb66ffc86f38d952786c(20f);
                        // Negative values are dropped for keys 1200 and 1220 through
                        // SetIfNonNegative, while the other indent keys accept any value.
                        if (indent != float.MaxValue) SetIfNonNegative(format, 1200, indent);
                        break;
                    }
                case 1:
                case 2: {
                        float indentChars = reader.__n5feceb66ffc86f38d952786c(100f);
                        if (indentChars != float.MaxValue) format.SetAttr(1205, indentChars);
                        break;
                    }
                case 3:
                case 4: {
                        // jkb is stored directly with no MaxValue check, unlike the cases that
                        // read through the factor method.
                        format.SetAttr(1210, reader.jkb());
                        break;
                    }
                case 5: {
                        float otherIndent = reader.__n5feceb66ffc86f38d952786c(20f);
                        if (otherIndent != float.MaxValue) SetIfNonNegative(format, 1220, otherIndent);
                        break;
                    }
                case 6:
                case 7: {
                        float otherChars = reader.__n5feceb66ffc86f38d952786c(100f);
                        if (otherChars != float.MaxValue) format.SetAttr(1225, otherChars);
                        break;
                    }
                case 8:
                case 9: {
                        format.SetAttr(1230, reader.jkb());
                        break;
                    }
                case 10: {
                        float spacing = reader.__n5feceb66ffc86f38d952786c(20f);
                        // The sign is discarded, so -240 and 240 both give a LineSpacing of 240.
                        if (spacing != float.MaxValue) format.LineSpacing = System.Math.Abs(spacing);
                        break;
                    }
                case 11:
                case 12: {
                        // Indexes 11 and 12 are aliases that both set LineSpacingRule from the
                        // string value.
                        format.LineSpacingRule = EnumStringConverter.ParseLineSpacingRule(reader.jgs());
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Sets key to value only when value is zero or more. For example -5 is ignored and 0 is
    /// stored.
    /// </summary>
    private static void SetIfNonNegative(WelriTec.Formatting.ParagraphFormat format, int key, float value) {
        if (value >= 0) format.SetAttr(key, value);
    }
    /// <summary>
    /// Reads tab stop elements into format.Tabs. Each element named "tab" is read attribute by
    /// attribute. Its justification and leader are collected first and then applied to the tab that
    /// its position attribute located or created.
    /// </summary>
    internal static void ApplyTabProperties(AttributeReader reader, WelriTec.Formatting.ParagraphFormat format) {
        WelriTec.Collections.TabCollection tabs = format.Tabs;
        // Elements other than "tab" are skipped without their attributes being consumed here.
        while (reader.jgy(WelriTec.BookmarkStart.b("", 9))) {
            string elementName = reader.jgq();
            if (elementName != "tab") continue;
            WelriTec.Tab tab = null;
            // Each tab element starts from Clear and NoLeader, so nothing carries over between
            // elements.
            WelriTec.Documents.TabJustification justification = WelriTec.Documents.TabJustification.Clear;
            WelriTec.Documents.TabLeader leader = WelriTec.Documents.TabLeader.NoLeader;
            while (reader.jhb()) {
                string attributeName = reader.jgq();
                if (attributeName == null) continue;
                if (attributeName == WelriTec.BookmarkStart.b("", 9)) {
                    reader.jgs();
                    justification = EnumStringConverter.ParseTabJustification(reader.jgs());
                } else if (attributeName == WelriTec.BookmarkStart.b("", 9)) {
                    leader = EnumStringConverter.ParseTabLeader(reader.jgs());
                } else if (attributeName == WelriTec.BookmarkStart.b("", 9)) {
                    // A position of float.MaxValue means no usable value. In that case no tab is
                    // located, and the justification and leader of this element are applied to
                    // nothing unless a later position attribute supplies a tab.
                    float position = reader.jka();
                    if (position == float.MaxValue) continue;
                    // Exact float equality decides reuse: an existing tab at the same position is
                    // updated instead of a duplicate being added.
                    foreach (WelriTec.Tab existing in tabs) {
                        if (existing.Position == position) {
                            tab = existing;
                            break;
                        }
                    }
                    if (tab == null) tab = tabs.AddTab();
                    // The choice uses the justification read so far, so it depends on the
                    // attribute order: if the position comes before the justification, the Clear
                    // branch is taken even when a justification follows.
                    if (justification != WelriTec.Documents.TabJustification.Clear) {
                        tab.Position = position;
                    } else {
                        // A Clear tab becomes a left tab whose DeletePosition holds the position
                        // multiplied by 20, with Position reset to 0. For example, a position of
                        // 36 gives DeletePosition 720 and Position 0.
                        tab.Justification = WelriTec.Documents.TabJustification.Left;
                        tab.DeletePosition = position * 20;
                        tab.Position = 0;
                    }
                }
            }
            if (tab != null) {
                // Clear is never written back as the justification, so a cleared tab keeps the
                // Left set above. The leader is always applied, including NoLeader.
                if (justification != WelriTec.Documents.TabJustification.Clear) tab.Justification = justification;
                tab.TabLeader = leader;
            }
        }
    }
    /// <summary>
    /// Reads border child elements, passing each recognised side name to reader.jji together with
    /// the matching Borders member (top, left, bottom, right, horizontal or vertical). Names that
    /// match none of them are ignored.
    /// </summary>
    internal static void ApplyBorderProperties(AttributeReader reader, WelriTec.Formatting.ParagraphFormat format) {
        while (reader.jgy(WelriTec.BookmarkStart.b("", 19))) {
            string side = reader.jgq();
            if (side == null) continue;
            if (side == WelriTec.BookmarkStart.b("", 19)) reader.jji(format.Borders.Top);
            else if (side == WelriTec.BookmarkStart.b("", 19)) reader.jji(format.Borders.Left);
            else if (side == WelriTec.BookmarkStart.b("", 19)) reader.jji(format.Borders.Bottom);
            else if (side == WelriTec.BookmarkStart.b("", 19)) reader.jji(format.Borders.Right);
            else if (side == WelriTec.BookmarkStart.b("", 19)) reader.jji(format.Borders.Horizontal);
            else if (side == WelriTec.BookmarkStart.b("", 19)) reader.jji(format.Borders.Vertical);
        }
        // Runs once after the loop, even when no border was read, so key 20 always ends up holding
        // the format's Borders object.
        format.SetAttr(20, format.Borders);
    }
    /// <summary>
    /// Reads list level and list id for a paragraph, paragraph style or table style definition, and
    /// applies them both as SetAttr keys and to the owner's ListFormat. The element name is
    /// captured before the loop so that the loop continues while reader.jgy(elementName) returns
    /// true.
    /// </summary>
    internal static void ApplyListProperties(DocumentBuilder builder, WelriTec.Formatting.ParagraphFormat format) {
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        string elementName = reader.jgq();
        WelriTec.Formatting.ListFormat listFormat = null;
        if (format.OwnerBase is WelriTec.Documents.Paragraph) {
            // When builder.nwa is set, the list format comes from the owner's FormatRevision via
            // abvj, not from the live ListFormat. For any other kind of owner, listFormat stays
            // null.
            if (builder.nwa) listFormat = (format.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.FormatRevision.abvj() as WelriTec.Formatting.ListFormat;
            else listFormat = (format.OwnerBase as WelriTec.Documents.Paragraph).ListFormat;
        } else if (format.OwnerBase is WelriTec.Documents.ParagraphStyle) {
            if (builder.nwa) listFormat = (format.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat.FormatRevision.abvj() as WelriTec.Formatting.ListFormat;
            else listFormat = (format.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat;
        } else if (format.OwnerBase is TableStyleDefinition) {
            listFormat = (format.OwnerBase as TableStyleDefinition).ListFormat();
        }
        while (reader.jgy(elementName)) {
            string name = reader.jgq();
            // Null and unknown names call the argument-less reader.jgy() before continuing, unlike
            // the other loops, which simply skip them.
            if (name == null) {
                reader.jgy();
                continue;
            }
            if (LookupTables.ahzw == null) {
                LookupTables.ahzw = new System.Collections.Generic.Dictionary<string, int>(8){
                        { WelriTec.BookmarkStart.b("", 5), 0 },
                        { WelriTec.BookmarkStart.b("", 5), 1 },
                        { WelriTec.BookmarkStart.b("", 5), 2 },
                        { WelriTec.BookmarkStart.b("", 5), 3 },
                        { WelriTec.BookmarkStart.b("", 5), 4 },
                        { WelriTec.BookmarkStart.b("", 5), 5 },
                        { WelriTec.BookmarkStart.b("", 5), 6 },
                        { WelriTec.BookmarkStart.b("", 5), 7 }
                    };
            }
            int index;
            if (!LookupTables.ahzw.TryGetValue(name, out index)) {
                reader.jgy();
                continue;
            }
            switch (index) {
                default: {
                        reader.jgy();
                        break;
                    }
                case 0: {
                        // Negative levels are wrapped by adding 256 and then clamped to 8. For
                        // example -1 becomes 255 and then 8, 5 stays 5, and 12 becomes 8. The same
                        // level is written to key 1110 and to ListLevelNumber.
                        int level = reader.jje();
                        if (level < 0)
                            level = 256 + level;
                        if (level > 8)
                            level = 8;
                        format.SetAttr(1110, (byte)level);
                        listFormat.ListLevelNumber = level;
                        break;
                    }
                case 1:
                case 2: {
                        // The numeric id is turned into a string key for the builder's id-to-style
                        // map, while the integer itself goes to key 1120 and to the nwo lookup. An
                        // id of 7, for example, is looked up as "7".
                        int listId = reader.jje();
                        string listKey = listId.ToString();
                        format.SetAttr(1120, listId);
                        // An id of 0 marks the list as empty and skips every style lookup.
                        if (listId == 0) {
                            listFormat.IsEmptyList = true;
                        } else if (builder.__n9400f1b21cb527d7fa3d3eab().ContainsKey(listKey)) {
                            string styleName = builder.__n9400f1b21cb527d7fa3d3eab()[listKey];
                            WelriTec.Documents.ListStyle listStyle = builder.__n5feceb66ffc86f38d952786c().ListStyles.FindByName(styleName);
                            // If the mapped list style has a base style name that is itself a key
                            // in the map, two further lookups follow the chain. styleName is
                            // replaced only when the second lookup also succeeds.
                            if (builder.__n9400f1b21cb527d7fa3d3eab() != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty
                                && builder.__n9400f1b21cb527d7fa3d3eab().ContainsKey(listStyle.BaseListStyleName)) {
                                string baseKey = builder.__n9400f1b21cb527d7fa3d3eab()[listStyle.BaseListStyleName];
                                if (builder.__n9400f1b21cb527d7fa3d3eab().ContainsKey(baseKey))
                                    styleName = builder.__n9400f1b21cb527d7fa3d3eab()[baseKey];
                            }
                            // The resolved style name is applied first. LFOStyleName is then set
                            // from nwo when it holds the id, and finally the style mapped directly
                            // from listKey is applied again, so that direct mapping is the last
                            // one ApplyStyle sees.
                            if (styleName != null) listFormat.ApplyStyle(styleName);
                            if (builder.nwo().ContainsKey(listId))
                                listFormat.LFOStyleName = builder.nwo()[listId].ToString();
                            listFormat.ApplyStyle(builder.__n9400f1b21cb527d7fa3d3eab()[listKey].ToString());
                        }
                        break;
                    }
                case 3:
                case 4:
                case 5:
                case 6:
                // Indexes 3 to 7 are recognised but consume nothing and change nothing.
                case 7: {
                        break;
                    }
            }
        }
    }
}
