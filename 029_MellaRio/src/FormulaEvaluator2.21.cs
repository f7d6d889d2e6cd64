/*
 * Evaluates spreadsheet cell formulas and caches each result as a Metadata entry keyed by a cell
 * key (column name plus row, sometimes with an engine prefix). Title holds the raw formula,
 * Subject the prepared form and Author the computed text or an error message. EvaluateFormula
 * decides how to handle a piece of text by its shape: number, single reference or expression.
 * References go through ResolveReference4 into EvaluateCell. ResolveReference4 and
 * EvaluateInEngine temporarily replace the shared formulaEngine and CurrentCellKey fields and put
 * them back afterwards. OnValueChanged reacts to edits by refreshing the cache, writing the result
 * back to the engine and calling afzc when the cell's result changed.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : IDisposable
{
	/// <summary>
	/// Returns the display text of a cell. Text that starts with FormulaCharacter and has no cached
	/// entry is prepared, evaluated and cached. A cached entry returns its stored Author, except
	/// while a reference is being resolved, when it is evaluated again.
	/// </summary>
	private string EvaluateCell(int row, int column, IFormulaEngine engine)
	{
		string text;
		bool parsed;
		double number;
		int stringId = 10;
		// The cache is looked up by CurrentCellKey, not by row and column, so the caller must set
		// that key to match the cell first.
		Metadata cell = GetCache()[(object)CurrentCellKey] as Metadata;
		object value = engine.GetCaculateValue(row, column);
		if (value != null)
		{
			text = value.ToString();
		}
		else
		{
			text = "";
		}
		if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter && cell == null)
		{
			cell = new Metadata();
			cell.Title = value.ToString();
			if (!afqz().ContainsKey((object)CurrentCellKey))
			{
				afqz().Add((object)CurrentCellKey, (object)new Hashtable());
			}
			parsed = true;
			try
			{
				cell.Subject = PrepareFormula(value.ToString());
			}
			catch (Exception ex)
			{
				// While resolving a reference, the parse error becomes the returned text and the
				// cell is not cached, so the next lookup parses it again. Otherwise the message is
				// stored as the cell's result and cached.
				if (!IsResolvingReference)
				{
					cell.Author = ex.Message;
				}
				else
				{
					text = ex.Message;
					cell = null;
				}
				parsed = false;
			}
			if (parsed)
			{
				cell.Author = Evaluate(cell.Subject);
			}
			if (cell != null)
			{
				cell.afiz = afls;
				GetCache().Add((object)CurrentCellKey, (object)cell);
				text = cell.Author != null ? cell.Author : "";
			}
		}
		// This covers both a cell created just above and one found in the cache. During reference
		// resolution a newly created cell is therefore evaluated twice.
		if (cell != null)
		{
			if (IsResolvingReference)
			{
				text = Evaluate(cell.Subject);
				cell.Author = text;
				cell.afiz = afls;
			}
			else
			{
				text = cell.Author != null ? cell.Author : "";
			}
		}
		if (text == null)
		{
			text = "";
		}
		// If the text ends with the looked-up suffix and the rest parses as a number, the number
		// is divided by 100, so 25 followed by the suffix becomes 0.25.
		if (text.EndsWith(RecordTableEnumerator.b("", stringId)) && double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Any, (IFormatProvider)null, out number))
		{
			double percent = number / 100d;
			text = percent.ToString();
		}
		return text;
	}

	/// <summary>
	/// Returns "" for empty input and returns delimiter-led text unchanged. Other text is sent to
	/// expression evaluation, numeric parsing or single-reference resolution depending on its first
	/// characters and whether it contains operators.
	/// </summary>
	public virtual string EvaluateFormula(string formula)
	{
		double number;
		string text;
		double negated;
		ArrayList references;
		string result;
		int stringId = 5;
		if (IsEmptyText(formula))
		{
			return "";
		}
		if (formula[0] == Delimiter[0])
		{
			return formula;
		}
		if (formula[0] == '\u0092' || formula[0] == 'q')
		{
			formula = formula.Replace('{', '(');
			formula = formula.Replace('}', ')');
			return EvaluateExpression(formula);
		}
		// For this two-character prefix, the text after the first character is evaluated and
		// negated when numeric, so an inner result of 4 returns "-4". A non-numeric result falls
		// back to evaluating the whole formula.
		if (formula.Length > 1 && formula.Substring(0, 2) == RecordTableEnumerator.b("", stringId))
		{
			formula = formula.Replace('{', '(');
			formula = formula.Replace('}', ')');
			text = formula.Substring(1);
			text = EvaluateExpression(text);
			negated = 0d;
			if (!double.TryParse(text, out negated))
			{
				return EvaluateExpression(formula);
			}
			negated = -negated;
			return negated.ToString();
		}
		if (formula.StartsWith(RecordTableEnumerator.b("", stringId)))
		{
			formula = RecordTableEnumerator.b("", stringId) + formula.Substring(3);
		}
		else if (formula.StartsWith(RecordTableEnumerator.b("", stringId)))
		{
			formula = RecordTableEnumerator.b("", stringId) + formula.Substring(2);
		}
		// Every 'u' becomes '-', before the numeric checks below.
		formula = formula.Replace('u', '-');
		if (!char.IsUpper(formula[0]) && (char.IsDigit(formula[0]) || formula[0] == GetDecimalSeparator() || formula[0] == '-' || formula[0] == 'n'))
		{
			if (formula[0] == 'n')
			{
				formula = formula.Substring(1);
			}
			// While calculating, the matched text is returned as written instead of the
			// reformatted number.
			if (double.TryParse(formula, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, (IFormatProvider)null, out number))
			{
				if (GetIsCalculating())
				{
					return formula;
				}
				return number.ToString();
			}
			if (formula.StartsWith(TrueText) || formula.StartsWith(ErrorPrefix))
			{
				return formula;
			}
		}
		// The text counts as a single reference when it has none of these operator or bracket
		// characters and starts uppercase, or when it starts with '!'.
		if ((formula.IndexOfAny(new char[] { '+', '-', '/', '*', ')', ')', '{' }) == -1 && char.IsUpper(formula[0])) || formula[0] == '!')
		{
			// A formula naming the current cell is a self-reference. It is removed from its own
			// afrf list, afrc runs, and an ArgumentException carrying the ErrorMessages text is
			// thrown.
			if (formula == CurrentCellKey)
			{
				references = (ArrayList)afrf()[(object)formula];
				if (references != null && references.IndexOf((object)formula) > -1)
				{
					references.Remove((object)formula);
				}
				afrc(CurrentCellKey);
				throw new ArgumentException(ErrorMessages[ArgumentErrorIndex] + formula);
			}
			result = ResolveReference4(formula);
			if (formula != TrueText && formula != ErrorPrefix)
			{
				// Outside calculation, a numeric result with Delimiter stripped is reformatted.
				// The reference is then recorded through RegisterReference.
				if (!GetIsCalculating() && result.Length > 0 && double.TryParse(result.Replace(Delimiter, ""), NumberStyles.Any, (IFormatProvider)null, out number))
				{
					result = number.ToString();
				}
				RegisterReference(formula);
			}
			return result;
		}
		formula = formula.Replace('{', '(');
		formula = formula.Replace('}', ')');
		formula = ParseFormula(formula);
		if (formula.EndsWith(RecordTableEnumerator.b("", stringId)) && double.TryParse(formula.Substring(0, formula.Length - 1), NumberStyles.Any, (IFormatProvider)null, out number))
		{
			double percent = number / 100d;
			formula = percent.ToString();
		}
		// If the parsed formula equals the looked-up value, that value is returned without
		// evaluation.
		if (formula == RecordTableEnumerator.b("", stringId))
		{
			return RecordTableEnumerator.b("", stringId);
		}
		return EvaluateExpression(formula);
	}

	/// <summary>
	/// Resolves one reference to its cell text. A reference containing '!' switches formulaEngine
	/// to the engine stored in context.engines under the text up to and including the last '!'.
	/// </summary>
	public string ResolveReference4(string reference)
	{
		int separatorIndex;
		int row;
		int column;
		IFormulaEngine previousEngine;
		CalculationContext context;
		string previousKey;
		string result;
		int stringId = 1;
		if (reference == TrueText || reference == ErrorPrefix)
		{
			return reference;
		}
		separatorIndex = reference.LastIndexOf('!');
		previousEngine = formulaEngine;
		context = GetContext(formulaEngine);
		if (separatorIndex > -1 && context.engines != null)
		{
			// For example "Data!B3" looks up the engine under "Data!", while row and column still
			// come from the full reference.
			formulaEngine = (IFormulaEngine)context.engines[(object)reference.Substring(0, separatorIndex + 1)];
			row = ParseIndex(reference);
			column = afso(reference);
		}
		else
		{
			row = ParseIndex(reference);
			column = afso(reference);
			// Unqualified references get the current engine's prefix from formulaTexts when
			// HasScopeFlag is set, which makes the key comparable to those built by
			// EvaluateInEngine and OnValueChanged.
			if (HasScopeFlag() && context.formulaTexts != null)
			{
				reference = string.Concat(context.formulaTexts[(object)formulaEngine], (object)reference);
			}
		}
		previousKey = CurrentCellKey;
		CurrentCellKey = reference;
		// With pendingCount above zero and recursion under way, a key listed in afme is answered
		// from the function table. A missing table entry is first seeded with the looked-up value,
		// and the engine and key are put back before returning.
		if (pendingCount > 0)
		{
			if (afme.IndexOf((object)CurrentCellKey) > -1 && RecursionDepth > 0)
			{
				formulaEngine = previousEngine;
				CurrentCellKey = previousKey;
				if (!GetFunctionTable().ContainsKey((object)CurrentCellKey))
				{
					GetFunctionTable().Add((object)CurrentCellKey, (object)RecordTableEnumerator.b("", stringId));
				}
				return GetFunctionTable()[(object)CurrentCellKey].ToString();
			}
			if (GetFunctionTable().ContainsKey((object)CurrentCellKey) && RecursionDepth > 0)
			{
				return GetFunctionTable()[(object)CurrentCellKey].ToString();
			}
		}
		// After evaluation the previous engine and key are put back, so nested resolutions unwind
		// in order.
		result = this.EvaluateCell(row, column, formulaEngine);
		formulaEngine = previousEngine;
		CurrentCellKey = previousKey;
		return result;
	}

	/// <summary>
	/// Builds the key as prefix plus ToColumnName(column) plus the row number, then evaluates under
	/// that engine and key and puts back the previous ones.
	/// </summary>
	public string EvaluateInEngine(IFormulaEngine engine, int row, int column)
	{
		CalculationContext context;
		string key;
		IFormulaEngine previousEngine;
		string previousKey, result;
		string prefix;
		context = GetContext(engine);
		// A null formulaTexts gives an unprefixed key. Otherwise the engine must have an entry,
		// because ToString is called on it.
		if (context.formulaTexts == null)
		{
			prefix = "";
		}
		else
		{
			prefix = context.formulaTexts[(object)engine].ToString();
		}
		key = prefix;
		key = key + Bounds.ToColumnName(column) + row.ToString();
		previousEngine = formulaEngine;
		previousKey = CurrentCellKey;
		CurrentCellKey = key;
		formulaEngine = engine;
		result = this.EvaluateCell(row, column, engine);
		formulaEngine = previousEngine;
		CurrentCellKey = previousKey;
		return result;
	}

	public string EvaluateAt(int row, int column)
	{
		return this.EvaluateCell(row, column, formulaEngine);
	}

	/// <summary>
	/// Handles an edit for one cell: updates its cached formula and result, pushes the result to
	/// the engine, and passes the key to afzc when the result counts as changed.
	/// </summary>
	internal void OnValueChanged(object sender, ValueChangedEventArgs args)
	{
		IFormulaEngine engine;
		bool changed;
		CalculationContext context;
		string key;
		Metadata cell = null;
		bool parsed = false;
		string computed;
		string prefix;
		bool wasCalculating;
		int row;
		// SetCaculateValue below runs with IsCalculating set, so a change event it raises returns
		// here immediately instead of re-entering.
		if (IsCalculating)
		{
			return;
		}
		engine = sender as IFormulaEngine;
		formulaEngine = sender as IFormulaEngine;
		changed = true;
		context = GetContext(engine);
		string columnName = Bounds.ToColumnName(args.Column);
		row = args.Row;
		key = string.Concat(columnName, row.ToString());
		// The engine prefix is added only when the context has at least one sheet.
		if (context.sheets != null && context.sheets.Count > 0)
		{
			prefix = context.formulaTexts[(object)engine] as string;
			key = string.Concat(prefix, key);
		}
		if (args.Value.Length > 0 && args.Value[0] == FormulaEngine.FormulaCharacter)
		{
			CurrentCellKey = key;
			parsed = true;
			if (GetCache().ContainsKey((object)key))
			{
				cell = GetCache()[(object)key] as Metadata;
				// Re-parses only when the text changed or there is no prepared form. On a parse
				// error the old Subject is kept and Author holds the message.
				if (args.Value != cell.Title || cell.Subject == null)
				{
					cell.Title = args.Value;
					try
					{
						cell.Subject = PrepareFormula(args.Value);
					}
					catch (Exception ex)
					{
						cell.Author = ex.Message;
						parsed = false;
					}
				}
				if (parsed)
				{
					computed = Evaluate(cell.Subject);
					// A different result marks the cell changed. An identical one leaves the
					// decision to UseEmptyValue.
					if (computed != cell.Author)
					{
						changed = true;
					}
					else
					{
						changed = UseEmptyValue;
					}
					cell.Author = computed;
				}
				cell.afiz = afls;
			}
			else
			{
				cell = new Metadata();
				cell.Title = args.Value;
				if (!afqz().ContainsKey((object)key))
				{
					afqz().Add((object)key, (object)new Hashtable());
				}
				try
				{
					cell.Subject = PrepareFormula(args.Value);
				}
				catch (Exception ex)
				{
					cell.Author = ex.Message;
					parsed = false;
				}
				if (parsed)
				{
					cell.Author = Evaluate(cell.Subject);
				}
				cell.afiz = afls;
				if (!GetCache().ContainsKey((object)key))
				{
					GetCache().Add((object)key, (object)cell);
				}
				else
				{
					GetCache()[(object)key] = (object)cell;
				}
			}
			// StoreCellValue runs only when work is pending, parsing succeeded, no refresh is in
			// progress and the key is still current.
			if (pendingCount > 0 && parsed && !IsRefreshing && key == CurrentCellKey)
			{
				this.StoreCellValue(cell);
			}
			wasCalculating = IsCalculating;
			IsCalculating = true;
			engine.SetCaculateValue(cell.Author, args.Row, args.Column);
			IsCalculating = wasCalculating;
		}
		else if (!IsFillingRange && GetCache().ContainsKey((object)key))
		{
			GetCache().Remove((object)key);
			afrc(key);
		}
		// DirtyCount is reset before afzc handles the key, and only keys present in afrf are
		// passed on.
		if (changed && afrf().ContainsKey((object)key))
		{
			DirtyCount = 0;
			afzc(key);
		}
	}
}
