using Draw = System.Drawing;

namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Specifies how to measure units in metafile.
    /// </summary>
    internal enum PsUnits
    {
        /// <summary>
        /// English metric units: 1 inch = 914 400, 1 centimetre = 360 000.
        /// </summary>
        Emu = 12700,

        /// <summary>
        /// 1 typographical points = 1/72 inch.
        /// </summary>
        Pt = 1
    }
}
