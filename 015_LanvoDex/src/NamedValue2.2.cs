/// <summary>
/// Pairs a name, upper-cased when constructed, with a number, and exposes both read-only.
/// </summary>
internal class NamedValue2
{
    private string _familyName;
    private double _size;

    public NamedValue2(string familyName, double originalWidth)
    {
        this._familyName = familyName.ToUpper();
        this._size = originalWidth;
    }

    public double Number
    {
        get { return this._size; }
    }

    public string Name
    {
        get { return this._familyName; }
    }
}
