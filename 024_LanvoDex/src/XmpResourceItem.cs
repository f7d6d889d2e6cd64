/*
 * Exposes the named child fields of an XMP structure as typed properties built on XmpStructure.
 * Each accessor decodes a field name with PdfNamedAction.DecodeString, fetches that field through
 * GetSimpleField or GetArrayField, and then reads or writes its XML content, or a boolean in the
 * case of IsEnabled. The Prefix and NamespaceUri overrides supply the structure's prefix and
 * namespace. Label and Source are read-only, and Href is write-only.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpResourceItem : XmpStructure
{
  /// <summary>
  /// Supplies the prefix the base class uses for this structure, and the value is decoded again on
  /// every read rather than stored.
  /// </summary>
  protected override string Prefix
  {
    get
    {
      int num = 14;
      return PdfNamedAction.DecodeString("398D4F", num);
    }
  }

  protected override string NamespaceUri
  {
    get
    {
      int num = 12;
      return PdfNamedAction.DecodeString("398DAB", num);
    }
  }

  public string Content
  {
    get
    {
      int num = 13;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D02", num));
      return field.GetXmlContent();
    }
    // Each setter in this class rejects null with ArgumentNullException before it looks up the
    // field, so the field is never fetched and SetXmlContent never receives null.
    set
    {
      int num = 7;
      if (value == null)
      {
        throw new ArgumentNullException(PdfNamedAction.DecodeString("398D40", num));
      }
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D40", num));
      field.SetXmlContent(value);
    }
  }

  public string Name
  {
    get
    {
      int num = 7;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D40", num));
      return field.GetXmlContent();
    }
    set
    {
      int num = 11;
      if (value == null)
      {
        throw new ArgumentNullException(PdfNamedAction.DecodeString("398DD6", num));
      }
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398DD6", num));
      field.SetXmlContent(value);
    }
  }

  public string Alias
  {
    get
    {
      int num = 9;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D37", num));
      return field.GetXmlContent();
    }
    set
    {
      int num = 9;
      if (value == null)
      {
        throw new ArgumentNullException(PdfNamedAction.DecodeString("398D8F", num));
      }
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D8F", num));
      field.SetXmlContent(value);
    }
  }

  public string Label
  {
    get
    {
      int num = 1;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D36", num));
      return field.GetXmlContent();
    }
  }

  public string Description
  {
    get
    {
      int num = 2;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D2D", num));
      return field.GetXmlContent();
    }
    set
    {
      int num = 5;
      if (value == null)
      {
        throw new ArgumentNullException(PdfNamedAction.DecodeString("398D21", num));
      }
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D21", num));
      field.SetXmlContent(value);
    }
  }

  public string Source
  {
    get
    {
      int num = 2;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D2D", num));
      return field.GetXmlContent();
    }
  }

  /// <summary>
  /// Reads and writes the field as a boolean through GetBoolValue and SetBoolValue rather than as
  /// raw XML text.
  /// </summary>
  public bool IsEnabled
  {
    get
    {
      int num = 8;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D26", num));
      return field.GetBoolValue();
    }
    set
    {
      int num = 4;
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398DFB", num));
      field.SetBoolValue(value);
    }
  }

  public string Href
  {
    set
    {
      int num = 10;
      if (value == null)
      {
        throw new ArgumentNullException(PdfNamedAction.DecodeString("398D18", num));
      }
      XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D18", num));
      field.SetXmlContent(value);
    }
  }

  /// <summary>
  /// Fetches the array field with XmpArrayType.Seq, which is an ordered array in XMP, and returns
  /// that field object.
  /// </summary>
  public XmpArrayField Children()
  {
    int num = 11;
    XmpArrayField xmpArray = this.GetArrayField(PdfNamedAction.DecodeString("398DD6", num), XmpArrayType.Seq);
    return xmpArray;
  }

  /// <summary>
  /// This overload writes a simple text field rather than the array, and it applies the same null
  /// check as the property setters.
  /// </summary>
  public void Children(string value)
  {
    int num = 7;
    if (value == null)
    {
      throw new ArgumentNullException(PdfNamedAction.DecodeString("398D40", num));
    }
    XmpSimpleField field = this.GetSimpleField(PdfNamedAction.DecodeString("398D40", num));
    field.SetXmlContent(value);
  }

  /// <summary>
  /// All construction work happens in the base constructor, which receives every argument
  /// unchanged, including the create flag.
  /// </summary>
  internal XmpResourceItem(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri, bool create) : base(metadata, parent, prefix, localName, namespaceUri, create)
  {
  }

  /// <summary>
  /// This override is empty, so the structure adds no entities of its own beyond the fields its
  /// accessors reach.
  /// </summary>
  protected override void InitializeEntities()
  {
  }
}
