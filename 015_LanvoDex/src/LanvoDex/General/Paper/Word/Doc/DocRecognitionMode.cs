/*
 * Two modes, Textbox at zero and Flow at one, so Textbox is the default.
 */
namespace LanvoDex.General.Paper.Word.Doc
{
    internal enum DocRecognitionMode
    {
        Textbox,
        Flow
    }
}
