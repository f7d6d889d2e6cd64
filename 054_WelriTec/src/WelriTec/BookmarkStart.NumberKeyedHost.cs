// Written from its caller: the number-keyed form of the hidden-string host that RectL.ToString passes its
// format by (BookmarkStart.b(key, flag)). The call stays as it is and, like the other number-keyed hosts
// (WTextBox, xsi), it gives an empty text.
namespace WelriTec
{
	public partial class BookmarkStart
	{
		internal static string b(int key, bool flag) { return string.Empty; }
	}
}
