internal partial class FormulaEvaluator7
{
	/// <summary>
	/// The first child is a key value and the remaining children are read as range/criterion pairs.
	/// The pair count is (children - 1) / 2, so a trailing unpaired child is ignored: with 6
	/// children, pairs are children 1–2 and 3–4, and child 5 is dropped. An error in the key is
	/// returned before any pair is resolved.
	/// </summary>
	private object EvaluatePairedArguments(DocumentNode node, Cell cell)
	{
		object keyValue = ResolveValue((DocumentNode)node.Children()[0], cell);
		if (keyValue is ErrorValue2)
		{
			return keyValue;
		}
		int offset = 1;
		int pairCount = (node.Children().Count - 1) / 2;
		// These three arrays run in parallel: index i holds the range, operator and operand of
		// pair i, in the order AggregateArguments receives them.
		object[] ranges = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int i = 0; i < pairCount; i++)
		{
			ranges[i] = ResolveValue((DocumentNode)node.Children()[i * 2 + offset], cell);
			object value = ResolveValue((DocumentNode)node.Children()[i * 2 + offset + 1], cell);
			// Null or array criteria are turned into a string first, so they can go through the
			// same operator-splitting path as typed text.
			if (value == null || value is System.Array)
			{
				value = FormulaHelper.ToStringValue(value);
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			if (value is string)
			{
				string text = (string)value;
				// SplitCriteria returns the operator text in slot 0 and the operand in slot 1.
				// Non-string criteria skip it and get an empty operator with the raw value as
				// operand.
				object[] parts = CriteriaEvaluator.SplitCriteria(text);
				operators[i] = (string)parts[0];
				criteria[i] = parts[1];
			}
			else
			{
				operators[i] = "";
				criteria[i] = value;
			}
		}
		return FormulaEvaluator6.AggregateArguments(this, Context.Sheets(), cell, keyValue, ranges, operators, criteria, 0, true);
	}

	/// <summary>
	/// Exactly two children are required: a key and one criterion. Any other count, or no children,
	/// throws CriteriaException with the sheet name and cell address.
	/// </summary>
	private object EvaluateLookupArguments(DocumentNode node, Cell cell)
	{
		if (node.Children() == null || node.Children().Count != 2)
		{
			throw new CriteriaException(StatusCode.xw_invalid_parameter_count, string.Concat("", cell.Context().Worksheet().Name(), "", cell.Address()));
		}
		string[] operators = new string[1];
		object[] criteria = new object[1];
		object keyValue = ResolveValue((DocumentNode)node.Children()[0], cell);
		object value = ResolveValue((DocumentNode)node.Children()[1], cell);
		// A null criterion becomes the number 0, so it takes the non-string branch with an empty
		// operator.
		if (value == null)
		{
			value = 0;
		}
		if (!(value is string))
		{
			operators[0] = "";
			criteria[0] = value;
		}
		else
		{
			string text = (string)value;
			object[] parts = CriteriaEvaluator.SplitCriteria(text);
			operators[0] = (string)parts[0];
			criteria[0] = parts[1];
		}
		// The key value is passed both as the key and as the only range. The mode argument here is
		// 2 and the last flag is false, unlike the paired variants.
		return FormulaEvaluator6.AggregateArguments(this, Context.Sheets(), cell, keyValue, new object[1] { keyValue }, operators, criteria, 2, false);
	}

