using System;
using System.Xml.Xsl;
using System.Drawing;

	partial class EnumTextConverter2
	{
		#region Color Methods
		/// <summary>
		/// Gets the hexadecimal string value of the Color's ARGB value.
		/// </summary>
		/// <param name="color">The color to get the value from.</param>
		/// <returns>The hexadecimal string value of the Color.</returns>
		internal static String ColorToArgbHex(Color color)
		{
            int colorArgb = color.ToArgb();
			return ValueConverter2.IntegerToWideString(colorArgb);
		}

		/// <summary>
		/// Gets the hexadecimal string value of the Color without its alpha part.
		/// </summary>
		/// <param name="color">The color to get the value from.</param>
		/// <returns>The RRGGBB hexadecimal string value of the Color.</returns>
		internal static String ColorToRgbHex(Color color)
		{
            int colorArgb = color.ToArgb();
			return ValueConverter2.IntegerToWideString(colorArgb).Substring(2);
		}
		#endregion

		#region AlignmentKind Methods
		/// <summary>
		/// Gets the string value of the AlignmentKind.
		/// </summary>
		/// <returns>The string value of the AlignmentKind.</returns>
		internal static String FormulaTokenTypeToString(AlignmentKind kind)
		{
            string invalidValue = "";
			switch(kind)
			{
			case AlignmentKind.General:
				return "";
			case AlignmentKind.Left:
				return "";
            case AlignmentKind.Fill:
            case AlignmentKind.Distributed:
				throw new CriteriaException(StatusCode.InvalidValue, invalidValue);
			case AlignmentKind.Center:
				return "";
			case AlignmentKind.Right:
				return "";
			case AlignmentKind.Justify:
				return "";
			case AlignmentKind.CenterAcrossSelection:
				return "";
			}
			throw new CriteriaException(StatusCode.InvalidValue, invalidValue);
		}

		/// <summary>
		/// Gets the AlignmentKind from its string value.
		/// </summary>
		/// <param name="value">The string value to convert.</param>
		/// <returns>The AlignmentKind that the string value names.</returns>
		internal static AlignmentKind ParseFormulaTokenType(String value)
		{
			if (value == "")
				return AlignmentKind.Right;
			if (value == "")
				return AlignmentKind.General;
			if (value == "")
				return AlignmentKind.Justify;
			if (value == "")
				return AlignmentKind.Center;
			if (value == "")
				return AlignmentKind.Left;
			throw new CriteriaException(StatusCode.InvalidValue, value);
		}
		#endregion

		#region RowLayout Methods
		/// <summary>
		/// Gets the string value of the RowLayout2.
		/// </summary>
		/// <param name="type">The RowLayout2 to convert to string.</param>
		/// <returns>The string value of the RowLayout2.</returns>
		internal static String OptionKindToString(RowLayout2 type)
		{
            string invalidValue = "";

			switch(type)
			{
			case RowLayout2.Compact:
				return "";
			case RowLayout2.Outline:
				return "";
			case RowLayout2.Tabular:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
			case RowLayout2.Custom:
				return "";
			}

			throw new CriteriaException(StatusCode.InvalidValue, invalidValue);
		}

		/// <summary>
		/// Gets the RowLayout2 from its string value.
		/// </summary>
		/// <param name="type">The string value to convert.</param>
		///	<returns>The RowLayout2 that the string value names.</returns>
		internal static RowLayout2 ParseOptionKind(String type)
		{
			if (type == "")
				return RowLayout2.Compact;
			if (type == "")
				return RowLayout2.Outline;
			if (type == "")
				return RowLayout2.Tabular;
			if (type == "")
				return RowLayout2.Custom;
			throw new CriteriaException(StatusCode.InvalidValue, type);
		}
		#endregion

		#region SaveMode Methods
		/// <summary>
		/// Gets the string value of the SaveMode.
		/// </summary>
		/// <param name="type">The SaveMode to convert to string.</param>
		/// <returns>The string value of the SaveMode.</returns>
		internal static String ChartAxisKindToString(SaveMode type)
		{
            string invalidValue = "";

			switch(type)
			{
			case SaveMode.Default:
				return "";
			case SaveMode.Overwrite:
				return "";
			case SaveMode.Append:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
			case SaveMode.Merge:
				return "";
			default:
				throw new CriteriaException(StatusCode.InvalidValue, invalidValue);
			}
		}

		/// <summary>
		/// Gets the SaveMode from its string value.
		/// </summary>
		/// <param name="value">The string value to convert.</param>
		///		<returns>The SaveMode that the string value names.</returns>
		internal static SaveMode ParseChartAxisKind(String value)
		{
			if (value == "")
				return SaveMode.Default;
			if (value == "")
				return SaveMode.Overwrite;
			if (value == "")
				return SaveMode.Append;
			if (value == "")
				return SaveMode.Merge;
			throw new CriteriaException(StatusCode.InvalidValue, value);
		}
		#endregion

		#region ValueKind Methods
		/// <summary>
		/// Gets the string value of the ValueKind5.
		/// </summary>
		/// <param name="type">The ValueKind5 to convert to string.</param>
		///		<returns>The string value of the ValueKind5.</returns>
		internal static String SortOrderToString(ValueKind5 type)
		{
            string invalidValue = "";

			switch(type)
			{
			case ValueKind5.Number:
				return "";
			case ValueKind5.Text:
				return "";
			case ValueKind5.Boolean:
				throw new CriteriaException(StatusCode.InvalidValue, invalidValue);
			}
			throw new CriteriaException(StatusCode.InvalidValue, invalidValue);
		}

		/// <summary>
		/// Gets the ValueKind5 from its string value.
		/// </summary>
		/// <param name="value">The string value to convert.</param>
		///		<returns>The ValueKind5 that the string value names.</returns>
		internal static ValueKind5 ParseSortOrder(String value)
		{
			if (value == "")
				return ValueKind5.Number;
			if (value == "")
				return ValueKind5.Text;
			if (value == "")
				return ValueKind5.Boolean;
			throw new CriteriaException(StatusCode.InvalidValue, value);
		}
		#endregion

		#region LockMode Methods
		/// <summary>
		/// Gets the label of the LockMode.
		/// </summary>
		/// <param name="type">The LockMode to convert to string.</param>
		/// <returns>The label of the LockMode.</returns>
		internal static String AlignmentModeToLabel(LockMode type)
		{
            string invalidValue = "";

			switch(type)
			{
			case LockMode.None:
				return "";
			case LockMode.Shared:
				return "";
			case LockMode.Exclusive:
				return "";
			}
			throw new CriteriaException(StatusCode.InvalidValue, invalidValue);
		}

		/// <summary>
		/// Gets the LockMode from its string value.
		/// </summary>
		/// <param name="value">The string value to convert.</param>
		///		<returns>The LockMode that the string value names.</returns>
		internal static LockMode ParseAlignmentMode(String value)
		{
			if (value == "")
				return LockMode.None;
			if (value == "")
				return LockMode.Shared;
			if (value == "")
				return LockMode.Exclusive;
			throw new CriteriaException(StatusCode.InvalidValue, value);
		}

		/// <summary>
		/// Gets the description of the LockMode.
		/// </summary>
		/// <param name="type">The LockMode to convert to string.</param>
		/// <returns>The description of the LockMode.</returns>
        internal static String AlignmentModeToDescription(LockMode type)
		{
			switch(type)
			{
			case LockMode.None:
				return "";
			case LockMode.Shared:
				return "";
			case LockMode.Exclusive:
				return "";
			default:
				return "";
			}
        }

		/// <summary>
		/// Gets the LockMode from its string value, or LockMode.None when the value is unknown.
		/// </summary>
		/// <param name="value">The string value to convert.</param>
		///	<returns>The LockMode that the string value names.</returns>
        internal static LockMode ParseAlignmentModeLenient(String value)
		{
			if (value == "")
				return LockMode.None;
			if (value == "")
				return LockMode.Shared;
			if (value == "")
				return LockMode.Exclusive;
			return LockMode.None;
		}
        #endregion

		#region SortOrder Methods
		/// <summary>
		/// Gets the string value of the SortOrder3.
		/// </summary>
		/// <param name="type">The SortOrder3 to convert to string.</param>
		/// <returns>The string value of the SortOrder3.</returns>
		internal static String ComparisonResultToString(SortOrder3 type)
		{
			switch(type)
			{
			case SortOrder3.Ascending:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			case SortOrder3.Custom:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			case SortOrder3.None:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			case SortOrder3.Descending:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			default:
				throw new CriteriaException(StatusCode.InvalidValue, "type");
			}
		}

		/// <summary>
		/// Gets the SortOrder3 band into which the integer value of the text falls.
		/// </summary>
		/// <param name="type">The text holding the integer value.</param>
		/// <returns>The SortOrder3 band of the value.</returns>
		internal static SortOrder3 ClassifyComparisonResult(String type)
		{
			int value = ParseInt(type);
			if (value < 3176)
				return SortOrder3.Descending;
			if (value < 12701)
				return SortOrder3.None;
			if (value < 25401)
				return SortOrder3.Ascending;
			return SortOrder3.Custom;
		}
		#endregion

		#region LineStyle Methods
		/// <summary>
		/// Gets the string value of the LineStyle5.
		/// </summary>
		/// <param name="type">The LineStyle5 to convert to string.</param>
		/// <returns>The string value of the LineStyle5.</returns>
        internal static String ErrorCategoryToString(LineStyle5 type)
		{
			switch(type)
			{
			case LineStyle5.None:
				return "";
			case LineStyle5.Dash:
				return "";
			case LineStyle5.Solid:
				return "";
			case LineStyle5.Dot:
				return "";
			case LineStyle5.DashDot:
				return "";				
			case LineStyle5.DashDotDot:
				return "";
			case LineStyle5.LongDashDot:
				return "";
			case LineStyle5.LongDash:
				return "";
			case LineStyle5.LongDashDotDot:
				return "";
			case LineStyle5.RoundDot:
				return "";
			case LineStyle5.Thin:
				return "";
			case LineStyle5.SquareDot:
				return "";
			case LineStyle5.Medium:
				return "";
			case LineStyle5.Thick:
				return "";
			case LineStyle5.Double:
				return "";
			case LineStyle5.Hair:
				return "";
			case LineStyle5.MediumDashed:
				return "";
			case LineStyle5.MediumDashDot:
				return "";
			case LineStyle5.MediumDashDotDot:
				return "";
			}
			throw new CriteriaException(StatusCode.InvalidValue, "type");
		}
        #endregion
	}
