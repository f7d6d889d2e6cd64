/*
 * Answers multi-column layout queries for one element style by resolving each column property
 * through the resolver base. Width and Count unwrap the value to its inner length-or-keyword, Span
 * and Fill reduce it to its keyword, and Gap returns the value whole. Rule hands the same style to
 * a separate resolver for the rule properties.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnProperties : PropertyResolverBase
{
    internal ColumnProperties(ElementStyle style) : base(style) { }

    /// <summary>
    /// Built over Provider(), so rule lookups read the same style as this object, and a new
    /// resolver is made on each call.
    /// </summary>
    public ColumnRuleProperties Rule()
    {
        return new ColumnRuleProperties(this.Provider());
    }

    public LengthOrKeyword Width()
    {
        ColumnWidthProperty resolved = this.Resolve<ColumnWidthProperty>(PropertyType.ColumnWidth, ColumnWidthProperty.CreateInitial());
        return resolved.Value().Inner();
    }

    public ColumnSpan Span()
    {
        ColumnSpanProperty resolved = this.Resolve<ColumnSpanProperty>(PropertyType.ColumnSpan, ColumnSpanProperty.DefaultColumnSpan);
        return resolved.Value().Keyword();
    }

    public LengthOrKeyword Count()
    {
        ColumnCountProperty resolved = this.Resolve<ColumnCountProperty>(PropertyType.ColumnCount, ColumnCountProperty.Initial());
        return resolved.Value().Inner();
    }

    public ColumnFill Fill()
    {
        ColumnFillProperty resolved = this.Resolve<ColumnFillProperty>(PropertyType.ColumnFill, ColumnFillProperty.Create());
        return resolved.Value().Keyword();
    }

    public ColumnGapValue Gap()
    {
        ColumnGapProperty resolved = this.Resolve<ColumnGapProperty>(PropertyType.ColumnGap, ColumnGapProperty.Create());
        return resolved.Value();
    }
}
