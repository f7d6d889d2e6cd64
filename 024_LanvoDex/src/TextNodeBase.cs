/*
 * Holds a node's text, which may be null. Reads treat null as empty, and each edit rebuilds the
 * whole string through a StringBuilder.
 */
using System.Text;

/// <summary>
/// Base of nodes that hold text.
/// </summary>
internal abstract class TextNodeBase : DomNode
{
    private string text;

    protected internal TextNodeBase(string text, DocumentContext context) : base(context)
    {
        this.text = text;
    }

    public virtual string GetText()
    {
        if (text == null)
        {
            return string.Empty;
        }

        return text;
    }

    public virtual void SetText(string value)
    {
        text = value;
    }

    public int TextLength
    {
        get
        {
            if (text != null)
            {
                return text.Length;
            }

            return 0;
        }
    }

    public virtual string GetSubstring(int start, int length)
    {
        // Empty text yields an empty string for any start and length; otherwise Substring throws
        // when the range falls outside the text.
        if (TextLength == 0)
        {
            return string.Empty;
        }

        return text.Substring(start, length);
    }

    public virtual void AppendText(string value)
    {
        // A StringBuilder built from null starts empty, so appending "ab" to null text gives "ab".
        text = new StringBuilder(text).Append(value).ToString();
    }

    public virtual void InsertText(int offset, string value)
    {
        text = new StringBuilder(text).Insert(offset, value).ToString();
    }

    public virtual void DeleteText(int offset, int count)
    {
        text = new StringBuilder(text).Remove(offset, count).ToString();
    }

    public virtual void ReplaceText(int offset, int count, string value)
    {
        // Removes then inserts at the same offset; for example, "hello" with offset 1, count 3 and
        // "EY" becomes "ho" and then "hEYo".
        text = new StringBuilder(text).Remove(offset, count).Insert(offset, value).ToString();
    }
}
