/*
 * Holds one unsigned integer and exposes it as a single name/value pair with no children, the
 * value being its decimal text.
 */
using LanvoDex.Xmp;

internal class NumericValue2 : ActionBase2, ActionOwner
{
    private uint m_value;

    public uint Value { get { return m_value; } set { m_value = value; } }

    internal NumericValue2()
    {
    }

    internal NumericValue2(uint value)
    {
        m_value = value;
    }

    public string ToString ()
    {
        return string.Format("{0}", m_value);
    }

    public ActionItem[] ToNameValues()
    {
        // The item name is empty, and the value is the text from this class's ToString.
        return new ActionItem[] { new ActionItem("", ToString()) };
    }

    public ActionEntry[] GetChildren()
    {
        return new ActionEntry[0];
    }
}
