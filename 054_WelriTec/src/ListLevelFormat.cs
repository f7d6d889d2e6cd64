/// <summary>
/// Holds two settable values for one list level: a Priority3 style and a ListPatternType pattern.
/// </summary>
internal class ListLevelFormat
{
    Priority3 lfr;

    WelriTec.Documents.ListPatternType lfs;

    internal Priority3 Style
    {
        get { return lfr; }
        set { lfr = value; }
    }

    internal WelriTec.Documents.ListPatternType Pattern
    {
        get { return lfs; }
        set { lfs = value; }
    }
}
