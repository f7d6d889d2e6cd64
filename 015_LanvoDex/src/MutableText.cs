/*
 * Holds an editable string for a DOM node. The raw field may be null, but Text and Length report
 * that case as empty. Every edit rebuilds the whole string through a StringBuilder.
 */
using System.Collections.Generic;
using System.Text;

internal abstract class MutableText : DomNode2
{
    private string text;

    protected internal MutableText(string value, DomDocument node) : base(node)
    {
        text = value;
    }

    /// <summary>
    /// The getter turns null into string.Empty so callers never see null, while the setter can
    /// still store null.
    /// </summary>
    public virtual string Text
    {
        get
        {
            if (text != null)
            {
                return text;
            }
            else
            {
                return string.Empty;
            }
        }
        set
        {
            text = value;
        }
    }

    public int Length
    {
        get
        {
            if (text != null)
            {
                return text.Length;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Short-circuits only the empty or null case. Otherwise start and length go straight to
    /// String.Substring, which throws when they are out of range.
    /// </summary>
    public virtual string Substring(int start, int length)
    {
        if (Length == 0)
        {
            return string.Empty;
        }
        else
        {
            return text.Substring(start, length);
        }
    }

    /// <summary>
    /// StringBuilder treats a null text as empty, so appending to null yields just the value.
    /// </summary>
    public virtual void Append2(string value)
    {
        text = new StringBuilder(text).Append(value).ToString();
    }

    /// <summary>
    /// Insert, Delete and Replace rely on StringBuilder's index checks. An out-of-range index
    /// throws ArgumentOutOfRangeException before the assignment, so text is left unchanged.
    /// </summary>
    public virtual void Insert(int index, string value)
    {
        text = new StringBuilder(text).Insert(index, value).ToString();
    }

    public virtual void Delete(int index, int count)
    {
        text = new StringBuilder(text).Remove(index, count).ToString();
    }

    /// <summary>
    /// Removes count characters at index, then inserts value at the same index: "abcdef" with (1,
    /// 2, "XY") becomes "aXYdef".
    /// </summary>
    public virtual void Replace(int index, int count, string value)
    {
        text = new StringBuilder(text).Remove(index, count).Insert(index, value).ToString();
    }
}
