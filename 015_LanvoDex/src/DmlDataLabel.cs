/// <summary>
/// Holds one settable double amount with no checks or other behavior.
/// </summary>
internal class DmlDataLabel
{
    #region Amount
    private double _amount;

    public double Amount
    {
        get { return _amount; }
        set { _amount = value; }
    }

    #endregion
}
