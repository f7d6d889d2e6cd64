// CSS keyword set HangingPunctuation, with the members its callers name (order as in HangingPunctuationConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum HangingPunctuation
    {
        None,
        First,
        Last,
        ForceEnd,
        AllowEnd
    }
}
