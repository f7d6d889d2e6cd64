// The fields of the page tree's text block 024 TextBlockElement (its default font, font, lines and line count), which no file declares, written from that file's members.
using System.Collections;

internal partial class TextBlockElement
{
    private static ScaledFont wnd;

    private ScaledFont wng;

    private ArrayList wne = new ArrayList();

    private int wnf;
}
