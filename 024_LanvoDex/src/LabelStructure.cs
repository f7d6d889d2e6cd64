/*
 * Exposes a label, a comment and a link as typed accessors over an XmpStructure that is bound to
 * an XML node under a parent. Each accessor passes a fixed key string to the inherited ᜇ, then
 * reads or writes through the sprᯪ object it returns. Setters reject null before that lookup, so a
 * null argument leaves the structure unchanged. The namespace prefix and URI come from the two
 * overrides.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class LabelStructure : XmpStructure {
    /// <summary>
    /// SpecialName marks these get_/set_ methods the same way compiled property accessors are
    /// marked.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Label() {
        sprᯪ property = ᜇ("\uB665\uB665");
        return property.ᜆ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Label(string value) {
        if (value == null)
            throw new ArgumentNullException("\uB66D\uB66D");
        sprᯪ property = ᜇ("\uB66D\uB66D");
        property.ᜀ(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Comment() {
        sprᯪ property = ᜇ("\uB654\uB654");
        return property.ᜆ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Comment(string value) {
        if (value == null)
            throw new ArgumentNullException("\uB665\uB665");
        sprᯪ property = ᜇ("\uB665\uB665");
        property.ᜀ(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Uri get_Link() {
        sprᯪ property = ᜇ("\uB668\uB668");
        return property.ᜃ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Link(Uri value) {
        // Uri is a reference type, so null is checked here just as for the string setters.
        if (value == null)
            throw new ArgumentNullException("\uB66C\uB66C");
        sprᯪ property = ᜇ("\uB66C\uB66C");
        property.ᜀ(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetNamespacePrefix() {
        return "\uB64A\uB64A";
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetNamespaceUri() {
        return "\uB64F\uB64F";
    }
    /// <summary>
    /// The XmpMetadata, parent node, naming arguments and insert flag all go to the XmpStructure
    /// constructor unchanged, and this type keeps no fields of its own.
    /// </summary>
    internal LabelStructure(XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri, bool insert) : base(xmp, parent, prefix, localName, namespaceUri, insert) { }
    /// <summary>
    /// Left empty, so this type adds no entity setup of its own.
    /// </summary>
    protected override void InitializeEntities() { }
}
