/// <summary>
/// Ties a list index, read once from its source at construction, to the format returned by hmh(),
/// and offers two operations on them: handing both to a format visitor, and testing whether that
/// format agrees with another context on five list-related attributes. The comparison stops at the
/// first mismatch and ignores any attribute for which either side's ajos returns false.
/// </summary>
internal class FormatComparer : ElementBase

{

    private readonly int listIndex;



    internal FormatComparer(ElementContext context, IListFormatSource source): base(context)

    {

        // anop() is called only here, so later changes in source do not reach listIndex.
        listIndex = source.anop();

    }



    internal override void __n5feceb66ffc86f38d952786c(IFormatVisitor visitor)

    {

        visitor.__n5feceb66ffc86f38d952786c(listIndex, hmh());

    }



    /// <summary>
    /// Returns true without comparing when compare is false. Otherwise it checks FontStyle,
    /// ListNumberPosition, ListTextPosition, TabPosition and ListNumberFormat in that order. For
    /// example, equal FontStyles, ajos false on other for ListNumberPosition (skipped) and ajmy
    /// false for TabPosition give false, and ListNumberFormat is never checked.
    /// </summary>
    internal bool __n5feceb66ffc86f38d952786c(ElementContext other, bool compare)

    {

        bool flag = true;



        if (!compare)

        {

            return flag;

        }



        if (flag && hmh().ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) && other.ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle))

        {

            flag = ((LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)hmh().ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) == (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)other.ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle));

        }



        if (flag && hmh().ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition) && other.ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition))

        {

            // Position values are unboxed to float and compared through FloatEquality.ajmy rather
            // than with ==.
            flag = FloatEquality.ajmy((float)hmh().ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition), (float)other.ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition));

        }



        if (flag && hmh().ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition) && other.ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition))

        {

            flag = FloatEquality.ajmy((float)hmh().ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition), (float)other.ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition));

        }



        if (flag && hmh().ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition) && other.ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))

        {

            flag = FloatEquality.ajmy((float)hmh().ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition), (float)other.ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition));

        }



        if (flag && hmh().ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) && other.ajos(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat))

        {

            // String == compares by value, ordinal and case-sensitive, and two null formats count
            // as equal.
            flag = (string)hmh().ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) == (string)other.ajot(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat);

        }



        return flag;

    }

}
