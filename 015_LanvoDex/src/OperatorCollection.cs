/*
 * Keeps ContentOperator objects in insertion order and joins their RenderOperator output into one
 * content string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanvoDex.Actions;

internal class OperatorCollection : System.Collections.IEnumerable
{
    private System.Collections.Generic.List<ContentOperator> operators = new System.Collections.Generic.List<ContentOperator>();

    internal OperatorCollection()
    {
    }

    public void Add(ContentOperator contentOperator)
    {
        operators.Add(contentOperator);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return operators.GetEnumerator();
    }

    public void Clear()
    {
        operators.Clear();
    }

    /// <summary>
    /// Returns 0 rather than throwing if the list reference is null.
    /// </summary>
    public int GetCount()
    {
        int count = 0;
        if (operators != null)
        {
            count = operators.Count;
        }
        return count;
    }

    internal string ToContentString()
    {
        StringBuilder builder = new StringBuilder();
        // Uses this collection's own enumerator, so output follows the order of Add calls and no
        // extra separator is placed between operators. An empty collection yields an empty string.
        foreach (ContentOperator contentOperator in this)
        {
            builder.Append(contentOperator.RenderOperator());
        }
        return builder.ToString();
    }
}
