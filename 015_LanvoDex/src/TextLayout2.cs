/// <summary>
/// Derives a box (X, Y, Width, Height) from text chunks read through a PdfStreamReader, for a page
/// of the given size. All the work runs in the constructor. CollectLines rewinds the reader and
/// keeps marker chunks found before the chunk holding stopText. ParseLines then reads offsets and
/// numbers from them, and with two kept entries one of the Calculate methods sets the result. The
/// returned list and the lines field are one object, so ParseLines sees the same entries through
/// either, while the parameterless constructor leaves every value zero.
/// </summary>
internal class TextLayout2
{
    private PdfStreamReader reader;

    private string stopText;

    private float width;

    private float height;

    private float x;

    private float y;

    private float[] primaryMatrix;

    private float[] secondaryMatrix;

    private System.Drawing.SizeF pageSize;

    /// <summary>
    /// Filled by CollectLines; ParseLines and the constructor branch on its count.
    /// </summary>
    private System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

    /// <summary>
    /// The chunk read right after a marker chunk; the fifth and sixth numbers of its first row
    /// become offsetX and offsetY.
    /// </summary>
    private string offsetLine = string.Empty;

    private string lastMarkedLine = string.Empty;

    private string previousMarkedLine = string.Empty;

    /// <summary>
    /// Stored as absolute values and added to X and Y by each path that sets the position; zero
    /// when no offset line was found.
    /// </summary>
    private float offsetX;

    private float offsetY;

    public TextLayout2()
    {
    }

    public TextLayout2(PdfStreamReader reader, string stopText, System.Drawing.SizeF pageSize)
    {
        this.reader = reader;
        this.stopText = stopText;
        this.pageSize = pageSize;
        System.Collections.Generic.List<string> collected = this.CollectLines();
        this.ParseLines(collected);
        // With two entries, the primary matrix gives the position if it was parsed, otherwise the
        // secondary one does; any other count keeps what ParseLines set.
        if (this.lines.Count == 2)
        {
            if (this.primaryMatrix != null)
            {
                this.CalculateFromMatrices();
                return;
            }

            this.CalculateFromSecondary(pageSize);
        }
    }

    public float X
    {
        get
        {
            return this.x;
        }
    }

    public float Y
    {
        get
        {
            return this.y;
        }
    }

    public float Height
    {
        get
        {
            return this.height;
        }
    }

    public float Width
    {
        get
        {
            return this.width;
        }
    }

    private System.Collections.Generic.List<string> CollectLines()
    {
        this.reader.SetStreamPosition(0L);
        string line = this.reader.ReadAllText();
        string fallbackLine = string.Empty;
        bool afterOffsetMarker = false;
        bool collecting = false;
        bool isFirstLine = true;
        // Reads chunk by chunk until an empty chunk or one containing stopText; the stop chunk
        // itself is not processed.
        while (line != string.Empty && !line.Contains(this.stopText))
        {
            if (line.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                if (this.lastMarkedLine != string.Empty)
                {
                    this.previousMarkedLine = this.lastMarkedLine;
                }

                this.lastMarkedLine = line;
            }

            // Collecting is switched on by the first marker chunk that is not also the first chunk
            // read, and it stays on.
            if (line.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)) && !isFirstLine)
            {
                collecting = true;
            }

            // Clearing before the add means each marker chunk replaces what earlier ones stored.
            if (line.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                this.lines.Clear();
            }

            if (collecting && line.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                this.lines.Add(line);
            }

