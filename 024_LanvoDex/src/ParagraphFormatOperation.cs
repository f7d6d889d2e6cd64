/*
 * A paragraph-level formatting step: it captures a paragraph index at construction and later hands
 * that index with its format to a target. It also checks whether another format conflicts on font
 * style, list number and text positions, tab position or list number format.
 */
using FormatAttributeEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ParagraphFormatOperation : FormatOperationBase
{
	/// <summary>
	/// Fixed once in the constructor, so every Apply call addresses the same paragraph.
	/// </summary>
	private readonly int index;

	internal ParagraphFormatOperation(FormatSource format, IndecydaRel indecydaRel)
		: base(format)
	{
		index = indecydaRel.GetIndex();
	}

	internal override void Apply(FormatTarget target)
	{
		target.Apply(index, GetFormat());
	}

	/// <summary>
	/// When compare is false the check is skipped and true is returned. Otherwise an attribute
	/// counts only if both formats have it; one present on a single side never makes the result
	/// false.
	/// </summary>
	internal bool IsCompatibleWith(FormatSource other, bool compare)
	{
		bool result = true;
		if (!compare)
		{
			return result;
		}
		// Each test is guarded by result, so after the first mismatch the remaining attributes are
		// not read.
		if (result && GetFormat().HasAttribute(FormatAttributeEnum.FontStyle) && other.HasAttribute(FormatAttributeEnum.FontStyle))
		{
			result = (FontStyle)GetFormat().GetAttribute(FormatAttributeEnum.FontStyle) == (FontStyle)other.GetAttribute(FormatAttributeEnum.FontStyle);
		}
		if (result && GetFormat().HasAttribute(FormatAttributeEnum.ListNumberPosition) && other.HasAttribute(FormatAttributeEnum.ListNumberPosition))
		{
			// The three position attributes are unboxed as float and compared through
			// FloatMath.AreEqual rather than ==.
			result = FloatMath.AreEqual((float)GetFormat().GetAttribute(FormatAttributeEnum.ListNumberPosition), (float)other.GetAttribute(FormatAttributeEnum.ListNumberPosition));
		}
		if (result && GetFormat().HasAttribute(FormatAttributeEnum.ListTextPosition) && other.HasAttribute(FormatAttributeEnum.ListTextPosition))
		{
			result = FloatMath.AreEqual((float)GetFormat().GetAttribute(FormatAttributeEnum.ListTextPosition), (float)other.GetAttribute(FormatAttributeEnum.ListTextPosition));
		}
		if (result && GetFormat().HasAttribute(FormatAttributeEnum.TabPosition) && other.HasAttribute(FormatAttributeEnum.TabPosition))
		{
			result = FloatMath.AreEqual((float)GetFormat().GetAttribute(FormatAttributeEnum.TabPosition), (float)other.GetAttribute(FormatAttributeEnum.TabPosition));
		}
		if (result && GetFormat().HasAttribute(FormatAttributeEnum.ListNumberFormat) && other.HasAttribute(FormatAttributeEnum.ListNumberFormat))
		{
			// C# string == compares contents, so two separate but identical format strings match.
			result = (string)GetFormat().GetAttribute(FormatAttributeEnum.ListNumberFormat) == (string)other.GetAttribute(FormatAttributeEnum.ListNumberFormat);
		}
		return result;
	}
}
