/*
 * Keeps a link's name, title and target as strings that never hold null: the constructor and both
 * setters throw ArgumentNullException on null, and the name cannot change after construction.
 */
using System;

internal class LinkInfo
{
	private readonly string name = "";

	private string title = "";

	private string target = "";

	public LinkInfo(string name, string title, string target)
	{
		int num = 1;
		if (name == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", num));
		}
		this.name = name;
		// Going through the setters applies their null checks to the constructor arguments too.
		Title(title);
		Target(target);
	}

	public string Name()
	{
		return name;
	}

	public string Title()
	{
		return title;
	}

	public void Title(string value)
	{
		int num = 1;
		if (value == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", num));
		}
		title = value;
	}

	public string Target()
	{
		return target;
	}

	public void Target(string value)
	{
		int num = 7;
		if (value == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", num));
		}
		target = value;
	}

	/// <summary>
	/// The shallow copy is enough because every field is an immutable string.
	/// </summary>
	internal LinkInfo Clone()
	{
		return (LinkInfo)MemberwiseClone();
	}
}
