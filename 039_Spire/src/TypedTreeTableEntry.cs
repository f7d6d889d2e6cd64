using Spire.Windows.Collections;

/// <summary>
/// Base class of our TreeTable entries which have counters
/// </summary>
/// <typeparam name="T0">The counter source type.</typeparam>
/// <typeparam name="T1">The accessor type handed out for the entry's ranges.</typeparam>
internal class TypedTreeTableEntry<T0, T1>
    : TreeTableWithCounterEntry
    where T0 : ITreeTableCounterSource
    where T1 : IMatrixAccessor
{
    public TypedTreeTableEntry() { }

    public TypedTreeTableEntry(TreeTableContext context, T0 counter)
    {
        SetUnderlyingObject(counter);
        ((ITreeTableEntryBinder)this).Bind(context);
    }

    public TypedTreeTableEntry(TreeTableCore<T0, T1> treeTable, T0 counter)
    {
        SetUnderlyingObject(counter);
        ((ITreeTableEntryBinder)this).Bind(treeTable.GetContext());
    }

    public T0 GetCounterSource()
    {
        return (T0)GetUnderlyingObject();
    }

    public void SetCurrentSession(T0 counter)
    {
        SetUnderlyingObject(counter);
    }

    public T1 GetTypedTable()
    {
        return (T1)(object)base.GetEndRange();
    }

    public T1 GetCounterTable()
    {
        return (T1)(object)GetStartRange();
    }
}
