namespace WelriTec
{
    /// <summary>
    /// Represents built-in or custom OLE property.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// Property from SummaryInformation property set.
        /// </summary>
        Summary,
        /// <summary>
        /// Property from DocumentSummaryInformation property set.
        /// </summary>
        DocumentSummary,
        /// <summary>
        /// Custom prpoperty.
        /// </summary>
        Custom
    }
}
