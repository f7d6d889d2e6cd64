/*
 * Translates one child element of a document's compatibility settings into the in-memory document
 * model. The element's local name is looked up in a name-to-index table that is built on the first
 * call and kept in a static field. A matched index picks one CompatibilityOptions flag and sets it
 * from the element's toggle value, inverted in six cases. One name instead passes the reader on to
 * ReadCompatibilitySettings. A name not in the table is not interpreted: its node is copied out
 * and added to document.DocxPropsCompat2010, and the boolean result tells the caller which of the
 * two paths was taken.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using System.Xml;

internal partial class DocxReader : IDisposable
{

    /// <summary>
    /// Returns false when the element was consumed as a known option or passed to
    /// ReadCompatibilitySettings, and true when it was stored raw in DocxPropsCompat2010; the
    /// reader is expected to sit on the element whose LocalName is the option name.
    /// </summary>
    private bool ReadCompatibilityElement(XmlReader reader)
    {
        // text holds the element's local name and num2 the table index it maps to; both are
        // assigned inside the conditions below, so one read of LocalName serves both the null test
        // and the lookup.
        string text;
        int num2;
        // A null name skips the lookup entirely and falls through to the raw copy at the end of
        // the method.
        if ((text = reader.LocalName) != null)
        {
            // The table is created only when a call finds the static field empty, and it is then
            // reused for every later element, so the sixty-six Add calls below are not repeated
            // per element.
            if (KeywordTables.TokenTable107 == null)
            {
                // The initial capacity 0x42 is 66, exactly the number of entries added, so the
                // dictionary does not need to grow while it is filled. Keys use the default string
                // comparer, so matching is ordinal and case-sensitive: an element named
                // "NoColumnBalance" would not match "noColumnBalance" and would be copied raw.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(0x42);
                // Each index from 0 to 65 is used once and must match a case label in the switch
                // below; Dictionary.Add throws ArgumentException on a repeated key, so a name
                // added twice would make building the table fail.
                dictionary.Add("printMet", 0);
                dictionary.Add("layoutRawTableWidth", 1);
                dictionary.Add("ftnLayoutLikeWW8", 2);
                dictionary.Add("ftn.AsbLnLikeWW8", 3);
                dictionary.Add("f2ptExtLeadingOnly", 4);
                dictionary.Add("noTabHangInd", 5);
                dictionary.Add("wordPerfectJustification", 6);
                dictionary.Add("useNormalStyleForList", 7);
                dictionary.Add("wrapTrailSpaces", 8);
                dictionary.Add("noColumnBalance", 9);
                dictionary.Add("noFontBaselineAdjustment", 10);
                dictionary.Add("noExtraLineSpacing", 11);
                dictionary.Add("truncFontHeightsLikeWP6", 12);
                dictionary.Add("truncateFontHeightsLikeWP6", 13);
                dictionary.Add("truncateFontHeightReflectedInLineSpacing", 14);
                dictionary.Add("truncateDxaExpand", 15);
                dictionary.Add("suppressTopSpacingWP", 16);
                dictionary.Add("suppressSpBfAfterPgBrk", 17);
                dictionary.Add("allowAutoSpaceInPgbrk", 18);
                dictionary.Add("suppressSpacingForAutoList", 19);
                dictionary.Add("useWord2002TableStyleRules", 20);
                dictionary.Add("growAutoFit", 21);
                dictionary.Add("useFELayout", 22);
                dictionary.Add("useAltKinsokuLineBreakRules", 23);
                dictionary.Add("noTabIndForLeftIndSingInFirstLine", 24);
                dictionary.Add("forgetLastTabAlign", 25);
                dictionary.Add("allowForIMECharacterIncrement", 26);
                dictionary.Add("usePrinterIMEMetrics", 27);
                dictionary.Add("useNormalParagraphStyleForNewRows", 28);
                dictionary.Add("suppressExtraLinespacingAtSnapPosition", 29);
                dictionary.Add("suppressExtraLinespacing", 30);
                dictionary.Add("dontAdjustLineHeightInTable", 31);
                dictionary.Add("underlineTabInNumList", 32);
                dictionary.Add("dontAllowFieldEndSelect", 33);
                dictionary.Add("autofitLikeWW11", 34);
                dictionary.Add("allowZeroSpaceBeforeAfter", 35);
                dictionary.Add("allowZeroCharacterHeight", 36);
                dictionary.Add("lineHeightChangeAffectsAtLeastInTable", 37);
                dictionary.Add("suppressSpacingAtTopOfPage", 38);
                dictionary.Add("suppressSpacingWithAtLeastSetting", 39);
                dictionary.Add("suppressExtraLinespacingDuringAutoListNumbering", 40);
                dictionary.Add("extraAfter37Indent", 41);
                dictionary.Add("applyBreakingRules14", 42);
                dictionary.Add("suppressTopSpacingReversePONoDUA", 43);
                dictionary.Add("dontUseNormalStyleForLists", 44);
                dictionary.Add("dontWPAlign", 45);
                dictionary.Add("dontWPJust", 46);
                dictionary.Add("dontWPSpace", 47);
                // "dontAllowFieldEndSel" and "dontAllowFieldEndSelect" (index 33) are separate
                // keys because lookup is exact, and each leads to its own case.
                dictionary.Add("dontAllowFieldEndSel", 48);
                dictionary.Add("dontCenterTabs", 49);
                dictionary.Add("dontConvMailMergeEsc", 50);
                dictionary.Add("dontExpandShiftReturn", 51);
                dictionary.Add("dontFtnLayoutLikeWW8", 52);
                dictionary.Add("dontGrowAutofit", 53);
                dictionary.Add("dontMapBackSpace2SInGB", 54);
                dictionary.Add("dontMapPriorPrintColorInGB", 55);
                dictionary.Add("dontRightAlignSectionCut", 56);
                dictionary.Add("dontSplitPgBreakAndParaMarkInGB", 57);
                // The lowercase "s" in this key matters under the ordinal comparer; only an
                // element spelled exactly this way reaches case 58.
                dictionary.Add("dontsuppressSpBfAfterPgInGB", 58);
                dictionary.Add("dontSwapGBFAndGBFacingPages", 59);
                dictionary.Add("dontUseAutoSpacingForFullWidthAlpha", 60);
                dictionary.Add("dontWrapTextWithPunct", 61);
                dictionary.Add("dontUseNormalStyleForDocList", 62);
                dictionary.Add("dontUseAutoHangingPunct", 63);
                dictionary.Add("noSpaceForUL", 64);
                dictionary.Add("emsp2sp", 65);
                // Storing the finished table in the static field is what makes the null test above
                // false on every later call, so this block runs once.
                KeywordTables.TokenTable107 = dictionary;
            }
            // TryGetValue leaves num2 at 0 on a miss, but that value is never used, because a miss
            // goes straight to the raw copy; only a hit enters the switch.
            if (KeywordTables.TokenTable107.TryGetValue(text, out num2))
            {
                // The switch is keyed on the index alone, so which option a name sets depends on
                // the table entries and these case labels staying aligned; renumbering an entry
                // sends that name to a different option. Each case returns false at once, which
                // keeps a handled element from reaching the raw copy below.
                switch (num2)
                {
                    // GetCompatibility() is called again in every case, and here the stored flag
                    // equals the toggle value exactly as ReadToggleValue returns it.
                    case 0:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.OrigWordTableRules, ReadToggleValue(reader));
                        return false;

                    case 1:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.WPJust, ReadToggleValue(reader));
                        return false;

                    case 2:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.NoTabForInd, ReadToggleValue(reader));
                        return false;

                    case 3:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.NoExtLeading, ReadToggleValue(reader));
                        return false;

                    // This case, together with cases 6, 8, 9, 10 and 34, stores the negation of
                    // the toggle: a toggle read as true sets DontMakeSpaceForUL to false, and a
                    // toggle read as false sets it to true.
                    case 4:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontMakeSpaceForUL, !ReadToggleValue(reader));
                        return false;

                    case 5:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.NoColumnBalance, ReadToggleValue(reader));
                        return false;

                    case 6:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontBlnSbDbWid, !ReadToggleValue(reader));
                        return false;

                    case 7:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.ExactOnTop, ReadToggleValue(reader));
                        return false;

                    case 8:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.LeaveBackslashAlone, !ReadToggleValue(reader));
                        return false;

                    // Worked trace: an element named "noColumnBalance" maps to index 9 in the
                    // table above and lands here; with a toggle that reads true, it stores
                    // DontULTrlSpc as false.
                    case 9:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontULTrlSpc, !ReadToggleValue(reader));
                        return false;

                    case 10:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.ExpShRtn, !ReadToggleValue(reader));
                        return false;

                    // From here through case 33, and again from case 35 through 64, every case
                    // copies the toggle value unchanged; only the six cases listed at case 4
                    // invert it.
                    case 11:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.TruncDxaExpand, ReadToggleValue(reader));
                        return false;

                    case 12:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.LineWrapLikeWord6, ReadToggleValue(reader));
                        return false;

                    case 13:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.PrintBodyBeforeHdr, ReadToggleValue(reader));
                        return false;

                    case 14:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.MapPrintTextColor, ReadToggleValue(reader));
                        return false;

                    case 15:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.WPSpace, ReadToggleValue(reader));
                        return false;

                    case 16:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.ShowBreaksInFrames, ReadToggleValue(reader));
                        return false;

                    case 17:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.SubOnSize, ReadToggleValue(reader));
                        return false;

                    case 18:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.ExtraAfter, ReadToggleValue(reader));
                        return false;

                    case 19:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.SuppressTopSpacing, ReadToggleValue(reader));
                        return false;

                    case 20:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.SuppressTopSpacingMac5, ReadToggleValue(reader));
                        return false;

                    // Example without inversion: "growAutoFit" is index 21, so a toggle that reads
                    // true sets F2ptExtLeadingOnly to true.
                    case 21:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.F2ptExtLeadingOnly, ReadToggleValue(reader));
                        return false;

                    case 22:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.SuppressSpBfAfterPgBrk, ReadToggleValue(reader));
                        return false;

                    case 23:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.SwapBordersFacingPgs, ReadToggleValue(reader));
                        return false;

                    case 24:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.ConvMailMergeEsc, ReadToggleValue(reader));
                        return false;

                    case 25:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.TruncFontHeight, ReadToggleValue(reader));
                        return false;

                    case 26:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.MWSmallCaps, ReadToggleValue(reader));
                        return false;

                    case 27:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.PrintMet, ReadToggleValue(reader));
                        return false;

                    case 28:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.WW6BorderRules, ReadToggleValue(reader));
                        return false;

                    case 29:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.WrapTrailSpaces, ReadToggleValue(reader));
                        return false;

                    case 30:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.FtnLayoutLikeWW8, ReadToggleValue(reader));
                        return false;

                    case 31:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.SpLayoutLikeWW8, ReadToggleValue(reader));
                        return false;

                    case 32:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.AlignTablesRowByRow, ReadToggleValue(reader));
                        return false;

                    case 33:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.ForgetLastTabAlign, ReadToggleValue(reader));
                        return false;

                    // This is the last inverted case: the name at index 34 ("autofitLikeWW11")
                    // stores the opposite of its toggle in DontAdjustLineHeightInTable.
                    case 34:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontAdjustLineHeightInTable, !ReadToggleValue(reader));
                        return false;

                    case 35:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.UseAutospaceForFullWidthAlpha, ReadToggleValue(reader));
                        return false;

                    case 36:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.NoSpaceRaiseLower, ReadToggleValue(reader));
                        return false;

                    case 37:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontUseHTMLParagraphAutoSpacing, ReadToggleValue(reader));
                        return false;

                    case 38:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.LayoutRawTableWidth, ReadToggleValue(reader));
                        return false;

                    case 39:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.LayoutTableRowsApart, ReadToggleValue(reader));
                        return false;

                    case 40:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.UseWord97LineBreakingRules, ReadToggleValue(reader));
                        return false;

                    case 41:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontBreakWrappedTables, ReadToggleValue(reader));
                        return false;

                    case 42:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontSnapToGridInCell, ReadToggleValue(reader));
                        return false;

                    case 43:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontAllowFieldEndSelect, ReadToggleValue(reader));
                        return false;

                    case 44:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.ApplyBreakingRules, ReadToggleValue(reader));
                        return false;

                    case 45:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontWrapTextWithPunct, ReadToggleValue(reader));
                        return false;

                    case 46:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontUseAsianBreakRules, ReadToggleValue(reader));
                        return false;

                    case 47:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.UseWord2002TableStyleRules, ReadToggleValue(reader));
                        return false;

                    case 48:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.GrowAutoFit, ReadToggleValue(reader));
                        return false;

                    case 49:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.UseNormalStyleForList, ReadToggleValue(reader));
                        return false;

                    case 50:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontUseIndentAsNumberingTabStop, ReadToggleValue(reader));
                        return false;

                    case 51:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.FELineBreak11, ReadToggleValue(reader));
                        return false;

                    case 52:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.AllowSpaceOfSameStyleInTable, ReadToggleValue(reader));
                        return false;

                    case 53:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.WW11IndentRules, ReadToggleValue(reader));
                        return false;

                    case 54:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontAutofitConstrainedTables, ReadToggleValue(reader));
                        return false;

                    case 55:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.AutofitLikeWW11, ReadToggleValue(reader));
                        return false;

                    case 56:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.UnderlineTabInNumList, ReadToggleValue(reader));
                        return false;

                    case 57:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.HangulWidthLikeWW11, ReadToggleValue(reader));
                        return false;

                    case 58:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.SplitPgBreakAndParaMark, ReadToggleValue(reader));
                        return false;

                    case 59:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontVertAlignCellWithSp, ReadToggleValue(reader));
                        return false;

                    case 60:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontBreakConstrainedForcedTables, ReadToggleValue(reader));
                        return false;

                    case 61:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontVertAlignInTxbx, ReadToggleValue(reader));
                        return false;

                    case 62:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.Word11KerningPairs, ReadToggleValue(reader));
                        return false;

                    case 63:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.CachedColBalance, ReadToggleValue(reader));
                        return false;

                    case 64:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.UseFELayout, ReadToggleValue(reader));
                        return false;

                    // Index 65 is the only case that sets no option here. The reader is passed
                    // whole to ReadCompatibilitySettings, and the method still reports the element
                    // as handled by returning false.
                    case 65:
                        ReadCompatibilitySettings(reader);
                        return false;
                }
            }
        }
        // Reached only when the name is null or absent from the table, since every index from 0 to
        // 65 has a case that returns; the node is copied out through CopyNodeToStream and kept in
        // DocxPropsCompat2010 rather than being dropped.
        document.DocxPropsCompat2010.Add(CopyNodeToStream(reader));
        // true tells the caller that the element was kept raw rather than mapped to a
        // compatibility option.
        return true;
    }
}
