/*
 * Holds a font's name, alternate name, locator and backing resource files. The constructors wrap a
 * single file, or a file name plus stream source, into a ResourceFile array and funnel into one of
 * two main constructors. One takes plain strings and wraps them in CultureNameTable objects; the
 * other takes the tables and derives the strings from their localized names. Either way, the
 * strings are cached at construction and returned by the text accessors.
 */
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
    protected FontLocator style;
    protected ResourceFile[] files;
    protected CultureNameTable name;
    protected CultureNameTable alternateName;
    protected string nameText;
    protected string alternateNameText;

    /// <summary>
    /// Leaves every field at its default value.
    /// </summary>
    protected FontSource()
    {
    }

    public FontSource(FontLocator style, string fileName, StreamSource source)
        : this(style, new ResourceFile(fileName, source))
    {
    }

    public FontSource(FontLocator style, StreamSource source) : this(style, new ResourceFile(source))
    {
    }

    public FontSource(string name, FontLocator style, string fileName, StreamSource source)
        : this(name, style, new ResourceFile(fileName, source))
    {
    }

    public FontSource(FontLocator style, ResourceFile file) : this(style, new ResourceFile[] { file })
    {
    }

    /// <summary>
    /// The single name is used as both the name and the alternate name.
    /// </summary>
    public FontSource(string name, FontLocator style, ResourceFile file)
        : this(name, name, style, new ResourceFile[] { file })
    {
    }

    public FontSource(string name, string alternateName, FontLocator style, ResourceFile file)
        : this(name, alternateName, style, new ResourceFile[] { file })
    {
    }

    /// <summary>
    /// Without names, both names are empty strings.
    /// </summary>
    public FontSource(FontLocator style, ResourceFile[] files)
        : this(String.Empty, String.Empty, style, files)
    {

    }

    public FontSource(string name, string alternateName, FontLocator style, ResourceFile[] files)
    {
        this.name = new CultureNameTable(name);
        nameText = name; // cache
        this.alternateName = new CultureNameTable(alternateName);
        alternateNameText = alternateName; // cache
        this.style = style;
        this.files = files;
    }

    public FontSource(CultureNameTable name, CultureNameTable alternateName, FontLocator style, ResourceFile file)
        : this(name, alternateName, style, new ResourceFile[] { file })
    {
    }

    /// <summary>
    /// The localized names are read here once, so the text accessors return these values rather
    /// than asking the tables on each call.
    /// </summary>
    public FontSource(CultureNameTable name, CultureNameTable alternateName, FontLocator style, ResourceFile[] files)
    {
        this.name = name;
        this.alternateName = alternateName;
        nameText = this.name.GetLocalizedName(); // cache
        alternateNameText = this.alternateName.GetLocalizedName(); // cache
        this.style = style;
        this.files = files;
    }

    public string NameText() { return this.nameText; }

    public CultureNameTable Name() { return this.name; }

    public string AlternateNameText() { return this.alternateNameText; }

    public CultureNameTable AlternateName() { return this.alternateName; }

    public FontLocator Style() { return this.style; }

    public ResourceFile[] Files() { return this.files; }
}
