using System;
using LanvoDex;
using LanvoDex.Texts;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Barcode;
using LanvoDex.General.Find;
using LanvoDex.Fields;
using LanvoDex.Graphics;

internal class FontSource
{
    protected FontStyleInfo style;
    protected FontFile[] files;
    protected FontFamilyName name;
    protected FontFamilyName alternateName;
    protected string nameText;
    protected string alternateNameText;

    protected FontSource()
    {
    }

    public FontSource(FontStyleInfo style, string fileName, StreamSource source)
        : this(style, new FontFile(fileName, source))
    {
    }

    public FontSource(FontStyleInfo style, StreamSource source) : this(style, new FontFile(source))
    {
    }

    public FontSource(string name, FontStyleInfo style, string fileName, StreamSource source)
        : this(name, style, new FontFile(fileName, source))
    {
    }

    public FontSource(FontStyleInfo style, FontFile file) : this(style, new FontFile[] { file })
    {
    }

    public FontSource(string name, FontStyleInfo style, FontFile file)
        : this(name, name, style, new FontFile[] { file })
    {
    }

    public FontSource(string name, string alternateName, FontStyleInfo style, FontFile file)
        : this(name, alternateName, style, new FontFile[] { file })
    {
    }

    public FontSource(FontStyleInfo style, FontFile[] files)
        : this(String.Empty, String.Empty, style, files)
    {

    }

    public FontSource(string name, string alternateName, FontStyleInfo style, FontFile[] files)
    {
        this.name = new FontFamilyName(name);
        nameText = name; // cache
        this.alternateName = new FontFamilyName(alternateName);
        alternateNameText = alternateName; // cache
        this.style = style;
        this.files = files;
    }

    public FontSource(FontFamilyName name, FontFamilyName alternateName, FontStyleInfo style, FontFile file)
        : this(name, alternateName, style, new FontFile[] { file })
    {
    }

    public FontSource(FontFamilyName name, FontFamilyName alternateName, FontStyleInfo style, FontFile[] files)
    {
        this.name = name;
        this.alternateName = alternateName;
        nameText = this.name.Value(); // cache
        alternateNameText = this.alternateName.Value(); // cache
        this.style = style;
        this.files = files;
    }

    public string NameText() { return this.nameText; }

    public FontFamilyName Name() { return this.name; }

    public string AlternateNameText() { return this.alternateNameText; }

    public FontFamilyName AlternateName() { return this.alternateName; }

    public FontStyleInfo Style() { return this.style; }

    public FontFile[] Files() { return this.files; }
}
