/*
 * Evaluates several groups of spreadsheet formula functions from a parsed document node and the
 * cell being computed. The methods resolve the node's child arguments through ResolveValue,
 * EvaluateToken, DispatchByType or Evaluate and convert them with FormulaHelper. Where an argument
 * check yields an ErrorValue2, that error is returned at once instead of computing further. The
 * first two methods pick the function by comparing node.Name() with stored names, directly or
 * through the lazily built LookupTables.LookupTable052 index, and return null for a null or
 * unknown name. The numeric work is handed to DistributionMath, FinancialFunctions, MathFunctions2
 * or ApproximateMath.
 */
using System.Collections.Generic;

internal partial class FormulaEvaluator7
{
	/// <summary>
	/// Resolves the first count children, lets FormulaHelper.MapArrayPairs combine the first two
	/// values, and passes the two resulting elements as double arrays to a regression routine;
	/// count must be at least 2 because values[0] and values[1] are read after the loop.
	/// </summary>
	private object EvaluateVectorPair(DocumentNode node, Cell cell, int count)
	{
		object[] values = new object[count];
		for (int index = 0; index < count; index++)
		{
			DocumentNode child = (DocumentNode)node.Children()[index];
			object value = ResolveValue(child, cell);
			if (value is ErrorValue2)
			{
				return value;
			}
			values[index] = value;
		}

		// The result replaces values, so from here on values[0] and values[1] are the paired
		// arrays, not the raw arguments.
		object pairs = FormulaHelper.MapArrayPairs(values[0], values[1], Context.Document());
		if (pairs is ErrorValue2)
		{
			return pairs;
		}
		values = (object[])pairs;

		string name = node.Name();
		if (name == null)
		{
			return null;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			return DistributionMath.RegressionIntercept((double[])values[0], (double[])values[1]);
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			return DistributionMath.RegressionSlope((double[])values[0], (double[])values[1]);
		}
		return null;
	}

	/// <summary>
	/// Unlike EvaluateVectorPair, each argument goes through ApplyElementwise before the error
	/// check, and the switch below casts the entries of array straight to double[].
	/// </summary>
	private object EvaluateVectorArgs(DocumentNode node, Cell cell, int count)
	{
		object[] array = new object[count];
		for (int index = 0; index < count; index++)
		{
			DocumentNode child = (DocumentNode)node.Children()[index];
			object value = ResolveValue(child, cell);
			value = FormulaHelper.ApplyElementwise(value, cell, Context.Document().AllowTextNumbers(), false);
			if (value is ErrorValue2)
			{
				return value;
			}
			array[index] = value;
		}

		string name = node.Name();
		if (name == null)
		{
			return null;
		}

