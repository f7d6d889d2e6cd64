/*
 * Carries a Section and two strings on a BodyElement2 node. All three are plain get/set storage
 * with no validation or copying, so each starts null until a caller assigns it.
 */
using WelriTec;

internal class SectionContainer : BodyElement2
{
	#region Fields
	private Section m_section;
	private string m_primaryText;
	private string m_secondaryText;
	#endregion

	#region Properties

	internal string PrimaryText
	{
		get
		{
			return m_primaryText;
		}
		set
		{
			m_primaryText = value;
		}
	}

	internal string SecondaryText
	{
		get
		{
			return m_secondaryText;
		}
		set
		{
			m_secondaryText = value;
		}
	}

	internal Section Section
	{
		get
		{
			return m_section;
		}
		set
		{
			m_section = value;
		}
	}

	#endregion

	public SectionContainer()
	{
	}
}
