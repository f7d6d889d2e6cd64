using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Interface;

/// <summary>
/// Represents a custom XML part.
/// </summary>
internal class CustomXmlPart : DocumentObject, IMarkupLevelProvider, IDocumentObject
{
    #region Fields
    //基础属性
    string _itemId;
    string _namespaceUri;
    string _prefix;
    sprᩭ _xmlProperties;
    MarkupLevel _markupLevel;
    DocumentObjectCollection _childObjects;
    #endregion

    #region Private
    /// <summary>
    /// Initializes a new instance of the <see cref="CustomXmlPart"/> class.
    /// </summary>
    /// <param name="doc">The doc.</param>
    /// <param name="markupLevel">The markup level.</param>
    public CustomXmlPart(Document doc, MarkupLevel markupLevel)
        : base(doc, doc)
    {
        _itemId = "";
        _namespaceUri = "";
        _prefix = "";
        _xmlProperties = new sprᩭ();
        _markupLevel = markupLevel;
    }

    /// <summary>
    /// Gets the object that will be used for child collection.
    /// </summary>
    public override DocumentObjectCollection ChildObjects
    {
        get { return _childObjects; }
    }

    /// <summary>
    /// Gets the type of the document object.
    /// </summary>
    /// <value></value>
    public override DocumentObjectType ObjectType
    {
        get { return DocumentObjectType.CustomXml; }
    }
    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    internal CustomXmlPart CloneWithChildren(bool withChildren)
    {
        CustomXmlPart pNew = (CustomXmlPart)this.Clone();
        pNew._xmlProperties = _xmlProperties.ᜁ();
        return pNew;
    }
    #endregion

    #region Accept Methods

    internal override bool Accept(IDocumentVisitor visitor)
    {
        return this.ᜃ(visitor);
    }

    /// <summary>
    /// When overridden in a derived class, accepts the visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    /// <returns>The visitor action for children.</returns>
    internal override VisitorAction AcceptStart(IDocumentVisitor visitor)
    {
        return visitor.ᜁ(this);
    }

    /// <summary>
    /// When overridden in a derived class, accepts the visitor after the children are visited.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    /// <returns>The visitor action for siblings.</returns>
    internal override VisitorAction AcceptEnd(IDocumentVisitor visitor)
    {
        return visitor.ᜀ(this);
    }
    #endregion

    #region Get/Set
    /// <summary>
    /// Gets or sets the namespace Uri.
    /// </summary>
    /// <value>The Uri.</value>
    public string NamespaceUri
    {
        get { return _namespaceUri; }
        set
        {
            if (value == null)
                throw new System.ArgumentNullException(SR.s("kGP"));
            _namespaceUri = value;
        }
    }

    /// <summary>
    /// Gets or sets the item id.
    /// </summary>
    /// <value>The item id.</value>
    public string ItemId
    {
        get { return _itemId; }
        set
        {
            if (value == null)
                throw new System.ArgumentNullException(SR.s("kGP"));
            _itemId = value;
        }
    }
    /// <summary>
    /// Gets or sets the prefix.
    /// </summary>
    /// <value>The prefix.</value>
    public string Prefix
    {
        get { return _prefix; }
        set
        {
            if (value == null)
                throw new System.ArgumentNullException(SR.s("kGP"));
            _prefix = value;
        }
    }

    /// <summary>
    /// Gets the XML properties.
    /// </summary>
    /// <value>The XML properties.</value>
    public sprᩭ XmlProperties
    {
        get { return _xmlProperties; }
    }
    /// <summary>
    /// Markup level
    /// </summary>
    public MarkupLevel CurrentMarkupLevel
    {
        get { return _markupLevel; }
    }
    #endregion

    #region IMarkupLevelProvider Members

    MarkupLevel IMarkupLevelProvider.ᜀ
    {
        get { return CurrentMarkupLevel; }
    }
    #endregion
}
