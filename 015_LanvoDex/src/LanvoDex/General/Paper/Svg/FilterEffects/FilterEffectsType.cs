/*
 * Direction choice in which Both is zero and therefore the default.
 */
namespace LanvoDex.General.Paper.Svg.FilterEffects
{
    internal enum FilterEffectsType
    {
        Both,
        Horizontal,
        Vertical
    }
}
