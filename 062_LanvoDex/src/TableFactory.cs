/// <summary>
/// Supplies a header built fresh on each call from one fixed set of criteria: flag 1, code 0, id
/// 61449, long id 16.
/// </summary>
internal class TableFactory : TableHeaderProvider
{
    public static MatchCriteria CreateHeader()
    {
        MatchCriteria result = new MatchCriteria();
        result.SetShortFlag(1);
        result.SetShortCode((short)0);
        result.SetIntId(61449);
        result.SetLongId(16L);
        return result;
    }

    protected override TableHead CreateTableHeader()
    {
        return TableFactory.CreateHeader().BuildEntry();
    }
}
