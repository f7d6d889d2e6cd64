/// <summary>
/// Stores calendar properties in an ArrayList and offers name lookups, removal and a line parser.
/// FindByName and FilterByName compare names ignoring case, while RemoveByName compares them
/// exactly and removes only the first match. ParseOrganizer splits each raw line into a name,
/// parameters and a value and hands them to the property factory, which builds the matching
/// property.
/// </summary>
internal class PropertyList : System.Collections.ArrayList
{
    public PropertyList() : base()
    {
    }
    public PropertyList(int capacity) : base(capacity)
    {
    }
    /// <summary>
    /// Deep-copies each property, so edits to the new list's items do not reach the source list.
    /// </summary>
    public PropertyList(PropertyList c)
    {
        System.Collections.IEnumerator e = c.GetEnumerator();
        while (e.MoveNext())
        {
            CalendarProperty r = (CalendarProperty)e.Current;
            this.AddProperty(r.DeepCopy());
        }
    }
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        System.Collections.IEnumerator e = this.GetEnumerator();
        while (e.MoveNext())
        {
            // Concatenates each property's text with no separator between entries.
            sb.Append(e.Current.ToString());
        }
        return sb.ToString();
    }
    public CalendarProperty FindByName(string name)
    {
        CalendarProperty item = default;
        System.Collections.IEnumerator e = this.GetEnumerator();
        while (e.MoveNext())
        {
            item = (CalendarProperty)e.Current;
            if (string.Compare(item.Name(), name, true) == 0)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns a new list that holds the same property objects, not copies.
    /// </summary>
    public PropertyList FilterByName(string name)
    {
        CalendarProperty item = default;
        PropertyList items = new PropertyList();
        System.Collections.IEnumerator e = this.GetEnumerator();
        while (e.MoveNext())
        {
            item = (CalendarProperty)e.Current;
            if (string.Compare(item.Name(), name, true) == 0)
            {
                items.AddProperty(item);
            }
        }
        return items;
    }
    public bool AddProperty(CalendarProperty item)
    {
        return base.Add(item) >= 0;
    }
    public override int Add(object value)
    {
        // The cast throws InvalidCastException for anything that is not a CalendarProperty.
        return base.Add((CalendarProperty)value);
    }
    public CalendarProperty RemoveByName(string name)
    {
        int idx = -1;
        CalendarProperty ret = null;
        for (int i = 0; i < this.Count; i++)
        {
            CalendarProperty item = (CalendarProperty)this[i];
            if (item.Name() == name)
            {
                ret = item;
                idx = i;
                break;
            }
        }
        // When no name matches, returns null and leaves the list unchanged.
        if (idx > -1)
        {
            this.RemoveAt(idx);
        }
        return ret;
    }
    internal static PropertyList ParseOrganizer(string[] props)
    {
        string value = default;
        int cutpos = default;
        int pos = default;
        string cvalue = default;
        ParameterList parameter = default;
        PropertyList contents = new PropertyList();
        PropertyFactory fty = PropertyFactory.GetInstance();
        string[] strSeparator = props;
        int iloop = 0;
        while (iloop < strSeparator.Length)
        {
            value = strSeparator[iloop];
            if (!string.IsNullOrEmpty(value))
            {
                pos = 0;
                // Only ORGANIZER lines that carry parameters look for a mailto: URI that might
                // hold the first colon.
                if (value.StartsWith("ORGANIZER;"))
                {
                    pos = value.IndexOf("mailto:", System.StringComparison.OrdinalIgnoreCase);
                }
                cutpos = value.IndexOf(':');
                // If the first colon is the one inside mailto:, it sits in a parameter, so the
                // split moves to the next colon; e.g. "ORGANIZER;SENT-BY=mailto:a@x:mailto:b@y"
                // splits after "a@x".
                if (pos > 0 && pos + "mailto:".IndexOf(':') == cutpos)
                {
                    cutpos = value.IndexOf(':', cutpos + 1);
                }
                // Lines with no colon, or with a colon at index zero, are skipped.
                if (cutpos > 0)
                {
                    // Splits the head on semicolons not preceded by a backslash; the first piece
                    // is the property name and the rest are parameters.
                    System.Collections.ArrayList value_params = new System.Collections.ArrayList(System.Text.RegularExpressions.Regex.Split(value.Substring(0, cutpos), "(?<!\\\\);"));
                    cvalue = (string)value_params[0];
                    value_params.RemoveAt(0);
                    parameter = ParameterList.Parse((string[])value_params.ToArray(typeof(string)));
                    cutpos++;
                    // A line ending in the colon gives an empty value rather than throwing.
                    string vstr = cutpos < value.Length ? value.Substring(cutpos) : string.Empty;
                    contents.AddProperty(fty.Create(cvalue, parameter, vstr));
                }
            }
            ++iloop;
        }
        return contents;
    }
}
