/*
 * Emu holds 12700, the number of EMUs in one point, and Pt holds 1.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    internal enum PsUnits : int
    {
        Emu = 12700,
        Pt = 1
    }
}
