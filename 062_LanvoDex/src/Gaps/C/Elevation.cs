// CSS keyword set Elevation, with the members its callers name (order as in ElevationProperty.3.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Elevation
    {
        Below,
        Level,
        Above,
        Higher,
        Lower
    }
}
