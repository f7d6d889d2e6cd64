namespace MellaRio
{
    /// <summary>
    /// The values start at 1, unlike PagesOrderType, where DownThenOver is 0. Casting between the
    /// two enums shifts the value by one.
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// Vertically, then horizontally
        /// </summary>
        DownThenOver = 1,

        /// <summary>
        /// Horizontally, then Vertically
        /// </summary>
        OverThenDown = 2
    }
}
