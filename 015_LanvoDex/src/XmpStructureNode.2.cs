/*
 * Exposes named text and boolean accessors over an XMP structure built on XmpStructure. Each
 * getter fetches an XmpValueProperty through GetValueProperty and returns its text or bool. Each
 * string setter rejects null with ArgumentNullException before fetching, then writes through
 * SetText. Items requests an ordered Seq array, and construction passes every argument straight to
 * the base class.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpStructureNode : XmpStructure
{
    protected override string Creator()
    {
        return "";
    }

    protected override string Note()
    {
        return "";
    }

    /// <summary>
    /// No value is cached on this object, so every getter call goes back to the base lookup and
    /// reads the property's current text.
    /// </summary>
    public string Author()
    {
        XmpValueProperty property = this.GetValueProperty("");
        return property.GetText();
    }

    public void Label(string value)
    {
        // The null check runs before the lookup, so a null value causes no property lookup or
        // write.
        if (value == null) throw new ArgumentNullException("");
        XmpValueProperty property = this.GetValueProperty("");
        property.SetText(value);
    }

    public string Title()
    {
        XmpValueProperty property = this.GetValueProperty("");
        return property.GetText();
    }

    public void Producer(string value)
    {
        if (value == null) throw new ArgumentNullException("");
        XmpValueProperty property = this.GetValueProperty("");
        property.SetText(value);
    }

    public string Subject()
    {
        XmpValueProperty property = this.GetValueProperty("");
        return property.GetText();
    }

    public void Author(string value)
    {
        if (value == null) throw new ArgumentNullException("");
        XmpValueProperty property = this.GetValueProperty("");
        property.SetText(value);
    }

    public string CreationDate()
    {
        XmpValueProperty property = this.GetValueProperty("");
        return property.GetText();
    }

    public void Title(string value)
    {
        if (value == null) throw new ArgumentNullException("");
        XmpValueProperty property = this.GetValueProperty("");
        property.SetText(value);
    }

    public string Keywords()
    {
        XmpValueProperty property = this.GetValueProperty("");
        return property.GetText();
    }

    public void CreationDate(string value)
    {
        if (value == null) throw new ArgumentNullException("");
        XmpValueProperty property = this.GetValueProperty("");
        property.SetText(value);
    }

    public bool IsEnabled()
    {
        XmpValueProperty property = this.GetValueProperty("");
        return property.GetBool();
    }

    /// <summary>
    /// Takes a bool, so unlike the string setters it has no null guard and writes straight through
    /// SetBool.
    /// </summary>
    public void IsEnabled(bool value)
    {
        XmpValueProperty property = this.GetValueProperty("");
        property.SetBool(value);
    }

    public string Producer()
    {
        XmpValueProperty property = this.GetValueProperty("");
        return property.GetText();
    }

    /// <summary>
    /// This public setter overload sits beside the protected Creator override above, which returns
    /// a fixed string instead of reading the property.
    /// </summary>
    public void Creator(string value)
    {
        if (value == null) throw new ArgumentNullException("");
        XmpValueProperty property = this.GetValueProperty("");
        property.SetText(value);
    }

    public XmpArray Items()
    {
        // XmpArrayType.Seq asks the base for an ordered array, and the result is returned as it
        // comes back.
        XmpArray items = this.GetArray("", XmpArrayType.Seq);
        return items;
    }

    /// <summary>
    /// Adds no state of its own: provider, node, namespace, prefix, schema name and attribute style
    /// all go to XmpStructure.
    /// </summary>
    internal XmpStructureNode(XmpMetadata provider, XmlNode outerNode, string schemaNamespaceUri, string preferedPrefix, string schemaName, bool attributeStyle)
        : base(provider, outerNode, schemaNamespaceUri, preferedPrefix, schemaName, attributeStyle)
    { }

    /// <summary>
    /// Overridden with an empty body, so construction sets up no extra entities for this type.
    /// </summary>
    protected override void InitializeEntities() { }
}
