internal class TextHolder
{
	// Fields
	private string m_text;

	public string Text
	{
		get
		{
			return this.m_text;
		}
		set
		{
			this.m_text = value;
		}
	}
}
