/*
 * How text that overflows its layout box is cut: at a character or at a word, with or without an
 * ellipsis.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusStringTrimming
    {
        None = 0x00000000,
        Character = 0x00000001,
        Word = 0x00000002,
        EllipsisCharacter = 0x00000003,
        EllipsisWord = 0x00000004,
        EllipsisPath = 0x00000005
    }
}
