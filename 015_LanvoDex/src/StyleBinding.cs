/// <summary>
/// Pairs a BulletNumbering source with an IColorScheme target and an enabled flag. The properties
/// read and write fields directly with no checks, so null values are accepted.
/// </summary>
class StyleBinding
{
    private BulletNumbering source;

    private IColorScheme target;

    private bool enabled;

    public BulletNumbering Source
    {
        get
        {
            return this.source;
        }
        set
        {
            this.source = value;
        }
    }

    public IColorScheme Target
    {
        get
        {
            return this.target;
        }
        set
        {
            this.target = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.enabled = value;
        }
    }
}
