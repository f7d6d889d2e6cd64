// Written from its caller: the paragraph flag the picture
// layouter's tab-stop test needs before it checks the paragraph's last tab stop against the client width (PictureLayouter.FitTabStops
// FitTabStops). Its renderings name it IsTabLayoutEnabled (BookmarkLayoutChecker.5), IsTabLayoutNeeded (055 LeafLayouter),
// admk/adnk/wfr/vez/rqm/cag/ᜢ; no file declares it and none sets it, so it keeps its default (off).
namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		private bool tabLayoutEnabled;

		internal bool cap()
		{
			return tabLayoutEnabled;
		}
	}
}
