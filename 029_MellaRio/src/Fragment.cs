// Written from its callers: one value of a chart series' category or value list (FormulaExpression.GetContextSheet
// CreateValueList/CreateAndAddValue, SheetValueHelpers, ItemList2, SheetXmlWriter2.3), the third meaning the A code gives
// FormulaRecord3 (FormulaRecord3.2 is the HFPicture record, FormulaRecord3.cs out); the B name is Fragment (NodeList.cs, out).
// Declared nowhere; its other rendering is CellValue2.cs (out; ParsedFormula's list), whose body this follows, with the
// cell kind as CellType2 (Cell3.ValueType()). Fields by the twin: frg Value, frh Position (outline level), fri Text (number
// format), frj IsVisible, frk IsNull, frl HasError (the twin sets it from IsAutoWrap), frm the kind; frn() GetText().
// SheetValueHelpers names the kind CellType and the value NumberValue.
using System;

internal class Fragment
{
	internal object frg;

	internal int frh;

	internal string fri;

	internal bool frk;

	internal bool frl;

	internal CellType2 frm;

	internal bool frj = true;

	internal Fragment()
	{
	}

	internal Fragment(object value, int position, string text)
	{
		frg = value;
		frh = position;
		fri = text;
		if (value == null || (value is string && string.IsNullOrEmpty(value as string)))
		{
			frm = CellType2.Blank;
			frk = true;
			return;
		}
		frk = false;
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
				frm = CellType2.Boolean;
				break;
			case TypeCode.DateTime:
				frm = CellType2.DateTime;
				break;
			case TypeCode.String:
				frm = CellType2.String;
				break;
			case TypeCode.Double:
			case TypeCode.Int32:
				frm = CellType2.Number;
				break;
		}
	}

	internal CellType2 CellType
	{
		get { return frm; }
		set { frm = value; }
	}

	internal object NumberValue
	{
		get { return frg; }
		set { frg = value; }
	}

	internal string frn()
	{
		if (frg == null)
		{
			return "";
		}
		return frg.ToString();
	}
}
