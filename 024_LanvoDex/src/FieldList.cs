using System.Collections;

internal class FieldList : CollectionBase
{
    /// <summary>
    /// Adds the specified field.
    /// </summary>
    /// <param name="field">The field.</param>
    public void AddField(FieldEntry field)
    {
        base.List.Add(field);
    }

    /// <summary>
    /// Removes the specified field.
    /// </summary>
    /// <param name="field">The field.</param>
    public void RemoveField(FieldEntry field)
    {
        base.List.Remove(field);
    }
}
