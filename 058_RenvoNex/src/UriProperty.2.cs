/// <summary>
/// A URL calendar property holding a System.Uri. String input is parsed as relative or absolute, so
/// a bare path is accepted, while a string that is neither makes the Uri constructor throw.
/// GetValue returns the Uri's ToString form and needs a Uri to have been set.
/// </summary>
internal class UriProperty : CalendarProperty
{
    private System.Uri uri;

    public virtual System.Uri GetUri()
    {
        return this.uri;
    }

    public virtual void SetUri(System.Uri value)
    {
        this.uri = value;
    }

    public UriProperty()
      : base("URL")
    {
    }

    public UriProperty(ParameterList parameters, string value)
      : base("URL", parameters)
    {
        this.SetValue(value);
    }

    public UriProperty(System.Uri uri)
      : base("URL")
    {
        this.uri = uri;
    }

    public UriProperty(ParameterList parameters, System.Uri uri)
      : base("URL", parameters)
    {
        this.uri = uri;
    }

    protected internal override void SetValue(string value)
    {
        this.uri = new System.Uri(value, System.UriKind.RelativeOrAbsolute);
    }

    protected internal override string GetValue()
    {
        return this.uri.ToString();
    }
}
