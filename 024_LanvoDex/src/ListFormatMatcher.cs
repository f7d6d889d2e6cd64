/// <summary>
/// Decides whether this group's style sheet agrees on list formatting with another ColumnLayout,
/// and passes a stored key to visitors. The constructor reads the key once from the provider. The
/// visit method hands that key and the current style sheet to the visitor. The comparison checks
/// five attributes and fails only when aoei returns true for an attribute on both sides and the two
/// values differ.
/// </summary>
internal class ListFormatMatcher : ElementGroup
{
    /// <summary>
    /// Set once in the constructor; the visit method passes it unchanged to the visitor.
    /// </summary>
    private readonly int listKey;

    internal ListFormatMatcher(ColumnLayout layout, FormatKeyProvider keyProvider)
    : base(layout)
    {
        this.listKey = keyProvider.asro();
    }

    internal override void __n5feceb66ffc86f38d952786c(IDocumentVisitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this.listKey, this.GetStyleSheet());
    }

    /// <summary>
    /// Returns true at once when compare is false; otherwise all five clauses must hold, so one
    /// differing attribute makes the result false.
    /// </summary>
    internal bool __n5feceb66ffc86f38d952786c(ColumnLayout other, bool compare)
    {
        // Font style compares by enum value, the three positions through
        // BoxRelations.ApproximatelyEqual, and the number format by string equality. For example,
        // if only this sheet has a TabPosition, that clause passes whatever its value. The (float)
        // casts unbox, so a stored value of another type throws.
        return (!compare ||
            (!this.GetStyleSheet().aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) || !other.aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) || (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)this.GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) == (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)other.aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle)) &&
            (!this.GetStyleSheet().aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition) || !other.aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition) || BoxRelations.ApproximatelyEqual((float)this.GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition), (float)other.aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition))) &&
            (!this.GetStyleSheet().aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition) || !other.aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition) || BoxRelations.ApproximatelyEqual((float)this.GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition), (float)other.aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition))) &&
            (!this.GetStyleSheet().aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition) || !other.aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition) || BoxRelations.ApproximatelyEqual((float)this.GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition), (float)other.aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))) &&
            (!this.GetStyleSheet().aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) || !other.aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) || (string)this.GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) == (string)other.aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat))
        );
    }
}
