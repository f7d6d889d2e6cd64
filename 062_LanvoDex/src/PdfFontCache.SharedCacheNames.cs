// The shared font cache under the name 015's callers use: 015 NamedActionCache is 024 PdfFontCache (alias in RenamedTypes.PdfCore.cs);
// its callers take the shared instance by Instance().
using System.Drawing;

internal partial class PdfFontCache
{
    public static PdfFontCache Instance()
    {
        return GetInstance();
    }

    // 015 TextElement4's name (as 015 FontCache3) for the sized font: FontFactory.CreateFont.
    public ScaledFont GetFont(string name, float size, FontStyle style)
    {
        return CreateFont(name, size, style);
    }
}
