/// <summary>
/// Holds the caption, opacity and state flags of an image
/// </summary>
internal class ImageProperties
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ImageProperties"/> class.
    /// </summary>
    public ImageProperties()
    {

    }

    #region Properties
	public string GetCaption()
    {
        return m_Address ;
    }

	public void SetCaption(string value)
    {
        m_Address  = value;
    }

	public float GetOpacity()
    {
        return m_Longitude ;
    }

	public void SetOpacity(float value)
    {
        m_Longitude  = value;
    }

	public bool GetVisible()
    {
        return m_TryCompressImages ;
    }

	public void SetVisible(bool value)
    {
        m_TryCompressImages  = value;
    }

	public bool GetLocked()
    {
        return m_RiseNonEmbeddedFontExceptions ;
    }

	public void SetLocked(bool value)
    {
        m_RiseNonEmbeddedFontExceptions  = value;
    }
    #endregion

    #region Variables
    private string m_Address;
    private float m_Longitude;
    private bool m_TryCompressImages;
    private bool m_RiseNonEmbeddedFontExceptions;
    #endregion
}
