/*
 * Wraps one unsigned integer as an action object with no child nodes; its single entry and
 * FormatValue both render the value as decimal text.
 */
using LanvoDex.Actions;

internal class IntegerObject : ActionBase4, ActionOwner
{
    private uint value;

    [System.Runtime.CompilerServices.SpecialName]
    public uint GetValue()
    {
        return this.value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(uint value)
    {
        this.value = value;
    }

    internal IntegerObject()
    {
    }

    internal IntegerObject(uint value)
    {
        this.value = value;
    }

    public ChildNode[] BuildChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// One field named from key 12, whose value is the number in decimal, so 42 gives "42".
    /// </summary>
    public FormField[] BuildActionEntries()
    {
        int key = 12;
        return new FormField[]
            {
                new FormField(PdfNamedAction.b("", key), this.value.ToString())
            };
    }

    public string FormatValue()
    {
        return this.value.ToString();
    }
}
