/// <summary>
/// Contains the data parsed from the dictionary.
/// </summary>
internal class ParseContext2
{
    #region Fields

    public spr788 Source;

    public spr2439 Target;

    public object Tag;

    public int Depth;

    public object State;

    public spr13702 Context;
    #endregion
}
