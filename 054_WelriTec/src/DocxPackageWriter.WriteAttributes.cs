/*
 * Turns a CompatibilityOptionSet into a fixed sequence of calls on the class's writer field, with
 * names taken from its tagNames indexer. Each compatibility option listed below gets exactly one
 * MapNamespaceOptional call. The last argument of that call is a boolean read from the set, and
 * six of the options are inverted before being passed. After the option calls, up to three extra
 * groups of writer calls run, each only when its own test on the settings object succeeds.
 */
using System;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
        /// <summary>
        /// Runs straight through with no loops or early returns, so the option calls always reach
        /// the writer before any of the groups. Arguments are evaluated left to right, so a null
        /// settings throws on the first line after the tagNames lookup and before any
        /// MapNamespaceOptional call is made.
        /// </summary>
        private void WriteAttributes(CompatibilityOptionSet settings)
        {
            // Most options pass IsEnabled unchanged, so the writer receives true exactly when the
            // option is in the set. The order of these lines is the order in which the writer
            // receives the calls.
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.OrigWordTableRules));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.WPJust));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.NoTabForInd));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.NoExtLeading));
            // Inverted: the writer receives true when DontMakeSpaceForUL is not enabled. For
            // example, a set containing DontMakeSpaceForUL makes IsEnabled return true, so false
            // is passed; an empty set passes true.
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], !settings.IsEnabled(CompatibilityOptions.DontMakeSpaceForUL));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.NoColumnBalance));
            // Inverted like the DontMakeSpaceForUL line. The same applies to the
            // LeaveBackslashAlone, DontULTrlSpc, ExpShRtn and DontAdjustLineHeightInTable lines,
            // six inversions in all.
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], !settings.IsEnabled(CompatibilityOptions.DontBlnSbDbWid));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.ExactOnTop));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], !settings.IsEnabled(CompatibilityOptions.LeaveBackslashAlone));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], !settings.IsEnabled(CompatibilityOptions.DontULTrlSpc));
            // ExpShRtn has no Dont prefix but is still negated, so whether a line is inverted
            // cannot be read from the option name. Each new or edited line has to be checked
            // against this list.
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], !settings.IsEnabled(CompatibilityOptions.ExpShRtn));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.TruncDxaExpand));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.LineWrapLikeWord6));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.PrintBodyBeforeHdr));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.MapPrintTextColor));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.ShowBreaksInFrames));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.SubOnSize));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.ExtraAfter));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.SuppressTopSpacing));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.SuppressTopSpacingMac5));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.F2ptExtLeadingOnly));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.SuppressSpBfAfterPgBrk));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.SwapBordersFacingPgs));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.ConvMailMergeEsc));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.TruncFontHeight));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.MWSmallCaps));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.PrintMet));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.WW6BorderRules));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.WrapTrailSpaces));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.FtnLayoutLikeWW8));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.SpLayoutLikeWW8));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.AlignTablesRowByRow));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.ForgetLastTabAlign));
            // Sixth and last inverted option; every line after this one passes IsEnabled directly.
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], !settings.IsEnabled(CompatibilityOptions.DontAdjustLineHeightInTable));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.UseAutospaceForFullWidthAlpha));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.NoSpaceRaiseLower));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontUseHTMLParagraphAutoSpacing));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.LayoutRawTableWidth));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.LayoutTableRowsApart));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.UseWord97LineBreakingRules));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontBreakWrappedTables));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontSnapToGridInCell));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontAllowFieldEndSelect));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.ApplyBreakingRules));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontWrapTextWithPunct));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontUseAsianBreakRules));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.UseWord2002TableStyleRules));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.GrowAutoFit));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.UseFELayout));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.UseNormalStyleForList));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontUseIndentAsNumberingTabStop));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.FELineBreak11));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.AllowSpaceOfSameStyleInTable));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.WW11IndentRules));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontAutofitConstrainedTables));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.AutofitLikeWW11));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.UnderlineTabInNumList));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.HangulWidthLikeWW11));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.SplitPgBreakAndParaMark));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontVertAlignCellWithSp));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontBreakConstrainedForcedTables));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.DontVertAlignInTxbx));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.Word11KerningPairs));
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.CachedColBalance));
            // WPSpace is the final option call. An option in the set that has no line here
            // produces no call from this method.
            writer.MapNamespaceOptional(string.Empty, tagNames[string.Empty], settings.IsEnabled(CompatibilityOptions.WPSpace));

            // First optional group, guarded by zni(), which takes no SettingKind, unlike the two
            // later tests. When it returns false, none of the calls inside the block run.
            if (settings.zni())
            {
                // The three groups share one shape: a two-argument aezt, three four-argument aezq
                // calls, and a parameterless aezq. A change to the shape of one group should be
                // checked against the other two.
                writer.aezt(string.Empty, tagNames[string.Empty]);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                // The parameterless aezq overload ends this group before the next test is
                // evaluated.
                writer.aezq();
            }

            // Guarded by zki with SettingKind.overrideTableStyleFontSizeAndJustification. This
            // test does not depend on the zni() result, so anywhere from zero to all three groups
            // can run, always in the order written.
            if (settings.zkj(SettingKind.overrideTableStyleFontSizeAndJustification))
            {
                writer.aezt(string.Empty, tagNames[string.Empty]);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                // Ends the second group; the OpenTypeFeatures test runs whether or not this group
                // ran.
                writer.aezq();
            }

            // Last group, guarded by zkj with SettingKind.OpenTypeFeatures. If all three tests
            // fail, the method's only effect is the option calls above.
            if (settings.zkj(SettingKind.OpenTypeFeatures))
            {
                writer.aezt(string.Empty, tagNames[string.Empty]);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                // Closing call of the final group; nothing after it runs in this method.
                writer.aezq();
            }
        }
}
