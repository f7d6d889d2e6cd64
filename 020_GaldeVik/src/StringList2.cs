/*
 * String list with an index accessor, an array copy and an exact-match search on top of
 * List<string>.
 */
using System.Collections.Generic;

internal class StringList2 : List<string>
{
    internal string ᜀ(int index) { return this[index]; }

    internal StringList2()
    {
    }

    internal StringList2(int capacity) : base(capacity)
    {
    }

    internal new string this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            // The setter stores value.ToString(), so assigning null through this indexer throws.
            base[index] = this.ToText(value);
        }
    }

    internal string[] ToStringArray()
    {
        return base.ToArray();
    }

    private string ToText(object value)
    {
        return value.ToString();
    }

    internal bool ContainsText(string text)
    {
        bool flag = false;
        // A null search text returns false even if the list holds null. Matches use case-sensitive
        // ordinal string equality.
        if (text != null)
        {
            foreach (string str in this)
            {
                if (text == str)
                {
                    flag = true;
                    break;
                }
            }
        }
        return flag;
    }
}
