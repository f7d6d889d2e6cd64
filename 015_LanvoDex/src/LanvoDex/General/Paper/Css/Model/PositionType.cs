/*
 * Positioning schemes; Static, numbered 0, is the zero-initialised value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum PositionType : int
    {
        Static,
        Relative,
        Absolute,
        Fixed
    }
}
