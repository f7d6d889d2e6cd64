/// <summary>
/// Holds a character together with its code and data.
/// </summary>
internal class CharacterRecord
{
    /// <summary>
    /// A plain holder with no validation, filled either through the three-argument constructor or
    /// through the matching properties.
    /// </summary>
    private char m_character;
    private int m_code;
    /// <summary>
    /// The array is stored and returned by reference, so a change made through Data or through the
    /// caller's array shows up in both.
    /// </summary>
    private byte[] m_data;

    public CharacterRecord()
    {
    }

    public CharacterRecord(char character, int code, byte[] data)
    {
        m_character = character;
        m_code = code;
        m_data = data;
    }

    public char Character
    {
        get
        {
            return m_character;
        }
        set
        {
            m_character = value;
        }
    }

    public int Code
    {
        get
        {
            return m_code;
        }
        set
        {
            m_code = value;
        }
    }

    public byte[] Data
    {
        get
        {
            return m_data;
        }
        set
        {
            m_data = value;
        }
    }
}
