using System;
using System.Collections;
using System.Globalization;

internal class RangeValue
{
	private NodeCollection owner;

	private DataValidationType format;

	private string formula;

	private string comment;

	private string label;

	private string tag;

	private string text;

	private string displayText;

	internal ArrayList Regions;

	private LevelKind style;

	internal byte[] RawData;

	internal byte[] RawAltData;

	private bool isDefault = true;

	private MellaRio.ValidationComparisonOperator kind = MellaRio.ValidationComparisonOperator.GreaterOrEqual;

	private CellScope scope = CellScope.Stop;

	private bool isVisible = true;

	private bool isHidden = true;

	private bool isReadOnly = true;

	private bool isCalculated = true;

	internal RangeValue(NodeCollection A_0)
	{
		Regions = new ArrayList();
		owner = A_0;
	}

	internal bool IsModified
	{
		get
		{
			return isDefault;
		}
	}

	public MellaRio.ValidationComparisonOperator Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
			if (kind != MellaRio.ValidationComparisonOperator.GreaterOrEqual)
			{
				isDefault = false;
			}
		}
	}

	public CellScope Scope
	{
		get
		{
			return scope;
		}
		set
		{
			scope = value;
			if (scope != CellScope.Stop)
			{
				isDefault = false;
			}
		}
	}

	public DataValidationType Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
			if (format != DataValidationType.AnyValue)
			{
				isDefault = false;
			}
		}
	}

	public string Formula
	{
		get
		{
			return formula;
		}
		set
		{
			formula = value;
			if (formula != null && formula != "")
			{
				isDefault = false;
			}
		}
	}

	public string Comment
	{
		get
		{
			return comment;
		}
		set
		{
			comment = value;
			if (comment != null && comment != "")
			{
				isDefault = false;
			}
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
			if (label != null && label != "")
			{
				isDefault = false;
			}
		}
	}

	public string Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
			if (tag != null && tag != "")
			{
				isDefault = false;
			}
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
			if (!value)
			{
				isDefault = false;
			}
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
			if (!value)
			{
				isDefault = false;
			}
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return isReadOnly;
		}
		set
		{
			isReadOnly = value;
			if (!value)
			{
				isDefault = false;
			}
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			RawData = null;
			text = value;
			if (value != null && value != "")
			{
				isDefault = false;
			}
		}
	}

	public object Value
	{
		get
		{
			byte[] data = Data;
			if (data == null)
			{
				return Text;
			}
			object recordValue = DecodeValue(owner.Owner.jsn(), data, 0, Format);
			if (recordValue == null)
			{
				return Text;
			}
			return recordValue;
		}
		set
		{
			RawData = EncodeValue(value);
			if (RawData == null)
			{
				Text = value.ToString();
			}
			else
			{
				text = value.ToString();
			}
		}
	}

	public object AltValue
	{
		get
		{
			byte[] data = AltData;
			if (data == null)
			{
				return DisplayText;
			}
			object recordValue = DecodeValue(owner.Owner.jsn(), data, 0, Format);
			if (recordValue == null)
			{
				return DisplayText;
			}
			return recordValue;
		}
		set
		{
			RawAltData = EncodeValue(value);
			if (RawAltData == null)
			{
				DisplayText = value.ToString();
			}
			else
			{
				displayText = value.ToString();
			}
		}
	}

	internal byte[] EncodeValue(object A_0)
	{
		A_0 = ValueConverter.amsa(A_0, owner.Owner.jsn().rdq().acyd().xga());
		double num = 0.0;
		if (A_0 == null)
		{
			return null;
		}
		num = (double)A_0;
		switch (Format)
		{
		case DataValidationType.WholeNumber:
		case DataValidationType.Decimal:
		case DataValidationType.Date:
		case DataValidationType.Time:
		case DataValidationType.TextLength:
			break;
		default:
			return null;
		}
		if ((double)(int)num != num)
		{
			byte[] bytes = new byte[9]
			{
				31,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			Array.Copy(BitConverter.GetBytes(num), 0, bytes, 1, 8);
			return bytes;
		}
		int num2 = (int)num;
		if (num2 > 65535 || num2 < 0)
		{
			byte[] bytes2 = new byte[9]
			{
				31,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			Array.Copy(BitConverter.GetBytes(num), 0, bytes2, 1, 8);
			return bytes2;
		}
		byte[] bytes3 = new byte[3] { 30, 0, 0 };
		Array.Copy(BitConverter.GetBytes((ushort)num2), 0, bytes3, 1, 2);
		return bytes3;
	}

	public string DisplayText
	{
		get
		{
			return displayText;
		}
		set
		{
			RawAltData = null;
			displayText = value;
			if (value != null && value != "")
			{
				isDefault = false;
			}
		}
	}

	internal void SetText(string A_0)
	{
		text = A_0;
	}

	internal void SetDisplayText(string A_0)
	{
		displayText = A_0;
	}

	public bool IsCalculated
	{
		get
		{
			return isCalculated;
		}
		set
		{
			isCalculated = value;
			if (!value)
			{
				isDefault = false;
			}
		}
	}

	internal int[] GetOrigin()
	{
		if (Regions != null && Regions.Count != 0)
		{
			CellRange7 range = (CellRange7)Regions[0];
			return new int[2]
			{
				range.StartRow,
				range.EndRow
			};
		}
		return null;
	}

	public ArrayList Rectangles
	{
		get
		{
			return Regions;
		}
	}

	public void AddRegion(CellRange7 A_0)
	{
		owner.ExcludeRectFromNode(A_0, this);
		Regions.Add(A_0);
	}

	public void RemoveRegion(CellRange7 A_0)
	{
		if (Regions == null)
		{
			return;
		}
		if (Regions.Count == 0)
		{
			return;
		}
		int num = Regions.Count - 1;
		while (num >= 0)
		{
			CellRange7 range = (CellRange7)Regions[num];
			bool empty = false;
			CellRange7 overlap = Intersect(A_0, range, out empty);
			if (!empty)
			{
				if (overlap.StartRow > range.StartRow)
				{
					CellRange7 range3 = default(CellRange7);
					range3.StartRow = range.StartRow;
					range3.StartColumn = overlap.StartRow - 1;
					range3.EndRow = range.EndRow;
					range3.EndColumn = range.EndColumn;
					Regions.Add(range3);
				}
				if (overlap.StartColumn < range.StartColumn)
				{
					CellRange7 range4 = default(CellRange7);
					range4.StartRow = overlap.StartColumn + 1;
					range4.StartColumn = range.StartColumn;
					range4.EndRow = range.EndRow;
					range4.EndColumn = range.EndColumn;
					Regions.Add(range4);
				}
				range.StartRow = overlap.StartRow;
				range.StartColumn = overlap.StartColumn;
				if (overlap.EndRow > range.EndRow)
				{
					CellRange7 range5 = default(CellRange7);
					range5.StartRow = range.StartRow;
					range5.StartColumn = range.StartColumn;
					range5.EndRow = range.EndRow;
					range5.EndColumn = overlap.EndRow - 1;
					Regions.Add(range5);
				}
				if (overlap.EndColumn < range.EndColumn)
				{
					CellRange7 range6 = default(CellRange7);
					range6.StartRow = range.StartRow;
					range6.StartColumn = range.StartColumn;
					range6.EndRow = overlap.EndColumn + 1;
					range6.EndColumn = range.EndColumn;
					Regions.Add(range6);
				}
				Regions.RemoveAt(num);
			}
			num--;
		}
	}

	internal static CellRange7 Intersect(CellRange7 A_0, CellRange7 A_1, out bool A_2)
	{
		CellRange7 result = default(CellRange7);
		if (A_0.StartRow < A_1.StartRow)
		{
			result.StartRow = A_1.StartRow;
		}
		else
		{
			result.StartRow = A_0.StartRow;
		}
		if (A_0.EndRow < A_1.EndRow)
		{
			result.EndRow = A_1.EndRow;
		}
		else
		{
			result.EndRow = A_0.EndRow;
		}
		if (A_0.StartColumn < A_1.StartColumn)
		{
			result.StartColumn = A_0.StartColumn;
		}
		else
		{
			result.StartColumn = A_1.StartColumn;
		}
		if (A_0.EndColumn < A_1.EndColumn)
		{
			result.EndColumn = A_0.EndColumn;
		}
		else
		{
			result.EndColumn = A_1.EndColumn;
		}
		A_2 = result.StartRow > result.StartColumn || result.EndRow > result.EndColumn;
		return result;
	}

	public void AddPoint(int row, int column)
	{
		if (Regions == null || Regions.Count == 0)
		{
			return;
		}
		CellRange7 range;
		for (int i = Regions.Count - 1; i >= 0; i--)
		{
			range = (CellRange7)Regions[i];
			if (row < range.StartRow || row > range.StartColumn)
			{
				continue;
			}
			if (column < range.EndRow || column > range.EndColumn)
			{
				continue;
			}
			if (row > range.StartRow)
			{
				CellRange7 range2 = default(CellRange7);
				range2.StartRow = range.StartRow;
				range2.StartColumn = row - 1;
				range2.EndRow = range.EndRow;
				range2.EndColumn = range.EndColumn;
				Regions.Add(range2);
			}
			if (row < range.StartColumn)
			{
				CellRange7 range3 = default(CellRange7);
				range3.StartRow = row + 1;
				range3.StartColumn = range.StartColumn;
				range3.EndRow = range.EndRow;
				range3.EndColumn = range.EndColumn;
				Regions.Add(range3);
			}
			range.StartRow = row;
			range.StartColumn = row;
			if (column > range.EndRow)
			{
				CellRange7 range4 = default(CellRange7);
				range4.StartRow = row;
				range4.StartColumn = row;
				range4.EndRow = range.EndRow;
				range4.EndColumn = column - 1;
				Regions.Add(range4);
			}
			if (column < range.EndColumn)
			{
				CellRange7 range5 = default(CellRange7);
				range5.StartRow = row;
				range5.StartColumn = row;
				range5.EndRow = column + 1;
				range5.EndColumn = range.EndColumn;
				Regions.Add(range5);
			}
			Regions.RemoveAt(i);
		}
	}

	internal void RefreshText(int A_0, int A_1, SheetContext A_2)
	{
		if (Regions == null)
		{
			return;
		}
		if (Regions.Count == 0)
		{
			return;
		}
		int anchorRow = 0;
		int anchorColumn = 0;
		GetAnchor(out anchorRow, out anchorColumn);
		int firstRow = 1048575;
		int firstColumn = 0;
		for (int num2 = Regions.Count - 1; num2 >= 0; num2--)
		{
			CellRange7 range = (CellRange7)Regions[num2];
			if (range.EndColumn + 1 == A_0 && A_1 > 0)
			{
				range.EndColumn += A_1;
				Regions[num2] = range;
				continue;
			}
			bool empty = false;
			CellRange7 range2 = RangeListOperations.StretchRangeEnd(range, A_0, A_1, ref empty);
			if (empty)
			{
				Regions.RemoveAt(num2);
			}
			else
			{
				Regions[num2] = range2;
				if (range2.StartRow < firstRow)
				{
					firstRow = range2.StartRow;
					firstColumn = range2.EndRow;
				}
			}
		}
		if (Regions.Count == 0)
		{
			return;
		}
		byte[] data = Data;
		if (data != null)
		{
			BinaryFieldCodec.WriteFieldsChecked(A_2, true, A_0, A_1, anchorColumn, firstColumn, 0, data.Length - 1, data);
			text = DecodeText(A_2.jsn(), data, 0, Format, firstRow, firstColumn);
		}
		data = AltData;
		if (data != null)
		{
			BinaryFieldCodec.WriteFieldsChecked(A_2, true, A_0, A_1, anchorColumn, firstColumn, 0, data.Length - 1, data);
			displayText = DecodeText(A_2.jsn(), data, 0, Format, firstRow, firstColumn);
		}
	}

	internal void RefreshTextRange(int A_0, int A_1, SheetContext A_2)
	{
		if (Regions == null)
		{
			return;
		}
		if (Regions.Count == 0)
		{
			return;
		}
		int anchorRow = 0;
		int anchorColumn = 0;
		GetAnchor(out anchorRow, out anchorColumn);
		int firstRow = 1048575;
		int firstColumn = 0;
		for (int num2 = Regions.Count - 1; num2 >= 0; num2--)
		{
			CellRange7 range = (CellRange7)Regions[num2];
			bool empty = false;
			if (A_1 > 0 && A_0 == range.StartColumn + 1)
			{
				range.StartColumn = A_0 + A_1 - 1;
			}
			else
			{
				range = RangeListOperations.StretchRangeStart(range, A_0, A_1, ref empty);
			}
			if (empty)
			{
				Regions.RemoveAt(num2);
			}
			else
			{
				Regions[num2] = range;
				if (range.StartRow < firstRow)
				{
					firstRow = range.StartRow;
					firstColumn = range.EndRow;
				}
			}
		}
		if (Regions.Count == 0)
		{
			return;
		}
		byte[] data = Data;
		if (data != null)
		{
			BinaryFieldCodec.WriteFields(A_2, true, A_0, A_1, anchorRow, firstRow, 0, data.Length - 1, data);
			text = DecodeText(A_2.jsn(), data, 0, Format, firstRow, firstColumn);
		}
		data = AltData;
		if (data != null)
		{
			BinaryFieldCodec.WriteFields(A_2, true, A_0, A_1, anchorRow, firstRow, 0, data.Length - 1, data);
			displayText = DecodeText(A_2.jsn(), data, 0, Format, firstRow, firstColumn);
		}
	}

	internal LevelKind Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	internal byte[] Data
	{
		get
		{
			return RawData;
		}
		set
		{
			RawData = value;
		}
	}

	internal byte[] AltData
	{
		get
		{
			return RawAltData;
		}
		set
		{
			RawAltData = value;
		}
	}

	internal void CopyFrom(RangeValue A_0)
	{
		scope = A_0.scope;
		label = A_0.label;
		tag = A_0.tag;
		text = A_0.text;
		displayText = A_0.displayText;
		isReadOnly = A_0.isReadOnly;
		style = A_0.style;
		isCalculated = A_0.isCalculated;
		formula = A_0.formula;
		comment = A_0.comment;
		isDefault = A_0.isDefault;
		kind = A_0.kind;
		isHidden = A_0.isHidden;
		isVisible = A_0.isVisible;
		format = A_0.format;
		Regions.Clear();
	}

	internal void CloneFrom(RangeValue A_0)
	{
		scope = A_0.scope;
		label = A_0.label;
		tag = A_0.tag;
		text = A_0.text;
		displayText = A_0.displayText;
		isReadOnly = A_0.isReadOnly;
		style = A_0.style;
		isCalculated = A_0.isCalculated;
		formula = A_0.formula;
		comment = A_0.comment;
		isDefault = A_0.isDefault;
		kind = A_0.kind;
		isHidden = A_0.isHidden;
		isVisible = A_0.isVisible;
		format = A_0.format;
		Regions.Clear();
		for (int i = 0; i < A_0.Regions.Count; i++)
		{
			CellRange7 range = (CellRange7)A_0.Regions[i];
			Regions.Add(CellRange7.Clone(range));
		}
	}

	internal void CopyRegion(RangeValue A_0, CellRange7 A_1, SheetContext A_2, CopyOptions A_3)
	{
		scope = A_0.scope;
		label = A_0.label;
		tag = A_0.tag;
		isReadOnly = A_0.isReadOnly;
		style = A_0.style;
		isCalculated = A_0.isCalculated;
		formula = A_0.formula;
		comment = A_0.comment;
		isDefault = A_0.isDefault;
		kind = A_0.kind;
		isHidden = A_0.isHidden;
		isVisible = A_0.isVisible;
		format = A_0.format;
		Regions.Clear();
		Regions.Add(A_1);
		Workbook2 sourceBook = A_0.owner.Owner.jsn();
		Workbook2 targetBook = owner.Owner.jsn();
		if ((object)sourceBook == (object)targetBook)
		{
			if (A_0.RawData != null)
			{
				RawData = FormulaCodec.ExtractRange(sourceBook, targetBook, A_0.RawData, 0, A_1.StartRow, A_1.EndRow);
				text = DecodeText(A_2.jsn(), RawData, 0, Format, A_1.StartRow, A_1.EndRow);
			}
			if (A_0.RawAltData != null)
			{
				RawAltData = FormulaCodec.ExtractRange(sourceBook, targetBook, A_0.RawAltData, 0, A_1.StartRow, A_1.EndRow);
				displayText = DecodeText(A_2.jsn(), RawAltData, 0, Format, A_1.StartRow, A_1.EndRow);
			}
		}
		else
		{
			if (A_0.RawData != null)
			{
				Text = DecodeText(sourceBook, A_0.RawData, 0, Format, A_1.StartRow, A_1.EndRow);
			}
			if (A_0.RawAltData != null)
			{
				DisplayText = DecodeText(sourceBook, A_0.RawAltData, 0, Format, A_1.StartRow, A_1.EndRow);
			}
		}
	}

	internal bool HasValidData()
	{
		Workbook2 workbook = owner.Owner.jsn();
		byte[] data = RawData;
		if (data != null && BinaryFieldCodec.ReadSegmentFlag(workbook, data, 0, data.Length - 1))
		{
			return true;
		}
		if (Kind != MellaRio.ValidationComparisonOperator.Between && Kind != MellaRio.ValidationComparisonOperator.NotBetween)
		{
			return false;
		}
		data = RawAltData;
		if (data != null && BinaryFieldCodec.ReadSegmentFlag(workbook, data, 0, data.Length - 1))
		{
			return true;
		}
		return false;
	}

	private void ShiftRegionAt(CellRange7 A_0, int A_1, int A_2)
	{
		A_0.EndRow += A_2;
		if (A_0.EndColumn + A_2 >= 16383)
		{
			A_0.EndColumn = 16383;
		}
		else
		{
			A_0.EndColumn += A_2;
		}
		Rectangles[A_1] = A_0;
	}

	private void SplitAcrossRows(CellRange7 A_0, CellRange7 A_1, ref int A_2, int A_3)
	{
		CellRange7 element = default(CellRange7);
		element.StartRow = A_0.StartRow;
		element.EndRow = A_0.EndRow;
		element.StartColumn = A_1.StartRow - 1;
		element.EndColumn = A_0.EndColumn;
		Rectangles[A_2] = element;
		if (A_0.StartColumn > A_1.StartColumn)
		{
			if (A_0.EndRow + A_3 <= 16383)
			{
				CellRange7 element2 = default(CellRange7);
				element2.StartRow = A_1.StartRow;
				element2.StartColumn = A_1.StartColumn;
				element2.EndRow = A_0.EndRow + A_3;
				if (A_0.EndColumn + A_3 > 16383)
				{
					element2.EndColumn = 16383;
				}
				else
				{
					element2.EndColumn = A_0.EndColumn + A_3;
				}
				A_2++;
				Rectangles.Insert(A_2, element2);
			}
			CellRange7 element3 = default(CellRange7);
			element3.StartRow = A_1.StartColumn + 1;
			element3.StartColumn = A_0.StartColumn;
			element3.EndRow = A_0.EndRow;
			element3.EndColumn = A_0.EndColumn;
			A_2++;
			Rectangles.Insert(A_2, element3);
		}
		else if (A_0.EndRow + A_3 <= 16383)
		{
			CellRange7 element4 = default(CellRange7);
			element4.StartRow = A_1.StartRow;
			element4.StartColumn = A_0.StartColumn;
			element4.EndRow = A_0.EndRow + A_3;
			if (A_0.EndColumn + A_3 > 16383)
			{
				element4.EndColumn = 16383;
			}
			else
			{
				element4.EndColumn = A_0.EndColumn + A_3;
			}
			A_2++;
			Rectangles.Insert(A_2, element4);
		}
	}

	private void SplitAcrossColumns(CellRange7 A_0, CellRange7 A_1, ref int A_2, int A_3)
	{
		CellRange7 element = default(CellRange7);
		element.StartRow = A_0.StartRow;
		element.StartColumn = A_0.StartColumn;
		element.EndRow = A_0.EndRow;
		element.EndColumn = A_1.EndRow - 1;
		Rectangles[A_2] = element;
		if (A_0.StartColumn > A_1.StartColumn)
		{
			CellRange7 element2 = default(CellRange7);
			element2.StartRow = A_1.StartRow;
			element2.StartColumn = A_1.StartColumn;
			element2.EndRow = A_1.EndRow + A_3;
			if (A_0.EndColumn + A_3 <= 16383)
			{
				element2.EndColumn = A_0.EndColumn + A_3;
			}
			else
			{
				element2.EndColumn = 16383;
			}
			A_2++;
			Rectangles.Insert(A_2, element2);
			CellRange7 element3 = default(CellRange7);
			element3.StartRow = A_1.StartColumn + 1;
			element3.StartColumn = A_0.StartColumn;
			element3.EndRow = A_0.EndRow;
			element3.EndColumn = A_0.EndColumn;
			A_2++;
			Rectangles.Insert(A_2, element3);
		}
		else
		{
			CellRange7 element4 = default(CellRange7);
			element4.StartRow = A_1.StartRow;
			element4.StartColumn = A_0.StartColumn;
			element4.EndRow = A_1.EndRow + A_3;
			if (A_0.EndColumn + A_3 <= 16383)
			{
				element4.EndColumn = A_0.EndColumn + A_3;
			}
			else
			{
				element4.EndColumn = 16383;
			}
			A_2++;
			Rectangles.Insert(A_2, element4);
		}
	}

	internal void SplitRegion(CellRange7 A_0, int A_1)
	{
		if (A_0.EndRow + A_1 > 16383)
		{
			return;
		}
		CellRange7 range;
		for (int num2 = 0; num2 < Rectangles.Count; num2++)
		{
			range = (CellRange7)Rectangles[num2];
			if (range.StartRow >= A_0.StartRow)
			{
				if (range.StartColumn <= A_0.StartColumn)
				{
					if (range.EndRow >= A_0.EndRow)
					{
						ShiftRegionAt(range, num2, A_1);
					}
					else if (range.EndColumn >= A_0.EndRow)
					{
						CellRange7 element = default(CellRange7);
						element.StartRow = range.StartRow;
						element.StartColumn = range.StartColumn;
						element.EndRow = range.EndRow;
						element.EndColumn = A_0.EndRow - 1;
						Rectangles[num2] = element;
						CellRange7 element2 = default(CellRange7);
						element2.StartRow = range.StartRow;
						element2.StartColumn = range.StartColumn;
						element2.EndRow = A_0.EndRow + A_1;
						if (range.EndColumn + A_1 <= 16383)
						{
							element2.EndColumn = range.EndColumn + A_1;
						}
						else
						{
							element2.EndColumn = 16383;
						}
						Rectangles.Insert(++num2, element2);
					}
				}
				else if (range.StartRow <= A_0.StartColumn)
				{
					if (range.EndRow >= A_0.EndRow)
					{
						CellRange7 element3 = default(CellRange7);
						element3.StartRow = range.StartRow;
						element3.StartColumn = A_0.StartColumn;
						element3.EndRow = range.EndRow + A_1;
						if (range.EndColumn + A_1 >= 16383)
						{
							element3.EndColumn = 16383;
						}
						else
						{
							element3.EndColumn = range.EndColumn + A_1;
						}
						Rectangles[num2] = element3;
						CellRange7 element4 = default(CellRange7);
						element4.StartRow = A_0.StartColumn + 1;
						element4.StartColumn = range.StartColumn;
						element4.EndRow = range.EndRow;
						element4.EndColumn = range.EndColumn;
						Rectangles.Insert(++num2, element4);
					}
					else if (range.EndColumn >= A_0.EndRow)
					{
						CellRange7 element5 = default(CellRange7);
						element5.StartRow = range.StartRow;
						element5.StartColumn = range.StartColumn;
						element5.EndRow = range.EndRow;
						element5.EndColumn = A_0.EndRow - 1;
						Rectangles[num2] = element5;
						CellRange7 element6 = default(CellRange7);
						element6.StartRow = range.StartRow;
						element6.StartColumn = A_0.StartColumn;
						element6.EndRow = range.EndRow + A_1;
						if (range.EndColumn + A_1 >= 16383)
						{
							element6.EndColumn = 16383;
						}
						else
						{
							element6.EndColumn = range.EndColumn + A_1;
						}
						Rectangles.Insert(++num2, element6);
						CellRange7 element7 = default(CellRange7);
						element7.StartRow = A_0.StartRow + 1;
						element7.StartColumn = range.StartColumn;
						element7.EndRow = range.EndRow;
						element7.EndColumn = range.EndColumn;
						Rectangles.Insert(++num2, element7);
					}
				}
			}
			else if (range.StartColumn >= A_0.StartRow)
			{
				if (range.EndRow >= A_0.EndRow)
				{
					SplitAcrossRows(range, A_0, ref num2, A_1);
				}
				else if (range.EndColumn >= A_0.EndRow)
				{
					SplitAcrossColumns(range, A_0, ref num2, A_1);
				}
			}
		}
	}

	internal void GetAnchor(out int A_0, out int A_1)
	{
		SheetContext context = owner.Owner;
		if (context.jsn().rdq().aczl())
		{
			SheetCursor cursor = new SheetCursor(context);
			cursor.iir(this);
			A_0 = cursor.iiq();
			A_1 = cursor.iir();
		}
		else
		{
			CellWriter writer = new CellWriter(context);
			writer.WriteCell(this);
			A_0 = writer.MaxRowIndex;
			A_1 = writer.MaxColumnIndex;
		}
	}

	internal void SetTexts(string A_0, string A_1)
	{
		SheetContext context = owner.Owner;
		text = A_0;
		displayText = A_1;
		int row;
		int column;
		GetAnchor(out row, out column);
		if (RawData != null && BinaryFieldCodec.DecodeFlag(context.jsn(), RawData, 0, false))
		{
			text = DecodeText(context.jsn(), RawData, 0, format, row, column);
		}
		if (RawAltData != null && BinaryFieldCodec.DecodeFlag(context.jsn(), RawAltData, 0, false))
		{
			displayText = DecodeText(context.jsn(), RawAltData, 0, format, row, column);
		}
	}

	internal bool IsValidBytes()
	{
		Workbook2 workbook = owner.Owner.jsn();
		if (RawData != null && BinaryFieldCodec.ReadBoolean(RawData, 0, RawData.Length - 1, workbook))
		{
			return true;
		}
		if (RawAltData != null && BinaryFieldCodec.ReadBoolean(RawAltData, 0, RawAltData.Length - 1, workbook))
		{
			return true;
		}
		return false;
	}

	internal static object DecodeValue(Workbook2 A_0, byte[] A_1, int A_2, DataValidationType A_3)
	{
		object obj = null;
		if (A_1.Length == 0)
		{
			return null;
		}
		obj = BinaryFieldCodec.DecodeObject(A_0, A_1, A_2);
		if (obj == null)
		{
			return null;
		}
		switch (A_3)
		{
		case DataValidationType.WholeNumber:
		case DataValidationType.Decimal:
		case DataValidationType.Date:
		case DataValidationType.Time:
		case DataValidationType.TextLength:
			break;
		default:
			return obj;
		}
		double num = 0.0;
		if (obj is int)
		{
			num = (int)obj;
		}
		else if (obj is double)
		{
			num = (double)obj;
		}
		else
		{
			return obj;
		}
		switch (A_3)
		{
		case DataValidationType.WholeNumber:
		case DataValidationType.TextLength:
			return (int)num;
		case DataValidationType.Decimal:
			return num;
		case DataValidationType.Date:
		case DataValidationType.Time:
			return DateConverter.asia(num, A_0.rdq().acyd().xga());
		default:
			return obj;
		}
	}

	internal static string DecodeText(Workbook2 A_0, byte[] A_1, int A_2, DataValidationType A_3, int A_4, int A_5)
	{
		string result = null;
		if (A_1.Length == 0)
		{
			return null;
		}
		try
		{
			EncodingRouter formatter = A_0.feb();
			string text = formatter.EncodeBytes(0, A_1, A_4, A_5, true);
			switch (A_3)
			{
			case DataValidationType.List:
				if (StreamFormatRouter.Route(A_0, A_1, A_2))
				{
					if (text.IndexOf("﻿") != -1)
					{
						text = text.Substring(1);
					}
					else
					{
						text = text.Substring(2, text.Length - 3);
					}
					text = text.Replace('\0', ',');
				}
				break;
			case DataValidationType.Date:
			{
				string number = text.Substring(1);
				if (SpreadsheetUtilities.IsNumericLiteral(number))
				{
					DateTime dateTime = DateConverter.asia(double.Parse(number, CultureInfo.InvariantCulture), A_0.rdq().acyd().xga());
					string datePart = string.Concat(new string[5]
					{
						dateTime.Year.ToString(),
						"-",
						dateTime.Month.ToString(),
						"-",
						dateTime.Day.ToString()
					});
					if (dateTime.Hour != 0 || dateTime.Minute != 0 || dateTime.Second != 0)
					{
						text = string.Concat(new string[7]
						{
							datePart,
							" ",
							dateTime.Hour.ToString(),
							":",
							dateTime.Minute.ToString(),
							":",
							dateTime.Second.ToString()
						});
					}
					else
					{
						text = datePart;
					}
				}
				break;
			}
			case DataValidationType.Time:
			{
				string number = text.Substring(1);
				if (SpreadsheetUtilities.IsNumericLiteral(number))
				{
					double d = 86400.0 * double.Parse(number, CultureInfo.InvariantCulture);
					int num = (int)d / 3600;
					int num2 = (int)(d - (double)(num * 3600)) / 60;
					int num3 = (int)(d - (double)(num * 3600) - (double)(num2 * 60));
					text = num + ":" + num2 + ":" + num3;
				}
				break;
			}
			}
			result = text;
		}
		catch
		{
			result = null;
		}
		return result;
	}
}
