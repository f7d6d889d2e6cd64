/*
 * Holds the evaluator's shared settings and lookup tables, and includes the statistical helpers
 * used by formula functions. Cell and named-range tables are created on first use. Cell keys that
 * carry a sheet prefix are also indexed under the part after '!'. Some lookups read the
 * CalculationContext returned by GetContext(formulaEngine) and fall back to instance state when
 * that context is not loaded. Static separators and the iteration limit are shared by every
 * instance and default lazily when zero.
 */
using System;
using System.Globalization;
using System.Collections;
using MellaRio.Collections;
using MellaRio;
using MellaRio.Formulas;
using MellaRio.Core.Exceptions;
using MellaRio.Core;
using MellaRio.Intls;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Base.Model;
using MellaRio.Core.Spreadsheet.PageSetup;
using System.Collections.Generic;
using ArrayList = System.Collections.ArrayList;
using MellaRio.Base;
using MellaRio.Core.Subset.Charts.Model;
    internal partial class FormulaEvaluator2 : IDisposable
    {
	public static void SetLastChar(char value)
	{
		lastChar = value;
	}

	/// <summary>
	/// While a loaded context is in scope, the context's own range map is returned, so every
	/// evaluator on that context shares it; otherwise a per-instance table is used.
	/// </summary>
	public Hashtable GetCache()
	{
		if (HasScopeFlag())
		{
			CalculationContext context = GetContext(formulaEngine);
			if (context.rangeMap == null)
			{
				context.rangeMap = new Hashtable();
			}
			return context.rangeMap;
		}
		if (aflg == null)
		{
			aflg = new Hashtable();
		}
		return aflg;
	}

	public bool GetIsCalculating()
	{
		return afnd;
	}

	public void SetIsCalculating(bool value)
	{
		afnd = value;
	}

	internal bool HasScopeFlag()
	{
		CalculationContext context = GetContext(formulaEngine);
		if (context != null)
		{
			return context.isLoaded;
		}
		else
			return false;
	}

	public int GetRecursionDepth()
	{
		return pendingCount;
	}

	/// <summary>
	/// Any positive depth also turns the initializing flag on. Setting the depth back to zero does
	/// not turn it off again.
	/// </summary>
	public void SetRecursionDepth(int value)
	{
		pendingCount = value;
		if (pendingCount > 0)
		{
			SetIsInitializing(true);
		}
	}

	public double GetPrecision()
	{
		return afns;
	}

	public void SetPrecision(double value)
	{
		afns = value;
	}

	private Hashtable GetFunctionTable()
	{
		if (functionTable == null)
			functionTable = new Hashtable();
		return functionTable;
	}

	public Exception GetLastError()
	{
		return PendingException;
	}

	public Hashtable GetNamedRanges()
	{
		return cache;
	}

	public bool GetIsSuspended()
	{
		return IsProcessingChain;
	}

	public void SetIsSuspended(bool value)
	{
		IsProcessingChain = value;
	}

	public int GetGeneration()
	{
		return afoa;
	}

	public void SetGeneration(int value)
	{
		afoa = value;
	}

	/// <summary>
	/// A stored zero means the limit was never set, so it becomes 50 on first read.
	/// </summary>
	public static int GetMaxIterations()
	{
		if (afob == 0)
			afob = 50;
		return afob;
	}

	public static void SetMaxIterations(int value)
	{
		afob = value;
	}

	public Hashtable GetCells()
	{
		if (cells == null)
		{
			cells = new Hashtable();
			localCells = new Hashtable();
		}
		return cells;
	}

	/// <summary>
	/// The local-name index is rebuilt straight away so it stays consistent with the new table.
	/// </summary>
	public void SetCells(Hashtable value)
	{
		cells = value;
		RebuildLocalCells();
	}

	private void RebuildLocalCells()
	{
		if (localCells == null)
		{
			localCells = new Hashtable();
		}
		localCells.Clear();
		foreach (string key in GetCells().Keys)
		{
			RegisterLocalCell(key);
		}
	}

	/// <summary>
	/// Only keys containing '!' are indexed, under the text after it: "SHEET1!A1" becomes "A1".
	/// When two sheets share a cell name, the first one registered keeps the short key.
	/// </summary>
	private void RegisterLocalCell(string value)
	{
		int index;
		if ((index = value.IndexOf('!')) > -1)
		{
			string name = value.Substring(index + 1);
			if (!localCells.ContainsKey(name))
				localCells.Add(name, GetCells()[value]);
		}
	}

	/// <summary>
	/// A '\0' value means unset and yields ','; the decimal separator below works the same way and
	/// falls back to '.'.
	/// </summary>
	public static char GetListSeparator()
	{
		if (afok == '\0')
			afok = ',';
		return afok;
	}

	public static void SetListSeparator(char value)
	{
		afok = value;
	}

	public static char GetDecimalSeparator()
	{
		if (afol == '\0')
			afol = '.';
		return afol;
	}

	public static void SetDecimalSeparator(char value)
	{
		afol = value;
	}

	public string[] GetLabels()
	{
		if (labels == null)
			labels = new string[] {
	"","","","",
                "","","",
            };
		return labels;
	}

	public void SetLabels(string[] value)
	{
		labels = value;
	}

	public bool GetIsHidden()
	{
		return propagateErrors;
	}

	public void SetIsHidden(bool value)
	{
		propagateErrors = value;
	}

	public bool GetIsLocked()
	{
		return isLocked;
	}

	public void SetIsLocked(bool value)
	{
		isLocked = value;
	}

	public int GetLevel()
	{
		return level;
	}

	public void SetLevel(int value)
	{
		level = value;
	}

	/// <summary>
	/// The sorted key list is built once from the context cache and reused. Keys added to that
	/// cache afterwards do not appear until pendingRefs is cleared. Null is returned when there is
	/// no context or no cache.
	/// </summary>
	private ArrayList GetSortedKeys()
	{
		CalculationContext context;
		if (pendingRefs == null)
		{
			context = GetContext(formulaEngine);
			if (context != null && context.cache != null)
			{
				string[] arr = new string[context.cache.Keys.Count];
				context.cache.Keys.CopyTo(arr, 0);
				pendingRefs = new ArrayList(arr);
				pendingRefs.Sort(new KeyComparer());
			}
		}
		return pendingRefs;
	}

	public bool GetIsCalculated()
	{
		return isCalculated;
	}

	public void SetIsCalculated(bool value)
	{
		isCalculated = value;
	}

	public bool GetIsParsing()
	{
		return UseSheetPrefix;
	}

	public void SetIsParsing(bool value)
	{
		UseSheetPrefix = value;
	}

	public bool GetIsNested()
	{
		return isNested;
	}

	public void SetIsNested(bool value)
	{
		isNested = value;
	}

	public bool GetIsInitializing()
	{
		return afps;
	}

	public void SetIsInitializing(bool value)
	{
		afps = value;
	}

	public bool GetIsBuilding()
	{
		return ErrorsAsValues;
	}

	public void SetIsBuilding(bool value)
	{
		ErrorsAsValues = value;
	}

	public bool GetIsResolving()
	{
		return isResolving;
	}

	public void SetIsResolving(bool value)
	{
		isResolving = value;
	}

	public bool GetIsFormulaCell()
	{
		return isFormulaCell;
	}

	public void SetIsFormulaCell(bool value)
	{
		isFormulaCell = value;
	}

	/// <summary>
	/// The key is rebuilt on every call from a fixed prefix plus the current list separator, which
	/// replaces any value stored through SetListKey.
	/// </summary>
	public string GetListKey()
	{
		string argument3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		listKey = argument3 + GetListSeparator();
		return listKey;
	}

	public void SetListKey(string value)
	{
		listKey = value;
	}

	public bool GetIsClosed()
	{
		return isClosed;
	}

	public void SetIsClosed(bool value)
	{
		isClosed = value;
	}

	/// <summary>
	/// Names are upper-cased with the invariant culture, so lookups ignore case. An existing entry
	/// is left in place and false is returned.
	/// </summary>
	public bool TryAddNamedRange(string name, FormulaFunction func)
	{
		name = name.ToUpper(CultureInfo.InvariantCulture);
		if (GetNamedRanges()[name] == null)
		{
			GetNamedRanges().Add(name, func);
			return true;
        }
		return false;
	}
	/// <summary>
	/// A new sheet-qualified cell is also added to the local-name index.
	/// </summary>
	public bool TryAddCell(string name, string description)
	{
		name = name.ToUpper(CultureInfo.InvariantCulture);
		if (GetCells()[name] == null)
		{
			GetCells().Add(name, description);
			RegisterLocalCell(name);
			return true;
		}
		return false;
	}

	/// <summary>
	/// An unqualified current-cell key is prefixed with the engine's formula text when the context
	/// has sheets. The name is then added once to the set kept for that key, and the set is created
	/// on first use.
	/// </summary>
	private void RegisterScopedName(string name)
	{
		string sheetNameWithExclaimation = CurrentCellKey;
		CalculationContext m_order = GetContext(formulaEngine);
		if (m_order.sheets != null
			&& sheetNameWithExclaimation.IndexOf('!') == -1)
		{
			string str = m_order.formulaTexts[formulaEngine] as string;
			sheetNameWithExclaimation = str + sheetNameWithExclaimation;
		}

		if (afqz().ContainsKey(sheetNameWithExclaimation))
		{
			if (!((Hashtable)(afqz()[sheetNameWithExclaimation])).ContainsKey(name))
				((Hashtable)(afqz()[sheetNameWithExclaimation])).Add(name, name);
		}
		else
		{
			afqz().Add(sheetNameWithExclaimation, new Hashtable());
			((Hashtable)(afqz()[sheetNameWithExclaimation])).Add(name, name);
		}
	}

	/// <summary>
	/// The two checks run in order, so the result of EvaluateExpression on a '\x0092'-wrapped name
	/// can then lose a surrounding pair of Delimiter characters.
	/// </summary>
	internal void UnquoteName(ref string name)
	{
		if (name.Length > 1
			&& name[0] == '\x0092'
			&& name[name.Length - 1] == '\x0092'
			&& name.Substring(1, name.Length - 2).IndexOf('\x0092') == -1)
		{
			name = EvaluateExpression(name);
		}
		if (name.Length > 1
			&& name[0] == Delimiter[0]
			&& name[name.Length - 1] == Delimiter[0])
		{
			name = name.Substring(1, name.Length - 2);
		}
	}

	/// <summary>
	/// Sums binomial probabilities for 0..limit successes using the term ratio p/(1-p)·(n-i)/(i+1).
	/// For n=2, p=0.5 and limit=1 the terms are 0.25 and then 0.5, which gives 0.75.
	/// </summary>
	double SumBinomialTerms(int trials, int limit, double probability)
	{

		double Sum;
		double Numerator;

		double Denominator;
		int i;
		Numerator = 1;
		Denominator = 1 - probability;

		i = 0;
		Sum = 0;
		Numerator = Numerator * Math.Pow(Denominator, trials);
		// A first term that underflows to zero would make every later term zero, so NaN is
		// returned instead.
		if (Numerator == 0)
			return double.NaN;
		while (i <= limit)
		{
			Sum = Sum + Numerator;
			Numerator = Numerator * probability / Denominator;
			Numerator = Numerator * (trials - i);
			Numerator = Numerator / (i + 1);
			if (double.IsInfinity(Numerator))
				return (double.NaN);
			if (double.IsNaN(Numerator))
				return (double.NaN);

			i = i + 1;
		}
		return Sum;
	}

	/// <summary>
	/// The comparison is relative to Denom unless Denom is within Tolerance of zero, where dividing
	/// would blow up; in that case the absolute difference is compared with the precision.
	/// </summary>
	bool IsWithinTolerance(double Num, double Denom)
	{
		if (Math.Abs(Denom) > Tolerance) return (Math.Abs((Num - Denom) / Denom) < afns); else return (Math.Abs(Num - Denom) < afns);
	}

	/// <summary>
	/// Integrates the chi-square density with k degrees of freedom from 0 to x. The interval is
	/// mapped to midpoint y=x/2 and half-width h, and the density is summed at y±node·h with the
	/// matching weights.
	/// </summary>
	double IntegrateChiSquareTail(double x, double k)
	{
		double hi, b, result;
		int i;
		hi = k / 2;
		// b is the density's normalizing constant, 1/(2^(k/2)·Γ(k/2)), computed through LogGamma.
		b = 1 / (Math.Pow(2, hi) * Math.Exp(LogGamma(hi)));
		hi = hi - 1;
		double lo = 0, lohi = x, y = (lo + lohi) / 2;
		double h = (lohi - lo) / 2, f0 = 0;
		for (i = 0; i < gaussPointCount; i++)
		{
			double x1 = gaussNodes[i] * h;
			f0 = f0 + gaussWeights[i] * (Math.Pow(y + x1, hi) * Math.Exp(-(y + x1) / 2) + Math.Pow(y - x1, hi) * Math.Exp(-(y - x1) / 2));
		}
		result = b * f0 * h;
		return result;
	}

	/// <summary>
	/// Searches for x where the upper tail 1 − CDF(x) equals target. It makes up to three passes,
	/// and each pass starts from a halved x and runs at most 100 steps.
	/// </summary>
	double FindQuantile(double target, double degrees)
	{
		/* Uses the bisection method to find a root */
		double x = target;
		double step = x / 2;
		double hi = 0;
		double diffprev = 1e-7;
		const int maxit = 100;
		int i = maxit, j = 3;

		while (i == maxit && j > 0)
		{
			j--;
			x /= 2;
			step = x / 2;
			i = 0;
			while (i < maxit)
			{
				hi = 1 - IntegrateChiSquareTail(x, degrees);
				if (Math.Abs((hi - target) / target) < diffprev)
				{
					break;
				}
				// A tail that is still above target means x is too small, so x grows. Otherwise
				// the step is halved and x shrinks, and the step is clamped so x cannot go below
				// zero.
				if (hi > target)
				{
					x += step;
				}
				else
				{
					step /= 2;
					if (x - step < 0)
					{
						step = x / 2;
					}
					x -= step;
				}
				i++;
			}
		}

		// Only the last pass decides the result; -1 signals that it used all 100 steps without
		// reaching the 1e-7 relative match.
		if (i == maxit)
		{
			// Solution did not converge
			return -1;
		}
		return x;
	}
    }
