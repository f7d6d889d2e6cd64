namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis
{
    /// <summary>
    /// Enumeration representing the ongoing status of a table creation process during the analysis phase.
    /// </summary>
    internal enum TableCreationStatusType
    {
        /// <summary>
        /// No processing on part of tables
        /// </summary>
        None = 0,
        /// <summary>
        /// New table has been created.
        /// </summary>
        Table=1,
        /// <summary>
        /// A row in a table (matrix) has been created.
        /// </summary>
        Row=2,
        /// <summary>
        /// A cell in a row has been created.
        /// </summary>
        Cell=3
    }
}
