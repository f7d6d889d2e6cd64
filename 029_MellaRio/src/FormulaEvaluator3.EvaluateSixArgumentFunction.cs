/*
 * Evaluates several spreadsheet functions from a formula node by evaluating each child argument
 * with EvaluateToken against the current cell. Most methods turn arguments into numbers with
 * FormulaHelper.ParseNumericText and return any non-double result straight away, so the first bad
 * argument read decides the outcome. Checked values then go to FinancialFunctions, RegressionMath
 * or MathFunctions, while the product and rank are computed here.
 */
using System;
using System.Collections;

partial class FormulaEvaluator3
{
	/// <summary>
	/// Takes four required and two optional arguments. The range check on the second argument runs
	/// before the fourth is evaluated, so an error in the fourth argument is not reported when the
	/// range check fails. The fifth argument defaults to 0, and the flag is reduced to 0 or 1; for
	/// example, 2 becomes 1.
	/// </summary>
	private object EvaluateSixArgumentFunction(DocumentNode node, Cell cell)
	{
		int count = node.Children().Count;
		object value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().xip());
		if (!(value is double))
			return value;
		double first = (double)value;
		value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().xip());
		if (!(value is double))
			return value;
		double second = (double)value;
		value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().xip());
		if (!(value is double))
			return value;
		double third = (double)value;
		// The second argument must lie in 1..third; for example, second=5 with third=3 gives
		// Number.
		if (second < 1 || second > third)
			return ErrorValue2.Number;
		value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().xip());
		if (!(value is double))
			return value;
		double fourth = (double)value;
		double fifth = 0;
		double flag = 0;
		if (count > 4)
		{
			value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[4], cell), Context.Document().xip());
			if (!(value is double))
				return value;
			fifth = (double)value;
			if (count > 5)
			{
				value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[5], cell), Context.Document().xip());
				if (!(value is double))
					return value;
				flag = (double)value;
				if (flag != 0)
					flag = 1;
			}
		}
		return FinancialFunctions.PrincipalPayment(first, second, third, fourth, fifth, flag);
	}

	/// <summary>
	/// Multiplies every numeric value found in the arguments, including values inside arrays. Null
	/// values are skipped, and the first error value is returned. A zero returns 0 at once, so
	/// later arguments, including any errors in them, are never evaluated.
	/// </summary>
	private object EvaluateProduct2(DocumentNode node, Cell cell)
	{
		double product = 1;
		bool isEmpty = true;
		for (int index = 0; index < node.Children().Count; index++)
		{
			DocumentNode argument = (DocumentNode)node.Children()[index];
			object value = EvaluateToken(argument, cell);
			if (value == null)
				continue;
			if (value is ErrorValue2)
				return value;
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Object)
			{
				// Non-array objects are ignored. Arrays are read as jagged rows, each cast to
				// Array.
				if (!(value is Array))
					continue;
				Array rows = (Array)value;
				for (int row = 0; row < rows.Length; row++)
				{
					Array columns = (Array)rows.GetValue(row);
					for (int column = 0; column < columns.Length; column++)
					{
						value = columns.GetValue(column);
						if (value == null)
							continue;
						if (value is ErrorValue2)
							return value;
						double item;
						switch (Type.GetTypeCode(value.GetType()))
						{
							case TypeCode.Double:
								item = (double)value;
								break;
							case TypeCode.DateTime:
								item = FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
								break;
							default:
								continue;
						}
						// For example, the values 2, 0 and an error give 0 and not the error.
						if (item == 0)
							return 0;
						product *= item;
						isEmpty = false;
					}
				}
				continue;
			}
			double number;
			switch (typeCode)
			{
				case TypeCode.Double:
					number = (double)value;
					break;
				case TypeCode.DateTime:
					number = FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
					break;
				case TypeCode.String:
					// Strings only count when the argument node's first payload byte is 23. A
					// string failing IsNumericCandidate gives Value. A parse failure is swallowed,
					// so that string is ignored. A parsed zero makes the product 0 without
					// returning early.
					if (argument.Payload()[0] != 23)
						continue;
					if (!SpreadsheetUtilities.IsNumericCandidate((string)value))
						return ErrorValue2.Value;
					try
					{
						product *= double.Parse((string)value);
						isEmpty = false;
					}
					catch
					{
					}
					continue;
				default:
					continue;
			}
			if (number == 0)
				return 0;
			product *= number;
			isEmpty = false;
		}
		// With no numeric input at all the result is 0, not the empty product 1.
		if (isEmpty)
			return 0d;
		return product;
	}

	/// <summary>
	/// Both vectors must evaluate to non-null arrays of equal length. For example, lengths 3 and 4
	/// give NotAvailable. The result is the square of what ComputeLinearFit returns, and an error
	/// from it is passed through.
	/// </summary>
	private object EvaluateSumProduct(DocumentNode node, Cell cell)
	{
		DocumentNode firstNode = (DocumentNode)node.Children()[0];
		double[] first = EvaluateNumericVector(firstNode, cell);
		if (first == null)
			return null;
		DocumentNode secondNode = (DocumentNode)node.Children()[1];
		double[] second = EvaluateNumericVector(secondNode, cell);
		if (second == null)
			return null;
		if (first.Length != second.Length)
			return ErrorValue2.NotAvailable;
		object fit = RegressionMath.ComputeLinearFit(first, second);
		if (fit is ErrorValue2)
			return fit;
		return (double)fit * (double)fit;
	}

	private object EvaluateBinaryOperator2(DocumentNode node, Cell cell)
	{
		object left = EvaluateToken((DocumentNode)node.Children()[0], cell);
		object right = EvaluateToken((DocumentNode)node.Children()[1], cell);
		return MathFunctions.ReduceArguments(left, right, Context.Document());
	}

	/// <summary>
	/// Needs 2 or 3 arguments, otherwise it throws. The reference is checked before the number, so
	/// a bad reference wins with Number over a non-numeric number's Value.
	/// </summary>
	private object EvaluateRank(DocumentNode node, Cell cell)
	{
		if (node.Children() == null || (node.Children().Count != 2 && node.Children().Count != 3))
		{
			throw new CriteriaException(StatusCode.WrongArgumentCount, "XLS022791" + cell.Context().aect().jvp() + "XLS022791" + cell.Address());
		}
		DocumentNode numberNode = (DocumentNode)node.Children()[0];
		object number = EvaluateToken(numberNode, cell);
		DocumentNode referenceNode = (DocumentNode)node.Children()[1];
		object reference = EvaluateToken(referenceNode, cell);
		if (!(reference is object[][]))
			return ErrorValue2.Number;
		object[][] table = (object[][])reference;
		if (!(number is double))
			return ErrorValue2.Value;
		object[] firstRow = table[0];
		ArrayList values = new ArrayList();
		for (int row = 0; row < table.Length; row++)
		{
			// Every row is read up to the first row's width, and only double items are kept.
			for (int column = 0; column < firstRow.Length; column++)
			{
				object item = table[row][column];
				if (item is double)
					values.Add(item);
			}
		}
		values.Sort();
		double target = (double)number;
		for (int index = 0; index < values.Count; index++)
		{
			if ((double)values[index] != target)
				continue;
			// The order argument is evaluated only once a match exists. A nonzero order gives the
			// ascending rank index+1.
			if (node.Children().Count == 3)
			{
				DocumentNode orderNode = (DocumentNode)node.Children()[2];
				object order = EvaluateToken(orderNode, cell);
				if (!(order is double))
					return ErrorValue2.Value;
				if ((int)ValueConverter.ToDouble(order) != 0)
					return (double)(index + 1);
			}
			// The descending rank skips past duplicates. For example, sorted {1,3,3,7} with target
			// 3 gives index=1, end=3 and a rank of 4-3+1=2. An unmatched target falls through to
			// NotAvailable.
			int end = index + 1;
			while (end < values.Count && (double)values[end] == target)
				end++;
			return (double)(values.Count - end + 1);
		}
		return ErrorValue2.NotAvailable;
	}

	/// <summary>
	/// Needs 3 to 6 arguments, otherwise it throws. When the second argument is non-negative and a
	/// fourth exists, the fourth is read before the third. This order decides which argument's
	/// error is returned first.
	/// </summary>
	private object EvaluateFinancialFunction(DocumentNode node, Cell cell)
	{
		int count = node.Children().Count;
		if (count < 3 || count > 6)
		{
			throw new CriteriaException(StatusCode.WrongArgumentCount, "XLS022725" + cell.Context().aect().jvp() + "XLS022725" + cell.Address());
		}
		object value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().xip());
		if (!(value is double))
			return value;
		double rate = (double)value;
		double fourth = 0;
		bool fourthRead = false;
		value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().xip());
		if (!(value is double))
			return value;
		double second = (double)value;
		if (second >= 0 && count > 3)
		{
			value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().xip());
			if (!(value is double))
				return value;
			fourth = (double)value;
			fourthRead = true;
		}
		value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().xip());
		if (!(value is double))
			return value;
		double third = (double)value;
		if (count > 3 && !fourthRead)
		{
			value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().xip());
			if (!(value is double))
				return value;
			fourth = (double)value;
		}
		double type = 0;
		if (count > 4)
		{
			value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[4], cell), Context.Document().xip());
			if (!(value is double))
				return value;
			type = (double)value;
			if (type != 0)
				type = 1;
		}
		// The guess defaults to 0.1, and an explicit 0 is replaced by 0.1. The type is reduced to
		// 0 or 1.
		double guess = 0.1;
		if (count > 5)
		{
			value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[5], cell), Context.Document().xip());
			if (!(value is double))
				return value;
			guess = (double)value;
			if (guess == 0)
				guess = 0.1;
		}
		// These checks run only after every argument has parsed, so argument errors take
		// precedence. A zero first argument gives Number, and a guess of -1 or less gives Value.
		if (rate == 0)
			return ErrorValue2.Number;
		if (guess <= -1)
			return ErrorValue2.Value;
		return FinancialFunctions.Rate(rate, second, third, fourth, type, guess);
	}
}
