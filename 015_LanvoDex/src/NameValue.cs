/*
 * Wraps one name string with value equality: Equals matches another NameValue holding the same
 * name, and GetHashCode and ToString use that name.
 */
using LanvoDex.Actions;

internal class NameValue : ValueBase
{
	string name;

	public NameValue(string name)
	{
		this.name = name;
	}

	public string Name()
	{
		return this.name;
	}

	public void Name(string value)
	{
		this.name = value;
	}

	public override string ToString()
	{
		return this.name;
	}

	public override bool Equals(object obj)
	{
		NameValue other = obj as NameValue;
		if (ValueBase.IsNotEqualTo(other, null))
		{
			return this.name == other.name;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return this.name.GetHashCode();
	}

    /// <summary>
    /// Empty is a shared, writable static, so calling Name(string) on it changes it for every user.
    /// </summary>
    public static NameValue Empty = new NameValue(
        PdfNamedAction.b("\x8de7\xaec8\xa934\x894b\x8daf", 15));
}
