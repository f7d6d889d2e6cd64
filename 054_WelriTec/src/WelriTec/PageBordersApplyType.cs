namespace WelriTec
{
    /// <summary>
    /// Which pages get the page border; AllPages is the zero default.
    /// </summary>
    public enum PageBordersApplyType
    {
        /// <summary>
        /// Apply to all pages.
        /// </summary>
        AllPages,
        /// <summary>
        /// Apply to first page.
        /// </summary>
        FirstPage,
        /// <summary>
        /// Apply to all page except first page.
        /// </summary>
        AllExceptFirstPage,
    }
}
