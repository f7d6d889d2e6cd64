/*
 * Converts between integer codes and the shape position and alignment enums. The static
 * constructor fills pairs of forward and reverse Hashtables from flat arrays that alternate a code
 * and an enum value. The lookup methods read one table of a pair through
 * DictionaryHelper.GetValue, and most pass a fallback for missing keys. Alignment also has
 * switch-based conversions that use the same negative numbering as the code tables.
 */
using System.Collections;
using WelriTec;

internal class ShapePositionConverter
{
	/// <summary>
	/// These match the fallback literals passed in HorizontalPositionToCode, VerticalPositionToCode
	/// and the two AlignmentCode methods.
	/// </summary>
	private const int DefaultHorizontalPositionCode = 0;

	private const int DefaultVerticalPositionCode = 2;

	private const int DefaultHorizontalAlignmentCode = -1;

	private const int DefaultVerticalAlignmentCode = -1;

	/// <summary>
	/// Each pair holds one mapping in both directions. The static constructor fills them once, and
	/// the methods here only read them afterwards.
	/// </summary>
	private static readonly Hashtable horizontalPositionByCode = new Hashtable();

	private static readonly Hashtable horizontalCodeByPosition = new Hashtable();

	private static readonly Hashtable verticalPositionByCode = new Hashtable();

	private static readonly Hashtable verticalCodeByPosition = new Hashtable();

	private static readonly Hashtable horizontalAlignmentByValue = new Hashtable();

	private static readonly Hashtable horizontalValueByAlignment = new Hashtable();

	private static readonly Hashtable verticalAlignmentByValue = new Hashtable();

	private static readonly Hashtable verticalValueByAlignment = new Hashtable();

	private static readonly Hashtable horizontalAlignmentByCode = new Hashtable();

	private static readonly Hashtable horizontalCodeByAlignment = new Hashtable();

	private static readonly Hashtable verticalAlignmentByCode = new Hashtable();

	private static readonly Hashtable verticalCodeByAlignment = new Hashtable();

	private ShapePositionConverter()
	{
	}

	internal static RelativeHorizontalPosition HorizontalPositionFromCode(int code)
	{
		// A missing code falls back to Column, the entry stored for code 0.
		return (RelativeHorizontalPosition)DictionaryHelper.GetValue(horizontalPositionByCode, code, RelativeHorizontalPosition.Column);
	}

	internal static int HorizontalPositionToCode(RelativeHorizontalPosition position)
	{
		return (int)DictionaryHelper.GetValue(horizontalCodeByPosition, position, 0);
	}

	internal static RelativeVerticalPosition VerticalPositionFromCode(int code)
	{
		return (RelativeVerticalPosition)DictionaryHelper.GetValue(verticalPositionByCode, code, RelativeVerticalPosition.Margin);
	}

	internal static int VerticalPositionToCode(RelativeVerticalPosition position)
	{
		// An unmapped position yields 2, which the table maps back to Paragraph. An unknown code
		// passed to VerticalPositionFromCode yields Margin instead.
		return (int)DictionaryHelper.GetValue(verticalCodeByPosition, position, 2);
	}

	internal static object HorizontalAlignmentObjectFromCode(int code)
	{
		// Unlike the other lookups, no fallback is passed here, so the result is whatever GetValue
		// returns for a missing code.
		return DictionaryHelper.GetValue(horizontalAlignmentByCode, code);
	}

	internal static int HorizontalAlignmentCode(ShapeHorizontalAlignment alignment)
	{
		// Table-based counterpart of HorizontalAlignmentValue. The two differ only for alignments
		// missing from the table, giving -1 here and 0 there.
		return (int)DictionaryHelper.GetValue(horizontalCodeByAlignment, alignment, -1);
	}

	/// <summary>
	/// Returns the same numbers as the horizontal code table in the static constructor. An enum
	/// value outside the listed cases becomes 0, the number for Left.
	/// </summary>
	internal static int HorizontalAlignmentValue(ShapeHorizontalAlignment alignment)
	{
		switch (alignment)
		{
		case ShapeHorizontalAlignment.None:
			return -1;
		case ShapeHorizontalAlignment.Left:
			return 0;
		case ShapeHorizontalAlignment.Center:
			return -4;
		case ShapeHorizontalAlignment.Right:
			return -8;
		case ShapeHorizontalAlignment.Inside:
			return -12;
		case ShapeHorizontalAlignment.Outside:
			return -16;
		default:
			return 0;
		}
	}

	internal static ShapeHorizontalAlignment HorizontalAlignmentFromValue(int value)
	{
		// Reads -2 and -3 as Left as well as 0, and any unlisted value also becomes Left.
		// HorizontalAlignmentValue followed by this method returns the original alignment for each
		// listed case; for example, Right gives -8, which reads back as Right.
		switch (value)
		{
		case -3:
		case -2:
		case 0:
			return ShapeHorizontalAlignment.Left;
		case -1:
			return ShapeHorizontalAlignment.None;
		case -4:
			return ShapeHorizontalAlignment.Center;
		case -8:
			return ShapeHorizontalAlignment.Right;
		case -12:
			return ShapeHorizontalAlignment.Inside;
		case -16:
			return ShapeHorizontalAlignment.Outside;
		default:
			return ShapeHorizontalAlignment.Left;
		}
	}

