/*
 * Stores one bookmark name; the constructor and later updates both pass through the same check in
 * AddBookmark.
 */
using WelriTec;

internal partial class BookmarkEntry2
{
	private string bookmarkName;

	internal BookmarkEntry2(string name)
	{
		AddBookmark(name);
	}

	internal void AddBookmark(string name)
	{
		CommonHelper.ThrowIfNullOrEmpty(name, BookmarkStart.b("", 5));
		bookmarkName = name;
	}

	public string CurrentBookmark()
	{
		return bookmarkName;
	}
}
