using System.Data.Common;

internal partial class FormulaEvaluator
{
	internal DeliveryMode Mode;
	
	internal void DispatchTo(Cell3 A_0, Cell3 A_1)
	{
		// Only the default mode attaches A_0 as a child of A_1.
		if (this.Mode != default(DeliveryMode))
		{
			return;
		}


		A_1.AddChild(A_0);


	}
	
	 private object EvaluateArgument(FormulaNode2 A_0, Cell3 A_1)
	{
	
		

		return FrequencyAnalyzer.FindMostFrequentItem(this.Evaluate((FormulaNode2)A_0.pdj()[0], A_1));
	}
	
	 private object EvaluateAsNumber(FormulaNode2 A_0, Cell3 A_1)
	{
		object obj = this.Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		if (obj == null)
		{
			return ErrorValue2.Value;
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		string text = obj.ToString();
		if (text.Length == 0)
		{
			return ErrorValue2.Value;
		}
		// The UTF-16 code unit, not a code point: for "A" this returns 65.0.
		return (double)text[0];
	}
	
	 private object EvaluateAndConvert(FormulaNode2 A_0, Cell3 A_1)
	{
		return ScalarZalnenor.ayam(this.Evaluate((FormulaNode2)A_0.pdj()[0], A_1));
	}
	
	 private object EvaluateFunctionCall(FormulaNode2 A_0, Cell3 A_1)
	{
		object obj = this.Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		if (obj == null)
		{
			return ErrorValue2.Value;
		}
		// Argument 0 is checked for null but not for ErrorValue2; any value is passed on as its
		// ToString() text. Argument 1 must evaluate to a CellRange5.
		object obj2 = this.Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
		if (!(obj2 is CellRange5))
		{
			return ErrorValue2.Value;
		}
		// Arguments from index 2 on fill this array in order. The first null gives #VALUE and the
		// first ErrorValue2 is returned unchanged, so later arguments are not evaluated.
		object[] array = new object[A_0.pdj().Count - 2];
		for (int i = 2; i < A_0.pdj().Count; i++)
		{
			object obj3 = this.Evaluate((FormulaNode2)A_0.pdj()[i], A_1);
			if (obj3 == null)
			{
				return ErrorValue2.Value;
			}
			if (obj3 is ErrorValue2)
			{
				return obj3;
			}
			array[i - 2] = obj3;
		}
		CellRange5 range = (CellRange5)obj2;
		return range.ayfp.jss().rln(range.ayfq.abnv, range.ayfq.abnx, obj.ToString(), array);
	}
}
