/*
 * Exposes an offset, a spacing value and a text string as typed accessors over an XmpStructure
 * bound to an XML node. Each accessor first passes a fixed key to the inherited ᜇ. The float
 * values are read with ᜅ and the text with ᜆ, and all three are written with ᜀ. Only the text
 * setter checks for null, since a float cannot be null.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class TextLayoutStructure : XmpStructure {
    [System.Runtime.CompilerServices.SpecialName]
    public float get_Offset() {
        sprᯪ property = ᜇ("\uB645\uB645");
        return property.ᜅ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Offset(float value) {
        sprᯪ property = ᜇ("\uB67F\uB67F");
        property.ᜀ(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float get_Spacing() {
        sprᯪ property = ᜇ("\uB65A\uB65A");
        return property.ᜅ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Spacing(float value) {
        sprᯪ property = ᜇ("\uB65F\uB65F");
        property.ᜀ(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Text() {
        sprᯪ property = ᜇ("\uB654\uB654");
        return property.ᜆ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Text(string value) {
        // The null check runs before the lookup, so a rejected call touches no property.
        if (value == null)
            throw new ArgumentNullException("\uB65B\uB65B");
        sprᯪ property = ᜇ("\uB65B\uB65B");
        property.ᜀ(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetNamespacePrefix() {
        return "\uB660\uB660";
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetNamespaceUri() {
        return "\uB673\uB673";
    }
    /// <summary>
    /// Arguments go straight to the base XmpStructure constructor, and this type holds no state of
    /// its own.
    /// </summary>
    internal TextLayoutStructure(XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri, bool insert) : base(xmp, parent, prefix, localName, namespaceUri, insert) { }
    protected override void InitializeEntities() { }
}
