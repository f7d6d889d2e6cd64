/*
 * Groups a file name, a font stream and a PrivateFontCollection behind getter and setter methods.
 */
using System.Drawing.Text;
using System.IO;

/// <summary>
/// Being a struct, it is copied on assignment, so setters called on a copy leave the original
/// unchanged.
/// </summary>
internal struct EmbeddedFontSource
{
    private PrivateFontCollection fontCollection;
    private string fileName;
    private Stream fontStream;
    public string FileName()
    {
        return fileName;
    }
    public void SetFileName(string value)
    {
        fileName = value;
    }
    public Stream FontStream()
    {
        return fontStream;
    }
    public void SetFontStream(Stream value)
    {
        fontStream = value;
    }
    public PrivateFontCollection FontCollection()
    {
        return fontCollection;
    }
    public void SetFontCollection(PrivateFontCollection value)
    {
        fontCollection = value;
    }
}