            isFirstLine = false;
            // A marker chunk that was not added, such as the very first chunk read, is remembered
            // and used after the loop if nothing else was kept.
            if (line.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)) && this.lines.Count == 0)
            {
                fallbackLine = line;
            }

            if (afterOffsetMarker)
            {
                this.offsetLine = line;
            }

            // Flags the next chunk, whatever it contains, to be saved as offsetLine.
            afterOffsetMarker = line.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12));
            line = this.reader.ReadAllText();
            // While nothing is kept, an empty chunk gets one more read, so two empty chunks in a
            // row are needed to end the scan; once something is kept, one empty chunk ends it.
            if (line == string.Empty && this.lines.Count == 0)
            {
                line = this.reader.ReadAllText();
            }
        }

        if (this.lines.Count == 0 && fallbackLine.Length > 0)
        {
            this.lines.Add(fallbackLine);
        }

        return this.lines;
    }

    private void CalculateFromSecondary(System.Drawing.SizeF size)
    {
        // Position comes from entries 4 and 5, but when entry 0 plus entry 5 exceeds the page
        // height, that excess becomes Y: 100 + 750 on a 792-high page gives 58.
        float num = this.secondaryMatrix[0];
        this.x = this.secondaryMatrix[4];
        if (num + float.Parse(this.secondaryMatrix[5].ToString()) > size.Height)
        {
            this.y = num + float.Parse(this.secondaryMatrix[5].ToString()) - size.Height;
        }
        else
        {
            this.y = float.Parse(this.secondaryMatrix[5].ToString());
        }

        this.width = this.secondaryMatrix[0];
        // A nonzero entry 1 or 3 switches width to sqrt(e0² + e1²) and height to sqrt(e3² + e4²);
        // with e0 = 3 and e1 = 4 the width is 5.
        if (this.secondaryMatrix[1] != 0f || this.secondaryMatrix[3] != 0f)
        {
            this.width = (float)System.Math.Sqrt(System.Math.Pow((double)this.secondaryMatrix[0], 2.0) + System.Math.Pow((double)this.secondaryMatrix[1], 2.0));
        }

        this.height = this.secondaryMatrix[4];
        if (this.secondaryMatrix[1] != 0f || this.secondaryMatrix[3] != 0f)
        {
            this.height = (float)System.Math.Sqrt(System.Math.Pow((double)this.secondaryMatrix[3], 2.0) + System.Math.Pow((double)this.secondaryMatrix[4], 2.0));
        }

        this.x += this.offsetX;
        this.y += this.offsetY;
    }

    private void CalculateFromMatrices()
    {
        this.x = float.Parse(this.primaryMatrix[4].ToString());
        this.y = float.Parse(this.primaryMatrix[5].ToString());
        if (this.secondaryMatrix == null)
        {
            // Without a secondary matrix, -1 marks that no size was parsed.
            this.width = -1f;
            this.height = -1f;
        }
        else
        {
            // Size follows the same rules as CalculateFromSecondary.
            this.width = this.secondaryMatrix[0];
            if (this.secondaryMatrix[1] != 0f || this.secondaryMatrix[3] != 0f)
            {
                this.width = (float)System.Math.Sqrt(System.Math.Pow((double)float.Parse(this.secondaryMatrix[0].ToString()), 2.0) + System.Math.Pow((double)float.Parse(this.secondaryMatrix[1].ToString()), 2.0));
            }

            this.height = this.secondaryMatrix[4];
            if (this.secondaryMatrix[1] != 0f || this.secondaryMatrix[3] != 0f)
            {
                this.height = (float)System.Math.Sqrt(System.Math.Pow((double)this.secondaryMatrix[3], 2.0) + System.Math.Pow((double)this.secondaryMatrix[4], 2.0));
            }
        }

        this.x += this.offsetX;
        this.y += this.offsetY;
    }

    private void ParseLines(System.Collections.Generic.List<string> collected)
    {
        // With no kept line nothing is parsed, and every result stays zero.
        if (this.lines.Count <= 0)
        {
            return;
        }

        string firstLine = this.lines[0].ToString();
        if (this.offsetLine.Length > 0)
        {
            // Only the first row of the offset chunk is used; it needs at least six
            // space-separated numbers in invariant format, or indexing or Parse throws.
            string[] offsetRows = this.offsetLine.Split(new string[]
            {
                "\r\n"
            }, System.StringSplitOptions.None);
            string[] offsetTokens = offsetRows[0].Split(new char[]
            {
                ' '
            }, System.StringSplitOptions.RemoveEmptyEntries);
            this.offsetX = float.Parse(offsetTokens[4].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            this.offsetY = float.Parse(offsetTokens[5].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            this.offsetX = System.Math.Abs(this.offsetX);
            this.offsetY = System.Math.Abs(this.offsetY);
        }

        if (this.lines.Count == 2)
        {
            foreach (string current in collected)
            {
                string[] rows = current.Split(new string[]
                {
                    "\r\n"
                }, System.StringSplitOptions.None);
                string[] tokens = rows[0].Split(new char[]
                {
                    ' '
                }, System.StringSplitOptions.RemoveEmptyEntries);
                // A leading marker token is removed by shifting the rest left by one; the array
                // keeps its length, so the last number appears twice.
                if (tokens[0] == LanvoDex.Actions.PdfNamedAction.b("", 18))
                {
                    for (int shift = 0; shift < tokens.Length - 1; shift++)
                    {
                        tokens[shift] = tokens[shift + 1];
                    }
                }

                // An entry whose first token is the marker after the shift becomes the primary
                // matrix, any other entry becomes the secondary one, and a later entry of the same
                // kind overwrites an earlier one.
                if (tokens[0] == LanvoDex.Actions.PdfNamedAction.b("", 18))
                {
                    this.primaryMatrix = new float[tokens.Length];
                    for (int index = 0; index < tokens.Length; index++)
                    {
                        this.primaryMatrix[index] = float.Parse(tokens[index], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    this.secondaryMatrix = new float[tokens.Length];
                    for (int index = 0; index < tokens.Length; index++)
                    {
                        this.secondaryMatrix[index] = float.Parse(tokens[index], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }

            return;
        }

        if (this.lines.Count != 1)
        {
            return;
        }

        string[] array = firstLine.Split(new string[]
        {
            "\r\n"
        }, System.StringSplitOptions.None);
        string[] array2 = array[0].Split(new char[]
        {
            ' '
        }, System.StringSplitOptions.RemoveEmptyEntries);
        if (array2[0] == LanvoDex.Actions.PdfNamedAction.b("", 18))
        {
            for (int shift = 0; shift < array2.Length - 1; shift++)
            {
                array2[shift] = array2[shift + 1];
            }
        }

        // With one kept line, field 4 is x, field 5 is y, field 0 is width and field 3 is height.
        float num = float.Parse(array2[4].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        float num2 = float.Parse(array2[5].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        float num3 = float.Parse(array2[0].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        float num4 = float.Parse(array2[3].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        // A positive y is measured from the other page edge: 700 on a 792-high page becomes 92.
        if (num2 > 0f)
        {
            num2 = this.pageSize.Height - num2;
        }

        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(new System.Drawing.PointF(System.Math.Abs(num), System.Math.Abs(num2)), new System.Drawing.SizeF(System.Math.Abs(num3), System.Math.Abs(num4)));
        // When Y is at least the height, it is reduced by the height; tokens 2 0 0 3 10 700 on a
        // 792-high page give Y = 92 - 3 = 89 and X = 10, and the offsets are added after that.
        if (rectangleF.Y >= rectangleF.Height)
        {
            rectangleF.Y = rectangleF.Y - rectangleF.Height;
        }

        rectangleF.X += this.offsetX;
        rectangleF.Y += this.offsetY;
        this.x = rectangleF.X;
        this.y = rectangleF.Y;
        this.height = rectangleF.Height;
        this.width = rectangleF.Width;
    }
}
