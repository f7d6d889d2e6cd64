/// <summary>
/// Defines an XMP schema reported as BasicJobTicketSchema and attached to the XmpMetadata passed to
/// the constructor. Overrides supply its namespace URI and prefix, and one method returns a
/// Bag-typed array property by calling fmp.
/// </summary>
class JobTicketXmpSchema: LanvoDex.Xmp.XmpSchema {
[System.Runtime.CompilerServices.SpecialName]
public override LanvoDex.Xmp.XmpSchemaType GetSchemaType(){
{
return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
}
}
[System.Runtime.CompilerServices.SpecialName]
protected override string GetNamespaceUri(){
return LanvoDex.Actions.PdfNamedAction.b("",11);
}
[System.Runtime.CompilerServices.SpecialName]
protected override string GetPrefix(){
return LanvoDex.Actions.PdfNamedAction.b("",9);
}
[System.Runtime.CompilerServices.SpecialName]
public XmpArrayProperty2 GetBagProperty(){
{
XmpArrayProperty2 property;
// Each call goes through fmp again; this class keeps no cached property.
property = fmp(LanvoDex.Actions.PdfNamedAction.b("",7),LanvoDex.Xmp.XmpArrayType.Bag);
return property;
}
}
protected internal JobTicketXmpSchema(LanvoDex.Xmp.XmpMetadata A_0) : base(A_0) { }
}
