/// <summary>
/// XMP schema of kind RightsManagementSchema whose public properties each resolve a named entry
/// through inherited lookups, with names produced by PdfActionAnnotation.b. Simple values go
/// through ᜆ, the array through ᜀ with a Bag type, and the structure through ᜅ. Getters read from
/// the returned object and setters write to it.
/// </summary>
class RightsXmpSchema : LanvoDex.Xmp.XmpSchema
{
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.Xmp.XmpSchemaType ᜂ()
    {
        return LanvoDex.Xmp.XmpSchemaType.RightsManagementSchema;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string ᜁ()
    {
        int key = 9;
        return LanvoDex.Annotations.PdfActionAnnotation.b("", key);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string ᜀ()
    {
        int key = 6;
        return LanvoDex.Annotations.PdfActionAnnotation.b("", key);
    }
    public System.Uri Source
    {
        get
        {
            // The property is looked up again on every get, since the class keeps no fields of its
            // own.
            sprṛ property;
            int key = 10;
            property = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            return property.ᜃ();
        }
        set
        {
            sprṛ property;
            int key = 15;
            // Null is rejected before the property is looked up or written.
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            }
            property = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            property.ᜀ(value);
        }
    }
    /// <summary>
    /// A bool cannot be null, so unlike the Uri setters this setter needs no argument check.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            sprṛ property;
            int key = 0;
            property = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            return property.ᜀ();
        }
        set
        {
            sprṛ property;
            int key = 13;
            property = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            property.ᜀ(value);
        }
    }
    public spr᳖ Items
    {
        get
        {
            spr᳖ items;
            int key = 15;
            // Bag is the XMP array kind for an unordered collection.
            items = ᜀ(LanvoDex.Annotations.PdfActionAnnotation.b("", key), LanvoDex.Xmp.XmpArrayType.Bag);
            return items;
        }
    }
    public XmpStructure2 Entries
    {
        get
        {
            XmpStructure2 entries;
            int key = 17;
            // ᜅ returns a structure object instead of the single-value property that ᜆ returns.
            entries = ᜅ(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            return entries;
        }
    }
    public System.Uri Target
    {
        get
        {
            sprṛ property = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 1));
            return property.ᜃ();
        }
        set
        {
            sprṛ property;
            int key = 10;
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            }
            property = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", key));
            property.ᜀ(value);
        }
    }
    /// <summary>
    /// The metadata object is handed to the base schema, and the protected internal constructor
    /// limits creation to this assembly or to derived types.
    /// </summary>
    protected internal RightsXmpSchema(LanvoDex.Xmp.XmpMetadata metadata)
        : base(metadata)
    {
    }
}
