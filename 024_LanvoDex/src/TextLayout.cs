/*
 * Finds a piece of text in a token stream read through ContentReader2 and works out a position and
 * size for it from the tokens that come before it. Everything happens in the three-argument
 * constructor. getPathOperator collects the tokens of interest into operatorList and records
 * EndLine, then calculatePdfPath(List) parses them. When there are two operators, either calculate
 * or calculatePdfPath(SizeF) finishes the job. Results are kept in left, top, right and bottom and
 * read through the getters. The parameterless constructor runs none of this, so every result stays
 * at zero.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;

internal class TextLayout
{
    #region fields

    private ContentReader2 cs;
    private string input;
    private float left;
    private float right;
    private float top;
    private float bottom;
    /// <summary>
    /// Filled only when a parsed operator's first field is "*"; calculate reads entries 4 and 5 as
    /// left and top.
    /// </summary>
    private float[] values;
    /// <summary>
    /// Numbers of the last parsed operator not starting with "*", or of the single operator after
    /// the "[" shift.
    /// </summary>
    private float[] tempResult;
    private SizeF size;
    /// <summary>
    /// Absolute offsets taken from EndLine; tempT is added to the horizontal position and tempL to
    /// the vertical one.
    /// </summary>
    private float tempT;
    private float tempL;
    /// <summary>
    /// Shared with calculatePdfPath, which reads this field and not its parameter; only counts of 1
    /// and 2 lead to any layout.
    /// </summary>
    List<string> operatorList = new List<string>();
    /// <summary>
    /// The token that directly follows a token containing "TL".
    /// </summary>
    private string EndLine = string.Empty;
    private string LM = string.Empty;
    private string Td = string.Empty;

    #endregion

    #region constructor

    public TextLayout()
    {
    }
    public TextLayout(ContentReader2 cs, string input, SizeF pageSize)
    {
        this.cs = cs;
        this.input = input;
        this.size = pageSize;
        // Order matters: the list must be collected before it is parsed, and the parse sets values
        // and tempResult, which decide the branch below.
        List<string> paths = getPathOperator();
        calculatePdfPath(paths);
        if (operatorList.Count == 2)
        {
            if (this.values == null)
                calculatePdfPath(pageSize);
            else
                calculate();
        }
    }
    #endregion

    #region methods

    /// <summary>
    /// Gets the left
    /// </summary>
    public float GetLeft()
    {
        return this.left;
    }
    /// <summary>
    /// Gets the width
    /// </summary>
    public float GetWidth()
    {
        // right holds a width, not the coordinate of a right edge.
        return this.right;
    }
    /// <summary>
    /// Gets the top
    /// </summary>
    public float GetTop()
    {
        return this.top;
    }
    /// <summary>
    /// Gets the height
    /// </summary>
    public float GetHeight()
    {
        // bottom holds a height, not the coordinate of a bottom edge.
        return this.bottom;
    }
    #endregion

    #region private methods

    /// <summary>
    /// Collects the operators that precede the input text
    /// </summary>
    private List<string> getPathOperator()
    {
        string fallback;
        bool has_pathconstruct_op = true;
        bool isinRegion = false;
        bool first_path = true;
        // cs.afmu(0L) is called first, then tokens come from cs.afmw() until it returns an empty
        // string.
        cs.afmu(0L);
        string token = cs.afmw();
        fallback = string.Empty;
        while (token != string.Empty)
        {
            // Matching is by substring, so the loop stops at the first token that contains the
            // text anywhere.
            if (token.Contains(input))
                break;
            if (token.Contains(@"Tm"))
            {
                if (LM != string.Empty)
                    Td = LM;
                LM = token;
            }
            // isinRegion is never reset, so from the first matching token after the first one,
            // every "Td" token is collected.
            if (token.Contains(@"Adobe_") && !first_path)
                isinRegion = true;
            // A "BDC" token throws away the operators collected so far, so only those after the
            // last one are kept.
            if (token.Contains(@"BDC"))
                operatorList.Clear();
            if (isinRegion && token.Contains(@"Td"))
                operatorList.Add(token);
            first_path = false;
            if (token.Contains(@"TJ") && operatorList.Count == 0)
                fallback = token;
            // has_pathconstruct_op is false only when the previous token contained "TL"; it starts
            // true, so the first token can never become EndLine.
            if (!has_pathconstruct_op)
                EndLine = token;
            has_pathconstruct_op = !token.Contains(@"TL");

            token = cs.afmw();
            // While nothing has been collected, one empty token is skipped instead of ending the
            // scan; a second empty token in a row ends it.
            if (token == string.Empty && operatorList.Count == 0)
                token = cs.afmw();
        }
        // The "TJ" token is used only when no "Td" operator was collected.
        if (operatorList.Count == 0 && fallback.Length > 0)
            operatorList.Add(fallback);
        return operatorList;
    }

    private void calculate()
    {
        left = float.Parse(values[4].ToString());
        top = float.Parse(values[5].ToString());
        if (tempResult == null)
        {
            // -1 marks a width and height that could not be worked out.
            right = -1f;
            bottom = -1f;
        }
        else
        {
            right = tempResult[0];
            // If either skew entry is non-zero, the width is the length of the vector (entry 0,
            // entry 1), so 3 and 4 give 5.
            if (tempResult[1] != 0f || tempResult[3] != 0f)
            {
                right = (float)Math.Sqrt(Math.Pow(float.Parse(tempResult[0].ToString()), 2f) + Math.Pow(float.Parse(tempResult[1].ToString()), 2f));
            }
            bottom = tempResult[4];
            if (tempResult[1] != 0f || tempResult[3] != 0f)
            {
                bottom = (float)Math.Sqrt(Math.Pow(tempResult[3], 2f) + Math.Pow(tempResult[4], 2f));
            }
        }
        left += tempT;
        top += tempL;
    }

    private void calculatePdfPath(SizeF size)
    {
        float scaleX = this.tempResult[0];
        this.left = this.tempResult[4];
        // With a height of 800, entry 0 = 20 and entry 5 = 790, the sum 810 is over 800, so top
        // becomes 10; otherwise top is entry 5.
        if (scaleX + float.Parse(this.tempResult[5].ToString()) > size.Height)
        {
            this.top = scaleX + float.Parse(this.tempResult[5].ToString()) - size.Height;
        }
        else
        {
            this.top = float.Parse(this.tempResult[5].ToString());
        }
        this.right = this.tempResult[0];
        if (this.tempResult[1] != 0f || this.tempResult[3] != 0f)
        {
            this.right = (float)Math.Sqrt(Math.Pow((double)this.tempResult[0], 2.0) + Math.Pow((double)this.tempResult[1], 2.0));
        }
        this.bottom = this.tempResult[4];
        if (this.tempResult[1] != 0f || this.tempResult[3] != 0f)
        {
            this.bottom = (float)Math.Sqrt(Math.Pow((double)this.tempResult[3], 2.0) + Math.Pow((double)this.tempResult[4], 2.0));
        }
        this.left += this.tempT;
        this.top += this.tempL;
    }

    private void calculatePdfPath(List<string> operatorList)
    {
        string path;
        float llx = 0;
        float lly = 0;
        float urx = 0;
        float ury = 0;
        RectangleF rect;

        if (this.operatorList.Count <= 0)
            return;

        path = this.operatorList[0].ToString();
        if (EndLine.Length > 0)
        {
            string[] endStr = EndLine.Split(new string[] { @" " }, StringSplitOptions.None);
            string[] offsets = endStr[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            tempT = float.Parse(offsets[4], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
            tempL = float.Parse(offsets[5], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
            tempT = Math.Abs(tempT);
            tempL = Math.Abs(tempL);
        }

        if (this.operatorList.Count == 2)
        {
            foreach (string st in operatorList)
            {
                string[] paths = st.Split(new string[] { @" " }, StringSplitOptions.None);
                string[] lsts = paths[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Moves every field one place to the left over a leading "[", so the last field
                // appears twice and the indexes line up with operators that have no bracket.
                if (lsts[0] == @"[")
                {
                    for (int i = 0; i < lsts.Length - 1; i++)
                    {
                        lsts[i] = lsts[i + 1];
                    }
                }
                if (lsts[0] == @"*")
                {
                    values = new float[lsts.Length];
                    for (int i = 0; i < lsts.Length; i++)
                    {
                        values[i] = float.Parse(lsts[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    tempResult = new float[lsts.Length];
                    for (int i = 0; i < lsts.Length; i++)
                    {
                        tempResult[i] = float.Parse(lsts[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
            }
            return;
        }

        if (this.operatorList.Count != 1)
            return;

        string[] strs = path.Split(new string[] { @" " }, StringSplitOptions.None);
        string[] str = strs[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (str[0] == @"[")
        {
            for (int i = 0; i < str.Length - 1; i++)
            {
                str[i] = str[i + 1];
            }
        }

        llx = float.Parse(str[4], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
        lly = float.Parse(str[5], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
        urx = float.Parse(str[0], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
        ury = float.Parse(str[3], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
        // Positive y values are flipped against the page height: with a height of 800, 700 becomes
        // 100.
        if (lly > 0f)
        {
            lly = size.Height - lly;
        }

        rect = new RectangleF(new PointF(Math.Abs(llx), Math.Abs(lly)), new SizeF(Math.Abs(urx), Math.Abs(ury)));
        // Example "10 0 0 12 100 700 Tm": the rect is (100, 100, 10, 12), Y drops to 88, so left
        // is 100, top is 88, width is 10 and height is 12.
        if (rect.Y >= rect.Height)
        {
            rect.Y = rect.Y - rect.Height;
        }
        rect.X += tempT;
        rect.Y += tempL;

        left = rect.X;
        top = rect.Y;
        bottom = rect.Height;
        right = rect.Width;
    }
    #endregion
}
