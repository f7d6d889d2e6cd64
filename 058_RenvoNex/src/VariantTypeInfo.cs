internal class VariantTypeInfo
{
    private string value;

    private string namespaceUri;

    private string dataTypeName;

    /// <summary>Gets or sets the value.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        return this.value;
    }

    /// <summary>Gets or sets the value.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Value(string value)
    {
        this.value = value;
    }
    
    /// <summary>Gets or sets the namespace URI.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string NamespaceUri()
    {
        return this.namespaceUri;
    }

    /// <summary>Gets or sets the namespace URI.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void NamespaceUri(string value)
    {
        this.namespaceUri = value;
    }
    
    /// <summary>Gets or sets the data type name.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string DataTypeName()
    {
        return this.dataTypeName;
    }

    /// <summary>Gets or sets the data type name.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void DataTypeName(string value)
    {
        this.dataTypeName = value;
    }

    /// <summary>Gets the property type matching the data type name.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ContactKind2 ToVariantType()
    {
        // Matching ignores case; a null type name throws here rather than falling back.
        switch (this.dataTypeName.ToLower())
        {
            // Signed and unsigned sizes are mapped one step wider, e.g. "ui2" goes to Long so the
            // full unsigned range fits.
            case "i1":
            case "i2":
            case "ui1":
                return ContactKind2.Short;
            case "ui2":
            case "i4":
            case "int":
                return ContactKind2.Long;
            // "ui4" needs LongLong because values above the signed 32-bit maximum would not fit in
            // Long.
            case "ui4":
            case "i8":
                return ContactKind2.LongLong;
            case "r4":
                return ContactKind2.Float;
            case "r8":
            // "float" maps to Double, not Float; only "r4" gives Float.
            case "float":
                return ContactKind2.Double;
            case "datetime.rfc1123":
            case "date":
            case "datetime":
            case "datetime.tz":
                return ContactKind2.SysTime;
            case "fixed.14.4":
                return ContactKind2.Currency;
            case "boolean":
                return ContactKind2.Boolean;
        }
        // Any unknown type name, including "string", is treated as an 8-bit string.
        return ContactKind2.String8;
    }
}
