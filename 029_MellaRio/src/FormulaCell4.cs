/*
 * Holds one formula-backed item of a pivot cache: its source text, its compiled bytes, and a list
 * of areas that point at entries of the sheet record chosen by SheetIndex. SetFormula compiles
 * text into CompiledFormula, and the Formula property decodes it back; both do this while the
 * workbook context has this object registered as its formula source. FormatReference and
 * AppendReference turn an area index into display text taken from the matching entry.
 * ParseReference works the other way: it finds, or adds, the area that points at a named entry.
 */
using System;
using System.Collections;
using System.Text;

internal class FormulaCell4
{
	internal PivotCache2 Book;

	private int sheetIndex;

	internal int ExternIndex = -1;

	internal string Name;

	private string formulaText;

	/// <summary>
	/// Null until SetFormula runs; while it is null, the Formula getter returns the stored text
	/// instead.
	/// </summary>
	internal byte[] CompiledFormula;

	/// <summary>
	/// The EndValue of each area's first coordinate indexes into the sheet record's Entries list.
	/// </summary>
	internal ItemCollection6 Areas;

	internal RecordFlags2 Tokens;

	internal int SheetIndex
	{
		get
		{
			return sheetIndex;
		}
		set
		{
			sheetIndex = value;
		}
	}

	internal void SetFormula(int index, string formula)
	{
		WorkbookContext context = Book.Workbook.Document;
		// The source is registered before encoding and cleared right after, so the context points
		// at this object only while its formula is being compiled.
		context.SetFormulaSource(this);
		sheetIndex = index;
		CompiledFormula = context.rhn().EncodeFormulaText(formula, 0, 0, GridlineMode.None, OperandKind.Reference, false, false);
		context.SetFormulaSource(null);
		// The source text is kept so that Formula can fall back to it when decoding fails.
		formulaText = formula;
	}

	internal string FormatReference(int index, int style)
	{
		PivotCache2 book = Book;
		SheetRecord record = (SheetRecord)book.Fields[SheetIndex];
		ItemCollection6 areas = Areas;
		CellReference3 reference = areas.GetItem(index);
		// The entry is picked by the EndValue of the area's first coordinate, and a null payload
		// becomes an empty name.
		SharedState state = (SharedState)record.Entries[reference.EnsureCoordinates()[0].EndValue];
		object payload = state.Payload;
		string text = "";
		if (payload != null)
		{
			text = payload.ToString();
		}
		if (FormulaHelper.ContainsUnquotedOperator(text))
		{
			text = "'" + text + "'";
		}
		// Only style 1 adds the sheet record's name, giving Record!Entry, with each part quoted
		// separately when it contains an unquoted operator.
		if (style != 1)
		{
			return text;
		}
		string text2 = record.Name;
		if (FormulaHelper.ContainsUnquotedOperator(text2))
		{
			text2 = "'" + text2 + "'";
		}
		return text2 + "!" + text;
	}

	internal void AppendReference(StringBuilder builder, int index, bool includeBook)
	{
		PivotCache2 book = Book;
		SheetRecord record = (SheetRecord)book.Fields[SheetIndex];
		ItemCollection6 areas = Areas;
		CellReference3 reference = areas.GetItem(index);
		SharedState state = (SharedState)record.Entries[reference.EnsureCoordinates()[0].EndValue];
		// With includeBook the output takes the form Record[Entry], and each name is wrapped in
		// single quotes when IsSimpleName returns true.
		if (includeBook)
		{
			string bookName = record.Name;
			if (ReferenceFormatter.IsSimpleName(bookName))
			{
				builder.Append('\'');
				builder.Append(bookName);
				builder.Append('\'');
			}
			else
			{
				builder.Append(bookName);
			}
			builder.Append('[');
		}
		string name = "";
		if (state.Payload != null)
		{
			name = state.Payload.ToString();
		}
		if (ReferenceFormatter.IsSimpleName(name))
		{
			builder.Append('\'');
			builder.Append(name);
			builder.Append('\'');
		}
		else
		{
			builder.Append(name);
		}
		if (includeBook)
		{
			builder.Append(']');
		}
	}

