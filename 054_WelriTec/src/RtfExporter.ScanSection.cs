/*
 * Builds an RtfBuffer from a section's document settings by running a fixed sequence of 67 tests.
 * Each test asks the object returned by Settings.zka() whether one SettingKind holds, using zkj.
 * When a test passes, the exporter's controlPrefix followed by the string from BookmarkStart.b("",
 * key) is handed to the buffer's AppendText. Many tests are negated, so their text is added when
 * the setting is absent rather than present. Pieces arrive in the order the tests are written, and
 * the method writes no fields: it only reads controlPrefix and the settings.
 */
using System;
using WelriTec;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Reads nothing from the section except section.Document.Settings. The section, its Document
    /// and that Settings must be non-null, or the first member access throws
    /// NullReferenceException. A new buffer is created on every call and handed back, so each
    /// caller gets its own result.
    /// </summary>
    private RtfExporter.RtfBuffer ScanSection(Section section)
    {
        // Passed unchanged as the second argument to every BookmarkStart.b call below. No test
        // uses a different value, so any change here affects every added piece alike.
        int key = 19;
        // Starts with nothing appended. If no test passes, it is returned exactly as created.
        RtfExporter.RtfBuffer result = new RtfExporter.RtfBuffer();

        // This and the next fourteen tests add text only when zkj reports their setting as set.
        // Each test calls zka() afresh instead of reusing a local, so every test sees whatever
        // zka() returns at that moment.
        if (section.Document.Settings.zka().zkj(SettingKind.NoTabHangIndent))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.WrapTrailSpaces))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.PrintColBlack))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.NoSpaceRaiseLower))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.NoColumnBalance))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.ConvMailMergeEsc))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.SuppressTopSpacing))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.SuppressSpBfAfterPgBrk))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.OrigWordTableRules))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.SwapBordersFacingPages))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.ShowBreaksInFrames))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.NoExtraLineSpacing))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.SubFontBySize))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.TruncateFontHeight))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.PrintBodyTextBeforeHeader))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Negated test: text is added when DontBalanceSingleByteDoubleByteWidth is not set, so a
        // settings object that reports nothing as set still triggers it. As a worked count, if zkj
        // answers false for every kind, the 38 negated tests pass and 38 pieces are added. If it
        // answers true for every kind, the 29 plain tests pass instead and 29 pieces are added.
        if (!section.Document.Settings.zka().zkj(SettingKind.DontBalanceSingleByteDoubleByteWidth))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Plain tests resume for this one and the next two, adding text only while the setting is
        // on.
        if (section.Document.Settings.zka().zkj(SettingKind.LineWrapLikeWord6))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.WPJustification))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.WPSpaceWidth))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // This and the next six tests are negated and add text while their setting is off. Keeping
        // each condition's sense exactly matters, because flipping one changes which settings
        // objects produce that piece.
        if (!section.Document.Settings.zka().zkj(SettingKind.ShapeLayoutLikeWW8))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.FootnoteLayoutLikeWW8))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.ForgetLastTabAlignment))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.AlignTablesRowByRow))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.LayoutRawTableWidth))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.LayoutTableRowsApart))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.UseWord97LineBreakingRules))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // A single plain test between two negated runs, so ApplyBreakingRules adds text only when
        // it is set.
        if (section.Document.Settings.zka().zkj(SettingKind.ApplyBreakingRules))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Negated run of five tests, ending with DontULTrailSpace. Each adds text when its setting
        // is not reported.
        if (!section.Document.Settings.zka().zkj(SettingKind.DontWrapTextWithPunctuation))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontSnapTextToGridInTableWithObjects))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontUseAsianBreakRulesInGrid))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.NoSpaceForUL))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontULTrailSpace))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Plain test for MWSmallCaps. The SelectFieldWithFirstOrLastCharacter test right after it
        // is negated again.
        if (section.Document.Settings.zka().zkj(SettingKind.MWSmallCaps))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.SelectFieldWithFirstOrLastCharacter))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Four plain tests in a row, running through DontAdjustLineHeightInTable. Each adds text
        // only when its setting holds.
        if (section.Document.Settings.zka().zkj(SettingKind.UsePrinterMetrics))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.ExactOnTop))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.WW6BorderRules))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.DontAdjustLineHeightInTable))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Three negated tests follow, through DontUseHTMLParagraphAutoSpacing. They add text while
        // those settings are absent.
        if (!section.Document.Settings.zka().zkj(SettingKind.DontVertAlignInTextbox))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.ExpandShiftReturn))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontUseHTMLParagraphAutoSpacing))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Three plain tests: SuppressTopSpacingMac5, AutospaceLikeWW7 and TransparentMetafiles
        // each add text only when set.
        if (section.Document.Settings.zka().zkj(SettingKind.SuppressTopSpacingMac5))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.AutospaceLikeWW7))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (section.Document.Settings.zka().zkj(SettingKind.TransparentMetafiles))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Five negated tests through DontBreakWrappedTables. Each adds text when its setting is
        // not reported.
        if (!section.Document.Settings.zka().zkj(SettingKind.DontVertAlignCellWithShape))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontBreakConstrainedForcedTables))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.HangulWidthLikeWW11))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontUseIndentAsNumberingTabStop))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontBreakWrappedTables))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // A lone plain test inside a negated stretch, so NoLeading adds text only when set.
        if (section.Document.Settings.zka().zkj(SettingKind.NoLeading))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // The longest negated run: this and the next fifteen tests all add text when their setting
        // is not set. A settings object with none of these sixteen kinds reported therefore adds
        // sixteen pieces here alone.
        if (!section.Document.Settings.zka().zkj(SettingKind.DontAutofitConstrainedTables))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.WW11IndentRules))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.UseNormalStyleForList))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.LeaveBackslashAlone))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DontOverrideTableStyleFontSzAndJustification))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.FlipMirrorIndents))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.UseWord2002TableStyleRules))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.FELineBreak11))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.AutofitLikeWW11))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.Word11KerningPairs))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.CachedColBalance))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.UnderlineTabInNumList))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.DisableOTKerning))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.GrowAutofit))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.AllowSpaceOfSameStyleInTable))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        if (!section.Document.Settings.zka().zkj(SettingKind.SplitPgBreakAndParaMark))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // Last plain test. Because pieces are added in test order, whatever this test adds lands
        // after every earlier piece in the buffer.
        if (section.Document.Settings.zka().zkj(SettingKind.NoExtraLineSpacing))
            result.AppendText(this.controlPrefix + BookmarkStart.b("", key));
        // The returned buffer holds between zero and 67 added pieces, in the order the tests run.
        return result;
    }
}
