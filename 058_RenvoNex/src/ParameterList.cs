using System;
using System.Collections;
using System.Text;

/// <summary>
/// Ordered list of iCalendar parameters. Duplicate names are allowed, and all name lookups ignore
/// case.
/// </summary>
internal class ParameterList
{
    private ArrayList icals;

    public virtual bool IsEmpty
    {
        get { return icals.Count == 0; }
    }

    public ParameterList()
        : this(false)
    {
    }

    internal ParameterList(bool flag)
    {
        icals = new ArrayList();
    }

    /// <summary>
    /// Each parameter is cloned, so the new list does not share elements with the source.
    /// </summary>
    public ParameterList(ParameterList collection, bool deepCopy)
    {
        icals = new ArrayList();
        IEnumerator enu = collection.GetEnumerator();
        while (enu.MoveNext())
        {
            ParameterBase copy = (ParameterBase)enu.Current;
            icals.Add(copy.Clone());
        }
        if (deepCopy)
            icals = new ArrayList(icals);
    }

    /// <summary>
    /// Converts the value of this instance to its equivalent string.
    /// </summary>
    /// <returns>string.</returns>
    public override string ToString()
    {
        StringBuilder buf = new StringBuilder();
        IEnumerator enu = GetEnumerator();
        while (enu.MoveNext())
        {
            // Each parameter is prefixed with ';', so the text can follow a property name
            // directly. An empty list gives "".
            buf.Append(';');
            buf.Append(enu.Current.ToString());
        }
        return buf.ToString();
    }

    /// <summary>
    /// Returns the first parameter of a specified name.
    /// </summary>
    /// <param name="paramName">general iCalendar Content Line Parameters</param>
    /// <returns>value.</returns>
    public ParameterBase Get(string paramName)
    {
        ParameterBase val;
        IEnumerator enu = GetEnumerator();
        while (enu.MoveNext())
        {
            val = (ParameterBase)enu.Current;
            if (string.Compare(paramName, val.Name, true) == 0)
                return val;
        }
        return null;
    }

    /// <summary>
    /// Returns all parameters of a specified name.
    /// </summary>
    /// <param name="paramName">general iCalendar Content Line Parameters</param>
    /// <returns>value.</returns>
    public ParameterList FilterByName(string paramName)
    {
        ParameterList collection = new ParameterList();
        IEnumerator enu = GetEnumerator();
        while (enu.MoveNext())
        {
            ParameterBase p = (ParameterBase)enu.Current;
            if (string.Compare(p.Name, paramName, true) == 0)
                collection.Add(p);
        }
        return collection;
    }

    /// <summary>
    /// ArrayList.Add returns a non-negative index, so this always returns true.
    /// </summary>
    public bool Add(ParameterBase value)
    {
        return icals.Add(value) >= 0;
    }

    /// <summary>
    /// Replaces all parameters of the same name with the given one.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool AddWithDescendants(ParameterBase value)
    {
        if (value == null)
            return false;
        // FilterByName returns a separate list, so removing from icals does not disturb this
        // enumeration.
        IEnumerator enu = FilterByName(value.Name).GetEnumerator();
        while (enu.MoveNext())
            Remove((ParameterBase)enu.Current);
        return Add(value);
    }

    public IEnumerator GetEnumerator()
    {
        return icals.GetEnumerator();
    }

    public bool Remove(ParameterBase value)
    {
        // Reports whether the value was present. ArrayList.Remove drops only the first equal item.
        bool contains = icals.Contains(value);
        icals.Remove(value);
        return contains;
    }

    /// <summary>
    /// Removes and returns the first parameter of a specified name.
    /// </summary>
    /// <param name="paramName">general iCalendar Content Line Parameters</param>
    /// <returns></returns>
    public ParameterBase TakeByName(string paramName)
    {
        // Only the first match is removed. Null is returned when the name is absent.
        ParameterBase found = null;
        int index = -1;
        for (int i = 0; i < icals.Count; i++)
        {
            ParameterBase p = (ParameterBase)icals[i];
            if (string.Compare(p.Name, paramName, true) == 0)
            {
                found = p;
                index = i;
                break;
            }
        }
        if (index > -1)
            icals.RemoveAt(index);
        return found;
    }

    /// <summary>
    /// Removes all parameters of a specified name.
    /// </summary>
    /// <param name="paramName">general iCalendar Content Line Parameters</param>
    public void RemoveByName(string paramName)
    {
        // Each match is removed by equality. Running through a filtered copy avoids changing icals
        // while enumerating it.
        ParameterList collection = FilterByName(paramName);
        foreach (object item in collection.icals)
            icals.Remove(item);
    }

    /// <summary>
    /// Gets the number of elements contained in the current collection instance.
    /// </summary>
    public int Count
    {
        get { return icals.Count; }
    }

    internal static ParameterList Parse(string[] items)
    {
        ParameterList collection = new ParameterList();
        ParameterFactory factory = ParameterFactory.Instance;
        foreach (string item in items)
        {
            // Empty or null items are skipped instead of producing nameless parameters.
            if (string.IsNullOrEmpty(item))
                continue;
            // The split is at the first '=': "A=b=c" gives name "A" and value "b=c", while "A" and
            // "A=" both give an empty value.
            int index = item.IndexOf('=');
            string name = index >= 0 ? item.Substring(0, index) : item;
            string value = index >= 0 && index < item.Length - 1 ? item.Substring(index + 1) : string.Empty;
            collection.Add(factory.Create(name, value));
        }
        return collection;
    }
}
