/*
 * Holds an ICC profile's id, its bytes and its component count as a key for cached ICC colour
 * spaces. It does not override Equals or GetHashCode, so CreateColorBrush finds entries by
 * scanning and comparing Id and ComponentCount.
 */
using LanvoDex.Graphics;

internal class IccProfileKey
{
    #region Fields

    private int m_profileId = 0;
    private byte[] m_profileContent;
    /// <summary>
    /// Number of colour components, not counting alpha.
    /// </summary>
    private int m_colorchannel = 0;

    #endregion Fields 

    #region Properties

    public int Id
    {
        get { return m_profileId; }
        set { m_profileId = value; }
    }

    public byte[] Data
    {
        get { return m_profileContent; }
        set { m_profileContent = value; }
    }

    public int ComponentCount
    {
        get { return m_colorchannel; }
        set { m_colorchannel = value; }
    } 

    #endregion Properties 

    #region Methods

    public IccProfileKey(int profileId, byte[] profileContent, int colorChannel)
    {
        m_profileId = profileId;
        m_profileContent = profileContent;
        m_colorchannel = colorChannel;
    } 

    #endregion Methods 
}
