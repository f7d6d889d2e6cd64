/*
 * Holds a list's format attributes together with an object id taken from a cell, writes that pair
 * to an ObjectWriter, and tests whether another attribute set matches. The test covers font style,
 * number position, text position, tab position and number format, and it compares only attributes
 * present on both sides.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

class ListFormatComparer : FormatBase
{
    private readonly int objectId;

    internal ListFormatComparer(AttributeSource contentformat, ObjectIdSource cell)
        : base(contentformat)
    {
        objectId = cell.GetId();
    }

    internal override void WriteObject(ObjectWriter writer)
    {
        writer.Write(objectId, GetFormat());
    }

    /// <summary>
    /// The equals flag gates the whole test: when it is false, the result is true without any
    /// comparison. Each check runs only while the result is still true, so the first mismatch stops
    /// all later comparisons. Positions are floats compared through GeometryUtil.AreEqual, and
    /// other attributes are compared with ==.
    /// </summary>
    internal bool IsSameFormat(AttributeSource cf, bool equals)
    {
        bool result = true;

        if (!equals)
            return result;

        if (result
            && GetFormat().HasAttribute(FormatAttributeEnum.FontStyle)
            && cf.HasAttribute(FormatAttributeEnum.FontStyle))
        {
            result = (FontStyle)GetFormat().GetAttribute(FormatAttributeEnum.FontStyle) == (FontStyle)cf.GetAttribute(FormatAttributeEnum.FontStyle);
        }

        if (result
            && GetFormat().HasAttribute(FormatAttributeEnum.ListNumberPosition)
            && cf.HasAttribute(FormatAttributeEnum.ListNumberPosition))
        {
            result = GeometryUtil.AreEqual((float)GetFormat().GetAttribute(FormatAttributeEnum.ListNumberPosition), (float)cf.GetAttribute(FormatAttributeEnum.ListNumberPosition));
        }

        if (result
            && GetFormat().HasAttribute(FormatAttributeEnum.ListTextPosition)
            && cf.HasAttribute(FormatAttributeEnum.ListTextPosition))
        {
            result = GeometryUtil.AreEqual((float)GetFormat().GetAttribute(FormatAttributeEnum.ListTextPosition), (float)cf.GetAttribute(FormatAttributeEnum.ListTextPosition));
        }

        if (result
            && GetFormat().HasAttribute(FormatAttributeEnum.TabPosition)
            && cf.HasAttribute(FormatAttributeEnum.TabPosition))
        {
            result = GeometryUtil.AreEqual((float)GetFormat().GetAttribute(FormatAttributeEnum.TabPosition), (float)cf.GetAttribute(FormatAttributeEnum.TabPosition));
        }

        if (result
            && GetFormat().HasAttribute(FormatAttributeEnum.ListNumberFormat)
            && cf.HasAttribute(FormatAttributeEnum.ListNumberFormat))
        {
            // String == is an ordinal, case-sensitive comparison, and two null strings count as
            // equal.
            result = (string)GetFormat().GetAttribute(FormatAttributeEnum.ListNumberFormat) == (string)cf.GetAttribute(FormatAttributeEnum.ListNumberFormat);
        }

        return result;
    }
}
