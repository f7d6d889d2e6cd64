namespace WelriTec.Documents
{
    /// <summary>
    /// Kind of break; PageBreak is 0, the default value.
    /// </summary>
    public enum BreakType
    {
        /// <summary>
        /// A page break.
        /// </summary>
        PageBreak,
        /// <summary>
        /// A column break.
        /// </summary>
        ColumnBreak,
        /// <summary>
        /// A line break.
        /// </summary>
        LineBreak
    }
}