	internal int ParseReference(string reference)
	{
		// Entry names are upper-cased too, so the match below ignores case.
		string text = reference.ToUpper();
		// A trailing bracket pair keeps only its content: for "BOOK[ITEM]" the last '[' is at 4,
		// so Substring(5, 10-2-4) yields "ITEM".
		if (text[text.Length - 1] == ']')
		{
			int num = text.LastIndexOf('[');
			if (num != -1)
			{
				text = text.Substring(num + 1, text.Length - 2 - num);
			}
		}
		// A leading quote drops the first and last characters, turning 'ITEM' into ITEM.
		if (text != null && text[0] == '\'')
		{
			text = text.Substring(1, text.Length - 2);
		}
		PivotCache2 book = Book;
		ItemCollection6 areas = Areas;
		int result = -1;
		SheetRecord record = (SheetRecord)book.Fields[SheetIndex];
		if (record == null)
		{
			return result;
		}
		ArrayList entries = record.Entries;
		for (int num2 = 0; num2 < entries.Count; num2++)
		{
			SharedState state = (SharedState)entries[num2];
			string text2 = "";
			if (state.Payload != null)
			{
				text2 = state.Payload.ToString().ToUpper();
			}
			if (!text2.Equals(text))
			{
				continue;
			}
			// The break only leaves the span loop; the result == -1 condition then stops the outer
			// loop at the first area that already points at this entry.
			for (int num3 = 0; num3 < areas.Count && result == -1; num3++)
			{
				CellReference3 cellReference = areas.GetItem(num3);
				for (int num4 = 0; num4 < cellReference.EnsureCoordinates().Count; num4++)
				{
					GridSpan span = cellReference.EnsureCoordinates()[num4];
					if (span.EndValue == num2)
					{
						result = num3;
						break;
					}
				}
			}
			// When no area points at the entry, a new area for this sheet and entry is appended,
			// and its index (the old count) is returned.
			if (result == -1)
			{
				result = areas.Count;
				areas.Add(new CellReference3(SheetIndex, num2));
			}
			return result;
		}
		// Returns -1 when the sheet record is missing or no entry name matches.
		return result;
	}

	public string Formula
	{
		get
		{
			string result;
			try
			{
				if (CompiledFormula != null)
				{
					WorkbookContext context = Book.Workbook.Document;
					context.SetFormulaSource(this);
					string text = context.rfp().EncodeBytes(0, CompiledFormula, 0, 0, false);
					context.SetFormulaSource(null);
					result = text;
				}
				else
				{
					result = formulaText;
				}
			}
			catch
			{
				// Any failure while decoding falls back to the stored text.
				result = formulaText;
			}
			return result;
		}
	}

	internal void SetText(string value)
	{
		formulaText = value;
	}

	internal string GetText()
	{
		return formulaText;
	}

	internal FormulaCell4(PivotCache2 book, PivotField2 field, string name, string caption, MellaRio.AxisTypes style, int item)
	{
		Book = book;
		Areas = new ItemCollection6();
		sheetIndex = field.GetParentIndex();
		Tokens = new RecordFlags2();
		Tokens.Index = (byte)field.GetRecordIndex();
		CellFormat6 format = new CellFormat6();
		Tokens.Formats.Add(format);
		// Styles other than Column or Row keep the format's default Packed value.
		if (style == MellaRio.AxisTypes.Column)
		{
			format.Packed = 2;
		}
		else if (style == MellaRio.AxisTypes.Row)
		{
			format.Packed = 0;
		}
		// Options combines the parent sheet index with 1024, so sheet 3 gives 1027, and the
		// format's Items list holds only the given item.
		format.Options = (ushort)(SheetIndex | 1024);
		format.ApplyFlags(1);
		format.Items = new ArrayList();
		format.Items.Add(item);
		Name = name;
	}

	/// <summary>
	/// Here sheetIndex is still 0 when Options is computed, so Options is 1024, and no Items list
	/// or Name is set.
	/// </summary>
	internal FormulaCell4(PivotCache2 book)
	{
		Book = book;
		Tokens = new RecordFlags2();
		Areas = new ItemCollection6();
		CellFormat6 format = new CellFormat6();
		Tokens.Formats.Add(format);
		format.Options = (ushort)(SheetIndex | 1024);
		format.ApplyFlags(1);
	}
}
