/*
 * Finds a marked line in a stream read one string at a time, parses its space-separated numbers
 * and exposes the resulting box through Left, Top, Width and Height. The constructor drives the
 * whole sequence. ReadLines rewinds the reader and fills the shared lines list. ParseLines reads
 * offsets from the line that follows a marked line, then either sets the box directly from one
 * collected line or fills the two matrices. With two collected lines, a CalculateBounds overload
 * turns those matrices into the box, and every path adds the absolute offsets last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class TextLineReader
{
    #region Fields

    private PdfStreamReader reader;
    private string keyword;
    private float width;
    private float height;
    private float left;
    private float top;
    private float[] firstMatrix;
    private float[] secondMatrix;
    private SizeF pageSize;
    /// <summary>
    /// Absolute offsets added to Left and Top by every bounds calculation; they stay zero when no
    /// line follows a marked line.
    /// </summary>
    private float offsetX;
    private float offsetY;
    /// <summary>
    /// Shared by ReadLines and ParseLines; ReadLines returns this same list, so the textLines
    /// argument and this field are one object.
    /// </summary>
    private List<string> lines = new List<string>();
    /// <summary>
    /// Last line read directly after a marked line; ParseLines takes its fifth and sixth numbers as
    /// offsets.
    /// </summary>
    private string lineAfterMarker = string.Empty;
    private string markerLine = string.Empty;
    private string previousMarkerLine = string.Empty;

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves every bound at zero; only the other constructor reads a stream.
    /// </summary>
    public TextLineReader()
    {
    }

    public TextLineReader(PdfStreamReader reader, string keyword, SizeF pageSize)
    {
        this.reader = reader;
        this.keyword = keyword;
        this.pageSize = pageSize;
        List<string> textLines = ReadLines();
        ParseLines(textLines);
        // With one collected line, ParseLines has already set the bounds; with exactly two, the
        // overload is chosen by whether firstMatrix was filled.
        if(lines.Count == 2)
        {
            if(firstMatrix == null)
            {
                CalculateBounds(pageSize);
                return;
            }
            CalculateBounds();
            return;
        }
    }

    #endregion
    #region Properties
    public float Left
    {
        get 
        {
            return left;
        }
    }

    public float Top
    {
        get 
        {
            return top;
        }
    }

    public float Height
    {
        get 
        {
            return height;
        }
    }

    public float Width
    {
        get 
        {
            return width;
        }
    }
    #endregion

    #region Methods
    private List<string> ReadLines()
    {
        int key = 16;
        // Rewinds so every scan starts at the stream's beginning; each ReadAllText call supplies
        // the next string, and an empty string ends the loop.
        reader.SetStreamPosition(0L);
        string line = reader.ReadAllText();
        string pending = string.Empty;
        bool previousUnmarked = true;
        bool started = false;
        bool isFirst = true;
        // Stops at the first line containing keyword, and that line is never tested for the
        // marker.
        while(line != string.Empty && !line.Contains(keyword))
        {
            bool marked = line.Contains(LanvoDex.Actions.PdfNamedAction.b("", key));
            if(marked)
            {
                if(markerLine != string.Empty)
                {
                    previousMarkerLine = markerLine;
                }
                markerLine = line;
                // A marked line is collected only from the second read onward; a marked first line
                // is kept in pending instead.
                if(!isFirst)
                {
                    started = true;
                }
                // Clearing on every marked line means only the most recent marked line before the
                // keyword survives.
                lines.Clear();
                if(started)
                {
                    lines.Add(line);
                }
            }
            isFirst = false;
            if(marked && lines.Count == 0)
            {
                pending = line;
            }
            // previousUnmarked is false only when the previous line was marked, so this records
            // the line that follows a marked line.
            if(!previousUnmarked)
            {
                lineAfterMarker = line;
            }
            previousUnmarked = !marked;
            line = reader.ReadAllText();
            // While nothing is collected, one empty read is skipped by reading again; a second
            // empty read ends the loop.
            if(line == string.Empty && lines.Count == 0)
            {
                line = reader.ReadAllText();
            }
        }
        // Falls back to a marked first line when no later marked line was collected, so a stream
        // whose only marked line comes first still yields one line.
        if(lines.Count == 0 && pending.Length > 0)
        {
            lines.Add(pending);
        }
        return lines;
    }

    private void CalculateBounds(SizeF size)
    {
        float scale = secondMatrix[0];
        left = secondMatrix[4];
        float newTop;
        // Example: with secondMatrix[0] 10, secondMatrix[5] 790 and size.Height 792, the sum 800
        // exceeds the height, so top becomes 8; with [5] at 500, top stays 500. Values round-trip
        // through text using the current culture.
        if(scale + float.Parse(secondMatrix[5].ToString()) > size.Height)
        {
            newTop = scale + float.Parse(secondMatrix[5].ToString()) - size.Height;
        }
        else
        {
            newTop = float.Parse(secondMatrix[5].ToString());
        }
        top = newTop;
        width = secondMatrix[0];
        // When either entry [1] or [3] is non-zero, width and height become the lengths of
        // ([0],[1]) and ([3],[4]); for example, [0] 3 and [1] 4 give width 5.
        if(secondMatrix[1] != 0 || secondMatrix[3] != 0)
        {
            width = (float)(Math.Sqrt(Math.Pow(secondMatrix[0], 2) + Math.Pow(secondMatrix[1], 2)));
        }
        height = secondMatrix[4];
        if(secondMatrix[1] != 0 || secondMatrix[3] != 0)
        {
            height = (float)(Math.Sqrt(Math.Pow(secondMatrix[3], 2) + Math.Pow(secondMatrix[4], 2)));
        }
        left += offsetX;
        top += offsetY;
    }
    
    private void CalculateBounds()
    {
        left = float.Parse(firstMatrix[4].ToString());
        top = float.Parse(firstMatrix[5].ToString());
        // Without a second matrix, width and height are set to -1, and callers see that through
        // Width and Height.
        if(secondMatrix == null)
        {
            width = -1;
            height = -1;
        }
        else
        {
            width = secondMatrix[0];
            if(secondMatrix[1] != 0 || secondMatrix[3] != 0)
            {
                width = (float)(Math.Sqrt(Math.Pow(float.Parse(secondMatrix[0].ToString()), 2) + Math.Pow(float.Parse(secondMatrix[1].ToString()), 2)));
            }
            height = secondMatrix[4];
            if(secondMatrix[1] != 0 || secondMatrix[3] != 0)
            {
                height = (float)(Math.Sqrt(Math.Pow(secondMatrix[3], 2) + Math.Pow(secondMatrix[4], 2)));
            }
        }
        left += offsetX;
        top += offsetY;
    }

    private void ParseLines(List<string> textLines)
    {
        int key = 19;
        // With nothing collected, all bounds stay at zero.
        if(lines.Count <= 0)
        {
            return;
        }
        string firstLine = lines[0].ToString();
        if(lineAfterMarker.Length > 0)
        {
            // Only the text before the first separator is used, and it must hold at least six
            // space-separated tokens or indexing throws. Parsing uses the invariant culture, so
            // '.' is the decimal point on every machine.
            string[] offsetParts = lineAfterMarker.Split(new string[]{LanvoDex.Actions.PdfNamedAction.b("", key)}, StringSplitOptions.None);
            string[] offsetValues = offsetParts[0].Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            offsetX = float.Parse(offsetValues[4].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            offsetY = float.Parse(offsetValues[5].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            // Dropping the signs means offsets can only increase Left and Top.
            offsetX = Math.Abs(offsetX);
            offsetY = Math.Abs(offsetY);
        }
        if(lines.Count == 2)
        {
            foreach(string textLine in textLines)
            {
                string[] matrixParts = textLine.Split(new string[]{LanvoDex.Actions.PdfNamedAction.b("", key)}, StringSplitOptions.None);
                string[] matrixValues = matrixParts[0].Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                // A leading token equal to the split string is removed by shifting the rest left;
                // the last token stays duplicated, so the token count does not change.
                if(matrixValues[0] == LanvoDex.Actions.PdfNamedAction.b("", key))
                {
                    for(int i = 0; i < matrixValues.Length - 1; i++)
                    {
                        matrixValues[i] = matrixValues[i + 1];
                    }
                }
                // After the shift, a line whose first token still equals that string fills
                // firstMatrix, and any other line fills secondMatrix; a later line of the same
                // kind replaces the earlier array.
                if(matrixValues[0] == LanvoDex.Actions.PdfNamedAction.b("", key))
                {
                    firstMatrix = new float[matrixValues.Length];
                    for(int i = 0; i < matrixValues.Length; i++)
                    {
                        firstMatrix[i] = float.Parse(matrixValues[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    secondMatrix = new float[matrixValues.Length];
                    for(int i = 0; i < matrixValues.Length; i++)
                    {
                        secondMatrix[i] = float.Parse(matrixValues[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            return;
        }
        if(lines.Count != 1)
        {
            return;
        }
        string[] boundsParts = firstLine.Split(new string[]{LanvoDex.Actions.PdfNamedAction.b("", key)}, StringSplitOptions.None);
        string[] boundsValues = boundsParts[0].Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
        if(boundsValues[0] == LanvoDex.Actions.PdfNamedAction.b("", key))
        {
            for(int i = 0; i < boundsValues.Length - 1; i++)
            {
                boundsValues[i] = boundsValues[i + 1];
            }
        }
        // Tokens 4 and 5 give the position, and tokens 0 and 3 give the size.
        float x = float.Parse(boundsValues[4].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        float y = float.Parse(boundsValues[5].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        float w = float.Parse(boundsValues[0].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        float h = float.Parse(boundsValues[3].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        // Example: on a 792-high page, tokens "12 0 0 12 72 700" give y 700, which flips to 92
        // with a 12 by 12 box at x 72. Because 92 is at least 12, Y then drops to 80, so Left is
        // 72 and Top is 80 before the offsets are added.
        if(y > 0)
        {
            y = pageSize.Height - y;
        }
        RectangleF bounds = new RectangleF(new PointF(Math.Abs(x), Math.Abs(y)), new SizeF(Math.Abs(w), Math.Abs(h)));
        // Y moves up by one box height only when that cannot make it negative.
        if(bounds.Y >= bounds.Height)
        {
            bounds.Y = bounds.Y - bounds.Height;
        }
        bounds.X += offsetX;
        bounds.Y += offsetY;
        left = bounds.X;
        top = bounds.Y;
        height = bounds.Height;
        width = bounds.Width;
    }

    #endregion
}
