// CSS keyword set BorderImageRepeat, with the members its callers name (order as in BorderImageRepeatConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BorderImageRepeat
    {
        Stretch,
        Repeat,
        Round,
        Space
    }
}
