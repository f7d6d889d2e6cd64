/// <summary>
/// Compares list formatting between attribute sets and passes a list identifier to a writer. The
/// constructor reads the identifier once from the list source. The writer receives that identifier
/// along with the attributes from ijv. The comparison checks five attributes in a fixed order (font
/// style, number position, text position, tab position, number format) and stops after the first
/// mismatch.
/// </summary>
class ListFormatComparer : FormatVisitorBase
{
    /// <summary>
    /// Set only in the constructor, so every later write sends the same identifier.
    /// </summary>
    readonly int listId;

    internal ListFormatComparer(FormatAttributes attributes, IListSource listSource) : base(attributes)
    {
        // aorc is called only here; later writes reuse the stored value and never query the source
        // again.
        this.listId = listSource.aorc();
    }

    internal override void __n5feceb66ffc86f38d952786c(IFormatWriter writer)
    {
        // Sends the stored identifier together with the attributes returned by ijv.
        writer.__n5feceb66ffc86f38d952786c(listId, ijv());
    }

    /// <summary>
    /// When compare is false, this returns true without looking at other. Otherwise an attribute is
    /// checked only if akqu reports it on both sides, so one missing from either side never causes
    /// a mismatch: if this side has FontStyle and other lacks it, that check is skipped.
    /// </summary>
    internal bool __n5feceb66ffc86f38d952786c(FormatAttributes other, bool compare)
    {
        bool matches = true;

        if (!compare)
        {
            return matches;
        }

        if (this.ijv().akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle)
            && other.akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle))
        {
            matches = (global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)this.ijv().akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) == (global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)other.akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle);
        }

        if (matches
            && this.ijv().akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition)
            && other.akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition))
        {
            // The three position values are cast to float and compared through FloatHelper.akoz
            // rather than with ==.
            matches = FloatHelper.akoz((float)this.ijv().akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition), (float)other.akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition));
        }

        if (matches
            && this.ijv().akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition)
            && other.akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition))
        {
            matches = FloatHelper.akoz((float)this.ijv().akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition), (float)other.akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition));
        }

        if (matches
            && this.ijv().akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition)
            && other.akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))
        {
            matches = FloatHelper.akoz((float)this.ijv().akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition), (float)other.akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition));
        }

        if (matches
            && this.ijv().akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat)
            && other.akqu(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat))
        {
            // String == compares by value, and two nulls count as equal.
            matches = (string)this.ijv().akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) == (string)other.akqv(global::LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat);
        }

        return matches;
    }
}
