/*
 * A list-level formatting element records a level number and an attribute set and passes both to a
 * page writer. It also tests whether another attribute set has matching list formatting. The level
 * number is copied from the ListLevel2 at construction, so the stored value stays fixed
 * afterwards.
 */
using System.Resources;
using FormatAttributeEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum;
using ElementFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

class FormatElement : ElementList2
{
	private readonly int listLevel;

	internal FormatElement(FormatAttributes attributes, ListLevel2 level)
		: base(attributes)
	{
		listLevel = level.Level;
	}

	internal override void WriteTo(IPageWriter writer)
	{
		writer.__n5feceb66ffc86f38d952786c(listLevel, AttributeSet);
	}

	/// <summary>
	/// Returns true when compare is false. Otherwise it checks font style, list number position,
	/// list text position, tab position and number format, in that order. An attribute is compared
	/// only when both sets have it, so one missing on either side counts as a match. The first
	/// mismatch skips the later checks; for example, differing font styles give false at once.
	/// </summary>
	internal bool HasSameFormat(FormatAttributes other, bool compare)
	{
		bool result = true;
		if (!compare)
		{
			return result;
		}
		if (AttributeSet.HasAttribute(FormatAttributeEnum.FontStyle) && other.HasAttribute(FormatAttributeEnum.FontStyle))
		{
			result = (ElementFontStyle)AttributeSet.aodv(FormatAttributeEnum.FontStyle) == (ElementFontStyle)other.aodv(FormatAttributeEnum.FontStyle);
		}
		if (result && AttributeSet.HasAttribute(FormatAttributeEnum.ListNumberPosition) && other.HasAttribute(FormatAttributeEnum.ListNumberPosition))
		{
			result = GeometryHelper3.aobz((float)AttributeSet.aodv(FormatAttributeEnum.ListNumberPosition), (float)other.aodv(FormatAttributeEnum.ListNumberPosition));
		}
		if (result && AttributeSet.HasAttribute(FormatAttributeEnum.ListTextPosition) && other.HasAttribute(FormatAttributeEnum.ListTextPosition))
		{
			result = GeometryHelper3.aobz((float)AttributeSet.aodv(FormatAttributeEnum.ListTextPosition), (float)other.aodv(FormatAttributeEnum.ListTextPosition));
		}
		if (result && AttributeSet.HasAttribute(FormatAttributeEnum.TabPosition) && other.HasAttribute(FormatAttributeEnum.TabPosition))
		{
			result = GeometryHelper3.aobz((float)AttributeSet.aodv(FormatAttributeEnum.TabPosition), (float)other.aodv(FormatAttributeEnum.TabPosition));
		}
		if (result && AttributeSet.HasAttribute(FormatAttributeEnum.ListNumberFormat) && other.HasAttribute(FormatAttributeEnum.ListNumberFormat))
		{
			// Both sides are cast to string, so == compares text rather than references.
			result = (string)AttributeSet.aodv(FormatAttributeEnum.ListNumberFormat) == (string)other.aodv(FormatAttributeEnum.ListNumberFormat);
		}
		return result;
	}
}
