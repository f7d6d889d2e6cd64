/// <summary>
/// Plain mutable holder for one character, an integer position and a byte array; the three-argument
/// constructor stores its arguments as given, and the empty one leaves all three at their defaults.
/// </summary>
internal class LexerState
{
	public LexerState()
	{
	}

	public LexerState(char id, int offset, byte[] data)
	{
		this.m_character = id;
		this.m_position = offset;
		this.m_data = data;
	}

	public char Character
	{
		get
		{
			return this.m_character;
		}
		set
		{
			this.m_character = value;
		}
	}

	public int Position
	{
		get
		{
			return this.m_position;
		}
		set
		{
			this.m_position = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return this.m_data;
		}
		set
		{
			this.m_data = value;
		}
	}

	private char m_character;

	private int m_position;

	private byte[] m_data;
}
