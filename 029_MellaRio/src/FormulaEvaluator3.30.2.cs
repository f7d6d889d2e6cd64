/*
 * Evaluates a group of spreadsheet function calls from a parsed node. Each method evaluates the
 * node's children with EvaluateArgument and returns the first ErrorValue3 it meets unchanged. It
 * converts the remaining values to numbers or text and hands them to a calculation routine in
 * StatisticalDistributions, NumericFunctions2, DayCountCalculator or FunctionLibrary. Methods that
 * serve several functions choose the routine by comparing node.Label() with strings built by
 * CellsColor.b, and return null when the label is null or matches nothing. The workbook's 1904
 * date setting is read from Context2 wherever a helper or a date conversion needs it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Flattens every argument into one list of numbers through CollectNumbers, passing the four
	/// option flags through untouched. It then maps the label to a case number and computes that
	/// case's statistic over the whole array.
	/// </summary>
	private object EvaluateArrayFunction(SpreadsheetNode node, EvaluationContext2 context, Boolean option1, Boolean option2, Boolean option3, Boolean option4)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		Int32 i = 0;
		Object test;
		while (i < node.Children().Count)
		{
			test = this.EvaluateArgument((SpreadsheetNode)node.Children()[i], context);
			// The collector's return value replaces test, so an error reported while collecting
			// stops the loop before later arguments are evaluated.
			test = ValueConverter.CollectNumbers(arrayList, test, context, option1, option2, option3, option4, this.Context2.GetWorkbook().IsDate1904(), false);
			if (test is ErrorValue3)
			{
				return test;
			}
			i++;
		}
		// The cast below requires every element CollectNumbers added to be a boxed Double.
		Double[] array = new System.Double[arrayList.Count];
		Int32 j = 0;
		while (j < arrayList.Count)
		{
			array[j] = (Double)arrayList[j];
			j++;
		}
		String text = node.Label();
		if (text == null)
		{
			return null;
		}
		// The label table is static and built lazily on the first call, then reused by every later
		// call. It maps each label's text to a case number from 0 to 12.
		if (ColorIndexTable.FunctionIndexes == null)
		{
			Dictionary<String, Int32> dictionary = new Dictionary<String, Int32>(13);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 0);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 1);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 2);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 3);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 4);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 5);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 6);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 7);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 8);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 9);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 10);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 11);
			dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), 12);
			ColorIndexTable.FunctionIndexes = dictionary;
		}
		Int32 value;
		// An unknown label yields null, the same result as a missing label.
		if (!ColorIndexTable.FunctionIndexes.TryGetValue(text, out value))
		{
			return null;
		}
		switch (value)
		{
			case 0:
			{
				return StatisticalDistributions.MeanAbsoluteDeviation(array);
			}
			case 1:
			{
				return StatisticalDistributions.SumOfSquaredDeviations(array);
			}
			case 2:
			{
				return StatisticalDistributions.HarmonicMean(array);
			}
			case 3:
			{
				return StatisticalDistributions.Skewness(array);
			}
			case 4:
			{
				// The Int32 cast truncates toward zero, so 2.9 becomes 2 and -1.5 becomes -1
				// before the multinomial coefficient is computed.
				Int32[] array2 = new System.Int32[array.Length];
				for (Int32 k = 0; k < array2.Length; k++)
				{
					array2[k] = (Int32)array[k];
				}
				return NumericFunctions2.MultinomialCoefficient(array2);
			}
			case 5:
			{
				return StatisticalDistributions.SampleSkewness(array);
			}
			case 6:
			{
				return StatisticalDistributions.SampleStandardDeviation(array);
			}
			case 7:
			{
				return StatisticalDistributions.PopulationStandardDeviation(array);
			}
			case 8:
			{
				return NumericFunctions2.SumOfSquares(array);
			}
			// Two labels share each routine here: cases 9 and 10 give the sample variance, and
			// cases 11 and 12 give the population variance.
			case 9:
			case 10:
			{
				return StatisticalDistributions.SampleVariance(array);
			}
			case 11:
			case 12:
			{
				return StatisticalDistributions.PopulationVariance(array);
			}
		}
		return null;
	}

	/// <summary>
	/// Always reads the first five children, so the node needs at least five, and a blank one
	/// counts as 0. An optional sixth argument, read through EvaluateOptionalNumber, defaults to
	/// 2.0. An optional seventh argument, converted to Boolean, defaults to false.
	/// </summary>
	private object EvaluateFivePlusFunction(SpreadsheetNode node, EvaluationContext2 context)
	{
		Double[] array = new Double[5];
		Int32 i = 0;
		Object test;
		while (i < 5)
		{
			test = this.EvaluateArgument((SpreadsheetNode)node.Children()[i], context);
			if (test == null)
			{
				array[i] = 0.0;
			}
			else
			{
				if (test is ErrorValue3)
				{
					return test;
				}
				test = ValueConverter.ToNumber(this.Context2, test, false);
				if (test is ErrorValue3)
				{
					return test;
				}
				array[i] = (Double)test;
			}
			i++;
		}
		Double value = 2.0;
		if (node.Children().Count > 5)
		{
			test = this.EvaluateOptionalNumber((SpreadsheetNode)node.Children()[5], context);
			if (test is ErrorValue3)
			{
				return test;
			}
			// The cast assumes EvaluateOptionalNumber returns a boxed Double whenever the result
			// is not an error.
			value = (Double)test;
		}
		Boolean flag = false;
		if (node.Children().Count > 6)
		{
			test = this.EvaluateArgument((SpreadsheetNode)node.Children()[6], context);
			test = ValueConverter.ToBoolean(test, this.Context2.GetWorkbook().IsDate1904());
			if (test is ErrorValue3)
			{
				return test;
			}
			flag = (Boolean)test;
		}
		return DayCountCalculator.ComputeRateAdjustedYield(array[0], array[1], array[2], array[3], array[4], value, flag);
	}

	/// <summary>
	/// The array is sized to the child count, but positions 0 to 3 are read unconditionally, so at
	/// least four children are required.
	/// </summary>
	private object EvaluateFourValueFunction(SpreadsheetNode node, EvaluationContext2 context)
	{
		Double[] array = new System.Double[node.Children().Count];
		Int32 i = 0;
		while (i < node.Children().Count)
		{
			Object test = this.EvaluateArgument((SpreadsheetNode)node.Children()[i], context);
			if (test == null)
			{
				array[i] = 0.0;
				// A blank fifth argument becomes 12 instead of 0, matching the default used at the
				// call below when no fifth argument is given. For example, four arguments and five
				// arguments with the last blank both pass 12.
				if (i == 4)
				{
					array[i] = 12.0;
				}
			}
			else
			{
				if (test is ErrorValue3)
				{
					return test;
				}
				test = ValueConverter.ToNumber(this.Context2, test, false);
				if (test is ErrorValue3)
				{
					return test;
				}
				array[i] = (Double)test;
			}
			i++;
		}
		return DayCountCalculator.ComputePeriodicValue(array[0], array[1], array[2], array[3], (array.Length <= 4) ? 12.0 : array[4]);
	}

	/// <summary>
	/// Converts two numbers, with blanks counting as 0, and then reads optional text. The num value
	/// 2 is used only to build the default text through CellsColor.b.
	/// </summary>
	private object EvaluateTwoArgFunction(SpreadsheetNode node, EvaluationContext2 context)
	{
		Int32 num = 2;
		Double[] array = new System.Double[2];
		for (Int32 i = 0; i < 2; i++)
		{
			Object test = this.EvaluateArgument((SpreadsheetNode)node.Children()[i], context);
			if (test == null)
			{
				array[i] = 0.0;
				continue;
			}
			if (test is ErrorValue3)
			{
				return test;
			}
			test = ValueConverter.ToNumber(this.Context2, test, false);
			if (test is ErrorValue3)
			{
				return test;
			}
			array[i] = (Double)test;
		}
		System.String text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
		if (node.Children().Count > 2)
		{
			Object test = this.EvaluateArgument((SpreadsheetNode)node.Children()[2], context);
			if (test != null)
			{
				if (test is ErrorValue3)
				{
					return test;
				}
				// Any non-error value is turned into text with ToString, so a number given here is
				// passed on as its string form.
				text = test.ToString();
			}
		}
		return FunctionLibrary.Complex(array[0], array[1], text);
	}

	/// <summary>
	/// Takes three required arguments: the first is converted to a number, and the second and third
	/// are used as their ToString text.
	/// </summary>
	private object EvaluateStringFunction(SpreadsheetNode node, EvaluationContext2 context)
	{
		System.Double num;
		System.String b;
		System.String a;
		Object test2 = this.EvaluateArgument((SpreadsheetNode)node.Children()[0], context);
		test2 = ValueConverter.ToNumber(this.Context2, test2, false);
		if (test2 is ErrorValue3)
		{
			return test2;
		}
		num = (Double)test2;
		test2 = this.EvaluateArgument((SpreadsheetNode)node.Children()[1], context);
		if (test2 is ErrorValue3)
		{
			return test2;
		}
		b = test2.ToString();
		test2 = this.EvaluateArgument((SpreadsheetNode)node.Children()[2], context);
		if (test2 is ErrorValue3)
		{
			return test2;
		}
		a = test2.ToString();
		return FunctionLibrary.ConvertUnits(num, b, a);
	}

	/// <summary>
	/// Converts every argument to a number. A blank one becomes 0, except that one position chosen
	/// by the label, index 4 or index 3, becomes 1000.
	/// </summary>
	private object EvaluateSevenArgFunction(SpreadsheetNode node, EvaluationContext2 context)
	{
		System.Double[] array = new System.Double[node.Children().Count];
		Int32 i = 0;
		while (i < node.Children().Count)
		{
			Object test = this.EvaluateArgument((SpreadsheetNode)node.Children()[i], context);
			if (test == null)
			{
				array[i] = 0.0;
				String label = node.Label();
				if (label != null)
				{
					if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
					{
						if (i == 4)
						{
							array[i] = 1000.0;
						}
					}
					else if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
					{
						if (i == 3)
						{
							array[i] = 1000.0;
						}
					}
				}
			}
			else
			{
				if (test is ErrorValue3)
				{
					return test;
				}
				test = ValueConverter.ToNumber(this.Context2, test, false);
				if (test is ErrorValue3)
				{
					return test;
				}
				array[i] = (Double)test;
			}
			i++;
		}
		String text2 = node.Label();
		if (text2 == null)
		{
			return null;
		}
		if (text2 == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
		{
			// Needs at least six arguments. Indexes 0 to 2 become DateTime values using the 1904
			// flag, index 5 is truncated to Int32, and a missing seventh argument becomes 0.
			return DayCountCalculator.PriceWithScheduleDates(DateConverter.ToDateTime(array[0], this.Context2.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(array[1], this.Context2.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(array[2], this.Context2.GetWorkbook().IsDate1904()), array[3], array[4], (Int32)array[5], (Int32)((array.Length > 6) ? array[6] : 0.0));
		}
		if (text2 == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
		{
			// Needs at least three arguments. Indexes 0 and 1 become dates, a missing index 3
			// defaults to 1000, and a missing index 4 defaults to 0.
			return DayCountCalculator.FutureValueAtRate(DateConverter.ToDateTime(array[0], this.Context2.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(array[1], this.Context2.GetWorkbook().IsDate1904()), array[2], (array.Length > 3) ? array[3] : 1000.0, (array.Length > 4) ? ((Int32)array[4]) : 0);
		}
		return null;
	}

	/// <summary>
	/// Reads at most maxCount leading arguments and skips blank ones. For example, maxCount 3 with
	/// five children reads only children 0 to 2. Text from the rest is gathered through
	/// CollectText.
	/// </summary>
	private object EvaluateStringArrayFunction(SpreadsheetNode node, EvaluationContext2 context, Int32 maxCount)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (Int32 i = 0; i < maxCount && i < node.Children().Count; i++)
		{
			Object test = this.EvaluateArgument((SpreadsheetNode)node.Children()[i], context);
			if (test == null)
			{
				continue;
			}
			if (test is ErrorValue3)
			{
				return test;
			}
			ValueConverter.CollectText(arrayList, test);
		}
		// The cast requires CollectText to have added only strings to the list.
		System.String[] array = new System.String[arrayList.Count];
		for (Int32 j = 0; j < array.Length; j++)
		{
			array[j] = (System.String)arrayList[j];
		}
		String text = node.Label();
		if (text == null)
		{
			return null;
		}
		if (text == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14))
		{
			return FunctionLibrary.ComplexOperation(array);
		}
		if (text == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14))
		{
			return FunctionLibrary.ComplexOperationAlternate(array);
		}
		return null;
	}

	/// <summary>
	/// Returns the first argument when it is a string or an error; any other value, including null
	/// and numbers, becomes an empty string. The node must have at least one child.
	/// </summary>
	private object EvaluateFirstArgument2(SpreadsheetNode node, EvaluationContext2 context)
	{
		Object test = this.EvaluateArgument((SpreadsheetNode)node.Children()[0], context);
		if (test != null)
		{
			if (test is ErrorValue3)
			{
				return test;
			}
			if (test is System.String)
			{
				return test;
			}
		}
		return "";
	}
}
