/*
 * Evaluation helpers for a spreadsheet formula calculator: correlation of two arrays, alias
 * expansion, turning popped stack operands into numbers or text, reading cell and range tokens,
 * and recalculating cells. ResolveReference3 and SetCalculatedValue switch the current engine afps
 * (and, in ResolveReference3, the prefix afok) to the target sheet, resolve the formula, write the
 * result back with SetCaculateValue, then put the saved values back. CalculateDependencies follows
 * the dependent list from GetCellNames recursively. PendingCount tracks its depth, and afrc holds
 * the cells already visited; afrc is cleared whenever the depth returns to zero.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
	/// <summary>
	/// Pearson correlation over the first A_2 elements. The covariance sum is divided by the square
	/// root of the product of the squared-deviation sums. Example: {1,2,3} and {2,4,6} have means 2
	/// and 4, so d=4, e=2 and g=8, giving 4/sqrt(16)=1. A_2 of 0, or a constant series, gives 0/0,
	/// which is NaN.
	/// </summary>
	private double ComputeCorrelation(double[] A_0, double[] A_1, int A_2)
	{
		double d = default(double), e = default(double), g = default(double);
		int n = default(int);
		double a = 0, b = 0;
		int c = 0;
		for (; c < A_2; c++)
		{
			a += A_0[c];
			b += A_1[c];
		}
		a /= A_2;
		b /= A_2;
		for (n = 0,d = 0,e = 0,g = 0; n < A_2; n++)
		{
			var l = A_0[n] - a;
			var i = A_1[n] - b;
			d += l * i;
			e += l * l;
			g += i * i;
		}
		return d / Math.Sqrt(e * g);
	}
	public string ExpandAlias(string A_0)
	{
		int b;
		string c, d;
		// Each pass replaces the first marked alias with its NameToKey value and rescans from the
		// start, so a replacement value that contains the marker is expanded again.
		int a = A_0.IndexOf(afrr);
		while (a > -1)
		{
			b = A_0.IndexOf(CloseBracketReplacement, a);
			if (b <= -1)
			{
				return "";
			}
			// The text after the opening position up to the closing marker is lowercased and
			// trimmed before lookup; an unknown name or a missing closing marker makes the whole
			// result empty.
			c = A_0.Substring(a + 1, b - a - 1).ToLower().Trim();
			object value = NameToKey[c];
			c = value == null ? null : value.ToString();
			if (c == null)
			{
				return "";
			}
			d = "";
			// Tail after the closing marker; it stays empty when the marker is the last character.
			if (b < A_0.Length - 1)
			{
				d = A_0.Substring(b + 1);
			}
			if (a > 0)
			{
				A_0 = A_0.Substring(0, a) + c + d;
			}
			else
			{
				A_0 = c + d;
			}
			a = A_0.IndexOf(afrr);
		}
		return A_0;
	}
    /// <summary>
    /// 计算函数值。
    /// </summary>
    /// <returns></returns>
    private double EvaluateStack(System.Collections.Stack A_0)
    {
        string b = "";
        double c = 0;
        System.DateTime d;
        // Converts one popped operand to a number. Empty text and FalseText give 0, and TrueText
        // gives 1. Numeric parsing uses the current culture with NumberStyles.Any.
        object a = A_0.Pop();
        if (a != null)
        {
            b = a.ToString().Replace(afsh, "");
            if (b.StartsWith(RecordTableEnumerator.b("Ci4=", 10)))
                return 0;
            if (b.Length == 0)
                return 0;
            if (b == TrueText)
                return 1;
            if (b == FalseText)
                return 0;
            if (double.TryParse(b, NumberStyles.Any, null, out c))
            {
                return c;
            }
            // When afsp is set, every non-null value that is not numeric ends here, as a date
            // serial or 0.
            if (afsp)
            {
                if (this.TryParseDate(a, out d))
                {
                    return this.DateTimeToSerial(d);
                }
                else
                {
                    return 0;
                }
            }
        }
        // Reached for null, or for unparsed text when afsp is off. With IgnoreBlanks such text
        // gives 0 instead of NaN.
        if (aftd)
        {
            return 0;
        }
        if (a == null)
        {
            return 0;
        }
        if (a.ToString().Length > 0)
            return double.NaN;
        return 0;
    }
	public bool IgnoreBlanks
	{
		get 
		{ 
			return this.aftd; 
		}
		set 
		{ 
			this.aftd = value; 
		}
	}
	private string FormatStackValue(System.Collections.Stack A_0)
	{
		System.DateTime b;
		// A null operand is treated as empty text. A date, when afsp is set, becomes its serial
		// number as a string.
		object a = A_0.Pop();
		if (a == null)
		{
			a = "";
		}
		if (afsp)
		{
			if (this.TryParseDate(a, out b))
			{
				double c = this.DateTimeToSerial(b);
				return c.ToString();
			}
		}
		return UnwrapDelimited(a.ToString());
	}
    /// <summary>
    /// 从字符串中读取单元格引用，获取读取到的字符串。
    /// </summary>
    /// <param name="A_0">参与计算的字符串。</param>
    /// <param name="A_1">比较字符串的起始位置。</param>
    /// <param name="A_2">比较前需加上的字符串。无时时输入"".</param>
    /// <returns>读取到的引用字符串。</returns>
    private string ReadToken(ref string A_0, ref int A_1, ref string A_2)
	{
		// Reads uppercase letters, then digits, from A_1 and leaves A_1 just past them. Without
		// extended parsing or a following ':', returns A_2 plus the token and clears A_2; "A1+B2"
		// from 0 gives "A1" with A_1=2.
		string text = "";
		while (A_1 < A_0.Length && char.IsUpper(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		while (A_1 < A_0.Length && char.IsDigit(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		if (!UseExtendedParsing || A_1 >= A_0.Length || A_0[A_1] != ':')
		{
			text = A_2 + text;
			A_2 = "";
			return text;
		}
		// Range case: keeps ':', an optional part starting with '!', then the second cell's
		// letters and digits, and passes the prefixed text such as "A1:B3" to BuildRangeText.
		text += A_0[A_1];
		A_1++;
		if (A_1 < A_0.Length && A_0[A_1] == '!')
		{
			text += A_0[A_1];
			A_1++;
			while (A_1 < A_0.Length && A_0[A_1] != '!')
			{
				text += A_0[A_1];
				A_1++;
			}
		}
		while (A_1 < A_0.Length && char.IsUpper(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		while (A_1 < A_0.Length && char.IsDigit(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		text = A_2 + text;
		A_2 = "";
		text = this.BuildRangeText(text);
		return text;
	}
	/// <summary>
	/// 计算表达式中函数和单元格地址。
	/// </summary>
	/// <param name="A_0">表达式。</param>
	/// <returns>带函数值的表达式。</returns>
	public string ResolveReference3(string A_0)
	{
		int e;
		string i;
		bool l;
		int n, o;
		string r;
		this.isEvaluating = true;
		//保存原来的值
		MellaRio.Calculation.IFormulaEngine a = afps;
		string b = afok;
		CalculationContext c = GetCacheForEngine(afps);
		string d = A_0.ToUpper();
		// A '!' after position 0 marks a sheet name. It is mapped through nameTable to a sheet key
		// that replaces it, and the engine for that key becomes current.
		if ((e = d.IndexOf('!')) != -1)
		{
			if (e > 0 && c.nameTable != null && c.enginesByName != null)
			{
				string g;
				g = c.nameTable[d.Substring(0, e)] as string;
				d = g + d.Substring(e + 1);
				afps = (MellaRio.Calculation.IFormulaEngine)c.enginesByName[g];
				afok = d;
			}
		}
		else
		{
			// Without a sheet name, the sheet part of afok (up to its second '!') is prefixed, and
			// that sheet's engine is used.
			if (afok != string.Empty)
			{
				e = afok.IndexOf('!', 1);
				if (e > -1 && c.enginesByName != null)
				{
					d = afok.Substring(0, e + 1) + d;
					afps = (MellaRio.Calculation.IFormulaEngine)c.enginesByName[afok.Substring(0, e + 1)];
				}
			}
		}
		IncrementCounter();
		// Known cells recalculate their dependents with afra cleared before and after. Other cells
		// are resolved and written back while HasErrors is forced true.
		if (GetRowNames().ContainsKey(d) || SymbolTable().ContainsKey(d))
		{
			afra.Clear();
			RecalculateDependents(d);
			afra.Clear();
			i = ResolveFormula(d);
		}
		else
		{
			i = ResolveFormula(d);
			l = HasErrors;
			HasErrors = true;
			n = ParseIndexSuffix(d);
			o = ParseColumnIndex(d);
			if (IsExported())
			{
				// With no sheet prefix in the original text, an exported sheet writes the Title of
				// the SymbolTable entry instead of the resolved text.
				r = this.ExtractPrefix(A_0);
				if (r.Equals(string.Empty))
				{
					r = RecordTableEnumerator.b("DEQ=", 4) + this.GetIntegerValue(afps) + RecordTableEnumerator.b("DEQ=", 4);
					TextLabels s = SymbolTable()[r + d] as TextLabels;
					afps.SetCaculateValue(s.Title, n, o);
				}
				else
				{
					afps.SetCaculateValue(i, n, o);
				}
			}
			else
			{
				afps.SetCaculateValue(i, n, o);
			}
			HasErrors = l;
		}
		//恢复原来的值
		afps = a;
		afok = b;
		isEvaluating = false;
		return i;
	}
	public void SetCalculatedValue(int A_0, int A_1, int A_2)
	{
		MellaRio.Calculation.IFormulaEngine a = this.afps;
		CalculationContext b = GetCacheForEngine(afps);
		// A_0 is the sheet number, A_1 the row and A_2 the column; sheet 2, row 5 builds "!2!"
		// plus ToColumnName(A_2) plus "5".
		string c = '!' + A_0.ToString() + '!';
		this.afps = b.enginesByName[c] as MellaRio.Calculation.IFormulaEngine;
		this.isEvaluating = true;
		string d = c + Bounds.ToColumnName(A_2) + A_1.ToString();
		IncrementCounter();
		if (GetRowNames().ContainsKey(d) || SymbolTable().ContainsKey(d))
		{
			this.afra.Clear();
			this.RecalculateDependents(d);
			this.afra.Clear();
		}
		else
		{
			string e = this.ResolveFormula(d);
			bool g = this.HasErrors;
			this.HasErrors = true;
			this.afps.SetCaculateValue(e, A_1, A_2);
			this.HasErrors = g;
		}
		this.afps = a;
		this.isEvaluating = false;
	}
	public void RestoreSheetNames(ref string A_0)
	{
		string c;
		string d;
		// Replaces each sheet key followed by '!' with the name stored in nameTable, trying a
		// delimited form first.
		CalculationContext a = GetCacheForEngine(afps);
		if (this.IsSuspended2())
		{
			this.ExpandReferences(ref A_0, a);
		}
		if (this.SortedKeys() != null)
		{
			foreach (string e in this.SortedKeys())
			{
				c = (string)a.nameTable[e];
				// Inserted names use cellSeparator instead of '!', so later keys cannot match
				// inside them; the last step turns them back.
				c = c.Replace('!', cellSeparator);
				d = RecordTableEnumerator.b("DEQ=", 13) + e.ToUpper() + RecordTableEnumerator.b("DEQ=", 13) + '!';
				if (A_0.IndexOf(d) != -1)
				{
					A_0 = A_0.Replace(d, c);
				}
				else
				{
					d = e.ToUpper() + '!';
					A_0 = A_0.Replace(d, c);
				}
			}
		}
		A_0 = A_0.Replace(cellSeparator, '!');
	}
	internal void RecalculateRange(Bounds A_0, MellaRio.Calculation.IFormulaEngine A_1)
	{
		int a;
		int b;
		// Rewrites every cell in the range with its own value while IsSuspended is set. The outer
		// index runs Left..Bottom and is passed first; the inner runs Top..Right and is passed
		// second.
		this.IsSuspended = true;
		a = A_0.Left;
		while (a <= A_0.Bottom)
		{
			b = A_0.Top;
			while (b <= A_0.Right)
			{
				A_1.SetCaculateValue(A_1.GetCaculateValue(a, b), a, b);
				b++;
			}
			a++;
		}
		this.IsSuspended = false;
	}
	/// <summary>
	/// 计算单位格表达式。
	/// </summary>
	/// <param name="A_0">单位格，起始单位格，包含其他参与计算的单位格。</param>
	public void CalculateDependencies(string A_0)
	{
        string e;
        MellaRio.Calculation.IFormulaEngine g;
		string i;
		int l, n;
		CalculationContext a;
		// Returns early when empty arguments are allowed, or when the cell has no dependent list.
		if (this.IsAllowingEmptyArgs())
		{
			return;
		}
		if (this.PendingCount == 0)
		{
			afrc.Clear();
		}
		if (!GetCellNames().ContainsKey(A_0))
		{
			return;
		}
		if (GetCellNames()[A_0] == null)
		{
			return;
		}
		// Depth counter for the recursion; afrc is cleared only at the outermost level.
		this.PendingCount++;
		try
		{
			a = GetCacheForEngine(this.afps);
			ArrayList b = (ArrayList)GetCellNames()[A_0];
			bool c = isDirty;
			this.isDirty = true;
			foreach (object d in b)
			{
				e = d as string;
				if (e == null)
				{
					continue;
				}
				g = this.afps;
				i = this.ExtractPrefix(e);
				if (i.Length > 0)
				{
					this.afps = a.enginesByName[i] as MellaRio.Calculation.IFormulaEngine;
				}
				l = ParseIndexSuffix(e);
				n = ParseColumnIndex(e);
				TextLabels o = this.SymbolTable()[e] as TextLabels;
				if (o != null)
				{
					string r = afok;
					afok = e;
					// Caption is reevaluated only on auto recalculation, a stale lowestSentinel,
					// or an empty Subtitle; otherwise the cached Subtitle is written.
					if (IsAutoRecalculate() || o.lowestSentinel != afog || o.Subtitle.Length == 0)
					{
						o.Subtitle = this.ResolveReference(o.Caption);
					}
					o.lowestSentinel = afog;
					afok = r;
					bool s = HasErrors;
					HasErrors = true;
					this.afps.SetCaculateValue(o.Subtitle, l, n);
					this.HasErrors = s;
					// The afrc check stops cycles from recursing without end.
					if (!afrc.ContainsKey(e))
					{
						afrc.Add(e, 0);
						this.CalculateDependencies(e);
					}
				}
				this.afps = g;
			}
			this.isDirty = c;
		}
		finally
		{
			if (!afrc.ContainsKey(A_0))
			{
				afrc.Add(A_0, 0);
			}
			this.PendingCount--;
			if (this.PendingCount == 0)
			{
				afrc.Clear();
			}
		}
	}
	internal void RegisterCells(Bounds A_0)
	{
		int a;
		int b;
		string updatedCellRef;
		a = A_0.Left;
		while (a <= A_0.Bottom)
		{
			b = A_0.Top;
			while (b <= A_0.Right)
			{
				// Key is column name plus row, so a is the row and b the column. PendingCount is
				// reset so that each cell starts with a cleared visited set.
				updatedCellRef = Bounds.ToColumnName(b) + a.ToString();
				this.PendingCount = 0;
				CalculateDependencies(updatedCellRef);
				b++;
			}
			a++;
		}
	}
}
