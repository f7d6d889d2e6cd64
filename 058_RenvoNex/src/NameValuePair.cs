/*
 * Holds two strings set once by the constructor, which throws ArgumentNullException if either is
 * null; Copy builds a new pair from the same two strings.
 */
using System;

[Serializable]
internal class NameValuePair
{
	private string name;

	private string value;

	public string Value
	{
		get
		{
			return value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public NameValuePair(string value, string name)
	{
		if (value == null)
		{
			throw new ArgumentNullException("name");
		}
		if (name == null)
		{
			throw new ArgumentNullException("value");
		}
		this.value = value;
		this.name = name;
	}

	public NameValuePair Copy()
	{
		return new NameValuePair(value, name);
	}

	/// <summary>
	/// Joins the two fields as value, colon, space, name.
	/// </summary>
	public override string ToString()
	{
		return value + ": " + name;
	}
}
