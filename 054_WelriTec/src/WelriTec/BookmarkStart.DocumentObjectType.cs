using WelriTec.Documents;

namespace WelriTec
{
	public partial class BookmarkStart
	{
		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.BookmarkStart; }
		}
	}
}
