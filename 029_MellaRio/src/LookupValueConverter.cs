/*
 * Sends a value to the first section whose filter accepts it, with an optional default as
 * fallback. Numbers and dates are checked as numbers, and known string tokens bypass the sections.
 * Other types use the filters' typed check, and when nothing matches the result is empty text.
 * Accept passes a palette on to every section and to the default.
 */
using System;

#region class LookupValueConverter

/// <summary>
/// Chooses the format section whose condition matches a value.
/// </summary>
internal class LookupValueConverter : FormatParserBase
{
	/// <summary>
	/// This array and m_filters are read in parallel by index; the loops bound on m_items.Length,
	/// so m_filters needs at least that many entries.
	/// </summary>
	private ExpressionEvaluator[] m_items;
	private ValueFilter[] m_filters;
	private ExpressionEvaluator m_default;

	internal LookupValueConverter(ColorParser iParser, ExpressionEvaluator[] arrItems, ValueFilter[] arrFilters, ExpressionEvaluator defaultItem)
		: base(iParser, "")
	{
		m_items = arrItems;
		m_filters = arrFilters;
		m_default = defaultItem;
	}

	/// <summary>
	/// Sections arrive already built through the constructor, so there is nothing to parse.
	/// </summary>
	protected override void Parse(char[] arrChars, int iStart, int iEnd)
	{
	}

	internal ValueFilter[] GetFilters()
	{
		return m_filters;
	}

	internal ExpressionEvaluator[] GetItems()
	{
		return m_items;
	}

	internal ExpressionEvaluator GetDefault()
	{
		return m_default;
	}

	/// <summary>
	/// Zero and converters with fewer than two sections return the value unchanged. Positive values
	/// use section 0 and negative values section 1, and only number, percent and scientific
	/// sections rescale.
	/// </summary>
	internal double TransformValue(double dValue)
	{
		if (dValue == 0d)
			return 0d;
		if (m_items.Length < 2)
			return dValue;

		ExpressionEvaluator item = dValue > 0d ? m_items[0] : m_items[1];
		switch (item.GetKind())
		{
			case ValueKind6.Number:
			case ValueKind6.Percent:
			case ValueKind6.Scientific:
				return ((ScaledNumberParser)item).TransformScaled(dValue);
			default:
				return dValue;
		}
	}

	public override MarkedTextBuffer FormatValue(FormatContext context, TypeCode typeCode, object value)
	{
		if (typeCode == TypeCode.Int32)
			return FormatNumber(context, (double)(int)value);

		switch (typeCode)
		{
			case TypeCode.Double:
				return FormatNumber(context, (double)value);
			case TypeCode.DateTime:
				return FormatDateValue(context, (DateTime)value);
			case TypeCode.String:
				// A known token is written verbatim as text into Output without consulting any
				// section.
				if (ExcelDateConverter.IsKnownToken((string)value))
				{
					Output.Reset();
					Output.SetKindAndText(ValueKind6.Text, value.ToString());
					return Output;
				}
				break;
		}

		ExpressionEvaluator item = SelectItem(context, typeCode, value);
		if (item == null)
			return FormatEmpty();

		if (m_items.Length == 3 && m_default != null && item.GetKind() == ValueKind6.Text)
			return ((MessageTemplate)item).WriteTypedValue(context, typeCode, value, true);

		return item.FormatValue(context, typeCode, value);
	}

	/// <summary>
	/// Filters are tried in order and the first acceptance wins, so earlier sections take
	/// precedence.
	/// </summary>
	internal ExpressionEvaluator SelectItem(FormatContext context, double dValue)
	{
		for (int i = 0; i < m_items.Length; i++)
		{
			if (m_filters[i].etj(dValue))
				return m_items[i];
		}
		return m_default;
	}

	internal ExpressionEvaluator SelectItem(FormatContext context, DateTime date)
	{
		// The date is tested by its serial number, the same way a number is.
		double dSerial = base.ToSerialNumber(date);
		for (int i = 0; i < m_items.Length; i++)
		{
			if (m_filters[i].etj(dSerial))
				return m_items[i];
		}
		return m_default;
	}

	internal ExpressionEvaluator SelectItem(FormatContext context, TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
			case TypeCode.Boolean:
			case TypeCode.String:
				// Boolean and string values go to the default when one exists; otherwise they fall
				// through to the typed filter loop below.
				if (m_default != null)
					return m_default;
				break;
			case TypeCode.Int32:
				return SelectItem(context, (double)(int)value);
			case TypeCode.Double:
				return SelectItem(context, (double)value);
			case TypeCode.DateTime:
				return SelectItem(context, (DateTime)value);
		}

		for (int i = 0; i < m_items.Length; i++)
		{
			if (m_filters[i].etj(typeCode, value, Context.Palette.mlk()))
				return m_items[i];
		}
		return m_default;
	}

	private MarkedTextBuffer FormatWith(ExpressionEvaluator item, FormatContext context, TypeCode typeCode, object value)
	{
		// Text sections are written through WriteTypedValue with true; every other kind formats
		// itself.
		if (item.GetKind() == ValueKind6.Text)
			return ((MessageTemplate)item).WriteTypedValue(context, typeCode, value, true);
		return item.FormatValue(context, typeCode, value);
	}

	private MarkedTextBuffer FormatDateValue(FormatContext context, DateTime date)
	{
		double dSerial = base.ToSerialNumber(date);
		ExpressionEvaluator item = SelectItem(context, dSerial);
		if (item == null)
			return FormatEmpty();
		// A non-date section receives the serial number as a Double instead of the DateTime.
		if (item.GetKind() != ValueKind6.DateTime)
			return FormatWith(item, context, TypeCode.Double, dSerial);
		return ((FormatterBase2)item).FormatDate(context, date, dSerial, true);
	}

	private MarkedTextBuffer FormatNumber(FormatContext context, double dValue)
	{
		for (int i = 0; i < m_items.Length; i++)
		{
			if (m_filters[i].etj(dValue))
				return FormatWith(m_items[i], context, TypeCode.Double, dValue < 0d ? -dValue : dValue);
		}

		if (m_default == null)
			return FormatEmpty();
		return FormatWith(m_default, context, TypeCode.Double, dValue);
	}

	private MarkedTextBuffer FormatEmpty()
	{
		// The same Output object is reset and returned, as on the token path in FormatValue.
		Output.Reset();
		Output.SetKindAndText(ValueKind6.Text, "");
		return Output;
	}

	public override ValueKind6 Kind
	{
		get { return ValueKind6.Conditional; }
	}

	public override void Accept(ColorPalette palette)
	{
		foreach (ExpressionEvaluator item in m_items)
			item.Accept(palette);

		if (m_default != null)
			m_default.Accept(palette);
	}
}

#endregion class LookupValueConverter
