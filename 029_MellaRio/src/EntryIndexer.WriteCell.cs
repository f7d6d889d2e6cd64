/*
 * Copies one text block's formatting into a document session's layout. WriteCell drives the pass:
 * it sends the block's surface to WriteBorder and its layer to WriteTextRun, then sets font,
 * color, position, rotation, text and alignment. WriteTextRun passes resolved fills to WriteFill,
 * which goes on to WriteColorStops for gradients or WriteLine for textures. WriteBorder also
 * reuses WriteColorStops for gradient lines. The shared CanRender flag and Sheet choose between
 * two sets of border, position and title rules.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EntryIndexer : IDisposable
{
    /// <summary>
    /// Writes border and fill first, then the block-level font and color, so that a later character
    /// run can overwrite them. Title text is chosen only when the block reports GetAutoSized;
    /// otherwise the block's own text and runs are used.
    /// </summary>
    private void WriteCell(TextBlock2 block, IDocumentSession session, bool useSheetTitle)
    {
        // Passed to RecordTableEnumerator.Decode together with the literal markup in each place
        // this method sets decoded text.
        int key = 10;
        WriteBorder(block.GetSurface(), session.GetLayout().GetBorderWriter());
        WriteTextRun(block.GetLayer(), session.GetLayout().GetBrushHost());

        // The display font is applied when the block resolves a display or has an index other than
        // -1. An auto-color format leaves the layout color untouched.
        if (block.ResolveDisplay() != null || block.GetIndex() != -1)
        {
            session.GetLayout().SetFont(CreateFont(block.BuildDisplay()));
            if (!block.BuildDisplay().formatData.IsAutoColor())
            {
                Color fontColor = block.BuildDisplay().Color();
                if (!fontColor.IsEmpty)
                {
                    if (fontColor.A != 0)
                    {
                        session.GetLayout().SetColor(block.BuildDisplay().Color());
                    }
                    else
                    {
                        // A color whose alpha byte is zero would draw invisibly, so OR-ing with
                        // 0xFF000000 forces full opacity and keeps RGB; for example 0x00336699
                        // becomes 0xFF336699.
                        session.GetLayout().SetColor(Color.FromArgb(fontColor.ToArgb() | -16777216));
                    }
                }
            }
        }

        // With CanRender, the pinned flag is always written and left/top only for blocks that are
        // not auto-sized. Without it, all three are written only for blocks that are not
        // auto-sized.
        if (CanRender)
        {
            if (!block.GetIsAutoSized())
            {
                session.GetLayout().SetLeft(block.GetLeftRaw());
                session.GetLayout().SetTop(block.GetTopRaw());
            }
            session.GetLayout().SetPinned(block.GetIsPinnedCore() || block.GetIsExpandedCore());
        }
        else if (!block.GetIsAutoSized())
        {
            session.GetLayout().SetLeft(block.GetLeftRaw());
            session.GetLayout().SetTop(block.GetTopRaw());
            session.GetLayout().SetPinned(block.GetIsPinnedCore() || block.GetIsExpandedCore());
        }

        session.GetLayout().SetPositioned(true);
        session.SetRotation(block.GetRotation());

        if (block.GetAutoSized())
        {
            // Without useSheetTitle, the decoded literal is set only when block.format is
            // non-null; otherwise no text is set here.
            if (!useSheetTitle)
            {
                if (block.format != null)
                {
                    session.SetText(RecordTableEnumerator.Decode("<arialUnicodeMS x=\"reqwreq8urw9yr8r8wqur\" y=\"9...fudusqfuysduhfsduiafudfusdhfusdhfusdhfudshfduhfuwehrucusdhfuehweufhsduh" + "fudsfuehufqwheufsduifduahfduiafuusdhfusduhfusdhfhrwey ;><!@%#@$#$@$@$^$%$#!fdfdsfdfd</arialUnicodeMS>", key));
                }
            }
            else if (CanRender)
            {
                // Only a single-record sheet or a text-based sheet kind whose first record has a
                // cell value can supply a title. If useSheetTitle is set but CanRender is false,
                // no text is set at all.
                if ((Sheet.Records.Count == 1 || ShapeCollection2.IsTextBased(Sheet.Kind()))
                    && Sheet.Records.GetAt(0).CellValue() != null)
                {
                    string title = ResolveCellText(Sheet.Records.GetAt(0));
                    if (title != null)
                    {
                        // A resolved title goes to the output's title object rather than to the
                        // session; the session text stays unset in this case.
                        Output.Title().SetText(title);
                    }
                    else
                    {
                        session.SetText(RecordTableEnumerator.Decode("<arialUnicodeMS x=\"reqwreq8urw9yr8r8wqur\" y=\"9...fudusqfuysduhfsduiafudfusdhfusdhfusdhfudshfduhfuwehrucusdhfuehweufhsduh" + "fudsfuehufqwheufsduifduahfduiafuusdhfusduhfusdhfhrwey ;><!@%#@$#$@$@$^$%$#!fdfdsfdfd</arialUnicodeMS>", key));
                    }
                }
                else
                {
                    session.SetText(RecordTableEnumerator.Decode("<arialUnicodeMS x=\"reqwreq8urw9yr8r8wqur\" y=\"9...fudusqfuysduhfsduiafudfusdhfusdhfusdhfudshfduhfuwehrucusdhfuehweufhsduh" + "fudsfuehufqwheufsduifduahfduiafuusdhfusduhfusdhfhrwey ;><!@%#@$#$@$@$^$%$#!fdfdsfdfd</arialUnicodeMS>", key));
                }
            }
        }
        else if (session.Title() == null)
        {
            // A session without a title gets empty text instead of the block's text.
            session.SetText("");
        }
        else
        {
            session.SetText(block.GetText());
            ArrayList runs = block.GetCharacterRuns();
            if (runs != null)
            {
                bool written = false;
                // Rich runs are written only when there is more than one run. An empty run list
                // skips both this step and the first-run styling below, so runs[0] is never read
                // on an empty list.
                if (runs.Count > 1)
                {
                    written = WriteRichTextRuns(runs, block.GetText(), session.GetRunWriter());
                }
                // The first run's font and color become the layout defaults after a successful
                // rich write or when exactly one run exists. A failed multi-run write leaves the
                // block-level font in place.
                if (written || runs.Count == 1)
                {
                    CellReference firstRun = (CellReference)runs[0];
                    session.GetLayout().SetFont(CreateFont(firstRun.Target()));
                    Color runColor = firstRun.Target().Color();
                    if (!runColor.IsEmpty)
                    {
                        if (runColor.A != 0)
                        {
                            session.GetLayout().SetColor(firstRun.Target().Color());
                        }
                        else
                        {
                            session.GetLayout().SetColor(Color.FromArgb(runColor.ToArgb() | -16777216));
                        }
                    }
                }
            }
        }

        // Alignment is set last, from the leading and trailing styles, whichever text branch ran.
        session.SetAlignment(Formatter.ToWeightKind(block.GetLeadingStyle()));
        session.ApplyPrimary(Formatter.ToWeightKind(block.GetTrailingStyle()));
    }

    /// <summary>
    /// Create a font from font settings
    /// </summary>
    private Font CreateFont(FontInfo2 fontInfo)
    {
        // Flags are OR-ed together, so a bold italic font yields FontStyle.Bold |
        // FontStyle.Italic. Any nonzero underline kind maps to the single Underline flag.
        FontStyle style = FontStyle.Regular;
        if (fontInfo.IsBold())
        {
            style |= FontStyle.Bold;
        }
        if (fontInfo.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (fontInfo.IsStrikeout())
        {
            style |= FontStyle.Strikeout;
        }
        if (fontInfo.UnderlineKind() != 0)
        {
            style |= FontStyle.Underline;
        }

        double size = fontInfo.Size();
        string name = fontInfo.FontName();
        Font font;
        try
        {
            font = new Font(name, (float)size, style);
        }
        catch
        {
            // If the Font constructor throws, for example because the family lacks the requested
            // style, the style is replaced by the one the loaded measurer reports. A second
            // failure propagates to the caller.
            TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(name, style, false);
            font = new Font(fontInfo.FontName(), (float)size, measurer.Style);
        }
        return font;
    }

    /// <summary>
    /// Whether two fonts are same
    /// </summary>
    private bool AreFontsEqual(Font f1, Font f2)
    {
        if (f1.Name != f2.Name)
        {
            return false;
        }
        if (f1.Size != f2.Size)
        {
            return false;
        }
        if (f1.Bold != f2.Bold)
        {
            return false;
        }
        if (f1.Italic != f2.Italic)
        {
            return false;
        }
        if (f1.Strikeout != f2.Strikeout)
        {
            return false;
        }
        if (f1.Underline != f2.Underline)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A null line leaves the writer untouched. An invisible line writes None, and an automatic
    /// line writes Automatic; both return before any color or style is written.
    /// </summary>
    private void WriteBorder(ElementRecord line, BorderWriter writer)
    {
        if (line == null)
        {
            return;
        }
        if (!line.IsVisible())
        {
            writer.Kind(TextAlign.None);
            return;
        }
        if (line.IsAutomatic())
        {
            writer.Kind(TextAlign.Automatic);
            return;
        }

        writer.Kind(Formatter.ToJoinKind(line.GetFillMode()));
        Color lineColor = line.GetColor();
        // An empty color switches the writer to auto color instead of writing a color, and the
        // color is combined with the line's alpha.
        if (!lineColor.IsEmpty)
        {
            writer.SetAutoColor(false);
            writer.SetColor(WithAlpha(line.GetColor(), line.GetAlpha()));
        }
        else
        {
            writer.SetAutoColor(true);
        }

        // Without CanRender, only the trim style and a width from the line's weight are written,
        // and gradients are skipped.
        if (!CanRender)
        {
            writer.LineEndsView().Theme(Formatter.ToTrimKind(line.GetLineStyle()));
            writer.LineEndsView().Offset(Formatter.ToSpanValue(line.GetWeight()));
            return;
        }

        if (line.IsWidthSet())
        {
            // Width is in points, so it is scaled to device units; 1.5 pt at 96 DPI gives 1.5 * 96
            // / 72 = 2.0. When no width is set, no offset is written.
            writer.LineEndsView().Offset(line.GetWidth() * Sheet.Workbook.GetDpi() / 72d);
        }
        writer.LineEndsView().Theme(Formatter.ToDashKind(line.GetPresetDash()));
        writer.LineEndsView().Brush(Formatter.ToAnchorKind(line.GetJoinType()));
        writer.LineEndsView().LineStyle(Formatter.ToTextKind(line.GetCapType()));
        writer.LineEndsView().Arrow(Formatter.ToBlendKind(line.GetBeginArrowStyle()));
        writer.LineEndsView().Unit(Formatter.ToPositionKind(line.GetBeginArrowLength()));
        writer.LineEndsView().Flow(Formatter.ToBlendKind(line.GetEndArrowStyle()));
        writer.LineEndsView().Scale(Formatter.ToPositionKind(line.GetEndArrowLength()));
        writer.LineEndsView().Align(Formatter.ToWrapKind(line.GetBeginArrowWidth()));
        writer.LineEndsView().Alignment(Formatter.ToWrapKind(line.GetEndArrowWidth()));
        writer.LineEndsView().Palette(Formatter.ToGradientKind(line.GetDashStyle()));

        if (line.GetGradient() != null)
        {
            WriteColorStops(line.GetGradient(), writer.BrushBuilder());
        }
    }

    private void WriteTextRun(ShapeColorFormat format, BrushHost brush)
    {
        if (format == null)
        {
            return;
        }

        // Fill type is written first. WriteFill may overwrite it when the format is resolved, and
        // otherwise it stays as mapped here.
        brush.SetFillType(Formatter.ToOrderKind(format.ColorType()));
        // Only solid fills take fore and back colors here, each combined with the same alpha code;
        // empty colors are skipped.
        if (format.ColorType() == ColorKind.Solid)
        {
            Color foreColor = format.Color();
            if (!foreColor.IsEmpty)
            {
                brush.SetForeColor(WithAlpha(format.Color(), format.ColorCode()));
            }
            Color backColor = format.DisplayColor();
            if (!backColor.IsEmpty)
            {
                brush.SetBackColor(WithAlpha(format.DisplayColor(), format.ColorCode()));
            }
        }

        if (format.IsResolved())
        {
            WriteFill(format.ColorInfo(), brush);
        }
        // The dirty flag is copied after all other fill settings.
        brush.SetDirty(format.IsDirty());
    }

    private void WriteFill(CellFormat2 format, BrushHost brush)
    {
        GradientBuilder gradient = brush.GetGradient();
        // Statuses other than Pattern, Gradient and Texture leave the brush as WriteTextRun set
        // it.
        switch (format.GetStatus())
        {
            case FillKind4.Pattern:
                {
                    brush.SetFillType(TextAlign.Pattern);
                    // The hatch foreground comes from the target's DisplayColor and the background
                    // from its Color, both passed through ToOpaque.
                    Color foreColor = ToOpaque(format.GetTarget().DisplayColor());
                    Color backColor = ToOpaque(format.GetTarget().Color());
                    gradient.Fill(foreColor, backColor, Formatter.ToHatchStyle(format.GetUnderline()));
                    return;
                }
            case FillKind4.Gradient:
                brush.SetFillType(TextAlign.Gradient);
                WriteColorStops(format.GetFillHandler(), gradient.GetBrushBuilder());
                return;
            case FillKind4.Texture:
                {
                    brush.SetFillType(TextAlign.Texture);
                    // The payload bytes are decoded into an image. WriteLine sets the image's
                    // layout options before the image itself is applied.
                    byte[] data = format.GetBorderHandler().GetHeaderPayload();
                    MemoryStream stream = new MemoryStream(data);
                    Image image = Image.FromStream(stream);
                    WriteLine(format, format.GetBorderHandler(), gradient.Image);
                    gradient.Image.Apply(image);
                    return;
                }
        }
    }

    /// <summary>
    /// Setting properties related to gradient
    /// </summary>
    /// <param name="fill">Gradient fill</param>
    /// <param name="builder">Brush builder</param>
    private void WriteColorStops(GradientFill fill, BrushBuilderBase builder)
    {
        builder.SetAngle(fill.Angle());
        // Placement maps to Side, and Pick maps to the Angle property, separately from the numeric
        // angle set by SetAngle.
        builder.Side = Formatter.ToScaleKind(fill.Placement());
        builder.Angle = Formatter.ToRotateKind(fill.Pick());
        for (int i = 0; i < fill.Stops().Count; i++)
        {
            ColorTint stop = fill.Stops().GetItem(i);
            Color baseColor = stop.CellColor.Color;
            // Stop percent becomes alpha by integer arithmetic: 50% gives 50 * 255 / 100 = 127,
            // and 100% gives 255. RGB is kept from the stop's cell color.
            Color stopColor = Color.FromArgb(stop.GetPercent() * 255 / 100, baseColor.R, baseColor.G, baseColor.B);
            // Each stop is added at the position GetSeconds returns, in stop order.
            builder.Palette.Add(stopColor, (float)stop.GetSeconds());
        }
    }

    private void WriteLine(CellFormat2 format, WorkbookEncryption settings, IChartImage image)
    {
        // The target's color code is applied even when settings is null, in which case nothing
        // else is written.
        image.Apply(format.GetTarget().ColorCode());
        if (settings == null)
        {
            return;
        }

        // The IsAgileEncryption flag is applied to the image and also selects which info block
        // supplies size, gaps and alignment. The standard branch instead writes fill hint, size,
        // margin, depth and scale.
        image.Apply(settings.IsAgileEncryption());
        if (settings.IsAgileEncryption())
        {
            image.Apply(settings.GetAgileInfo().Width);
            image.SetIndex(settings.GetAgileInfo().Height);
            image.SetVisible(settings.GetAgileInfo().HorizontalGap);
            image.SetTop(settings.GetAgileInfo().VerticalGap);
            image.Apply(Formatter.ToSmoothKind(settings.GetAgileInfo().Alignment));
            image.Apply(Formatter.ToRenderKind(settings.GetAgileInfo().Fill));
            return;
        }

        image.Apply(Formatter.ToHintKind(settings.GetStandardInfo().Fill));
        image.SetHeight(settings.GetStandardInfo().Width);
        image.SetWidth(settings.GetStandardInfo().Height);
        image.Spacing(settings.GetStandardInfo().Margin);
        image.Spread(settings.GetStandardInfo().Depth);
        image.Zoom(settings.GetStandardInfo().Scale);
    }
}
