/// <summary>
/// Holds a horizontal and a vertical size as 16-bit unsigned values; the constructor sets both
/// through their properties, and each can be changed later.
/// </summary>
internal class Dimensions2 : DimensionsBase
{
	#region Fields

	private ushort m_horizontal;

	private ushort m_vertical;

	#endregion

	#region Constructors

	public Dimensions2(ushort horizontal, ushort vertical)
	{
		this.Horizontal = horizontal;
		this.Vertical = vertical;
	}

	#endregion

	#region Properties

	public ushort Horizontal
	{
		get
		{
			return m_horizontal;
		}
		set
		{
			m_horizontal = value;
		}
	}

	public ushort Vertical
	{
		get
		{
			return m_vertical;
		}
		set
		{
			m_vertical = value;
		}
	}

	#endregion
}
