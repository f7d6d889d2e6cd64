using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RichTextLayout
{
    internal float PrimaryExtent;
    internal float SecondaryExtent;
    internal float MaxLineExtent;
    internal float TotalExtent;
    internal ItemKind Direction;
    internal ItemKind Alignment;
    internal ArrayList Lines;
    private double[] scales;
    internal bool ShrinkToFit;
    internal ChartCanvas Measurer;
    private static Regex scriptPattern;
    private static Regex tokenPattern;
    internal void Draw(ShapeGroup group)
    {
        TextElement2 element = default;
        Color color = default;
        float size = default;
        FontCache font = default;
        TextLayout2 line = default;
        int index = default;
        float left = default;
        Position3D run = default;
        FontStyle style = default;
        float x = default;
        string text = default;
        IEnumerator runs = default;
        RectangleF bounds = default;
        for (int lineIndex = 0; lineIndex < Lines.Count; lineIndex++)
        {
            line = (TextLayout2)Lines[lineIndex];
            index = 0;
            left = line.Descent;
            runs = line.Positions.GetEnumerator();
            try
            {
                while (runs.MoveNext())
                {
                    run = (Position3D)runs.Current;
                    if (run == null)
                    {
                        continue;
                    }
                    color = Color.FromArgb(255, run.Owner.Token.Color());
                    style = (FontStyle)((run.Owner.Token.IsBold() ? 1 : 0) + (run.Owner.Token.IsItalic() ? 2 : 0) + (run.Owner.Token.IsStrikeout() ? 8 : 0) + (run.Owner.Token.UnderlineKind() != 0 ? 4 : 0));
                    run.Owner.Text = run.Owner.Text.Replace('\r', ' ');
                    x = 0f;
                    text = string.Empty;
                    text = run.Owner.Text;
                    if (style == FontStyle.Strikeout)
                    {
                        if (text.Trim() == "")
                        {
                            style = FontStyle.Regular;
                        }
                    }
                    if (text.Length == 0)
                    {
                        continue;
                    }
                    if (ShrinkToFit)
                    {
                        size = Math.Max(0.1f, run.Owner.Token.IntegerSize() * (float)scales[1]);
                        if (run.Owner.Token.IsSubscript() || run.Owner.Token.IsSuperscript())
                        {
                            size *= 0.6f;
                        }
                        font = FontCache.GetCached(run.Owner.Token.FontName(), size, style);
                        x = MaxLineExtent - (run.X + run.Y) * (float)scales[1] - index * line.Spacing - 2f;
                        element = new TextElement2(font.ToDescriptor(), color, new PointF(x, line.Offset - line.Ascent * (float)scales[1]), text, run.Owner.Token.IsSuperscript(), run.Owner.Token.IsSubscript());
                    }
                    else
                    {
                        x = line.Descent + run.X;
                        if (Alignment == ItemKind.Distributed || Alignment == ItemKind.Right)
                        {
                            size = Math.Max(0.1f, run.Owner.Token.IntegerSize() * (float)scales[1]);
                            if (run.Owner.Token.IsSubscript() || run.Owner.Token.IsSuperscript())
                            {
                                size *= 0.6f;
                            }
                            font = FontCache.GetCached(run.Owner.Token.FontName(), size, style);
                            element = new TextElement2(font.ToDescriptor(), color, new PointF(x * (float)scales[0] + index * line.Spacing, line.Offset - line.Ascent * (float)scales[1]), text, run.Owner.Token.IsSuperscript(), run.Owner.Token.IsSubscript());
                            if (Measurer.UsesRatioSpacing())
                            {
                                element.SetSpacing(run.Y / run.Z);
                            }
                            else
                            {
                                element.SetSpacing(run.Y * (float)(scales[0] - scales[1]) / (text.Length + 1));
                            }
                        }
                        else
                        {
                            size = Math.Max(0.1f, run.Owner.Token.IntegerSize() * (float)scales[0]);
                            if (run.Owner.Token.IsSubscript() || run.Owner.Token.IsSuperscript())
                            {
                                size *= 0.6f;
                            }
                            font = FontCache.GetCached(run.Owner.Token.FontName(), size, style);
                            element = new TextElement2(font.ToDescriptor(), color, new PointF(left, line.Offset - line.Ascent * (float)scales[1]), text, run.Owner.Token.IsSuperscript(), run.Owner.Token.IsSubscript());
                            // the XPS page exporter ChartImageExporter2 (a ChartCanvas) is held in no folder
#if MELLARIO_UNSETTLED_XPSEXPORTER
                            if (Measurer is ChartImageExporter2)
                            {
                                bounds = element.GetBounds();
                                if (bounds.Width > run.Y)
                                {
                                    run.Y = element.GetBounds().Width;
                                }
                            }
#endif
                            left += run.Y * (float)scales[0];
                            if (run.Owner != null && run.Owner.Text.Length > 0)
                            {
                                if (Measurer.UsesRatioSpacing())
                                {
                                    element.SetSpacing(run.Y / run.Z);
                                }
                                else
                                {
                                    element.SetSpacing((float)((run.Y - run.Z) * scales[0] / (run.Owner.Text.Length + 1)));
                                }
                            }
                        }
                    }
                    element.Underline = (int)run.Owner.Token.UnderlineKind();
                    if (run.Owner.Limit != BorderStyle2.Hidden)
                    {
                        ((PaintTarget)group).Add((ChartPageData)element);
                    }
                    index++;
                }
            }
            finally
            {
                if (runs is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }
    }

    internal static void SplitLines(ArrayList segments, bool continueScript)
    {
        ArrayList result = new ArrayList();
        bool inScript = false;
        for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
        {
            Segment2 segment = (Segment2)segments[segmentIndex];
            FontInfo2 font = segment.Token;
            int length = segment.Text.Length;
            for (int position = 0; position < length; )
            {
                Match match = scriptPattern.Match(segment.Text.Substring(position));
                position += match.Length;
                Segment2 part = new Segment2();
                if (match.Groups[1].Success)
                {
                    if (!inScript && result.Count > 0)
                    {
                        Segment2 previous = (Segment2)result[result.Count - 1];
                        if (previous.Text.StartsWith("/"))
                        {
                            previous.Limit = previous.Limit | BorderStyle2.SuperScript;
                        }
                    }

                    inScript = true;
                    part.Limit = part.Limit | BorderStyle2.SuperScript;
                }

                if (match.Groups[2].Success)
                {
                    if (continueScript || inScript)
                    {
                        part.Limit = part.Limit | BorderStyle2.SuperScript;
                    }
                }

                part.Text = match.Value;
                part.Token = font;
                result.Add(part);
            }
        }

        segments.Clear();
        segments.AddRange(result);
    }

    internal static void SplitCharacters(ArrayList segments)
    {
        ArrayList result = new ArrayList();
        for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
        {
            Segment2 segment = (Segment2)segments[segmentIndex];
            string text = segment.Text;
            for (int position = 0; position < text.Length; position++)
            {
                char character = text[position];
                Segment2 part = new Segment2();
                part.Text = string.Concat(character);
                part.Token = segment.Token;
                part.Limit = segment.Limit;
                result.Add(part);
            }
        }

        segments.Clear();
        segments.AddRange(result);
    }

    internal static void SplitByPattern(ArrayList segments)
    {
        ArrayList result = new ArrayList();
        for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
        {
            Segment2 segment = (Segment2)segments[segmentIndex];
            FontInfo2 font = segment.Token;
            string text = segment.Text;
            int length = text.Length;
            for (int position = 0; position < length; )
            {
                Match match = tokenPattern.Match(segment.Text, position);
                if (match.Success == false)
                {
                    break;
                }

                Segment2 part = new Segment2();
                part.Text = match.Value;
                part.Token = font;
                part.Limit = segment.Limit;
                result.Add(part);
                position += match.Length;
            }
        }

        segments.Clear();
        segments.AddRange(result);
    }

    internal RichTextLayout(ArrayList segments, CellRange4 range, float primaryExtent, float secondaryExtent, double[] scales, bool shrinkToFit)
    {
        Lines = new ArrayList();
        PrimaryExtent = primaryExtent;
        SecondaryExtent = secondaryExtent;
        this.scales = (double[])scales.Clone();
        ResolveAlignment(range);
        ApplyRotation(range);
        ShrinkToFit = shrinkToFit;
        for (int index = 0; index < segments.Count; index++)
        {
            Segment2 segment = (Segment2)segments[index];
            if (segment == null)
            {
                continue;
            }

            if (segment.Text == null)
            {
                continue;
            }

            if (segment.Text.Length == 0)
            {
                continue;
            }

            segment.Text = segment.Text.Replace('\r', ' ');
            int breakAt = segment.Text.IndexOf('\n');
            if (breakAt < 0)
            {
                continue;
            }

            Segment2 head = new Segment2();
            head.Token = segment.Token;
            head.Text = segment.Text.Substring(0, breakAt);
            segment.Text = segment.Text.Substring(breakAt + 1);
            Segment2 lineBreak = new Segment2();
            lineBreak.Token = segment.Token;
            lineBreak.Text = "";
            lineBreak.Limit = BorderStyle2.LineBreak;
            segments.Insert(index, lineBreak);
            segments.Insert(index, head);
        }

        IEnumerator lines;
        float top = secondaryExtent;
        while (segments.Count > 0)
        {
            TextLayout2 line = new TextLayout2(segments, Lines.Count == 0, PrimaryExtent - range.Zoom(), Alignment, range, this.scales, top);
            top -= line.ScaledHeight * 96f / 72f;
            Lines.Add(line);
        }

        lines = Lines.GetEnumerator();
        try
        {
            while (lines.MoveNext())
            {
                TextLayout2 line = (TextLayout2)lines.Current;
                if (MaxLineExtent < line.ScaledWidth)
                {
                    MaxLineExtent = line.ScaledWidth;
                }

                TotalExtent += line.ScaledHeight;
            }
        }
        finally
        {
            if (lines is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        AlignLines(range);
    }

    private void ApplyRotation(CellRange4 range)
    {
        float extent;
        double scale;
        float otherExtent;
        double otherScale;
        Direction = range.Parent().VerticalAlignment();
        if (range.Parent().Rotation() > 0)
        {
            otherExtent = SecondaryExtent;
            SecondaryExtent = PrimaryExtent;
            PrimaryExtent = otherExtent;
            otherScale = scales[0];
            scales[0] = scales[1];
            scales[1] = otherScale;
        }

        if (range.Parent().Rotation() == 0)
        {
            Direction = range.Parent().VerticalAlignment();
        }

        if (range.Parent().Rotation() < 0)
        {
            extent = SecondaryExtent;
            SecondaryExtent = PrimaryExtent;
            PrimaryExtent = extent;
            scale = scales[0];
            scales[0] = scales[1];
            scales[1] = scale;
        }
    }

    private void ResolveAlignment(CellRange4 range)
    {
        ItemKind upward = default, downward = default, horizontal = default;
        Alignment = range.Format();
        if (range.Parent().Rotation() > 0)
        {
            upward = range.Parent().VerticalAlignment();
            if (upward == ItemKind.Bottom)
            {
                Alignment = ItemKind.Left;
            }
            else if (upward == ItemKind.Top)
            {
                Alignment = ItemKind.Right;
            }
            else
            {
                Alignment = range.Parent().VerticalAlignment();
            }
        }
        else
        {
            if (range.Parent().Rotation() == 0)
            {
                horizontal = Alignment;
                switch (horizontal)
                {
                    case ItemKind.Justify:
                    case ItemKind.Distributed:
                    {
                        Alignment = ItemKind.Distributed;
                        break;
                    }

                    case ItemKind.General:
                    {
                        Alignment = ItemKind.Left;
                        break;
                    }
                }
            }
            else
            {
                downward = range.Parent().VerticalAlignment();
                if (downward == ItemKind.Bottom)
                {
                    Alignment = ItemKind.Right;
                }
                else if (downward == ItemKind.Top)
                {
                    Alignment = ItemKind.Left;
                }
                else
                {
                    Alignment = range.Parent().VerticalAlignment();
                }
            }
        }
    }

    private void AlignLines(CellRange4 range)
    {
        float start, offset;
        start = 0f;
        offset = start;
        MaxLineExtent += range.Zoom();
        for (int index = Lines.Count - 1; index >= 0; index--)
        {
            TextLayout2 line = (TextLayout2)Lines[index];
            line.Offset -= offset;
            offset += line.ScaledHeight;
            ItemKind alignment = Alignment;
            switch (alignment)
            {
                case ItemKind.Center:
                case ItemKind.Middle:
                {
                    line.Descent = (MaxLineExtent - line.ScaledWidth) / 2f;
                    break;
                }

                case ItemKind.Distributed:
                {
                    line.Descent = 1f;
                    MaxLineExtent = PrimaryExtent / 96f * 72f * (float)scales[0];
                    if (line.Positions.Count >= 2)
                    {
                        line.Spacing = (MaxLineExtent - 2f - line.ScaledWidth) / (line.Positions.Count - 1);
                    }

                    if (line.Spacing >= 0f && index == Lines.Count - 1)
                    {
                        line.Spacing = 0f;
                    }

                    break;
                }

                case ItemKind.Left:
                {
                    line.Descent = 1f + range.Zoom();
                    break;
                }

                case ItemKind.Right:
                {
                    line.Descent = MaxLineExtent - line.ScaledWidth - 1f - range.Zoom();
                    break;
                }
            }
        }
    }

    static RichTextLayout()
    {
        scriptPattern = new Regex(RecordTableEnumerator.Decode("燰㛂ि⓶㕆㖸壊嗜城嘠堢唤⥦您晪堬售呰啲儴劶儸区卼噾塀係善噆嬈劊ँㅄ㛆㥈数⽊捌⅐婌汎ि⇸圼㻾⃀㫂㳄㏆㹈㿌⛎⫐㟒⣔㷖┘◚㯜⧞㳠㣢㱤♦㧬㏮㥰㧲㹴㣶㡸㏺㭼㟾ⷀ㫂㯄", 9));
        tokenPattern = new Regex(RecordTableEnumerator.Decode("", 9));
    }
}
