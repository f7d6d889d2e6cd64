// Written from their users: two interfaces the public model classes list in their base lists and that
// no folder declares. Nothing calls a member through either (BookmarkStart.cs, Section.3.cs; the other Section halves name
// other interfaces at that place), so they declare none.
namespace WelriTec
{
	internal interface IBookmarkItem
	{
	}

	internal interface ISectionMarker
	{
	}
}
