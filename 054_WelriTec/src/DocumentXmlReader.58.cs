/*
 * Reads one compatibility-setting XML element by looking up the element's local name in a shared
 * name-to-index table, which is built on first use. The index picks which CompatibilityOptions
 * flag is set through document.Settings.lvd().lvg, and the flag value comes from
 * HasChildAttributes(reader), inverted for a few options. Names that are null or absent from the
 * table are not interpreted. Instead, whatever hhk(reader) yields is cast to Stream and appended
 * to document.DocxPropsCompat2010. The boolean result tells the caller which route was taken: true
 * for the stored-as-stream route, false for a recognised option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlReader : IDisposable {

    /// <summary>
    /// Returns true when the element was kept as a raw stream in DocxPropsCompat2010, and false
    /// when it was mapped onto a known option or handed to ReadCompatibilityOption. The setting is
    /// identified only by the reader's current LocalName, so the reader's position when this is
    /// called decides which element is read.
    /// </summary>
    private bool TryReadCompatSetting(XmlReader reader) {
        // LocalName drops any namespace prefix, so elements match by their local part only: for
        // example, both p:name and name look up the key name.
        string name = reader.LocalName;
        // A null name cannot be used as a dictionary key, because TryGetValue would throw
        // ArgumentNullException. So this case takes the same store-as-stream route as an
        // unrecognised name, before the table is touched.
        if (name == null) {
            // The explicit cast needs the object from hhk to be a Stream; otherwise an
            // InvalidCastException is thrown here and nothing is added.
            document.DocxPropsCompat2010.Add((Stream) hhk(reader));
            // true tells the caller this element went to DocxPropsCompat2010 instead of being
            // mapped to an option.
            return true;
        }

        // The table is created only while the shared LookupTables.vzh field is still null, so its
        // construction is paid once and every later call goes straight to the lookup.
        if (LookupTables.vzh == null) {
            // Capacity 65 matches the 65 entries, so the dictionary does not grow while being
            // filled. Each entry maps a name produced by ClipboardData.b to an index from 0 to 64,
            // and those indices are exactly the case labels of the switch below. Adding a setting
            // therefore means adding both an entry here and a matching case.
            LookupTables.vzh = new Dictionary<string, int>(65)
            {
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 0 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 1 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 2 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 3 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 4 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 5 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 6 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 7 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 8 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 9 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 10 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 11 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 12 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 13 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 14 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 15 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 16 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 17 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 18 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 19 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 20 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 21 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 22 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 23 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 24 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 25 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 26 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 27 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 28 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 29 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 30 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 31 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 32 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 33 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 34 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 35 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 36 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 37 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 38 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 39 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 40 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 41 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 42 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 43 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 44 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 45 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 46 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 47 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 48 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 49 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 50 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 51 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 52 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 53 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 54 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 55 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 56 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 57 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 58 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 59 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 60 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 61 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 62 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 63 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", 16), 64 }
            };
        }

        int index;
        // The lookup uses the dictionary's default string comparer, so matching is exact and
        // case-sensitive. A name differing only in letter case misses and falls through to the
        // stream route.
        if (!LookupTables.vzh.TryGetValue(name, out index)) {
            // Unrecognised elements are preserved rather than dropped, so settings this reader
            // does not model still end up attached to the document.
            document.DocxPropsCompat2010.Add((Stream) hhk(reader));
            return true;
        }

        // Cases 0 to 63 each set one CompatibilityOptions flag on the object returned by
        // document.Settings.lvd(), passing HasChildAttributes(reader) as the value. Their break
        // leads to the false return at the end of the method.
        switch (index) {
            case 0:
                // Worked case: a name that maps to index 0 sets OrigWordTableRules to whatever
                // HasChildAttributes returns. If it returns true, OrigWordTableRules becomes true
                // and the method then returns false.
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.OrigWordTableRules, HasChildAttributes(reader));
                break;
            case 1:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.WPJust, HasChildAttributes(reader));
                break;
            case 2:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.NoTabForInd, HasChildAttributes(reader));
                break;
            case 3:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.NoExtLeading, HasChildAttributes(reader));
                break;
            case 4:
                // DontMakeSpaceForUL receives the negation: when HasChildAttributes reports true,
                // the flag is set to false, and vice versa. The same inversion applies to cases 6,
                // 8, 9, 10 and 34, so changing the value source must keep these six negations in
                // place.
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontMakeSpaceForUL, !(HasChildAttributes(reader)));
                break;
            case 5:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.NoColumnBalance, HasChildAttributes(reader));
                break;
            case 6:
                // Inverted like case 4: a true from HasChildAttributes stores false for
                // DontBlnSbDbWid.
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontBlnSbDbWid, !(HasChildAttributes(reader)));
                break;
            case 7:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.ExactOnTop, HasChildAttributes(reader));
                break;
            case 8:
                // Inverted: LeaveBackslashAlone is stored as the opposite of HasChildAttributes.
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.LeaveBackslashAlone, !(HasChildAttributes(reader)));
                break;
            case 9:
                // Inverted: DontULTrlSpc is stored as the opposite of HasChildAttributes.
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontULTrlSpc, !(HasChildAttributes(reader)));
                break;
            case 10:
                // Inverted: ExpShRtn is stored as the opposite of HasChildAttributes.
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.ExpShRtn, !(HasChildAttributes(reader)));
                break;
            case 11:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.TruncDxaExpand, HasChildAttributes(reader));
                break;
            case 12:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.LineWrapLikeWord6, HasChildAttributes(reader));
                break;
            case 13:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.PrintBodyBeforeHdr, HasChildAttributes(reader));
                break;
            case 14:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.MapPrintTextColor, HasChildAttributes(reader));
                break;
            case 15:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.WPSpace, HasChildAttributes(reader));
                break;
            case 16:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.ShowBreaksInFrames, HasChildAttributes(reader));
                break;
            case 17:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.SubOnSize, HasChildAttributes(reader));
                break;
            case 18:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.ExtraAfter, HasChildAttributes(reader));
                break;
            case 19:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.SuppressTopSpacing, HasChildAttributes(reader));
                break;
            case 20:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.SuppressTopSpacingMac5, HasChildAttributes(reader));
                break;
            case 21:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.F2ptExtLeadingOnly, HasChildAttributes(reader));
                break;
            case 22:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.SuppressSpBfAfterPgBrk, HasChildAttributes(reader));
                break;
            case 23:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.SwapBordersFacingPgs, HasChildAttributes(reader));
                break;
            case 24:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.ConvMailMergeEsc, HasChildAttributes(reader));
                break;
            case 25:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.TruncFontHeight, HasChildAttributes(reader));
                break;
            case 26:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.MWSmallCaps, HasChildAttributes(reader));
                break;
            case 27:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.PrintMet, HasChildAttributes(reader));
                break;
            case 28:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.WW6BorderRules, HasChildAttributes(reader));
                break;
            case 29:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.WrapTrailSpaces, HasChildAttributes(reader));
                break;
            case 30:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.FtnLayoutLikeWW8, HasChildAttributes(reader));
                break;
            case 31:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.SpLayoutLikeWW8, HasChildAttributes(reader));
                break;
            case 32:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.AlignTablesRowByRow, HasChildAttributes(reader));
                break;
            case 33:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.ForgetLastTabAlign, HasChildAttributes(reader));
                break;
            case 34:
                // Last of the inverted cases. Every case after this one, up to 63, passes the
                // HasChildAttributes value through unchanged.
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontAdjustLineHeightInTable, !(HasChildAttributes(reader)));
                break;
            case 35:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.UseAutospaceForFullWidthAlpha, HasChildAttributes(reader));
                break;
            case 36:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.NoSpaceRaiseLower, HasChildAttributes(reader));
                break;
            case 37:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontUseHTMLParagraphAutoSpacing, HasChildAttributes(reader));
                break;
            case 38:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.LayoutRawTableWidth, HasChildAttributes(reader));
                break;
            case 39:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.LayoutTableRowsApart, HasChildAttributes(reader));
                break;
            case 40:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.UseWord97LineBreakingRules, HasChildAttributes(reader));
                break;
            case 41:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontBreakWrappedTables, HasChildAttributes(reader));
                break;
            case 42:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontSnapToGridInCell, HasChildAttributes(reader));
                break;
            case 43:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontAllowFieldEndSelect, HasChildAttributes(reader));
                break;
            case 44:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.ApplyBreakingRules, HasChildAttributes(reader));
                break;
            case 45:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontWrapTextWithPunct, HasChildAttributes(reader));
                break;
            case 46:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontUseAsianBreakRules, HasChildAttributes(reader));
                break;
            case 47:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.UseWord2002TableStyleRules, HasChildAttributes(reader));
                break;
            case 48:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.GrowAutoFit, HasChildAttributes(reader));
                break;
            case 49:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.UseNormalStyleForList, HasChildAttributes(reader));
                break;
            case 50:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontUseIndentAsNumberingTabStop, HasChildAttributes(reader));
                break;
            case 51:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.FELineBreak11, HasChildAttributes(reader));
                break;
            case 52:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.AllowSpaceOfSameStyleInTable, HasChildAttributes(reader));
                break;
            case 53:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.WW11IndentRules, HasChildAttributes(reader));
                break;
            case 54:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontAutofitConstrainedTables, HasChildAttributes(reader));
                break;
            case 55:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.AutofitLikeWW11, HasChildAttributes(reader));
                break;
            case 56:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.UnderlineTabInNumList, HasChildAttributes(reader));
                break;
            case 57:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.HangulWidthLikeWW11, HasChildAttributes(reader));
                break;
            case 58:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.SplitPgBreakAndParaMark, HasChildAttributes(reader));
                break;
            case 59:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontVertAlignCellWithSp, HasChildAttributes(reader));
                break;
            case 60:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontBreakConstrainedForcedTables, HasChildAttributes(reader));
                break;
            case 61:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontVertAlignInTxbx, HasChildAttributes(reader));
                break;
            case 62:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.Word11KerningPairs, HasChildAttributes(reader));
                break;
            case 63:
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.CachedColBalance, HasChildAttributes(reader));
                break;
            case 64:
                // Index 64 is not a single flag: the whole element is handed to
                // ReadCompatibilityOption. This method still reports false afterwards, the same as
                // for the flag cases, so the caller treats it as interpreted rather than stored.
                ReadCompatibilityOption(reader);
                break;
            // Any index without its own case is treated like an unknown name: it is stored as a
            // stream and true is returned, which keeps the result consistent if the table gains an
            // index before its case is written.
            default:
                document.DocxPropsCompat2010.Add((Stream) hhk(reader));
                return true;
        }

        // Reached only after a recognised case. false signals that the element was interpreted,
        // rather than appended to DocxPropsCompat2010.
        return false;
    }
}
