namespace MellaRio
{
    /// <summary>
    /// Specifies a PivotTable field sort order.
    /// </summary>
    public enum PivotFieldSortType
    {
        /// <summary>
        /// Specifies a ascending sort order.
        /// </summary>
        Ascending = 0,
        /// <summary>
        /// Specifies a descending sort order.
        /// </summary>
        Descending = 1,
        /// <summary>
        /// Specifies a manual sort order as specified by the user, or as created based on the underlying data.
        /// </summary>
        Manual = 2
    }
}
