/*
 * Maps small integer indexes and names to strings, and builds cell formats for built-in
 * spreadsheet style kinds. Each literal passes through RecordTableEnumerator.b with a per-method
 * key (14, 1 or 9) before it is used. GetCodeIndex turns a name into an index through a dictionary
 * built on first use. Every value that dictionary stores (0, 3 to 11 and 15 to 53) is also a case
 * label of GetSegmentText. BuildCellStyle creates a new CellFormat7 for a workbook and takes font
 * name, scheme and size from the format returned by workbook.rhx(); the accent kinds share their
 * font and fill work through CopyFormatFrom and ApplyBorderWidth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Has only static members; the single piece of state is the codeIndexes dictionary that
/// GetCodeIndex fills.
/// </summary>
internal class StyleBuilders
{
    /// <summary>
    /// Stays null until the first GetCodeIndex call with a non-null name. It then holds 49 entries
    /// and is reused, never rebuilt or cleared, for the rest of the process.
    /// </summary>
    private static Dictionary<string, int> codeIndexes;

    // Methods
    public static string GetLabelText(int index)
    {
        // The same key, 14, goes with every RecordTableEnumerator.b call in this method, so each
        // result depends only on the literal chosen by the case.
        int stringKey = 14;
        // Cases cover 0 to 22 and 37 to 49. Indexes 23 to 36, negative values and anything above
        // 49 reach the default and give null. For example, GetLabelText(30) returns null and
        // GetLabelText(37) returns the b result of that case's literal.
        switch (index)
        {
            case 0:
                // Most literals here share the same leading characters and differ only in their
                // tails. Cases 3 and 9 pass identical literals, so both return whatever b gives
                // for that single input.
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裕羗罙", stringKey);
            case 1:
                // Cases 1, 6 and 19 pass the same literal as each other, so all three return one
                // shared result.
                return RecordTableEnumerator.b("", stringKey);
            case 2:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍", stringKey);
            case 3:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看", stringKey);
            case 4:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍序砑缓", stringKey);
            case 5:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ猑耓秕衣衦缨", stringKey);
            case 6:
                return RecordTableEnumerator.b("", stringKey);
            case 7:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅憇犉焋名꒏癑肓緕耗甛罟虡瞣肥脽翿", stringKey);
            case 8:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ错詓裕", stringKey);
            case 9:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看", stringKey);
            case 10:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍Ꞑ猓謗衖緙", stringKey);
            case 11:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裕羗罙翛脝", stringKey);
            case 12:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裘羗罙翛", stringKey);
            case 13:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃庅絇汉瑋浍祏瑑籓糕緗", stringKey);
            case 14:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裕", stringKey);
            case 15:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹃祅籇猉", stringKey);
            case 16:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍Ꞑ猓謗衖緙肝", stringKey);
            case 17:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍Ꞑ猓謗衖緙聏汑灓緝", stringKey);
            case 18:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꢏ翑艓鎕県肗", stringKey);
            case 19:
                return RecordTableEnumerator.b("", stringKey);
            case 20:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍Ꞑ猓謗衖緙聏", stringKey);
            case 21:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍Ꞑ猓", stringKey);
            case 22:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍Ꞑ猓謗裖聬羇", stringKey);
            case 37:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裕羗罙翛飝词", stringKey);
            case 38:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裕眗罙翛脝衟缡", stringKey);
            case 39:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅憇犉獋响製", stringKey);
            case 40:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裕羗罙翛脝衟缡", stringKey);
            case 41:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꢏ翑", stringKey);
            case 42:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍Ꞑ猓謗裖糘肚", stringKey);
            case 43:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉眕", stringKey);
            case 44:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇圉", stringKey);
            case 45:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅", stringKey);
            case 46:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裔羗罙翛脝衟", stringKey);
            case 47:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑襓裕眗罙", stringKey);
            case 48:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꪏ豑誓视聝", stringKey);
            case 49:
                return RecordTableEnumerator.b("魴㖷ⶹ※佽㞿Ꞁ肃৅羇﹉看羍ꢏ翑艓鎕県", stringKey);
            // Reached for every index without a case, including the gap from 23 to 36. Callers
            // must be ready for a null result rather than an exception.
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns text for an index, and for indexes 1 and 2 derives it from name. Indexes with no
    /// case (12, 13, 14, negatives and anything above 53) return name itself, unchanged and
    /// possibly null. The case labels match the values GetCodeIndex can return, plus 1 and 2, which
    /// GetCodeIndex never yields.
    /// </summary>
    internal static string GetSegmentText(int index, string name)
    {
        // The key 1 here differs from the 14 used by GetLabelText and the 9 used by GetCodeIndex.
        // Identical-looking literals in different methods therefore need not give the same result.
        int stringKey = 1;
        switch (index)
        {
            // Case 0, and each case from 3 to 11 and 15 to 53, passes the same literal and never
            // reads name. All of them return one shared value whatever name holds.
            case 0:
                return RecordTableEnumerator.b("", stringKey);
            // Cases 1 and 2 have identical bodies, so they always produce the same result for the
            // same name.
            case 1:
            {
                // A null name returns null before IndexOf is reached. Calling IndexOf on null
                // would throw a NullReferenceException.
                if (name == null)
                {
                    return null;
                }
                // string.IndexOf(string) finds the first occurrence using the current culture's
                // comparison. Only that first match decides where the suffix starts.
                int position = name.IndexOf(RecordTableEnumerator.b("壎⇀Ⰲ愄䅆", stringKey));
                // When the searched text is absent, the name is dropped and a fixed b result is
                // returned instead.
                if (position == -1)
                {
                    return RecordTableEnumerator.b("", stringKey);
                }
                // Substring starts one character past the match position, whatever the length of
                // the searched text. For example, a match at position 4 in a 10-character name
                // keeps characters 5 to 9. If the match starts at the last character,
                // Substring(length) yields nothing more than the prefix.
                return (RecordTableEnumerator.b("壌⇈Ⰴ愆䅈㒊偌䛎㶐", stringKey) + name.Substring(position + 1));
            }
            case 2:
            {
                if (name == null)
                {
                    return null;
                }
                // Same search as case 1, done again independently; nothing from case 1 is reused.
                int position = name.IndexOf(RecordTableEnumerator.b("壎⇀Ⰲ愄䅆", stringKey));
                if (position == -1)
                {
                    return RecordTableEnumerator.b("", stringKey);
                }
                // The suffix rule is the same as in case 1: the result is the prefix plus
                // everything from one character past the match start.
                return (RecordTableEnumerator.b("壌⇈Ⰴ愆䅈㒊偌䛎㶐", stringKey) + name.Substring(position + 1));
            }
            case 3:
                return RecordTableEnumerator.b("", stringKey);
            case 4:
                return RecordTableEnumerator.b("", stringKey);
            case 5:
                return RecordTableEnumerator.b("", stringKey);
            case 6:
                return RecordTableEnumerator.b("", stringKey);
            case 7:
                return RecordTableEnumerator.b("", stringKey);
            case 8:
                return RecordTableEnumerator.b("", stringKey);
            case 9:
                return RecordTableEnumerator.b("", stringKey);
            case 10:
                return RecordTableEnumerator.b("", stringKey);
            case 11:
                return RecordTableEnumerator.b("", stringKey);
            case 15:
                return RecordTableEnumerator.b("", stringKey);
            case 16:
                return RecordTableEnumerator.b("", stringKey);
            case 17:
                return RecordTableEnumerator.b("", stringKey);
            case 18:
                return RecordTableEnumerator.b("", stringKey);
            case 19:
                return RecordTableEnumerator.b("", stringKey);
            case 20:
                return RecordTableEnumerator.b("", stringKey);
            case 21:
                return RecordTableEnumerator.b("", stringKey);
            case 22:
                return RecordTableEnumerator.b("", stringKey);
            case 23:
                return RecordTableEnumerator.b("", stringKey);
            case 24:
                return RecordTableEnumerator.b("", stringKey);
            case 25:
                return RecordTableEnumerator.b("", stringKey);
            case 26:
                return RecordTableEnumerator.b("", stringKey);
            case 27:
                return RecordTableEnumerator.b("", stringKey);
            case 28:
                return RecordTableEnumerator.b("", stringKey);
            case 29:
                return RecordTableEnumerator.b("", stringKey);
            case 30:
                return RecordTableEnumerator.b("", stringKey);
            case 31:
                return RecordTableEnumerator.b("", stringKey);
            case 32:
                return RecordTableEnumerator.b("", stringKey);
            case 33:
                return RecordTableEnumerator.b("", stringKey);
            case 34:
                return RecordTableEnumerator.b("", stringKey);
            case 35:
                return RecordTableEnumerator.b("", stringKey);
            case 36:
                return RecordTableEnumerator.b("", stringKey);
            case 37:
                return RecordTableEnumerator.b("", stringKey);
            case 38:
                return RecordTableEnumerator.b("", stringKey);
            case 39:
                return RecordTableEnumerator.b("", stringKey);
            case 40:
                return RecordTableEnumerator.b("", stringKey);
            case 41:
                return RecordTableEnumerator.b("", stringKey);
            case 42:
                return RecordTableEnumerator.b("", stringKey);
            case 43:
                return RecordTableEnumerator.b("", stringKey);
            case 44:
                return RecordTableEnumerator.b("", stringKey);
            case 45:
                return RecordTableEnumerator.b("", stringKey);
            case 46:
                return RecordTableEnumerator.b("", stringKey);
            case 47:
                return RecordTableEnumerator.b("", stringKey);
            case 48:
                return RecordTableEnumerator.b("", stringKey);
            case 49:
                return RecordTableEnumerator.b("", stringKey);
            case 50:
                return RecordTableEnumerator.b("", stringKey);
            case 51:
                return RecordTableEnumerator.b("", stringKey);
            case 52:
                return RecordTableEnumerator.b("", stringKey);
            case 53:
                return RecordTableEnumerator.b("", stringKey);
            // Indexes 12, 13 and 14 have no case and land here along with out-of-range values. The
            // caller's own name comes back unchanged.
            default:
                return name;
        }
    }

    /// <summary>
    /// Looks a name up in the shared table and returns its index, or -1 when name is null or not a
    /// key. The stored indexes are 0, 3 to 11 and 15 to 53, so 1, 2, 12, 13 and 14 are never
    /// returned.
    /// </summary>
    internal static int GetCodeIndex(string name)
    {
        // Key 9 is used for every dictionary key, the same key BuildCellStyle uses for its
        // literals.
        int stringKey = 9;
        // Rejecting null first keeps it out of TryGetValue, which throws ArgumentNullException for
        // a null key. It also means a null name never triggers building the table.
        if (name == null)
        {
            return -1;
        }
        // The table is built lazily on the first call with a non-null name. After that, the null
        // check alone decides whether to build again.
        if (codeIndexes == null)
        {
            // The initial capacity of 49 equals the number of Add calls below, so the dictionary
            // never needs to grow while it is being filled.
            Dictionary<string, int> dictionary1 = new Dictionary<string, int>(49);
            // Each key is the b result for its literal. Dictionary.Add throws ArgumentException if
            // a key repeats. The table is built in a local and assigned to codeIndexes only after
            // the last Add, so a throw partway through leaves codeIndexes null, and the next call
            // builds it again from the start.
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 0);
            dictionary1.Add(RecordTableEnumerator.b("儚搜害崚䚴", stringKey), 3);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 4);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 5);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 6);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 7);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚶", stringKey), 8);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 9);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 10);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚵", stringKey), 11);
            dictionary1.Add(RecordTableEnumerator.b("儚搜害崚䚲", stringKey), 15);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 16);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 17);
            dictionary1.Add(RecordTableEnumerator.b("儚搜田崚", stringKey), 18);
            dictionary1.Add(RecordTableEnumerator.b("儚搜ㄲ崚䚷", stringKey), 19);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 20);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚷", stringKey), 21);
            dictionary1.Add(RecordTableEnumerator.b("儚搜㌲崚", stringKey), 22);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚䚴", stringKey), 23);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 24);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 25);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 26);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 27);
            dictionary1.Add(RecordTableEnumerator.b("儚搜ㄲ崚㘶", stringKey), 28);
            dictionary1.Add(RecordTableEnumerator.b("儚搜㈲崚䚶", stringKey), 29);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 30);
            dictionary1.Add(RecordTableEnumerator.b("儚搜夲崚䚷", stringKey), 31);
            dictionary1.Add(RecordTableEnumerator.b("儚搜鼲崚", stringKey), 32);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 33);
            dictionary1.Add(RecordTableEnumerator.b("儚搜呲崚", stringKey), 34);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 35);
            dictionary1.Add(RecordTableEnumerator.b("儚搜呲崚", stringKey), 36);
            dictionary1.Add(RecordTableEnumerator.b("儚搜㔲崚", stringKey), 37);
            dictionary1.Add(RecordTableEnumerator.b("儚搜呲崚", stringKey), 38);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 39);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 40);
            dictionary1.Add(RecordTableEnumerator.b("儚搜㈲崚", stringKey), 41);
            dictionary1.Add(RecordTableEnumerator.b("儚搜寲崚䚴", stringKey), 42);
            dictionary1.Add(RecordTableEnumerator.b("儚搜㰲崚", stringKey), 43);
            dictionary1.Add(RecordTableEnumerator.b("儚搜吲崚艶", stringKey), 44);
            dictionary1.Add(RecordTableEnumerator.b("儚搜搲崚赶", stringKey), 45);
            dictionary1.Add(RecordTableEnumerator.b("儚搜夲崚金", stringKey), 46);
            dictionary1.Add(RecordTableEnumerator.b("儚搜呲崚", stringKey), 47);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 48);
            dictionary1.Add(RecordTableEnumerator.b("儚搜夲崚䚴", stringKey), 49);
            dictionary1.Add(RecordTableEnumerator.b("儚搜呲崚", stringKey), 50);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 51);
            dictionary1.Add(RecordTableEnumerator.b("儚搜呲崚", stringKey), 52);
            dictionary1.Add(RecordTableEnumerator.b("儚搜䨲崚", stringKey), 53);
            codeIndexes = dictionary1;
        }
        // Receives the stored value when the key exists; otherwise TryGetValue leaves it at 0,
        // which is why the false branch returns -1 explicitly.
        int index;
        // Matching uses the dictionary's default string comparer, which is ordinal and
        // case-sensitive. A name differing only in letter case misses and gives -1.
        if (!codeIndexes.TryGetValue(name, out index))
        {
            return -1;
        }
        return index;
    }

    /// <summary>
    /// Builds a fresh format for one built-in style kind, or returns null for kinds without a case.
    /// The font, fill and border settings are written through format.Rules(), format.FillProps and
    /// format.Annotation2(). SetApplied is called once per flag it sets: Font, Fill, BottomBorder
    /// or TopBorder.
    /// </summary>
    internal static CellFormat7 BuildCellStyle(MellaRio.BuiltInStyles styleKind, WorkbookContext workbook)
    {
        // Every SetText and Title font-name literal in this method goes through b with this key 9.
        int stringKey = 9;
        // A new CellFormat7 is made on each call, even when the kind later falls to the default
        // and null is returned. Callers never share a returned object between calls.
        CellFormat7 format = new CellFormat7(workbook);
        // Runs before the switch, so every format this method returns has had SetMerged(false)
        // applied before any case-specific setting.
        format.SetMerged(false);
        // Read once and used by most cases as the source of font name, font scheme and size. It is
        // also the full copy source for Normal.
        CellFormat7 defaultFormat = workbook.rhx();
        // Each case builds its whole format and returns it immediately; there is no fall-through
        // between cases.
        switch (styleKind)
        {
            // Normal is the only case that calls CopyFrom. It takes every setting from the
            // workbook's format, then replaces the text.
            case MellaRio.BuiltInStyles.Normal:
                format.CopyFrom(defaultFormat);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Comma:
                // The Comma, Currency, Percent, Comma0 and Currency0 kinds differ only in the
                // number passed to OutlineLevel (43, 44, 9, 41, 42). They set no font, fill or
                // border.
                format.OutlineLevel(43);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Currency:
                format.OutlineLevel(44);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Percent:
                format.OutlineLevel(9);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Comma0:
                format.OutlineLevel(41);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Currency0:
                format.OutlineLevel(42);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // MS-XLS BuiltInStyle istyBuiltIn: 8 = Hyperlink, 9 = Followed Hyperlink (not named in BuiltInStyles).
            case (MellaRio.BuiltInStyles)8:
                // Text is set first. The font then takes name, scheme and size from the workbook
                // format, with a blue colour and single underline.
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetSize(defaultFormat.Rules().Size());
                // Color.Blue.ToArgb() yields a packed ARGB integer that includes the alpha byte.
                // The hex literals in other cases are plain RGB values.
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, Color.Blue.ToArgb());
                // Font is flagged as applied before SetUnderline runs. The underline is still part
                // of the same Rules() object that the flag covers.
                format.SetApplied(RecordKind4.Font);
                format.Rules().SetUnderline(MellaRio.FontUnderlineType.Single);
                return format;

            // Kind 9 repeats every call made for kind 8, so both produce formats with identical
            // settings.
            case (MellaRio.BuiltInStyles)9:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, Color.Blue.ToArgb());
                format.SetApplied(RecordKind4.Font);
                format.Rules().SetUnderline(MellaRio.FontUnderlineType.Single);
                return format;

            // The font name comes from the workbook format, but the scheme is forced to Minor
            // instead of copying the workbook's scheme. Family is set to 2.
            case MellaRio.BuiltInStyles.Note:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                // Font colour is theme entry 1 rather than an RGB value.
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 1);
                format.SetApplied(RecordKind4.Font);
                // The fill pattern is set to solid before the fill colour, and then the Fill flag
                // is set. The same order is used in every case that sets a fill.
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xFFFFCC);
                format.SetApplied(RecordKind4.Fill);
                // All four edges get a thin line in RGB 0xB2B2B2. Only Font and Fill are flagged
                // with SetApplied in this case.
                format.Annotation2().GetBorder(BorderEdge.Left).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Left).LineColor.SetColor(FormulaErrorKind.Rgb, 0xB2B2B2);
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Top).LineColor.SetColor(FormulaErrorKind.Rgb, 0xB2B2B2);
                format.Annotation2().GetBorder(BorderEdge.Right).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Right).LineColor.SetColor(FormulaErrorKind.Rgb, 0xB2B2B2);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Rgb, 0xB2B2B2);
                return format;

            // Uses the workbook font name with the Minor scheme, family 2 and a red colour. No
            // fill or border is set.
            case MellaRio.BuiltInStyles.WarningText:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, Color.Red.ToArgb());
                format.SetApplied(RecordKind4.Font);
                return format;

            // Title is the only case that takes its font name from a literal instead of the
            // workbook format. It is also the only case using the Major scheme.
            case MellaRio.BuiltInStyles.Title:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(RecordTableEnumerator.b("", stringKey), ConnectorKind2.Major);
                format.Rules().SetBold(true);
                format.Rules().SetSize(18);
                format.Rules().SetFamily(2);
                // Theme colour 3 is shared by Title, the four heading kinds and Total.
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 3);
                format.SetApplied(RecordKind4.Font);
                return format;

            // The heading kinds step the size down from 15 (Heading1) to 13 and 11, and Heading4
            // uses the workbook size. Heading1 to Heading3 add a bottom border in theme colour 4
            // and flag BottomBorder.
            case MellaRio.BuiltInStyles.Heading1:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetBold(true);
                format.Rules().SetSize(15);
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 3);
                format.SetApplied(RecordKind4.Font);
                // Thick bottom line, without a tint, unlike Heading2 and Heading3.
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Thick);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Theme, 4);
                format.SetApplied(RecordKind4.BottomBorder);
                return format;

            // Same as Heading1 except for size 13 and a tint on the bottom border colour.
            case MellaRio.BuiltInStyles.Heading2:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetBold(true);
                format.Rules().SetSize(13);
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 3);
                format.SetApplied(RecordKind4.Font);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Thick);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Theme, 4);
                // The tint is applied after the theme colour is set on the same LineColor, so the
                // two combine on one colour value.
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.Tint(0.499984740745262);
                format.SetApplied(RecordKind4.BottomBorder);
                return format;

            // Heading3 uses size 11 and a medium bottom line, tinted with the same
            // 0.3999755851924192 value the _60 accent kinds pass as their fill tint.
            case MellaRio.BuiltInStyles.Heading3:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetBold(true);
                format.Rules().SetSize(11);
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 3);
                format.SetApplied(RecordKind4.Font);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Medium);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Theme, 4);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.Tint(0.3999755851924192);
                format.SetApplied(RecordKind4.BottomBorder);
                return format;

            // Heading4 has the bold theme-3 font only, with the workbook's size and no border.
            case MellaRio.BuiltInStyles.Heading4:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetBold(true);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 3);
                format.SetApplied(RecordKind4.Font);
                return format;

            // Bold is set before the font name here. Each setter writes its own property, so the
            // order does not change the outcome.
            case MellaRio.BuiltInStyles.Input:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetBold(true);
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                // Input pairs RGB 0x3F3F76 text with an RGB 0xFFCC99 solid fill and thin 0x7F7F7F
                // lines on all four edges. Only Font and Fill are flagged.
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F76);
                format.SetApplied(RecordKind4.Font);
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xFFCC99);
                format.SetApplied(RecordKind4.Fill);
                format.Annotation2().GetBorder(BorderEdge.Left).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Left).LineColor.SetColor(FormulaErrorKind.Rgb, 0x7F7F7F);
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Top).LineColor.SetColor(FormulaErrorKind.Rgb, 0x7F7F7F);
                format.Annotation2().GetBorder(BorderEdge.Right).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Right).LineColor.SetColor(FormulaErrorKind.Rgb, 0x7F7F7F);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Rgb, 0x7F7F7F);
                return format;

            // Output uses RGB 0x3F3F3F for both text and the four thin edge lines, over an RGB
            // 0xF2F2F2 fill.
            case MellaRio.BuiltInStyles.Output:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetBold(true);
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.SetApplied(RecordKind4.Font);
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xF2F2F2);
                format.SetApplied(RecordKind4.Fill);
                format.Annotation2().GetBorder(BorderEdge.Left).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Left).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Top).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Right).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Right).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                return format;

            // Calculation matches Output's fill and borders but colours the text RGB 0xFA7D00.
            case MellaRio.BuiltInStyles.Calculation:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetBold(true);
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0xFA7D00);
                format.SetApplied(RecordKind4.Font);
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xF2F2F2);
                format.SetApplied(RecordKind4.Fill);
                format.Annotation2().GetBorder(BorderEdge.Left).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Left).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Top).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Right).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Right).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                return format;

            // CheckCell draws double lines on all four edges in RGB 0x3F3F3F. Its fill is RGB
            // 0xA5A5A5 and its text is theme colour 0.
            case MellaRio.BuiltInStyles.CheckCell:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetBold(true);
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 0);
                format.SetApplied(RecordKind4.Font);
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xA5A5A5);
                format.SetApplied(RecordKind4.Fill);
                format.Annotation2().GetBorder(BorderEdge.Left).SetLineStyle(ImageLayer.Double);
                format.Annotation2().GetBorder(BorderEdge.Left).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle(ImageLayer.Double);
                format.Annotation2().GetBorder(BorderEdge.Top).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Right).SetLineStyle(ImageLayer.Double);
                format.Annotation2().GetBorder(BorderEdge.Right).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Double);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Rgb, 0x3F3F3F);
                return format;

            // LinkedCell has no fill. Its text is RGB 0xFA7D00 and it has a double bottom line in
            // RGB 0xFF8001, flagged as BottomBorder.
            case MellaRio.BuiltInStyles.LinkedCell:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0xFA7D00);
                format.SetApplied(RecordKind4.Font);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Double);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Rgb, 0xFF8001);
                format.SetApplied(RecordKind4.BottomBorder);
                return format;

            // Total is the only case that sets and flags both a top and a bottom border. The
            // bottom is double and the top thin, both in theme colour 4.
            case MellaRio.BuiltInStyles.Total:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetBold(true);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, 3);
                format.SetApplied(RecordKind4.Font);
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle(ImageLayer.Double);
                format.Annotation2().GetBorder(BorderEdge.Bottom).LineColor.SetColor(FormulaErrorKind.Theme, 4);
                format.SetApplied(RecordKind4.BottomBorder);
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle(ImageLayer.Thin);
                format.Annotation2().GetBorder(BorderEdge.Top).LineColor.SetColor(FormulaErrorKind.Theme, 4);
                format.SetApplied(RecordKind4.TopBorder);
                return format;

            // Neutral, Bad and Good set only a font colour and a solid fill, each with its own RGB
            // pair. Unlike most other cases, they do not set a font family.
            case MellaRio.BuiltInStyles.Neutral:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0x9C6500);
                format.SetApplied(RecordKind4.Font);
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xFFEB9C);
                format.SetApplied(RecordKind4.Fill);
                return format;

            case MellaRio.BuiltInStyles.Bad:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0x9C0006);
                format.SetApplied(RecordKind4.Font);
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xFFC7CE);
                format.SetApplied(RecordKind4.Fill);
                return format;

            case MellaRio.BuiltInStyles.Good:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), defaultFormat.Rules().FontScheme());
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0x006100);
                format.SetApplied(RecordKind4.Font);
                format.PatternKind(FillPattern3.Solid);
                format.FillProps.SetColor(FormulaErrorKind.Rgb, 0xC6EFCE);
                format.SetApplied(RecordKind4.Fill);
                return format;

            // The accent kinds follow one pattern. Fill theme entries 4 to 9 stand for Accent1 to
            // Accent6, and tints of 0, about 0.8, 0.6 and 0.4 go with the base, _20, _40 and _60
            // variants. Font theme 0 is used for the base and _60 variants, 1 for _20 and _40. For
            // example, Accent3_40 calls CopyFormatFrom with 1 and ApplyBorderWidth with 6 and
            // 0.5999938962981048.
            case MellaRio.BuiltInStyles.Accent1:
                // The font is set up first from the workbook format, then the fill, then the text.
                // None of the accent cases sets a border.
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 4, 0.0);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // Passing font theme 1 pairs with the lightest tint of this accent's fill.
            case MellaRio.BuiltInStyles.Accent1_20:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 4, 0.7999816888943144);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent1_40:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 4, 0.5999938962981048);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // The _60 variant goes back to font theme 0 with the smallest non-zero tint.
            case MellaRio.BuiltInStyles.Accent1_60:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 4, 0.3999755851924192);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // Accent2 repeats the Accent1 pattern with fill theme entry 5.
            case MellaRio.BuiltInStyles.Accent2:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 5, 0.0);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent2_20:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 5, 0.7999816888943144);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent2_40:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 5, 0.5999938962981048);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent2_60:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 5, 0.3999755851924192);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // Accent3 uses fill theme entry 6 and the same four tint steps.
            case MellaRio.BuiltInStyles.Accent3:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 6, 0.0);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent3_20:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 6, 0.7999816888943144);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent3_40:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 6, 0.5999938962981048);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent3_60:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 6, 0.3999755851924192);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent4:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 7, 0.0);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent4_20:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 7, 0.7999816888943144);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent4_40:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 7, 0.5999938962981048);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent4_60:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 7, 0.3999755851924192);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent5:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 8, 0.0);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent5_20:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 8, 0.7999816888943144);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent5_40:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 8, 0.5999938962981048);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent5_60:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 8, 0.3999755851924192);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // Accent6 uses fill theme entry 9, the highest index passed to ApplyBorderWidth.
            case MellaRio.BuiltInStyles.Accent6:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 9, 0.0);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent6_20:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 9, 0.7999816888943144);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            case MellaRio.BuiltInStyles.Accent6_40:
                CopyFormatFrom(format, defaultFormat, 1);
                ApplyBorderWidth(format, 9, 0.5999938962981048);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // This is the last accent case, using fill theme 9 with the 0.3999755851924192 tint.
            case MellaRio.BuiltInStyles.Accent6_60:
                CopyFormatFrom(format, defaultFormat, 0);
                ApplyBorderWidth(format, 9, 0.3999755851924192);
                format.SetText(RecordTableEnumerator.b("", stringKey));
                return format;

            // ExplanatoryText is the only case that sets italic. The text colour is RGB 0x7F7F7F
            // and there is no fill or border.
            case MellaRio.BuiltInStyles.ExplanatoryText:
                format.SetText(RecordTableEnumerator.b("", stringKey));
                format.Rules().SetItalic(true);
                format.Rules().SetFontName(defaultFormat.Rules().FontName(), ConnectorKind2.Minor);
                format.Rules().SetSize(defaultFormat.Rules().Size());
                format.Rules().SetFamily(2);
                format.Rules().FontColor.SetColor(FormulaErrorKind.Rgb, 0x7F7F7F);
                format.SetApplied(RecordKind4.Font);
                return format;

            // Any kind not listed, such as Comma's neighbours with no case, returns null. The
            // format created at the top, already set with SetMerged(false), is then discarded.
            default:
                return null;
        }
    }

    /// <summary>
    /// Gives format a solid fill whose colour is theme entry themeIndex, adjusted by tint, and
    /// flags Fill as applied. It does not touch any border or the font. BuildCellStyle passes theme
    /// indexes 4 to 9 and tints from 0.0 to about 0.8.
    /// </summary>
    internal static void ApplyBorderWidth(CellFormat7 format, int themeIndex, double tint)
    {
        // The pattern is set before the Fill flag and colour, matching the order the non-accent
        // cases use for their fills.
        format.PatternKind(FillPattern3.Solid);
        format.SetApplied(RecordKind4.Fill);
        // The colour is a theme reference, not RGB, so the final shade depends on the workbook's
        // theme entry for themeIndex.
        format.FillProps.SetColor(FormulaErrorKind.Theme, themeIndex);
        // A tint of 0.0, used by the base accent kinds, is still passed through rather than
        // skipped.
        format.FillProps.Tint(tint);
    }

    /// <summary>
    /// Copies size, font name and family from source into format's font. The scheme is always Minor
    /// here, whatever scheme source uses. The font colour is set to theme entry themeIndex and Font
    /// is flagged as applied. It copies no fill or border from source.
    /// </summary>
    internal static void CopyFormatFrom(CellFormat7 format, CellFormat7 source, int themeIndex)
    {
        format.Rules().SetSize(source.Rules().Size());
        // Only the name is taken from source; the scheme argument is fixed to Minor rather than
        // read from source.FontScheme() as several BuildCellStyle cases do.
        format.Rules().SetFontName(source.Rules().FontName(), ConnectorKind2.Minor);
        // Family comes from source's FontFamily, whereas most BuildCellStyle cases set family to
        // the constant 2.
        format.Rules().SetFamily(source.Rules().FontFamily);
        // BuildCellStyle passes 0 or 1 here, so accent fonts use theme entry 0 or 1.
        format.Rules().FontColor.SetColor(FormulaErrorKind.Theme, themeIndex);
        // The Font flag is set last, after every font property above has been written.
        format.SetApplied(RecordKind4.Font);
    }
}
