/*
 * Parser states; Undefined is 0, so a zero-initialised state is Undefined, and the rest name rule
 * kinds and declaration bounds.
 */
namespace LanvoDex.General.Paper.Css.Parser
{
    internal enum ParserStateType : int
    {
        Undefined,
        SelectorRule,
        PageRule,
        MediaRule,
        ImportRule,
        KeyframesRule,
        CharsetRule,
        FontFaceRule,
        CounterStyleRule,
        BeginDeclaration,
        EndDeclaration,
        NamespaceRule
    }
}
