/*
 * Scans a page content stream token by token up to a stop token and turns the numbers of a Tm text
 * matrix into a position, width and height. The constructor drives every step: GetAllTmValues
 * fills the shared tmArray and records the token after a BMC marker, the list overload of
 * GetRemovedTmValues parses offsets and matrices from them, and for exactly two entries one of the
 * other overloads finishes the geometry. Results are read through X2, Y2, Width2 and Height2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

internal class TextBlockLayout
{
    private PdfStreamReader reader;
    private string colorspaceCtm;
    private float width;
    private float height;
    private float x;
    private float y;
    private float[] markedMatrix;
    private float[] textMatrix;
    private SizeF pageSize;
    private float offsetX;
    private float offsetY;
    /// <summary>
    /// GetAllTmValues returns this same list, so the constructor's _array and tmArray are one
    /// object.
    /// </summary>
    private List<string> tmArray = new List<string>();
    /// <summary>
    /// Holds the token read right after one containing BMC; its numbers before Tm supply offsetX
    /// and offsetY.
    /// </summary>
    private string tokenAfterMarker = string.Empty;

    #region Cotr

    /// <summary>
    /// Leaves every coordinate at zero; no stream is read.
    /// </summary>
    public TextBlockLayout()
    {
    }

    public TextBlockLayout(PdfStreamReader text, string colorspaceCtm, SizeF pageSize)
    {
        reader = text;
        this.colorspaceCtm = colorspaceCtm;
        this.pageSize = pageSize;
        // The scan must fill tmArray and tokenAfterMarker before parsing; with zero, three or more
        // entries all four results stay zero.
        List<string> _array = GetAllTmValues();
        GetRemovedTmValues(_array);
        if (tmArray.Count == 2)
        {
            // Without markedMatrix the page height places y; with it, x and y come from
            // markedMatrix.
            if (markedMatrix == null)
            {
                GetRemovedTmValues(pageSize);
            }
            else
            {
                GetRemovedTmValues();
            }
        }
    }
    #endregion

    #region Public methods
    public float X2
    {
        get
        {
            return this.x;
        }
    }

    public float Y2
    {
        get
        {
            return this.y;
        }
    }

    public float Height2
    {
        get
        {
            return this.height;
        }
    }

    public float Width2
    {
        get
        {
            return this.width;
        }
    }

    #endregion

    #region Private method

    private List<string> GetAllTmValues()
    {
        reader.tlc(0);
        string tcm = reader.tlc();
        string tcp = string.Empty;
        bool previousNotMarker = true;
        bool collecting = false;
        bool firstToken = true;
        // Stops at an empty token or the first one containing colorspaceCtm; all matches are
        // substring tests.
        while (tcm != string.Empty && !tcm.Contains(colorspaceCtm))
        {
            // A BDC on the very first token does not start collecting; a later one does, and
            // collecting then stays on.
            if (tcm.Contains("BDC") && !firstToken)
            {
                collecting = true;
            }
            if (tcm.Contains("BT"))
            {
                // Each BT discards entries gathered so far, so only TJ tokens after the last BT
                // survive.
                tmArray.Clear();
            }
            if (collecting && tcm.Contains("TJ"))
            {
                tmArray.Add(tcm);
            }
            firstToken = false;
            // Remembers the latest Tm token seen while nothing is collected, as a fallback.
            if (tcm.Contains("Tm") && tmArray.Count == 0)
            {
                tcp = tcm;
            }
            if (!previousNotMarker)
            {
                tokenAfterMarker = tcm;
            }
            previousNotMarker = !tcm.Contains("BMC");
            tcm = reader.tlc();
            // One empty token is skipped only while nothing is collected; a second empty token in
            // a row ends the loop.
            if (tcm == string.Empty && tmArray.Count == 0)
            {
                tcm = reader.tlc();
            }
        }
        // With no TJ entries the list falls back to the single remembered Tm token, which the
        // one-entry path then parses.
        if (tmArray.Count == 0 && tcp.Length > 0)
        {
            tmArray.Add(tcp);
        }
        return tmArray;
    }

    private void GetRemovedTmValues(SizeF pageSize)
    {
        // Reads textMatrix as Tm operands a b c d e f; y is folded back by the page height when a
        // plus f exceeds it, e.g. 12 + 790 on a 792 page gives 10.
        float left = textMatrix[0];
        x = textMatrix[4];
        float top = float.Parse(textMatrix[5].ToString());
        if (left + top > pageSize.Height)
        {
            y = left + top - pageSize.Height;
        }
        else
        {
            y = top;
        }
        width = textMatrix[0];
        // Width is element 0 unless element 1 or 3 is nonzero, then the length of elements 0 and
        // 1, e.g. 3 and 4 give 5; height uses elements 3 and 4 the same way.
        if (textMatrix[1] != 0f || textMatrix[3] != 0f)
        {
            width = (float)System.Math.Sqrt(System.Math.Pow((double)textMatrix[0], 2)
                + System.Math.Pow((double)textMatrix[1], 2));
        }
        height = textMatrix[4];
        if (textMatrix[1] != 0f || textMatrix[3] != 0f)
        {
            height = (float)System.Math.Sqrt(System.Math.Pow((double)textMatrix[3], 2)
                + System.Math.Pow((double)textMatrix[4], 2));
        }
        x += offsetX;
        y += offsetY;
    }

    private void GetRemovedTmValues()
    {
        x = float.Parse(markedMatrix[4].ToString());
        y = float.Parse(markedMatrix[5].ToString());
        // Without a text matrix, width and height become -1 while x and y still come from
        // markedMatrix.
        if (textMatrix == null)
        {
            width = -1.0f;
            height = -1.0f;
        }
        else
        {
            width = textMatrix[0];
            if (textMatrix[1] != 0f || textMatrix[3] != 0f)
            {
                width = (float)System.Math.Sqrt(System.Math.Pow((double)float.Parse(textMatrix[0].ToString()), 2)
                    + System.Math.Pow((double)float.Parse(textMatrix[1].ToString()), 2));
            }
            height = textMatrix[4];
            if (textMatrix[1] != 0f || textMatrix[3] != 0f)
            {
                height = (float)System.Math.Sqrt(System.Math.Pow((double)textMatrix[3], 2)
                    + System.Math.Pow((double)textMatrix[4], 2));
            }
        }
        // Offsets from the token after BMC are added last.
        x += offsetX;
        y += offsetY;
    }

    private void GetRemovedTmValues(List<string> values)
    {
        if (tmArray.Count <= 0)
        {
            return;
        }
        string a = tmArray[0].ToString();
        // Offsets come from elements 4 and 5 before the first Tm and are stored as absolute
        // values, so they always add a non-negative shift.
        if (tokenAfterMarker.Length > 0)
        {
            string[] i = tokenAfterMarker.Split(new string[] { "Tm" }, StringSplitOptions.None);
            string[] j = i[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            offsetX = float.Parse(j[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            offsetY = float.Parse(j[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            offsetX = System.Math.Abs(offsetX);
            offsetY = System.Math.Abs(offsetY);
        }
        if (tmArray.Count == 2)
        {
            // Each entry is cut at its first Tm and its space-separated numbers parsed with
            // invariant culture; a later entry replaces the array from an earlier one.
            foreach (string w in values)
            {
                string[] parts = w.Split(new string[] { "Tm" }, StringSplitOptions.None);
                string[] aof = parts[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (aof[0] == "Tm")
                {
                    for (int m = 0; m < aof.Length - 1; m++)
                    {
                        aof[m] = aof[m + 1];
                    }
                }
                if (aof[0] == "Tm")
                {
                    markedMatrix = new float[aof.Length];
                    for (int n = 0; n < aof.Length; n++)
                    {
                        markedMatrix[n] = float.Parse(aof[n], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    textMatrix = new float[aof.Length];
                    for (int o = 0; o < aof.Length; o++)
                    {
                        textMatrix[o] = float.Parse(aof[o], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
            }
            return;
        }
        if (tmArray.Count != 1)
        {
            return;
        }
        string[] flo = a.Split(new string[] { "Tm" }, StringSplitOptions.None);
        string[] r = flo[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (r[0] == "Tm")
        {
            for (int s = 0; s < r.Length - 1; s++)
            {
                r[s] = r[s + 1];
            }
        }
        // Takes Tm operands a b c d e f as width a, height d and origin e, f.
        float left = float.Parse(r[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float top = float.Parse(r[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float rectWidth = float.Parse(r[0].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float rectHeight = float.Parse(r[3].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        // Positive top is flipped against the page height, then raised by the box height when room
        // allows; e.g. 12 0 0 12 72 700 Tm on a 792 page gives top 92, then Y 80, for a 12 by 12
        // box at 72, 80 before offsets.
        if (top > 0f)
        {
            top = pageSize.Height - top;
        }
        // Absolute values keep the rectangle non-negative even for mirrored or negative matrices.
        RectangleF rect = new RectangleF(new PointF(Math.Abs(left), Math.Abs(top)),
            new SizeF(Math.Abs(rectWidth), Math.Abs(rectHeight)));
        if (rect.Y >= rect.Height)
        {
            rect.Y = rect.Y - rect.Height;
        }
        rect.X += offsetX;
        rect.Y += offsetY;
        x = rect.X;
        y = rect.Y;
        height = rect.Height;
        width = rect.Width;
    }
    #endregion
}
