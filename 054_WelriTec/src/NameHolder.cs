/*
 * Stores a name only after passing it to SupportUtils.ValidateNotEmpty, both in the constructor
 * and in each later SetName call.
 */
using WelriTec;

internal class NameHolder
{
	private string name;

	internal NameHolder(string name)
	{
		this.SetName(name);
	}

	internal void SetName(string name)
	{
		int count = 7;
		SupportUtils.ValidateNotEmpty(name, BookmarkStart.b("]I^B_GZOK]O^@_AP", count));
		this.name = name;
	}

	public string Name
	{
		get
		{
			return this.name;
		}
	}
}
