internal partial class ShapeSerializer {
        /// <summary>
        /// Walks every attribute of the element A_1 is on and turns each one into one or more
        /// properties on A_0. The attribute's local name is looked up in the shared
        /// LookupTables.FieldNames table to get an index from 0 to 32, and the switch sends the
        /// value to a helper that writes a fixed property id. Attributes with a null local name or
        /// a name missing from the table are skipped, so unknown attributes never stop the loop.
        /// </summary>
        private static void WriteFieldProperties(DrawingShape A_0, ShapeReader A_1)
        {
            string value, name;
            int index;
            while (A_1.MoveToNextAttribute())
            {
                // The value is read before the name check because almost every case passes this
                // string on; case 3 is the one case that reads through A_1.ReadValue() instead.
                value = A_1.Value();
                if (null == (name = A_1.LocalName())) {
                    continue;
                }
                // The name table is built on the first call and stored in LookupTables, so later
                // calls and later attributes reuse the same dictionary instead of building it
                // again.
                if (null == LookupTables.FieldNames) {
                    // Capacity 33 matches the 33 entries added below, which use indices 0 through
                    // 32.
                    System.Collections.Generic.Dictionary<string, int> names = new System.Collections.Generic.Dictionary<string, int>(33);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 0);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 1);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 2);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 3);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 4);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 5);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 6);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 7);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 8);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 9);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 10);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 11);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 12);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 13);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 14);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 15);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 16);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 17);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 18);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 19);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 20);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 21);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 22);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 23);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 24);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 25);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 26);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 27);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 28);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 29);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 30);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 31);
                    names.Add(WelriTec.BookmarkStart.b("", 2), 32);
                    LookupTables.FieldNames = names;
                }
                // A name that is not in the table falls through to the next attribute without
                // touching A_0.
                if (false == LookupTables.FieldNames.TryGetValue(name, out index)) {
                    continue;
                }
                // Indices 0 and 27 have no case and reach default, so those attributes are read
                // but have no effect. Property ids run 640 to 647, then 700 to 730, then 763 to
                // 767. For example, a name that maps to 12 passes the value to ApplyPairProperties
                // with ids 705 and 704, in that order.
                switch (index) {
                    case 1:
                        WriteOptionalText(A_0, 640, value);
                        break;
                    case 2:
                        WriteOptionalText(A_0, 641, value);
                        break;
                    case 3:
                        // Unlike the other cases, property 642 gets whatever A_1.ReadValue()
                        // returns rather than the raw attribute string held in value.
                        A_0.SetProperty(642, A_1.ReadValue());
                        break;
                    case 4:
                        WriteReferenceAttribute(A_0, 643, value);
                        break;
                    case 5:
                        WriteReferenceAttribute(A_0, 644, value);
                        break;
                    case 6:
                        WriteReferenceAttribute(A_0, 645, value);
                        break;
                    case 7:
                        A_0.SetProperty(646, ValueConverter.ParseFlag(value));
                        break;
                    case 8:
                        A_0.SetProperty(647, ColorConverter2.ParseColor(value));
                        break;
                    case 9:
                        WriteBoolAttribute(A_0, 700, value);
                        break;
                    case 10:
                        WriteBoolAttribute(A_0, 701, value);
                        break;
                    case 11:
                        WriteBoolAttribute(A_0, 703, value);
                        break;
                    case 12:
                        ApplyPairProperties(A_0, 705, 704, value);
                        break;
                    case 13:
                        // Cases 13, 23 and 25 use ApplyRangeProperties2, while case 18 uses
                        // ApplyRangeProperties; each passes three consecutive ids, such as 706,
                        // 707 and 708.
                        ApplyRangeProperties2(A_0, 706, 707, 708, value);
                        break;
                    case 14:
                        WriteOptionalText(A_0, 709, value);
                        break;
                    case 15:
                        // ApplyTripletProperties takes no id, so the property ids it writes are
                        // fixed inside that helper.
                        ApplyTripletProperties(A_0, value);
                        break;
                    case 16:
                        A_0.SetProperty(713, ValueConverter.ParseNumber(value));
                        break;
                    case 17:
                        WriteOptionalText(A_0, 714, value);
                        break;
                    case 18:
                        ApplyRangeProperties(A_0, 715, 716, 717, value);
                        break;
                    case 19:
                        ApplyPairProperties(A_0, 718, 719, value);
                        break;
                    case 20:
                        WriteOptionalText(A_0, 720, value);
                        break;
                    case 21:
                        WriteTextAttribute(A_0, 721, value);
                        break;
                    case 22:
                        WriteOptionalText(A_0, 722, value);
                        break;
                    case 23:
                        ApplyRangeProperties2(A_0, 723, 724, 725, value);
                        break;
                    case 24:
                        WriteOptionalText(A_0, 726, value);
                        break;
                    case 25:
                        ApplyRangeProperties2(A_0, 727, 728, 729, value);
                        break;
                    case 26:
                        WriteOptionalText(A_0, 730, value);
                        break;
                    case 28:
                        WriteBoolAttribute(A_0, 763, value);
                        break;
                    case 29:
                        WriteBoolAttribute(A_0, 764, value);
                        break;
                    case 30:
                        // Property 765 is only ever set to false, and only when the value equals
                        // this one string; any other value leaves 765 as it was.
                        if (value == WelriTec.BookmarkStart.b("", 2)) {
                            A_0.SetProperty(765, false);
                        }
                        break;
                    case 31:
                        WriteBoolAttribute(A_0, 766, value);
                        break;
                    case 32:
                        WriteBoolAttribute(A_0, 767, value);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Collects one FontSpec for each matching child element of the current element and stores
        /// them all as an array in property 342. Each child is moved to in turn; a child whose
        /// local name is null or differs from the expected name gets ResetState and is skipped.
        /// From a matching child, a single attribute is read and parsed with ParseFontSpec.
        /// Property 342 is always set, so with no usable children it holds an empty array rather
        /// than being left unset.
        /// </summary>
        private static void WriteFontList(DrawingShape A_0, ShapeReader A_1)
        {
            string valueAttr; string colName;
            FontSpec[] dtList;
            // An untyped ArrayList gathers the specs because their count is not known until the
            // children run out; only FontSpec values are added, so the typed ToArray at the end
            // succeeds.
            System.Collections.ArrayList tabsList;
            tabsList = new System.Collections.ArrayList();
            while (A_1.MoveToNextChild(WelriTec.BookmarkStart.b("\u0178\u00DD\u00C3\u0175\u0118\u00EF\u0173\u0165\u00C4\u0134\u00E4\u0125\u010E\u00CA\u011F\u010A\uE217\uE135\uE0D9\u0175\u00DE\u010A\u0113\u00EE\u0103\u0104\u00E1\u0118\u00E8\u012D\u010C\u00D3\u013F\u00EE\u010F\u0125\u00EC\u0105\u00DD\u00C3\u0135\u0118\u00E6\u011D\u0103\u0125\u00C3\u010B\u00C3", 10)))
            {
                if (null != (colName = A_1.LocalName())) {
                    if (colName != (WelriTec.BookmarkStart.b("\u0178\u00DD\u00C3\u0175\u0118\u00EF\u0173\u0165\u00C4\u0134\u00E4\u0125\u010E\u00CA\u011F\u010A\uE217\uE135\uE0D9\u0175\u00DE\u010A\u0113\u00EE\u0103\u0104\u00E1\u0118\u00E8\u012D\u010C\u00D3\u013F\u00EE\u010F\u0125\u00EC\u0105\u00DD\u00C3\u0175\u0118\u00E5\u012F\u00F7\u012F\u00C9\u00E8\u010F\u010A\u00CF\u00FD\u0113\u012D\u012C", 10))) {
                        // ResetState is called on each skipped child before the loop moves on, in
                        // both the wrong-name branch and the null-name branch.
                        A_1.ResetState();
                        continue;
                    }
                    valueAttr = A_1.GetAttribute(WelriTec.BookmarkStart.b("\u0178\u00DD\u00C3\u0135\u0118\u00EA", 10), "");
                    // A missing or empty attribute adds nothing, so the array can hold fewer
                    // entries than there are matching children.
                    if (StringHelper.IsNotEmpty(valueAttr)) {
                        tabsList.Add(ParseFontSpec(valueAttr));
                    }
                }
                else
                {
                    A_1.ResetState();
                    continue;
                }
            }
            dtList = (FontSpec[])(tabsList.ToArray(typeof(FontSpec)));
            A_0.SetProperty(342, dtList);
        }
        /// <summary>
        /// Splits a space-separated spec into up to four tokens. Token 0 becomes Code through
        /// ValueConverter.ParseCode, and tokens 1 to 3 fill Primary, Secondary and Tertiary. Each
        /// of those three slots takes either an integer literal or a symbolic name resolved by
        /// LookupFontCode; a name also sets a flag bit so the slot's origin is kept: 32 for
        /// Primary, 64 for Secondary, 128 for Tertiary. Tokens after the fourth are ignored.
        /// </summary>
        private static FontSpec ParseFontSpec(string tabAttr)
        {
            string[] tabAttrs;
            string strPos, leader, strAlign;
            FontSpec elementVal;
            // String.Split always returns at least one element, so tabAttrs[0] exists even for
            // input with no spaces. Two spaces in a row yield an extra token and shift the later
            // fields one slot along.
            tabAttrs = tabAttr.Split(new char[] {
                        ' '});
            elementVal = new FontSpec();
            elementVal.Code = ValueConverter.ParseCode(tabAttrs[0]);
            if (tabAttrs.Length > 1) {
                strPos = tabAttrs[1];
                if (NumberParser.IsInteger(strPos)) {
                    elementVal.Primary = NumberParser.ParseInteger(strPos);
                }
                else {
                    // Example: for "A 12 xyz", Primary is 12 with no flag, while Secondary becomes
                    // LookupFontCode("xyz") and Flags gains 64.
                    elementVal.Flags = (elementVal.Flags | 32);
                    elementVal.Primary = LookupFontCode(strPos);
                }
            }
            if (tabAttrs.Length > 2) {
                leader = tabAttrs[2];
                if (NumberParser.IsInteger(leader)) {
                    elementVal.Secondary = NumberParser.ParseInteger(leader);
                }
                else {
                    elementVal.Flags = (elementVal.Flags | 64);
                    elementVal.Secondary = LookupFontCode(leader);
                }
            }
            if (tabAttrs.Length > 3) {
                strAlign = tabAttrs[3];
                if (NumberParser.IsInteger(strAlign)) {
                    elementVal.Tertiary = NumberParser.ParseInteger(strAlign);
                }
                else {
                    elementVal.Flags = (elementVal.Flags | 128);
                    elementVal.Tertiary = LookupFontCode(strAlign);
                }
            }
            return elementVal;
        }
        /// <summary>
        /// Maps a symbolic token to an integer code in one of three ways. A name found in
        /// LookupTables.FontCodes gives an index from 0 to 13, which the switch turns into a fixed
        /// code. Otherwise a token in the first prefixed form becomes its number plus 1024, and a
        /// token in the second form becomes its number plus 327. Anything else throws
        /// InvalidOperationException.
        /// </summary>
        private static int LookupFontCode(string s)
        {
            string value;
            int val;
            // The table lookup runs only for a non-null token; a token that is not found falls
            // through to the prefix checks below.
            if (null != (value = s)) {
                // Like FieldNames, this 14-entry table is built on the first call and shared
                // through LookupTables.
                if (null == LookupTables.FontCodes) {
                    System.Collections.Generic.Dictionary<string, int> codes = new System.Collections.Generic.Dictionary<string, int>(14);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 0);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 1);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 2);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 3);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 4);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 5);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 6);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 7);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 8);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 9);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 10);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 11);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 12);
                    codes.Add(WelriTec.BookmarkStart.b("", 19), 13);
                    LookupTables.FontCodes = codes;
                }
                if (LookupTables.FontCodes.TryGetValue(value, out val)) {
                    // The codes are not contiguous: indices 0 to 3 map to 320 to 323, 4 and 5 to
                    // 339 and 340, 6 to 508, 7 to 9 to 1271 to 1273, and 10 to 13 to 1276 to 1279.
                    switch (val) {
                        case 0:
                            return 320;
                        case 1:
                            return 321;
                        case 2:
                            return 322;
                        case 3:
                            return 323;
                        case 4:
                            return 339;
                        case 5:
                            return 340;
                        case 6:
                            return 508;
                        case 7:
                            return 1271;
                        case 8:
                            return 1272;
                        case 9:
                            return 1273;
                        case 10:
                            return 1276;
                        case 11:
                            return 1277;
                        case 12:
                            return 1278;
                        case 13:
                            return 1279;
                        default:
                            break;
                    }
                }
            }
            if (s.StartsWith(WelriTec.BookmarkStart.b("\u00DF\u00C6\u00C4\u013C\u0124\u00E6\u00C3\u0118\u00EE\u0107\u00D0\u012D\u00C2\u0133\u00ED\u00ED", 19))) {
                // TrimStart removes every leading '@', and the remaining text is converted. For
                // example, if the rest converts to 12, the result is 12 + 1024 = 1036.
                return NumberParser.ToInteger(s.TrimStart(new char[] {
                                        '@'})) + 1024;
            }
            else if (s.StartsWith(WelriTec.BookmarkStart.b("\u00DF\u00C6\u00C4\u013C\u0124\u00E6\u00C3\u0118\u00EE\u0107\u00D0\u012D\u00C2\u0133\u00ED\u00ED", 19))) {
                // This branch trims leading '#' and adds 327; if the rest converts to 12, the
                // result is 339.
                return NumberParser.ToInteger(s.TrimStart(new char[] {
                                        '#'})) + 327;
            }
            else {
                // The exception is not caught here or in ParseFontSpec, so one token that cannot
                // be resolved ends WriteFontList before it sets property 342.
                throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("\u00D8\u00C0\u00C8\u0128\u011E\u00C9\u00E9\u00FB\u010A\u00C9\u00EA\u011F\u00FA\u00D0\u0130\u00D0\u012C\u00E5\u0117\u011C\u00EB\u0104\u00EF\u010C\u0132\u0112\u0124\u00DF\u011E\u0105\u00EB\u0128\u00E6\u00F8\u013F\u00C3\u010F\u00C2\u0132\u00ED", 19));
            }
        }
        /// <summary>
        /// Walks the current element's attributes in the same way as WriteFieldProperties, but
        /// looks names up in the 12-entry LookupTables.OptionNames table. Indices 0 to 6 each set
        /// one boolean property among ids 378 to 383 and 507. Index 7 fills two integer properties,
        /// index 8 stores parsed options in 344, and indices 9 to 11 pass the value to the list
        /// writers below. Names not in the table are skipped.
        /// </summary>
        private static void WriteOptionFlags(DrawingShape A_0, ShapeReader A_1)
        {
            string valueAttr, nameAttr;
            int leftAttr, rightAttr, index;
            int[] cols;
            while (A_1.MoveToNextAttribute())
            {
                valueAttr = A_1.Value();
                if (null == (nameAttr = A_1.LocalName())) {
                    continue;
                }
                if (null == LookupTables.OptionNames) {
                    System.Collections.Generic.Dictionary<string, int> options = new System.Collections.Generic.Dictionary<string, int>(12);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 0);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 1);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 2);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 3);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 4);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 5);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 6);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 7);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 8);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 9);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 10);
                    options.Add(WelriTec.BookmarkStart.b("", 19), 11);
                    LookupTables.OptionNames = options;
                }
                if (false == LookupTables.OptionNames.TryGetValue(nameAttr, out index)) {
                    continue;
                }
                switch (index) {
                    case 0:
                        WriteBoolAttribute(A_0, 507, valueAttr);
                        break;
                    case 1:
                        WriteBoolAttribute(A_0, 383, valueAttr);
                        break;
                    case 2:
                        WriteBoolAttribute(A_0, 380, valueAttr);
                        break;
                    case 3:
                        WriteBoolAttribute(A_0, 378, valueAttr);
                        break;
                    case 4:
                        WriteBoolAttribute(A_0, 379, valueAttr);
                        break;
                    case 5:
                        WriteBoolAttribute(A_0, 382, valueAttr);
                        break;
                    case 6:
                        WriteBoolAttribute(A_0, 381, valueAttr);
                        break;
                    case 7:
                        // Both 339 and 340 are always written, and missing entries default to 0.
                        // If ParseIntList returns {5, 9, 4}, 339 becomes 5, 340 becomes 9 and the
                        // 4 is ignored; {5} gives 5 and 0.
                        cols = ParseIntList(valueAttr);
                        leftAttr = (cols.Length > 0) ? cols[0] : 0;
                        rightAttr = (cols.Length > 1) ? cols[1] : 0;
                        A_0.SetProperty(339, leftAttr);
                        A_0.SetProperty(340, rightAttr);
                        break;
                    case 8:
                        A_0.SetProperty(344, ValueConverter.ParseOptions(valueAttr));
                        break;
                    case 9:
                        WriteKeyValuePairs(A_0, valueAttr);
                        break;
                    case 10:
                        WriteIntList(A_0, valueAttr);
                        break;
                    case 11:
                        WriteRectList(A_0, valueAttr);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Splits the string on SeparatorChars and pairs consecutive tokens into CoordinatePair
        /// values, each parsed with CharConverter.ParseValue, then stores the array in property
        /// 337.
        /// </summary>
        private static void WriteKeyValuePairs(DrawingShape A_0, string s)
        {
            string[] tokens;
            CoordinatePair[] _borders;
            int i;
            tokens = s.Split(SeparatorChars);
            // Integer division drops an unpaired last token. For example, five tokens give 5 / 2 =
            // 2 pairs built from tokens 0 to 3, and token 4 is ignored.
            _borders = new CoordinatePair[(tokens.Length / 2)];
            for (i = 0; i < (tokens.Length / 2); i += 1) {
                _borders[i] = new CoordinatePair(CharConverter.ParseValue(tokens[(2 * i)]), CharConverter.ParseValue(tokens[((2 * i) + 1)]));
            }
            A_0.SetProperty(337, _borders);
        }
        /// <summary>
        /// Splits on commas and stores one integer per token in property 338, so the array length
        /// always equals the token count.
        /// </summary>
        private static void WriteIntList(DrawingShape A_0, string s)
        {
            string[] tokens;
            int[] values;
            int i;
            tokens = s.Split(new char[] {
                        ','});
            values = new int[tokens.Length];
            for (i = 0; i < tokens.Length; i += 1) {
                // Each token goes through ParseIntOrZero, so empty slots such as the middle of
                // "3,,7" still take an array position.
                values[i] = ParseIntOrZero(tokens[i]);
            }
            A_0.SetProperty(338, values);
        }
        /// <summary>
        /// Parses a list of rectangles in which ';' separates entries and ',' separates the Left,
        /// Top, Right and Bottom values within an entry, then stores the array in property 343.
        /// </summary>
        private static void WriteRectList(DrawingShape A_0, string s)
        {
            string[] entries;
            RectSpec[] settings;
            int i;
            string[] vals;
            RectSpec setting = default(RectSpec);
            entries = s.Split(new char[] {
                        ';'});
            // The array has one slot per entry, so its indices line up with the entry positions in
            // the source string.
            settings = new RectSpec[entries.Length];
            for (i = 0; i < entries.Length; i += 1) {
                vals = entries[i].Split(new char[] {
                            ','});
                setting = new RectSpec();
                // Only an entry with exactly four values is parsed. Any other count, such as
                // "1,2,3", keeps the freshly constructed RectSpec with default fields but still
                // occupies its slot.
                if (4 == vals.Length) {
                    setting.Left = CharConverter.ParseValue(vals[0]);
                    setting.Top = CharConverter.ParseValue(vals[1]);
                    setting.Right = CharConverter.ParseValue(vals[2]);
                    setting.Bottom = CharConverter.ParseValue(vals[3]);
                }
                settings[i] = setting;
            }
            A_0.SetProperty(343, settings);
        }
    }
