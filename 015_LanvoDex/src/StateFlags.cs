/// <summary>
/// Reports both flags as false and ignores every string passed to Append or Insert, so it holds no
/// state.
/// </summary>
internal class StateFlags : IFlagSource
{
    public bool IsEnabled
    {
        get
        {
            return false;
        }
    }

    public bool IncludeDelimiterToToken
    {
        get
        {
            return false;
        }
    }

    public void Append(string value)
    {
    }

    public void Insert(string value)
    {
    }
}