		// The name-to-index table is static and filled on the first call, so later calls reuse the
		// same nine entries; the switch cases rely on those indices 0 through 8.
		if (LookupTables.LookupTable052 == null)
		{
			LookupTables.LookupTable052 = new Dictionary<string, int>(9)
			{
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					0
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					1
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					2
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					3
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					4
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					5
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					6
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					7
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),
					8
				}
			};
		}

		int functionIndex;
		// A name not in the table gives null, the same as a null name.
		if (!LookupTables.LookupTable052.TryGetValue(name, out functionIndex))
		{
			return null;
		}

		switch (functionIndex)
		{
		case 0:
			return DistributionMath.Covariance((double[])array[0], (double[])array[1]);
		case 1:
		{
			// The scalar arguments here are evaluated again from children 1 and 2 with
			// EvaluateOptionalArgument rather than taken from array, and are cast directly to
			// double.
			object financeRate = EvaluateOptionalArgument((DocumentNode)node.Children()[1], cell);
			if (financeRate is ErrorValue2)
			{
				return financeRate;
			}
			object reinvestRate = EvaluateOptionalArgument((DocumentNode)node.Children()[2], cell);
			if (reinvestRate is ErrorValue2)
			{
				return reinvestRate;
			}
			return FinancialFunctions.ModifiedInternalRate((double[])array[0], (double)financeRate, (double)reinvestRate);
		}
		case 2:
		{
			object position = EvaluateOptionalArgument((DocumentNode)node.Children()[1], cell);
			if (position is ErrorValue2)
			{
				return position;
			}
			// With only two children the third argument is skipped and Quantile is used; a third
			// child switches to InterpolatedQuantile.
			if (node.Children().Count < 3)
			{
				return DistributionMath.Quantile((double[])array[0], (double)position);
			}
			object significance = EvaluateOptionalArgument((DocumentNode)node.Children()[2], cell);
			if (significance is ErrorValue2)
			{
				return significance;
			}
			return DistributionMath.InterpolatedQuantile((double[])array[0], (double)position, (double)significance);
		}
		case 3:
			return DistributionMath.RegressionStandardError((double[])array[0], (double[])array[1]);
		case 4:
			// Cases 4 to 6 require equal-length arrays; for example, lengths 3 and 4 give
			// ErrorValue2.NotAvailable before MathFunctions2 is called.
			if (((double[])array[0]).Length != ((double[])array[1]).Length)
			{
				return ErrorValue2.NotAvailable;
			}
			return MathFunctions2.SumOfSquareDifferences((double[])array[0], (double[])array[1]);
		case 5:
			if (((double[])array[0]).Length != ((double[])array[1]).Length)
			{
				return ErrorValue2.NotAvailable;
			}
			return MathFunctions2.SumOfSquaredMagnitudes((double[])array[0], (double[])array[1]);
		case 6:
			if (((double[])array[0]).Length != ((double[])array[1]).Length)
			{
				return ErrorValue2.NotAvailable;
			}
			return MathFunctions2.SumSquaredDistance((double[])array[0], (double[])array[1]);
		case 7:
		{
			object quantile = EvaluateOptionalArgument((DocumentNode)node.Children()[1], cell);
			if (quantile is ErrorValue2)
			{
				return quantile;
			}
			return DistributionMath.SampleQuantile((double[])array[0], (double)quantile);
		}
		case 8:
		{
			object mean = EvaluateOptionalArgument((DocumentNode)node.Children()[1], cell);
			if (mean is ErrorValue2)
			{
				return mean;
			}
			// Two children take the t-test path; a third child supplies sigma and switches to the
			// z-test.
			if (node.Children().Count < 3)
			{
				return DistributionMath.OneSampleTTestPValue((double[])array[0], (double)mean);
			}
			object sigma = EvaluateOptionalArgument((DocumentNode)node.Children()[2], cell);
			if (sigma is ErrorValue2)
			{
				return sigma;
			}
			return DistributionMath.OneSampleZTestPValue((double[])array[0], (double)mean, (double)sigma);
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Reads four required children (cost, salvage, life, period) plus an optional fifth factor,
	/// then passes them to FinancialFunctions.DoubleDecliningBalance.
	/// </summary>
	private object EvaluateStatisticArgs(DocumentNode node, Cell cell)
	{
		DocumentNode costNode = (DocumentNode)node.Children()[0];
		DocumentNode salvageNode = (DocumentNode)node.Children()[1];
		DocumentNode lifeNode = (DocumentNode)node.Children()[2];
		DocumentNode periodNode = (DocumentNode)node.Children()[3];
		object cost = ResolveValue(costNode, cell);
		object salvage = ResolveValue(salvageNode, cell);
		object life = ResolveValue(lifeNode, cell);
		object period = ResolveValue(periodNode, cell);

		// Empty cost, salvage and period count as 0.0, but an empty life is rejected with
		// ErrorValue2.Num, as is a life that parses to zero.
		if (cost == null)
		{
			cost = 0.0;
		}
		if (salvage == null)
		{
			salvage = 0.0;
		}
		if (life == null)
		{
			return ErrorValue2.Num;
		}
		if (period == null)
		{
			period = 0.0;
		}

		cost = FormulaHelper.ParseNumericText(cost, Context.Document().AllowTextNumbers());
		if (cost is ErrorValue2)
		{
			return cost;
		}
		salvage = FormulaHelper.ParseNumericText(salvage, Context.Document().AllowTextNumbers());
		if (salvage is ErrorValue2)
		{
			return salvage;
		}
		life = FormulaHelper.ParseNumericText(life, Context.Document().AllowTextNumbers());
		if (life is ErrorValue2)
		{
			return life;
		}
		period = FormulaHelper.ParseNumericText(period, Context.Document().AllowTextNumbers());
		if (period is ErrorValue2)
		{
			return period;
		}

		double costValue = (double)cost;
		double salvageValue = (double)salvage;
		double lifeValue = (double)life;
		if (lifeValue == 0.0)
		{
			return ErrorValue2.Num;
		}
		double periodValue = (double)period;
		// The factor is 2.0 when no fifth child exists; a fifth argument that is still null after
		// parsing gives 0.0, not 2.0.
		double factor = 2.0;

		if (node.Children().Count > 4)
		{
			DocumentNode factorNode = (DocumentNode)node.Children()[4];
			object factorArgument = ResolveValue(factorNode, cell);
			factorArgument = FormulaHelper.ParseNumericText(factorArgument, Context.Document().AllowTextNumbers());
			if (factorArgument == null)
			{
				factor = 0.0;
			}
			else
			{
				if (factorArgument is ErrorValue2)
				{
					return factorArgument;
				}
				factor = (double)factorArgument;
			}
		}

		return FinancialFunctions.DoubleDecliningBalance(costValue, salvageValue, lifeValue, periodValue, factor);
	}

	/// <summary>
	/// When Payload()[0] is not 3, only the first child is evaluated and returned; a Value operand
	/// is also passed through ParseNumericText, while Reference and Expression results are returned
	/// as they come.
	/// </summary>
	private object EvaluateRangeArgs(DocumentNode node, Cell cell)
	{
		if (node.Payload()[0] != 3)
		{
			DocumentNode operand = (DocumentNode)node.Children()[0];
			switch (operand.Kind())
			{
			case OperandKind2.Value:
			{
				object value = EvaluateToken(operand, cell);
				value = FormulaHelper.ParseNumericText(value, Context.Document().AllowTextNumbers());
				return value;
			}
			case OperandKind2.Reference:
				return DispatchByType(operand, cell);
			case OperandKind2.Expression:
				return Evaluate(operand, cell);
			default:
				return null;
			}
		}

		// Otherwise both children are evaluated by the same Kind dispatch, with any other kind
		// giving null, and the two results are combined by ApproximateMath.AddValues.
		DocumentNode left = (DocumentNode)node.Children()[0];
		DocumentNode right = (DocumentNode)node.Children()[1];
		object leftValue;
		object rightValue;

		switch (left.Kind())
		{
		case OperandKind2.Value:
			leftValue = EvaluateToken(left, cell);
			break;
		case OperandKind2.Reference:
			leftValue = DispatchByType(left, cell);
			break;
		case OperandKind2.Expression:
			leftValue = Evaluate(left, cell);
			break;
		default:
			leftValue = null;
			break;
		}

		switch (right.Kind())
		{
		case OperandKind2.Value:
			rightValue = EvaluateToken(right, cell);
			break;
		case OperandKind2.Reference:
			rightValue = DispatchByType(right, cell);
			break;
		case OperandKind2.Expression:
			rightValue = Evaluate(right, cell);
			break;
		default:
			rightValue = null;
			break;
		}

		// String operands become 0.0 only when a cell is given and its document's TreatTextAsZero
		// setting is on; otherwise strings reach AddValues unchanged.
		if (cell != null && cell.Context().Document().TreatTextAsZero())
		{
			if (leftValue is string)
			{
				leftValue = 0.0;
			}
			if (rightValue is string)
			{
				rightValue = 0.0;
			}
		}

		return ApproximateMath.AddValues(Context, leftValue, rightValue, true);
	}
}
