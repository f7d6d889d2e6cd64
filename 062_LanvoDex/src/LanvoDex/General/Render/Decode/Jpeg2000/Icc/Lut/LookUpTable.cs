using System;
using LanvoDex.General.Render.Decode.Jpeg2000.Icc.Tags;

namespace LanvoDex.General.Render.Decode.Jpeg2000.Icc.Lut
{

    /// <summary>  Encapsulates the common servies and parameters of Look-Up Tables (A,B,M).
    /// </summary>
    public abstract class LookUpTable
    {
        protected internal static readonly System.String LineSeparator = System.Environment.NewLine;

        protected internal ICCCurveType curve;

        protected internal int dwNumInput;

        protected internal LookUpTable(ICCCurveType curve, int dwNumInput)
        {
            this.curve = curve;
            this.dwNumInput = dwNumInput;
        }
    }
}
