using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;


internal class TextLayoutParser
{
    private ContentStreamReader reader;
    private string marker;
    private float width;
    private float height;
    private float originX;
    private float originY;
    private float[] positionMatrix;
    private float[] sizeMatrix;
    private SizeF pageSize;
    /// <summary>
    /// ReadMatchingLines fills this list and also returns it, so the argument ParseLines receives
    /// is this same list.
    /// </summary>
    private List<string> matchedLines = new List<string>();
    /// <summary>
    /// Holds the line read right after a line containing the token; its fifth and sixth numbers
    /// become offsetX and offsetY.
    /// </summary>
    private string offsetLine = string.Empty;
    private float offsetX;
    private float offsetY;

    public TextLayoutParser()
    { }

    public TextLayoutParser(ContentStreamReader A_0, string A_1, SizeF A_2)
    {
        reader = A_0;
        marker = A_1;
        pageSize = A_2;
        List<string> lines = ReadMatchingLines();

        ParseLines(lines);
        // In the two-line case, positionMatrix is set only when a line's first value equals the
        // split token; otherwise the page-size overload is used.
        if (matchedLines.Count == 2)
        {
            if (positionMatrix == null)
                CalculateBounds(A_2);
            else
                CalculateBounds();
        }
    }

    public float OriginX()
    {
        return originX;
    }

    public float OriginY()
    {
        return originY;
    }

    public float ExtentHeight()
    {
        return height;
    }

    public float ExtentWidth()
    {
        return width;
    }

    private List<string> ReadMatchingLines()
    {
        reader.afnc(0L);
        string line = reader.afne(), candidate = string.Empty;
        bool previousContained = false, started = false, first = true;

        // The loop stops on an empty string or on a line containing marker, and the marker line
        // itself is never examined.
        while (line != string.Empty && !line.Contains(marker))
        {
            // Every token line clears matchedLines before it can be added again, so the list keeps
            // at most the latest token line once started is true. A token line on the very first
            // read never sets started.
            if (line.Contains(PdfNamedAction.b("　☺　", 12)) && !first)
                started = true;
            if (line.Contains(PdfNamedAction.b("　☺　", 12)))
                matchedLines.Clear();
            if (started && line.Contains(PdfNamedAction.b("　☺　", 12)))
                matchedLines.Add(line);
            first = false;
            // A token line seen while the list is empty becomes the fallback candidate, which is
            // added after the loop if nothing else matched.
            if (line.Contains(PdfNamedAction.b("　☺　", 12)) && matchedLines.Count == 0)
                candidate = line;
            if (previousContained)
                offsetLine = line;
            previousContained = line.Contains(PdfNamedAction.b("　☺　", 12));
            line = reader.afne();
            // If an empty line is read before anything has matched, one more line is read, so a
            // single empty line does not end the search early.
            if (line == string.Empty && matchedLines.Count == 0)
                line = reader.afne();
        }
        if (matchedLines.Count == 0 && candidate.Length > 0)
            matchedLines.Add(candidate);
        return matchedLines;
    }

    private void CalculateBounds(SizeF size)
    {
        float first = sizeMatrix[0];
        originX = sizeMatrix[4];
        // If sizeMatrix[0] plus sizeMatrix[5] exceeds the page height, originY is that sum minus
        // the height. For example, 20 + 790 on a page height of 792 gives 18. Otherwise originY is
        // sizeMatrix[5].
        originY = (first + float.Parse(sizeMatrix[5].ToString()) > size.Height) ? first + float.Parse(sizeMatrix[5].ToString()) - size.Height : float.Parse(sizeMatrix[5].ToString());
        width = sizeMatrix[0];
        // When entry 1 or entry 3 is nonzero, width is the length of (entry 0, entry 1). For
        // example, entries 3 and 4 give 5.
        if (sizeMatrix[1] != 0 || sizeMatrix[3] != 0)
            width = (float)Math.Sqrt(Math.Pow(sizeMatrix[0], 2) + Math.Pow(sizeMatrix[1], 2));
        height = sizeMatrix[4];
        if (sizeMatrix[1] != 0 || sizeMatrix[3] != 0)
            height = (float)Math.Sqrt(Math.Pow(sizeMatrix[3], 2) + Math.Pow(sizeMatrix[4], 2));
        originX += offsetX;
        originY += offsetY;
    }

