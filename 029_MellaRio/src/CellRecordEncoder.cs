using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class CellRecordEncoder
{
	public Cell3 Target
	{
		get
		{
			return this.sheetReference;
		}
		set
		{
			this.sheetReference = value;
		}
	}

	public int Row
	{
		get
		{
			return this.rowOffset;
		}
		set
		{
			this.rowOffset = value;
		}
	}

	public int Column
	{
		get
		{
			return this.columnOffset;
		}
		set
		{
			this.columnOffset = value;
		}
	}

	internal void Initialize(Cell3 A_0, int A_1, int A_2, int A_3)
	{
		this.sheetReference = A_0;
		this.rowOffset = A_1;
		this.columnOffset = A_2;
		this.flags = (byte)A_3;
		this.dataLength = 0;
		this.tokenParts = new ArrayList();
	}

	internal bool IsArray
	{
		get
		{
			return (this.flags & 1) != 0;
		}
		set
		{
			if (value)
			{
				this.flags |= 1;
			}
			else
			{
				this.flags &= 254;
			}
		}
	}

	internal bool IsVolatile
	{
		get
		{
			return (this.flags & 16) != 0;
		}
		set
		{
			if (value)
			{
				this.flags |= 16;
			}
			else
			{
				this.flags &= 239;
			}
		}
	}

	internal CellRecordEncoder(Workbook2 A_0)
	{
		this.book = A_0;
		this.dataLength = 0;
		this.tokenParts = new ArrayList();
	}

	// called by nothing built (no file constructs CellRecordEncoder; only its static TryParseCellAddress is used); its argument-kind dispatcher EncodeFormula is held nowhere
#if MELLARIO_CELLRECORDENCODER_UNUSED
	internal byte[] Serialize(FormulaNode2 A_0, OperandKind A_1, ParseOptions A_2, bool A_3)
	{
		int num = this.ComputeSize(A_0, A_1, A_2, false);
		if (this.needsHeader)
		{
			num += 4;
		}
		int num3 = A_3 ? 8 + this.dataLength : 0;
		byte[] array = new byte[num + num3];
		int num4 = 0;
		int num5 = num;
		if (A_3)
		{
			Array.Copy(BitConverter.GetBytes(num), 0, array, 0, 4);
			num4 = 4;
			num5 += 4;
		}
		if (this.needsHeader)
		{
			array[num4++] = 25;
			array[num4++] = 1;
			num4 += 2;
			this.needsHeader = false;
		}
		num4 = this.WriteTo(A_0, array, num4);
		if (A_3 && this.dataLength != 0)
		{
			Array.Copy(BitConverter.GetBytes(this.dataLength), 0, array, num5, 4);
			num5 += 4;
			for (int num6 = 0; num6 < this.tokenParts.Count; num6++)
			{
				byte[] array2 = (byte[])this.tokenParts[num6];
				Array.Copy(array2, 0, array, num5, array2.Length);
				num5 += array2.Length;
			}
			this.tokenParts = null;
			this.dataLength = 0;
		}
		return array;
	}

	private int ComputeSize(FormulaNode2 A_0, OperandKind A_1, ParseOptions A_2, bool A_3)
	{
		int num = 0;
		if (A_0.pdh() != null)
		{
			OperandKind spr2 = A_3 ? OperandKind.Array : OperandKind.Value;
			for (int i = 0; i < A_0.pdj().Count; i++)
			{
				FormulaNode2 a_ = (FormulaNode2)A_0.pdj()[i];
				num += this.ComputeSize(a_, spr2, A_2, A_3);
			}
		}
		else
		{
			OperandKind[] array = this.EncodeFormula(A_0, A_1, A_2);
			if (A_0.pdk() != NodeKind.Operand && A_0.pdj() != null && A_0.pdj().Count > 0)
			{
				for (int num2 = 0; num2 < A_0.pdj().Count; num2++)
				{
					FormulaNode2 a_2 = (FormulaNode2)A_0.pdj()[num2];
					OperandKind spr3;
					if (array == null || array.Length == 0)
					{
						spr3 = OperandKind.Reference;
					}
					else if (num2 < array.Length)
					{
						spr3 = array[num2];
					}
					else
					{
						spr3 = array[array.Length - 1];
					}
					bool flag;
					if (A_3)
					{
						if (spr3 == OperandKind.Value)
						{
							spr3 = OperandKind.Array;
						}
						flag = true;
					}
					else if (A_2 == ParseOptions.Cell)
					{
						flag = (spr3 == OperandKind.Array);
					}
					else if (A_2 == ParseOptions.Name || A_2 == ParseOptions.DataValidation)
					{
						flag = (spr3 == OperandKind.Array || spr3 == OperandKind.Reference);
					}
					else
					{
						flag = false;
					}
					num += this.ComputeSize(a_2, spr3, A_2, flag);
				}
			}
		}
		int num3 = num + A_0.pdh().Length;
		switch (A_0.pdk())
		{
			case NodeKind.Function:
			{
				string text = A_0.pdg();
				if (text != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					num3 += A_0.pdj().Count * 4;
				}
				break;
			}
			case NodeKind.ExternalFunction:
				num3 += 4;
				break;
			case NodeKind.Union:
				num3 += A_0.pdj().Count - 1;
				break;
		}
		return num3;
	}
#endif

	internal int WriteTo(FormulaNode2 A_0, byte[] A_1, int A_2)
	{
		NodeKind spr = A_0.pdk();
		if (spr == NodeKind.Operand)
		{
			Array.Copy(A_0.pdh(), 0, A_1, A_2, A_0.pdh().Length);
			A_2 += A_0.pdh().Length;
			return A_2;
		}
		switch (spr)
		{
			case NodeKind.Function:
				if (A_0.pdj() != null && A_0.pdj().Count > 0)
				{
					string text = A_0.pdg();
					if (text != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
					{
						int num5 = 0;
						for (int num4 = 0; num4 < A_0.pdj().Count; num4++)
						{
							FormulaNode2 a_5 = (FormulaNode2)A_0.pdj()[num4];
							A_2 = this.WriteTo(a_5, A_1, A_2);
							switch (num4)
							{
								case 0:
									A_1[A_2] = 25;
									A_1[A_2 + 1] = 2;
									A_2 += 4;
									num5 = A_2;
									break;
								case 1:
									A_1[A_2] = 25;
									A_1[A_2 + 1] = 8;
									if (A_0.pdj().Count <= 2)
									{
										A_1[A_2 + 2] = 3;
										A_1[A_2 + 3] = 0;
										A_2 += 4;
										Array.Copy(BitConverter.GetBytes((ushort)(A_2 - num5)), 0, A_1, num5 - 2, 2);
									}
									else
									{
										A_2 += 4;
										Array.Copy(BitConverter.GetBytes((ushort)(A_2 - num5)), 0, A_1, num5 - 2, 2);
										num5 = A_2;
									}
									break;
								case 2:
									A_1[A_2] = 25;
									A_1[A_2 + 1] = 8;
									A_1[A_2 + 2] = 3;
									A_1[A_2 + 3] = 0;
									A_2 += 4;
									Array.Copy(BitConverter.GetBytes((ushort)(A_2 - num5 + 3)), 0, A_1, num5 - 2, 2);
									break;
							}
						}
					}
					else
					{
						for (int i = 0; i < A_0.pdj().Count; i++)
						{
							FormulaNode2 a_ = (FormulaNode2)A_0.pdj()[i];
							A_2 = this.WriteTo(a_, A_1, A_2);
						}
					}
				}
				Array.Copy(A_0.pdh(), 0, A_1, A_2, A_0.pdh().Length);
				A_2 += A_0.pdh().Length;
				break;
			case NodeKind.ExternalFunction:
				Array.Copy(A_0.pdh(), 0, A_1, A_2, A_0.pdh().Length);
				A_2 += A_0.pdh().Length;
				if (A_0.pdj() != null && A_0.pdj().Count > 0)
				{
					for (int i = 0; i < A_0.pdj().Count; i++)
					{
						FormulaNode2 a_ = (FormulaNode2)A_0.pdj()[i];
						A_2 = this.WriteTo(a_, A_1, A_2);
					}
				}
				if (A_0.pdh()[0] == 99)
				{
					A_1[A_2] = 98;
				}
				else
				{
					A_1[A_2] = 66;
				}
				if (A_0.pdj() != null)
				{
					A_1[A_2 + 1] = (byte)(A_0.pdj().Count + 1);
				}
				else
				{
					A_1[A_2 + 1] = 1;
				}
				A_1[A_2 + 2] = 255;
				A_2 += 4;
				break;
			case NodeKind.Union:
				if (A_0.pdj() != null && A_0.pdj().Count > 0)
				{
					for (int i = 0; i < A_0.pdj().Count; i++)
					{
						FormulaNode2 a_ = (FormulaNode2)A_0.pdj()[i];
						A_2 = this.WriteTo(a_, A_1, A_2);
						if (i != 0)
						{
							A_1[A_2++] = 16;
						}
					}
				}
				A_1[A_2++] = 21;
				break;
			default:
				if (A_0.pdj() != null && A_0.pdj().Count > 0)
				{
					for (int i = 0; i < A_0.pdj().Count; i++)
					{
						FormulaNode2 a_ = (FormulaNode2)A_0.pdj()[i];
						A_2 = this.WriteTo(a_, A_1, A_2);
					}
				}
				Array.Copy(A_0.pdh(), 0, A_1, A_2, A_0.pdh().Length);
				A_2 += A_0.pdh().Length;
				break;
		}
		return A_2;
	}

	private void EncodeCellValue(FormulaNode2 A_0)
	{
		string formula = A_0.pdg();
		if (formula == null || formula.Length == 0)
		{
			A_0.pdg(new byte[3]);
			A_0.pdh()[0] = 1;
			return;
		}
		if (formula[0] == '"')
		{
			formula = formula.Substring(1, formula.Length - 2);
			if (formula.Length == 0)
			{
				A_0.pdg(new byte[3]);
				A_0.pdh()[0] = 1;
				return;
			}
		}
		else if (ErrorConverter.vyh(formula))
		{
			A_0.pdg(new byte[5]);
			A_0.pdh()[0] = 4;
			if (FunctionTable.azcb == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add("#NULL!", 0);
				dictionary.Add("#DIV/0!", 1);
				dictionary.Add("#VALUE!", 2);
				dictionary.Add("#REF!", 3);
				dictionary.Add("#NAME?", 4);
				dictionary.Add("#NUM!", 5);
				dictionary.Add("#N/A", 6);
				FunctionTable.azcb = dictionary;
			}
			int index;
			if (FunctionTable.azcb.TryGetValue(formula, out index))
			{
				switch (index)
				{
					case 0:
						A_0.pdh()[1] = 7;
						return;
					case 1:
						A_0.pdh()[1] = 0;
						return;
					case 2:
						A_0.pdh()[1] = 42;
						return;
					case 3:
						A_0.pdh()[1] = 29;
						return;
					case 4:
						A_0.pdh()[1] = 36;
						return;
					case 5:
						A_0.pdh()[1] = 23;
						return;
					case 6:
						A_0.pdh()[1] = 15;
						return;
				}
			}
			return;
		}
		else if (SpreadsheetUtilities.IsValidNumericText(formula))
		{
			double num = double.Parse(formula, CultureInfo.InvariantCulture);
			A_0.pdg(new byte[9]);
			A_0.pdh()[0] = 0;
			Array.Copy(BitConverter.GetBytes(num), 0, A_0.pdh(), 1, 8);
			return;
		}
		else if (formula.ToUpper().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
		{
			A_0.pdg(new byte[2]);
			A_0.pdh()[0] = 2;
			A_0.pdh()[1] = 1;
			return;
		}
		else if (formula.ToUpper().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
		{
			A_0.pdg(new byte[2]);
			A_0.pdh()[0] = 2;
			return;
		}
		A_0.pdg(new byte[3 + formula.Length * 2]);
		A_0.pdh()[0] = 1;
		Array.Copy(BitConverter.GetBytes(formula.Length), 0, A_0.pdh(), 1, 2);
		Array.Copy(Encoding.Unicode.GetBytes(formula), 0, A_0.pdh(), 3, formula.Length * 2);
	}

	private static char[] OperatorChars;

	private static string errorMessage;

	private int dataLength;

	private ArrayList tokenParts;

	private Cell3 sheetReference;

	private int rowOffset;

	private int columnOffset;

	private Workbook2 book;

	private byte flags;

	private bool needsHeader;
}
