/*
 * Computes a position and size (X, Y, Width, Height) for a named entry by scanning tokens from a
 * PdfTokenizer. The constructor runs every step in order. GetValue collects marker-bearing tokens
 * into m_ListOffsetvalueOfAS and the token after a marker into transformations.
 * superClippingRectangle parses these into clipping offsets and then either the final rectangle or
 * the rMatrix and wImplicit arrays. When the list holds two entries, a Produce method turns those
 * arrays into the bounds, and all steps pass state only through the private fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using LanvoDex.Actions;

internal class AppearanceBounds
{
    private PdfTokenizer m_cPdfTokenizer;
    private string m_DictName;
    private float iWidth;
    private float iheight;
    private float ix;
    private float iy;
    private float[] rMatrix;
    private float[] wImplicit;
    private SizeF pageSize;
    private float ClippingX;
    private float ClippingY;
    /// <summary>
    /// Marker-bearing tokens kept by GetValue; its count selects the branch taken in
    /// superClippingRectangle and in the constructor.
    /// </summary>
    private List<string> m_ListOffsetvalueOfAS = new List<string>();
    /// <summary>
    /// Last token that directly followed a marker token; when non-empty it supplies ClippingX and
    /// ClippingY.
    /// </summary>
    private string transformations = string.Empty;

    /// <summary>
    /// Leaves every bound at zero and reads nothing.
    /// </summary>
    public AppearanceBounds()
    {

    }

    public AppearanceBounds(PdfTokenizer aSepp, string dictName, SizeF iSizeOfPage)
    {
        this.m_cPdfTokenizer = aSepp;
        this.m_DictName = dictName;
        this.pageSize = iSizeOfPage;
        // GetValue fills m_ListOffsetvalueOfAS, and superClippingRectangle reads that field as
        // well as this list.
        List<string> list = GetValue();
        superClippingRectangle(list);
        // With two entries the bounds come from the matrix arrays: if rMatrix was filled the
        // offset matrix is used, otherwise the page size is needed to place the scale matrix.
        if (m_ListOffsetvalueOfAS.Count == 2)
        {
            if (rMatrix == null)
                ProduceScaleMatix(iSizeOfPage);
            else
                ProduceOffsetMatrix();
        }
    }

    public float X
    {
        get
        {
            return ix;
        }
    }

    public float Y
    {
        get
        {
            return iy;
        }
    }

    public float Height
    {
        get
        {
            return iheight;
        }
    }

    public float Width
    {
        get
        {
            return iWidth;
        }
    }

    private List<string> GetValue()
    {
        string sToken;
        // Scanning restarts at offset 0, so each call sees the same token sequence.
        m_cPdfTokenizer.Reset(0L);
        sToken = m_cPdfTokenizer.NextToken();
        string firstMatrix = string.Empty;
        bool flag2 = true;
        bool nameFound = false;
        bool isFirst = true;
        string marker = PdfNamedAction.DecryptString("", 7);
        // Stops at the first token containing the dictionary name, or at an empty token.
        while (sToken != string.Empty && !sToken.Contains(m_DictName))
        {
            // A marker in the very first token is not stored, because nameFound is still false,
            // but it is remembered in firstMatrix; every later marker token replaces the list
            // content with itself.
            if (sToken.Contains(marker))
            {
                if (!isFirst)
                {
                    nameFound = true;
                }
                m_ListOffsetvalueOfAS.Clear();
                if (nameFound)
                {
                    m_ListOffsetvalueOfAS.Add(sToken);
                }
            }
            isFirst = false;
            if (sToken.Contains(marker) && m_ListOffsetvalueOfAS.Count == 0)
            {
                firstMatrix = sToken;
            }
            // flag2 is false when the previous token held a marker, so transformations ends up as
            // the last token that followed one.
            if (!flag2)
            {
                transformations = sToken;
            }
            flag2 = !sToken.Contains(marker);
            sToken = m_cPdfTokenizer.NextToken();
            // Before any marker has been kept, one empty token is skipped instead of ending the
            // loop; a second consecutive empty token still ends it.
            if (sToken == string.Empty && m_ListOffsetvalueOfAS.Count == 0)
            {
                sToken = m_cPdfTokenizer.NextToken();
            }
        }
        // If only the first token carried a marker, that token becomes the sole entry.
        if (m_ListOffsetvalueOfAS.Count == 0 && firstMatrix.Length > 0)
        {
            m_ListOffsetvalueOfAS.Add(firstMatrix);
        }
        return m_ListOffsetvalueOfAS;
    }

    private void ProduceScaleMatix(SizeF pageSize)
    {
        // Y is taken from entry 5; when entry 0 plus entry 5 exceeds the page height, the height
        // is subtracted, e.g. 50 + 780 on a 792-high page gives 38.
        float xValue = wImplicit[0];
        ix = wImplicit[4];
        if (xValue + float.Parse(wImplicit[5].ToString()) > pageSize.Height)
        {
            iy = xValue + float.Parse(wImplicit[5].ToString()) - pageSize.Height;
        }
        else
        {
            iy = float.Parse(wImplicit[5].ToString());
        }

        iWidth = wImplicit[0];
        // When entry 1 or 3 is nonzero, width becomes the length of entries 0 and 1, e.g. 3 and 4
        // give 5.
        if (wImplicit[1] != 0.0f || wImplicit[3] != 0.0f)
        {
            iWidth = (float)Math.Sqrt(Math.Pow(wImplicit[0], 2) + Math.Pow(wImplicit[1], 2));
        }

        iheight = wImplicit[4];
        if (wImplicit[1] != 0.0f || wImplicit[3] != 0.0f)
        {
            iheight = (float)Math.Sqrt(Math.Pow(wImplicit[3], 2) + Math.Pow(wImplicit[4], 2));
        }

        // Clipping offsets from superClippingRectangle are added last; they stay zero when no
        // transformations token was found.
        ix += ClippingX;
        iy += ClippingY;
    }

    private void ProduceOffsetMatrix()
    {
        // Position comes from entries 4 and 5 of rMatrix.
        ix = Single.Parse(rMatrix[4].ToString());
        iy = Single.Parse(rMatrix[5].ToString());

        // Without wImplicit, width and height are set to -1 rather than to a measured size.
        if (wImplicit == null)
        {
            iWidth = -1f;
            iheight = -1f;
        }
        else
        {
            iWidth = wImplicit[0];
            if (wImplicit[1] != 0.0f || wImplicit[3] != 0.0f)
            {
                iWidth = (float)Math.Sqrt(Math.Pow(Single.Parse(wImplicit[0].ToString()), 2) + Math.Pow(Single.Parse(wImplicit[1].ToString()), 2));
            }

            iheight = wImplicit[4];
            if (wImplicit[1] != 0.0f || wImplicit[3] != 0.0f)
            {
                iheight = (float)Math.Sqrt(Math.Pow(wImplicit[3], 2) + Math.Pow(wImplicit[4], 2));
            }
        }

        ix += ClippingX;
        iy += ClippingY;
    }

    private void superClippingRectangle(List<string> matrixOfAp)
    {
        RectangleF rectangle;
        string[] str;
        string[] matrix;
        string transMatx;

        // An empty list leaves the clipping offsets and bounds at zero.
        if (m_ListOffsetvalueOfAS.Count <= 0)
        {
            return;
        }

        transMatx = m_ListOffsetvalueOfAS[0].ToString();

        if (transformations.Length > 0)
        {
            // Only the text before the delimiter is split on spaces, and its entries 4 and 5
            // become absolute offsets, so fewer than six numbers there throws.
            string[] clipTrans = transformations.Split(new string[] { PdfNamedAction.DecryptString("", 13) }, StringSplitOptions.None);
            str = clipTrans[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            ClippingX = Single.Parse(str[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            ClippingY = Single.Parse(str[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            ClippingX = Math.Abs(ClippingX);
            ClippingY = Math.Abs(ClippingY);
        }

        // Each entry is parsed into numbers; an entry still starting with the delimiter after the
        // shift goes to rMatrix, any other to wImplicit, so a later entry of the same kind
        // overwrites an earlier one.
        if (m_ListOffsetvalueOfAS.Count == 2)
        {
            foreach (string s in matrixOfAp)
            {
                str = s.Split(new string[] { PdfNamedAction.DecryptString("", 13) }, StringSplitOptions.None);
                matrix = str[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (matrix[0] == PdfNamedAction.DecryptString("", 13))
                {
                    for (int j = 0; j < matrix.Length - 1; j++)
                    {
                        matrix[j] = matrix[j + 1];
                    }
                }
                if (matrix[0] == PdfNamedAction.DecryptString("", 13))
                {
                    rMatrix = new float[matrix.Length];
                    for (int j = 0; j < matrix.Length; j++)
                    {
                        rMatrix[j] = Single.Parse(matrix[j], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    continue;
                }
                wImplicit = new float[matrix.Length];
                for (int j = 0; j < matrix.Length; j++)
                {
                    wImplicit[j] = Single.Parse(matrix[j], NumberStyles.Float, CultureInfo.InvariantCulture);
                }
            }
            return;
        }

        if (m_ListOffsetvalueOfAS.Count != 1)
        {
            return;
        }

        string[] clipMatrix = transMatx.Split(new string[] { PdfNamedAction.DecryptString("", 13) }, StringSplitOptions.None);
        string[] clipToken = clipMatrix[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // If the first token equals the delimiter, entries shift one place left so indices 0 to 5
        // line up with the numbers; the last slot keeps a duplicate.
        if (clipToken[0] == PdfNamedAction.DecryptString("", 13))
        {
            for (int j = 0; j < clipToken.Length - 1; j++)
            {
                clipToken[j] = clipToken[j + 1];
            }
        }

        // Entries 4 and 5 give the position and entries 0 and 3 the size.
        float negativeValuex = float.Parse(clipToken[4].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float negativeValuey = float.Parse(clipToken[5].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float xValue = float.Parse(clipToken[0].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        float yValue = float.Parse(clipToken[3].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);

        // A positive Y is measured from the top of the page instead, e.g. 700 on a 792-high page
        // becomes 92.
        if (negativeValuey > 0f)
        {
            negativeValuey = pageSize.Height - negativeValuey;
        }

        rectangle = new RectangleF(new PointF((Math.Abs(negativeValuex)), (Math.Abs(negativeValuey))), new SizeF(Math.Abs(xValue), Math.Abs(yValue)));
        // Continuing the example with size 2 by 3: Y 92 is at least the height 3, so Y drops to 89
        // before the clipping offsets are added.
        if (rectangle.Y >= rectangle.Height)
        {
            rectangle.Y = rectangle.Y - rectangle.Height;
        }
        rectangle.X += ClippingX;
        rectangle.Y += ClippingY;

        // With one entry the constructor calls no Produce method, so these are the final bounds.
        ix = rectangle.X;
        iy = rectangle.Y;
        iheight = rectangle.Height;
        iWidth = rectangle.Width;
    }

}
