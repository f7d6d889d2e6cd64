/// <summary>
/// A mutable struct that holds a font name, a stream and a PrivateFontCollection through unchecked
/// get/set pairs. Because it is a value type, setters called on a copy leave the original
/// unchanged.
/// </summary>
internal struct EmbeddedFont
{
    private System.Drawing.Text.PrivateFontCollection fontCollection;
    private string name;
    private System.IO.Stream stream;

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    public System.IO.Stream GetStream()
    {
        return this.stream;
    }

    public void SetStream(System.IO.Stream value)
    {
        this.stream = value;
    }

    public System.Drawing.Text.PrivateFontCollection GetFontCollection()
    {
        return this.fontCollection;
    }

    public void SetFontCollection(System.Drawing.Text.PrivateFontCollection value)
    {
        this.fontCollection = value;
    }
}
