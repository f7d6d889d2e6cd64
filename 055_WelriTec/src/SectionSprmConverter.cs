/// <summary>
/// Moves section and page-setup settings between a WelriTec.Section and an SprmContext in both
/// directions. WriteSection copies from the context into the section: it resets orientation, walks
/// the context's entry list and dispatches on each numeric code, then sets numbering and columns
/// and can copy raw bytes into DataArray. WriteSectionProperties goes the other way, first
/// replaying entries parsed from a short DataArray and then pushing each section and page setting
/// back into the context. Lengths are stored as twentieths, so 1440 becomes 72 on the way in and 72
/// becomes 1440 on the way out. Border sides go through BorderFormat in both directions, via
/// ApplyBorder and FillBorderFormat.
/// </summary>
internal class SectionSprmConverter {
    public static void WriteSection(SprmContext context, WelriTec.Section section, bool readData) {
        WelriTec.Documents.Borders borders = null;
        WelriTec.PageSetup pageSetup = section.PageSetup;
        // Stored value is in twentieths, so 720 gives a tab width of 36.
        pageSetup.DefaultTabWidth = context.dlj() / 20f;
        pageSetup.GutterAtTop = context.ᜥ();
        System.Collections.Generic.List<SprmEntry> entries = context.ᜭ().ᜂ();
        int count = entries.Count;
        // Must run before the loop: unless the collection holds code 12317, orientation is forced
        // to Portrait, so a value left over on the page setup does not survive; case 12317 below
        // then sets the real value.
        ResetOrientation(context.ᜭ(), pageSetup);
        for (int i = 0; i < count; i++) {
            SprmEntry entry = entries[i];
            int code = entry.ᜆ();
            switch (code) {
            case 12294:
                // The context value is inverted before it is stored.
                section.ProtectForm = !context.ᜂ();
                break;
            case 12297:
                section.BreakCode = (WelriTec.Documents.SectionBreakType)context.dlk();
                break;
            case 12298:
                pageSetup.DifferentFirstPageHeaderFooter = context.ᜫ();
                break;
            case 12306:
                if (context.ᜩ()) {
                    section.EndnoteOptions.Position = WelriTec.FootnotePosition.PrintAsEndOfDocument;
                } else {
                    section.EndnoteOptions.Position = WelriTec.FootnotePosition.PrintAsEndOfSection;
                }
                break;
            case 12307:
                // All three checks must pass; otherwise this entry leaves restart mode, step,
                // start value and distance unchanged.
                if (context.ᜁ(20501) && context.ᜁ(20507) && context.ᜁ(36886)) {
                    pageSetup.LineNumberingRestartMode = context.dlq();
                    pageSetup.LineNumberingStep = context.ᜐ();
                    pageSetup.LineNumberingStartValue = context.ᜠ();
                    pageSetup.LineNumberingDistanceFromText = context.ᜋ() / 20f;
                }
                break;
            case 12313:
                pageSetup.ColumnsLineBetween = context.dlp();
                break;
            case 12314:
                pageSetup.VerticalAlignment = (WelriTec.Documents.PageAlignment)context.ᜬ();
                break;
            case 12317:
                pageSetup.Orientation = (WelriTec.Documents.PageOrientation)context.ᜢ();
                break;
            case 12347:
                section.FootnoteOptions.Position = (WelriTec.FootnotePosition)context.dlx();
                break;
            case 12348:
                section.FootnoteOptions.RestartRule = (WelriTec.FootnoteRestartRule)context.ᜈ();
                break;
            case 12350:
                section.EndnoteOptions.RestartRule = (WelriTec.FootnoteRestartRule)context.dlv();
                break;
            case 12840:
                pageSetup.Bidi = context.ᜧ();
                break;
            case 20530:
                pageSetup.PitchType = (WelriTec.Documents.GridPitchType)context.ᜨ();
                break;
            case 20531:
                // 1 maps to RightToLeft and 4 to TopToBottomRotated; any other value, including 0,
                // gives TopToBottom. WriteSectionProperties writes the same numbers back.
                int direction = context.ᜀ();
                if (direction == 1) {
                    section.ᜀ(WelriTec.Documents.TextDirection.RightToLeft);
                } else if (direction == 4) {
                    section.ᜀ(WelriTec.Documents.TextDirection.TopToBottomRotated);
                } else {
                    section.ᜀ(WelriTec.Documents.TextDirection.TopToBottom);
                }
                break;
            case 20543:
                section.FootnoteOptions.StartNumber = context.dly();
                break;
            case 20544:
                section.FootnoteOptions.NumberFormat = (WelriTec.FootnoteNumberFormat)context.ᜡ();
                break;
            case 20545:
                section.EndnoteOptions.StartNumber = context.dlw();
                break;
            case 20546:
                section.EndnoteOptions.NumberFormat = (WelriTec.FootnoteNumberFormat)context.ᜎ();
                break;
            case 21039:
                // One code sets all three page-border fields together.
                pageSetup.PageBordersApplyType = context.ᜊ();
                pageSetup.IsFrontPageBorder = context.dlt();
                pageSetup.PageBorderOffsetFrom = context.ᜰ();
                break;
            // Each side has two codes with the same handling. The page's Borders object is fetched
            // on the first border entry and then reused for the rest of the loop.
            case 28715:
            case 53812:
                borders = EnsureBorders(borders, pageSetup);
                ApplyBorder(context.ᜀ(entry), borders.Top);
                break;
            case 28716:
            case 53813:
                borders = EnsureBorders(borders, pageSetup);
                ApplyBorder(context.ᜀ(entry), borders.Left);
                break;
            case 28717:
            case 53814:
                borders = EnsureBorders(borders, pageSetup);
                ApplyBorder(context.ᜀ(entry), borders.Bottom);
                break;
            case 28718:
            case 53815:
                borders = EnsureBorders(borders, pageSetup);
                ApplyBorder(context.ᜀ(entry), borders.Right);
                break;
            case 36899:
                pageSetup.Margins.Top = context.dll() / 20f;
                break;
            case 36900:
                pageSetup.Margins.Bottom = context.ᜑ() / 20f;
                break;
            case 36913:
                pageSetup.LinePitch = context.ᜅ() / 20f;
                break;
            case 45079:
                pageSetup.HeaderDistance = context.ᜌ() / 20f;
                break;
            case 45080:
                pageSetup.FooterDistance = context.ᜮ() / 20f;
                break;
            case 45087:
                // PageSize is a SizeF struct, so its width cannot be set on the returned copy; a
                // new size is built that keeps the current height.
                pageSetup.PageSize = new System.Drawing.SizeF(context.ᜁ() / 20f, pageSetup.PageSize.Height);
                break;
            case 45088:
                pageSetup.PageSize = new System.Drawing.SizeF(pageSetup.PageSize.Width, context.dln() / 20f);
                break;
            case 45089:
                pageSetup.Margins.Left = context.dlm() / 20f;
                break;
            case 45090:
                pageSetup.Margins.Right = context.ᜏ() / 20f;
                break;
            case 45093:
                pageSetup.Margins.Gutter = context.ᜯ() / 20f;
                break;
            }
        }
        // After the loop, column equality and page numbering come from the context itself, not
        // from the entry list.
        pageSetup.EqualColumnWidth = context.ᜦ().ᜀ();
        pageSetup.PageNumberStyle = (WelriTec.Documents.PageNumberStyle)context.ᜇ();
        pageSetup.RestartPageNumbering = context.ᜄ();
        // The start number is read only when numbering restarts; otherwise PageStartingNumber
        // keeps whatever value it had.
        if (context.ᜄ()) {
            pageSetup.PageStartingNumber = context.dlo();
        }
        int columnCount = context.ᜦ().Count;
        for (int i = 0; i < columnCount; i++) {
            ColumnSpec spec = context.ᜦ().ᜀ(i);
            // Specs with zero width are skipped, so the section can end up with fewer columns than
            // the context holds.
            if (spec.ᜁ() == 0) {
                continue;
            }
            // The column is created with zero sizes and then given the scaled width and spacing,
            // e.g. 4320 becomes 216.
            WelriTec.Column column = section.AddColumn(0f, 0f);
            column.Width = spec.ᜁ() / 20f;
            column.Space = spec.ᜀ() / 20f;
        }
        // The byte array is sized from data.ᜇ() and filled from offset 0. WriteSectionProperties
        // replays these bytes later when there are fewer than 300 of them.
        if (readData) {
            SprmCollection data = context.ᜱ();
            section.DataArray = new byte[data.ᜇ()];
            data.ᜀ(section.DataArray, 0);
        }
    }

