/// <summary>
/// Holds a delegate's PropertyCollection2 together with an email address and display name, with no
/// logic of its own; all three start null until assigned.
/// </summary>
internal class DelegateUser {

    private PropertyCollection2 delegateProperties;

    private string emailAddress;

    private string displayName;

    public DelegateUser()
    {
    }

    /// <summary>
    /// The getter returns the stored reference as it was assigned, with no copy.
    /// </summary>
    internal PropertyCollection2 Delegate
    {
        get
        {
            return this.delegateProperties;
        }
        set
        {
            this.delegateProperties = value;
        }
    }

    internal string EmailAddress
    {
        get
        {
            return this.emailAddress;
        }
        set
        {
            this.emailAddress = value;
        }
    }

    internal string DisplayName
    {
        get
        {
            return this.displayName;
        }
        set
        {
            this.displayName = value;
        }
    }
}
