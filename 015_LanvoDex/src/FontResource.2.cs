/*
 * Holds a private font collection, a path string and a stream, each read and written through a
 * paired get and set method with no checks; GetFontName and SetFontName work on fontPath. Because
 * this is a struct, a setter called on a copy leaves the original unchanged.
 */
using System.Drawing.Text;
using System.IO;

internal struct FontResource
{
    #region Fields

    private PrivateFontCollection privateFontCollection;
    private string fontPath;
    private Stream fontStream;

    #endregion Fields

    #region Accessors

    public string GetFontName()
    {
        return fontPath;
    }

    public void SetFontName(string value)
    {
        fontPath = value;
    }

    public Stream GetFontStream()
    {
        return fontStream;
    }

    public void SetFontStream(Stream value)
    {
        fontStream = value;
    }

    public PrivateFontCollection GetFontCollection()
    {
        return privateFontCollection;
    }

    public void SetFontCollection(PrivateFontCollection value)
    {
        privateFontCollection = value;
    }

    #endregion Accessors
}
