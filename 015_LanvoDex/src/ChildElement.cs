abstract class ChildElement
{
    private IColorScheme host;

    public IColorScheme Host
    {
        get
        {
            return this.host;
        }
        set
        {
            this.host = value;
        }
    }

    protected ChildElement()
    {
    }
}
