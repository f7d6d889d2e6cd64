namespace Spire.Windows.Data
{
    /// <summary>
    /// Defines constants that specify the type of predicates.
    /// </summary>
    public enum PredicateType
    {
        /// <summary>
        /// Specifies that the predicate type is And.
        /// </summary>
        And,

        /// <summary>
        /// Specifies that the predicate type is Or.
        /// </summary>
        Or,
    }
}
