internal partial class KeyedDocumentStore : KeyedStore
{
    #region Constructors

    /// <summary>
    /// Chains to the constructor overload taking a bool, passing true.
    /// </summary>
    public KeyedDocumentStore() : this(true) { }

    #endregion
}
