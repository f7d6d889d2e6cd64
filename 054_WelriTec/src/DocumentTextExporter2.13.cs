/*
 * Turns a text box's format into a run of ClipboardData tokens, which are joined with newLine and
 * ComposeLabeledValue pairs and written into SectionBuffer(). WriteTextBox drives the work: it
 * calls FormatPosition for geometry, FormatTextWrapping for wrapping, FormatLine and
 * FormatLineStyle for the border, and FormatBackground for the fill. It flushes that header before
 * the box's body items are written and appends a closing token afterwards. Each helper fills a
 * disposable TextBuffer and returns it as a string, so the helpers share no state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    /// <summary>
    /// With a nonzero origin, writes four values: scaled left and top, then those plus width and
    /// height. Width and height are expected already scaled. For example, position (10, 5) and size
    /// 2000 by 400 give 200, 100, 2200 and 500. At origin (0, 0) only width and height are written.
    /// </summary>
    private string FormatPosition(float horizontalPosition, float verticalPosition, int width, int height)
    {
        using (TextBuffer builder = new TextBuffer())
        {
            // Only the exact point (0, 0) takes the two-value branch. A box at (0, 3) still gets
            // all four values.
            if (horizontalPosition != 0 || verticalPosition != 0)
            {
                builder.Append(newLine + ClipboardData.s1);
                builder.Append(horizontalPosition * 20);
                builder.Append(newLine + ClipboardData.s1);
                builder.Append(verticalPosition * 20);
                builder.Append(newLine + ClipboardData.s1);
                builder.Append(horizontalPosition * 20 + width);
                builder.Append(newLine + ClipboardData.s1);
                builder.Append(verticalPosition * 20 + height);
            }
            else
            {
                builder.Append(newLine + ClipboardData.s1);
                builder.Append(width);
                builder.Append(newLine + ClipboardData.s1);
                builder.Append(height);
            }
            return builder.ToString();
        }
    }

    private void WriteTextBox(TextBox textBox)
    {
        using (TextBuffer builder = new TextBuffer())
        {
            builder.Append(ClipboardData.s2);
            builder.Append(CharacterFormatToRtf(textBox.CharacterFormat));
            builder.Append(ClipboardData.s3 + newLine + ClipboardData.s3);
            builder.Append(ClipboardData.s3 + newLine + ClipboardData.s3 + newLine + ClipboardData.s3);
            // The cast to int happens before the multiply, so fractional sizes are truncated
            // first. A width of 12.7 becomes 12 * 20 = 240, not 254.
            builder.Append(FormatPosition(textBox.Format.HorizontalPosition, textBox.Format.VerticalPosition, (int)textBox.Format.Width * 20, (int)textBox.Format.Height * 20));
            if (!textBox.Format.IsHeaderTextBox)
                builder.Append(newLine + ClipboardData.s4);
            else
                builder.Append(newLine + ClipboardData.s5);
            // Origins other than Page, Margin and Column add nothing here. The same holds below
            // for vertical origins other than Page, Margin and Paragraph.
            if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Page)
                builder.Append(newLine + ClipboardData.s8);
            else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Margin)
                builder.Append(newLine + ClipboardData.s9);
            else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Column)
                builder.Append(newLine + ClipboardData.s8);
            if (textBox.Format.VerticalOrigin == VerticalOrigin.Page)
                builder.Append(newLine + ClipboardData.s12);
            else if (textBox.Format.VerticalOrigin == VerticalOrigin.Margin)
                builder.Append(newLine + ClipboardData.s12);
            else if (textBox.Format.VerticalOrigin == VerticalOrigin.Paragraph)
                builder.Append(newLine + ClipboardData.s4);
            builder.Append(FormatTextWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType));
            if (textBox.Format.IsBelowText)
                builder.Append(newLine + ClipboardData.s4);
            else
                builder.Append(newLine + ClipboardData.s4);
            builder.Append(ComposeLabeledValue(ClipboardData.s4, ClipboardData.s4));
            // This extra pair is added on top of FormatLine's output, which is still appended
            // whether or not NoLine is set.
            if (textBox.Format.NoLine)
                builder.Append(ComposeLabeledValue(ClipboardData.s12, ClipboardData.s12));
            builder.Append(FormatLine(textBox.Format.LineColor, textBox.Format.LineDashing, textBox.Format.LineWidth));
            builder.Append(FormatLineStyle(textBox.Format.LineStyle));
            builder.Append(FormatBackground(textBox.Format.FillEfects));
            builder.Append(ClipboardData.s2 + newLine + ClipboardData.s2);
            // The header must reach SectionBuffer() before the body items are written, and the
            // closing token after them, so these three steps must stay in this order.
            SectionBuffer().Append(builder.ToString());
            WriteBodyRegion(textBox.Body.Items);
            // Clearing the buffer lets it be reused for the closing token alone, without repeating
            // the header.
            builder.Remove(0, builder.Length());
            builder.Append(ClipboardData.s1);
            builder.Append(Environment.NewLine);
            SectionBuffer().Append(builder.ToString());
        }
    }
    /// <summary>
    /// Every path returns a ComposeLabeledValue pair built on s11. Single breaks out of the switch,
    /// and any unlisted style also reaches the final return.
    /// </summary>
    private string FormatLineStyle(TextBoxLineStyle style)
    {
        switch (style)
        {
            case TextBoxLineStyle.ThinThick:
                return ComposeLabeledValue(ClipboardData.s11, ClipboardData.s11);
            case TextBoxLineStyle.ThickThin:
                return ComposeLabeledValue(ClipboardData.s11, ClipboardData.s11);
            case TextBoxLineStyle.Single:
                {
                    break;
                }
            case TextBoxLineStyle.Double:
                return ComposeLabeledValue(ClipboardData.s11, ClipboardData.s11);
            case TextBoxLineStyle.Triple:
                return ComposeLabeledValue(ClipboardData.s11, ClipboardData.s11);
        }
        return ComposeLabeledValue(ClipboardData.s11, ClipboardData.s11);
    }

    private string FormatLine(Color lineColor, LineDashing lineDashing, float lineWidth)
    {
        using (TextBuffer builder = new TextBuffer())
        {
            LineDashing style = lineDashing;
            // The colour is written only when it is set and its Name differs from Black's. Name
            // comparison means a black built from ARGB values, whose Name is its hex form, is
            // still written.
            if (!lineColor.IsEmpty)
            {
                if (lineColor.Name != Color.Black.Name)
                    builder.Append(ComposeLabeledValue(ClipboardData.s15, ColorToHex(lineColor)));
            }
            // Dashing values not listed here add nothing to the output.
            switch (style)
            {
                case LineDashing.Solid:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.Dash:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.Dot:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.DashDot:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.DashDotDot:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.DotGEL:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.DashGEL:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.LongDashGEL:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.DashDotGEL:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.LongDashDotGEL:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
                case LineDashing.LongDashDotDotGEL:
                    builder.Append(ComposeLabeledValue(ClipboardData.s17, ClipboardData.s17));
                    break;
            }
            // Width is always written, even when it is zero. For example, 0.75 becomes 9525 and 0
            // becomes "0".
            builder.Append(ComposeLabeledValue(ClipboardData.s15, (lineWidth * 12700).ToString()));
            return builder.ToString();
        }
    }
}
