internal class PageInfoStructure : LanvoDex.Xmp.XmpStructure
{
    #region Methods

    /// <summary>
    /// Gets the format.
    /// </summary>
    protected override string Format()
    {
        return LanvoDex.Actions.PdfNamedAction.GetString("", 1);
    }
    protected override string Language()
    {
        return LanvoDex.Actions.PdfNamedAction.GetString("", 1);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the rights.
    /// </summary>
    public string Rights()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 12));
        return _node.Value();
    }

    /// <summary>
    /// Sets the coverage.
    /// </summary>
    public void Coverage(string value)
    {
        if ( value == null )
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.GetString("", 9));

        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 9));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets the publisher.
    /// </summary>
    public string Publisher()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 17));
        return _node.Value();
    }

    /// <summary>
    /// Sets the contributor.
    /// </summary>
    public void Contributor(string value)
    {
        if ( value == null )
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.GetString("", 14));

        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 14));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    public string Identifier()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 8));
        return _node.Value();
    }

    /// <summary>
    /// Sets the rights.
    /// </summary>
    public void Rights(string value)
    {
        if ( value == null )
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.GetString("", 12));

        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 12));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets the creator.
    /// </summary>
    public string Creator()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 17));
        return _node.Value();
    }

    /// <summary>
    /// Sets the publisher.
    /// </summary>
    public void Publisher(string value)
    {
        if ( value == null )
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.GetString("", 14));

        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 14));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    public string Title()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 0));
        return _node.Value();
    }

    /// <summary>
    /// Sets the creator.
    /// </summary>
    public void Creator(string value)
    {
        if ( value == null )
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.GetString("", 17));

        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 17));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets a boolean value indicating if it is published.
    /// </summary>
    public bool IsPublished()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 9));
        return _node.BoolValue();
    }

    /// <summary>
    /// Sets a boolean value indicating if it is published.
    /// </summary>
    public void IsPublished(bool value)
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 6));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets the contributor.
    /// </summary>
    public string Contributor()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 4));
        return _node.Value();
    }

    /// <summary>
    /// Sets the format.
    /// </summary>
    public void Format(string value)
    {
        if ( value == null )
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.GetString("", 17));

        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 17));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets the tags.
    /// </summary>
    public XmpArray Tags()
    {
        XmpArray _array = GetArray(LanvoDex.Actions.PdfNamedAction.GetString("", 14), LanvoDex.Xmp.XmpArrayType.Seq);
        return _array;
    }
    #endregion

    #region Object Model

    /// <summary>
    /// Initializes a new instance of the <see cref="PageInfoStructure"/> class.
    /// </summary>
    internal PageInfoStructure(LanvoDex.Xmp.XmpMetadata metadata, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool insert)
        :
        base( metadata, parent, prefix, localName, namespaceUri, insert )
    {
    }
    #endregion

    #region Utils methods

    protected override void InitializeEntities()
    {
    }
    #endregion
}
