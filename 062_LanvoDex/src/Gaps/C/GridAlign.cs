// CSS keyword set GridAlign, with the members its callers name (order as in GridAlignConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum GridAlign
    {
        Start,
        End,
        Center,
        Stretch
    }
}