	internal static object VerticalAlignmentObjectFromCode(int code)
	{
		return DictionaryHelper.GetValue(verticalAlignmentByCode, code);
	}

	internal static int VerticalAlignmentCode(ShapeVerticalAlignment alignment)
	{
		return (int)DictionaryHelper.GetValue(verticalCodeByAlignment, alignment, -1);
	}

	/// <summary>
	/// Top is -4, and each following alignment steps down by 4 to Outside at -20. Inline is 0 and
	/// None is -1, and unlisted values default to Top's -4.
	/// </summary>
	internal static int VerticalAlignmentValue(ShapeVerticalAlignment alignment)
	{
		switch (alignment)
		{
		case ShapeVerticalAlignment.None:
			return -1;
		case ShapeVerticalAlignment.Top:
			return -4;
		case ShapeVerticalAlignment.Center:
			return -8;
		case ShapeVerticalAlignment.Bottom:
			return -12;
		case ShapeVerticalAlignment.Inside:
			return -16;
		case ShapeVerticalAlignment.Outside:
			return -20;
		case ShapeVerticalAlignment.Inline:
			return 0;
		default:
			return -4;
		}
	}

	internal static ShapeVerticalAlignment VerticalAlignmentFromValue(int value)
	{
		// Mirrors VerticalAlignmentValue. The values -2 and -3 also read as Top, and so does any
		// unlisted value.
		switch (value)
		{
		case -1:
			return ShapeVerticalAlignment.None;
		case -2:
		case -3:
		case -4:
			return ShapeVerticalAlignment.Top;
		case 0:
			return ShapeVerticalAlignment.Inline;
		case -8:
			return ShapeVerticalAlignment.Center;
		case -12:
			return ShapeVerticalAlignment.Bottom;
		case -16:
			return ShapeVerticalAlignment.Inside;
		case -20:
			return ShapeVerticalAlignment.Outside;
		default:
			return ShapeVerticalAlignment.Top;
		}
	}

	static ShapePositionConverter()
	{
		// Horizontally, codes 0, 1 and 2 map to Column, Margin and Page. Vertically, 1 is Page and
		// 2 is Paragraph.
		DictionaryHelper.FillMaps(new object[] { 0, RelativeHorizontalPosition.Column, 1, RelativeHorizontalPosition.Margin, 2, RelativeHorizontalPosition.Page }, horizontalPositionByCode, horizontalCodeByPosition);
		DictionaryHelper.FillMaps(new object[] { 0, RelativeVerticalPosition.Margin, 2, RelativeVerticalPosition.Paragraph, 1, RelativeVerticalPosition.Page }, verticalPositionByCode, verticalCodeByPosition);
		// A separate numbering from 0 to 5 in enum order. In the vertical table, Inline is given
		// -1.
		DictionaryHelper.FillMaps(new object[] { 0, ShapeHorizontalAlignment.None, 1, ShapeHorizontalAlignment.Left, 2, ShapeHorizontalAlignment.Center, 3, ShapeHorizontalAlignment.Right, 4, ShapeHorizontalAlignment.Inside, 5, ShapeHorizontalAlignment.Outside }, horizontalAlignmentByValue, horizontalValueByAlignment);
		DictionaryHelper.FillMaps(new object[] { 0, ShapeVerticalAlignment.None, -1, ShapeVerticalAlignment.Inline, 1, ShapeVerticalAlignment.Top, 2, ShapeVerticalAlignment.Center, 3, ShapeVerticalAlignment.Bottom, 4, ShapeVerticalAlignment.Inside, 5, ShapeVerticalAlignment.Outside }, verticalAlignmentByValue, verticalValueByAlignment);
		// These two tables hold the same numbers as the alignment switches above.
		DictionaryHelper.FillMaps(new object[] { -1, ShapeHorizontalAlignment.None, 0, ShapeHorizontalAlignment.Left, -4, ShapeHorizontalAlignment.Center, -8, ShapeHorizontalAlignment.Right, -12, ShapeHorizontalAlignment.Inside, -16, ShapeHorizontalAlignment.Outside }, horizontalAlignmentByCode, horizontalCodeByAlignment);
		DictionaryHelper.FillMaps(new object[] { -1, ShapeVerticalAlignment.None, 0, ShapeVerticalAlignment.Inline, -4, ShapeVerticalAlignment.Top, -8, ShapeVerticalAlignment.Center, -12, ShapeVerticalAlignment.Bottom, -16, ShapeVerticalAlignment.Inside, -20, ShapeVerticalAlignment.Outside }, verticalAlignmentByCode, verticalCodeByAlignment);
	}
}
