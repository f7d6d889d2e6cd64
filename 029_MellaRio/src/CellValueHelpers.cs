/*
 * Coerces spreadsheet values (null, booleans, integers, doubles, dates, strings, ErrorValue2
 * codes, flat and nested arrays) into the doubles, double arrays, dates, booleans and strings that
 * formula evaluation uses, and adds quote-aware string splitting, searching and an A1-style
 * reference parser. Most converters return an ErrorValue2 input unchanged and return
 * ErrorValue2.Value instead of throwing when text cannot be read as a number or date;
 * FormatCellText is the scalar converter that the array helpers fall back to for single values.
 * ResolveReference and FindSheetRange work on shared workbook state: they look up or append
 * ExternalReference2 entries in the workbook's rds() list and register index pairs through
 * rdz().kjh and rdz().kjg. HasRecordFlags uses the GetErrorValues tables to decide whether a
 * formula node's argument slot expects a reference. Every member is static and the class keeps no
 * state of its own.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal class CellValueHelpers
{
	/// <summary>
	/// Splits A_0 on A_1, but a separator inside a single-quoted run stays in the current piece and
	/// the quotes themselves are kept, so "'a,b',c" on ',' gives "'a,b'" and "c". An unterminated
	/// quote carries the rest of the string into the last piece.
	/// </summary>
	internal static string[] SplitQuoted(string A_0, char A_1)
	{
		// Without any quote the plain String.Split result is the same, so the character scan is
		// skipped.
		if (A_0.IndexOf('\'') == -1)
		{
			return A_0.Split(new char[] {A_1});
		}

		char[] a = A_0.ToCharArray();
		ArrayList b = new ArrayList();
		StringBuilder c = new StringBuilder(a.Length);
		for (int d = 0; d < a.Length; d++)
		{
			if (a[d] == A_1)
			{
				b.Add(c.ToString());
				c = new StringBuilder(a.Length);
			}
			else if (a[d] == '\'')
			{
				c.Append(a[d]);
				// Steps past the opening quote; the inner loop appends up to and including the
				// closing quote and leaves d on it, so the outer d++ resumes just after the quoted
				// run.
				d++;
				while (d < a.Length)
				{
					c.Append(a[d]);
					if (a[d] == '\'')
					{
						break;
					}
					d++;
				}
			}
			else
			{
				c.Append(a[d]);
			}
		}

		// The final piece is always added, so a trailing separator yields an empty last element,
		// as String.Split does.
		b.Add(c.ToString());
		string[] e = new string[b.Count];

		for (int g = 0; g < b.Count; g++)
		{
			e[g] = (string)b[g];
		}

		return e;
	}

	/// <summary>
	/// Returns the index of the first A_1 outside single-quoted runs, or -1. For "'x,y',z" and ','
	/// the quoted run covers indexes 0 to 4 and the result is 5. Because the separator test comes
	/// before the quote test, passing a quote as A_1 returns the first quote.
	/// </summary>
	internal static int IndexOfUnquoted(string A_0, char A_1)
	{
		if (A_0.IndexOf('\'') == -1)
		{
			return A_0.IndexOf(A_1);
		}

		char[] a = A_0.ToCharArray();

		for (int b = 0; b < a.Length; b++)
		{
			if (a[b] == A_1)
			{
				return b;
			}
			if (a[b] == '\'')
			{
				b++;
				// Skips to the closing quote; the for loop's b++ then moves past it. With no
				// closing quote the scan runs off the end and the method returns -1.
				while (b < a.Length && a[b] != '\'')
				{
					b++;
				}
			}
		}

		return -1;
	}

	internal static string ReplaceQuoteEscapes(string A_0)
	{
		A_0 = A_0.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		return A_0;
	}

	/// <summary>
	/// Scans from the end for A_1, skipping runs enclosed in either double or single quotes; a run
	/// closes only on the same quote character that opened it. For "a!'b!c'" and '!' the run from
	/// index 6 back to 2 is skipped and the result is 1.
	/// </summary>
	internal static int LastIndexOfUnquoted(string A_0, char A_1)
	{
		for (int a = A_0.Length - 1; a >= 0; a--)
		{
			char c = A_0[a];
			if (c == '"' || c == '\'')
			{
				char b = A_0[a];
				a--;
				// Walks back to the matching opening quote; the for loop's a-- then moves before
				// it. An unmatched quote drives a below zero and the method returns -1.
				while (a >= 0 && A_0[a] != b)
				{
					a--;
				}
				continue;
			}

			if (A_0[a] == A_1)
			{
				return a;
			}
		}

		return -1;
	}

	/// <summary>
	/// Expects a non-empty string. Only when both the first and the last character are single
	/// quotes are they removed and the inner text passed through the replacement; otherwise the
	/// input comes back unchanged.
	/// </summary>
	internal static string UnquoteText(string A_0)
	{
		if (A_0[0] != '\'')
		{
			return A_0;
		}

		if (A_0[A_0.Length - 1] != '\'')
		{
			return A_0;
		}

		A_0 = A_0.Substring(1, A_0.Length - 2);
		A_0 = A_0.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		return A_0;
	}

	/// <summary>
	/// Returns a pair {reference index, registered id} for book name A_1 and sheet text A_2. If the
	/// workbook's own file name ends with A_1, the workbook's own index from red() is used.
	/// Otherwise the escaped name is matched against existing rds() entries: a numeric name is used
	/// directly as an index, and any other name is compared with every entry whose IsUnset is true.
	/// The first match is registered with kjh. With no match a new External entry is appended and
	/// registered with kjg, so the call can change the workbook.
	/// </summary>
	private static int[] ResolveReference(Workbook2 A_0, string A_1, string A_2, bool A_3)
	{
		ExternalReference2 e;
		bool d = false;
		int a = 0;
		int b = 0;
		RangeList c = A_0.rds();
		// EndsWith lets a full path whose tail equals A_1 count as the workbook itself, which is
		// registered with 65534 for both sheet positions.
		if (A_0.rdq().FileName() != null && A_0.rdq().FileName().EndsWith(A_1))
		{
			a = A_0.red();
			b = A_0.rdz().kjh(a, 65534, 65534, true);
			return new int[2] { a, b };
		}

		A_1 = ExternalReference2.EscapeName(A_1, EncodingKind.Default);
		if (c != null)
		{
			// A numeric name such as "2" is taken as a direct position in the list, with no name
			// comparison.
			if (SpreadsheetUtilities.IsNumericLiteral(A_1))
			{
				a = int.Parse(A_1);
				e = c[a];
				int[] l = FindSheetRange(A_0, e, e.Address(), A_2, a);
				if (l != null)
				{
					d = true;
					b = A_0.rdz().kjh(a, l[0], l[1], true);
				}
			}
			else
			{
				for (int n = 0; n < c.Count; n++)
				{
					e = c[n];
					// Entries whose IsUnset is false are passed over and never compared.
					if (!e.IsUnset)
					{
						continue;
					}
					int[] s = FindSheetRange(A_0, e, A_1, A_2, n);
					if (s != null)
					{
						d = true;
						int o = s[0];
						int r = s[1];
						a = n;
						b = A_0.rdz().kjh(n, o, r, true);
						break;
					}
				}
			}
		}

		if (d)
		{
			return new int[2] { a, b };
		}

		// When the workbook has no list yet, it is created and seeded with an Internal entry
		// first, so the first external entry always lands at index 1.
		if (A_0.rds() == null)
		{
			A_0.rcx(new RangeList());
			e = new ExternalReference2();
			e.Kind(CellValueKind3.Internal);
			A_0.rds().ahgc(e);
		}

		e = new ExternalReference2();
		e.Kind(CellValueKind3.External);
		e.Address(A_1);
		// Read before ahgc appends, so a equals the index the new entry receives; Count - 1 below
		// refers to that same entry.
		a = A_0.rds().Count;
		A_0.rds().ahgc(e);

		// An empty or null sheet text registers 65534 for both positions and stores the name from
		// RecordTableEnumerator.b; a named sheet is stored as the only name and registered with 0,
		// 0.
		if (A_2 == null || A_2 == "")
		{
			e.SheetNames(new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) });
			b = A_0.rdz().kjg((ushort)(A_0.rds().Count - 1), (ushort)65534, (ushort)65534);
		}
		else
		{
			e.SheetNames(new string[] { A_2 });
			b = A_0.rdz().kjg((ushort)(A_0.rds().Count - 1), (ushort)0, (ushort)0);
		}

		return new int[2] { a, b };
	}

	/// <summary>
	/// Returns the first and last sheet positions of A_2 within entry A_1, or null when the entry's
	/// address differs from A_2 ignoring case. With no sheet text both positions are 65534, and kjg
	/// registers that pair only if the two-argument kjg lookup returns -1. A single name sets both
	/// positions to its index: with SheetNames {"Data", "Calc"}, "calc" gives {1, 1}. "A:B" sets
	/// the first from A and the last from B. An end that does not match keeps 0.
	/// </summary>
	private static int[] FindSheetRange(Workbook2 A_0, ExternalReference2 A_1, string A_2, string A_3, int A_4)
	{
		int a = 0;
		int b = 0;

		if (string.Compare(A_1.Address(), A_2, true) != 0)
		{
			return null;
		}

		bool c = false;
		if (A_3 == null || A_3 == "")
		{
			int d = A_0.rdz().kjg((ushort)A_4, 65534);
			if (d == -1)
			{
				A_0.rdz().kjg((ushort)A_4, (ushort)65534, (ushort)65534);
			}
			a = b = 65534;
			return new int[2] { a, b };
		}

		// Upper-casing here means a sheet name appended below is stored in upper case.
		A_3 = A_3.ToUpper();
		int e = A_3.IndexOf(':');
		if (e == -1)
		{
			for (int l = 0; l < A_1.SheetNames().Length; l++)
			{
				if (A_1.SheetNames()[l].ToUpper() == A_3.ToUpper())
				{
					a = b = l;
					c = true;
					break;
				}
			}
		}
		else
		{
			// Only the first two colon-separated parts are used; text after a second colon is
			// ignored.
			string[] g = A_3.Split(new char[] {':'});
			for (int i = 0; i < A_1.SheetNames().Length; i++)
			{
				if (A_1.SheetNames()[i].ToUpper() == g[0].ToUpper())
				{
					a = i;
					c = true;
				}
				if (A_1.SheetNames()[i].ToUpper() == g[1].ToUpper())
				{
					b = i;
					c = true;
				}
			}
		}

		// With no match, the whole sheet text, colon included, becomes a new sheet name whose
		// index is the first position, and the pair is registered here. Matched results leave
		// registration to the caller's kjh call.
		if (!c)
		{
			A_1.AddSheetName(A_3);
			a = A_1.SheetNames().Length - 1;
			A_0.rdz().kjg((ushort)A_4, (ushort)a, (ushort)b);
		}

		return new int[2] { a, b };
	}

	/// <summary>
	/// Returns true as soon as a space or any of the listed punctuation marks appears. Otherwise it
	/// returns true only when every character is a digit. "12" and "A B" give true, "A1" gives
	/// false, and the empty string gives true because 0 equals its length.
	/// </summary>
	public static bool IsPlainIdentifier(string A_0)
	{
		int a = 0;
		for (int b = 0; b < A_0.Length; b++)
		{
			char c = A_0[b];
			switch (c)
			{
				case ' ':
				case '!':
				case '#':
				case '$':
				case '%':
				case '&':
				case '\'':
				case '(':
				case ')':
				case '+':
				case ',':
				case '-':
				case '<':
				case '=':
				case '>':
				case '@':
				case '\\':
				case '{':
				case '|':
				case '}':
				case '~':
					return true;
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					a++;
					break;
			}
		}
		return a == A_0.Length;
	}

	/// <summary>
	/// Decides whether node A_0 sits in an argument slot that the parent expects as a reference. A
	/// missing parent, or a parent that is neither a function nor an operator, gives true, and an
	/// operator parent gives false. For a function parent, the function id is read as a ushort from
	/// the parent's pdh() bytes, at offset 1 when the first byte is 33, 65 or 97 and at offset 2
	/// when it is 34, 66 or 98. Any other first byte gives false. The id's table from
	/// GetErrorValues is then indexed by the child's position.
	/// </summary>
	internal static bool HasRecordFlags(FormulaNode2 A_0)
	{
		FormulaNode2 a = A_0.pdi();
		if (a == null)
		{
			return true;
		}
		if (a.pdk() != NodeKind.Function && a.pdk() != NodeKind.Operator)
		{
			return true;
		}
		if (a.pdk() != NodeKind.Function)
		{
			return false;
		}

		int b = 0;
		// Finds A_0's position among the parent's children; if it is absent, b ends equal to the
		// child count.
		while (b < a.pdj().Count)
		{
			if (a.pdj()[b] == A_0)
			{
				break;
			}
			b++;
		}

		int c = -1;
		byte e = a.pdh()[0];
		switch (e)
		{
			case 33:
			case 65:
			case 97:
				// BitConverter reads in the machine's byte order.
				c = BitConverter.ToUInt16(a.pdh(), 1);
				break;
			case 34:
			case 66:
			case 98:
				c = BitConverter.ToUInt16(a.pdh(), 2);
				break;
			default:
				return false;
		}

		OperandKind[] d = GetErrorValues(c, ParseOptions.None);
		if (d == null)
		{
			return false;
		}
		// Positions past the table's end use its last entry, so for id 49, whose third and last
		// entry is Reference, child position 5 also gives true.
		if (b < d.Length)
		{
			return d[b] == OperandKind.Reference;
		}
		return d[d.Length - 1] == OperandKind.Reference;
	}

	/// <summary>
	/// Boxes each double into an object array of the same shape; null rows stay null in the result.
	/// </summary>
	internal static object[][] CopyJaggedToObjects(double[][] A_0)
	{
		object[][] a = new object[A_0.Length][];
		for (int b = 0; b < A_0.Length; b++)
		{
			if (A_0[b] == null)
			{
				continue;
			}
			a[b] = new object[A_0[b].Length];
			for (int c = 0; c < A_0[b].Length; c++)
			{
				a[b][c] = A_0[b][c];
			}
		}
		return a;
	}

	/// <summary>
	/// Converts a value to a number for workbook A_0. Null and non-array types outside the switch
	/// give 0, and A_2 true turns booleans and strings into 0. Dates become serial numbers using
	/// the workbook's BookModel().xga() setting. Strings are parsed as numbers, or as dates when
	/// they match the pattern, and otherwise give ErrorValue2.Value. Arrays are reduced to the sum
	/// of their doubles: {{1,2},{3,4}} gives 10.
	/// </summary>
	internal static object ConvertCellValue(Workbook3 A_0, object A_1, bool A_2)
	{
		if (A_1 == null)
		{
			return 0d;
		}
		if (A_1 is ErrorValue2)
		{
			return A_1;
		}

		TypeCode typeCode = Type.GetTypeCode(A_1.GetType());
		switch (typeCode)
		{
			case TypeCode.Boolean:
				if (A_2)
				{
					return 0d;
				}
				if (!(bool)A_1)
				{
					return 0d;
				}
				return 1d;
			case TypeCode.Int16:
				return (double)(short)A_1;
			case TypeCode.Int32:
				return (double)(int)A_1;
			case TypeCode.Double:
				return (double)A_1;
			case TypeCode.DateTime:
				return DateConverter.asia((DateTime)A_1, A_0.BookModel().xga());
			case TypeCode.String:
				{
					if (A_2)
					{
						return 0d;
					}
					string text = (string)A_1;
					if (SpreadsheetUtilities.IsNumericCandidate(text))
					{
						// IsNumericCandidate is checked first so double.Parse runs only on text
						// that helper accepts.
						return double.Parse(text);
					}
					string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
					if (Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
					{
						// A string that matches the pattern but still fails DateTime.Parse falls
						// through to the #VALUE result instead of throwing.
						try
						{
							DateTime dateTime = DateTime.Parse(text);
							return DateConverter.asia(dateTime, A_0.BookModel().xga());
						}
						catch
						{
						}
					}
					return ErrorValue2.Value;
				}
		}

		if (A_1 is double[][])
		{
			double d = 0d;
			double[][] array = (double[][])A_1;
			// Row 0's width is used for every row, so row 0 must be non-null and each other
			// non-null row at least that wide; null rows add nothing.
			int num = array[0].Length;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == null)
				{
					continue;
				}
				for (int j = 0; j < num; j++)
				{
					d += array[i][j];
				}
			}
			return d;
		}

		if (!(A_1 is Array))
		{
			return 0d;
		}

		double n = 0d;
		// Other arrays are summed one or two levels deep, and elements that are not doubles,
		// errors included, are ignored.
		foreach (object obj in (Array)A_1)
		{
			if (obj is double)
			{
				n += (double)obj;
			}
			else if (obj is Array)
			{
				foreach (object obj2 in (Array)obj)
				{
					if (obj2 is double)
					{
						n += (double)obj2;
					}
				}
			}
		}
		return n;
	}

	/// <summary>
	/// Shapes any value as a jagged double array. A double[][] is returned as the same instance. A
	/// scalar goes through FormatCellText and becomes {{value}}, or {{0}} when the conversion
	/// yields an error. A flat array becomes one row, and a nested array becomes rows sized by its
	/// first row. Cells that are not doubles are left at 0 in both cases.
	/// </summary>
	internal static double[][] ToJaggedDoubleArray(object A_0, bool A_1)
	{
		double[][] array;
		if (A_0 is double[][])
		{
			return (double[][])A_0;
		}
		if (!(A_0 is Array))
		{
			array = new double[1][];
			object value = FormatCellText(A_0, A_1);
			if (value is double)
			{
				array[0] = new double[] { (double)value };
			}
			else
			{
				array[0] = new double[1];
			}
			return array;
		}

		object obj = ((Array)A_0).GetValue(0);
		if (!(obj is Array))
		{
			Array array2 = (Array)A_0;
			int num = array2.Length;
			array = new double[1][];
			array[0] = new double[num];
			for (int s = 0; s < num; s++)
			{
				object value2 = array2.GetValue(s);
				if (value2 is double)
				{
					array[0][s] = (double)value2;
				}
			}
			return array;
		}

		Array array4 = (Array)A_0;
		Array array5 = (Array)obj;
		int num2 = array4.Length;
		int num3 = array5.Length;
		array = new double[num2][];
		for (int i = 0; i < num2; i++)
		{
			array[i] = new double[num3];
			Array array6 = (Array)array4.GetValue(i);
			for (int j = 0; j < num3; j++)
			{
				object n = array6.GetValue(j);
				if (n is double)
				{
					array[i][j] = (double)n;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Shapes a value like ToJaggedDoubleArray, but null gives null and errors are returned instead
	/// of being replaced by 0. A flat input must be a double[]; it is cast and wrapped as the only
	/// row rather than copied element by element.
	/// </summary>
	internal static object NormalizeArrayValue(object A_0, bool A_1)
	{
		if (A_0 == null)
		{
			return null;
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		if (A_0 is double[][])
		{
			return A_0;
		}
		double[][] array;
		if (!(A_0 is Array))
		{
			object obj = FormatCellText(A_0, A_1);
			if (obj is ErrorValue2)
			{
				return obj;
			}
			array = new double[1][];
			array[0] = new double[] { (double)obj };
			return array;
		}

		// The first element decides the shape: if it is not an array the input is treated as flat.
		object value = ((Array)A_0).GetValue(0);
		if (!(value is Array))
		{
			array = new double[1][];
			array[0] = (double[])A_0;
			return array;
		}

		Array array2 = (Array)A_0;
		Array array3 = (Array)value;
		int num = array2.Length;
		int num2 = array3.Length;
		array = new double[num][];
		for (int i = 0; i < num; i++)
		{
			array[i] = new double[num2];
			array3 = (Array)array2.GetValue(i);
			for (int j = 0; j < num2; j++)
			{
				object obj2 = array3.GetValue(j);
				if (obj2 is double)
				{
					array[i][j] = (double)obj2;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Pairs the numeric cells of two operands for two-series calculations. Scalars are wrapped as
	/// 1x1 arrays, and null or error operands are returned at once. A one-row A_0 turns a column
	/// A_1 into a row. A column A_0 turns a one-row A_1 into a column, which must have exactly as
	/// many cells as A_0 has rows. Shapes must then agree, or ErrorValue2.NotAvailable is returned.
	/// The result is object[] {xs, ys}, holding only positions where both cells are doubles.
	/// </summary>
	internal static object ApplyArrayOperation(object A_0, object A_1, ArrayOperation A_2)
	{
		if (A_0 == null)
		{
			return null;
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		object[][] array;
		if (A_0 is object[][])
		{
			array = (object[][])A_0;
		}
		else
		{
			array = new object[][]
			{
				new object[]
				{
					A_0
				}
			};
		}
		if (A_1 == null)
		{
			return null;
		}
		if (A_1 is ErrorValue2)
		{
			return A_1;
		}
		object[][] array2;
		if (A_1 is object[][])
		{
			array2 = (object[][])A_1;
		}
		else
		{
			array2 = new object[][]
			{
				new object[]
				{
					A_1
				}
			};
		}

		int num = array.Length;
		int num2 = array[0].Length;
		if (num == 1)
		{
			// Example: A_0 {{1, 2, "a"}} and A_1 {{4}, {5}, {6}}. A_1 becomes {{4, 5, 6}}, the
			// string drops its pair, and the result is {[1, 2], [4, 5]}.
			if (array2.Length != 1 && array2[0].Length == 1)
			{
				object[][] array3 = new object[1][];
				array3[0] = new object[array2.Length];
				for (int g = 0; g < array2.Length; g++)
				{
					if (array2[g] != null)
					{
						array3[0][g] = array2[g][0];
					}
				}
				array2 = array3;
			}
		}
		else if (array2.Length == 1 && num2 == 1)
		{
			if (array2[0].Length != num)
			{
				return ErrorValue2.NotAvailable;
			}
			object[][] array4 = new object[num][];
			for (int l = 0; l < num; l++)
			{
				array4[l] = new object[] { array2[0][l] };
			}
			array2 = array4;
		}

		// Only row counts and first-row widths are compared; every row is then read for num2
		// cells.
		if (array.Length != array2.Length)
		{
			return ErrorValue2.NotAvailable;
		}
		if (array[0].Length != array2[0].Length)
		{
			return ErrorValue2.NotAvailable;
		}

		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		for (int i = 0; i < num; i++)
		{
			if (array[i] == null || array2[i] == null)
			{
				continue;
			}
			for (int j = 0; j < num2; j++)
			{
				object value = array[i][j];
				object value2 = array2[i][j];
				if (value == null || value2 == null)
				{
					continue;
				}
				// The first error cell met in row-major order, from either side, ends the pairing
				// and is returned.
				if (value is ErrorValue2)
				{
					return value;
				}
				if (value2 is ErrorValue2)
				{
					return value2;
				}
				if (value is double && value2 is double)
				{
					arrayList.Add(value);
					arrayList2.Add(value2);
				}
			}
		}
		double[] array10 = new double[arrayList.Count];
		double[] array11 = new double[arrayList2.Count];
		for (int l = 0; l < arrayList.Count; l++)
		{
			array10[l] = (double)arrayList[l];
			array11[l] = (double)arrayList2[l];
		}
		return new object[]
		{
			array10,
			array11
		};
	}

	/// <summary>
	/// Flattens a value into a row-major double[], where row i and column j land at i * width + j,
	/// so row 1, column 2 of a 3-wide array is index 5. For a double[][] the width is row 0's
	/// length, and null rows leave zeros. A flat input is cast to double[] and returned as the same
	/// instance. Nested cells that are not doubles stay 0, and an error cell is returned unless A_3
	/// is true. A scalar goes through FormatCellText with A_2.
	/// </summary>
	internal static object ToNumericArray(object A_0, Cell3 A_1, bool A_2, bool A_3)
	{
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		double[] array2;
		if (A_0 is double[][])
		{
			double[][] array = (double[][])A_0;
			int num = array[0].Length;
			array2 = new double[array.Length * num];
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == null)
				{
					continue;
				}
				for (int j = 0; j < array[i].Length; j++)
				{
					array2[i * num + j] = array[i][j];
				}
			}
			return array2;
		}
		if (A_0 is Array)
		{
			object value = ((Array)A_0).GetValue(0);
			if (!(value is Array))
			{
				array2 = (double[])A_0;
				return array2;
			}
			Array array3 = (Array)A_0;
			Array array4 = (Array)value;
			int num2 = array3.Length;
			int num3 = array4.Length;
			array2 = new double[num2 * num3];
			for (int i = 0; i < num2; i++)
			{
				Array array5 = (Array)array3.GetValue(i);
				for (int j = 0; j < num3; j++)
				{
					object obj = array5.GetValue(j);
					if (obj is double)
					{
						array2[i * num3 + j] = (double)obj;
					}
					else if (obj is ErrorValue2 && !A_3)
					{
						return obj;
					}
				}
			}
			return array2;
		}
		object obj2 = FormatCellText(A_0, A_2);
		if (obj2 is ErrorValue2)
		{
			return obj2;
		}
		return new double[] { (double)obj2 };
	}

	/// <summary>
	/// Appends the numbers in A_1 to A_0 and returns null, or returns an error without changing the
	/// list. Only a scalar's conversion error is reported. Inside nested arrays only doubles are
	/// added, and other cells, errors included, are silently skipped. Null rows of a double[][] are
	/// skipped. Flat inputs must be double[].
	/// </summary>
	internal static object CollectArrayValues(ArrayList A_0, object A_1, Cell3 A_2, bool A_3)
	{
		if (A_1 is ErrorValue2)
		{
			return A_1;
		}
		if (A_1 is double[][])
		{
			double[][] array = (double[][])A_1;
			int num = array[0].Length;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == null)
				{
					continue;
				}
				for (int j = 0; j < num; j++)
				{
					A_0.Add(array[i][j]);
				}
			}
			return null;
		}
		if (A_1 is Array)
		{
			object value = ((Array)A_1).GetValue(0);
			if (value is Array)
			{
				Array array3 = (Array)A_1;
				Array array4 = (Array)value;
				int num2 = array3.Length;
				int num3 = array4.Length;
				for (int i = 0; i < num2; i++)
				{
					Array array5 = (Array)array3.GetValue(i);
					for (int j = 0; j < num3; j++)
					{
						object obj = array5.GetValue(j);
						if (obj is double)
						{
							A_0.Add(obj);
						}
					}
				}
			}
			else
			{
				double[] array2 = (double[])A_1;
				for (int i = 0; i < array2.Length; i++)
				{
					A_0.Add(array2[i]);
				}
			}
			return null;
		}
		object obj2 = FormatCellText(A_1, A_3);
		if (obj2 is ErrorValue2)
		{
			return obj2;
		}
		A_0.Add(obj2);
		return null;
	}

	/// <summary>
	/// Appends a value's numbers to A_0, with flags controlling nested cells. A_3 true skips
	/// booleans, which otherwise add 1 or 0. A_4 true skips strings, which otherwise add 0. A_5
	/// true skips empty cells, which otherwise add 0. A_6 true skips the 0 added for an error. A_8
	/// true continues past errors instead of returning them. A_7 is the date setting. Example:
	/// {true, null, "x", error} with all flags false adds 1, 0, 0, 0 and returns the error. Only
	/// the nested path reads the flags.
	/// </summary>
	internal static object CollectArrayValuesExtended(ArrayList A_0, object A_1, Cell3 A_2, bool A_3, bool A_4, bool A_5, bool A_6, bool A_7, bool A_8)
	{
		if (A_1 is ErrorValue2)
		{
			return A_1;
		}
		if (A_1 is double[][])
		{
			double[][] array = (double[][])A_1;
			int num = array[0].Length;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == null)
				{
					continue;
				}
				for (int j = 0; j < num; j++)
				{
					A_0.Add(array[i][j]);
				}
			}
			return null;
		}
		if (A_1 is Array)
		{
			object value = ((Array)A_1).GetValue(0);
			if (value is Array)
			{
				Array array3 = (Array)A_1;
				Array array4 = (Array)value;
				int num2 = array3.Length;
				int num3 = array4.Length;
				for (int i = 0; i < num2; i++)
				{
					Array array5 = (Array)array3.GetValue(i);
					// A null row stops collection and returns the list itself rather than null.
					if (array5 == null)
					{
						return A_0;
					}
					for (int j = 0; j < num3; j++)
					{
						object obj = array5.GetValue(j);
						if (obj == null)
						{
							if (!A_5)
							{
								A_0.Add(0.0);
							}
							continue;
						}
						if (obj is ErrorValue2)
						{
							if (!A_6)
							{
								A_0.Add(0.0);
							}
							if (!A_8)
							{
								return obj;
							}
							continue;
						}
						// Type codes outside the switch, such as Int16 or Int64, add nothing.
						TypeCode typeCode = Type.GetTypeCode(obj.GetType());
						switch (typeCode)
						{
							case TypeCode.Boolean:
								if (!A_3)
								{
									if ((bool)obj)
									{
										A_0.Add(1.0);
									}
									else
									{
										A_0.Add(0.0);
									}
								}
								break;
							case TypeCode.Int32:
								A_0.Add((double)(int)obj);
								break;
							case TypeCode.Double:
								A_0.Add(obj);
								break;
							case TypeCode.DateTime:
								A_0.Add(DateConverter.asia((DateTime)obj, A_7));
								break;
							case TypeCode.String:
								if (!A_4)
								{
									A_0.Add(0.0);
								}
								break;
						}
					}
				}
			}
			else
			{
				double[] array2 = (double[])A_1;
				for (int i = 0; i < array2.Length; i++)
				{
					A_0.Add(array2[i]);
				}
			}
			return null;
		}
		object obj3 = FormatCellText(A_1, A_7);
		if (obj3 is ErrorValue2)
		{
			return obj3;
		}
		A_0.Add(obj3);
		return null;
	}

	/// <summary>
	/// Converts a value into a flat DateTime[] in row-major order through DateConverter.asia with
	/// setting A_2. Null rows of a double[][] leave default DateTime slots. Each nested cell goes
	/// through FormatCellText first, and the first error is returned. Flat inputs must be double[].
	/// </summary>
	internal static object ToDateArray(object A_0, Cell3 A_1, bool A_2)
	{
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		DateTime[] array3;
		if (A_0 is double[][])
		{
			double[][] array2 = (double[][])A_0;
			int num = array2[0].Length;
			array3 = new DateTime[array2.Length * num];
			for (int i = 0; i < array2.Length; i++)
			{
				if (array2[i] == null)
				{
					continue;
				}
				for (int j = 0; j < num; j++)
				{
					array3[i * num + j] = DateConverter.asia(array2[i][j], A_2);
				}
			}
			return array3;
		}
		if (A_0 is Array)
		{
			object value = ((Array)A_0).GetValue(0);
			if (value is Array)
			{
				Array array4 = (Array)A_0;
				Array array5 = (Array)value;
				int num2 = array4.Length;
				int num3 = array5.Length;
				array3 = new DateTime[num2 * num3];
				for (int i = 0; i < num2; i++)
				{
					Array array6 = (Array)array4.GetValue(i);
					for (int j = 0; j < num3; j++)
					{
						object obj = FormatCellText(array6.GetValue(j), A_2);
						if (obj is ErrorValue2)
						{
							return obj;
						}
						array3[i * num3 + j] = DateConverter.asia((double)obj, A_2);
					}
				}
			}
			else
			{
				double[] array7 = (double[])A_0;
				array3 = new DateTime[array7.Length];
				for (int j = 0; j < array7.Length; j++)
				{
					array3[j] = DateConverter.asia(array7[j], A_2);
				}
			}
			return array3;
		}
		object obj2 = FormatCellText(A_0, A_2);
		if (obj2 is ErrorValue2)
		{
			return obj2;
		}
		array3 = new DateTime[1];
		array3[0] = DateConverter.asia((double)obj2, A_2);
		return array3;
	}

	/// <summary>
	/// Splits on commas outside single-quoted runs, where a doubled quote inside a run stands for
	/// one quote and does not close it. "'a,b',c" gives "'a,b'" and "c". When a quote is present
	/// but no top-level comma is found the result is null, as for "'it''s'", whereas quote-free
	/// text always gets String.Split's array.
	/// </summary>
	internal static string[] SplitTopLevelList(string A_0)
	{
		if (A_0.IndexOf('\'') == -1)
		{
			return A_0.Split(new char[]
			{
				','
			});
		}
		ArrayList arrayList = new ArrayList();
		char[] array = A_0.ToCharArray();
		bool flag = false;
		int startIndex = 0;
		for (int label40 = 0; label40 < array.Length; label40++)
		{
			char c = array[label40];
			if (c == '\'')
			{
				// Inside a run, a quote followed by another quote is consumed as a pair so the run
				// stays open.
				if (flag && label40 + 1 < array.Length && array[label40 + 1] == '\'')
				{
					label40++;
				}
				else
				{
					flag = !flag;
				}
			}
			else if (!flag && c == ',')
			{
				arrayList.Add(new string(array, startIndex, label40 - startIndex));
				startIndex = label40 + 1;
			}
		}
		if (arrayList.Count == 0)
		{
			return null;
		}
		arrayList.Add(new string(array, startIndex, array.Length - startIndex));
		string[] array2 = new string[arrayList.Count];
		for (int i = 0; i < arrayList.Count; i++)
		{
			array2[i] = (string)arrayList[i];
		}
		return array2;
	}

	/// <summary>
	/// Null gives false and errors pass through. Booleans are returned as they are, doubles are
	/// true when non-zero, and dates are true when their serial number is non-zero. Every other
	/// type, Int32 and strings included, returns the value from RecordTableEnumerator.b with
	/// argument 14.
	/// </summary>
	internal static object ToBooleanValue(object A_0, bool A_1)
	{
		if (A_0 == null)
		{
			return false;
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
		switch (typeCode)
		{
			case TypeCode.Boolean:
				return (bool)A_0;
			case TypeCode.Double:
				return (double)A_0 != 0.0;
			case TypeCode.DateTime:
				return DateConverter.asia((DateTime)A_0, A_1) != 0.0;
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
	}

	/// <summary>
	/// Returns true only for the byte values listed in the switch and false for all others.
	/// </summary>
	internal static bool IsIdentifierByte(byte A_0)
	{
		switch ((int)A_0)
		{
			case 35: case 36: case 37: case 38: case 39: case 40: case 41:
			case 42: case 43: case 44: case 45: case 46: case 47:
			case 57: case 58: case 59: case 60: case 61:
			case 67: case 68: case 69: case 70: case 71: case 72: case 73:
			case 74: case 75: case 76: case 77: case 78: case 79:
			case 89: case 90: case 91: case 92: case 93:
			case 99: case 100: case 101: case 102: case 103: case 104: case 105:
			case 106: case 107: case 108: case 109: case 110: case 111:
			case 121: case 122: case 123: case 124: case 125:
				return true;
		}
		return false;
	}

	/// <summary>
	/// Converts to a number rounded down with Math.Floor, so 2.7 gives 2 and -2.5 gives -3. Null
	/// gives 0 and booleans give 1 or 0. Strings must pass IsNumericCandidate and double.Parse, or
	/// the result is ErrorValue2.Value. Arrays are passed to JaggedArrayZalnenor.MapWithFlag. Int32
	/// is not in the switch and is not an array, so it gives ErrorValue2.Value.
	/// </summary>
	internal static object ToNumericValue(object A_0, bool A_1)
	{
		if (A_0 == null)
		{
			return 0.0;
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
		switch (typeCode)
		{
			case TypeCode.Boolean:
				if (!(bool)A_0)
				{
					return 0.0;
				}
				return 1.0;
			case TypeCode.Double:
				return Math.Floor((double)A_0);
			case TypeCode.DateTime:
				return Math.Floor(DateConverter.asia((DateTime)A_0, A_1));
			case TypeCode.String:
				{
					string text = (string)A_0;
					if (!SpreadsheetUtilities.IsNumericCandidate(text))
					{
						return ErrorValue2.Value;
					}
					object result;
					try
					{
						double a = double.Parse(text);
						result = Math.Floor(a);
					}
					catch
					{
						result = ErrorValue2.Value;
					}
					return result;
				}
		}
		if (A_0 is Array)
		{
			return JaggedArrayZalnenor.MapWithFlag(A_0, A_1);
		}
		return ErrorValue2.Value;
	}

	/// <summary>
	/// Succeeds only for an outer array of length 1 whose single element is itself an array of
	/// length 1; {{5}} sets A_1 to 5. The outer element is cast to Array, so it must be one.
	/// </summary>
	internal static bool TryGetSingleElement(Array A_0, ref object A_1)
	{
		if (A_0.Length != 1)
		{
			return false;
		}
		Array array = (Array)A_0.GetValue(0);
		if (array.Length != 1)
		{
			return false;
		}
		A_1 = array.GetValue(0);
		return true;
	}

	/// <summary>
	/// Together with IsUppercaseByte this splits bytes at 96: 96 and above give true here, 40 to 95
	/// give true there, and bytes below 40 give false in both.
	/// </summary>
	internal static bool IsLowercaseByte(byte A_0)
	{
		return A_0 >= 96;
	}

	internal static bool IsUppercaseByte(byte A_0)
	{
		if (A_0 < 40)
		{
			return false;
		}
		return A_0 < 96;
	}

	/// <summary>
	/// Maps 1 to Value and 252 to Array; every other code, including negatives, maps to Reference.
	/// </summary>
	internal static OperandKind ToErrorCode(int A_0, ParseOptions A_1)
	{
		if (A_0 == 1)
		{
			return OperandKind.Value;
		}
		if (A_0 == 252)
		{
			return OperandKind.Array;
		}
		return OperandKind.Reference;
	}

	/// <summary>
	/// Returns the per-argument operand-kind table for function id A_0, or null for ids not listed.
	/// Ids 1 and 28 give different tables when A_1 is ParseOptions.ArrayFormula. Tables built here
	/// with new leave unset slots at OperandKind's default value, so id 50 gives four entries of
	/// which only the last is Reference.
	/// </summary>
	internal static OperandKind[] GetErrorValues(int A_0, ParseOptions A_1)
	{
		OperandKind[] result;
		switch (A_0)
		{
			case 1:
				if (A_1 != ParseOptions.ArrayFormula)
				{
					return BinaryConstants.ahwh;
				}
				result = new OperandKind[2];
				result[0] = OperandKind.Array;
				return result;
			case 28:
				if (A_1 != ParseOptions.ArrayFormula)
				{
					return BinaryConstants.ahwh;
				}
				return new OperandKind[]
				{
					OperandKind.Reference,
					OperandKind.Array
				};
			case 49:
			case 51:
				result = new OperandKind[3];
				result[2] = OperandKind.Reference;
				return result;
			case 50:
			case 52:
				result = new OperandKind[4];
				result[3] = OperandKind.Reference;
				return result;
			case 101:
			case 102:
				result = new OperandKind[4];
				result[0] = OperandKind.Reference;
				result[3] = OperandKind.Reference;
				return result;
			case 216:
				result = new OperandKind[3];
				result[0] = OperandKind.Reference;
				result[2] = OperandKind.Reference;
				return result;
			case 309:
				return new OperandKind[]
				{
					OperandKind.Reference,
					OperandKind.Array
				};
			case 316:
			case 317:
				return new OperandKind[]
				{
					OperandKind.Array,
					OperandKind.Array,
					OperandKind.Reference
				};
			case 345:
				result = new OperandKind[3];
				result[1] = OperandKind.Reference;
				return result;
			case 11: case 64: case 100: case 125: case 344:
				return BinaryConstants.ahwh;
			case 29: case 61: case 62: case 78:
			case 324: case 325: case 326: case 327: case 328: case 329: case 331: case 346:
				return BinaryConstants.ahwf;
			case 83: case 163: case 164: case 165: case 228: case 252:
			case 303: case 304: case 305: case 306: case 307: case 308:
			case 310: case 311: case 312: case 313: case 314: case 315: case 330:
				return BinaryConstants.ahwd;
			case 0: case 4: case 5: case 6: case 7: case 8: case 9: case 12:
			case 36: case 37: case 40: case 41: case 42: case 43: case 44: case 45: case 46: case 47:
			case 75: case 76: case 77: case 105: case 130: case 131: case 169: case 183:
			case 191: case 193: case 194: case 195: case 196: case 199: case 227: case 235: case 269:
			case 318: case 319: case 320: case 321: case 322: case 323: case 347:
			case 360: case 361: case 362: case 363: case 364: case 365: case 366: case 367:
				return BinaryConstants.ahwc;
			case 2: case 3:
			case 13: case 14: case 15: case 16: case 17: case 18:
			case 20: case 21: case 22: case 23: case 24: case 25: case 26: case 27:
			case 30: case 31: case 32: case 33: case 38: case 39: case 48:
			case 56: case 57: case 58: case 59: case 60:
			case 65: case 66: case 67: case 68: case 69: case 70: case 71: case 72: case 73:
			case 82: case 86: case 97: case 98: case 99: case 109:
			case 111: case 112: case 113: case 114: case 115: case 116: case 117: case 118: case 119: case 120: case 121:
			case 124: case 126: case 127: case 128: case 129:
			case 140: case 141: case 142: case 143: case 144: case 148: case 162: case 167: case 168:
			case 184: case 192: case 197: case 198:
			case 204: case 205: case 206: case 207: case 208: case 209: case 210: case 211: case 212: case 213: case 214: case 215:
			case 219: case 220: case 222:
			case 229: case 230: case 231: case 232: case 233: case 234: case 244: case 247: case 261:
			case 270: case 271: case 272: case 273: case 274: case 275: case 276: case 277: case 278: case 279:
			case 280: case 281: case 282: case 283: case 284: case 285: case 286: case 287: case 288: case 289:
			case 290: case 291: case 292: case 293: case 294: case 295: case 296: case 297: case 298: case 299:
			case 300: case 301: case 302:
			case 332: case 336: case 337: case 342: case 343:
			case 350: case 351: case 352: case 353: case 354: case 359:
				return BinaryConstants.ahwb;
		}

		return null;
	}

	/// <summary>
	/// Non-boolean values return their ToString, so A_0 must not be null. Booleans return the value
	/// from RecordTableEnumerator.b with argument 8.
	/// </summary>
	internal static object ToStringValue(object A_0)
	{
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
		if (typeCode != TypeCode.Boolean)
		{
			return A_0.ToString();
		}
		if ((bool)A_0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
	}

	/// <summary>
	/// Converts like FormatCellText, but when A_2 is BorderStyle2.Extended a date-shaped string is
	/// tried as a date before the numeric parse. A trailing percent sign is removed and scales the
	/// result by 0.01, and a leading dollar, euro, fullwidth pound or fullwidth yen sign is removed
	/// after it. "$ 12.5 %" becomes "12.5" times 0.01, which is 0.125. Single-element arrays are
	/// converted with FormatCellText, so the Extended ordering does not apply inside arrays.
	/// </summary>
	internal static object FormatCellValue(object A_0, bool A_1, BorderStyle2 A_2)
	{
		if (A_0 == null)
		{
			return 0.0;
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
		switch (typeCode)
		{
			case TypeCode.Boolean:
				if ((bool)A_0)
				{
					return 1.0;
				}
				return 0.0;
			case TypeCode.Int16:
				return (double)(short)A_0;
			case TypeCode.Int32:
				return (double)(int)A_0;
			case TypeCode.Double:
				return (double)A_0;
			case TypeCode.DateTime:
				return DateConverter.asia((DateTime)A_0, A_1);
			case TypeCode.String:
				{
					string text = (string)A_0;
					double d = 1.0;
					if (text.Length > 0 && text[text.Length - 1] == '%')
					{
						text = text.Substring(0, text.Length - 1).Trim();
						d = 0.01;
					}
					if (text.Length > 0)
					{
						char c = text[0];
						if (c == '$' || c == '\u20ac' || c == '\uffe1' || c == '\uffe5')
						{
							text = text.Substring(1).Trim();
						}
					}
					if (A_2 == BorderStyle2.Extended)
					{
						string datePattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
						if (Regex.IsMatch(text, datePattern, RegexOptions.IgnoreCase))
						{
							try
							{
								DateTime dateTime = DateTime.Parse(text);
								return DateConverter.asia(dateTime, A_1) * d;
							}
							catch (Exception)
							{
							}
						}
					}
					if (SpreadsheetUtilities.IsNumericCandidate(text))
					{
						return double.Parse(text) * d;
					}
					string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
					if (Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
					{
						try
						{
							DateTime dateTime = DateTime.Parse(text);
							return DateConverter.asia(dateTime, A_1) * d;
						}
						catch (Exception)
						{
						}
					}
					return ErrorValue2.Value;
				}
		}
		if (A_0 is double[][])
		{
			double[][] array = (double[][])A_0;
			if (array.Length == 1 && array[0].Length == 1)
			{
				return array[0][0];
			}
			return ErrorValue2.Value;
		}
		if (A_0 is Array)
		{
			object obj = null;
			if (TryGetSingleElement((Array)A_0, ref obj))
			{
				return FormatCellText(obj, A_1);
			}
		}
		return ErrorValue2.Value;
	}

	/// <summary>
	/// Converts a single value to a double, which the array helpers use for scalars. Null gives 0,
	/// booleans give 1 or 0, and dates become serial numbers using A_1. Strings lose a trailing
	/// percent sign, which scales the result by 0.01, and a leading currency sign. They are then
	/// parsed as a number, or as a date when MatchesIgnoreCasePattern accepts the trimmed text.
	/// Anything unreadable gives ErrorValue2.Value. A 1x1 double[][] or a single-element nested
	/// array yields its one value; larger arrays give ErrorValue2.Value.
	/// </summary>
	internal static object FormatCellText(object A_0, bool A_1)
	{
		if (A_0 == null)
		{
			return 0.0;
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
		switch (typeCode)
		{
			case TypeCode.Boolean:
				if (!(bool)A_0)
				{
					return 0.0;
				}
				return 1.0;
			case TypeCode.Int16:
				return (double)(short)A_0;
			case TypeCode.Int32:
				return (double)(int)A_0;
			case TypeCode.Double:
				return (double)A_0;
			case TypeCode.DateTime:
				return DateConverter.asia((DateTime)A_0, A_1);
			case TypeCode.String:
				{
					string text = (string)A_0;
					double d = 1.0;
					if (text.Length > 0 && text[text.Length - 1] == '%')
					{
						text = text.Substring(0, text.Length - 1).Trim();
						d = 0.01;
					}
					if (text.Length > 0)
					{
						char c = text[0];
						if (c == '$' || c == '\u20ac' || c == '\uffe1' || c == '\uffe5')
						{
							text = text.Substring(1).Trim();
						}
					}
					if (SpreadsheetUtilities.IsNumericCandidate(text))
					{
						return double.Parse(text) * d;
					}
					if (SpreadsheetUtilities.MatchesIgnoreCasePattern(text.Trim()))
					{
						try
						{
							DateTime dateTime = DateTime.Parse(text);
							return DateConverter.asia(dateTime, A_1) * d;
						}
						catch (Exception)
						{
						}
					}
					return ErrorValue2.Value;
				}
		}
		if (A_0 is double[][])
		{
			double[][] array = (double[][])A_0;
			if (array.Length != 1)
			{
				return ErrorValue2.Value;
			}
			if (array[0].Length == 1)
			{
				return array[0][0];
			}
			return ErrorValue2.Value;
		}
		if (A_0 is Array)
		{
			object obj = null;
			if (TryGetSingleElement((Array)A_0, ref obj))
			{
				// The single element is converted recursively, so a string inside {{"50%"}} still
				// becomes 0.5.
				return FormatCellText(obj, A_1);
			}
		}
		return ErrorValue2.Value;
	}

	/// <summary>
	/// Like FormatCellText without any parsing: strings, arrays and other types all give 0 instead
	/// of an error.
	/// </summary>
	internal static object ToDoubleValue(object A_0, bool A_1)
	{
		if (A_0 == null)
		{
			return 0.0;
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
		switch (typeCode)
		{
			case TypeCode.Boolean:
				if (!(bool)A_0)
				{
					return 0.0;
				}
				return 1.0;
			case TypeCode.Int16:
				return (double)(short)A_0;
			case TypeCode.Int32:
				return (double)(int)A_0;
			case TypeCode.Double:
				return (double)A_0;
			case TypeCode.DateTime:
				return DateConverter.asia((DateTime)A_0, A_1);
		}
		return 0.0;
	}

	/// <summary>
	/// Renders a value as text. Null gives "", a double[][] gives its first element, and other
	/// arrays must hold at most one element at both levels, or the result is ErrorValue2.Value. An
	/// empty inner array or a null element also gives ErrorValue2.Value. Booleans return the value
	/// from RecordTableEnumerator.b with argument 1, and everything else returns its ToString.
	/// </summary>
	internal static object ToStringFromArray(object A_0)
	{
		if (A_0 == null)
		{
			return "";
		}
		if (A_0 is ErrorValue2)
		{
			return A_0;
		}
		if (A_0 is double[][])
		{
			return ((double[][])A_0)[0][0].ToString();
		}
		if (A_0 is Array)
		{
			Array array = (Array)A_0;
			if (array.Length > 1)
			{
				return ErrorValue2.Value;
			}
			// The outer element is cast to Array, so a flat array's element must itself be an
			// array.
			array = (Array)array.GetValue(0);
			if (array != null && array.Length > 1)
			{
				return ErrorValue2.Value;
			}
			A_0 = array != null && array.Length > 0 ? array.GetValue(0) : null;
			if (A_0 == null)
			{
				return ErrorValue2.Value;
			}
		}
		TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
		if (typeCode != TypeCode.Boolean)
		{
			return A_0.ToString();
		}
		if ((bool)A_0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
	}

	/// <summary>
	/// A double is truncated toward zero by the int cast, so 3.9 gives 3. An int is used as it is,
	/// and any other type gives -1. A_2 true subtracts one, so 3.9 becomes 2 and a non-numeric
	/// value becomes -2.
	/// </summary>
	internal static int GetNumericCode(Workbook3 A_0, object A_1, bool A_2)
	{
		int num = -1;
		if (A_1 is double)
		{
			num = (int)ValueConverter2.ToDouble(A_1);
		}
		else if (A_1 is int)
		{
			num = (int)A_1;
		}
		if (A_2)
		{
			num--;
		}
		return num;
	}

	/// <summary>
	/// Appends a value as it is when it is not an array. Array elements one or two levels deep are
	/// appended as their ToString text, and null elements are skipped.
	/// </summary>
	internal static void CollectStringValues(ArrayList A_0, object A_1)
	{
		if (A_1 == null)
		{
			return;
		}
		if (!(A_1 is Array))
		{
			A_0.Add(A_1);
			return;
		}
		Array array4 = (Array)A_1;
		for (int i = 0; i < array4.Length; i++)
		{
			object value = array4.GetValue(i);
			if (value == null)
			{
				continue;
			}
			if (value is Array)
			{
				Array array5 = (Array)value;
				for (int j = 0; j < array5.Length; j++)
				{
					object value2 = array5.GetValue(j);
					if (value2 != null)
					{
						A_0.Add(value2.ToString());
					}
				}
			}
			else
			{
				A_0.Add(value.ToString());
			}
		}
	}

	/// <summary>
	/// Appends elements unchanged, nulls included. Only the first element decides nesting: when it
	/// is an array, every element is cast to Array and its cells are appended row by row.
	/// </summary>
	internal static void CollectFlatValues(ArrayList A_0, object A_1)
	{
		if (A_1 == null)
		{
			return;
		}
		if (!(A_1 is Array))
		{
			A_0.Add(A_1);
			return;
		}
		Array array = (Array)A_1;
		object first = array.GetValue(0);
		if (!(first is Array))
		{
			for (int i = 0; i < array.Length; i++)
			{
				A_0.Add(array.GetValue(i));
			}
			return;
		}
		for (int i = 0; i < array.Length; i++)
		{
			Array row = (Array)array.GetValue(i);
			for (int j = 0; j < row.Length; j++)
			{
				A_0.Add(row.GetValue(j));
			}
		}
	}

	/// <summary>
	/// Parses an A1-style reference into zero-based row A_1 and column A_2, returning false when
	/// parsing fails or a limit is exceeded. Letters are read as base 26 with A as 1, so "AB" gives
	/// 1 * 26 + 2 = 28 and then column 27; "C10" gives column 2 and row 9. The text must start with
	/// a letter and end with a digit.
	/// </summary>
	internal static bool TryParseCellReference(string A_0, out int A_1, out int A_2)
	{
		A_2 = A_1 = 0;
		if (A_0 == null)
		{
			return false;
		}
		if (!char.IsLetter(A_0, 0))
		{
			return false;
		}
		if (!char.IsDigit(A_0, A_0.Length - 1))
		{
			return false;
		}

		A_0 = A_0.ToUpper();
		A_2 = 0;
		int label27 = 0;
		while (label27 < A_0.Length && char.IsLetter(A_0[label27]))
		{
			A_2 = A_2 * 26 + A_0[label27] - 65 + 1;
			label27++;
		}
		// Column and row are made zero-based only when positive, so "A0" is accepted as row 0.
		if (A_2 > 0)
		{
			A_2--;
		}

		try
		{
			// Any non-digit after the letters, as in "A1B2", or a row that overflows int makes
			// int.Parse throw, and the catch turns that into false.
			A_1 = int.Parse(A_0.Substring(label27));
			if (A_1 > 0)
			{
				A_1--;
			}
		}
		catch (Exception)
		{
			return false;
		}

		// The limits allow 1,048,576 rows and 16,384 columns once converted to zero-based values.
		if (A_1 > 1048575)
		{
			return false;
		}
		return A_2 <= 16383;
	}
}
