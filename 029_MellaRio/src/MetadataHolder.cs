/*
 * Holds a field-layout attribute array and a matching FieldInfo array, and raises a separate event
 * whenever either array is replaced.
 */
using System;
using System.Reflection;

internal class MetadataHolder
{
    private FieldLayoutAttribute[] items;
    private FieldInfo[] fieldInfos;

    /// <summary>
    /// Changed fires when the layout attributes are replaced and Updated fires when the FieldInfo
    /// array is replaced. Both events are private, so subscribing goes through the Add and Remove
    /// methods.
    /// </summary>
    private event EventHandler Changed;
    private event EventHandler Updated;

    private MetadataHolder()
    {

    }

    public MetadataHolder(FieldLayoutAttribute[] items, FieldInfo[] fieldInfos)
    {
        this.items = items;
        this.fieldInfos = fieldInfos;
    }

    public void AddChanged(EventHandler handler)
    {
        Changed += handler;
    }

    public void RemoveChanged(EventHandler handler)
    {
        Changed -= handler;
    }

    public void AddUpdated(EventHandler handler)
    {
        Updated += handler;
    }

    public void RemoveUpdated(EventHandler handler)
    {
        Updated -= handler;
    }

    public FieldLayoutAttribute[] GetItems()
    {
        return items;
    }

    public void SetItems(FieldLayoutAttribute[] value)
    {
        // This is a reference comparison, so assigning the same array instance raises no event,
        // and edits made to elements of the current array are never reported.
        if (value == items)
            return;

        items = value;
        OnChanged();
    }

    public FieldInfo[] GetFieldInfos()
    {
        return fieldInfos;
    }

    public void SetFieldInfos(FieldInfo[] value)
    {
        if (value == fieldInfos)
            return;

        fieldInfos = value;
        OnUpdated();
    }

    private void OnChanged()
    {
        // The null check skips raising the event when no handler is subscribed.
        if (Changed != null)
            Changed(this, EventArgs.Empty);
    }

    private void OnUpdated()
    {
        if (Updated != null)
            Updated(this, EventArgs.Empty);
    }
}
