/*
 * Exposes one XMP structure's fields as typed float and text accessors over an XmpStructure base.
 * Its element name and namespace URI come from the two overrides, and the constructor passes the
 * metadata document, the XML node and the naming data straight to the base. Every accessor looks
 * up a scalar property through GetScalarProperty, using a name from PdfNamedAction.DecodeString.
 * It then converts the value with GetFloat, SetFloat, GetText or SetText, so reads and writes
 * share the base's property storage.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpBoxStructure : XmpStructure
{
  /// <summary>
  /// Supplies this structure's XML element name to the XmpStructure base.
  /// </summary>
  protected override string ElementName()
  {
    return PdfNamedAction.DecodeString("", 12);
  }

  /// <summary>
  /// Supplies the namespace URI that goes with ElementName.
  /// </summary>
  protected override string NamespaceUri()
  {
    return PdfNamedAction.DecodeString("", 6);
  }

  /// <summary>
  /// Looks the property up again on every call, since this class keeps no cache. Turning the stored
  /// value into a float is left to XmpScalarProperty.GetFloat.
  /// </summary>
  public float ReadFloat01()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 10));
    return property.GetFloat();
  }

  /// <summary>
  /// Writes go through SetFloat after the same kind of property lookup. Nothing in this class
  /// checks or clamps the value, so NaN or infinity reaches SetFloat unchanged.
  /// </summary>
  public void WriteFloat02(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 19));
    property.SetFloat(value);
  }

  public float ReadFloat03()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 9));
    return property.GetFloat();
  }

  public void WriteFloat04(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 18));
    property.SetFloat(value);
  }

  public float ReadFloat05()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 7));
    return property.GetFloat();
  }

  public void WriteFloat06(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 0));
    property.SetFloat(value);
  }

  public float ReadFloat07()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 2));
    return property.GetFloat();
  }

  public void WriteFloat08(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 3));
    property.SetFloat(value);
  }

  public float ReadFloat09()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 19));
    return property.GetFloat();
  }

  public void WriteFloat10(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 2));
    property.SetFloat(value);
  }

  public float ReadFloat11()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 18));
    return property.GetFloat();
  }

  public void WriteFloat12(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 2));
    property.SetFloat(value);
  }

  public float ReadFloat13()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 19));
    return property.GetFloat();
  }

  public void WriteFloat14(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 8));
    property.SetFloat(value);
  }

  public float ReadFloat15()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 6));
    return property.GetFloat();
  }

  public void WriteFloat16(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 5));
    property.SetFloat(value);
  }

  public float ReadFloat17()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 4));
    return property.GetFloat();
  }

  public void WriteFloat18(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 4));
    property.SetFloat(value);
  }

  public float ReadFloat19()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 1));
    return property.GetFloat();
  }

  public void WriteFloat20(float value)
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 18));
    property.SetFloat(value);
  }

  /// <summary>
  /// Text reads return whatever GetText yields, with no null handling in this class.
  /// </summary>
  public string ReadText21()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 4));
    return property.GetText();
  }

  public void WriteText22(string value)
  {
    // Null is rejected before the property is looked up, so SetText never receives null through
    // this accessor.
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 4));
    property.SetText(value);
  }

  public string ReadText23()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 0));
    return property.GetText();
  }

  public void WriteText24(string value)
  {
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 1));
    property.SetText(value);
  }

  public string ReadText25()
  {
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 15));
    return property.GetText();
  }

  public void WriteText26(string value)
  {
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
    XmpScalarProperty property = GetScalarProperty(PdfNamedAction.DecodeString("", 10));
    property.SetText(value);
  }

  /// <summary>
  /// Being internal, the constructor is called only from within this assembly. Every argument goes
  /// unchanged to the XmpStructure constructor, and this class declares no fields of its own.
  /// </summary>
  internal XmpBoxStructure(
    XmpMetadata containingDocument,
    XmlNode node,
    string name,
    string prefix,
    string nsuri,
    bool arrayItem)
    : base(containingDocument, node, name, prefix, nsuri, arrayItem)
  {
  }

  /// <summary>
  /// Left empty, so this structure sets up no child entities; its values are reached only through
  /// the scalar property accessors above.
  /// </summary>
  protected override void InitializeEntities()
  {
  }
}
