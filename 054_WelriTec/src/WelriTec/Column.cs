namespace WelriTec
{
	/// <summary>
	/// A text column of a section: its width and the space after it, in points.
	/// </summary>
	public class Column : OwnerHolder
	{
		private float m_width;

		private float m_space;

		public Column(Document doc)
			: base(doc)
		{
		}

		public float Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public float Space
		{
			get { return m_space; }
			set { m_space = value; }
		}
	}
}
