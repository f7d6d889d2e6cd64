/// <summary>
/// Represents the URL property as a System.Uri. Text is parsed on the way in and rendered with
/// Uri.ToString on the way out.
/// </summary>
internal class UriProperty : CalendarProperty {
    private System.Uri uri;
    
    public virtual System.Uri Uri {
        get {
            return this.uri;
        }
        set {
            uri = value;
        }
    }
    public UriProperty() : 
            base("URL") {
    }
    public UriProperty(NamedNodeList parameters, string value) : 
            base("URL", parameters) {
        this.__n5feceb66ffc86f38d952786c(value);
    }
    public UriProperty(System.Uri value) : 
            base("URL") {
        this.uri = value;
    }
    public UriProperty(NamedNodeList parameters, System.Uri value) : 
            base("URL", parameters) {
        this.uri = value;
    }
    /// <summary>
    /// RelativeOrAbsolute accepts relative references such as "docs/a.ics" as well as absolute
    /// ones.
    /// </summary>
    protected internal override void __n5feceb66ffc86f38d952786c(string value) {
        uri = new System.Uri(value, System.UriKind.RelativeOrAbsolute);
    }
    /// <summary>
    /// Needs uri to be set first: after the parameterless constructor with no assignment, uri is
    /// null and this call throws.
    /// </summary>
    protected internal override string __n5feceb66ffc86f38d952786c() {
        return uri.ToString();
    }
}
