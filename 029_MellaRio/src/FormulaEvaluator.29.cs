/*
 * Evaluates a parsed formula tree for a cell by switching on node kind, then on the first byte of
 * operator nodes, and sending each case to a handler method. Before that, Evaluate reads a row and
 * a column from a formula cell's data. If they differ from the cell's own position, it settles the
 * result through the cell stored at those coordinates. Binary operators combine scalars directly,
 * and they apply a scalar to every element when one operand is a jagged object[][] array.
 * Initialize sets the calculation state, and Reset clears it along with the per-run collections.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	internal Random random;
	internal DeliveryMode Mode;
#pragma warning disable CS0169
	internal bool IsArrayContext;
	private bool HasPending;
	private ArrayList Entries;
	private Hashtable cache;
	private Hashtable nameTable = new Hashtable(); 
	private int[] pendingIndices;
	private CalcState state;
	private int depth;
	internal Workbook3 Context;
	private bool Suspended;
	private Hashtable Index;
	private ArrayList Records;
	private ArrayList PendingCells = new ArrayList();
	private int Budget;
#pragma warning restore CS0169

	internal FormulaEvaluator(Workbook3 A_0)
	{
		Context = A_0;
		Entries = new ArrayList();
		cache = new Hashtable();

		// Budget is copied into a field once, when the evaluator is constructed.
		Budget = A_0.BookModel().xgu();
		random = new Random();
	}

	internal void Initialize(bool A_0, CalcState A_1)
	{
		state = A_1;
		HasPending = A_0;
	}

	/// <summary>
	/// Reset keeps the same Entries and cache instances and sets state to null, so Initialize must
	/// run again before state is read. Index is null-checked because this file never assigns it.
	/// </summary>
	internal void Reset()
	{
		Entries.Clear();
		cache.Clear();
		state = null;
		Index?.Clear();
		depth = 0;
		pendingIndices = null;
	}
	/// <summary>
	/// A Cell3 element is resolved on demand, and its value is written back into the caller's row.
	/// Later reads of the same slot then get the value instead of the cell.
	/// </summary>
	private object ResolveElement(object[][] A_0, int A_1, int A_2)
	{
		object obj = A_0[A_1];
		object[] array = (object[])obj;
		obj = array[A_2];
		if (obj is Cell3)
		{
			obj = ResolveValue((Cell3)obj);
			array[A_2] = obj;
		}
		return obj;
	}

	internal object Evaluate(FormulaNode2 A_0, Cell3 A_1)
	{
		bool flag;
		object obj = null;
		if (A_1 != null)
		{
			flag = A_1.IsFormula();
		}
		else
		{
			flag = false;
		}
		if (flag)
		{
			byte[] array = A_1.GetData();
			// The int at byte offset 5 and the value read at offset 9 give a row and a column. If
			// either differs from this cell's own position, the result comes from the cell at
			// those coordinates.
			int @int = BitConverter.ToInt32(array, 5);
			int @int2 = BitHelper.amcp(array, 9);
			if (@int != A_1.GetRow() || @int2 != A_1.GetColumn())
			{
				Cell3 g = A_1.Workbook2().adzx(@int, @int2, false);
				byte weight = g.Weight();
				// Weight 0 parses and evaluates that cell's formula, spreads the result with
				// FillArrayRange, and returns this cell's resolved value. Weight 1 gives a
				// reference error, and weight 2 resolves directly. Other weights, or a failed
				// parse, fall through to evaluating A_0.
				switch (weight)
				{
					case 0:
						{
							FormulaNode2 node = Context.acym().rew().ParseCellFormula(g);
							if (node != null)
							{
								obj = Evaluate(node, g);
								FormulaCodec.FillArrayRange(obj, g);
								return A_1.Resolve();
							}
							break;
						}
					case 1:
						return ErrorValue.Reference;
					case 2:
						return A_1.Resolve();
				}
			}
		}
		if (A_0 == null)
		{
			return null;
		}
		// Node kinds not listed here leave obj null.
		NodeKind pdk = A_0.pdk();
		switch (pdk)
		{
			case NodeKind.Reference:
				obj = uxw(A_0, A_1);
				break;
			case NodeKind.Operator:
				obj = EvaluateName(A_0, A_1);
				break;
			case NodeKind.Constant:
			case NodeKind.Function:
				obj = uyb(A_0, A_1);
				break;
		}
		return obj;
	}
	private object EvaluateName(FormulaNode2 A_0, Cell3 A_1)
	{
		// Paired bytes such as 0x03 and 0x12 share a handler, and unlisted bytes return null.
		byte b = A_0.pdh()[0];
		switch (b)
		{
			case 0x03:
			case 0x12:
				return EvaluateCriteria(A_0, A_1);
			case 0x04:
			case 0x13:
				return EvaluateOperand(A_0, A_1);
			case 0x05:
				return EvaluateMultiply(A_0, A_1);
			case 0x06:
				return EvaluateRange2(A_0, A_1);
			case 0x07:
				return EvaluateBinaryOperands(A_0, A_1);
			case 0x08:
				return EvaluateConcatenation(A_0, A_1);
			case 0x09:
			case 0x0A:
			case 0x0B:
			case 0x0C:
			case 0x0D:
			case 0x0E:
				return EvaluateRange(A_0, A_1);
			case 0x0F:
				return uwv(A_0, A_1);
			case 0x10:
				return EvaluateArray(A_0, A_1);
			case 0x11:
				return uww(A_0, A_1);
			case 0x14:
				return EvaluateAggregate(A_0, A_1);
			case 0x15:
				return EvaluateUnary(A_0, A_1);
			case 0x24:
			case 0x44:
			case 0x64:
				return uxw(A_0, A_1);
		}
		return null;
	}

	private object EvaluateUnary(FormulaNode2 A_0, Cell3 A_1)
	{
		return Evaluate((FormulaNode2)(A_0.pdj()[0]), A_1);
	}

	/// <summary>
	/// Errors pass through unchanged. A null result becomes 0.0, and a double is divided by 100, so
	/// 25.0 becomes 0.25. Any other type yields ErrorValue.Value. Function nodes take the default
	/// branch.
	/// </summary>
	private object EvaluateAggregate(FormulaNode2 A_0, Cell3 A_1)
	{
		object obj;
		FormulaNode2 node = (FormulaNode2)(A_0.pdj()[0]);
		NodeKind pdk = node.pdk();
		switch (pdk)
		{
			case NodeKind.Reference:
				obj = uxw(node, A_1);
				break;
			case NodeKind.Operator:
				obj = EvaluateName(node, A_1);
				break;
			case NodeKind.Constant:
				obj = uyb(node, A_1);
				break;
			default:
				obj = null;
				break;
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		obj = CellValueHelpers.FormatCellText(obj, Context.BookModel().xga());
		if (obj == null)
		{
			return 0.0;
		}
		if (Type.GetTypeCode(obj.GetType()) == TypeCode.Double)
		{
			return (double)obj / 100.0;
		}
		return ErrorValue.Value; 
	}

	/// <summary>
	/// The first operand that evaluates to an error is returned, and the second is then not
	/// evaluated. Both values are flattened into one row with the left values first, so 2 and 3
	/// values give a 1x5 array.
	/// </summary>
	private object EvaluateArray(FormulaNode2 A_0, Cell3 A_1)
	{
		FormulaNode2 node = (FormulaNode2)(A_0.pdj()[0]);
		FormulaNode2 node2 = (FormulaNode2)(A_0.pdj()[1]);
		object obj = Evaluate(node, A_1);
		if (obj is ErrorValue)
		{
			return obj;
		}
		object obj2 = Evaluate(node2, A_1);
		if (obj2 is ErrorValue)
		{
			return obj2;
		}
		ArrayList arrayList = new ArrayList();
		CellValueHelpers.CollectFlatValues(arrayList, obj);
		CellValueHelpers.CollectFlatValues(arrayList, obj2);
		object[][] array = new object[1][];
		array[0] = new object[arrayList.Count];
		for (int i = 0; i < arrayList.Count; i++)
		{
			array[0][i] = arrayList[i];
		}
		return array;
	}

	/// <summary>
	/// Both operands are evaluated before any checks, and errors are not short-circuited here. If
	/// the left operand is an array, the left branch is used even when the right one is also an
	/// array.
	/// </summary>
	private object EvaluateRange(FormulaNode2 A_0, Cell3 A_1)
	{
		object obj = null;
		object obj2 = null;
		FormulaNode2 node = (FormulaNode2)(A_0.pdj()[0]);
		FormulaNode2 node2 = (FormulaNode2)(A_0.pdj()[1]);
		NodeKind pdk = node.pdk();
		switch (pdk)
		{
			case NodeKind.Reference:
				obj = uxw(node, A_1);
				break;
			case NodeKind.Operator:
				obj = EvaluateName(node, A_1);
				break;
			case NodeKind.Constant:
				obj = uyb(node, A_1);
				break;
			default:
				obj = null;
				break;
		}
		pdk = node2.pdk();
		switch (pdk)
		{
			case NodeKind.Reference:
				obj2 = uxw(node2, A_1);
				break;
			case NodeKind.Operator:
				obj2 = EvaluateName(node2, A_1);
				break;
			case NodeKind.Constant:
				obj2 = uyb(node2, A_1);
				break;
			default:
				obj2 = null;
				break;
		}
		if (obj is object[][])
		{
			object[][] rows = (object[][])obj;
			object[][] result = new object[rows.Length][];
			// The result width comes from the first row. A null row is filled with the result of
			// comparing null against the right operand.
			int width = rows[0].Length;
			for (int i = 0; i < rows.Length; i++)
			{
				object[] row = rows[i];
				result[i] = new object[width];
				if (row != null)
				{
					for (int j = 0; j < row.Length; j++)
					{
						result[i][j] = ConvertResult(row[j], obj2, A_0.pdh()[0]);
					}
				}
				else
				{
					object value = ConvertResult((object)null, obj2, A_0.pdh()[0]);
					for (int j = 0; j < width; j++)
					{
						result[i][j] = value;
					}
				}
			}
			return result;
		}
		if (obj2 is object[][])
		{
			object[][] rows = (object[][])obj2;
			object[][] result = new object[rows.Length][];
			for (int i = 0; i < rows.Length; i++)
			{
				object[] row = rows[i];
				result[i] = new object[row.Length];
				for (int j = 0; j < row.Length; j++)
				{
					result[i][j] = ConvertResult(obj, row[j], A_0.pdh()[0]);
				}
			}
			return result;
		}
		// When this workbook setting is on, whitespace-only strings count as 0.0. For example, "
		// " compared with 5 becomes 0.0 compared with 5.
		if (A_1 != null && A_1.Workbook2().aead().jtd())
		{
			if (obj is string && ((string)obj).Trim() == "")
			{
				obj = 0.0;
			}
			if (obj2 is string && ((string)obj2).Trim() == "")
			{
				obj2 = 0.0;
			}
		}
		// flag3 becomes false only when pdi() matches the lookup value. The array branches above
		// always pass true through ConvertResult.
		bool flag3 = true;
		if (A_0.pdi() != null)
		{
			if (A_0.pdi().pdg() == RecordTableEnumerator.b("", 0))
			{
				flag3 = false;
			}
		}
		return EvaluateComparison(obj, obj2, A_0.pdh()[0], flag3);
	}

	/// <summary>
	/// ConvertResult is the per-element form of EvaluateComparison, with the final flag fixed to
	/// true.
	/// </summary>
	private object ConvertResult(object A_0, object A_1, byte A_2)
	{
		return EvaluateComparison(A_0, A_1, A_2, true);
	}


}
