using System;

// The element and attribute names a page setup is written and read under (IPageSetupTarget):
// pageMargins and its left/right/top/bottom/header/footer attributes, in the namespace of the part.

/// <summary>The page setup names of a worksheet part (SpreadsheetML main namespace).</summary>
internal class EmptyRelationSource : IPageSetupTarget
{
    public virtual string Name() { return "pageMargins"; }
    public string Label() { return "left"; }
    public string Caption() { return "right"; }
    public string Description() { return "top"; }
    public string Prefix() { return "bottom"; }
    public string Suffix() { return "header"; }
    public string Code() { return "footer"; }
    public virtual string Key() { return WorksheetXmlWriter5.Worksheet; }
}

/// <summary>The page setup names of a chart part (DrawingML chart namespace).</summary>
internal class NullWriteContext : EmptyRelationSource
{
    public override string Key() { return "http://schemas.openxmlformats.org/drawingml/2006/chart"; }
}
