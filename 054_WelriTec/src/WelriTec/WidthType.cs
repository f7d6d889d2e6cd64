namespace WelriTec
{
    public enum WidthType
    {
        /// <summary>
        /// Zero value: an unset WidthType is None rather than Auto.
        /// </summary>
        None = 0,
        /// <summary>
        /// Automatic width.
        /// </summary>
        Auto = 1,
        /// <summary>
        /// Percentage of text area.
        /// </summary>
        Percentage = 2,
        /// <summary>
        /// One twip = 1/20 of a typographical point.
        /// </summary>
        Twip = 3,
    }
}
