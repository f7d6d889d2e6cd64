/// <summary>
/// Stores an enabled flag and an int limit, and creates an spr᳨ on the first read of Plot,
/// returning that same instance afterwards; Plot has no setter.
/// </summary>
internal class OptionsHolder2
{
    private spr᳨ plot;

    private bool isEnabled;

    private int limit;

    internal bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    internal int Limit
    {
        get { return limit; }
        set { limit = value; }
    }

    internal spr᳨ Plot
    {
        get
        {
            if (plot == null)
            {
                plot = new spr᳨();
            }
            return plot;
        }
    }
}
