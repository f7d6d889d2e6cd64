internal class TypeProperty : TextProperty2 {
    private string value;
    
    public TypeProperty(string value) : 
            base("TYPE") {
        // Quotes are removed once at construction, and the unquoted text is what gets returned.
        this.value = FieldCodec.Unquote(value);
    }
    
    /// <summary>
    /// Returns a string value for the current string component.
    /// </summary>
    protected internal override string __n5feceb66ffc86f38d952786c() {
        return value;
    }
}
