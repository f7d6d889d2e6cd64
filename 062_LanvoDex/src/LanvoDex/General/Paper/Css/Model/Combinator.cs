// CSS keyword set Combinator, with the members its callers name (order as in Engine.Code.Code.Class.CombinedSelector.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Combinator
    {
        Descendant,
        Child,
        Sibling,
        IndirectSibling
    }
}
