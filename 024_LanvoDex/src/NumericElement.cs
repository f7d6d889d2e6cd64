/// <summary>
/// Wraps a single integer as a property node with no children. The value is exposed both as one
/// named entry and as text through FormatValue, and both use number.ToString, so they agree.
/// </summary>
internal class NumericElement : PropertyBase, AttributeValue
{
    #region Fields.Private

    private int number;

    #endregion

    #region Constructors.Internal

    internal NumericElement(int level)
    {
        number = level;
    }

    #endregion

    #region Properties.Public

    public int Number
    {
        get { return number; }
        set { number = value; }
    }

    #endregion

    #region Methods.Public

    public override ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Returns one entry whose value is the number's text; for example, 12 becomes "12".
    /// </summary>
    public NamedActionItem[] GetEntries()
    {
        int __tempValue0 = 7;
        return new NamedActionItem[] { new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), number.ToString()) };
    }

    public string FormatValue()
    {
        return number.ToString();
    }

    #endregion
}
