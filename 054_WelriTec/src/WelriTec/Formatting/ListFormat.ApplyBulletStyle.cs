// Written from its callers (the RTF control-word step RtfImporter.14 ApplyControlWord, the old-style bullet and
// numbered paragraph words): the paragraph goes into a new list of nine usual bullet or number levels.
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	public partial class ListFormat
	{
		public void ApplyBulletStyle()
		{
			ApplyNewListStyle(ListType.Bulleted);
		}

		public void ApplyNumberedStyle()
		{
			ApplyNewListStyle(ListType.Numbered);
		}

		private void ApplyNewListStyle(ListType listType)
		{
			if (Document == null)
			{
				return;
			}
			ListStyle style = Document.AddListStyle(listType, listType.ToString() + Document.ListStyles.Count.ToString());
			ApplyStyle(style.Name);
		}
	}
}
