/*
 * Resolves an element's grid row span, alignment and sizing through the resolver base, returning
 * an int, a keyword and a length-or-keyword in that order.
 */
using LanvoDex.General.Paper.Css.Model;

internal class GridRowProperties : PropertyResolverBase
{
    internal GridRowProperties(ElementStyle style) : base(style) { }

    public int RowSpan()
    {
        GridRowSpanDeclaration resolved = Resolve<GridRowSpanDeclaration>(PropertyType.GridRowSpan, GridRowSpanDeclaration.CreateDefault());
        // The cast truncates toward zero, so a resolved 2.7 gives 2 and -1.5 gives -1.
        return (int)resolved.Value().Inner().Value();
    }

    public GridAlign RowAlign()
    {
        GridRowAlignProperty resolved = Resolve<GridRowAlignProperty>(PropertyType.GridRowAlign, GridRowAlignProperty.CreateDefault());
        return resolved.Value().Keyword();
    }

    public LengthOrKeyword RowSizing()
    {
        GridRowSizingProperty resolved = Resolve<GridRowSizingProperty>(PropertyType.GridRowSizing, GridRowSizingProperty.CreateDefault());
        return resolved.Value().Inner();
    }
}
