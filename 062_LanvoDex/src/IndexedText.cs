/// <summary>
/// A mutable pair of an integer index and a string, both settable without checks and defaulting to
/// 0 and null.
/// </summary>
internal class IndexedText
{
    private int index;

    private string text;

    internal int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }
}
