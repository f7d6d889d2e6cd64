/*
 * Routes formula evaluation to one of two engines chosen at construction from UseLightEvaluator:
 * the lighter Evaluator3 or FormulaEvaluator3. Only the chosen engine is created, and each method
 * checks the same flag again to reach it, so the flag must return the same answer for the router's
 * whole life. Otherwise the method would use the field that is still null. Callers turn formula
 * text or a cell's stored formula into a SpreadsheetNode through the workbook's parser, then
 * evaluate it with ReadRecord.
 */
using Spire;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;

internal class StorageRouter
{
	private EvaluationContext context;

	private FormulaEvaluator3 formulaEvaluator;

	private Evaluator3 evaluator;

	internal StorageRouter(EvaluationContext context)
	{
		this.context = context;
		if (this.context.UseLightEvaluator())
		{
			evaluator = new Evaluator3(this.context);
		}
		else
		{
			formulaEvaluator = new FormulaEvaluator3(this.context);
		}
	}

	internal object LoadObject(EvaluationContext2 cell, string formulaText)
	{
		// Compiles the text at the cell's row and column, so relative references resolve from that
		// cell, then builds a node from the tokens at offset 0.
		byte[] tokens = context.Workbook().FormulaParser().Compile(formulaText, cell.Row(), cell.Column(), ParseFlags.None, ValueKind2.Value, true, false);
		SpreadsheetNode node = context.Workbook().FormulaParser().Compile(cell, tokens, 0);
		return ReadRecord(node, cell);
	}

	internal object FindObject(EvaluationContext2 cell)
	{
		SpreadsheetNode node = context.Workbook().FormulaParser().Compile(cell);
		// Null from the parser means the cell yields no node, and null is then returned without
		// any evaluation.
		if (node != null)
		{
			return ReadRecord(node, cell);
		}
		return null;
	}

	internal ColorPalette Storage
	{
		get
		{
			if (context.UseLightEvaluator())
			{
				return evaluator.Palette;
			}
			return formulaEvaluator.Context;
		}
		set
		{
			if (context.UseLightEvaluator())
			{
				evaluator.Palette = value;
			}
			else
			{
				formulaEvaluator.Context = value;
			}
		}
	}

	internal void Flush()
	{
		if (context.UseLightEvaluator())
		{
			evaluator.Flush();
		}
		else
		{
			formulaEvaluator.Flush();
		}
	}

	internal void ApplyFlag(bool flag)
	{
		// Only the light engine has this flag, so the call does nothing under the full engine.
		if (context.UseLightEvaluator())
		{
			evaluator.FlagEnabled = flag;
		}
	}

	internal object ReadRecord(SpreadsheetNode node, EvaluationContext2 cell)
	{
		if (context.UseLightEvaluator())
		{
			return evaluator.Evaluate(node, cell);
		}
		return formulaEvaluator.Evaluate(node, cell);
	}

	internal object ReadValue(EvaluationContext2 cell)
	{
		if (context.UseLightEvaluator())
		{
			return evaluator.ResolveValue(cell);
		}
		return formulaEvaluator.ResolveValue(cell);
	}

	internal void Reset()
	{
		// Only the full engine has pending work to process here, so the call does nothing under
		// the light engine.
		if (!context.UseLightEvaluator())
		{
			formulaEvaluator.ProcessPending();
		}
	}

	internal void WriteRows(EvaluationContext2 cell)
	{
		CellRange5 area = cell.Container().Bounds();
		for (int outer = area.firstColumn; outer <= area.lastColumn; outer++)
		{
			Row2 row = cell.Sheet().Rows().GetRow(outer);
			if (row == null)
			{
				continue;
			}
			for (int inner = area.firstRow; inner <= area.lastRow; inner++)
			{
				EvaluationContext2 current = row.GetCell(inner);
				// Skips empty cells, cells without a formula and cells whose dependency level is
				// not 0.
				if (current == null || !current.HasFormula() || current.DependencyLevel() != 0)
				{
					continue;
				}
				SpreadsheetNode node = context.Workbook().FormulaParser().Compile(current);
				if (node == null)
				{
					// A formula that compiles to no node gets state 2 and no value. A cell that
					// compiles is marked 1 before evaluation, then its result is stored with 2.
					current.SetState((byte)2);
					continue;
				}
				current.SetState((byte)1);
				object value = null;
				value = ((!context.UseLightEvaluator()) ? formulaEvaluator.Evaluate(node, current) : evaluator.Evaluate(node, current));
				current.SetValue(value, (byte)2);
			}
		}
	}

	internal void WriteValue(bool flag, CacheOptions options)
	{
		if (context.UseLightEvaluator())
		{
			evaluator.WriteValue(flag, options);
		}
		else
		{
			formulaEvaluator.WriteValue(flag, options);
		}
	}
}
