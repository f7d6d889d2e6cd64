/*
 * Evaluates several multi-argument formula nodes: a two-operand concatenation that can hand arrays
 * to description helpers, a generic two-operand operation, and three numeric formulas taking
 * three, four, or three-plus-array arguments. Each method reads fixed child positions, evaluates
 * them through the evaluator's shared paths, replaces null operands with defaults, and returns the
 * first ErrorValue3 it meets before doing any arithmetic. Scalar conversion uses the culture of
 * Context2's workbook, while A_1 is only passed down to child evaluation.
 */
using System;

internal partial class FormulaEvaluator3
{
		/// <summary>
		/// Evaluates each child by its node kind, and any other kind counts as null. The result is
		/// a concatenation of scalar strings unless the left operand is an array; for example "ab"
		/// and a null right operand give "ab" + "" = "ab".
		/// </summary>
		private object EvaluateDynamic(SpreadsheetNode A_0, EvaluationContext2 A_1)
		{
			SpreadsheetNode a;
			SpreadsheetNode b;
			NodeKind3 i;
			object c;
			Array e;
			object d;
			Array g;
			NodeKind3 l;
			byte n;
			a = (SpreadsheetNode)A_0.Children()[0];
			b = (SpreadsheetNode)A_0.Children()[1];
			i = a.NodeKind();
			switch (i)
			{
				case NodeKind3.Formula:
					c = EvaluateFormula(a, A_1);
					break;
				case NodeKind3.Value:
					c = EvaluateReference(a, A_1);
					break;
				case NodeKind3.Operation:
					c = Dispatch(a, A_1);
					break;
				default:
					c = null;
					break;
			}
			l = b.NodeKind();
			switch (l)
			{
				case NodeKind3.Formula:
					d = EvaluateFormula(b, A_1);
					break;
				case NodeKind3.Value:
					d = EvaluateReference(b, A_1);
					break;
				case NodeKind3.Operation:
					d = Dispatch(b, A_1);
					break;
				default:
					d = null;
					break;
			}
			if (c is Array)
			{
				e = (Array)c;
				if (d is Array)
				{
					g = (Array)d;
					return ArrayOperations.DescribePairs(e, g);
				}
				// Reached only when the left operand is an array and the right one is not. A first
				// payload byte other than 123 falls through and converts the array to a scalar.
				n = a.Payload()[0];
				if (n == 123)
				{
					return ArrayOperations.DescribeWithValue(e, d);
				}
			}
			// A left-side error is returned before the right side is converted.
			if (c != null)
			{
				c = ValueConverter.ToScalar(c);
				if (c is ErrorValue3)
				{
					return c;
				}
			}
			else
			{
				c = "";
			}
			if (d != null)
			{
				d = ValueConverter.ToScalar(d);
				if (d is ErrorValue3)
				{
					return d;
				}
			}
			else
			{
				d = "";
			}
			return c.ToString() + d.ToString();
		}
		/// <summary>
		/// Null operands become 0d, and a left error takes precedence over a right error. Only a
		/// left-side array goes to the checked pairwise path, so a scalar left with an array right
		/// still goes to BinaryOperators.Apply.
		/// </summary>
		private object EvaluatePair(SpreadsheetNode A_0, EvaluationContext2 A_1)
		{
			SpreadsheetNode a;
			SpreadsheetNode b;
			object c;
			object d;
			a = (SpreadsheetNode)A_0.Children()[0];
			b = (SpreadsheetNode)A_0.Children()[1];
			c = EvaluateArgument(a, A_1);
			d = EvaluateArgument(b, A_1);
			if (c == null)
			{
				c = 0d;
			}
			if (d == null)
			{
				d = 0d;
			}
			if (c is ErrorValue3)
			{
				return c;
			}
			if (d is ErrorValue3)
			{
				return d;
			}
			if (c is Array)
			{
				return ArrayOperations.ApplyPairwiseChecked(Context2, c, d);
			}
			return BinaryOperators.Apply(Context2, c, d);
		}
		/// <summary>
		/// Computes (first - second) / third; for example 10, 4, 2 gives 3. Null first and second
		/// operands count as 0, but a null or zero divisor gives Div0.
		/// </summary>
		private object EvaluateTriple(SpreadsheetNode A_0, EvaluationContext2 A_1)
		{
			SpreadsheetNode a;
			SpreadsheetNode b;
			SpreadsheetNode c;
			object d;
			object e;
			object g;
			double i;
			double l;
			double n;
			a = (SpreadsheetNode)A_0.Children()[0];
			b = (SpreadsheetNode)A_0.Children()[1];
			c = (SpreadsheetNode)A_0.Children()[2];
			d = EvaluateArgument(a, A_1);
			e = EvaluateArgument(b, A_1);
			g = EvaluateArgument(c, A_1);
			if (d == null)
			{
				d = 0d;
			}
			if (e == null)
			{
				e = 0d;
			}
			if (g == null)
			{
				return ErrorValue3.Div0;
			}
			d = ValueConverter.ToScalar(d, Context2.GetWorkbook().GetCulture());
			if (d is ErrorValue3)
			{
				return d;
			}
			e = ValueConverter.ToScalar(e, Context2.GetWorkbook().GetCulture());
			if (e is ErrorValue3)
			{
				return e;
			}
			g = ValueConverter.ToScalar(g, Context2.GetWorkbook().GetCulture());
			if (g is ErrorValue3)
			{
				return g;
			}
			i = (double)d;
			l = (double)e;
			n = (double)g;
			if (n != 0d)
			{
				return (i - l) / n;
			}
			return ErrorValue3.Div0;
		}
		/// <summary>
		/// Computes (a - b) * (c - d + 1) * 2 / (c * (c + 1)). For example 100, 10, 5, 1 gives 90 *
		/// 5 * 2 / 30 = 30. A null third operand or a zero third operand gives Div0.
		/// </summary>
		private object EvaluateQuad(SpreadsheetNode A_0, EvaluationContext2 A_1)
		{
			SpreadsheetNode a;
			SpreadsheetNode b;
			SpreadsheetNode c;
			SpreadsheetNode d;
			object e;
			object g;
			object i;
			object l;
			double n;
			double o;
			double r;
			double s;
			a = (SpreadsheetNode)A_0.Children()[0];
			b = (SpreadsheetNode)A_0.Children()[1];
			c = (SpreadsheetNode)A_0.Children()[2];
			d = (SpreadsheetNode)A_0.Children()[3];
			e = EvaluateArgument(a, A_1);
			g = EvaluateArgument(b, A_1);
			i = EvaluateArgument(c, A_1);
			l = EvaluateArgument(d, A_1);
			if (e == null)
			{
				e = 0d;
			}
			if (g == null)
			{
				g = 0d;
			}
			if (i == null)
			{
				return ErrorValue3.Div0;
			}
			e = ValueConverter.ToScalar(e, Context2.GetWorkbook().GetCulture());
			if (e is ErrorValue3)
			{
				return e;
			}
			g = ValueConverter.ToScalar(g, Context2.GetWorkbook().GetCulture());
			if (g is ErrorValue3)
			{
				return g;
			}
			i = ValueConverter.ToScalar(i, Context2.GetWorkbook().GetCulture());
			if (i is ErrorValue3)
			{
				return i;
			}
			l = ValueConverter.ToScalar(l, Context2.GetWorkbook().GetCulture());
			if (l is ErrorValue3)
			{
				return l;
			}
			n = (double)e;
			o = (double)g;
			r = (double)i;
			s = (double)l;
			if (r != 0d)
			{
				// The fourth operand must stay below the third plus one; for example a third
				// operand of 5 with a fourth of 6 gives Num.
				if (s >= r + 1d)
				{
					return ErrorValue3.Num;
				}
				return (n - o) * (r - s + 1d) * 2d / (r * (r + 1d));
			}
			return ErrorValue3.Div0;
		}
		/// <summary>
		/// Reads three optional numbers in order and returns at the first error. The fourth child
		/// is converted to a double array before being passed to WeightedPowerSum.
		/// </summary>
		private object EvaluateWithArray(SpreadsheetNode A_0, EvaluationContext2 A_1)
		{
			double b;
			double c;
			double d;
			object e;
			object a;
			double[] g;
			a = EvaluateOptionalNumber((SpreadsheetNode)A_0.Children()[0], A_1);
			if (a is ErrorValue3)
			{
				return a;
			}
			b = (double)a;
			a = EvaluateOptionalNumber((SpreadsheetNode)A_0.Children()[1], A_1);
			if (a is ErrorValue3)
			{
				return a;
			}
			c = (double)a;
			a = EvaluateOptionalNumber((SpreadsheetNode)A_0.Children()[2], A_1);
			if (a is ErrorValue3)
			{
				return a;
			}
			d = (double)a;
			e = EvaluateArgument((SpreadsheetNode)A_0.Children()[3], A_1);
			e = ValueConverter.ToNumberArray(e, A_1, Context2.GetWorkbook().GetCulture(), true);
			if (e is ErrorValue3)
			{
				return e;
			}
			g = (double[])e;
			return NumericFunctions2.WeightedPowerSum(b, c, d, g);
		}
}
