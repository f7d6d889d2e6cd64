internal partial class FieldResult
{
    /// <summary>
    /// Read and written only through the Dirty accessors; no other member of this class sets the
    /// flag.
    /// </summary>
    private bool dirty;

    [System.Runtime.CompilerServices.SpecialName]
    public string ResultText()
    {
        // Only the first entry of values is used, and pendingValues are not consulted; with no
        // values the result is an empty string.
        if (values.Count > 0)
        {
            return values[0].ToString();
        }

        return System.String.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public WelriTec.FieldType FieldKind()
    {
        // Each call reparses the first value when its text is non-empty and caches the kind.
        // Otherwise the last parsed kind is returned, so emptying values keeps the previous kind
        // rather than going back to FieldUnknown.
        if (values.Count > 0 && values[0].ToString().Length > 0)
        {
            fieldKind = FieldTypeNames.Parse(values[0].ToString());
        }

        return fieldKind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.List<object> Values()
    {
        return values;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Values(System.Collections.Generic.List<object> value)
    {
        // Stores the caller's list itself, not a copy, so the caller's later changes to that list
        // show up here.
        values = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.List<object> PendingValues()
    {
        return pendingValues;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PendingValues(System.Collections.Generic.List<object> value)
    {
        pendingValues = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.List<RtfDocumentReader.BreakFormatSource> Entries()
    {
        return entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Entries(System.Collections.Generic.List<RtfDocumentReader.BreakFormatSource> value)
    {
        entries = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public WelriTec.Formatting.ParagraphFormat Formatting()
    {
        return formatting;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Formatting(WelriTec.Formatting.ParagraphFormat value)
    {
        formatting = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Dirty()
    {
        return dirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Dirty(bool value)
    {
        dirty = value;
    }

    private System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();
    private System.Collections.Generic.List<object> pendingValues = new System.Collections.Generic.List<object>();
    private System.Collections.Generic.List<RtfDocumentReader.BreakFormatSource> entries = new System.Collections.Generic.List<RtfDocumentReader.BreakFormatSource>();
    /// <summary>
    /// Cached result of FieldKind, FieldUnknown until a non-empty first value has been parsed.
    /// </summary>
    private WelriTec.FieldType fieldKind = WelriTec.FieldType.FieldUnknown;
    private WelriTec.Formatting.ParagraphFormat formatting = new WelriTec.Formatting.ParagraphFormat();

    public FieldResult Clone()
    {
        // MemberwiseClone is shallow: the copy shares the same values, pendingValues and entries
        // lists and the same formatting object as the original, so editing one affects the other.
        // Only fieldKind and dirty are copied as independent values.
        return (FieldResult)this.MemberwiseClone();
    }

}
