/*
 * Implements several spreadsheet worksheet functions, each of which walks the child nodes of a
 * function node, evaluates every child through ahxo with the shared evaluation context, and
 * combines the results by their runtime type. The count functions add one for each qualifying
 * value, add a double result directly when the child's first payload byte is in a listed set, and
 * pass array results to ArrayOperations. Argument-count checks throw FormulaException3 with the
 * worksheet and cell name before any child is evaluated. HasLabeledAncestor climbs parent links
 * looking for a label equal to a decoded marker string.
 */
using System;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Counts the arguments that hold numbers, logical values or dates.
	/// </summary>
	/// <param name="node">Function node</param>
	/// <param name="context">Evaluation context</param>
	/// <returns>The count</returns>
	object EvaluateCount(SpreadsheetNode node, EvaluationContext2 context)
	{
		// At most 30 arguments are accepted; a null child list, no children, or 31 or more
		// children throws before any evaluation starts.
		bool flag = node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30;
		if (flag)
		{
			throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.b("系系系竼", 4) + context.GetCell().GetWorksheet().GetName() + CellsColor.b("系系系竼", 4) + context.GetCellName());
		}
		double num = 0;
		object obj = null;
		SpreadsheetNode ptg = null;
		for (int i = 0; i < node.Children().Count; i++)
		{
			ptg = (SpreadsheetNode)node.Children()[i];
			obj = this.ahxo(ptg, context);
			// Null results are skipped and add nothing to the count.
			if (obj == null)
			{
				continue;
			}
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
			case TypeCode.DateTime:
				num++;
				break;
			case TypeCode.Double:
			{
				// The first payload byte decides whether the double is itself a count to add or
				// counts as one value; a null or empty payload counts as one value.
				byte[] array = ptg.Payload();
				if (array == null || array.Length <= 0)
				{
					num++;
					break;
				}
				byte b = array[0];
				bool flag2 = b == 23 || (b >= 35 && b <= 37) || b == 45 || b == 59 || (b >= 67 && b <= 69) || b == 77 || b == 91 || (b >= 99 && b <= 101) || b == 109 || b == 123;
				if (flag2)
				{
					// For these byte values the evaluated double is added as a partial count, so a
					// child that evaluates to 3 adds 3, not 1.
					num += (double)obj;
				}
				else
				{
					num++;
				}
				break;
			}
			case TypeCode.String:
			{
				string text = (string)obj;
				// A string adds one only when NameValidator.adjy accepts it; other strings add
				// nothing.
				if (NameValidator.adjy(text))
				{
					num += 1.0;
				}
				break;
			}
			default:
				// Arrays add their numeric leaves through ArrayOperations.CountNumericLeaves,
				// error values add nothing, and any other type adds one.
				if (obj is Array)
				{
					num += ArrayOperations.CountNumericLeaves(obj);
				}
				else if (!(obj is ErrorValue3))
				{
					num++;
				}
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts the arguments that are not empty.
	/// </summary>
	/// <param name="node">Function node</param>
	/// <param name="context">Evaluation context</param>
	/// <returns>The count</returns>
	object EvaluateCountAll(SpreadsheetNode node, EvaluationContext2 context)
	{
		// This has the same argument rule as EvaluateCount: one to 30 children, otherwise it
		// throws.
		bool flag = node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30;
		if (flag)
		{
			throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.b("系系系竼", 4) + context.GetCell().GetWorksheet().GetName() + CellsColor.b("系系系竼", 4) + context.GetCellName());
		}
		double num = 0;
		object obj = null;
		SpreadsheetNode ptg = null;
		for (int i = 0; i < node.Children().Count; i++)
		{
			ptg = (SpreadsheetNode)node.Children()[i];
			obj = this.ahxo(ptg, context);
			if (obj == null)
			{
				continue;
			}
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
			case TypeCode.DateTime:
			// Unlike EvaluateCount, every string adds one here, including an empty string.
			case TypeCode.String:
				num += 1;
				break;
			case TypeCode.Double:
			{
				byte[] array = ptg.Payload();
				if (array == null || array.Length <= 0)
				{
					num += 1;
					break;
				}
				byte b = array[0];
				// This set of first-byte values is wider than the one in EvaluateCount; matching
				// children add their double result instead of one.
				bool flag2 = (b >= 35 && b <= 37) || (b >= 44 && b <= 45) || (b >= 58 && b <= 59) || (b >= 67 && b <= 69) || (b >= 76 && b <= 77) || (b >= 90 && b <= 91) || (b >= 99 && b <= 101) || (b >= 108 && b <= 109) || (b >= 122 && b <= 123);
				if (flag2)
				{
					num += (double)obj;
				}
				else
				{
					num += 1;
				}
				break;
			}
			default:
				// Arrays add ArrayOperations.CountElements, while error values and other unlisted
				// types add nothing.
				if (obj is Array)
				{
					num += ArrayOperations.CountElements(obj);
				}
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts the blank values of the first argument.
	/// </summary>
	/// <param name="node">Function node</param>
	/// <param name="context">Evaluation context</param>
	/// <returns>The count of blank values</returns>
	object EvaluateCountBlank(SpreadsheetNode node, EvaluationContext2 context)
	{
		// Only the first child is evaluated and any later children are ignored, so the node must
		// have at least one child.
		object array = ahxo((SpreadsheetNode)node.Children()[0], context);
		bool flag = array == null;
		if (flag)
		{
			// A null result counts as one blank.
			return 1d;
		}
		bool flag3 = array is Array;
		double result;
		if (flag3)
		{
			// An array result is counted through ArrayOperations.CountLeaves.
			double num = ArrayOperations.CountLeaves(array);
			result = num;
		}
		else
		{
			bool flag4 = array is string;
			// A scalar counts as one only when it is an empty string; any other scalar gives zero.
			if (flag4 && ((string)array).Length == 0)
			{
				return 1d;
			}
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Joins the values of all arguments into one text.
	/// </summary> 
	/// <param name="node">Function node</param>
	/// <param name="context">Evaluation context</param>
	/// <returns>The joined text, or the first error value found.</returns>
	object EvaluateConcatenate(SpreadsheetNode node, EvaluationContext2 context)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < node.Children().Count; i++)
		{
			SpreadsheetNode ptg = (SpreadsheetNode)node.Children()[i];
			object obj = this.ahxo(ptg, context);
			// Null results add nothing, and the first error value ends the loop and is returned in
			// place of the text built so far.
			if (obj == null)
			{
				continue;
			}
			bool flag2 = obj is ErrorValue3;
			if (flag2)
			{
				return obj;
			}
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
			{
				bool flag4 = (bool)obj;
				if (flag4)
				{
					// Booleans are written as decoded literal text rather than through
					// bool.ToString.
					stringBuilder.Append(CellsColor.b("渞", 19));
				}
				else
				{
					stringBuilder.Append(CellsColor.b("渴", 19));
				}
				break;
			}
			case TypeCode.DateTime:
			{
				// Dates are turned into a serial number using a setting taken from Context2 and
				// appended as that number, so a date never appears as formatted date text.
				double num = DateConverter.anfe((DateTime)obj, this.Context2.ahgo().abzi());
				stringBuilder.Append(num);
				break;
			}
			default:
				// Every other value, doubles included, is appended through its ToString.
				stringBuilder.Append(obj.ToString());
				break;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Determines whether an ancestor of the node carries the marker label.
	/// </summary>
	/// <param name="node">Function node</param>
	/// <returns>True if such an ancestor exists</returns>
	bool HasLabeledAncestor(SpreadsheetNode node)
	{
		SpreadsheetNode parent = node.Parent();
		bool flag = false;
		// The search starts at the parent, so the node's own label is never checked; it stops at
		// the first ancestor whose label matches, or returns false after passing the root.
		while (!flag && parent != null)
		{
			string text = parent.Label();
			bool flag5 = text != null && text == CellsColor.b("渞", 19);
			if (flag5)
			{
				flag = true;
			}
			else
			{
				parent = parent.Parent();
			}
		}
		return flag;
	}

	/// <summary>
	/// Returns the size of the argument.
	/// </summary>
	/// <param name="node">Function node</param>
	/// <param name="context">Evaluation context</param>
	/// <returns>The size of the argument.</returns>
	object EvaluateSize(SpreadsheetNode node, EvaluationContext2 context)
	{
		// Exactly one argument is required.
		bool flag = node.Children() == null || node.Children().Count != 1;
		if (flag)
		{
			throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.b("系系系竼", 14) + context.GetCell().GetWorksheet().GetName() + CellsColor.b("系系系竼", 14) + context.GetCellName());
		}
		SpreadsheetNode ptg = (SpreadsheetNode)node.Children()[0];
		// A payload of at least two bytes whose first byte is 30 or 31 returns 1 without
		// evaluating the argument.
		bool flag3 = ptg.Payload() != null && ptg.Payload().Length > 1;
		if (flag3)
		{
			byte b = ptg.Payload()[0];
			bool flag4 = b == 30 || b == 31;
			if (flag4)
			{
				return 1d;
			}
		}
		object obj = this.ahxo(ptg, context);
		bool flag2 = obj is ErrorValue3;
		if (flag2)
		{
			return obj;
		}
		bool flag5 = obj is Array;
		if (flag5)
		{
			Array array = (Array)obj;
			// An array returns its total element count across all dimensions, which is what
			// Array.Length gives; for example, a 2 by 3 array returns 6.
			return (double)array.Length;
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		bool flag6 = typeCode != TypeCode.Double;
		if (flag6)
		{
			// A value that is neither an array nor a double returns the value error, and a double
			// is returned unchanged.
			return ErrorValue3.Value;
		}
		return obj;
	}

	/// <summary>
	/// Returns the row or column position of the argument or of the current cell.
	/// </summary>
	/// <param name="node">Function node</param>
	/// <param name="context">Evaluation context</param>
	/// <returns>The position</returns>
	object EvaluatePosition(SpreadsheetNode node, EvaluationContext2 context)
	{
		SpreadsheetNode ptg = null;
		object obj = null;
		// With no arguments the current cell's one-based row or column is returned, chosen by
		// comparing the node label with a marker, and a null context gives 1.
		bool flag8 = node.Children() == null || node.Children().Count == 0;
		if (flag8)
		{
			if (context == null)
			{
				return 1d;
			}
			bool flag5 = node.Label() == CellsColor.b("系系系竼", 18);
			if (flag5)
			{
				// Row and column indexes in the context are zero-based, so row index 4 returns 5.
				return (double)(context.GetRow() + 1);
			}
			return (double)(context.GetColumn() + 1);
		}
		bool flag = node.Children().Count > 1;
		if (flag)
		{
			throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.b("系系系竼", 18) + context.GetCell().GetWorksheet().GetName() + CellsColor.b("系系系竼", 18) + context.GetCellName());
		}
		ptg = (SpreadsheetNode)node.Children()[0];
		byte[] array = ptg.Payload();
		bool flag2 = array != null;
		if (flag2)
		{
			byte b = array[0];
			// A child whose first payload byte is one of these values is rejected before it is
			// evaluated.
			bool flag3 = b == 29 || b == 30 || b == 31 || b == 23;
			if (flag3)
			{
				throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.b("系系系竼", 18) + context.GetCell().GetWorksheet().GetName() + CellsColor.b("系系系竼", 18) + context.GetCellName());
			}
		}
		obj = this.ahxo(ptg, context);
		bool flag4 = obj is ErrorValue3;
		if (flag4)
		{
			return obj;
		}
		// A double result is returned as it is, an array result is also returned unchanged, and
		// anything else becomes the value error.
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		bool flag6 = typeCode != TypeCode.Double;
		if (!flag6)
		{
			return obj;
		}
		bool flag7 = obj is Array;
		if (flag7)
		{
			return obj;
		}
		return ErrorValue3.Value;
	}
}
