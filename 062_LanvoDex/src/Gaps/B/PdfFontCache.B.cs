// The shared font cache under the name 015's callers use: 015 NamedActionCache is 024 PdfFontCache (alias in RenamedTypes.B.cs);
// its callers take the shared instance by Instance().
internal partial class PdfFontCache
{
    public static PdfFontCache Instance()
    {
        return GetInstance();
    }
}
