namespace WelriTec.Documents
{
	/// <summary>
	/// Four margins (and a gutter) in points.
	/// </summary>
	public class MarginsF
	{
		private float m_left;
		private float m_top;
		private float m_right;
		private float m_bottom;
		private float m_gutter;

		public MarginsF()
		{
		}

		public MarginsF(float left, float top, float right, float bottom)
		{
			m_left = left;
			m_top = top;
			m_right = right;
			m_bottom = bottom;
		}

		public float Left
		{
			get { return m_left; }
			set { m_left = value; }
		}

		public float Top
		{
			get { return m_top; }
			set { m_top = value; }
		}

		public float Right
		{
			get { return m_right; }
			set { m_right = value; }
		}

		public float Bottom
		{
			get { return m_bottom; }
			set { m_bottom = value; }
		}

		public float Gutter
		{
			get { return m_gutter; }
			set { m_gutter = value; }
		}

		/// <summary>
		/// Sets the four margins to one value.
		/// </summary>
		public float All
		{
			set
			{
				m_left = value;
				m_top = value;
				m_right = value;
				m_bottom = value;
			}
		}
	}
}
