/*
 * Lists font styles, with Undefined for elements that carry no style.
 */
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    internal enum FontStyle
    {
        Bold,
        Italic,
        BoldItalic,
        Regular,
        Underline,
        Undefined
    }
}
