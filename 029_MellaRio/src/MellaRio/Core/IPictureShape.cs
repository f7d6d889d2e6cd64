// Interface held by no folder: a picture placed on a sheet (the sheet's Pictures hand them out; XlsPicturesCollection
// holds them), with the members its callers use: the picture, its name and alternative text, its place and size in
// pixels (the HTML exporters and the sheet renderers), scaling in percent (XlsPicturesCollection.Add), and its
// transparent colour range (the converter ZalviTraer).
using System.Drawing;

namespace MellaRio.Core
{
    public interface IPictureShape
    {
        Image Picture { get; }
        string Name { get; set; }
        string AlternativeText { get; }
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
        void Scale(int scaleWidth, int scaleHeight);
        Color ColorFrom { get; }
        Color ColorTo { get; }
    }
}
