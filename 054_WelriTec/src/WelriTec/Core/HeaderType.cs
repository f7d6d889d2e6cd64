namespace WelriTec.Core
{
    /// <summary>
    /// Represents header and footer type.
    /// </summary>
    public enum HeaderType
    {
        /// <summary>
        /// Marks a value that is not a real header or footer. Because it is -1, the real members
        /// count from 0 (EvenHeader = 0 up to FirstPageFooter = 5), so default(HeaderType) is
        /// EvenHeader, not InvalidValue.
        /// </summary>
        InvalidValue = -1,
        /// <summary>
        /// Represents the header that will be printed on all even-numbered pages.
        /// </summary>
        EvenHeader,
        /// <summary>
        /// Represents the header that will be printed on all odd-numbered page.
        /// </summary>
        OddHeader,
        /// <summary>
        /// Represents the footer that will be printed on all even-numbered pages.
        /// </summary>
        EvenFooter,
        /// <summary>
        /// Represents the footer that will be printed on all odd-numbered page.
        /// </summary>
        OddFooter,
        /// <summary>
        /// Represents the header that will be printed on the first page.
        /// </summary>
        FirstPageHeader,
        /// <summary>
        /// Represents the footer that will be printed on the first page.
        /// </summary>
        FirstPageFooter
    }
}
