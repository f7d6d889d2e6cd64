/*
 * Reads grid row span, alignment and sizing from the computed style. Each getter passes that
 * property's default value to GetProperty.
 */
using LanvoDex.General.Paper.Css.Model;

internal class GridRowStyle : ComputedStyleAccessor
{
    internal GridRowStyle(StyleContext domNode) : base(domNode) { }

    public int RowSpan
    {
        // The span is held as a length, and the cast to int truncates any fraction, so 2.7 gives
        // 2.
        get { return (int)this.GetProperty<GridRowSpanProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSpan, GridRowSpanProperty.CreateDefault()).Value.Length.NumericValue; }
    }

    public GridAlign RowAlign
    {
        get { return this.GetProperty<GridAlignValue>(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, GridAlignValue.CreateDefault()).Value.Align; }
    }

    public CssLength RowSizing
    {
        get
        {
            var individualRow = this.GetProperty<GridRowSizingProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSizing, GridRowSizingProperty.CreateDefault());
            return individualRow.Value.Length;
        }
    }
}
