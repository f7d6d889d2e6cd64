/*
 * Style sheet enumerations: where a style is parsed from, with StyleAttribute as zero, and the
 * byte-sized combinator between two selectors, with None as zero.
 */
namespace RenvoNex.Implementation.IO.Html
{
    internal enum StyleParseType
    {
        StyleAttribute = 0,
        StyleTag,
        External
    }
    internal enum StyleSelectorCombinator : byte
    {
        Adjacent = 2,
        Child = 3,
        Descendant = 1,
        None = 0
    }
}
