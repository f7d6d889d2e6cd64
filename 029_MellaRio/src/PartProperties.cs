/// <summary>
/// Holds five settable values for a part: three strings (title, description and caption), a
/// BorderStyle3 and a DataLabelPosition. Each is a plain get/set property with no checks, so unset
/// strings read as null and unset enums read as their default value.
/// </summary>
internal class PartProperties
{
	private string m_title;
	private string m_description;
	private string m_caption;
	private BorderStyle3 m_style;
	private DataLabelPosition m_layout;

	internal string Title
	{
		get { return m_title; }
		set { m_title = value; }
	}

	internal string Description
	{
		get { return m_description; }
		set { m_description = value; }
	}

	internal string Caption
	{
		get { return m_caption; }
		set { m_caption = value; }
	}

	internal BorderStyle3 Style
	{
		get { return m_style; }
		set { m_style = value; }
	}

	internal DataLabelPosition Layout
	{
		get { return m_layout; }
		set { m_layout = value; }
	}
}
