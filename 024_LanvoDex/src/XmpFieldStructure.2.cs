/*
 * Maps typed get and set methods onto keyed entries of an XMP structure. Each accessor builds its
 * key by calling PdfNamedAction.b with an empty string and a small integer, then passes that key
 * to the inherited ᜇ. Read methods return what ᜅ (for floats) or ᜆ (for strings) gives back on
 * that result, and write methods pass their value to ᜀ. String writers reject null before ᜇ is
 * reached. The constructor forwards every argument to XmpStructure, and InitializeEntities adds
 * nothing of its own.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpFieldStructure : XmpStructure
{
    /// <summary>
    /// Both name overrides return the key string built from the integer 10, the same input that
    /// WriteSingle10 and WriteStringKey10 use.
    /// </summary>
    protected override string ReadDefaultName()
    {
        return PdfNamedAction.b("", 10);
    }

    protected override string ReadAlternateName()
    {
        return PdfNamedAction.b("", 10);
    }

    public float ReadSingle6()
    {
        return this.ᜇ(PdfNamedAction.b("", 6)).ᜅ();
    }

    public void WriteSingle4(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 4)).ᜀ(value);
    }

    public float ReadSingle2()
    {
        return this.ᜇ(PdfNamedAction.b("", 2)).ᜅ();
    }

    public void WriteSingle5(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 5)).ᜀ(value);
    }

    public float ReadSingle13()
    {
        return this.ᜇ(PdfNamedAction.b("", 13)).ᜅ();
    }

    public void WriteSingle6(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 6)).ᜀ(value);
    }

    public float ReadSingle8()
    {
        return this.ᜇ(PdfNamedAction.b("", 8)).ᜅ();
    }

    /// <summary>
    /// Builds the key from 1, as WriteSingleKey1Alt does, so both calls reach ᜇ with the same
    /// input.
    /// </summary>
    public void WriteSingleKey1(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 1)).ᜀ(value);
    }

    public float ReadSingle14()
    {
        return this.ᜇ(PdfNamedAction.b("", 14)).ᜅ();
    }

    public void WriteSingleKey1Alt(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 1)).ᜀ(value);
    }

    public float ReadSingle19()
    {
        return this.ᜇ(PdfNamedAction.b("", 19)).ᜅ();
    }

    public void WriteSingle17(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 17)).ᜀ(value);
    }

    public float ReadSingle8Alt()
    {
        return this.ᜇ(PdfNamedAction.b("", 8)).ᜅ();
    }

    public void WriteSingleKey0(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 0)).ᜀ(value);
    }

    public float ReadSingle5()
    {
        return this.ᜇ(PdfNamedAction.b("", 5)).ᜅ();
    }

    public void WriteSingle10(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 10)).ᜀ(value);
    }

    public float ReadSingle3()
    {
        return this.ᜇ(PdfNamedAction.b("", 3)).ᜅ();
    }

    public void WriteSingle4Alt(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 4)).ᜀ(value);
    }

    public float ReadSingle12()
    {
        return this.ᜇ(PdfNamedAction.b("", 12)).ᜅ();
    }

    public void WriteSingle5Alt(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 5)).ᜀ(value);
    }

    public string ReadStringKey19()
    {
        return this.ᜇ(PdfNamedAction.b("", 19)).ᜆ();
    }

    /// <summary>
    /// Null is refused before ᜇ is called. The exception's parameter name is the same key string
    /// that would have been used for the entry.
    /// </summary>
    public void WriteStringKey10(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        this.ᜇ(PdfNamedAction.b("", 10)).ᜀ(value);
    }

    public string ReadStringKey9()
    {
        return this.ᜇ(PdfNamedAction.b("", 9)).ᜆ();
    }

    public void WriteStringKey1(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        this.ᜇ(PdfNamedAction.b("", 1)).ᜀ(value);
    }

    public string ReadStringKey1()
    {
        return this.ᜇ(PdfNamedAction.b("", 1)).ᜆ();
    }

    public void WriteStringKey8(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        this.ᜇ(PdfNamedAction.b("", 8)).ᜀ(value);
    }

    /// <summary>
    /// All six arguments go unchanged to the XmpStructure constructor. The constructor is internal,
    /// so only code in the same assembly can create this type.
    /// </summary>
    internal XmpFieldStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

    /// <summary>
    /// Empty override, so this class adds no entries of its own at this step.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