    private void CalculateBounds()
    {
        originX = float.Parse(positionMatrix[4].ToString());
        originY = float.Parse(positionMatrix[5].ToString());
        if (sizeMatrix == null)
        {
            // A width and height of -1 mean no size matrix was parsed.
            width = -1;
            height = -1;
        }
        else
        {
            width = sizeMatrix[0];
            if (sizeMatrix[1] != 0 || sizeMatrix[3] != 0)
                width = (float)Math.Sqrt(Math.Pow(float.Parse(sizeMatrix[0].ToString()), 2) + Math.Pow(float.Parse(sizeMatrix[1].ToString()), 2));
            height = sizeMatrix[4];
            if (sizeMatrix[1] != 0 || sizeMatrix[3] != 0)
                height = (float)Math.Sqrt(Math.Pow(sizeMatrix[3], 2) + Math.Pow(sizeMatrix[4], 2));
        }
        originX += offsetX;
        originY += offsetY;
    }

    private void ParseLines(List<string> lines)
    {
        if (matchedLines.Count <= 0)
            return;

        string firstLine = matchedLines[0].ToString();
        if (offsetLine.Length > 0)
        {
            // Only the text before the first split token is used, and it is split on spaces.
            // Indexes 4 and 5 need at least six values. Absolute values are taken, so the offset
            // never moves the origin backwards.
            string[] offsetParts = offsetLine.Split(new string[]
            {
                PdfNamedAction.b("　☼　", 1)
            }, StringSplitOptions.None);
            string[] offsetValues = offsetParts[0].Split(new char[]
            {
                ' '
            }, StringSplitOptions.RemoveEmptyEntries);
            offsetX = float.Parse(offsetValues[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            offsetY = float.Parse(offsetValues[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            offsetX = Math.Abs(offsetX);
            offsetY = Math.Abs(offsetY);
        }

        if (matchedLines.Count == 2)
        {
            foreach (string p in lines)
            {
                string[] parts = p.Split(new string[]
                {
                    PdfNamedAction.b("　☼　", 1)
                }, StringSplitOptions.None);
                string[] values = parts[0].Split(new char[]
                {
                    ' '
                }, StringSplitOptions.RemoveEmptyEntries);
                // When the first value equals the token, the values shift left by one, and the
                // last value stays duplicated. The check below then runs on the shifted array.
                if (values[0] == PdfNamedAction.b("　☼　", 1))
                {
                    for (int i = 0; i < values.Length - 1; i++)
                        values[i] = values[i + 1];
                }
                if (values[0] == PdfNamedAction.b("　☼　", 1))
                {
                    positionMatrix = new float[values.Length];
                    for (int i = 0; i < values.Length; i++)
                        positionMatrix[i] = float.Parse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else
                {
                    sizeMatrix = new float[values.Length];
                    for (int i = 0; i < values.Length; i++)
                        sizeMatrix[i] = float.Parse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture);
                }
            }
            return;
        }

        if (matchedLines.Count != 1)
            return;

        // In the single-line case, values 0 and 3 give the size and values 4 and 5 give the
        // position.
        string[] rectParts = firstLine.Split(new string[]
        {
            PdfNamedAction.b("　☼　", 1)
        }, StringSplitOptions.None);
        string[] rectValues = rectParts[0].Split(new char[]
        {
            ' '
        }, StringSplitOptions.RemoveEmptyEntries);
        if (rectValues[0] == PdfNamedAction.b("　☼　", 1))
        {
            for (int i = 0; i < rectValues.Length - 1; i++)
                rectValues[i] = rectValues[i + 1];
        }
        float x = float.Parse(rectValues[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float y = float.Parse(rectValues[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float scaleX = float.Parse(rectValues[0].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float scaleY = float.Parse(rectValues[3].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        // A positive y is flipped against the page height. For example, a height of 792 and y of
        // 700 give 92, and with a rectangle height of 20 the check below lowers it to 72.
        if (y > 0)
            y = pageSize.Height - y;
        RectangleF annotRect = new RectangleF(new PointF(Math.Abs(x), Math.Abs(y)), new SizeF(Math.Abs(scaleX), Math.Abs(scaleY)));
        if (annotRect.Y >= annotRect.Height)
            annotRect.Y = annotRect.Y - annotRect.Height;
        annotRect.X += offsetX;
        annotRect.Y += offsetY;

        // The results are stored directly, because the constructor calls CalculateBounds only when
        // there are two matched lines.
        originX = annotRect.X;
        originY = annotRect.Y;
        height = annotRect.Height;
        width = annotRect.Width;
    }
}
