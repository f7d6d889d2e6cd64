namespace WelriTec.Collections
{
	/// <summary>
	/// The sections of a document.
	/// </summary>
	public class SectionCollection : DocumentObjectCollection
	{
		internal SectionCollection(Document doc)
			: base(doc, doc)
		{
		}

		public new Section this[int index]
		{
			get { return (Section)base[index]; }
		}

		public int Add(Section section)
		{
			return base.Add(section);
		}

		public int IndexOf(Section section)
		{
			return base.IndexOf(section);
		}
	}
}
