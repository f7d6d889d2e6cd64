namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Format
{
    /// <summary>
    /// Enumeration of list types
    /// </summary>
    internal enum ListType
    {
        /// <summary>
        /// Unordered list without numbers.
        /// </summary>
        BulletList,
        /// <summary>
        /// Ordered list.
        /// </summary>
        NumberedList
    }
}
