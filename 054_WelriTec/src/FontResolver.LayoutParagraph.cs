using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    internal void LayoutParagraph(Paragraph paragraph, LayoutBlock node)
    {
        RectangleF bounds = node.Bounds();
        if (bounds.Height <= 0)
        {
            return;
        }

        ParagraphStyle style;
        style = paragraph.GetStyle();
        CurrentParagraph = paragraph;
        CurrentBounds = ComputeParagraphBounds(paragraph, node);
        var listFormat = (style != null && style.ListFormat.CurrentListLevel != null && style.ListFormat.HasValue(0))
            ? style.ListFormat
            : paragraph.ListFormat;

        if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text))
        {
            return;
        }

        if (node.IsPlaced)
        {
            int lineCount = node.Children().Count;
            for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
            {
                LayoutBlock line = node.Children().ItemAt(lineIndex);
                if (line.IsPlaced)
                {
                    HorizontalAlignment alignment = (node.Owner().GetLayoutInfo() as ParagraphLayoutInfo).pay();
                    int itemCount = line.Children().Count;
                    for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                    {
                        LayoutBlock item = line.Children().ItemAt(itemIndex);
                        if (item.IsPlaced)
                        {
                            if (item.Owner() is Field)
                            {
                                Field field = item.Owner() as Field;
                                SizeF size;
                                SizeF size2;
                                size = item.Bounds().Size;
                                size2 = MeasureText(field, item.Label);
                                float width = size.Width - size2.Width;
                                item.Bounds(new System.Drawing.RectangleF(item.Bounds().Location, new System.Drawing.SizeF(item.Bounds().Width - width, item.Bounds().Height)));
                                switch (alignment)
                                {
                                    case HorizontalAlignment.Left:
                                        {
                                            for (int i = itemIndex + 1; i < itemCount; i++)
                                            {
                                                LayoutBlock other = line.Children().ItemAt(i);
                                                other.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(other.Bounds().X - width, other.Bounds().Y), other.Bounds().Size));
                                            }
                                        }
                                        break;
                                    case HorizontalAlignment.Center:
                                        {
                                            for (int i = itemIndex + 1; i < itemCount; i++)
                                            {
                                                LayoutBlock other = line.Children().ItemAt(i);
                                                other.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(other.Bounds().X - width, other.Bounds().Y), other.Bounds().Size));
                                            }
                                            for (int i = 0; i < itemCount; i++)
                                            {
                                                LayoutBlock other = line.Children().ItemAt(i);
                                                other.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(other.Bounds().X + (width / 2), other.Bounds().Y), other.Bounds().Size));
                                            }
                                        }
                                        break;
                                    case HorizontalAlignment.Right:
                                        {
                                            for (int i = itemIndex; i >= 0; i--)
                                            {
                                                LayoutBlock other = line.Children().ItemAt(i);
                                                other.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(other.Bounds().X + width, other.Bounds().Y), other.Bounds().Size));
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        Color backColor = paragraph.Format.BackColor;
        if (backColor.IsEmpty)
        {
            if (paragraph.ParaStyle != null && !paragraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty)
            {
                PaintColorBackground(paragraph, MeasureParagraph(paragraph, node));
            }
        }
        else if (backColor.ToArgb() != -1)
        {
            PaintColorBackground(paragraph, MeasureParagraph(paragraph, node));
        }

        if (paragraph.Format.TextureStyle != TextureStyle.TextureNone)
        {
            RectangleF textureBounds = MeasureParagraph(paragraph, node);
            PaintTextureStyle(paragraph.Format.TextureStyle, paragraph.Format.ForeColor, paragraph.Format.BackColor, textureBounds);
        }

        if (node.Owner() is Paragraph && node.Children().Count > 0 && node.Children().ItemAt(0).Owner() is Paragraph)
        {
            LayoutBlock firstLine = node.Children().ItemAt(0);
            firstLine.IsVisible = true;
            for (int i = 0; i < firstLine.Children().Count; i++)
            {
                firstLine.Children().ItemAt(i).IsVisible = true;
            }

            if (node.Label != "")
            {
                LayoutBlock lastLine = node.Children().ItemAt(node.Children().Count - 1);
                lastLine.IsPageBreak = true;
                for (int i = 0; i < lastLine.Children().Count; i++)
                {
                    lastLine.Children().ItemAt(i).IsPageBreak = true;
                }
            }
        }

        if (node.Label != "" && node.Children().Count > 0)
        {
            int lastIndex = node.Children().Count - 1;
            for (int lineIndex = 0; lineIndex < node.Children().Count; lineIndex++)
            {
                LayoutBlock line = node.Children().ItemAt(lineIndex);
                bool endsLine = false;
                if (lineIndex >= lastIndex)
                {
                    endsLine = true;
                }
                else
                {
                    LayoutBlock next = node.Children().ItemAt(lineIndex + 1);
                    if (next.Owner() is Break)
                    {
                        endsLine = true;
                    }
                    else if (next.Owner() is ParagraphHolder)
                    {
                        ParagraphHolder holder = next.Owner() as ParagraphHolder;
                        if (holder[0] is Break)
                        {
                            endsLine = true;
                        }
                    }
                }

                if (!endsLine)
                {
                    continue;
                }

                for (int i = 0; i < line.Children().Count; i++)
                {
                    line.Children().ItemAt(i).IsPageBreak = true;
                }

                if (line.Children().Count > 0 && line.Children().ItemAt(0).Alignment == Spire.Layouting.HorizontalAlignment.Justify)
                {
                    LayoutBlock first = line.Children().ItemAt(0);
                    RectangleF firstBounds = first.Bounds();
                    first.Bounds(new RectangleF(firstBounds.X, firstBounds.Y, firstBounds.Width - Convert.ToSingle(first.NestingLevel * first.AbsoluteOffset), firstBounds.Height));

                    for (int i = 1; i < line.Children().Count; i++)
                    {
                        var previousItem = (line.Children().ItemAt(i - 1).Owner().GetLayoutInfo() as LayoutInfo);
#if WELRITEC_UNSETTLED_LAYOUTFLAG7 // the layout data member hashed k=7 (no parameters) is held nowhere (twins spr_.21:175 ᜇ(), 800_6:122 ᜇ(), ParagraphLayouter.3:151 StartsWithColumnBreak on another class; no body); taken as not set
                        if (previousItem.IsFloating || previousItem.__n7902699be42c8a8e46fbbb45())
#else
                        if (previousItem.IsFloating)
#endif
                        {
                            LayoutBlock previous = line.Children().ItemAt(i - 1);
                            LayoutBlock current = line.Children().ItemAt(i);
                            if (current.Owner() is DocPicture)
                            {
                                continue;
                            }
                            if (current.Owner() is DocOleObject && (current.Owner() as DocOleObject).OlePicture != null)
                            {
                                continue;
                            }

                            RectangleF currentBounds = current.Bounds();
                            float newWidth = currentBounds.Width - (current.LineSpacing != 0f ? Convert.ToSingle(current.NestingLevel * current.AbsoluteOffset) : 0f);
                            if (current.TabAlignment == WelriTec.Documents.TabJustification.Right || current.TabAlignment == WelriTec.Documents.TabJustification.Centered)
                            {
                                continue;
                            }
                            RectangleF previousBounds = previous.Bounds();
                            current.Bounds(new RectangleF(previousBounds.X + previousBounds.Width, currentBounds.Y, newWidth, currentBounds.Height));
                        }
                        else
                        {
                            LayoutBlock current = line.Children().ItemAt(i);
                            if (current.AbsoluteOffset > 0f)
                            {
                                RectangleF currentBounds = current.Bounds();
                                float newWidth = currentBounds.Width - (current.LineSpacing != 0f ? Convert.ToSingle(current.NestingLevel * current.AbsoluteOffset) : 0f);
                                if (current.TabAlignment != WelriTec.Documents.TabJustification.Right && current.TabAlignment != WelriTec.Documents.TabJustification.Centered)
                                {
                                    current.Bounds(new RectangleF(currentBounds.X, currentBounds.Y, newWidth, currentBounds.Height));
                                }
                            }
                        }
                    }
                }
            }

            DrawBarTabs(paragraph, node);
        }

        for (int i = 0; i < node.Children().Count; i++)
        {
            ArrangeWrappedObjects(node.Children().ItemAt(i));
        }

        if (!IsLeadingLineBreak(node))
        {
            DrawListNumber(paragraph, node, true);
        }

        DrawParagraphBorder(paragraph, paragraph.Format, node);
    }

    private RectangleF ComputeParagraphBounds(Paragraph paragraph, LayoutBlock node)
    {
        RectangleF bounds = node.Bounds();
        Section section = paragraph.GetOwnerSection();
        if (section == null)
        {
            return bounds;
        }

        if (section.Columns.Count > 1)
        {
            int columnIndex = node.Ordinal;
            if (columnIndex > -1 && columnIndex < section.Columns.Count)
            {
                float columnWidth = section.Columns[columnIndex].Width;
                if (FloatComparer.cnf(bounds.Width, columnWidth, 0.005f) < 0)
                {
                    bounds = new RectangleF(bounds.Location, new SizeF(columnWidth - paragraph.Format.RightIndent, bounds.Height));
                }
            }
        }
        else
        {
            SizeF pageSize = section.PageSetup.PageSize;
            float right = pageSize.Width - section.PageSetup.Margins.Right - paragraph.Format.RightIndent;
            bounds = new RectangleF(bounds.Location, new SizeF(right - bounds.Left, bounds.Height));
        }

        return bounds;
    }

    private void DrawBarTabs(Paragraph paragraph, LayoutBlock node)
    {
        for (int i = 0; i < paragraph.Format.Tabs.Count; i++)
        {
            if (paragraph.Format.Tabs[i].Justification != TabJustification.Bar)
            {
                continue;
            }

            RectangleF bounds = node.Bounds();
            float x = paragraph.Format.Tabs[i].Position + bounds.X;
            PointF start = new PointF(x, bounds.Y);
            PointF end = new PointF(x, bounds.Bottom + paragraph.Format.AfterSpacing);
            eml().DrawLine(Pens.Black, start, end);
        }
    }

    internal void LayoutBordersAndShading(Paragraph paragraph, LayoutBlock node)
    {
        DocumentObject a = FindAncestorBlock(paragraph.Owner);
        RectangleF bkv = node.Bounds();
        float c = emg(node);
        if (c != bkv.Top)
        {
            float d;
            d = bkv.Y - c;
            bkv.Y = c;
            bkv.Height = bkv.Height + d;
        }

        if (!paragraph.Format.Borders.NoBorder)
        {
            bkv.Y = bkv.Y - paragraph.Format.Borders.Top.LineWidth;
            bkv.Height = bkv.Height + (paragraph.Format.Borders.Top.LineWidth + paragraph.Format.Borders.Bottom.LineWidth);
        }

        if (!(a is Section))
        {
            return;
        }

        Color e;
        if (paragraph.Format.HasValue(21))
        {
            e = paragraph.Format.BackColor;
        }
        else if (paragraph.ParaStyle != null)
        {
            e = paragraph.ParaStyle.ParagraphFormat.BackColor;
        }
        else
        {
            e = Color.Empty;
        }

        if (paragraph.Format.IsFrame)
        {
            float frameWidth = paragraph.Format.FrameWidthEx;
            if (bkv.Width < frameWidth)
            {
                bkv.Width = frameWidth;
            }
            FillSolidRectangle(e, bkv);
        }
        else
        {
            bkv = new System.Drawing.RectangleF(((Section)a).PageSetup.Margins.Left + paragraph.Format.LeftIndent, bkv.Y, ((Section)a).PageSetup.ClientWidth - paragraph.Format.LeftIndent - paragraph.Format.RightIndent, bkv.Height);
            FillSolidRectangle(e, bkv);
        }
    }
}
