/// <summary>
/// Exposes the fields of an XMP structure as typed string and boolean accessors. LocalName and
/// NamespaceUri return strings from PdfNamedAction.b. Each accessor passes a string from
/// PdfNamedAction.b under its own numeric key to adz, then reads the returned XmpValueProperty with
/// Value or GetBool, or writes it with SetValue. GetArrayNode follows the same pattern through aeb
/// with the Seq array type. Nothing is cached in this class: every get or set calls adz again.
/// </summary>
internal class XmpPropertyNode : LanvoDex.Xmp.XmpStructure {
  protected override System.String LocalName
  {
    get
    {
      return LanvoDex.Actions.PdfNamedAction.b("", 11);
    }
  }

  protected override System.String NamespaceUri
  {
    get
    {
      return LanvoDex.Actions.PdfNamedAction.b("", 3);
    }
  }

  /// <summary>
  /// Left empty, so this type adds no setup of its own beyond the base class. Its properties are
  /// reached only through the accessors below.
  /// </summary>
  protected override void InitializeEntities()
  {
  }

  /// <summary>
  /// All arguments, including isInline, go to the XmpStructure constructor unchanged; this class
  /// declares no fields of its own.
  /// </summary>
  internal XmpPropertyNode(LanvoDex.Xmp.XmpMetadata metadata, System.Xml.XmlNode node, System.String prefix, System.String localName, System.String namespaceUri, System.Boolean isInline)
    : base(metadata, node, prefix, localName, namespaceUri, isInline)
  {
  }

  public System.String Language
  {
    get
    {
      int key = 4;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      return property.Value();
    }
    set
    {
      int key = 4;
      // The null check runs before adz is called, so a rejected value leaves the property
      // untouched. The same key supplies both the property name and the exception's parameter
      // name.
      if (value == null)
      {
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
      }
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      property.SetValue(value);
    }
  }

  /// <summary>
  /// Read-only here: this class declares no setter for Creator.
  /// </summary>
  public System.String Creator
  {
    get
    {
      int key = 16;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      return property.Value();
    }
  }

  /// <summary>
  /// Works like a property setter. It rejects null, then writes through adz under key 11, the same
  /// key the LocalName override uses.
  /// </summary>
  public void SetLocalName(System.String value)
  {
    int key = 11;
    if (value == null)
    {
      throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
    property.SetValue(value);
  }

  public System.String Version
  {
    get
    {
      int key = 6;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      return property.Value();
    }
    set
    {
      int key = 19;
      if (value == null)
      {
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
      }
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      property.SetValue(value);
    }
  }

  public System.String Description
  {
    get
    {
      int key = 12;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      return property.Value();
    }
    set
    {
      int key = 10;
      if (value == null)
      {
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
      }
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      property.SetValue(value);
    }
  }

  public System.String Title
  {
    get
    {
      int key = 12;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      return property.Value();
    }
  }

  /// <summary>
  /// Write-only: Subject has a setter but no getter in this class.
  /// </summary>
  public System.String Subject
  {
    set
    {
      int key = 6;
      if (value == null)
      {
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
      }
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      property.SetValue(value);
    }
  }

  /// <summary>
  /// Reads the stored value as a boolean through GetBool rather than as text.
  /// </summary>
  public System.Boolean IsQualified
  {
    get
    {
      int key = 1;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      return property.GetBool();
    }
  }

  /// <summary>
  /// Has no null check, because a Boolean cannot be null; the bool goes straight to SetValue.
  /// </summary>
  public System.Boolean IsPrefixed
  {
    set
    {
      int key = 2;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      property.SetValue(value);
    }
  }

  public System.String Keywords
  {
    get
    {
      int key = 8;
      XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
      return property.Value();
    }
  }

  /// <summary>
  /// Same shape as SetLocalName: null raises ArgumentNullException before anything is written.
  /// </summary>
  public void SetNamespaceUri(System.String value)
  {
    int key = 17;
    if (value == null)
    {
      throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    XmpValueProperty property = adz(LanvoDex.Actions.PdfNamedAction.b("", key));
    property.SetValue(value);
  }

  public XmpArrayNode GetArrayNode()
  {
    int key = 10;
    // Asks aeb for an array node of type Seq, which XMP defines as an ordered array, under the
    // name produced for key 10.
    XmpArrayNode node = aeb(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Seq);
    return node;
  }
}
