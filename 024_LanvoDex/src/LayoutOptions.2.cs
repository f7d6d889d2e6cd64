internal class LayoutOptions
{
    private bool m_isVisible;
    private bool m_isLocked;
    private StyleInfo m_style;

    #region Properties
    /// <summary>
    /// Gets or sets a value indicating whether the item is visible.
    /// </summary>
    public bool IsVisible { get { return m_isVisible; } set { m_isVisible = value; } }

    /// <summary>
    /// Gets or sets a value indicating whether the item is locked.
    /// </summary>
    public bool IsLocked { get { return m_isLocked; } set { m_isLocked = value; } }

    /// <summary>
    /// Gets or sets the style.
    /// </summary>
    public StyleInfo Style { get { return m_style; } set { m_style = value; } }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutOptions"/> class.
    /// </summary>
    public LayoutOptions()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutOptions"/> class.
    /// </summary>
    /// <param name="isVisible">if set to <c>true</c> is visible.</param>
    /// <param name="isLocked">if set to <c>true</c> is locked.</param>
    /// <param name="style">The style.</param>
    public LayoutOptions(bool isVisible, bool isLocked, StyleInfo style)
    {
        m_isVisible = isVisible;
        m_isLocked = isLocked;
        m_style = style;
    }
}
