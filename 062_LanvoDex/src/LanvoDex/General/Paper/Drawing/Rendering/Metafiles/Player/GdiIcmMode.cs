/*
 * Colour-management modes. Members are declared out of numeric order: Off is 1 and On is 2.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiIcmMode
    {
        On = 2,
        Off = 1,
        Query = 3,
        DoneOutSideDc = 4
    }
}
