/// <summary>
/// An XMP array property whose array kind is fixed at construction. Each SetValue overload builds a
/// new item through CreateItem, which appends it under the element FindArrayElement returns, and
/// then fills it through XmlValueHelper. Repeated SetValue calls therefore add items rather than
/// replace one. GetValues reads the items back as strings.
/// </summary>
internal class XmpArrayProperty2 : XmpArrayProperty
{
    internal const string DateFormat = "yyyy-MM-dd'T'HH:mm:ssZ";
    /// <summary>
    /// Returned by the GetArrayType override; it is assigned after the base constructor, so during
    /// that constructor it still holds the enum's default value.
    /// </summary>
    private LanvoDex.Xmp.XmpArrayType arrayType;

    internal XmpArrayProperty2(LanvoDex.Xmp.XmpMetadata xmp, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, LanvoDex.Xmp.XmpArrayType arrayType)
        :
        base(xmp, parent, prefix, localName, namespaceUri)
    {
        this.arrayType = arrayType;
        // Runs only after arrayType is assigned, so any GetArrayType call made from Initialize
        // already sees the value passed in.
        this.Initialize();
    }

    public string[] GetValues()
    {
        return this.ReadValues();
    }

    protected override LanvoDex.Xmp.XmpArrayType GetArrayType()
    {
        return this.arrayType;
    }

    public void SetValue(string value)
    {
        int key = 19;
        // A null string is refused before any item is created, so the array stays unchanged.
        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("shpolsklwz,.", key));
        }
        System.Xml.XmlElement item = this.CreateItem();
        XmlValueHelper.SetElementText(item, value);
    }

    public void SetValue(int value)
    {
        System.Xml.XmlElement item = this.CreateItem();
        XmlValueHelper.SetIntValue(item, value);
    }

    public void SetValue(float value)
    {
        System.Xml.XmlElement item = this.CreateItem();
        XmlValueHelper.SetFloatValue(item, value);
    }

    public void SetValue(System.DateTime value)
    {
        int key = 19;
        // Formats with a string decoded by PdfNamedAction.b under the current culture, then stores
        // the result as a text item.
        string text = value.ToString(LanvoDex.Actions.PdfNamedAction.b("shpolsklwz,.", key));
        this.SetValue(text);
    }

    /// <summary>
    /// Formats with the caller's format string; a null format throws before any formatting or item
    /// creation.
    /// </summary>
    public void SetValue(System.DateTime value, string format)
    {
        int key = 15;
        if (format == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("shpolsklwz,.", key));
        }
        string text = value.ToString(format);
        this.SetValue(text);
    }

    public void SetValue(LanvoDex.Xmp.XmpStructure structure)
    {
        int key = 17;
        if (structure == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("shpolsklwz,.", key));
        }
        // The structure's XML goes inside the new item first, and only then does AttachEntity link
        // that item to the structure.
        System.Xml.XmlElement item = this.CreateItem();
        XmlValueHelper.AppendElement(item, structure.XmlData);
        this.AttachEntity(item, structure);
    }

    private System.Xml.XmlElement CreateItem()
    {
        int key = 12;
        // The element's name parts come from PdfNamedAction.b, and the new element is appended
        // last under the array element and returned for filling.
        System.Xml.XmlElement item = this.Xmp.fot(LanvoDex.Actions.PdfNamedAction.b("ts]gpr}pp", key), LanvoDex.Actions.PdfNamedAction.b("ts]gpr}pp", key), LanvoDex.Actions.PdfNamedAction.b("ts]gpr}pp", key));
        this.FindArrayElement().AppendChild(item);
        return item;
    }

    private string[] ReadValues()
    {
        int key = 12;
        string[] values;
        // Items are read only when the raw inner XML contains the decoded marker string; otherwise
        // the whole inner text becomes one value.
        if (this.XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("ts]gpr}pp", key)))
        {
            values = new string[1];
            System.Xml.XmlNodeList items = this.SelectItems();
            // The result is never an empty array: with no matching items it holds one empty
            // string.
            if (items.Count == 0)
            {
                values[0] = string.Empty;
            }
            else
            {
                values = new string[items.Count];
                for (int i = 0, count = items.Count; i < count; i++)
                {
                    System.Xml.XmlNode item = items[i];
                    // InnerXml keeps markup and entity escapes, so an item holding a structure
                    // returns its XML rather than plain text.
                    values[i] = item.InnerXml;
                }
            }
        }
        else
        {
            values = new string[1];
            values[0] = this.XmlData.InnerText;
        }
        return values;
    }

    private void AttachEntity(System.Xml.XmlNode node, LanvoDex.Xmp.XmpEntityBase entity)
    {
        int key = 3;
        // Both arguments are checked before the node is handed to the entity's fmc.
        if (node == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("shpolsklwz,.", key));
        }
        if (entity == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("sqvlkls|\x7f,.", key));
        }
        entity.fmc(node);
    }
}
