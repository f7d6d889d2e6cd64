/*
 * Wraps an int as a node with no attributes and one child entry, keyed by PdfNamedAction.b with
 * key 16, holding the number's ToString text, which ToText also returns.
 */
using LanvoDex.Actions;

internal class IntegerValueNode : PropertyBase2, IPropertyValue
{
	private int value;

	internal IntegerValueNode(int value)
	{
		this.value = value;
	}

	public int Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	public ActionInfo[] GetAttributes()
	{
		return new ActionInfo[0];
	}

	public ActionEntry[] GetChildren()
	{
		int a = 16;
		return new ActionEntry[] {
			new ActionEntry(PdfNamedAction.b("", a), this.value.ToString())
		};
	}

	public string ToText()
	{
		return this.value.ToString();
	}
}
