/*
 * Page orientations; a zero-initialised value reads as Auto, not Portrait.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum PageOrientation : int
    {
        Auto,
        Landscape,
        Portrait
    }
}
