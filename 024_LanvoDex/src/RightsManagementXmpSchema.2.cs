/*
 * Exposes rights-management XMP properties on top of an XmpMetadata instance. Each getter and
 * setter looks up a node through the base helpers and reads or writes it as a URI, a boolean, a
 * bag array or a structure. The schema type, prefix and namespace overrides supply the schema's
 * identity. Nothing is cached here, so every call performs a fresh lookup.
 */
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.Xmp;

internal class RightsManagementXmpSchema : XmpSchema
{
    [System.Runtime.CompilerServices.SpecialName]
    public override XmpSchemaType SchemaType()
    {
        
        return XmpSchemaType.RightsManagementSchema;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string NamespacePrefix()
    {
        
        return "E-Mail";
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string NamespaceUri()
    {
        
        return "E-Mail";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Uri CertificateUri()
    {
        
        // Every accessor in this class passes the same key string to the base lookup.
        XmpValue value = base.GetSimpleProperty("http://ns.adobe.com/xap/1.0/rights/");
        return value.GetUri();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCertificateUri(Uri A_0)
    {
        
        // A null URI is rejected before any lookup, so this call does not touch the stored value.
        if (A_0 == null)
        {
            throw new ArgumentNullException("http://ns.adobe.com/xap/1.0/rights/");
        }
        XmpValue value = base.GetSimpleProperty("http://ns.adobe.com/xap/1.0/rights/");
        value.SetUri(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Marked()
    {
        
        XmpValue value = base.GetSimpleProperty("http://ns.adobe.com/xap/1.0/rights/");
        return value.GetBool();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarked(bool A_0)
    {
        
        XmpValue value = base.GetSimpleProperty("http://ns.adobe.com/xap/1.0/rights/");
        value.SetBool(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XmpArray Owners()
    {
        
        // No setter exists for Owners, so the returned unordered bag array is the only handle to
        // the list.
        XmpArray array = base.GetArrayProperty("http://ns.adobe.com/xap/1.0/rights/", XmpArrayType.Bag);
        return array;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XmpStructure2 UsageTerms()
    {
        
        // Likewise returned as a structure, with no matching setter.
        XmpStructure2 structure = base.GetStructureProperty("http://ns.adobe.com/xap/1.0/rights/");
        return structure;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Uri WebStatementUri()
    {
        
        XmpValue value = base.GetSimpleProperty("http://ns.adobe.com/xap/1.0/rights/");
        return value.GetUri();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWebStatementUri(Uri A_0)
    {
        // Same null check as SetCertificateUri, thrown before the lookup.
        if (A_0 == null)
        {
            
            throw new ArgumentNullException("http://ns.adobe.com/xap/1.0/rights/");
        }
        XmpValue value = base.GetSimpleProperty("http://ns.adobe.com/xap/1.0/rights/");
        value.SetUri(A_0);
    }

    /// <summary>
    /// The constructor is protected internal, so only this assembly or derived types can create a
    /// schema and bind it to the given metadata.
    /// </summary>
    protected internal RightsManagementXmpSchema(XmpMetadata A_0) : base(A_0)
    {
    }
}
