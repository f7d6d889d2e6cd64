/// <summary>
/// Represents a page identified by a bookmark name.
/// </summary>
internal class BookmarkedPage
{
    #region Fields

    private string m_name;
    #endregion

    #region Constructors

    internal BookmarkedPage(string name) 
    {
        this.SetPageName(name);
    }

    /// <summary>
    /// Sets the page name.
    /// </summary>
    /// <param name="name">The name.</param>
    internal void SetPageName(string name)
    {
        SupportUtils.ValidateNotEmpty(name, "");
        this.m_name = name;
    }

    #endregion

    #region Properties
    /// <summary>
    /// Gets the page name.
    /// </summary>
    /// <returns>The name.</returns>
    public string GetPageName()
    {
        return this.m_name;
    }

    #endregion
}
