/// <summary>
/// Returns an ArrayList filtered from the given items by the criteria.
/// </summary>
internal interface IListFilter
{
    System.Collections.ArrayList Filter(System.Collections.ArrayList items, IFilterCriteria criteria);
}
