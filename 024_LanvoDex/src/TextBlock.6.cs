/*
 * Derives a bounding box (left, top, width, height) from lines read out of a LineReader, up to the
 * first line containing searchText. The constructor first runs ReadTokens, which keeps the latest
 * marker line in tokens and the line following a marker in transformToken. ParseTokens then turns
 * those strings into offsets and either a rectangle or position and text matrices, and
 * ComputeBounds finishes the box when two tokens were parsed. Results are exposed only through
 * Left, Top, Width and Height, which do not change after construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;

internal class TextBlock
{
    private LineReader reader;
    private string searchText;
    private float width;
    private float height;
    private float left;
    private float top;
    /// <summary>
    /// positionMatrix and textMatrix stay null unless ParseTokens sees two tokens; when textMatrix
    /// is null, ComputeBounds() reports a width and height of -1.
    /// </summary>
    private float[] positionMatrix;
    private float[] textMatrix;
    private SizeF pageSize;
    /// <summary>
    /// These are absolute translation values taken from transformToken. They stay 0 when no such
    /// line was seen, and every bounds path adds them to left and top.
    /// </summary>
    private float offsetX;
    private float offsetY;
    /// <summary>
    /// ReadTokens fills this list and ParseTokens reads it; the list passed to ParseTokens is this
    /// same instance.
    /// </summary>
    private List<string> tokens = new List<string>();
    private string transformToken = string.Empty;
    private string markedToken = string.Empty;
    private string previousMarkedToken = string.Empty;

    public TextBlock()
    {
    }

    public TextBlock(LineReader reader, string searchText, SizeF pageSize)
    {
        this.reader = reader;
        this.searchText = searchText;
        this.pageSize = pageSize;
        // ReadTokens must run first, because ParseTokens relies on the tokens and transformToken
        // values it sets.
        List<string> blockTokens = ReadTokens();
        ParseTokens(blockTokens);
        // With one token, ParseTokens has already set the box. The matrix paths run only for two
        // tokens, choosing positionMatrix when it was filled and the page-size path otherwise.
        if (tokens.Count == 2)
        {
            if (positionMatrix != null)
            {
                ComputeBounds();
            }
            else
            {
                ComputeBounds(pageSize);
            }
        }
    }

    /// <summary>
    /// Gets the left position.
    /// </summary>
    public float Left
    {
        get
        {
            return left;
        }
    }

    /// <summary>
    /// Gets the top position.
    /// </summary>
    public float Top
    {
        get
        {
            return top;
        }
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    public float Height
    {
        get
        {
            return height;
        }
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    public float Width
    {
        get
        {
            return width;
        }
    }

    /// <summary>
    /// Initializes the tokens.
    /// </summary>
    private List<string> ReadTokens()
    {
        string text;
        string firstMarked;
        bool afterMarker;
        bool collecting;
        bool isFirst;
        int key = 9;

        reader.aetv(0L);
        text = reader.__nd4735e3a265e16eee03f5971();
        firstMarked = string.Empty;
        afterMarker = false;
        collecting = false;
        isFirst = true;
        // The loop ends on an empty line or on the first line containing searchText; that line
        // itself is never processed.
        while (text != string.Empty && !text.Contains(searchText))
        {
            // Every marker test here uses the string PdfNamedAction.b returns for key 9;
            // markedToken tracks the newest marker line and previousMarkedToken the one before it.
            if (text.Contains(PdfNamedAction.b("", key)))
            {
                if (markedToken != string.Empty)
                {
                    previousMarkedToken = markedToken;
                }
                markedToken = text;
            }

            // The very first line never starts collecting, so a marker on it is not added to
            // tokens but is kept in firstMarked below.
            if (text.Contains(PdfNamedAction.b("", key)) && !isFirst)
            {
                collecting = true;
            }

            // Clearing just before the add means tokens holds only the most recent collected
            // marker line.
            if (text.Contains(PdfNamedAction.b("", key)))
            {
                tokens.Clear();
            }

            if (collecting && text.Contains(PdfNamedAction.b("", key)))
            {
                tokens.Add(text);
            }

            isFirst = false;

            if (text.Contains(PdfNamedAction.b("", key)) && tokens.Count == 0)
            {
                firstMarked = text;
            }

            // afterMarker still reflects the previous line here, so transformToken becomes the
            // last line that directly followed a marker line.
            if (afterMarker)
            {
                transformToken = text;
            }
            afterMarker = text.Contains(PdfNamedAction.b("", key));

            text = reader.__nd4735e3a265e16eee03f5971();
            // One empty line is skipped while nothing has been collected yet; two empty lines in a
            // row still end the loop.
            if (text == string.Empty && tokens.Count == 0)
            {
                text = reader.__nd4735e3a265e16eee03f5971();
            }
        }

        // When no later marker was collected, the first line's marker is used, so a single marker
        // at the very top still yields one token.
        if (tokens.Count == 0 && firstMarked.Length > 0)
        {
            tokens.Add(firstMarked);
        }

        return tokens;
    }

    /// <summary>
    /// Initializes the bounding box coordinates.
    /// </summary>
    private void ComputeBounds(SizeF size)
    {
        // Left is element 4, and top is element 5, pulled back by size.Height when element 0 plus
        // element 5 passes it. For example, a height of 792 with values 12 and 785 gives 797, so
        // top becomes 5.
        float x = textMatrix[0];
        left = textMatrix[4];

        if (x + float.Parse(textMatrix[5].ToString()) > size.Height)
        {
            top = x + float.Parse(textMatrix[5].ToString()) - size.Height;
        }
        else
        {
            top = float.Parse(textMatrix[5].ToString());
        }

        // Width is element 0 unless element 1 or 3 is nonzero, in which case it is the length of
        // (element 0, element 1), so 3 and 4 give 5. Height follows the same rule with elements 3
        // and 4.
        width = textMatrix[0];
        if (textMatrix[1] != 0 || textMatrix[3] != 0)
        {
            width = (float)Math.Sqrt(Math.Pow(textMatrix[0], 2) + Math.Pow(textMatrix[1], 2));
        }

        height = textMatrix[4];
        if (textMatrix[1] != 0 || textMatrix[3] != 0)
        {
            height = (float)Math.Sqrt(Math.Pow(textMatrix[3], 2) + Math.Pow(textMatrix[4], 2));
        }

        left += offsetX;
        top += offsetY;
    }

    /// <summary>
    /// Initializes the bounding box coordinates.
    /// </summary>
    private void ComputeBounds()
    {
        // Position comes from positionMatrix elements 4 and 5, while size uses the same textMatrix
        // rules as the page-size overload.
        left = float.Parse(positionMatrix[4].ToString());
        top = float.Parse(positionMatrix[5].ToString());

        if (textMatrix != null)
        {
            width = textMatrix[0];
            if (textMatrix[1] != 0 || textMatrix[3] != 0)
            {
                width = (float)Math.Sqrt(Math.Pow(float.Parse(textMatrix[0].ToString()), 2) + Math.Pow(float.Parse(textMatrix[1].ToString()), 2));
            }

            height = textMatrix[4];
            if (textMatrix[1] != 0 || textMatrix[3] != 0)
            {
                height = (float)Math.Sqrt(Math.Pow(textMatrix[3], 2) + Math.Pow(textMatrix[4], 2));
            }
        }
        else
        {
            // A value of -1 marks width and height as unknown when no text matrix was parsed.
            width = -1;
            height = -1;
        }

        left += offsetX;
        top += offsetY;
    }

    /// <summary>
    /// Initializes the bounding box coordinates.
    /// </summary>
    private void ParseTokens(List<string> blockTokens)
    {
        string first;
        float R1, R2, R3, R4;
        int key = 17;

        // With no token, nothing is parsed, and offsets, matrices and the box stay at zero or
        // null.
        if (tokens.Count > 0)
        {
            first = tokens[0].ToString();

            if (transformToken.Length > 0)
            {
                // Only the part before the first separator (PdfNamedAction.b with key 17) is used.
                // It needs at least six space-separated numbers, read in the invariant culture,
                // and elements 4 and 5 become the offsets as absolute values, so 1 0 0 1 -20 35
                // gives offsetX 20 and offsetY 35.
                string[] TransformMatrix = transformToken.Split(new[] { PdfNamedAction.b("", key) }, StringSplitOptions.None);
                string[] TransformValues = TransformMatrix[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                offsetX = float.Parse(TransformValues[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                offsetY = float.Parse(TransformValues[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                offsetX = Math.Abs(offsetX);
                offsetY = Math.Abs(offsetY);
            }

            if (tokens.Count == 2)
            {
                foreach (string token in blockTokens)
                {
                    // Each token is cut and split as in the single-token case. A token still led
                    // by the key 17 string after the possible shift fills positionMatrix, any
                    // other fills textMatrix, and a later token replaces an earlier one of the
                    // same kind.
                    string[] Matrixs = token.Split(new[] { PdfNamedAction.b("", key) }, StringSplitOptions.None);
                    string[] RectPoint = Matrixs[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    if (RectPoint[0] == PdfNamedAction.b("", key))
                    {
                        for (int m = 0; m < RectPoint.Length - 1; m++)
                        {
                            RectPoint[m] = RectPoint[m + 1];
                        }
                    }

                    if (RectPoint[0] == PdfNamedAction.b("", key))
                    {
                        positionMatrix = new float[RectPoint.Length];
                        for (int i = 0; i < RectPoint.Length; i++)
                        {
                            positionMatrix[i] = float.Parse(RectPoint[i], NumberStyles.Float, CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        textMatrix = new float[RectPoint.Length];
                        for (int j = 0; j < RectPoint.Length; j++)
                        {
                            textMatrix[j] = float.Parse(RectPoint[j], NumberStyles.Float, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            else if (tokens.Count == 1)
            {
                string[] BTMatrix = first.Split(new[] { PdfNamedAction.b("", key) }, StringSplitOptions.None);
                string[] RectPoints = BTMatrix[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // When the first entry equals the key 17 string, every entry moves one place left,
                // dropping it. The array keeps its length, so the last entry appears twice.
                if (RectPoints[0] == PdfNamedAction.b("", key))
                {
                    for (int s = 0; s < RectPoints.Length - 1; s++)
                    {
                        RectPoints[s] = RectPoints[s + 1];
                    }
                }

                // Elements 4 and 5 give the position and elements 0 and 3 the size, so at least
                // six entries must be present.
                R1 = float.Parse(RectPoints[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                R2 = float.Parse(RectPoints[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                R3 = float.Parse(RectPoints[0].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                R4 = float.Parse(RectPoints[3].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);

                // A positive R2 is replaced by its distance from pageSize.Height; zero or negative
                // values are kept and then made positive by Math.Abs.
                if (R2 > 0)
                    R2 = pageSize.Height - R2;

                var rs = new RectangleF(new PointF(Math.Abs(R1), Math.Abs(R2)), new SizeF(Math.Abs(R3), Math.Abs(R4)));
                // Traced with page height 792 and entries 12 0 0 12 72 700: R2 becomes 92, and the
                // rectangle is 72, 92, 12 by 12. Since 92 is at least 12, the top moves up to 80
                // before the offsets are added.
                if (rs.Y >= rs.Height)
                {
                    rs.Y = rs.Y - rs.Height;
                }
                rs.X += offsetX;
                rs.Y += offsetY;

                left = rs.X;
                top = rs.Y;
                height = rs.Height;
                width = rs.Width;
            }
        }
    }
}
