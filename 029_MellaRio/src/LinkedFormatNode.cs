/// <summary>
/// A percent-operator node built from a CellBuffer; Visit forwards a node and its copy options to
/// ConvertPtgs.
/// </summary>
internal class LinkedFormatNode : BorderSettings
{
    internal LinkedFormatNode(CellBuffer parser) : base(parser, NodeKind2.TokOperPercent, parser)
    { }

    internal void Visit(LinkedFormatNode percent, CopyOptions tokens)
    {
        this.ConvertPtgs(percent, tokens);
    }
}
