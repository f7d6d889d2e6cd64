/// <summary>
/// Holds an ElementTemplate that can be set later and exposes it through the IProvider Template
/// method; the parameterless constructor leaves it null.
/// </summary>
internal class ElementHolder : IProvider
{
    private ElementTemplate _template;

    public ElementHolder(ElementTemplate template)
    {
        this.Template = template;
    }

    public ElementHolder()
    {
    }

    public ElementTemplate Template
    {
        get { return this._template; }
        set { this._template = value; }
    }

    ElementTemplate IProvider.Template() { return Template; }
}
