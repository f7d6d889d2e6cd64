namespace WelriTec
{
	/// <summary>
	/// A named document property and its value (a custom property, or a built-in one by its name).
	/// </summary>
	public class DocumentProperty
	{
		private readonly string m_name;

		private object m_value;

		public DocumentProperty(string name, object value)
		{
			m_name = name;
			m_value = value;
		}

		public string Name
		{
			get { return m_name; }
		}

		public object Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		public override string ToString()
		{
			return m_value != null ? m_value.ToString() : string.Empty;
		}
	}
}
