using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    internal void LayoutParagraph(Paragraph paragraph, LayoutNode node)
    {
        RectangleF bounds = node.itw();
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

        if (node.isg())
        {
            int lineCount = node.iub().Count;
            for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
            {
                LayoutNode line = node.iub().iuu(lineIndex);
                if (line.isg())
                {
                    HorizontalAlignment alignment = (node.iua().Identity() as ParagraphLayoutInfo).pay();
                    int itemCount = line.iub().Count;
                    for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                    {
                        LayoutNode item = line.iub().iuu(itemIndex);
                        if (item.isg())
                        {
                            if (item.iua() is Field)
                            {
                                Field field = item.iua() as Field;
                                SizeF size;
                                SizeF size2;
                                size = item.itw().Size;
                                size2 = MeasureText(field, item.itu());
                                float width = size.Width - size2.Width;
                                item.isl(new System.Drawing.RectangleF(item.itw().Location, new System.Drawing.SizeF(item.itw().Width - width, item.itw().Height)));
                                switch (alignment)
                                {
                                    case HorizontalAlignment.Left:
                                        {
                                            for (int i = itemIndex + 1; i < itemCount; i++)
                                            {
                                                LayoutNode other = line.iub().iuu(i);
                                                other.isl(new System.Drawing.RectangleF(new System.Drawing.PointF(other.itw().X - width, other.itw().Y), other.itw().Size));
                                            }
                                        }
                                        break;
                                    case HorizontalAlignment.Center:
                                        {
                                            for (int i = itemIndex + 1; i < itemCount; i++)
                                            {
                                                LayoutNode other = line.iub().iuu(i);
                                                other.isl(new System.Drawing.RectangleF(new System.Drawing.PointF(other.itw().X - width, other.itw().Y), other.itw().Size));
                                            }
                                            for (int i = 0; i < itemCount; i++)
                                            {
                                                LayoutNode other = line.iub().iuu(i);
                                                other.isl(new System.Drawing.RectangleF(new System.Drawing.PointF(other.itw().X + (width / 2), other.itw().Y), other.itw().Size));
                                            }
                                        }
                                        break;
                                    case HorizontalAlignment.Right:
                                        {
                                            for (int i = itemIndex; i >= 0; i--)
                                            {
                                                LayoutNode other = line.iub().iuu(i);
                                                other.isl(new System.Drawing.RectangleF(new System.Drawing.PointF(other.itw().X + width, other.itw().Y), other.itw().Size));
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

        if (node.iua() is Paragraph && node.iub().Count > 0 && node.iub().iuu(0).iua() is Paragraph)
        {
            LayoutNode firstLine = node.iub().iuu(0);
            firstLine.isx(true);
            for (int i = 0; i < firstLine.iub().Count; i++)
            {
                firstLine.iub().iuu(i).isx(true);
            }

            if (node.itu() != "")
            {
                LayoutNode lastLine = node.iub().iuu(node.iub().Count - 1);
                lastLine.isp(true);
                for (int i = 0; i < lastLine.iub().Count; i++)
                {
                    lastLine.iub().iuu(i).isp(true);
                }
            }
        }

        if (node.itu() != "" && node.iub().Count > 0)
        {
            int lastIndex = node.iub().Count - 1;
            for (int lineIndex = 0; lineIndex < node.iub().Count; lineIndex++)
            {
                LayoutNode line = node.iub().iuu(lineIndex);
                bool endsLine = false;
                if (lineIndex >= lastIndex)
                {
                    endsLine = true;
                }
                else
                {
                    LayoutNode next = node.iub().iuu(lineIndex + 1);
                    if (next.iua() is Break)
                    {
                        endsLine = true;
                    }
                    else if (next.iua() is ParagraphHolder)
                    {
                        ParagraphHolder holder = next.iua() as ParagraphHolder;
                        if (holder.__n5feceb66ffc86f38d952786c(0) is Break)
                        {
                            endsLine = true;
                        }
                    }
                }

                if (!endsLine)
                {
                    continue;
                }

                for (int i = 0; i < line.iub().Count; i++)
                {
                    line.iub().iuu(i).isp(true);
                }

                if (line.iub().Count > 0 && line.iub().iuu(0).its() == TableAlignment.Justify)
                {
                    LayoutNode first = line.iub().iuu(0);
                    RectangleF firstBounds = first.itw();
                    first.isl(new RectangleF(firstBounds.X, firstBounds.Y, firstBounds.Width - Convert.ToSingle(first.ito() * first.itt()), firstBounds.Height));

                    for (int i = 1; i < line.iub().Count; i++)
                    {
                        var previousItem = line.iub().iuu(i - 1).iua().Identity();
                        if (previousItem.__ne7f6c011776e8db7cd330b54() || previousItem.__n7902699be42c8a8e46fbbb45())
                        {
                            LayoutNode previous = line.iub().iuu(i - 1);
                            LayoutNode current = line.iub().iuu(i);
                            if (current.iua() is DocPicture)
                            {
                                continue;
                            }
                            if (current.iua() is DocOleObject && (current.iua() as DocOleObject).OlePicture != null)
                            {
                                continue;
                            }

                            RectangleF currentBounds = current.itw();
                            float newWidth = currentBounds.Width - (current.itr() != 0f ? Convert.ToSingle(current.ito() * current.itt()) : 0f);
                            if (current.itn() == CpuTier.Medium || current.itn() == CpuTier.Low)
                            {
                                continue;
                            }
                            RectangleF previousBounds = previous.itw();
                            current.isl(new RectangleF(previousBounds.X + previousBounds.Width, currentBounds.Y, newWidth, currentBounds.Height));
                        }
                        else
                        {
                            LayoutNode current = line.iub().iuu(i);
                            if (current.itt() > 0f)
                            {
                                RectangleF currentBounds = current.itw();
                                float newWidth = currentBounds.Width - (current.itr() != 0f ? Convert.ToSingle(current.ito() * current.itt()) : 0f);
                                if (current.itn() != CpuTier.Medium && current.itn() != CpuTier.Low)
                                {
                                    current.isl(new RectangleF(currentBounds.X, currentBounds.Y, newWidth, currentBounds.Height));
                                }
                            }
                        }
                    }
                }
            }

            DrawBarTabs(paragraph, node);
        }

        for (int i = 0; i < node.iub().Count; i++)
        {
            ArrangeWrappedObjects(node.iub().iuu(i));
        }

        if (!IsLeadingLineBreak(node))
        {
            DrawListNumber(paragraph, node, true);
        }

        DrawParagraphBorder(paragraph, paragraph.Format, node);
    }

    private RectangleF ComputeParagraphBounds(Paragraph paragraph, LayoutNode node)
    {
        RectangleF bounds = node.itw();
        Section section = paragraph.adoe();
        if (section == null)
        {
            return bounds;
        }

        if (section.Columns.Count > 1)
        {
            int columnIndex = node.isk();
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

    private void DrawBarTabs(Paragraph paragraph, LayoutNode node)
    {
        for (int i = 0; i < paragraph.Format.Tabs.Count; i++)
        {
            if (paragraph.Format.Tabs[i].Justification != TabJustification.Bar)
            {
                continue;
            }

            RectangleF bounds = node.itw();
            float x = paragraph.Format.Tabs[i].Position + bounds.X;
            PointF start = new PointF(x, bounds.Y);
            PointF end = new PointF(x, bounds.Bottom + paragraph.Format.AfterSpacing);
            eml().DrawLine(Pens.Black, start, end);
        }
    }

    internal void LayoutBordersAndShading(Paragraph paragraph, LayoutNode node)
    {
        DocumentObject a = FindAncestorBlock(paragraph.Owner);
        RectangleF bkv = node.itw();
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
