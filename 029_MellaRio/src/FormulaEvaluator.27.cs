/*
 * Evaluates a single formula function call. Each argument node is first evaluated to a double. The
 * call's name is then looked up in a static table, built lazily, that maps names to indices, and a
 * switch on that index either passes the numbers to the financial, engineering, distribution or
 * special-function helpers or computes the result inline. An error from any argument ends the call
 * at once, and a missing or unrecognised name yields null. Many financial cases first pass
 * selected arguments through DateConverter.asia, together with a value read from the evaluation
 * context, and trailing optional integer arguments default to 0 when omitted.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Returns a result boxed as object, an ErrorValue2 taken from an argument or a range check, or
	/// null when the call cannot be resolved.
	/// </summary>
	private object Evaluate2(FormulaNode2 node, Cell3 cell)
	{
		// The array follows the order of the node's argument list, so args[i] is always the i-th
		// written argument, and args.Length is how later cases detect omitted optional arguments.
		double[] args = new double[node.pdj().Count];
		for (int index = 0; index < node.pdj().Count; index++)
		{
			// Arguments are evaluated strictly left to right, each against the same cell.
			object value = this.EvaluateOptionalArgument((FormulaNode2)node.pdj()[index], cell);
			// The first error wins: the remaining arguments are never evaluated, and that error is
			// returned in place of any result.
			if (value is ErrorValue2)
			{
				return value;
			}
			// This is an unboxing cast, so every non-error argument value must be a boxed double.
			// An int, a string or null here would throw InvalidCastException instead of producing
			// an error value.
			args[index] = (double)value;
		}

		// The name is read only after all arguments are evaluated, so an argument error is
		// reported even when the name would turn out to be null or unknown.
		string functionName = node.pdg();
		if (functionName == null)
		{
			return null;
		}

		// The table is built on the first call and cached in a static field, so later calls, on
		// any evaluator instance, skip the construction.
		if (FunctionTable.azgc == null)
		{
			// The capacity of 76 matches the 76 entries added below, indices 0 through 75, so the
			// dictionary never has to resize.
			Dictionary<string, int> table = new Dictionary<string, int>(76);
			// Each key comes from RecordTableEnumerator.b, and the index it maps to is the case
			// label handled in the switch below. Adding, removing or renumbering an entry means
			// updating the matching case, or a name will dispatch to the wrong computation.
			table.Add(RecordTableEnumerator.b("", 5), 0);
			table.Add(RecordTableEnumerator.b("", 5), 1);
			table.Add(RecordTableEnumerator.b("", 5), 2);
			table.Add(RecordTableEnumerator.b("", 5), 3);
			table.Add(RecordTableEnumerator.b("", 5), 4);
			table.Add(RecordTableEnumerator.b("", 5), 5);
			table.Add(RecordTableEnumerator.b("", 5), 6);
			table.Add(RecordTableEnumerator.b("", 5), 7);
			table.Add(RecordTableEnumerator.b("", 5), 8);
			table.Add(RecordTableEnumerator.b("", 5), 9);
			table.Add(RecordTableEnumerator.b("", 5), 10);
			table.Add(RecordTableEnumerator.b("", 5), 11);
			table.Add(RecordTableEnumerator.b("", 5), 12);
			table.Add(RecordTableEnumerator.b("", 5), 13);
			table.Add(RecordTableEnumerator.b("", 5), 14);
			table.Add(RecordTableEnumerator.b("", 5), 15);
			table.Add(RecordTableEnumerator.b("", 5), 16);
			table.Add(RecordTableEnumerator.b("", 5), 17);
			table.Add(RecordTableEnumerator.b("", 5), 18);
			table.Add(RecordTableEnumerator.b("", 5), 19);
			table.Add(RecordTableEnumerator.b("", 5), 20);
			table.Add(RecordTableEnumerator.b("", 5), 21);
			table.Add(RecordTableEnumerator.b("", 5), 22);
			table.Add(RecordTableEnumerator.b("", 5), 23);
			table.Add(RecordTableEnumerator.b("", 5), 24);
			table.Add(RecordTableEnumerator.b("", 5), 25);
			table.Add(RecordTableEnumerator.b("", 5), 26);
			table.Add(RecordTableEnumerator.b("", 5), 27);
			table.Add(RecordTableEnumerator.b("", 5), 28);
			table.Add(RecordTableEnumerator.b("", 5), 29);
			table.Add(RecordTableEnumerator.b("", 5), 30);
			table.Add(RecordTableEnumerator.b("", 5), 31);
			table.Add(RecordTableEnumerator.b("", 5), 32);
			table.Add(RecordTableEnumerator.b("", 5), 33);
			table.Add(RecordTableEnumerator.b("", 5), 34);
			table.Add(RecordTableEnumerator.b("", 5), 35);
			table.Add(RecordTableEnumerator.b("", 5), 36);
			table.Add(RecordTableEnumerator.b("", 5), 37);
			table.Add(RecordTableEnumerator.b("", 5), 38);
			table.Add(RecordTableEnumerator.b("", 5), 39);
			table.Add(RecordTableEnumerator.b("", 5), 40);
			table.Add(RecordTableEnumerator.b("", 5), 41);
			table.Add(RecordTableEnumerator.b("", 5), 42);
			table.Add(RecordTableEnumerator.b("", 5), 43);
			table.Add(RecordTableEnumerator.b("", 5), 44);
			table.Add(RecordTableEnumerator.b("", 5), 45);
			table.Add(RecordTableEnumerator.b("", 5), 46);
			table.Add(RecordTableEnumerator.b("", 5), 47);
			table.Add(RecordTableEnumerator.b("", 5), 48);
			table.Add(RecordTableEnumerator.b("", 5), 49);
			table.Add(RecordTableEnumerator.b("", 5), 50);
			table.Add(RecordTableEnumerator.b("", 5), 51);
			table.Add(RecordTableEnumerator.b("", 5), 52);
			table.Add(RecordTableEnumerator.b("", 5), 53);
			table.Add(RecordTableEnumerator.b("", 5), 54);
			table.Add(RecordTableEnumerator.b("", 5), 55);
			table.Add(RecordTableEnumerator.b("", 5), 56);
			table.Add(RecordTableEnumerator.b("", 5), 57);
			table.Add(RecordTableEnumerator.b("", 5), 58);
			table.Add(RecordTableEnumerator.b("", 5), 59);
			table.Add(RecordTableEnumerator.b("", 5), 60);
			table.Add(RecordTableEnumerator.b("", 5), 61);
			table.Add(RecordTableEnumerator.b("", 5), 62);
			table.Add(RecordTableEnumerator.b("", 5), 63);
			table.Add(RecordTableEnumerator.b("", 5), 64);
			table.Add(RecordTableEnumerator.b("", 5), 65);
			table.Add(RecordTableEnumerator.b("", 5), 66);
			table.Add(RecordTableEnumerator.b("", 5), 67);
			table.Add(RecordTableEnumerator.b("", 5), 68);
			table.Add(RecordTableEnumerator.b("", 5), 69);
			table.Add(RecordTableEnumerator.b("", 5), 70);
			table.Add(RecordTableEnumerator.b("", 5), 71);
			table.Add(RecordTableEnumerator.b("", 5), 72);
			table.Add(RecordTableEnumerator.b("", 5), 73);
			table.Add(RecordTableEnumerator.b("", 5), 74);
			table.Add(RecordTableEnumerator.b("", 5), 75);
			// The field is published only after every Add has succeeded. If an Add throws, the
			// field stays null and the next call rebuilds the table from scratch.
			FunctionTable.azgc = table;
		}

		int functionIndex;
		// The lookup uses the default string comparer, which is ordinal and case-sensitive, so the
		// name must match a key exactly. Any other name returns null, just like a null name.
		if (!FunctionTable.azgc.TryGetValue(functionName, out functionIndex))
		{
			return null;
		}

		// Most cases index args directly, so the caller must supply at least the required
		// arguments. Only the trailing optional ones are guarded by a length check.
		switch (functionIndex)
		{
			case 0:
				// The seventh argument is optional: with six arguments it defaults to 0, and a
				// supplied 2.9 truncates to 2.
				return FinancialFunctions.iid(args[0], DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
			case 1:
				return FinancialFunctions.iib(args[0], DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
			case 2:
				// The order argument is truncated toward zero by the int cast, so 2.7 becomes 2
				// and -1.5 becomes -1.
				return EngineeringFunctions.BesselI(args[0], (int)args[1]);
			case 3:
				return EngineeringFunctions.BesselJ(args[0], (int)args[1]);
			case 4:
				return EngineeringFunctions.BesselK(args[0], (int)args[1]);
			case 5:
				return EngineeringFunctions.BesselY(args[0], (int)args[1]);
			case 6:
				// The long cast drops any fractional part before conversion, so 101.9 is passed as
				// 101.
				return EngineeringFunctions.BinaryToDecimal((long)args[0]);
			case 7:
				// The argument count alone picks the helper: one argument uses the plain
				// conversion, and two or more use the variant that takes a place count from
				// args[1].
				if (args.Length <= 1)
				{
					return EngineeringFunctions.BinaryToHex((long)args[0]);
				}
				return EngineeringFunctions.BinaryToHexWithPlaces((long)args[0], (int)args[1]);
			case 8:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.BinaryToOctal((long)args[0]);
				}
				return EngineeringFunctions.BinaryToOctalWithPlaces((long)args[0], (int)args[1]);
			case 9:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.DecimalToBinary((long)args[0]);
				}
				return EngineeringFunctions.DecimalToBinaryWithPlaces((long)args[0], (int)args[1]);
			case 10:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.DecimalToHex((long)args[0]);
				}
				return EngineeringFunctions.DecimalToHexWithPlaces((long)args[0], (int)args[1]);
			case 11:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.DecimalToOctal((long)args[0]);
				}
				return EngineeringFunctions.DecimalToOctalWithPlaces((long)args[0], (int)args[1]);
			case 12:
				return SpecialFunctions2.BinomialCoefficient(args[0], args[1]);
			case 13:
				return DistributionFunctions.ConfidenceMargin(args[0], args[1], (int)args[2]);
			case 14:
				// Both leading arguments go through DateConverter.asia, with
				// this.Context.acyd().xga() re-read for each conversion. The fourth argument is
				// optional and defaults to 0.
				return FinancialFunctions.iia(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
			case 15:
				return FinancialFunctions.iic(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
			case 16:
				return FinancialFunctions.iie(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
			case 17:
				return FinancialFunctions.iid(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
			case 18:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
			case 19:
				return FinancialFunctions.ihx(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
			case 20:
				// Case 20 validates its inputs before calling the helper. The first three
				// arguments must be strictly positive, and args[3] and args[4] must both be at
				// least 1 with args[3] not above args[4]. For example, 1 and 12 pass, while 0 and
				// 12, or 13 and 12, return ErrorValue2.Num.
				if (args[0] <= 0d || args[1] <= 0d || args[2] <= 0d)
				{
					return ErrorValue2.Num;
				}
				if (args[3] < 1d || args[4] < 1d || args[3] > args[4])
				{
					return ErrorValue2.Num;
				}
				return (object)FinancialFunctions.iid(args[0], args[1], args[2], args[3], args[4], args[5]);
			case 21:
				return (object)FinancialFunctions.iib(args[0], args[1], args[2], args[3], args[4], args[5]);
			case 22:
				return DistributionFunctions.BinomialCdf((int)args[0], args[1], args[2]);
			case 23:
				// This converts radians to degrees: an input of Math.PI gives 180.
				return (object)(args[0] * 180d / Math.PI);
			case 24:
				// With one argument the value is passed alone. With two or more, both args[0] and
				// args[1] are passed to the two-argument helper.
				if (args.Length <= 1)
				{
					return EngineeringFunctions.IsZero(args[0]);
				}
				return EngineeringFunctions.NumbersEqual(args[0], args[1]);
			case 25:
				return FinancialFunctions.ihx(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
			case 26:
				return FinancialFunctions.iid(args[0], args[1]);
			case 27:
				return FinancialFunctions.iib(args[0], args[1]);
			case 28:
				return FinancialFunctions.iid(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
			case 29:
				return (object)SpecialFunctions2.GammaFloor(args[0]);
			case 30:
				return FinancialFunctions.iid(args[0], (int)args[1]);
			case 31:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.Erf(args[0]);
				}
				return EngineeringFunctions.ErfBetween(args[0], args[1]);
			case 32:
				return EngineeringFunctions.Erfc(args[0]);
			case 33:
				// The sign test runs on the raw double before truncation. So -0.5 is rejected,
				// while 5.7 is accepted and computed as 5.
				if (args[0] < 0d)
				{
					return ErrorValue2.Num;
				}
				return (object)SpecialFunctions2.Factorial((int)args[0]);
			case 34:
				if (args[0] < 0d)
				{
					return ErrorValue2.Num;
				}
				return (object)SpecialFunctions2.DoubleFactorial((int)args[0]);
			case 35:
				return DistributionFunctions.FisherZTransform(args[0]);
			case 36:
				return DistributionFunctions.FisherZInverse(args[0]);
			case 37:
				return DistributionFunctions.LogGamma(args[0]);
			case 38:
				// Both operands are checked for negativity before being truncated to int, so 12.7
				// and 8.2 are passed as 12 and 8.
				if (args[0] < 0d || args[1] < 0d)
				{
					return ErrorValue2.Num;
				}
				return (object)SpecialFunctions2.GreatestCommonDivisor((int)args[0], (int)args[1]);
			case 39:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.IsNonNegative(args[0]);
				}
				return EngineeringFunctions.IsAtLeast(args[0], args[1]);
			case 40:
				return DistributionFunctions.HypergeometricPmf(args[0], args[1], args[2], args[3]);
			case 41:
				return FinancialFunctions.iid(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
			case 42:
				return (object)FinancialFunctions.iib(args[0], args[1], args[2], args[3]);
			case 43:
				if (args[0] < 0d || args[1] < 0d)
				{
					return ErrorValue2.Num;
				}
				return (object)SpecialFunctions2.LeastCommonMultiple((int)args[0], (int)args[1]);
			case 44:
				// The base is validated only when it is present. With one argument the logarithm
				// uses base 10, so 100 gives 2, and with two arguments 8 and 2 give 3. A zero
				// argument passes this check.
				if (args[0] < 0d || (args.Length >= 2 && args[1] < 0d))
				{
					return ErrorValue2.Num;
				}
				if (args.Length < 2)
				{
					return (object)Math.Log(args[0], 10d);
				}
				return (object)Math.Log(args[0], args[1]);
			case 45:
				return DistributionFunctions.LogNormalQuantile(args[0], args[1], args[2]);
			case 46:
				return DistributionFunctions.LogNormalCdf(args[0], args[1], args[2]);
			case 47:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
			case 48:
				return DistributionFunctions.NegativeBinomialCdf(args[0], args[1], args[2]);
			case 49:
				return FinancialFunctions.iib(args[0], (int)args[1]);
			case 50:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.OctalToBinary((long)args[0]);
				}
				return EngineeringFunctions.OctalToBinaryWithPlaces((long)args[0], (int)args[1]);
			case 51:
				return EngineeringFunctions.OctalToDecimal((long)args[0]);
			case 52:
				if (args.Length <= 1)
				{
					return EngineeringFunctions.OctalToHex((long)args[0]);
				}
				return EngineeringFunctions.OctalToHexWithPlaces((long)args[0], (int)args[1]);
			case 53:
				return (object)SpecialFunctions2.GammaCeiling(args[0]);
			case 54:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), DateConverter.asia(args[3], this.Context.acyd().xga()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
			case 55:
				return FinancialFunctions.iid(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), DateConverter.asia(args[3], this.Context.acyd().xga()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
			case 56:
				return FinancialFunctions.iid(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
			case 57:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
			case 58:
				return DistributionFunctions.BinomialCoefficientChecked(args[0], args[1]);
			case 59:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], (int)args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
			case 60:
				return FinancialFunctions.iic(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
			case 61:
				return FinancialFunctions.iid(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
			case 62:
				// The quotient is computed in double and then truncated toward zero: 7 and 2 give
				// 3, and -7 and 2 give -3. Unlike the neighbouring cases, the result is boxed as
				// an int.
				return (object)(int)(args[0] / args[1]);
			case 63:
				return (object)(args[0] * Math.PI / 180d);
			case 64:
				// The bounds are compared as doubles, and each is then truncated to int.
				if (args[0] > args[1])
				{
					return ErrorValue2.Num;
				}
				// Random.Next has an exclusive upper bound, so 1 and 6 yield a value from 1 to 5,
				// and equal bounds return that bound. The result is converted to double before
				// boxing.
				return (object)(double)this.random.Next((int)args[0], (int)args[1]);
			case 65:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
			case 66:
			{
				// The number is truncated before the range check, so 3999.5 becomes 3999 and
				// passes, and -0.5 becomes 0 and also passes.
				int number = (int)args[0];
				int form = 0;
				// The optional second argument selects a form, which defaults to 0.
				if (args.Length > 1)
				{
					form = (int)args[1];
				}
				// Values outside 0 to 3999 return ErrorValue2.Value here, where most other range
				// checks in this method return Num.
				if (number < 0 || number > 3999)
				{
					return ErrorValue2.Value;
				}
				return SpecialFunctions2.ToRomanNumeral(number, form);
			}
			case 67:
				if (args[0] < 0d)
				{
					return ErrorValue2.Value;
				}
				// Computes the square root of the argument times pi: 1 gives about 1.7725 and 2
				// gives about 2.5066. Negative inputs return ErrorValue2.Value.
				return (object)Math.Sqrt(args[0] * Math.PI);
			case 68:
				return DistributionFunctions.StandardScore(args[0], args[1], args[2]);
			case 69:
				return FinancialFunctions.ihx(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2]);
			case 70:
				return FinancialFunctions.iid(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2]);
			case 71:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2]);
			case 72:
				// The fourth argument becomes a flag: any nonzero value, including 0.5 or -1,
				// counts as true.
				return DistributionFunctions.WeibullDistribution(args[0], args[1], args[2], args[3] != 0d);
			case 73:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
			case 74:
				return FinancialFunctions.iie(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
			case 75:
				return FinancialFunctions.iib(DateConverter.asia(args[0], this.Context.acyd().xga()), DateConverter.asia(args[1], this.Context.acyd().xga()), DateConverter.asia(args[2], this.Context.acyd().xga()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
			// Any index that reaches this point without a matching case produces null, the same
			// result as an unrecognised name.
			default:
				return null;
		}
	}
}
