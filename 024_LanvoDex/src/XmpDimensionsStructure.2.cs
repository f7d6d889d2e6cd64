/*
 * Exposes Width, Height and Unit as typed properties over an XMP structure node. Each accessor
 * builds a name with PdfNamedAction.b, passes it to ᜇ to get an lg entry, then reads or writes the
 * value through that entry. Floats go through ᜅ and the overloaded ᜀ, and strings through ᜆ and ᜀ.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpDimensionsStructure : LanvoDex.Xmp.XmpStructure {
    public float Width {
        get {
            lg a;
            int b = 1;
            a = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", b));
            return a.ᜅ();
        }
        set {
            lg a;
            int b = 18;
            a = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", b));
            a.ᜀ(value);
        }
    }
    public float Height {
        get {
            lg a;
            int b = 7;
            a = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", b));
            return a.ᜅ();
        }
        set {
            lg a;
            int b = 13;
            a = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", b));
            a.ᜀ(value);
        }
    }
    public string Unit {
        get {
            lg a;
            int b = 5;
            a = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", b));
            return a.ᜆ();
        }
        set {
            lg a;
            int b = 7;
            // A null Unit is rejected before any entry lookup, so nothing is written for it.
            if (value == null) {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", b));
            }
            a = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", b));
            a.ᜀ(value);
        }
    }
    protected override string ᜂ() {
        int a = 10;
        return LanvoDex.Actions.PdfNamedAction.b("", a);
    }
    protected override string ᜃ() {
        int a = 0;
        return LanvoDex.Actions.PdfNamedAction.b("", a);
    }
    /// <summary>
    /// All node, prefix, name, namespace and array-membership handling is left to the XmpStructure
    /// base constructor.
    /// </summary>
    internal XmpDimensionsStructure(LanvoDex.Xmp.XmpMetadata metadata, System.Xml.XmlNode node, string prefix, string localName, string namespaceUri, bool isInsideArray) : base(metadata, node, prefix, localName, namespaceUri, isInsideArray) {
    }
    /// <summary>
    /// Left empty, so this structure sets up no child entities in advance.
    /// </summary>
    protected override void InitializeEntities() {
    }
}
