/*
 * Turns a border definition and an available width into left-width, style, right-width and color
 * strings, then writes them out. TryLayoutBorder fills the four string fields, so it must run
 * before WriteBorderValues. A NaN width means the value is unset and is never turned into a
 * string. Its result reports whether left width, style or right width ended up set.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Formatting.Revision;

using System.Xml;

internal class BorderFormatter
{
    internal string BorderStyle;
    internal string BorderColor;
    internal string LeftWidth;
    internal string RightWidth;
    internal WelriTec.Formatting.Border BorderInfo;
    internal bool isEnabled;

    internal void WriteBorderValues(ElementWriter3 writer, string element)
    {
        int print = 8;
        // The four values go out in a fixed order (left width, style, right width, color), each
        // under a name formatted from element.
        writer.omx(string.Format(WelriTec.Collections.ColumnCollection.b("", print), element), LeftWidth);
        writer.omx(string.Format(WelriTec.Collections.ColumnCollection.b("", print), element), BorderStyle);
        writer.omx(string.Format(WelriTec.Collections.ColumnCollection.b("", print), element), RightWidth);
        writer.omx(string.Format(WelriTec.Collections.ColumnCollection.b("", print), element), BorderColor);
    }

    internal bool TryLayoutBorder(bool isPage, bool isRelationFrame)
    {
        int print = 16;
        double rightWidth;
        // Relation frames start with a left width of 0; otherwise NaN, so with no border info the
        // left width stays unset.
        double leftWidth = isRelationFrame ? 0d : Double.NaN;
        if (BorderInfo == null)
        {
            rightWidth = AvailableWidth;
        }
        else
        {
            double space = ValueConverter3.aebi((double)BorderInfo.Space);
            if (isRelationFrame)
            {
                leftWidth = space;
                if (!Double.IsNaN(AvailableWidth))
                {
                    // With a known width the space and line width are subtracted from it. For
                    // example, width 100, space 5 and line width 2 (after conversion) give 93.
                    rightWidth = AvailableWidth - space - ValueConverter3.aebi((double)BorderInfo.LineWidth);
                }
                else
                {
                    rightWidth = space - ValueConverter3.aebi((double)BorderInfo.LineWidth);
                }
                // When isEnabled is set, the relation-frame left and right widths trade places.
                if (isEnabled)
                {
                    double tempDouble = rightWidth;
                    rightWidth = leftWidth;
                    leftWidth = tempDouble;
                }
            }
            else
            {
                if (!Double.IsNaN(AvailableWidth))
                {
                    // A result of exactly zero becomes NaN, so no left width is emitted.
                    leftWidth = (AvailableWidth - space == 0d) ? Double.NaN : AvailableWidth - space;
                }
                else
                {
                    leftWidth = (space == 0d) ? Double.NaN : space;
                }
                rightWidth = AvailableWidth;
            }

            // Color is set only for one style name, from a value divided by three that is repeated
            // in all three format slots.
            if (DocEnumConverter.BorderStyleToName(BorderInfo.BorderType) == WelriTec.Collections.ColumnCollection.b("", print))
            {
                string color = ValueConverter3.aebg(ValueConverter3.aeap(BorderInfo.BorderType, (int)BorderInfo.LineWidth) / 3d);
                BorderColor = string.Format(WelriTec.Collections.ColumnCollection.b("", print), color, color, color);
            }
            BorderStyle = ValueConverter3.aeap(BorderInfo, isPage);
        }

        // Negative or NaN widths leave the existing string as it was, including any value from an
        // earlier call.
        if (!Double.IsNaN(rightWidth) && rightWidth >= 0d)
        {
            RightWidth = ValueConverter3.aebw(rightWidth);
        }
        if (!Double.IsNaN(leftWidth) && leftWidth >= 0d)
        {
            LeftWidth = ValueConverter3.aebw(leftWidth);
        }

        // BorderColor alone never makes this return true.
        if (LeftWidth != null)
        {
            return true;
        }
        if (BorderStyle != null)
        {
            return true;
        }
        return RightWidth != null;
    }

    internal double Spacing = double.NaN;
    internal double AvailableWidth = double.NaN;
}