	/// <summary>
	/// Every child belongs to a range/criterion pair with no leading key, so the pair count is
	/// children / 2. For example, 5 children give 2 pairs and child 4 is ignored. Unlike
	/// EvaluatePairedArguments, every criterion is forced to a string before it is split.
	/// </summary>
	private object EvaluateRepeatedPairs(DocumentNode node, Cell cell)
	{
		int offset = 0;
		int pairCount = node.Children().Count / 2;
		object[] ranges = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int i = 0; i < pairCount; i++)
		{
			ranges[i] = ResolveValue((DocumentNode)node.Children()[i * 2 + offset], cell);
			object value = FormulaHelper.ToStringValue(ResolveValue((DocumentNode)node.Children()[i * 2 + offset + 1], cell));
			if (value is ErrorValue2)
			{
				return value;
			}
			// This cast relies on ToStringValue giving a string for any non-error input, since
			// errors have already returned.
			string text = (string)value;
			object[] parts = CriteriaEvaluator.SplitCriteria(text);
			operators[i] = (string)parts[0];
			criteria[i] = parts[1];
		}
		// The first pair's range also serves as the key argument.
		return FormulaEvaluator6.AggregateArguments(this, Context.Sheets(), cell, ranges[0], ranges, operators, criteria, 2, true);
	}

	/// <summary>
	/// This uses the same key-plus-pairs layout as EvaluatePairedArguments, but every criterion is
	/// stringified without a type check, and mode 1 is passed to AggregateArguments.
	/// </summary>
	private object EvaluatePairsWithDefault(DocumentNode node, Cell cell)
	{
		object keyValue = ResolveValue((DocumentNode)node.Children()[0], cell);
		if (keyValue is ErrorValue2)
		{
			return keyValue;
		}
		int offset = 1;
		int pairCount = (node.Children().Count - 1) / 2;
		object[] ranges = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int i = 0; i < pairCount; i++)
		{
			ranges[i] = ResolveValue((DocumentNode)node.Children()[i * 2 + offset], cell);
			object value = FormulaHelper.ToStringValue(ResolveValue((DocumentNode)node.Children()[i * 2 + offset + 1], cell));
			if (value is ErrorValue2)
			{
				return value;
			}
			string text = (string)value;
			object[] parts = CriteriaEvaluator.SplitCriteria(text);
			operators[i] = (string)parts[0];
			criteria[i] = parts[1];
		}
		return FormulaEvaluator6.AggregateArguments(this, Context.Sheets(), cell, keyValue, ranges, operators, criteria, 1, true);
	}

	/// <summary>
	/// This takes exactly one argument. Null yields true and an error passes through unchanged. A
	/// scalar is converted by ApproximateMath.ConvertToBoolean, and an array is handed whole to
	/// JaggedArrayMath.ApplyUnaryJagged.
	/// </summary>
	private object EvaluateTypeChecked(DocumentNode node, Cell cell)
	{
		if (node.Children() == null || node.Children().Count != 1)
		{
			throw new CriteriaException(StatusCode.xw_invalid_parameter_count, string.Concat("", cell.Context().Worksheet().Name(), "", cell.Address()));
		}
		object value = ResolveValue((DocumentNode)node.Children()[0], cell);
		if (value == null)
		{
			return true;
		}
		if (value is ErrorValue2)
		{
			return value;
		}
		if (!(value is System.Array))
		{
			return ApproximateMath.ConvertToBoolean(Context, value);
		}
		return JaggedArrayMath.ApplyUnaryJagged(Context, value);
	}

	/// <summary>
	/// Each argument is parsed with the document's 1904-date setting. Any non-double result, such
	/// as an error, is returned as the function's value. Arguments are checked in order, so an
	/// out-of-range probability returns Num before the later arguments are even resolved.
	/// </summary>
	private object EvaluateThreeNumericArguments(DocumentNode node, Cell cell)
	{
		object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double probability = (double)value;
		// The probability must lie in the closed range [0, 1]. The deviation is only rejected when
		// negative, so zero reaches ScaledNormalQuantile.
		if (probability < 0.0 || probability > 1.0)
		{
			return ErrorValue2.Num;
		}
		value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double deviation = (double)value;
		if (deviation < 0.0)
		{
			return ErrorValue2.Num;
		}
		return StatisticsFunctions.ScaledNormalQuantile(probability, mean, deviation);
	}

	/// <summary>
	/// This takes three numeric arguments: a non-negative count, a strictly positive mean, and a
	/// flag that any nonzero number turns on.
	/// </summary>
	private object EvaluateNumericComparison(DocumentNode node, Cell cell)
	{
		object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double count = (double)value;
		if (count < 0.0)
		{
			return ErrorValue2.Num;
		}
		value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		if (mean <= 0.0)
		{
			return ErrorValue2.Num;
		}
		value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		bool cumulative = (double)value != 0.0;
		// The count is truncated toward zero by the int cast, so 2.7 is passed as 2.
		return MathFunctions.ExponentialWeight((int)count, mean, cumulative);
	}

	/// <summary>
	/// This takes four arguments in order: x, mean, a non-negative deviation and a cumulative flag.
	/// Only the deviation has a range check, and any nonzero fourth value means cumulative.
	/// </summary>
	private object EvaluateRateArguments(DocumentNode node, Cell cell)
	{
		object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double x = (double)value;
		value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double deviation = (double)value;
		if (deviation < 0.0)
		{
			return ErrorValue2.Num;
		}
		value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		bool cumulative = (double)value != 0.0;
		return StatisticsFunctions.NormalDistribution(x, mean, deviation, cumulative);
	}

	/// <summary>
	/// A single number is parsed and passed to NormalCdf. Non-double parse results are returned
	/// unchanged.
	/// </summary>
	private object EvaluateSingleNumber(DocumentNode node, Cell cell)
	{
		object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return StatisticsFunctions.NormalCdf(number);
	}

	/// <summary>
	/// This follows the same pattern as EvaluateSingleNumber, but the parsed number goes to
	/// NormalQuantile.
	/// </summary>
	private object EvaluateSingleNumberAlternate(DocumentNode node, Cell cell)
	{
		object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return StatisticsFunctions.NormalQuantile(number);
	}

	/// <summary>
	/// The first child is the rate. Each later value that counts is divided by (1 + rate) raised to
	/// its 1-based position among the values that counted. For example, rate 0.1 with values 110
	/// and 121 gives 110/1.1 + 121/1.21 = 200.
	/// </summary>
	private object EvaluateDiscountedSum(DocumentNode node, Cell cell)
	{
		double total = 0.0;
		object value = ResolveValue((DocumentNode)node.Children()[0], cell);
		value = FormulaHelper.ParseNumericText(value, Context.Document().IsDate1904());
		if (value is ErrorValue2)
		{
			return value;
		}
		double rate = (double)value;
		// A rate of -1 or lower makes 1 + rate fall below double.Epsilon, and the result is Div0.
		if (rate + 1.0 < double.Epsilon)
		{
			return ErrorValue2.Div0;
		}
		// The exponent only advances when a value is added, so skipped nulls and ignored types do
		// not shift the discount period of later values.
		int exponent = 1;
		for (int i = 1; i < node.Children().Count; i++)
		{
			DocumentNode child = (DocumentNode)node.Children()[i];
			value = ResolveValue(child, cell);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			double amount;
			switch (System.Type.GetTypeCode(value.GetType()))
			{
			case System.TypeCode.Object:
				// Arrays are walked as an array of row arrays. Inside them only doubles and
				// DateTimes are counted; other item types are silently skipped, but an error item
				// is returned.
				if (value is System.Array)
				{
					System.Array rows = (System.Array)value;
					for (int j = 0; j < rows.Length; j++)
					{
						System.Array row = (System.Array)rows.GetValue(j);
						for (int k = 0; k < row.Length; k++)
						{
							object item = row.GetValue(k);
							if (item == null)
							{
								continue;
							}
							if (item is ErrorValue2)
							{
								return item;
							}
							switch (System.Type.GetTypeCode(item.GetType()))
							{
							case System.TypeCode.Double:
								amount = (double)item;
								total += amount / System.Math.Pow(1.0 + rate, exponent);
								exponent++;
								break;
							case System.TypeCode.DateTime:
								// Dates are discounted as their serial numbers under the
								// document's 1900 or 1904 date system.
								amount = FormatDetector.ToSerialDate((System.DateTime)item, Context.Document().IsDate1904());
								total += amount / System.Math.Pow(1.0 + rate, exponent);
								exponent++;
								break;
							}
						}
					}
				}
				break;
			// A boolean passed directly as an argument counts as 1 or 0. Booleans inside arrays do
			// not count.
			case System.TypeCode.Boolean:
				amount = ((bool)value) ? 1.0 : 0.0;
				total += amount / System.Math.Pow(1.0 + rate, exponent);
				exponent++;
				break;
			case System.TypeCode.Double:
				amount = (double)value;
				total += amount / System.Math.Pow(1.0 + rate, exponent);
				exponent++;
				break;
			case System.TypeCode.DateTime:
				amount = FormatDetector.ToSerialDate((System.DateTime)value, Context.Document().IsDate1904());
				total += amount / System.Math.Pow(1.0 + rate, exponent);
				exponent++;
				break;
			// A direct string must pass IsNumericCandidate and double.Parse, which uses the
			// current culture. If either fails, the result is Value. Any type code not listed here
			// is ignored without advancing the exponent.
			case System.TypeCode.String:
				if (!SpreadsheetUtilities.IsNumericCandidate((string)value))
				{
					return ErrorValue2.Value;
				}
				try
				{
					amount = double.Parse((string)value);
					total += amount / System.Math.Pow(1.0 + rate, exponent);
					exponent++;
				}
				catch
				{
					return ErrorValue2.Value;
				}
				break;
			}
		}
		return total;
	}

	/// <summary>
	/// Arguments fill five positional slots. A missing, null or non-numeric non-string argument
	/// leaves its slot at 0, while a string argument makes the result Value. The slots go to
	/// PresentValue in argument order.
	/// </summary>
	private object EvaluateFivePointSeries(DocumentNode node, Cell cell)
	{
		double[] values = new double[5];
		for (int i = 0; i < node.Children().Count; i++)
		{
			DocumentNode child = (DocumentNode)node.Children()[i];
			object value = ResolveValue(child, cell);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			if (System.Type.GetTypeCode(value.GetType()) != System.TypeCode.Double)
			{
				if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.String)
				{
					return ErrorValue2.Value;
				}
				continue;
			}
			// The slot index matches the argument's position, so a skipped argument keeps the 0
			// default rather than shifting later values down.
			values[i] = (double)value;
		}
		return FinancialFunctions.PresentValue(values[0], values[1], values[2], values[3], values[4]);
	}

	/// <summary>
	/// This fills slots the same way as EvaluateFivePointSeries, then computes Payment from them.
	/// </summary>
	private object EvaluateFivePointSeriesAlternate(DocumentNode node, Cell cell)
	{
		double[] values = new double[5];
		for (int i = 0; i < node.Children().Count; i++)
		{
			DocumentNode child = (DocumentNode)node.Children()[i];
			object value = ResolveValue(child, cell);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			if (System.Type.GetTypeCode(value.GetType()) != System.TypeCode.Double)
			{
				if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.String)
				{
					return ErrorValue2.Value;
				}
				continue;
			}
			values[i] = (double)value;
		}
		// When both of the first two slots are zero, including when they were omitted, the result
		// is Div0 and Payment is not called.
		if (values[0] == 0.0 && values[1] == 0.0)
		{
			return ErrorValue2.Div0;
		}
		return FinancialFunctions.Payment(values[0], values[1], values[2], values[3], values[4]);
	}
}
