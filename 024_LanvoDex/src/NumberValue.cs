/*
 * Wraps one integer as a node with a single attribute holding its text and no children. GetText
 * returns the same text, and the value is 0 unless it is set.
 */
using LanvoDex;

internal class NumberValue : ActionBase4, ActionOwner
{
    internal NumberValue()
	{
	}

    internal NumberValue(int A_0)
	{
		this.value = A_0;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public int Number()
	{
		return this.value;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public void Number(int A_0)
	{
		this.value = A_0;
	}

    /// <summary>
    /// Both the attribute and GetText use int.ToString(), so they always give the same text.
    /// </summary>
    public ChildNode[] GetAttributes()
	{
		return new ChildNode[]
		{
			new ChildNode("", this.value.ToString())
		};
	}

    public FormField[] GetChildren()
	{
		return new FormField[0];
	}

    public string GetText()
	{
		return this.value.ToString();
	}

    private int value;
}
