// The image/document file format the image helpers, image elements and FileFormatRegistry name
// (LanvoDex.General.Paper.Base.FileFormat; not the public LanvoDex.FileFormat save format). Held by no folder
// (no copy in another part holds these members together); written from its callers, members as they use them.
// Unknown is zero, as in ImageTypeCore, so an unset format reads as Unknown. FileFormatRegistry keys its tables by
// these values only, so no fixed numbers are needed. Undefined: 062 PageCanvasRenderer.DrawImage tests it at the
// step where its twin 015 PdfPageCanvas.2 tests Unknown (skip an image of no known format), so it is the same value.
namespace LanvoDex.General.Paper.Base
{
    internal enum FileFormat
    {
        Unknown,
        Bmp,
        Emf,
        Wmf,
        Jpeg,
        Png,
        Gif,
        Tiff,
        MacPICT,
        Svg,
        Pdf,
        Xml,
        Xps,
        Valbemex,
        Epub,
        Html,
        Mhtml,
        Txt,
        Doc,
        Dot,
        WordPre97,
        Rtf,
        WordML,
        Docx,
        Docm,
        Dotx,
        Dotm,
        Odt,
        Ott,
        FlatOpc,
        FlatOpcM,
        FlatOpcT,
        FlatOpcTM,
        XamlFlowDocument,
        XamlPackMode,
        XamlFixedPaper,
        Undefined = Unknown,
    }
}
