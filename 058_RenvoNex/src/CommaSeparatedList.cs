/*
 * Holds an ordered list of strings. It can be filled by splitting text on commas, and ToString
 * writes it back as comma-joined text.
 */
using System.Collections;
using System.Text;
internal class CommaSeparatedList
{
    private IList categories;
    public virtual bool IsEmpty
    {
        get
        {
            return categories.Count == 0;
        }

    }


    public CommaSeparatedList()
    {
        categories = new ArrayList();
    }

    public CommaSeparatedList(string value)
    {
        categories = new ArrayList();
        StringTokenizer st = new StringTokenizer(value, ",");
        while (st.HasMoreTokens())
        {
            categories.Add(st.NextToken());
        }

    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder();
        foreach (object elem in categories)
        {
            text.Append(elem).Append(',');
        }

        if (text.Length > 0)
        {
            // Drops the trailing comma the loop leaves, so a,b, becomes a,b; an empty list skips
            // this and returns an empty string.
            return text.ToString(0, text.Length - 1);
        }

        return text.ToString();
    }

    public bool Add(string category)
    {
        // ArrayList.Add returns the new index, so this is true whenever the add does not throw,
        // and duplicates are kept.
        return categories.Add(category) >= 0;
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return categories.GetEnumerator();
    }

    public bool Remove(string category)
    {
        // Only the first equal entry is removed; the result says whether one was present.
        bool result = categories.Contains(category);
        categories.Remove(category);
        return result;
    }

    public int Count
    {
        get
        {
            return categories.Count;
        }

    }
}
