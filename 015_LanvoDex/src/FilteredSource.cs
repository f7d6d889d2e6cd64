/*
 * A base for data sources that build their data and then pass it through an ordered filter
 * pipeline. Evaluate calls the subclass's Create, applies each stored filter in list order, and
 * then applies the optional extra filter. Reading Filters never yields null, because a null list
 * is replaced by a new empty one.
 */
using System.Collections;

internal abstract class FilteredSource : IFilteredSource
{
    public abstract IFilteredSource Clone();

    public SourceData Evaluate(SourceContext context, DataFilter filter)
    {
        SourceData data = this.Create(context);
        return this.ApplyFilters(data, filter);
    }

    protected abstract SourceData Create(SourceContext context);

    public virtual void CopyFrom(IFilteredSource source)
    {
    }

    ArrayList IFilteredSource.GetFilters()
    {
        return this.Filters;
    }

    public ArrayList Filters
    {
        get
        {
            if (this.filters == null)
            {
                this.filters = new ArrayList();
            }

            return this.filters;
        }
        set
        {
            this.filters = value;
        }
    }

    /// <summary>
    /// Gives the target its own list of cloned filters, so later edits on either side stay
    /// separate. Every filter must be a CloneableFilter, or the cast throws.
    /// </summary>
    protected void CopyFiltersTo(FilteredSource target)
    {
        ArrayList arrayList = new ArrayList(this.Filters.Count);
        foreach (object obj in this.Filters)
        {
            CloneableFilter filter = (CloneableFilter)obj;
            arrayList.Add(filter.Clone());
        }
        target.Filters = arrayList;
    }

    private SourceData ApplyFilters(SourceData data, DataFilter filter)
    {
        foreach (object obj in this.Filters)
        {
            DataFilter item = (DataFilter)obj;
            data = item.Apply(data);
        }
        // The caller's filter always runs last, after all the stored filters.
        if (filter != null)
        {
            data = filter.Apply(data);
        }
        return data;
    }

    private ArrayList filters;
}
