/*
 * Copies an existing extended format and keeps a font built by AppImplementation.CreateFont from
 * that format's font, which the GetFont override then returns.
 */
using MellaRio.Core;

internal class FontWrapper : XlsExtendedFormat
{
    public FontWrapper(XlsExtendedFormat format)
        : base(format.AppImplementation, format.Parent)
    {
        CopyFrom(format);
        m_font = AppImplementation.CreateFont(format.GetFont());
        SetXfIndex(-1);
        CreateColorObjects();
        CopyAllOColors(format);
    }
    public override IFont GetFont()
    {
        return m_font;
    }
}
