/*
 * Evaluators for spreadsheet aggregate functions (geometric mean, regression prediction, sample
 * and population standard deviation, sum) and for criteria-based functions, each walking the
 * argument nodes from node.pdj() in order and calling Evaluate on each one. Any ErrorValue2 from
 * an argument or a conversion is returned as the function result. The criteria evaluators turn
 * each criterion into a string, split it with ValueComparer.argh into a string part and an object
 * part, and pass these parallel arrays to ArrayResultBuilder.pcm together with an integer mode.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Multiplies all non-negative values and takes the count-th root; for example 2 and 8 give
	/// product 16 and count 2, so the result is 16^(1/2) = 4.
	/// </summary>
	private object GeometricMean(FormulaNode2 node, Cell3 cell)
	{
		object result = null;
		ArrayList arrayList = null;
		double num = 1.0;
		int num2 = 0;
		for (int j = 0; j < node.pdj().Count; j++)
		{
			FormulaNode2 formulaNode = (FormulaNode2)node.pdj()[j];
			result = Evaluate(formulaNode, cell);
			// Array arguments are flattened into arrayList first; their zeros are multiplied in,
			// and any negative value gives Num.
			if (result is Array)
			{
				arrayList = new ArrayList();
				result = CellValueHelpers.CollectArrayValuesExtended(arrayList, result, cell, false, false, false, false, Context2.BookModel().xga(), false);
				if (result is ErrorValue2)
				{
					return result;
				}
				for (int i = 0; i < arrayList.Count; i++)
				{
					if ((double)arrayList[i] < 0.0)
					{
						return ErrorValue2.Num;
					}
					num *= (double)arrayList[i];
				}
				num2 += arrayList.Count;
				continue;
			}
			// A null scalar becomes 0.0, so it returns 0 through the zero check below.
			if (result == null)
			{
				result = 0.0;
			}
			else
			{
				result = CellValueHelpers.ConvertCellValue(Context2, result, false);
			}
			if (result is ErrorValue2)
			{
				return result;
			}
			double num3 = (double)result;
			// A scalar zero returns 0 at once, so later arguments are never evaluated, even a
			// negative one.
			if (num3 == 0.0)
			{
				return 0.0;
			}
			if (num3 < 0.0)
			{
				return ErrorValue2.Num;
			}
			num *= num3;
			num2++;
		}
		// With no values at all the root would be 1/0, so Num is returned.
		if (num2 == 0)
		{
			return ErrorValue2.Num;
		}
		return Math.Pow(num, 1.0 / (double)num2);
	}

	private object EvaluateRegression(FormulaNode2 node, Cell3 cell)
	{
		object obj = null;
		object obj2;
		object obj3;
		object obj4;
		obj2 = Evaluate((FormulaNode2)node.pdj()[0], cell);
		// The first argument is the point to predict at; null counts as 0.0.
		obj3 = CellValueHelpers.FormatCellText(obj2, Context2.BookModel().xga());
		if (obj3 == null)
		{
			obj3 = 0.0;
		}
		else if (obj3 is ErrorValue2)
		{
			return obj3;
		}
		obj2 = Evaluate((FormulaNode2)node.pdj()[1], cell);
		obj4 = Evaluate((FormulaNode2)node.pdj()[2], cell);
		// ApplyArrayOperation pairs the second and third arguments and, unless it returns an
		// error, yields an object[] holding two double arrays that are passed on in that order.
		obj = CellValueHelpers.ApplyArrayOperation(obj2, obj4, Context2.BookModel());
		if (obj is ErrorValue2)
		{
			return obj;
		}
		object[] obj5 = (object[])obj;
		return DistributionFunctions.LinearRegressionPredict((double)obj3, (double[])obj5[0], (double[])obj5[1]);
	}

	/// <summary>
	/// Keeps a running count, sum and sum of squares, then uses sqrt((n*Σx² - (Σx)²) / (n(n-1)));
	/// for 2, 4, 6 that is (3*56 - 144) / 6 = 4, giving 2.
	/// </summary>
	private object SampleStandardDeviation(FormulaNode2 node, Cell3 cell)
	{
		object result = null;
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		int num4 = 0;
		for (int i = 0; i < node.pdj().Count; i++)
		{
			FormulaNode2 formulaNode = (FormulaNode2)node.pdj()[i];
			result = Evaluate(formulaNode, cell);
			if (result is ErrorValue2)
			{
				return result;
			}
			// Only double scalars are counted; strings, booleans and null results are skipped.
			if (result is double)
			{
				double num6 = (double)result;
				num3 += num6;
				num2 += num6 * num6;
				num4++;
				continue;
			}
			// Arrays are read as arrays of rows: elements that are not arrays, and row entries
			// that are not doubles, are ignored.
			Array array = result as Array;
			if (array != null)
			{
				foreach (object row in array)
				{
					Array rowArray = row as Array;
					if (rowArray == null)
					{
						continue;
					}
					foreach (object current in rowArray)
					{
						if (current is double)
						{
							double num5 = (double)current;
							num3 += num5;
							num2 += num5 * num5;
							num4++;
						}
					}
				}
			}
		}
		// Fewer than two values would make n(n-1) zero, so Div0 is returned.
		if (num4 < 2)
		{
			return ErrorValue2.Div0;
		}
		num = Math.Sqrt(((double)num4 * num2 - num3 * num3) / (double)(num4 * (num4 - 1)));
		return num;
	}

	/// <summary>
	/// Same accumulation as SampleStandardDeviation, but divides by n² instead; for 2, 4, 6 that is
	/// 24 / 9, giving about 1.633.
	/// </summary>
	private object PopulationStandardDeviation(FormulaNode2 node, Cell3 cell)
	{
		object result = null;
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		int num4 = 0;
		for (int i = 0; i < node.pdj().Count; i++)
		{
			FormulaNode2 formulaNode = (FormulaNode2)node.pdj()[i];
			result = Evaluate(formulaNode, cell);
			if (result is ErrorValue2)
			{
				return result;
			}
			if (result is double)
			{
				double num6 = (double)result;
				num3 += num6;
				num2 += num6 * num6;
				num4++;
				continue;
			}
			Array array = result as Array;
			if (array != null)
			{
				foreach (object row in array)
				{
					Array rowArray = row as Array;
					if (rowArray == null)
					{
						continue;
					}
					foreach (object current in rowArray)
					{
						if (current is double)
						{
							double num5 = (double)current;
							num3 += num5;
							num2 += num5 * num5;
							num4++;
						}
					}
				}
			}
		}
		if (num4 < 1)
		{
			return ErrorValue2.Div0;
		}
		num = Math.Sqrt(((double)num4 * num2 - num3 * num3) / (double)(num4 * num4));
		return num;
	}

	/// <summary>
	/// Adds every non-null argument after conversion; a null argument adds nothing.
	/// </summary>
	private object Sum(FormulaNode2 node, Cell3 cell)
	{
		object result = null;
		double num = 0.0;
		int num2 = 0;
		FormulaNode2 ptg;
		while (num2 < node.pdj().Count)
		{
			ptg = (FormulaNode2)node.pdj()[num2];
			result = Evaluate(ptg, cell);
			if (result != null)
			{
				if (result is ErrorValue2)
				{
					return result;
				}
				// The flag passed to ConvertCellValue is cleared for reference nodes and for nodes
				// whose first pdh byte is one of the five listed values.
				bool value = true;
				if (ptg.pdh() != null)
				{
					NodeKind pdk = ptg.pdk();
					if (pdk == NodeKind.Reference)
					{
						value = false;
					}
					else
					{
						byte b = ptg.pdh()[0];
						if (b == 29 || b == 11 || b == 23 || b == 33 || b == 34)
						{
							value = false;
						}
					}
				}
				result = CellValueHelpers.ConvertCellValue(Context2, result, value);
				if (result is ErrorValue2)
				{
					return result;
				}
				num += (double)result;
			}
			num2++;
		}
		return num;
	}

	/// <summary>
	/// The mode 0, 1 or 2 comes from comparing the function name from pdg() with strings from
	/// RecordTableEnumerator.b.
	/// </summary>
	private object EvaluateArrayFormula(FormulaNode2 node, Cell3 cell)
	{
		int mode = 0;
		string name = node.pdg();
		if (name != null)
		{
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
			{
				mode = 0;
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
			{
				mode = 1;
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
			{
				mode = 2;
			}
		}
		// isCaseSensetive is set when the cell is a formula, or otherwise when pdi() is set and
		// NodeMatcher.IsNamedSpecialNode accepts the node.
		bool isCaseSensetive = cell != null && cell.IsFormula();
		if (!isCaseSensetive && node.pdi() != null)
		{
			isCaseSensetive = NodeMatcher.IsNamedSpecialNode(node);
		}
		object obj = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (obj is ErrorValue2)
		{
			return obj;
		}
		object value = obj;
		// With three arguments the third is evaluated as the value passed to pcm; otherwise the
		// first argument's result is used.
		if (node.pdj().Count == 3)
		{
			value = Evaluate((FormulaNode2)node.pdj()[2], cell);
			if (value is ErrorValue2)
			{
				return value;
			}
		}
		object[] array = new object[1] { obj };
		string[] array5 = new string[1];
		object[] array7 = new object[1];
		object arrayValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
		// A criterion that evaluates to null makes the function return 0.0.
		if (arrayValue == null)
		{
			return 0.0;
		}
		if (arrayValue is ErrorValue2)
		{
			arrayValue = ErrorConverter.vyi((ErrorValue2)arrayValue);
		}
		else
		{
			Array array2;
			// When isCaseSensetive holds and the criterion is an array, every element is split by
			// argh into jagged string and object arrays of the same shape; an element that is not
			// an array becomes a one-entry row, and a null element leaves its row null.
			if (isCaseSensetive && (array2 = arrayValue as Array) != null)
			{
				int num = array2.Length;
				string[][] array3 = new string[num][];
				object[][] array4 = new object[num][];
				for (int j = 0; j < num; j++)
				{
					object value2 = array2.GetValue(j);
					if (value2 == null)
					{
						continue;
					}
					Array row = value2 as Array;
					if (row != null)
					{
						array3[j] = new string[row.Length];
						array4[j] = new object[row.Length];
						for (int k = 0; k < row.Length; k++)
						{
							object obj3 = CellValueHelpers.ToStringFromArray(row.GetValue(k));
							if (obj3 is ErrorValue2)
							{
								return obj3;
							}
							object[] array6 = ValueComparer.argh((string)obj3);
							array3[j][k] = (string)array6[0];
							array4[j][k] = array6[1];
						}
					}
					else
					{
						array3[j] = new string[1];
						array4[j] = new object[1];
						object obj4 = CellValueHelpers.ToStringFromArray(value2);
						if (obj4 is ErrorValue2)
						{
							return obj4;
						}
						object[] array8 = ValueComparer.argh((string)obj4);
						array3[j][0] = (string)array8[0];
						array4[j][0] = array8[1];
					}
				}
				return ArrayResultBuilder.pcm(this, Context2.acym(), cell, value, array, array3, array4, mode);
			}
			// A numeric criterion keeps the number as the object part and takes its string part
			// from RecordTableEnumerator.b.
			if (arrayValue is double)
			{
				array5[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
				array7[0] = arrayValue;
			}
			else
			{
				object text = CellValueHelpers.ToStringFromArray(arrayValue);
				if (text is ErrorValue2)
				{
					return text;
				}
				object[] array9 = ValueComparer.argh((string)text);
				array5[0] = (string)array9[0];
				array7[0] = array9[1];
			}
		}
		// The name is matched again to pick the pcm call and its mode; a null or unmatched name
		// returns null.
		name = node.pdg();
		if (name == null)
		{
			return null;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
		{
			return ArrayResultBuilder.pcm(node, this, Context2.acym(), cell, value, array, array5, array7, 0);
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
		{
			return ArrayResultBuilder.pcm(node, this, Context2.acym(), cell, value, array, array5, array7, 1);
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
		{
			return ArrayResultBuilder.pcm(node, this, Context2.acym(), cell, value, array, array5, array7, 2);
		}
		return null;
	}

	/// <summary>
	/// Arguments after the first are read as (range, criterion) pairs; with 5 arguments, (5 - 1) /
	/// 2 = 2 pairs use indices 1, 2 and 3, 4, and with an even count the last argument is ignored.
	/// </summary>
	private object EvaluateCriteriaPairs(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (value is ErrorValue2)
		{
			return value;
		}
		int num = 1;
		int num2 = (node.pdj().Count - 1) / 2;
		object[] array = new object[num2];
		string[] array2 = new string[num2];
		object[] array3 = new object[num2];
		for (int num3 = 0; num3 < num2; num3++)
		{
			// Range results are not checked for errors here; only the criterion is.
			array[num3] = Evaluate((FormulaNode2)node.pdj()[(num3 * 2) + num], cell);
			object obj = Evaluate((FormulaNode2)node.pdj()[(num3 * 2) + num + 1], cell);
			obj = CellValueHelpers.ToStringFromArray(obj);
			if (obj is ErrorValue2)
			{
				return obj;
			}
			string obj2 = (string)obj;
			object[] array4 = ValueComparer.argh(obj2);
			array2[num3] = (string)array4[0];
			array3[num3] = array4[1];
		}
		return ArrayResultBuilder.pcm(node, this, Context2.acym(), cell, value, array, array2, array3, 0);
	}
}
