internal partial class UniqueDocumentList : KeyedStore
{
    #region Constructor
    /// <summary>
    /// Chains to the constructor overload taking a bool, passing true.
    /// </summary>
    public UniqueDocumentList() : this(true) { }
    #endregion
}
