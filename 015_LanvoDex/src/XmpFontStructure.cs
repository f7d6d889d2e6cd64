/*
 * Exposes a font description stored as an XMP structure: each getter and setter reads or writes
 * one simple property through GetSimpleProperty as a string or bool, and ChildFontFiles returns an
 * array through GetArray. The namespace URI, prefix and property names all come from
 * PdfNamedAction.b calls that share one string and differ only in their integer argument. The
 * constructor adds no state and forwards everything to XmpStructure.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpFontStructure : XmpStructure
{
    protected override string GetNamespaceUri()
    {
        return PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 5);
    }

    protected override string GetStructurePrefix()
    {
        return PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 6);
    }

    public string GetFontName()
    {
        return this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 19)).GetString();
    }

    /// <summary>
    /// Each string setter throws ArgumentNullException on null before the property is fetched, so a
    /// null value leaves the property untouched.
    /// </summary>
    public void SetFontName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 9));
        }
        this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 9)).SetString(value);
    }

    public string GetFontFamily()
    {
        return this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 15)).GetString();
    }

    public void SetFontFamily(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 4));
        }
        this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 4)).SetString(value);
    }

    public string GetFontFace()
    {
        return this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 12)).GetString();
    }

    public void SetFontFace(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 2));
        }
        this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 2)).SetString(value);
    }

    public string GetFontType()
    {
        return this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 13)).GetString();
    }

    public void SetFontType(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 17));
        }
        this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 17)).SetString(value);
    }

    public string GetVersionString()
    {
        return this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 0)).GetString();
    }

    public void SetVersionString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 11));
        }
        this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 11)).SetString(value);
    }

    public bool GetComposite()
    {
        return this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 0)).GetBool();
    }

    /// <summary>
    /// Takes a bool, so unlike the string setters it has no null check and writes straight through
    /// SetBool.
    /// </summary>
    public void SetComposite(bool value)
    {
        this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 10)).SetBool(value);
    }

    public string GetFontFileName()
    {
        return this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 8)).GetString();
    }

    public void SetFontFileName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 7));
        }
        this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 7)).SetString(value);
    }

    /// <summary>
    /// Seq makes this an ordered XMP array, so the order of child font files is kept.
    /// </summary>
    public XmpArrayProperty ChildFontFiles()
    {
        return this.GetArray(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", 4), XmpArrayType.Seq);
    }

    /// <summary>
    /// All arguments, including isNew, go straight to XmpStructure.
    /// </summary>
    internal XmpFontStructure(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool isNew) : base(metadata, node, prefix, localName, namespaceUri, isNew)
    {
    }

    /// <summary>
    /// Does nothing here; properties are reached on demand through the accessors above.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
