/*
 * Exposes PDF-specific XMP properties as a schema over an XmpMetadata instance. The prefix, the
 * namespace and every property key come from PdfNamedAction.b lookups. Each getter and setter
 * reaches its property through GetQualifiedValue and reads or writes that property's Value.
 */
using System;
using LanvoDex.Xmp;

internal class PdfXmpSchema : XmpSchema
{
  public override XmpSchemaType GetSchemaType()
  {
    return XmpSchemaType.PDFSchema;
  }

  protected override string GetSchemaPrefix()
  {
    return LanvoDex.Actions.PdfNamedAction.b("", 5);
  }

  protected override string GetSchemaNamespace()
  {
    return LanvoDex.Actions.PdfNamedAction.b("", 7);
  }

  public string GetValue()
  {
    return this.GetQualifiedValue(LanvoDex.Actions.PdfNamedAction.b("", 8)).Value;
  }

  /// <summary>
  /// Rejects null before touching the metadata, so a failed call leaves the stored value as it was.
  /// </summary>
  public void SetValue(string value)
  {
    if (value == null)
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    this.GetQualifiedValue(LanvoDex.Actions.PdfNamedAction.b("", 16)).Value = value;
  }

  public string GetLabel()
  {
    return this.GetQualifiedValue(LanvoDex.Actions.PdfNamedAction.b("", 12)).Value;
  }

  public void SetLabel(string value)
  {
    if (value == null)
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
    this.GetQualifiedValue(LanvoDex.Actions.PdfNamedAction.b("", 7)).Value = value;
  }

  public string GetDescription()
  {
    return this.GetQualifiedValue(LanvoDex.Actions.PdfNamedAction.b("", 12)).Value;
  }

  public void SetDescription(string value)
  {
    if (value == null)
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    this.GetQualifiedValue(LanvoDex.Actions.PdfNamedAction.b("", 10)).Value = value;
  }

  /// <summary>
  /// Protected internal, so instances are created by subclasses or by code in this assembly, each
  /// bound to the given metadata.
  /// </summary>
  protected internal PdfXmpSchema(XmpMetadata xmp)
    : base(xmp)
  {
  }
}
