// CSS keyword set AbsoluteFontSize, with the members its callers name (order as in AbsoluteFontSizeConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AbsoluteFontSize
    {
        XXSmall,
        XSmall,
        Small,
        Medium,
        Large,
        XLarge,
        XXLarge,
        XXXLarge
    }
}
