/*
 * Finds an annotation's rectangle in strings read from the reader and exposes it through X, Y,
 * Width and Height. The constructor collects candidate strings and then parses them. A single
 * string yields the rectangle directly, while two strings are split into position and size arrays
 * that ApplyPosition or ApplyPageSize combine. Each path that sets the rectangle adds the absolute
 * offsets taken from offsetText. Zero strings, or more than two, leave all four values at zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

internal class TextBlockParser
{
    private sprṧ reader;
    private String subType;

    float width = 0;
    float height = 0;
    float x = 0;
    float y = 0;

    float[] positionValues;
    float[] sizeValues;
    SizeF pageSize;

    List<String> lines = new List<string>();

    String offsetText = string.Empty;

    String currentHeader = string.Empty;

    float offsetX = 0;
    float offsetY = 0;

    String previousHeader = string.Empty;

    #region constructor

    public TextBlockParser()
    {

    }

    public TextBlockParser(sprṧ reader, string subType, SizeF pageSize)
    {
        this.reader = reader;
        this.subType = subType;
        this.pageSize = pageSize;

        List<String> atts = ReadLines();
        ParseLines(atts);

        if (lines.Count == 2)
        {
            if (positionValues == null)
                ApplyPageSize(pageSize);
            else
                ApplyPosition();
        }
    }

    #endregion

    #region get property
    public float X
    {
        get
        {
            return x;
        }
    }

    public float Y
    {
        get
        {
            return y;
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

    /// <summary>
    /// Scans from position zero up to the first string containing subType, keeping "/Contents"
    /// strings seen after a "/Rect" string other than the very first has appeared; the list it
    /// returns is the lines field itself.
    /// </summary>
    List<String> ReadLines()
    {
        reader.SetPosition(0L);
        String autos = reader.ReadAllText();
        String firstMatch = string.Empty;

        bool offsetPending = false;
        bool collecting = false;
        bool isFirst = true;

        while (autos != string.Empty && !autos.Contains(subType))
        {
            if (autos.Contains("/Dest"))
            {
                if (currentHeader != string.Empty)
                    previousHeader = currentHeader;
                currentHeader = autos;
            }

            if (autos.Contains("/Rect") && !isFirst)
                collecting = true;

            // The clear runs before the add below, so a string holding both "/F " and "/Contents"
            // ends up as the only entry.
            if (autos.Contains("/F "))
                lines.Clear();

            if (collecting && autos.Contains("/Contents"))
                lines.Add(autos);

            isFirst = false;

            // This check runs after the add, so a string that was just collected never becomes the
            // fallback; the last "/AP" string seen while nothing has been collected is the one
            // kept.
            if (autos.Contains("/AP") && lines.Count == 0)
                firstMatch = autos;

            if (offsetPending)
                offsetText = autos;

            // Marks the string after one containing "/Subtype" as offsetText; any later such pair
            // replaces it.
            offsetPending = autos.Contains("/Subtype");

            autos = reader.ReadAllText();
            // One empty string is skipped while nothing has been collected; two empty strings in a
            // row, or any empty string after collection has started, end the scan.
            if (autos == string.Empty && lines.Count == 0)
                autos = reader.ReadAllText();
        }

        // When no "/Contents" string was collected, the remembered "/AP" string becomes the single
        // entry, which ParseLines handles as the one-string case.
        if (lines.Count == 0 && firstMatch.Length > 0)
            lines.Add(firstMatch);

        return lines;
    }

    void ApplyPageSize(SizeF pageSize)
    {
        float first = sizeValues[0];
        x = sizeValues[4];

        // When sizeValues[0] + sizeValues[5] exceeds the page height, the excess becomes y: page
        // height 792, 100 and 750 give 850, so y is 58; otherwise y is sizeValues[5].
        if (first + float.Parse(sizeValues[5].ToString()) > pageSize.Height)
            y = first + float.Parse(sizeValues[5].ToString()) - pageSize.Height;
        else
            y = float.Parse(sizeValues[5].ToString());

        width = sizeValues[0];
        // A nonzero sizeValues[1] or sizeValues[3] makes width the length of the vector
        // (sizeValues[0], sizeValues[1]), so values 3 and 4 give 5.
        if (sizeValues[1] != 0f || sizeValues[3] != 0f)
            width = (float)System.Math.Sqrt(System.Math.Pow(sizeValues[0], 2) + System.Math.Pow(sizeValues[1], 2));

        height = sizeValues[4];
        if (sizeValues[1] != 0f || sizeValues[3] != 0f)
            height = (float)System.Math.Sqrt(System.Math.Pow(sizeValues[3], 2) + System.Math.Pow(sizeValues[4], 2));

        x += offsetX;
        y += offsetY;
    }

    void ApplyPosition()
    {
        x = float.Parse(positionValues[4].ToString());

        y = float.Parse(positionValues[5].ToString());

        // Without a size string both dimensions are set to -1, while the position still comes from
        // tokens 4 and 5.
        if (sizeValues == null)
        {
            width = -1f;
            height = -1f;
        }
        else
        {
            width = sizeValues[0];
            if (sizeValues[1] != 0f || sizeValues[3] != 0f)
                width = (float)System.Math.Sqrt(System.Math.Pow(float.Parse(sizeValues[0].ToString()), 2) + System.Math.Pow(float.Parse(sizeValues[1].ToString()), 2));

            height = sizeValues[4];
            if (sizeValues[1] != 0f || sizeValues[3] != 0f)
                height = (float)System.Math.Sqrt(System.Math.Pow(sizeValues[3], 2) + System.Math.Pow(sizeValues[4], 2));
        }

        x += offsetX;
        y += offsetY;
    }

    void ParseLines(List<string> attArr)
    {
        if (lines.Count <= 0)
            return;

        String first = lines[0].ToString();

        // Takes tokens 4 and 5 of offsetText's first line as absolute values, so "1 0 0 1 -12.5
        // 30" gives offsetX 12.5 and offsetY 30; fewer than six tokens throws
        // IndexOutOfRangeException.
        if (offsetText.Length > 0)
        {
            String[] pr = offsetText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            String[] parm = pr[0].Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            offsetX = float.Parse(parm[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            offsetY = float.Parse(parm[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);

            offsetX = System.Math.Abs(offsetX);
            offsetY = System.Math.Abs(offsetY);
        }

        if (lines.Count == 2)
        {
            foreach (String line in attArr)
            {
                String[] strs = line.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                String[] pm = strs[0].Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // Drops a leading "/F" by shifting the tokens left; the array keeps its length, so
                // the last token appears twice.
                if (pm[0] == "/F")
                {
                    for (int j = 0; j < pm.Length - 1; j++)
                        pm[j] = pm[j + 1];
                }

                // A line starting with 99999999 fills positionValues and any other line replaces
                // sizeValues, so when both lines are size lines the second wins; every token must
                // parse as a number.
                if (pm[0] == "99999999")
                {
                    positionValues = new float[pm.Length];
                    for (int j = 0; j < pm.Length; j++)
                        positionValues[j] = float.Parse(pm[j], NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else
                {
                    //保存annotation的原始大小
                    sizeValues = new float[pm.Length];
                    for (int j = 0; j < pm.Length; j++)
                        sizeValues[j] = float.Parse(pm[j], NumberStyles.Float, CultureInfo.InvariantCulture);
                }
            }
            return;
        }

        if (lines.Count != 1)
            return;

        String[] parms = first.Split(new string[] { "\r\n" }, StringSplitOptions.None);
        String[] str = parms[0].Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        if (str[0] == "#20")
        {
            for (int i = 0; i < str.Length - 1; i++)
                str[i] = str[i + 1];
        }

        //X
        float left = float.Parse(str[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        //Y
        float top = float.Parse(str[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        //宽度
        float rectWidth = float.Parse(str[0].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        //高度
        float rectHeight = float.Parse(str[3].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);

        // A positive top is flipped against the page height. For example, page height 792 and
        // tokens "100 0 0 50 72 700" give left 72, top 92, width 100 and height 50.
        if (top > 0f)
            top = pageSize.Height - top;

        RectangleF rect = new RectangleF(new PointF(System.Math.Abs(left), System.Math.Abs(top)), new SizeF(System.Math.Abs(rectWidth), System.Math.Abs(rectHeight)));

        // Continuing that example, y 92 is at least the height 50, so y becomes 42 before the
        // offsets are added; a y below the height is left unchanged.
        if (rect.Y >= rect.Height)
            rect.Y = rect.Y - rect.Height;

        rect.X += offsetX;
        rect.Y += offsetY;

        x = rect.X;
        y = rect.Y;
        height = rect.Height;
        width = rect.Width;
    }
}
