/// <summary>
/// Keeps document fields in an inner list without duplicates. AddField skips a field already
/// present, by the list's equality test. Removal by index looks up the item and then removes that
/// field by value. Lookup by name scans in order and returns the first field whose Value matches,
/// ignoring case under the current culture.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class FieldCollection : WelriTec.Collections.CollectionEx
{

    public void RemoveAt(int index)
    {
        WelriTec.Fields.Field field = this.InnerList[index] as WelriTec.Fields.Field;
        Remove(field);
    }

    public void Remove(WelriTec.Fields.Field field)
    {
        this.InnerList.Remove(field);
    }

    /// <summary>
    /// Removes from the end so each RemoveAt takes the last item, and the loop stops once the count
    /// reaches zero.
    /// </summary>
    public void RemoveAll()
    {
        int lastIndex;

        while (true)
        {
            if (InnerList.Count > 0)
            {
                lastIndex = InnerList.Count - 1;
                RemoveAt(lastIndex);
            }
            else
            {
                return;
            }
        }
    }

    public WelriTec.Fields.Field FindField(string name)
    {
        name.Replace('-', '_');

        for (int i = 0; i < this.InnerList.Count; i++)
        {
            WelriTec.Fields.Field field = this.InnerList[i] as WelriTec.Fields.Field;

            // The comparison uses the unchanged name, and it returns null when no field matches.
            if (field.Value.Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
            {
                return field;
            }
        }

        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Field GetField(int index)
    {
        return this.InnerList[index] as WelriTec.Fields.Field;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Field GetField(string name)
    {
        return FindField(name);
    }

    internal void AddField(WelriTec.Fields.Field field)
    {
        // Contains keeps each field at most once, which lets Remove by value find the right entry.
        if (!InnerList.Contains(field))
        {
            InnerList.Add(field);
        }
    }

    internal FieldCollection(WelriTec.Document document) : base(document, document)
    {
    }
}
