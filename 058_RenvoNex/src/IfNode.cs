/*
 * Represents an if construct as a named node with the fixed keyword "if". It holds a condition
 * item set at construction and a branch node that is assigned later.
 */
#region Using Directives
#endregion

internal class IfNode : NamedNode {
    #region Fields (2)

    /// <summary>
    /// Stays null until the Branch setter is called, because the constructor does not assign it.
    /// </summary>
    private NamedNode branch;
    private CollectionItem condition;

    #endregion Fields

    #region Constructors (1) 

    public IfNode(int line, int column, CollectionItem condition)
        : base(line, column, "if") {
        this.condition = condition;
    }

    #endregion Constructors

    #region Properties (2) 

    public NamedNode Branch {
        get {
            return this.branch;
        }

        set {
            branch = value;
        }
    }

    public CollectionItem Condition {
        get {
            return this.condition;
        }
    }

    #endregion Properties
}
