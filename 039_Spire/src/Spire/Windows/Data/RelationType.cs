namespace Spire.Windows.Data
{
    // Specifies the relation type between two tables.
    public enum RelationType
    {
        /// <summary>
        /// MasterDetails is 0, so an unset relation means MasterDetails.
        /// </summary>
        MasterDetails,
        ForeignKeyReference
    }
}
