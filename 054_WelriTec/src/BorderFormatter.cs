using WelriTec;
using WelriTec.Formatting;

internal class BorderFormatter
{
    internal string leftSpec;
    internal string bottomSpec;
    internal string topSpec;
    internal string rightSpec;
    internal Border border;
    internal bool isCollapsed;

#if WELRITEC_UNUSED_BORDERWRITER // WriteBorders: called by no file; its writer (pwl = attribute) is not the built 055 ContentWriter2 (a WordML revision writer over sprḕ, out), the name stands for an XML writer declared nowhere
    internal void WriteBorders(ContentWriter2 writer, string name)
    {
        writer.pwl(string.Format(BookmarkStart.b("", 17), name), topSpec);
        writer.pwl(string.Format(BookmarkStart.b("", 17), name), leftSpec);
        writer.pwl(string.Format(BookmarkStart.b("", 17), name), rightSpec);
        writer.pwl(string.Format(BookmarkStart.b("", 17), name), bottomSpec);
    }
#endif

    internal bool TryLayoutBorders(bool borderFlag, bool measureFromSpace)
    {
        double rightValue = 0d;
        double topValue = measureFromSpace ? 0d : double.NaN;

        if (border == null)
        {
            if (!double.IsNaN(availableWidth))
            {
                rightValue = availableWidth;
            }
            else if (!double.IsNaN(startOffset))
            {
                rightValue = startOffset;
            }
            else
            {
                rightValue = endOffset;
            }
        }
        else
        {
            double space = DocumentFormatHelper.ConvertPointsToInches((double)border.Space);
            double lineWidth;

            if (measureFromSpace)
            {
                topValue = space;
                lineWidth = DocumentFormatHelper.ConvertPointsToInches((double)border.LineWidth);

                if (double.IsNaN(endOffset))
                {
                    rightValue = space - lineWidth;
                }
                else if (!double.IsNaN(availableWidth))
                {
                    rightValue = availableWidth - space - lineWidth;
                }
                else if (!double.IsNaN(startOffset))
                {
                    rightValue = startOffset - space - lineWidth;
                }
                else
                {
                    rightValue = endOffset - space - lineWidth;
                }

                if (isCollapsed)
                {
                    double swap = rightValue;
                    rightValue = topValue;
                    topValue = swap;
                }
            }
            else
            {
                if (double.IsNaN(endOffset))
                {
                    topValue = space == 0d ? double.NaN : space;
                }
                else
                {
                    topValue = endOffset - space == 0d ? double.NaN : endOffset - space;
                }

                rightValue = endOffset;
            }

            if (DocEnumConverter.BorderStyleToName(border.BorderType) == BookmarkStart.b("", 5))
            {
                const string format = "{{0}};\n {{1}}; \n {{2}}";

                string part = DocumentFormatHelper.FormatPointsAsInches(DocumentFormatHelper.ComputeBorderSpacing(border.BorderType, (int)border.LineWidth) / 3d);

                bottomSpec = string.Format(format, part, part, part);
            }

            leftSpec = DocumentFormatHelper.FormatBorderStyle(border, borderFlag);
        }

        if (!double.IsNaN(rightValue) && rightValue >= 0d)
        {
            rightSpec = DocumentFormatHelper.FormatFourDecimals(rightValue);
        }

        if (!double.IsNaN(topValue) && topValue >= 0d)
        {
            topSpec = DocumentFormatHelper.FormatFourDecimals(topValue);
        }

        if (topSpec != null) return true;

        if (leftSpec != null) return true;

        return rightSpec != null;
    }

    internal double availableWidth = double.NaN;
    internal double startOffset = double.NaN;
    internal double endOffset = double.NaN;
}
