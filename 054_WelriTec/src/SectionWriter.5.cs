/*
 * Converts section properties between a BodyStory's property records and a Section with its
 * PageSetup, in both directions. WriteSectionContent walks the record list from story.enp().ydu()
 * and switches on each record's crd() code to fill the section. It then reads the column list and
 * can copy the raw record bytes into Section.DataArray. WriteSection goes the other way: it first
 * replays records saved in DataArray, then pushes each section and page setup value into the
 * story. Lengths are divided by 20 on reading and multiplied by 20 with rounding on writing, and
 * both directions share the border helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Holds no state of its own; every method is static and works only on the story, section, page
/// setup and border objects passed to it.
/// </summary>
internal class SectionWriter
{
    /// <summary>
    /// Reads the story into the section. When copyData is true, the bytes of story.epm() are also
    /// kept in Section.DataArray, which WriteSection can replay later.
    /// </summary>
    public static void WriteSectionContent(BodyStory story, Section section, bool copyData)
    {
        // borders stays null until the first border record arrives, so PageSetup.Borders is only
        // fetched when a border record is present.
        Sprm sprm = null;
        Borders borders = null;
        PageSetup pageSetup = section.PageSetup;
        // Raw values are twenty times the page setup value, so a raw 720 becomes a tab width of
        // 36.
        pageSetup.DefaultTabWidth = (float)story.enn() / 20f;
        List<Sprm> list = story.enp().ydu();
        int count = list.Count;
        // This reset runs before the loop, so a code 12317 record later in the list can still set
        // Orientation and override the forced Portrait.
        ResetOrientation(story.enp(), pageSetup);
        int index = 0;
        while (index < count)
        {
            sprm = list[index];
            // Codes that no case matches are skipped without changing the section.
            int code = sprm.crd();
            switch (code)
            {
                case 12294:
                    // ProtectForm takes the inverse of story.eod().
                    section.ProtectForm = !story.eod();
                    break;
                case 12297:
                    section.BreakCode = (SectionBreakType)story.enw();
                    break;
                case 12298:
                    pageSetup.DifferentFirstPageHeaderFooter = story.env();
                    break;
                case 12306:
                    if (story.epe())
                    {
                        section.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfDocument;
                    }
                    else
                    {
                        section.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfSection;
                    }
                    break;
                case 12307:
                    // All three eno checks must be true for the line numbering fields to be set;
                    // otherwise the four properties keep whatever values they already had.
                    if (story.eno(20501) && story.eno(20507) && story.eno(36886))
                    {
                        pageSetup.LineNumberingRestartMode = story.eor();
                        pageSetup.LineNumberingStep = story.eos();
                        pageSetup.LineNumberingStartValue = story.eot();
                        pageSetup.LineNumberingDistanceFromText = (float)story.eou() / 20f;
                    }
                    break;
                case 12313:
                    pageSetup.ColumnsLineBetween = story.eoq();
                    break;
                case 12314:
                    pageSetup.VerticalAlignment = (PageAlignment)story.eoj();
                    break;
                case 12317:
                    pageSetup.Orientation = (PageOrientation)story.eog();
                    break;
                case 12347:
                    section.FootnoteOptions.Position = (FootnotePosition)story.epi();
                    break;
                case 12348:
                    section.FootnoteOptions.RestartRule = (FootnoteRestartRule)story.enm();
                    break;
                case 12350:
                    section.EndnoteOptions.RestartRule = (FootnoteRestartRule)story.epf();
                    break;
                case 12840:
                    pageSetup.Bidi = story.eom();
                    break;
                case 20530:
                    pageSetup.PitchType = (GridPitchType)(int)story.eop();
                    break;
                case 20531:
                    {
                        // Only 1 and 4 get their own direction; every other value, including 0,
                        // falls back to LeftToRight.
                        int direction = story.enu();
                        if (direction == 1)
                        {
                            section.TextDirection = TextDirection.RightToLeft;
                        }
                        else if (direction == 4)
                        {
                            section.TextDirection = TextDirection.TopToBottomRotated;
                        }
                        else
                        {
                            section.TextDirection = TextDirection.LeftToRight;
                        }
                        break;
                    }
                case 20543:
                    section.FootnoteOptions.StartNumber = story.epj();
                    break;
                case 20544:
                    section.FootnoteOptions.NumberFormat = (FootnoteNumberFormat)story.epk();
                    break;
                case 20545:
                    section.EndnoteOptions.StartNumber = story.epg();
                    break;
                case 20546:
                    section.EndnoteOptions.NumberFormat = (FootnoteNumberFormat)story.eph();
                    break;
                case 21039:
                    pageSetup.PageBordersApplyType = story.eoo();
                    pageSetup.IsFrontPageBorder = story.epb();
                    pageSetup.PageBorderOffsetFrom = story.epc();
                    break;
                case 28715:
                    {
                        // Each side has two codes that feed the same Border: 28715 and 53812 both
                        // reach Top. If both are present, the later record overwrites whatever
                        // fields ReadBorder sets.
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Top);
                        break;
                    }
                case 28716:
                    {
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Left);
                        break;
                    }
                case 28717:
                    {
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Bottom);
                        break;
                    }
                case 28718:
                    {
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Right);
                        break;
                    }
                case 36899:
                    // Margins, distances and line pitch all use the same conversion, for example a
                    // raw 1440 gives 72.
                    pageSetup.Margins.Top = (float)story.eoa() / 20f;
                    break;
                case 36900:
                    pageSetup.Margins.Bottom = (float)story.enz() / 20f;
                    break;
                case 36913:
                    pageSetup.LinePitch = (float)story.eof() / 20f;
                    break;
                case 45079:
                    pageSetup.HeaderDistance = (float)story.enq() / 20f;
                    break;
                case 45080:
                    pageSetup.FooterDistance = (float)story.ens() / 20f;
                    break;
                case 45087:
                    // SizeF is a struct, so a new size is built that replaces the width and keeps
                    // the current height; case 45088 does the reverse. A raw 12240 gives a width
                    // of 612.
                    pageSetup.PageSize = new SizeF((float)story.eno() / 20f, pageSetup.PageSize.Height);
                    break;
                case 45088:
                    pageSetup.PageSize = new SizeF(pageSetup.PageSize.Width, (float)story.eoh() / 20f);
                    break;
                case 45089:
                    pageSetup.Margins.Left = (float)story.eoc() / 20f;
                    break;
                case 45090:
                    pageSetup.Margins.Right = (float)story.eoe() / 20f;
                    break;
                case 45093:
                    pageSetup.Margins.Gutter = (float)story.eok() / 20f;
                    break;
                case 53812:
                    {
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Top);
                        break;
                    }
                case 53813:
                    {
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Left);
                        break;
                    }
                case 53814:
                    {
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Bottom);
                        break;
                    }
                case 53815:
                    {
                        borders = EnsureBorders(borders, pageSetup);
                        BorderWriter borderData = story.enu(sprm);
                        ReadBorder(borderData, borders.Right);
                        break;
                    }
            }
            index++;
        }

        // These four values are read after the loop and do not depend on which records the list
        // contained.
        section.PageSetup.EqualColumnWidth = story.eny().wvz();
        section.PageSetup.PageNumberStyle = (PageNumberStyle)story.eoi();
        section.PageSetup.RestartPageNumbering = story.enr();
        // PageStartingNumber is only assigned when restarting; otherwise the section keeps its
        // previous starting number.
        if (story.enr())
        {
            section.PageSetup.PageStartingNumber = story.eon();
        }

        ColumnData columnData = null;
        int columnIndex = 0;
        int columnCount = story.eny().Count;
        while (columnIndex < columnCount)
        {
            columnData = story.eny().wvz(columnIndex);
            // Entries with a zero first value are skipped and add no column. Each other entry
            // creates a column through AddColumn(0f, 0f) and then overwrites its width and space,
            // so a raw 4320 gives a width of 216.
            if (columnData.lau() != 0)
            {
                Column column = section.AddColumn(0f, 0f);
                column.Width = (float)columnData.lau() / 20f;
                column.Space = (float)columnData.lav() / 20f;
            }
            columnIndex++;
        }

        if (copyData)
        {
            RecordStream stream = story.epm();
            // The array is sized from the stream before ckp fills it from offset 0.
            section.DataArray = new byte[stream.__n7902699be42c8a8e46fbbb45()];
            stream.ckp(section.DataArray, 0);
        }
    }

    /// <summary>
    /// Forces Portrait unless the stream is null or ydu(12317) returns true; in those two cases the
    /// orientation is left as it is.
    /// </summary>
    private static void ResetOrientation(RecordStream stream, PageSetup pageSetup)
    {
        if (stream == null || stream.ydu(12317))
        {
            return;
        }

        if (pageSetup.Orientation != PageOrientation.Portrait)
        {
            pageSetup.Orientation = PageOrientation.Portrait;
        }
    }

    /// <summary>
    /// Writes the section back into the story. Saved raw records are replayed first, so the
    /// explicit writes that follow come after them.
    /// </summary>
    public static void WriteSection(BodyStory story, Section section)
    {
        // The reverse of the read conversion: a tab width of 36 is rounded and written as 720.
        story.eno((ushort)Math.Round(section.PageSetup.DefaultTabWidth * 20f));
        // Only a DataArray of 1 to 299 bytes is replayed; null, empty or longer arrays are
        // ignored.
        if (section.DataArray != null && section.DataArray.Length < 300 && section.DataArray.Length > 0)
        {
            RecordStream stream = new RecordStream(section.DataArray, 0);
            Sprm sprm = null;
            int count = stream.__n2c624232cdd221771294dfbb();
            for (int i = 0; i < count; i++)
            {
                sprm = stream.ydv(i);
                // A saved record is added when story.eno(code) is false for its own code, or when
                // eno is true for either 21039 or 53799.
                if (!story.eno(sprm.crd()) || story.eno(21039) || story.eno(53799))
                {
                    story.enp().ydu().Add(sprm);
                }
            }
        }

        // The default direction writes nothing; otherwise RightToLeft maps to 1,
        // TopToBottomRotated to 4 and anything else to 0, matching the values the reader accepts.
        if (section.TextDirection != default(TextDirection))
        {
            if (section.TextDirection == TextDirection.RightToLeft)
            {
                story.enu(1);
            }
            else if (section.TextDirection == TextDirection.TopToBottomRotated)
            {
                story.enu(4);
            }
            else
            {
                story.enu(0);
            }
        }

        // Default endnote options write nothing. Otherwise each HasValue index gates one field, so
        // only the fields that were set reach the story.
        if (!section.EndnoteOptions.IsDefault)
        {
            if (section.EndnoteOptions.HasValue(2))
            {
                if (section.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
                {
                    story.eod(true);
                }
                else if (section.EndnoteOptions.Position == default(FootnotePosition))
                {
                    story.eod(false);
                }
            }

            if (section.EndnoteOptions.HasValue(1))
            {
                story.env((ushort)section.EndnoteOptions.NumberFormat);
            }

            if (section.EndnoteOptions.HasValue(3))
            {
                story.enu((byte)section.EndnoteOptions.RestartRule);
            }

            if (section.EndnoteOptions.HasValue(4))
            {
                story.enx((ushort)section.EndnoteOptions.StartNumber);
            }
        }

        if (!section.FootnoteOptions.IsDefault)
        {
            // Unlike endnotes, the footnote position is written as its raw byte value.
            if (section.FootnoteOptions.HasValue(2))
            {
                story.eod((byte)section.FootnoteOptions.Position);
            }

            if (section.FootnoteOptions.HasValue(1))
            {
                story.enl((ushort)section.FootnoteOptions.NumberFormat);
            }

            if (section.FootnoteOptions.HasValue(3))
            {
                story.eof((byte)section.FootnoteOptions.RestartRule);
            }

            if (section.FootnoteOptions.HasValue(4))
            {
                story.eof((ushort)section.FootnoteOptions.StartNumber);
            }
        }

        SizeF size = section.PageSetup.PageSize;
        // A zero width or height is skipped, so the story keeps its previous value for that
        // dimension.
        if (size.Width != 0f)
        {
            story.enm((ushort)Math.Round(size.Width * 20f));
        }

        size = section.PageSetup.PageSize;
        if (size.Height != 0f)
        {
            story.eoi((ushort)Math.Round(size.Height * 20f));
        }

        if (section.PageSetup.VerticalAlignment != PageAlignment.Top)
        {
            story.enr((byte)section.PageSetup.VerticalAlignment);
        }

        if (section.PageSetup.Orientation != PageOrientation.Portrait)
        {
            story.eob((byte)section.PageSetup.Orientation);
        }

        // Margins and header and footer distances are always written, and are cast to short, so
        // they can be negative.
        story.eod((short)Math.Round(section.PageSetup.Margins.Left * 20f));
        story.eof((short)Math.Round(section.PageSetup.Margins.Right * 20f));
        story.eob((short)Math.Round(section.PageSetup.Margins.Top * 20f));
        story.enm((short)Math.Round(section.PageSetup.Margins.Bottom * 20f));
        story.eno((short)Math.Round(section.PageSetup.Margins.Gutter * 20f));
        story.enr((short)Math.Round(section.PageSetup.HeaderDistance * 20f));
        story.enu((short)Math.Round(section.PageSetup.FooterDistance * 20f));

        if (section.PageSetup.DifferentFirstPageHeaderFooter)
        {
            story.env(section.PageSetup.DifferentFirstPageHeaderFooter);
        }

        // Line numbering is only written when a restart mode is set. Within it, a zero step and a
        // zero distance are skipped, while the start value is always written.
        if (section.PageSetup.LineNumberingRestartMode != LineNumberingRestartMode.None)
        {
            story.enu(section.PageSetup.LineNumberingRestartMode);
            if (section.PageSetup.LineNumberingStep != 0)
            {
                story.eob((ushort)section.PageSetup.LineNumberingStep);
            }

            story.env((short)section.PageSetup.LineNumberingStartValue);
            if (section.PageSetup.LineNumberingDistanceFromText != 0f)
            {
                story.enx((short)Math.Round(section.PageSetup.LineNumberingDistanceFromText * 20f));
            }
        }

        if (section.PageSetup.Bidi)
        {
            story.enx(section.PageSetup.Bidi);
        }

        // One BorderWriter is reused for all four sides. WriteBorder overwrites every field before
        // each side is passed to its two story calls.
        if (!section.PageSetup.Borders.IsDefault)
        {
            Borders borders = section.PageSetup.Borders;
            BorderWriter borderWriter = new BorderWriter();
            WriteBorder(borderWriter, borders.Top);
            story.env(borderWriter);
            story.eod(borderWriter);
            WriteBorder(borderWriter, borders.Left);
            story.enu(borderWriter);
            story.enr(borderWriter);
            WriteBorder(borderWriter, borders.Bottom);
            story.eof(borderWriter);
            story.eno(borderWriter);
            WriteBorder(borderWriter, borders.Right);
            story.enx(borderWriter);
            story.eob(borderWriter);
        }

        // Border apply type, front page flag, offset source and page number style are written on
        // every call, whether or not borders were set.
        story.enu(section.PageSetup.PageBordersApplyType);
        story.eof(section.PageSetup.IsFrontPageBorder);
        story.enu(section.PageSetup.PageBorderOffsetFrom);
        story.eno((byte)section.PageSetup.PageNumberStyle);

        // Without restarting, ydq is called with codes 12305 and 20508 instead of writing a
        // starting number.
        if (!section.PageSetup.RestartPageNumbering)
        {
            story.enp().ydq(12305);
            story.enp().ydq(20508);
        }
        else
        {
            story.enr(section.PageSetup.RestartPageNumbering);
            story.eoo((ushort)section.PageSetup.PageStartingNumber);
        }

        // The column list is cleared first so new entries are not appended after stale ones.
        story.eny().Clear();

        if (section.Columns.Count <= 0)
        {
            // With no columns, only the single value 720 is written under code 36876.
            story.enp().__n5feceb66ffc86f38d952786c(36876, (short)720);
        }
        else
        {
            Column column = null;
            int columnCount = section.Columns.Count;
            for (int i = 0; i < columnCount; i++)
            {
                column = section.Columns[i];
                // Each wvx() call yields a new column entry. Width and space are stored twenty
                // times larger, so 216 becomes 4320.
                ColumnData columnData = story.eny().wvx();
                columnData.lau((ushort)Math.Round(column.Width * 20f));
                columnData.lav((ushort)Math.Round(column.Space * 20f));
            }

            // wvz(false) is only called when there are several unequal columns; a single column
            // leaves the flag untouched.
            if (section.Columns.Count > 1 && !section.PageSetup.EqualColumnWidth)
            {
                story.eny().wvz(false);
            }
        }

        story.eob(section.PageSetup.ColumnsLineBetween);
        story.enx((byte)section.BreakCode);
        story.eno(section.ProtectForm);
        story.enr((ushort)Math.Round(section.PageSetup.LinePitch * 20f));
        story.eod((ushort)section.PageSetup.PitchType);
    }

    /// <summary>
    /// Copies the decoded fields into border unless reader.evh() is true, in which case the border
    /// keeps its current values.
    /// </summary>
    private static void ReadBorder(BorderWriter reader, Border border)
    {
        if (!reader.evh())
        {
            border.Color = reader.evq();
            border.BorderType = (BorderStyle)reader.evm();
            // Line width is stored in eighths, so a raw 12 gives 1.5.
            border.LineWidth = reader.evk() / 8f;
            border.Space = reader.evn();
            border.Shadow = reader.evo();
        }
    }

    /// <summary>
    /// Fills writer for one side. The else branch is needed because the writer is reused for each
    /// side. Without resetting every field to zero, empty or false, a default side would inherit
    /// the previous side's values.
    /// </summary>
    private static void WriteBorder(BorderWriter writer, Border border)
    {
        if (!border.IsDefault)
        {
            // The color is written twice, once converted through ColorConverter.edh and once as
            // the Color itself.
            writer.evf((byte)ColorConverter.edh(border.Color));
            writer.evh(border.Color);
            writer.evg((byte)border.BorderType);
            // A line width of 1.5 is multiplied by 8 and rounded to 12, the reverse of ReadBorder.
            writer.evh((byte)Math.Round(border.LineWidth * 8f));
            writer.evi((byte)Math.Round(border.Space));
            writer.evh(border.Shadow);
        }
        else
        {
            writer.evf(0);
            writer.evh(Color.Empty);
            writer.evg(0);
            writer.evh((byte)0);
            writer.evi(0);
            writer.evh(false);
        }
    }

    /// <summary>
    /// Returns the borders passed in when already set, otherwise PageSetup.Borders. The caller
    /// stores the result back into its local, so the lookup happens once per call of
    /// WriteSectionContent.
    /// </summary>
    private static Borders EnsureBorders(Borders borders, PageSetup pageSetup)
    {
        if (borders == null)
        {
            borders = pageSetup.Borders;
        }

        return borders;
    }
}
