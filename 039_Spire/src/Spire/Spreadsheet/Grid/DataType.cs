/*
 * Column value types; the numeric, Boolean and DateTime kinds also have Nullable forms, while
 * String and Enum do not.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	public enum DataType
	{
		Int16,
		Int32,
		Int64,
		Double,
		Decimal,
		Float,
		String,
		Boolean,
		DateTime,
		NullableInt16,
		NullableInt32,
		NullableInt64,
		NullableDouble,
		NullableDecimal,
		NullableFloat,
		NullableBoolean,
		NullableDateTime,
		Enum
	}
}
