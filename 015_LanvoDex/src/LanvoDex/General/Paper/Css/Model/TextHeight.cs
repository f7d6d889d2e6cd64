/*
 * Text height bases; Auto is 0 and so the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextHeight : int
    {
        Auto,
        FontSize,
        TextSize,
        MaxSize
    }
}
