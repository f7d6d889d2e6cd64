/*
 * Exposes two float values and one string value of an XMP structure as paired get and set methods.
 * Each method passes a fixed integer to PdfNamedAction.b to build a key, hands that key to ᜇ for a
 * PdfActionHandle, and reads or writes through it, so the class caches no value. The namespace URI
 * and prefix come from the same key builder.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System.Runtime.CompilerServices;

internal class NamedActionStructure : XmpStructure
{

    #region Entities
    [SpecialName]
    public float Margin()
    {
        int PropertyID = 11;
        PdfActionHandle Entry = ᜇ(PdfNamedAction.b("", PropertyID));
        return Entry.ᜅ();
    }

    [SpecialName]
    public void Margin(float value)
    {
        int PropertyID = 10;
        PdfActionHandle Entry = ᜇ(PdfNamedAction.b("", PropertyID));
        Entry.ᜀ(value);
    }

    #endregion
    #region Entities
    [SpecialName]
    public float Spacing()
    {
        int PropertyID = 15;
        PdfActionHandle Entry = ᜇ(PdfNamedAction.b("", PropertyID));
        return Entry.ᜅ();
    }

    [SpecialName]
    public void Spacing(float value)
    {
        int PropertyID = 4;
        PdfActionHandle Entry = ᜇ(PdfNamedAction.b("", PropertyID));
        Entry.ᜀ(value);
    }

    #endregion
    #region Entities
    [SpecialName]
    public string Label()
    {
        int PropertyID = 9;
        PdfActionHandle Entry = ᜇ(PdfNamedAction.b("", PropertyID));
        return Entry.ᜆ();
    }

    [SpecialName]
    public void Label(string value)
    {
        int PropertyID = 8;
        // A null label is rejected before any handle is fetched, and the exception's parameter
        // name is the string built from the same key number.
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", PropertyID));
        }
        PdfActionHandle Entry = ᜇ(PdfNamedAction.b("", PropertyID));
        Entry.ᜀ(value);
    }

    #endregion

    [SpecialName]
    protected override string NamespaceUri()
    {
        return PdfNamedAction.b("", 9);
    }

    [SpecialName]
    protected override string Prefix()
    {
        return PdfNamedAction.b("", 11);
    }

    /// <summary>
    /// Every argument passes unchanged to the XmpStructure constructor.
    /// </summary>
    internal NamedActionStructure(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri, bool insideArray)
        : base(metadata, parent, prefix, localName, namespaceUri, insideArray) { }

    /// <summary>
    /// Left empty, so construction adds no entries, and each accessor fetches its handle only when
    /// called.
    /// </summary>
    protected override void InitializeEntities()
    {
    }

  
}
