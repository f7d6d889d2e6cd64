namespace WelriTec
{
    /// <summary>
    /// Http Content Disposition
    /// <see cref="http://www.w3.org/Protocols/rfc2616/rfc2616-sec19.html#sec19.5.1"/>
    /// </summary>
    public enum HttpContentType
    {
        /// <summary>
        /// Displays the response in the browser window.
        /// </summary>
        InBrowser,

        /// <summary>
        /// Displays the Save As dialog box.
        /// </summary>
        Attachment
    }
}
