/*
 * Wraps a collection item with a text label, pairing the target item and label string given at
 * construction. Both values are read-only afterwards because only getters are exposed.
 */
#region using


#endregion

internal class LabeledNode : CollectionItem {
    #region Fields (2)

    private CollectionItem target;
    private string label;

    #endregion Fields

    #region Constructors (1) 

    public LabeledNode(int line, int column, CollectionItem target, string label)
        : base(line, column) {
        this.target = target;
        this.label = label;
    }

    #endregion Constructors

    #region Properties (2) 

    public CollectionItem Target {
        get {
            return this.target;
        }
    }

    public string Label {
        get {
            return this.label;
        }
    }

    #endregion Properties
}
