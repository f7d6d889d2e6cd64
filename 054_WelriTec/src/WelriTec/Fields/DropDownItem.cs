namespace WelriTec.Fields
{
	/// <summary>
	/// One entry of a drop-down form field.
	/// </summary>
	public class DropDownItem
	{
		private string m_text;

		public DropDownItem(string text)
		{
			m_text = text;
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}
}
