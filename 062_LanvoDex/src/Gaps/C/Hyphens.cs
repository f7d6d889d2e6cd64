// CSS keyword set Hyphens, with the members its callers name (order as in HyphensParser.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Hyphens
    {
        None,
        Manual,
        Auto
    }
}
