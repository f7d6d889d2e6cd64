/*
 * Classifies characters into separator kinds, with None as the zero default.
 */
namespace LanvoDex.Graphics
{
    internal enum Separator
    {
        None,
        Separator,
        LineBreakSeparator,
        InitialQuotePunctuation,
        G7FFLetter
    }
}
