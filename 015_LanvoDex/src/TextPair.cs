/// <summary>
/// Holds two strings that the constructor sets and that First and Second can replace; neither value
/// is checked, so either one may be null.
/// </summary>
internal class TextPair
{
    private string _TargetName;

    private string _TargetURL;

    public string First
    {
        set { _TargetName = value; }
        get { return _TargetName; }
    }

    public string Second
    {
        set { _TargetURL = value; }
        get { return _TargetURL; }
    }


    public TextPair(string TargetName,string TargetURL)
    {
        _TargetName = TargetName;
        _TargetURL = TargetURL;
    }
}
