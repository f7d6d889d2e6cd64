/*
 * Ordered list of CssFunction items that can be enumerated and indexed. Items are added only
 * through the internal Add method, and ToString joins them as comma-separated text.
 */
using System.Collections.Generic;

internal class ValueList3 : IEnumerable<CssFunction>
{
    internal void Add(CssFunction media)
    {
        m_list.Add(media);
    }

    private List<CssFunction> m_list = new List<CssFunction>();

    public int Count
    {
        get { return m_list.Count; }
    }

    public bool IsEmpty
    {
        get { return m_list.Count == 0; }
    }

    /// <summary>
    /// Read-only access by position. An out-of-range index throws as List&lt;T&gt; does.
    /// </summary>
    public CssFunction this[int index]
    {
        get { return m_list[index]; }
    }

    #region IEnumerable<CssFunction> Members

    public IEnumerator<CssFunction> GetEnumerator()
    {
        return m_list.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    public override string ToString()
    {
        // An empty list renders as the text all instead of an empty string.
        if (m_list.Count == 0)
            return "all";

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < m_list.Count; i++)
        {
            builder.Append(m_list[i]);
            // A comma is added after every item except the last, with no space. Two items a and b
            // give a,b.
            if (m_list.Count - 1 != i)
            {
                builder.Append(",");
            }
        }

        return builder.ToString();
    }
}
