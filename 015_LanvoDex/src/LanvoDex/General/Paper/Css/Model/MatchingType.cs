/*
 * Ways a name or value is matched, from EqualName (0) to Contains (6).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum MatchingType : int
    {
        EqualName,
        EqualValue,
        InList,
        Hyphenated,
        BeginsWith,
        EndsWith,
        Contains
    }
}
