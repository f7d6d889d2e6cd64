/// <summary>
/// Groups four settings objects, one of each kind, which are all created together in the
/// constructor and then handed out by the four getters. Each getter returns the field set in the
/// constructor. This class never reassigns those fields, so they hold the same objects for the
/// bundle's whole lifetime.
/// </summary>
internal class SettingsBundle
{

    private PrimarySettings primary;

    private SecondarySettings secondary;

    private TertiarySettings tertiary;

    private ExtraSettings extra;

    public SettingsBundle(bool flag)
    {
        this.primary = new PrimarySettings();
        this.secondary = new SecondarySettings();
        this.tertiary = new TertiarySettings();
        this.extra = new ExtraSettings();
    }

    public PrimarySettings GetPrimary()
    {
        while (true)
        {
            return this.primary;
        }
    }

    public SecondarySettings GetSecondary()
    {
        while (true)
        {
            return this.secondary;
        }
    }

    public TertiarySettings GetTertiary()
    {
        while (true)
        {
            return this.tertiary;
        }
    }

    public ExtraSettings GetExtra()
    {
        while (true)
        {
            return this.extra;
        }
    }
}
