/*
 * Serializes table row, cell and table-style formatting into the base class's Writer. It emits
 * numbered properties through calls such as method_80, method_83 and method_48, grouped in
 * WriteScope blocks that are opened with a number pair and closed when disposed. WriteRowFormat
 * and WriteRowGridAndRevisions write two separate groups of row properties, WriteCellFormat writes
 * cell properties, and WriteStyleProperties walks a style's entries and routes each part to the
 * character, paragraph, row and cell writers. Most properties are written only when HasKey reports
 * their numeric key, so unset values produce no output. Revision writers call back into the row
 * and cell writers with the revision's own format, so nesting goes as deep as the revision data
 * does.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;

internal class TableWriter : WriterBase
{
    /// <summary>
    /// Set once in the constructor from the context argument and used only by WriteStyleProperties,
    /// for run and paragraph formats.
    /// </summary>
    private DocumentFormatWriter? documentWriter;

    internal TableWriter(DocumentFormatWriter context, ref Document document) : base(ref context, ref document)
    {
        documentWriter = context;
    }

    /// <summary>
    /// Writes a width as a type code under property 0 and the value under property 2. Style Value2
    /// maps to code 2, Value3 to 1 and any other style to 0. The int cast truncates the value, so
    /// 12.9 becomes 12. A null argument writes nothing.
    /// </summary>
    internal void WriteWidthInfo(PreferredWidthInfo? widthInfo)
    {
        if (widthInfo == null)
        {
            return;
        }
        LineStyle style = widthInfo.method_65();

        if (style != LineStyle.Value2)
        {
            if (style == LineStyle.Value3)
            {
                Writer.method_80(0, 1);
            }
            else
            {
                Writer.method_80(0, 0);
            }
        }
        else
        {
            Writer.method_80(0, 2);
        }

        Writer.method_83(2, (int)widthInfo.method_63());
    }

    /// <summary>
    /// Wraps WriteWidthInfo in a scope opened as (4, 0), or as (4, 2) when useAlternateScope is
    /// true, and closes it once the width is written. A null width writes nothing and opens no
    /// scope.
    /// </summary>
    internal void WriteWidthInfoScoped(byte id, PreferredWidthInfo? widthInfo, bool useAlternateScope = false)
    {
        if (widthInfo == null)
        {
            return;
        }
        if (!useAlternateScope)
        {
            using WriteScope? scope = new(ref Writer, 4, 0);
            WriteWidthInfo(widthInfo);
            return;
        }
        using (WriteScope? scope = new(ref Writer, 4, 2))
        {
            WriteWidthInfo(widthInfo);
        }
    }

    /// <summary>
    /// Writes a type code under property 0 and a value under property 2, using a mapping that
    /// differs from WriteWidthInfo: Value1 gives type 0, Value2 gives type 3 and any other style
    /// gives type 1. The argument is dereferenced without a null check, so it must be non-null.
    /// </summary>
    internal void WritePreferredWidth(PreferredWidthInfo? widthInfo)
    {
        byte widthType = 0;
        int widthValue;
        LineStyle style = widthInfo!.method_65();

        if (style != LineStyle.Value1)
        {
            if (style == LineStyle.Value2)
            {
                widthType = 3;
            }
            else
            {
                widthType = 1;
            }
        }
        else
        {
            widthType = 0;
        }

        Writer.method_80(0, widthType);

        // This is the value kept for type 0. Convert.ToInt32 rounds halves to even, so 2.5 gives 2
        // and 3.5 gives 4.
        widthValue = System.Convert.ToInt32(widthInfo.method_63());

        if (widthType != 1)
        {
            if (widthType == 3)
            {
                // Type 3 multiplies method_63 by 100, halves it, then rounds with Math.Round
                // (halves go to even). For example, 12.5 gives 625, and 0.25 gives 12.5, which
                // rounds to 12.
                widthValue = System.Convert.ToInt32(System.Math.Round((double)((100f * widthInfo.method_63()) / 2f)));
            }
        }
        else
        {
            // Type 1 ignores method_63 and writes method_66 instead, rounded by Convert.ToInt32.
            widthValue = System.Convert.ToInt32(widthInfo.method_66());
        }

        Writer.method_83(2, widthValue);
    }

    /// <summary>
    /// Writes value under property id inside a scope (4, 0), or (4, 2) when useAlternateScope is
    /// true. The int cast truncates toward zero, so -1.7 becomes -1.
    /// </summary>
    internal void WriteScaledValueScoped(byte id, float value, bool useAlternateScope = false)
    {
        if (!useAlternateScope)
        {
            using (WriteScope? scope = new(ref Writer, 4, 0))
            {
                Writer.method_83(id, (int)value);
            }
        }
        else
        {
            using (WriteScope? scope = new(ref Writer, 4, 2))
            {
                Writer.method_83(id, (int)value);
            }
        }
    }

    /// <summary>
    /// Writes type code 1 under property 0, then the twips value rounded by Convert.ToInt32 under
    /// property 2. WritePaddings uses this for each side.
    /// </summary>
    internal void WriteTwipsValue(float twips)
    {
        Writer.method_80(0, 1);
        Writer.method_83(2, System.Convert.ToInt32(twips));
    }

    /// <summary>
    /// Writes each side that HasKey reports, in this order: left (key 1, scope 0), top (key 2,
    /// scope 1), right (key 4, scope 2), bottom (key 3, scope 3). For right and bottom the key and
    /// scope numbers do not match. Each value is in points and is multiplied by
    /// UnitConverter.TwipsPerPoint. A null or default Paddings writes nothing.
    /// </summary>
    internal void WritePaddings(WelriTec.Formatting.Paddings paddings)
    {
        if (paddings != null && !paddings.IsDefault)
        {
            if (paddings.HasKey(1))
            {
                using WriteScope? scope = new(ref Writer, 0, 0);
                WriteTwipsValue(paddings.Left * UnitConverter.TwipsPerPoint);
            }

            if (paddings.HasKey(2))
            {
                using WriteScope? scope = new(ref Writer, 1, 0);
                WriteTwipsValue(paddings.Top * UnitConverter.TwipsPerPoint);
            }

            if (paddings.HasKey(4))
            {
                using WriteScope? scope = new(ref Writer, 2, 0);
                WriteTwipsValue(paddings.Right * UnitConverter.TwipsPerPoint);
            }

            if (paddings.HasKey(3))
            {
                using WriteScope? scope = new(ref Writer, 3, 0);
                WriteTwipsValue(paddings.Bottom * UnitConverter.TwipsPerPoint);
            }
        }
    }

    /// <summary>
    /// Writes floating-table placement in this order: horizontal anchor (property 0), horizontal
    /// offset (7), horizontal alignment (2), vertical anchor (3), vertical offset (8), vertical
    /// alignment (5), then the four distances inside a (6, 2) scope. Null or default positioning
    /// writes nothing.
    /// </summary>
    internal void WriteTablePositioning(RowFormat.TablePositioning? positioning)
    {
        if (positioning != null && !positioning.IsDefault)
        {
            WelriTec.HorizontalRelation horizontalRelation = positioning.HorizRelationTo;
            // Page gives 1, Margin gives 0, and every other relation gives 2.
            switch (horizontalRelation)
            {
                case WelriTec.HorizontalRelation.Page:
                    Writer.method_80(0, 1);
                    break;
                case WelriTec.HorizontalRelation.Margin:
                    Writer.method_80(0, 0);
                    break;
                default:
                    Writer.method_80(0, 2);
                    break;
            }
            // The point offset is converted to twips, then truncated by the int cast.
            Writer.method_83(7, (int)(positioning.HorizPositionEx * UnitConverter.TwipsPerPoint));
            WelriTec.HorizontalPosition horizontalPosition = positioning.HorizPositionAbs;
            // A position outside the five listed cases writes no property 2 at all.
            switch (horizontalPosition)
            {
                case WelriTec.HorizontalPosition.Left:
                    Writer.method_80(2, 2);
                    break;
                case WelriTec.HorizontalPosition.Center:
                    Writer.method_80(2, 0);
                    break;
                case WelriTec.HorizontalPosition.Right:
                    Writer.method_80(2, 4);
                    break;
                case WelriTec.HorizontalPosition.Inside:
                    Writer.method_80(2, 1);
                    break;
                case WelriTec.HorizontalPosition.Outside:
                    Writer.method_80(2, 3);
                    break;
            }
            WelriTec.VerticalRelation verticalRelation = positioning.VertRelationTo;
            switch (verticalRelation)
            {
                case WelriTec.VerticalRelation.Page:
                    Writer.method_80(3, 1);
                    break;
                case WelriTec.VerticalRelation.Margin:
                    Writer.method_80(3, 0);
                    break;
                default:
                    Writer.method_80(3, 2);
                    break;
            }
            Writer.method_83(8, (int)(positioning.VertPositionEx * UnitConverter.TwipsPerPoint));
            WelriTec.VerticalPosition verticalPosition = positioning.VertPositionAbs;
            // A vertical position outside the six listed cases writes no property 5.
            switch (verticalPosition)
            {
                case WelriTec.VerticalPosition.Inline:
                    Writer.method_80(5, 2);
                    break;
                case WelriTec.VerticalPosition.Top:
                    Writer.method_80(5, 5);
                    break;
                case WelriTec.VerticalPosition.Center:
                    Writer.method_80(5, 1);
                    break;
                case WelriTec.VerticalPosition.Bottom:
                    Writer.method_80(5, 0);
                    break;
                case WelriTec.VerticalPosition.Inside:
                    Writer.method_80(5, 3);
                    break;
                case WelriTec.VerticalPosition.Outside:
                    Writer.method_80(5, 4);
                    break;
            }
            using WriteScope? scope = new(ref Writer, 6, 2);
            Writer.method_83(4, (int)positioning.DistanceFromLeft);
            Writer.method_83(5, (int)positioning.DistanceFromTop);
            Writer.method_83(6, (int)positioning.DistanceFromRight);
            Writer.method_83(7, (int)positioning.DistanceFromBottom);
        }
    }

    /// <summary>
    /// Writes the author and date, then writes the revision's format through WriteRowFormat inside
    /// scope (11, 0). method_0 must return a RowFormat, or the explicit cast throws
    /// InvalidCastException. WriteRowFormat calls back here for key 10010, so recursion continues
    /// while each nested format carries that key. A null revision writes nothing.
    /// </summary>
    internal void WriteRowRevision(sprぶ revision)
    {
        if (revision == null)
        {
            return;
        }
        Context.WriteAuthorAndDate(revision.Author!, revision.DateTime, "", "");
        using WriteScope? scope = new(ref Writer, 11, 0);
        WriteRowFormat((RowFormat)revision.method_0());
    }

    /// <summary>
    /// Follows the same pattern as WriteRowRevision, but uses scope (13, 0) and
    /// WriteRowGridAndRevisions, which calls back here for its own key 10010.
    /// </summary>
    internal void WriteRowRevisionProperties(sprぶ revision)
    {
        if (revision == null)
        {
            return;
        }
        Context.WriteAuthorAndDate(revision.Author!, revision.DateTime, "", "");
        using WriteScope? scope = new(ref Writer, 13, 0);
        WriteRowGridAndRevisions((RowFormat)revision.method_0());
    }

    /// <summary>
    /// Writes the revision's cell format with tableWidth 0, so WriteCellFormat never converts a
    /// revision's preferred width into a percentage.
    /// </summary>
    internal void WriteCellRevision(sprぶ revision)
    {
        if (revision == null)
        {
            return;
        }
        Context.WriteAuthorAndDate(revision.Author!, revision.DateTime, "", "");
        using WriteScope? scope = new(ref Writer, 12, 0);
        WriteCellFormat((CellFormat)revision.method_0(), 0f);
    }

    /// <summary>
    /// Writes the first group of row properties. Alignment, preferred width and layout are written
    /// on every call. Everything else depends on HasKey, a non-default value or a positive spacing.
    /// A null format writes nothing.
    /// </summary>
    internal void WriteRowFormat(RowFormat? rowFormat)
    {
        if (rowFormat == null)
        {
            return;
        }

        // Keys 4500 and 4510 are each converted to int with Convert.ToInt32 and written inside
        // their own scopes, 15 and 16.
        if (rowFormat.HasKey(4500))
        {
            using WriteScope? scope = new(ref Writer, 15, 0);
            Writer.method_48(System.Convert.ToInt32(rowFormat.method_5(4500)));
        }

        if (rowFormat.HasKey(4510))
        {
            using WriteScope? scope = new(ref Writer, 16, 0);
            Writer.method_48(System.Convert.ToInt32(rowFormat.method_5(4510)));
        }

        using (WriteScope scope = new(ref Writer, 2, 0))
        {
            {
                byte alignment = 1;
                WelriTec.Documents.RowAlignment rowAlignment = rowFormat.HorizontalAlignment;

                // Center gives 2, Right gives 0, and every other alignment, including Left, gives
                // 1.
                switch (rowAlignment)
                {
                    case WelriTec.Documents.RowAlignment.Center:
                        alignment = 2;
                        break;
                    case WelriTec.Documents.RowAlignment.Right:
                        alignment = 0;
                        break;
                    default:
                        alignment = 1;
                        break;
                }

                Writer.method_54(alignment);
            }
        }

        if (rowFormat.HasKey(4340))
        {
            using WriteScope? scope = new(ref Writer, 19, 0);
            Writer.method_48((int)rowFormat.RowIndent);
        }

        // This write is unconditional, and WritePreferredWidth dereferences its argument, so
        // TablePreferredWidthInfo must be non-null here.
        using (WriteScope scope = new(ref Writer, 4, 0))
        {

            WritePreferredWidth(rowFormat.TablePreferredWidthInfo);
        }

        // Paddings and borders need both their key (3 or 1) and a non-default value. Shading is
        // checked only for null and default.
        if (rowFormat.HasKey(3) && !rowFormat.Paddings.IsDefault)
        {
            using WriteScope? scope = new(ref Writer, 5, 0);
            WritePaddings(rowFormat.Paddings);
        }

        if (rowFormat.HasKey(1) && !rowFormat.Borders.IsDefault)
        {
            using WriteScope? scope = new(ref Writer, 6, 0);
            Context.WriteBorders(rowFormat.Borders, false);
        }

        if (rowFormat.Shading != null && !rowFormat.Shading.IsDefault)
        {
            using WriteScope? scope = new(ref Writer, 7, 0);
            Context.WriteShading(rowFormat.Shading);
        }

        if (rowFormat.HasKey(4006))
        {
            Writer.method_78(10, (string)rowFormat.method_5(4006)!);
        }

        if (rowFormat.HasKey(4140))
        {
            // The two XORs flip bits 9 and 10 before writing. For example, 512 becomes 1024, 1536
            // becomes 0, and 0 becomes 1536.
            int flags = (int)rowFormat.method_5(4140)!;
            flags ^= 512;
            flags ^= 1024;
            Writer.method_77(9, flags);
        }

        using (WriteScope scope = new(ref Writer, 12, 0))
        {
            // AutoFit gives 1, and any other layout type gives 2.
            byte layout = 1;

            if (rowFormat.LayoutType == WelriTec.LayoutType.AutoFit)
            {
                layout = 1;
            }
            else
            {
                layout = 2;
            }

            Writer.method_54(layout);
        }

        // This needs key 120 as well as a non-null, non-default Positioning. WriteTablePositioning
        // repeats the null and default test itself.
        if (rowFormat.HasKey(120) && rowFormat.Positioning != null && !rowFormat.Positioning.IsDefault)
        {
            using WriteScope? scope = new(ref Writer, 11, 0);
            WriteTablePositioning(rowFormat.Positioning);
        }

        if (rowFormat.HasKey(10010))
        {
            // Opens scope (13, 0) around the format revision. WriteRowRevision then writes that
            // revision's RowFormat back through this method.
            using (WriteScope scope = new(ref Writer, 13, 0))
            {
                WriteRowRevision(rowFormat.FormatRevision);
            }
        }

        // Gated on CellSpacing being positive, while the value written is CellSpacingEx converted
        // to twips and truncated.
        if (rowFormat.CellSpacing > 0f)
        {
            using WriteScope? scope = new(ref Writer, 20, 0);
            Writer.method_48((int)(rowFormat.CellSpacingEx * UnitConverter.TwipsPerPoint));
        }

        // Keys 5000 and 5010 are each written as a method_54 marker (17 or 18) followed by the
        // string through method_63. This happens only when method_5 returns non-null.
        if ((string?)rowFormat.method_5(5000) != null)
        {
            Writer.method_54(17);
            Writer.method_63((string)rowFormat.method_5(5000)!);
        }

        if ((string?)rowFormat.method_5(5010) != null)
        {
            Writer.method_54(18);
            Writer.method_63((string)rowFormat.method_5(5010)!);
        }
    }

    /// <summary>
    /// Writes the second group of row properties, mostly gated by HasKey: page break, grid-after
    /// and grid-before, alignment, spacing, height, key 4040, delete and insert revisions, and the
    /// format revision. A null format writes nothing.
    /// </summary>
    internal void WriteRowGridAndRevisions(RowFormat? rowFormat)
    {
        if (rowFormat == null)
        {
            return;
        }

        // Written only when true, so false is never written.
        if (rowFormat.IsBreakAcrossPages)
        {
            Writer.method_81(0, rowFormat.IsBreakAcrossPages);
        }

        // Scope (12, 2) opens if either the count key 5105 or the width key 4260 is present, and
        // it holds whichever of the two exist. Grid-before below has the same shape, with keys
        // 5104 and 4250 and scope 13.
        if (rowFormat.HasKey(5105) || rowFormat.HasKey(4260))
        {
            using WriteScope scope = new(ref Writer, 12, 2);
            if (rowFormat.HasKey(5105))
            {
                Writer.method_83(1, rowFormat.GridAfter);
            }

            if (rowFormat.HasKey(4260))
            {
                using WriteScope innerScope = new(ref Writer, 8, 2);
                WritePreferredWidth(rowFormat.GridAfterWidth);
            }
        }

        if (rowFormat.HasKey(5104) || rowFormat.HasKey(4250))
        {
            using WriteScope scope = new(ref Writer, 13, 2);
            if (rowFormat.HasKey(5104))
            {
                Writer.method_83(2, rowFormat.GridBefore);
            }

            if (rowFormat.HasKey(4250))
            {
                using WriteScope innerScope = new(ref Writer, 9, 2);
                WritePreferredWidth(rowFormat.GridBeforeWidth);
            }
        }

        // Uses the same mapping as WriteRowFormat (Center 2, Right 0, anything else 1), but under
        // property 3 and only when key 4010 is set.
        if (rowFormat.HasKey(4010))
        {
            WelriTec.Documents.RowAlignment rowAlignment = rowFormat.HorizontalAlignment;

            switch (rowAlignment)
            {
                case WelriTec.Documents.RowAlignment.Center:
                    Writer.method_80(3, 2);
                    break;
                case WelriTec.Documents.RowAlignment.Right:
                    Writer.method_80(3, 0);
                    break;
                default:
                    Writer.method_80(3, 1);
                    break;
            }
        }

        if (rowFormat.HasKey(4290))
        {
            // CellSpacingEx is converted from points to twips and truncated before writing under
            // property 18.
            Writer.method_83(18, (int)(rowFormat.CellSpacingEx * UnitConverter.TwipsPerPoint));
        }

        if (rowFormat.HasKey(4120))
        {
            using WriteScope scope = new(ref Writer, 5, 2);
            // Exactly gives height rule 2, the enum's zero value gives 0, and any other value
            // gives 1. The height is then converted from points to twips and truncated.
            if (rowFormat.HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
            {
                Writer.method_80(6, 2);
            }
            else if ((int)rowFormat.HeightType == 0)
            {
                Writer.method_80(6, 0);
            }
            else
            {
                Writer.method_80(6, 1);
            }

            Writer.method_83(19, (int)(rowFormat.Height * UnitConverter.TwipsPerPoint));
        }

        if (rowFormat.HasKey(4040))
        {
            // The value stored under key 4040 must unbox as bool, or the cast throws.
            Writer.method_81(14, (bool)rowFormat.method_5(4040)!);
        }

        if (rowFormat.HasKey(10012))
        {
            Context.WriteRevision(15, rowFormat.DeleteRevision);
        }

        if (rowFormat.HasKey(10014))
        {
            Context.WriteRevision(16, rowFormat.InsertRevision);
        }

        // Calls WriteRowRevisionProperties, which writes the revision's format back through this
        // method inside scope (13, 0).
        if (rowFormat.HasKey(10010))
        {
            using WriteScope scope = new(ref Writer, 17, 2);
            WriteRowRevisionProperties(rowFormat.FormatRevision);
        }
    }

    /// <summary>
    /// Writes cell properties in a fixed order, each gated by HasKey. tableWidth is used only to
    /// turn an unset preferred width into a percentage; both callers in this class pass 0, which
    /// skips that step.
    /// </summary>
    internal void WriteCellFormat(CellFormat? cellFormat, float tableWidth)
    {
        if (cellFormat == null)
        {
            return;
        }

        if (cellFormat.HasKey(3900))
        {
            // The grid span is written directly under property 0, without a scope.
            Writer.method_83(0, cellFormat.GridSpan);
        }

        if (cellFormat.HasKey(3170) && !cellFormat.Shading.IsDefault)
        {
            using WriteScope? scope = new(ref Writer, 1, 2);
            Context.WriteShading(cellFormat.Shading);
        }

        if (cellFormat.HasKey(1) && !cellFormat.Borders.IsDefault)
        {
            using WriteScope? scope = new(ref Writer, 2, 2);
            Context.WriteBorders(cellFormat.Borders, false);
        }

        // Paddings are skipped when the cell is marked SamePaddingsAsTable, even if key 3 is
        // present.
        if (cellFormat.HasKey(3) && !cellFormat.SamePaddingsAsTable && !cellFormat.Paddings.IsDefault)
        {
            using WriteScope? scope = new(ref Writer, 6, 2);
            WritePaddings(cellFormat.Paddings);
        }

        if (cellFormat.HasKey(3012))
        {
            // A zero width with style Value1 becomes a percentage when both widths are positive.
            // For example, TwipCellWidth 2880 and tableWidth 9600 give 2880*100/9600 = 30. The
            // cell's own PreferredWidth receives that value and LineStyle.Value2 through method_67
            // and method_69 before WritePreferredWidth runs, which maps Value2 to type 3.
            if (cellFormat.PreferredWidth.method_63() == 0f && cellFormat.PreferredWidth.method_65() == LineStyle.Value1 && tableWidth > 0f && cellFormat.TwipCellWidth > 0)
            {
                cellFormat.PreferredWidth.method_67((int)(cellFormat.TwipCellWidth * 100 / tableWidth));
                cellFormat.PreferredWidth.method_69(LineStyle.Value2);
            }

            using WriteScope? scope = new(ref Writer, 3, 2);
            WritePreferredWidth(cellFormat.PreferredWidth);
        }

        if (cellFormat.HasKey(3060))
        {
            // Bottom gives 2, Middle gives 1, and any other alignment gives 0.
            switch ((WelriTec.Documents.VerticalAlignment)cellFormat.method_5(3060)!)
            {
                case WelriTec.Documents.VerticalAlignment.Bottom:
                    Writer.method_80(4, 2);
                    break;
                case WelriTec.Documents.VerticalAlignment.Middle:
                    Writer.method_80(4, 1);
                    break;
                default:
                    Writer.method_80(4, 0);
                    break;
            }
        }

        // Key 3030 (property 5) and key 3040 (property 15) both map Start to 1 and Continue to 2.
        // Any other value writes nothing.
        if (cellFormat.HasKey(3030))
        {
            switch ((WelriTec.Documents.CellMerge)cellFormat.method_5(3030)!)
            {
                case WelriTec.Documents.CellMerge.Start:
                    Writer.method_80(5, 1);
                    break;
                case WelriTec.Documents.CellMerge.Continue:
                    Writer.method_80(5, 2);
                    break;
            }
        }

        if (cellFormat.HasKey(3040))
        {
            switch ((WelriTec.Documents.CellMerge)cellFormat.method_5(3040)!)
            {
                case WelriTec.Documents.CellMerge.Start:
                    Writer.method_80(15, 1);
                    break;
                case WelriTec.Documents.CellMerge.Continue:
                    Writer.method_80(15, 2);
                    break;
            }
        }

        if (cellFormat.HasKey(10012))
        {
            Context.WriteRevision(7, cellFormat.DeleteRevision);
        }

        if (cellFormat.HasKey(10014))
        {
            Context.WriteRevision(7, cellFormat.InsertRevision);
        }

        if (cellFormat.HasKey(10010))
        {
            using WriteScope? scope = new(ref Writer, 10, 2);
            WriteCellRevision(cellFormat.FormatRevision);
        }

        if (cellFormat.HasKey(3050))
        {
            // Each listed direction has its own code from 0 to 4, and any other direction writes
            // 5.
            switch ((WelriTec.Documents.TextDirection)cellFormat.method_5(3050)!)
            {
                case WelriTec.Documents.TextDirection.TopToBottom:
                    Writer.method_80(11, 0);
                    break;
                case WelriTec.Documents.TextDirection.TopToBottomRotated:
                    Writer.method_80(11, 3);
                    break;
                case WelriTec.Documents.TextDirection.RightToLeftRotated:
                    Writer.method_80(11, 4);
                    break;
                case WelriTec.Documents.TextDirection.LeftToRight:
                    Writer.method_80(11, 2);
                    break;
                case WelriTec.Documents.TextDirection.RightToLeft:
                    Writer.method_80(11, 1);
                    break;
                default:
                    Writer.method_80(11, 5);
                    break;
            }
        }

        if (cellFormat.TextWrap)
        {
            Writer.method_81(13, !cellFormat.TextWrap);
        }

        if (cellFormat.HasKey(3190))
        {
            // The value stored under key 3190 must unbox as bool, or the cast throws.
            Writer.method_81(14, (bool)cellFormat.method_5(3190)!);
        }
    }

    /// <summary>
    /// Writes each entry from method_60 inside its own (0, 0) scope: first a code under property 1
    /// chosen by the key, then the entry's run, paragraph, row and cell parts in scopes 2 through
    /// 6. A null argument writes nothing.
    /// </summary>
    internal void WriteStyleProperties(sprヸ styles)
    {
        if (styles == null)
        {
            return;
        }
        foreach (KeyValuePair<BuiltinStyleIds, sprロ?> entry in styles.method_60())
        {
            using WriteScope? scope = new(ref Writer, 0, 0);
            // The listed keys map to codes 0 through 12 in order. A key outside these cases gets
            // no code, but its properties are still written.
            switch (entry.Key)
            {
                case BuiltinStyleIds.const_1:
                    Writer.method_75(1, 0);
                    break;
                case BuiltinStyleIds.const_2:
                    Writer.method_75(1, 1);
                    break;
                case BuiltinStyleIds.const_3:
                    Writer.method_75(1, 2);
                    break;
                case BuiltinStyleIds.const_4:
                    Writer.method_75(1, 3);
                    break;
                case BuiltinStyleIds.FirstColumn:
                    Writer.method_75(1, 4);
                    break;
                case BuiltinStyleIds.WholeTable:
                    Writer.method_75(1, 5);
                    break;
                case BuiltinStyleIds.LastRow:
                    Writer.method_75(1, 6);
                    break;
                case BuiltinStyleIds.HeaderRow:
                    Writer.method_75(1, 7);
                    break;
                case BuiltinStyleIds.FirstRow:
                    Writer.method_75(1, 8);
                    break;
                case BuiltinStyleIds.const_10:
                    Writer.method_75(1, 9);
                    break;
                case BuiltinStyleIds.const_11:
                    Writer.method_75(1, 10);
                    break;
                case BuiltinStyleIds.LastColumn:
                    Writer.method_75(1, 11);
                    break;
                case BuiltinStyleIds.const_13:
                    Writer.method_75(1, 12);
                    break;
            }
            // The value is dereferenced without a check, so every entry must have a non-null
            // value.
            sprロ? properties = entry.Value;
            if (properties!.RunPr != null)
            {
                using (WriteScope innerScope = new(ref Writer, 2, 0))
                {
                    // Run and paragraph formats go through documentWriter, not Context.
                    documentWriter!.WriteCharacterFormat(properties.RunPr);
                }
            }

            if (properties.ParaPr != null)
            {
                using (WriteScope innerScope = new(ref Writer, 3, 0))
                {
                    // The paragraph format is written with its three extra arguments passed as
                    // null.
                    documentWriter!.WriteParagraphFormat(properties.ParaPr!, null!, null!, null!);
                }
            }

            if (properties.method_57() != null)
            {
                using (WriteScope innerScope = new(ref Writer, 4, 0))
                {
                    // The as cast yields null for anything that is not a RowFormat, and
                    // WriteRowFormat then writes nothing inside the open scope.
                    WriteRowFormat(properties.method_57() as RowFormat);
                }
            }

            if (properties.method_53() != null)
            {
                using (WriteScope innerScope = new(ref Writer, 5, 0))
                {
                    WriteRowGridAndRevisions(properties.method_55() as RowFormat);
                }
            }

            if (properties.method_55() != null)
            {
                using (WriteScope innerScope = new(ref Writer, 6, 0))
                {
                    WriteCellFormat(properties.method_53() as CellFormat, 0f);
                    continue;
                }
            }
        }
    }
}
