/// <summary>
/// Pairs a name with an IMeasureProvider target; the constructor sets both, and both stay settable
/// afterwards without checks.
/// </summary>
internal class NamedReference
{
    public NamedReference(string criteriaName, IMeasureProvider notationContext)
    {
        this.Name = criteriaName;
        this.Target = notationContext;
    }

    public string Name
    {
        get
        {
            return (this.name);
        }

        set
        {
            this.name = value;
        }
    }

    public IMeasureProvider Target
    {
        get
        {
            return (this.target);
        }

        set
        {
            this.target = value;
        }
    }

    private string name;
    private IMeasureProvider target;
}