    private static void ResetOrientation(SprmCollection sprms, WelriTec.PageSetup pageSetup) {
        // A null collection, or one that has its own orientation entry, leaves the orientation as
        // it is.
        if (sprms == null || sprms.ᜂ(12317)) {
            return;
        }
        if (pageSetup.Orientation != WelriTec.Documents.PageOrientation.Portrait) {
            pageSetup.Orientation = WelriTec.Documents.PageOrientation.Portrait;
        }
    }

    public static void WriteSectionProperties(SprmContext context, WelriTec.Section section) {
        WelriTec.PageSetup pageSetup = section.PageSetup;
        // The reverse of the read: 36 is multiplied by 20 and rounded to 720 before it is stored
        // as a ushort.
        context.ᜁ((ushort)System.Math.Round((double)(pageSetup.DefaultTabWidth * 20f)));
        context.ᜃ(pageSetup.GutterAtTop);
        // Stored bytes are replayed only when there are 1 to 299 of them. An entry is added when
        // the context reports false for its code, or when it reports true for 21039 or 53799.
        if (section.DataArray != null && section.DataArray.Length < 300 && section.DataArray.Length > 0) {
            SprmCollection stored = new SprmCollection(section.DataArray, 0);
            int storedCount = stored.ᜆ();
            for (int i = 0; i < storedCount; i++) {
                SprmEntry entry = stored.ᜁ(i);
                if (!context.ᜁ(entry.ᜆ()) || context.ᜁ(21039) || context.ᜁ(53799)) {
                    context.ᜭ().ᜂ().Add(entry);
                }
            }
        }
        // TopToBottom writes nothing; other directions use the same numbers WriteSection maps back
        // (1 and 4), and any other direction writes 0.
        if (section.TextDirection != WelriTec.Documents.TextDirection.TopToBottom) {
            if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft) {
                context.ᜀ(1);
            } else if (section.TextDirection == WelriTec.Documents.TextDirection.TopToBottomRotated) {
                context.ᜀ(4);
            } else {
                context.ᜀ(0);
            }
        }
        // Default options write nothing. Otherwise each setting is written only when HasValue
        // reports that slot: 2 position, 1 number format, 3 restart rule, 4 start number.
        if (!section.EndnoteOptions.IsDefault) {
            if (section.EndnoteOptions.HasValue(2)) {
                // An endnote position other than end of document or end of section writes no
                // position at all.
                if (section.EndnoteOptions.Position == WelriTec.FootnotePosition.PrintAsEndOfDocument) {
                    context.ᜂ(true);
                } else if (section.EndnoteOptions.Position == WelriTec.FootnotePosition.PrintAsEndOfSection) {
                    context.ᜂ(false);
                }
            }
            if (section.EndnoteOptions.HasValue(1)) {
                context.ᜇ((ushort)section.EndnoteOptions.NumberFormat);
            }
            if (section.EndnoteOptions.HasValue(3)) {
                context.ᜀ((byte)section.EndnoteOptions.RestartRule);
            }
            if (section.EndnoteOptions.HasValue(4)) {
                context.ᜃ((ushort)section.EndnoteOptions.StartNumber);
            }
        }
        if (!section.FootnoteOptions.IsDefault) {
            if (section.FootnoteOptions.HasValue(2)) {
                // The footnote position goes out as its raw enum value, matching the direct cast
                // WriteSection uses when reading it.
                context.ᜂ((byte)section.FootnoteOptions.Position);
            }
            if (section.FootnoteOptions.HasValue(1)) {
                context.ᜉ((ushort)section.FootnoteOptions.NumberFormat);
            }
            if (section.FootnoteOptions.HasValue(3)) {
                context.ᜅ((byte)section.FootnoteOptions.RestartRule);
            }
            if (section.FootnoteOptions.HasValue(4)) {
                context.ᜅ((ushort)section.FootnoteOptions.StartNumber);
            }
        }
        bool landscape = pageSetup.Orientation == WelriTec.Documents.PageOrientation.Landscape;
        ushort width = (ushort)System.Math.Round((double)(pageSetup.PageSize.Width * 20f));
        ushort height = (ushort)System.Math.Round((double)(pageSetup.PageSize.Height * 20f));
        ushort pageWidth = width;
        ushort pageHeight = height;
        // The stored sides are swapped so they agree with the orientation. A landscape page given
        // as 12240 by 15840 has width below height, so it is written as 15840 wide and 12240 high;
        // a portrait page with width above height is swapped the other way.
        if (landscape ? width < height : width > height) {
            pageWidth = height;
            pageHeight = width;
        }
        // A zero dimension is never written.
        if (pageWidth != 0) {
            context.ᜈ(pageWidth);
        }
        if (pageHeight != 0) {
            context.ᜋ(pageHeight);
        }
        if (pageSetup.VerticalAlignment != WelriTec.Documents.PageAlignment.Top) {
            context.ᜄ((byte)pageSetup.VerticalAlignment);
        }
        // Portrait writes nothing, Landscape writes 2, and any other orientation writes 1.
        if (pageSetup.Orientation != WelriTec.Documents.PageOrientation.Portrait) {
            if (landscape) {
                context.ᜆ((byte)2);
            } else {
                context.ᜆ((byte)1);
            }
        }
        // Margins, gutter and header and footer distances are always written, each rounded from
        // value times 20 into a short.
        context.ᜂ((short)System.Math.Round((double)(pageSetup.Margins.Left * 20f)));
        context.ᜅ((short)System.Math.Round((double)(pageSetup.Margins.Right * 20f)));
        context.ᜆ((short)System.Math.Round((double)(pageSetup.Margins.Top * 20f)));
        context.ᜈ((short)System.Math.Round((double)(pageSetup.Margins.Bottom * 20f)));
        context.ᜁ((short)System.Math.Round((double)(pageSetup.Margins.Gutter * 20f)));
        context.ᜄ((short)System.Math.Round((double)(pageSetup.HeaderDistance * 20f)));
        context.ᜀ((short)System.Math.Round((double)(pageSetup.FooterDistance * 20f)));
        if (pageSetup.DifferentFirstPageHeaderFooter) {
            context.ᜈ(pageSetup.DifferentFirstPageHeaderFooter);
        }
        // Line numbering is written only when a restart mode is set. A zero step or a zero
        // distance is left out, but the start value is always written.
        if (pageSetup.LineNumberingRestartMode != WelriTec.LineNumberingRestartMode.None) {
            context.ᜀ(pageSetup.LineNumberingRestartMode);
            if (pageSetup.LineNumberingStep != 0) {
                context.ᜆ((ushort)pageSetup.LineNumberingStep);
            }
            context.ᜇ((short)pageSetup.LineNumberingStartValue);
            if (pageSetup.LineNumberingDistanceFromText != 0f) {
                context.ᜃ((short)System.Math.Round((double)(pageSetup.LineNumberingDistanceFromText * 20f)));
            }
        }
        if (pageSetup.Bidi) {
            context.ᜆ(pageSetup.Bidi);
        }
        if (!pageSetup.Borders.IsDefault) {
            WelriTec.Documents.Borders borders = pageSetup.Borders;
            // One BorderFormat is reused for all four sides. This is safe because FillBorderFormat
            // overwrites every field on both of its branches, so nothing carries over from the
            // previous side. Each side is passed to two context calls, matching the two codes per
            // side that WriteSection accepts.
            BorderFormat format = new BorderFormat();
            FillBorderFormat(format, borders.Top);
            context.ᜇ(format);
            context.ᜂ(format);
            FillBorderFormat(format, borders.Left);
            context.ᜀ(format);
            context.ᜄ(format);
            FillBorderFormat(format, borders.Bottom);
            context.ᜅ(format);
            context.ᜁ(format);
            FillBorderFormat(format, borders.Right);
            context.ᜃ(format);
            context.ᜆ(format);
        }
        context.ᜀ(pageSetup.PageBordersApplyType);
        context.ᜄ(pageSetup.IsFrontPageBorder);
        context.ᜀ(pageSetup.PageBorderOffsetFrom);
        context.ᜁ((byte)pageSetup.PageNumberStyle);
        // Without a restart, codes 12305 and 20508 are passed to context.ᜭ().ᜆ instead of writing
        // a start number.
        if (pageSetup.RestartPageNumbering) {
            context.ᜅ(pageSetup.RestartPageNumbering);
            context.ᜊ((ushort)pageSetup.PageStartingNumber);
        } else {
            context.ᜭ().ᜆ(12305);
            context.ᜭ().ᜆ(20508);
        }
        // Column specs are rebuilt from scratch. With no columns, code 36876 gets 720, which is 36
        // times 20.
        context.ᜦ().Clear();
        if (section.Columns.Count <= 0) {
            context.ᜭ().ᜀ(36876, (short)720);
        } else {
            int columnCount = section.Columns.Count;
            for (int i = 0; i < columnCount; i++) {
                WelriTec.Column column = section.Columns[i];
                ColumnSpec spec = context.ᜦ().ᜁ();
                spec.ᜁ((ushort)System.Math.Round((double)(column.Width * 20f)));
                spec.ᜀ((ushort)System.Math.Round((double)(column.Space * 20f)));
            }
            // The unequal-width flag is written only when there are at least two columns and equal
            // widths are off.
            if (section.Columns.Count > 1 && !pageSetup.EqualColumnWidth) {
                context.ᜦ().ᜀ(false);
            }
        }
        context.ᜇ(pageSetup.ColumnsLineBetween);
        context.ᜃ((byte)section.BreakCode);
        context.ᜁ(section.ProtectForm);
        // Rounding with zero decimals gives the same result as the single-argument Round used
        // elsewhere.
        context.ᜄ((ushort)System.Math.Round((double)(pageSetup.LinePitch * 20f), 0));
        context.ᜂ((ushort)pageSetup.PitchType);
    }

    /// <summary>
    /// Copies one stored border side onto a Border. A format for which ᜀ() returns true leaves the
    /// border untouched.
    /// </summary>
    private static void ApplyBorder(BorderFormat format, WelriTec.Formatting.Border border) {
        if (format.ᜀ()) {
            return;
        }
        border.Color = format.ᜄ();
        border.BorderType = (WelriTec.Documents.BorderStyle)format.ᜃ();
        // Width is stored in eighths, so 12 becomes 1.5. Space is copied without scaling, just as
        // FillBorderFormat writes it.
        border.LineWidth = format.ᜉ() / 8f;
        border.Space = format.ᜅ();
        border.Shadow = format.ᜊ();
    }

    /// <summary>
    /// Fills the shared format from one side. A default border zeroes every field and uses
    /// Color.Empty, so a reused format keeps no value from an earlier side.
    /// </summary>
    private static void FillBorderFormat(BorderFormat format, WelriTec.Formatting.Border border) {
        if (!border.IsDefault) {
            format.ᜁ((byte)sprẦ.ᜁ(border.Color));
            format.ᜀ(border.Color);
            format.ᜃ((byte)border.BorderType);
            // Width goes to eighths and is rounded: 1.5 becomes 12.
            format.ᜀ((byte)System.Math.Round((double)(border.LineWidth * 8f)));
            format.ᜂ((byte)System.Math.Round((double)border.Space));
            format.ᜀ(border.Shadow);
            return;
        }
        format.ᜁ((byte)0);
        format.ᜀ(System.Drawing.Color.Empty);
        format.ᜃ((byte)0);
        format.ᜀ((byte)0);
        format.ᜂ((byte)0);
        format.ᜀ(false);
    }

    /// <summary>
    /// Returns the given Borders object if there is one; otherwise it fetches the page setup's
    /// Borders, so callers fetch it once and keep the result.
    /// </summary>
    private static WelriTec.Documents.Borders EnsureBorders(WelriTec.Documents.Borders borders, WelriTec.PageSetup pageSetup) {
        if (borders == null) {
            borders = pageSetup.Borders;
        }
        return borders;
    }
}
