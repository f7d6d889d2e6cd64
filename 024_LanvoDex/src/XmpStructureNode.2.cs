/*
 * Exposes four GPano fields as typed accessors: the cropped-area pixel height and width as floats,
 * UsePanoramaViewer as text, and Data as bytes stored in the node as Base64 text. Each getter or
 * setter fetches the named child through GetNode and then reads or writes it.
 */
using System;
using System.Text;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpStructureNode : XmpStructure
{
    protected override string GetPrefix()
    {
        return "GPano";
    }

    protected override string GetNamespaceUri()
    {
        return "GPano";
    }

    public float GetNumber()
    {
        XmpNode node = GetNode("CroppedAreaImageHeightPixels");
        return node.GetFloat();
    }

    public void SetNumber(float value)
    {
        XmpNode node = GetNode("CroppedAreaImageHeightPixels");
        node.SetValue(value);
    }

    public float GetAmount()
    {
        XmpNode node = GetNode("CroppedAreaImageWidthPixels");
        return node.GetFloat();
    }

    public void SetAmount(float value)
    {
        XmpNode node = GetNode("CroppedAreaImageWidthPixels");
        node.SetValue(value);
    }

    public string GetText()
    {
        XmpNode node = GetNode("UsePanoramaViewer");
        return node.GetString();
    }

    public void SetText(string value)
    {
        // The write goes ahead only if reading the current value gives a non-null string;
        // otherwise it throws before touching the node.
        if (GetText() == null)
            throw new ArgumentNullException("GPano: UsePanoramaViewer");
        XmpNode node = GetNode("UsePanoramaViewer");
        node.SetValue(value);
    }

    public byte[] GetData()
    {
        XmpNode node = GetNode("Data");
        // Convert.FromBase64String throws on null or malformed Base64 text.
        return Convert.FromBase64String(node.GetString());
    }

    public void SetData(byte[] value)
    {
        if (GetData() == null)
            throw new ArgumentNullException("Data");
        XmpNode node = GetNode("Data");
        // Convert.ToBase64String throws on a null array.
        node.SetValue(Convert.ToBase64String(value));
    }

    internal XmpStructureNode(XmpMetadata root, XmlNode navigator, string fieldPrefix, string parentPropertyName, string propertyPrefix, bool create) : base(root, navigator, fieldPrefix, parentPropertyName, propertyPrefix, create)
    { }

    /// <summary>
    /// Left empty, so this structure sets up no extra entities.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
