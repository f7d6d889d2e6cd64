namespace WelriTec.Documents
{
    /// <summary>
    /// Kind of page background; NoBackground is 0, so an unset value means no background.
    /// </summary>
    public enum BackgroundType
    {
        /// <summary>
        /// No background.
        /// </summary>
        NoBackground,
        /// <summary>
        /// Gradient background.
        /// </summary>
        Gradient,
        /// <summary>
        /// Picture background.
        /// </summary>
        Picture,
        /// <summary>
        /// Texture background.
        /// </summary>
        Texture,
        /// <summary>
        /// Color background.
        /// </summary>
        Color
    }
}
