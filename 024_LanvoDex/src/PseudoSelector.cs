internal class PseudoSelector : ElementSelector
{
	/// <summary>
    /// Initializes a new instance of the PseudoSelector class.
    /// </summary>
    public PseudoSelector(ItemCollection items, int index, int kind, int argument) : base(items, index)
    {
        pseudoKind = kind;
        pseudoArgument = argument;
    }


    /// <summary>
    /// Gets a value indicating whether this instance is terminal.
    /// </summary>
    public override bool IsTerminal
    {
        get
        {
            return (pseudoKind == 3 && pseudoArgument == 0);
        }
    }

    /// <summary>
    /// Returns the selector parts.
    /// </summary>
    /// <returns>An array of SelectorPart.</returns>
    protected override SelectorPart[] GetParts()
    {
        return new SelectorPart[] { new PseudoSelectorPart(pseudoKind, pseudoArgument, owner, position) };
    }
}
