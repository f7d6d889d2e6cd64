/*
 * Captures a list level from a ListItem and compares list-related attributes of its own
 * AttributeBag, reached through imh(), with another bag. The constructor reads the level once. The
 * visitor method hands that level, together with imh(), to the visitor. The comparison checks font
 * style, number position, text position, tab position and number format in that order, and each
 * later check runs only while all earlier ones still match.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.Styles;
using LanvoDex.General.Paper.Word.Docx;
using LanvoDex.General.Paper.Lists;

class ListFormatComparer : FormatComparerBase
{
    /// <summary>
    /// Copied from the ListItem at construction as an int, so later changes to that item do not
    /// reach it.
    /// </summary>
    private readonly int m_level;

    internal ListFormatComparer(AttributeBag sourceattr, ListItem format):base(sourceattr)
    {
        m_level = format.Level();
    }

    internal override void __n5feceb66ffc86f38d952786c(IElementVisitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(m_level, imh());
    }

    /// <summary>
    /// If iscompareendnote is false the result is true without any check. Otherwise each check runs
    /// only when its presence test passes, and a failed presence test leaves the result unchanged.
    /// Missing attributes therefore count as a match, and two empty bags compare equal.
    /// </summary>
    internal bool __n5feceb66ffc86f38d952786c(AttributeBag comparefont, bool iscompareendnote)
    {
        bool isequal = true;
        if (!iscompareendnote)
            return isequal;

        if (imh().HasAttribute(FormatAttributeEnum.FontStyle) && comparefont.HasAttribute(FormatAttributeEnum.FontStyle))
        {
            // Stored values are unboxed by cast, so a value of another type throws
            // InvalidCastException.
            isequal = (FontStyle)imh().aoez(FormatAttributeEnum.FontStyle) == (FontStyle)comparefont.aoez(FormatAttributeEnum.FontStyle);
        }

        if (isequal && imh().HasAttribute(FormatAttributeEnum.ListNumberPosition) && comparefont.HasAttribute(FormatAttributeEnum.ListNumberPosition))
        {
            // Positions are floats and are compared through GeometryHelper.AlmostEqual instead of
            // exact ==.
            isequal = GeometryHelper.AlmostEqual((float)imh().aoez(FormatAttributeEnum.ListNumberPosition), (float)comparefont.aoez(FormatAttributeEnum.ListNumberPosition));
        }

        if (isequal && imh().HasAttribute(FormatAttributeEnum.ListTextPosition) && comparefont.HasAttribute(FormatAttributeEnum.ListTextPosition))
        {
            isequal = GeometryHelper.AlmostEqual((float)imh().aoez(FormatAttributeEnum.ListTextPosition), (float)comparefont.aoez(FormatAttributeEnum.ListTextPosition));
        }

        if (isequal && imh().HasAttribute(FormatAttributeEnum.TabPosition) && comparefont.HasAttribute(FormatAttributeEnum.TabPosition))
        {
            isequal = GeometryHelper.AlmostEqual((float)imh().aoez(FormatAttributeEnum.TabPosition), (float)comparefont.aoez(FormatAttributeEnum.TabPosition));
        }

        if (isequal && imh().HasAttribute(FormatAttributeEnum.ListNumberFormat) && comparefont.HasAttribute(FormatAttributeEnum.ListNumberPosition))
        {
            // String == compares contents, so two separately built format strings with the same
            // text match.
            isequal = (string)imh().aoez(FormatAttributeEnum.ListNumberFormat) == (string)comparefont.aoez(FormatAttributeEnum.ListNumberFormat);
        }

        return isequal;
    }
}
