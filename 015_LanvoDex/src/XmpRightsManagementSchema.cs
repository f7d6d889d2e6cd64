using System;
using LanvoDex.Xmp;

internal class XmpRightsManagementSchema : LanvoDex.Xmp.XmpSchema
{
    /// <summary>
    /// 属性 <c>SchemaType</c>。
    /// </summary>
    public override XmpSchemaType SchemaType() => XmpSchemaType.RightsManagementSchema;

    /// <summary>
    /// 属性 <c>SchemaNamespace</c>。
    /// </summary>
    protected override string NamespaceUri() => "http://ns.adobe.com/xap/1.0/rights/";

    /// <summary>
    /// 属性 <c>SchemaPrefix</c>。
    /// </summary>
    protected override string Prefix() => "xapRights";

    /// <summary>
    /// 属性 <c>Certificate</c>。
    /// </summary>
    public Uri Url()
    {
        XmpValue property = GetValue("Certificate");
        return property.GetUri();
    }

    /// <summary>
    /// 设置属性 <c>Certificate</c>。
    /// </summary>
    /// <param name="value">属性值。</param>
    public void Url(Uri value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("Certificate");
        }
        XmpValue property = GetValue("Certificate");
        property.SetValue(value);
    }

    /// <summary>
    /// 属性 <c>Marked</c>。
    /// </summary>
    public bool IsSet()
    {
        XmpValue property = GetValue("Marked");
        return property.GetBool();
    }

    /// <summary>
    /// 设置属性 <c>Marked</c>。
    /// </summary>
    /// <param name="value">属性值。</param>
    public void IsSet(bool value)
    {
        XmpValue property = GetValue("Marked");
        property.SetValue(value);
    }

    /// <summary>
    /// 属性 <c>Owner</c>。
    /// </summary>
    public XmpArrayProperty Bag()
    {
        XmpArrayProperty result = GetArray("Owner", XmpArrayType.Bag);
        return result;
    }

    /// <summary>
    /// 属性 <c>UsageTerms</c>。
    /// </summary>
    public XmpStructure Struct()
    {
        XmpStructure result = GetStructure("UsageTerms");
        return result;
    }

    /// <summary>
    /// 属性 <c>WebStatement</c>。
    /// </summary>
    public Uri Link()
    {
        XmpValue property = GetValue("WebStatement");
        return property.GetUri();
    }

    /// <summary>
    /// 设置属性 <c>WebStatement</c>。
    /// </summary>
    /// <param name="value">属性值。</param>
    public void Link(Uri value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("WebStatement");
        }
        XmpValue property = GetValue("WebStatement");
        property.SetValue(value);
    }

    /// <summary>
    /// Initializes a new instance of the <c>XmpRightsManagementSchema</c> class.
    /// </summary>
    /// <param name="xmpMeta">xmp meta.</param>
    protected internal XmpRightsManagementSchema(XmpMetadata xmpMeta) : base(xmpMeta)
    {
    }
}
