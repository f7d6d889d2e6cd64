// CSS keyword set EmptyCells, with the members its callers name (order as in PrivateImplementationDetails.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum EmptyCells
    {
        Show,
        Hide
    }
}
