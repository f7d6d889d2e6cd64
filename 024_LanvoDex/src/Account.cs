/// <summary>
/// Keeps a single Amount balance that starts at zero, read and replaced through explicit get and
/// set methods.
/// </summary>
internal class Account : ComponentBase2
{
    private Amount balance = new Amount(0d);
    public Account(Host host) : base(host)
    {
    }
    public Amount get_Balance()
    {
        return balance;
    }
    public void set_Balance(Amount value)
    {
        balance = value;
    }
}
