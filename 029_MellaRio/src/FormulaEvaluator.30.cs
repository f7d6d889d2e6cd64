/*
 * Holds settings and lookup tables for a formula evaluator, plus numeric helpers for statistical
 * functions. The static separators, the prefix and the iteration limit treat '\0' or 0 as unset
 * and fill in a default on first read. The name table comes from the per-thread FormulaCache when
 * its kbu flag is set, and otherwise from an instance field. Writes to the reference table keep
 * ResolvedCache in step, so that a sheet-qualified key is also findable by its unqualified part.
 * IntegrateDistribution integrates a chi-square-shaped density, and SolveForQuantile searches for
 * the bound whose upper tail matches a target.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
	// Methods
	public static char GetFormulaPrefix()
	{
		// A '\0' value counts as unset, so SetFormulaPrefix('\0') makes the next read return '='
		// again.
		if (FormulaPrefix == '\0')
		{
			FormulaPrefix = '=';
		}
		return FormulaPrefix;
	}

	public static void SetFormulaPrefix(char value)
	{
		FormulaPrefix = value;
	}

	public Hashtable GetNameTable()
	{
		// When the thread's cache is flagged, names live in that cache's kby table instead of the
		// instance table; the cache is non-null here because HasFlaggedSheet returns true only for
		// a non-null cache.
		if (HasFlaggedSheet())
		{
			FormulaCache cache = GetThreadContext(formulaEngine);
			if (cache.kby == null)
			{
				cache.kby = new Hashtable();
			}
			return cache.kby;
		}
		if (NameTable == null)
		{
			NameTable = new Hashtable();
		}
		return NameTable;
	}

	public bool GetIsCalculating()
	{
		return IsCalculating;
	}

	public void SetIsCalculating(bool value)
	{
		IsCalculating = value;
	}

	internal bool HasFlaggedSheet()
	{
		FormulaCache cache = GetThreadContext(formulaEngine);
		if (cache != null)
		{
			return cache.kbu;
		}
		return false;
	}

	public int GetIterationCount()
	{
		return IterationCount;
	}

	public void SetIterationCount(int value)
	{
		IterationCount = value;
		// A positive count marks the evaluator volatile; setting the count back to 0 leaves
		// IsVolatile unchanged.
		if (IterationCount > 0)
		{
			SetIsVolatile(true);
		}
	}

	public double GetEpsilon()
	{
		return Epsilon;
	}

	public void SetEpsilon(double value)
	{
		Epsilon = value;
	}

	private Hashtable EnsureFunctionCache()
	{
		if (FunctionCache == null)
		{
			FunctionCache = new Hashtable();
		}
		return FunctionCache;
	}

	public Exception GetLastError()
	{
		return LastError;
	}

	public Hashtable GetNameDefinitions()
	{
		return NameDefinitions;
	}

	public bool GetIsDirty()
	{
		return IsDirty;
	}

	public void SetIsDirty(bool value)
	{
		IsDirty = value;
	}

	public int GetRecursionDepth()
	{
		return RecursionDepth;
	}

	public void SetRecursionDepth(int value)
	{
		RecursionDepth = value;
	}

	public static int GetDefaultIterationLimit()
	{
		// Zero means unset, so setting 0 makes the next read return 50.
		if (DefaultIterationLimit == 0)
		{
			DefaultIterationLimit = 50;
		}
		return DefaultIterationLimit;
	}

	public static void SetDefaultIterationLimit(int value)
	{
		DefaultIterationLimit = value;
	}

	public Hashtable GetReferenceTable()
	{
		if (ReferenceTable == null)
		{
			// Both tables are created together so that RegisterReference can write to
			// ResolvedCache right after GetReferenceTable.
			ReferenceTable = new Hashtable();
			ResolvedCache = new Hashtable();
		}
		return ReferenceTable;
	}

	public void SetReferenceTable(Hashtable value)
	{
		ReferenceTable = value;
		// Replacing the table rebuilds ResolvedCache from scratch for the new keys.
		ResolveReferences();
	}

	private void ResolveReferences()
	{
		if (ResolvedCache == null)
		{
			ResolvedCache = new Hashtable();
		}
		ResolvedCache.Clear();
		foreach (string key in GetReferenceTable().Keys)
		{
			RegisterReference(key);
		}
	}

	private void RegisterReference(string key)
	{
		// Keys without '!' are skipped; "SHEET1!A1" is also stored as "A1", and when two sheets
		// share a suffix the first key registered keeps it.
		int index = key.IndexOf('!');
		if (index > -1)
		{
			string name = key.Substring(index + 1);
			if (!ResolvedCache.ContainsKey(name))
			{
				ResolvedCache.Add(name, GetReferenceTable()[key]);
			}
		}
	}

	public static char GetListSeparator()
	{
		if (ListSeparator == '\0')
		{
			ListSeparator = ',';
		}
		return ListSeparator;
	}

	public static void SetListSeparator(char value)
	{
		ListSeparator = value;
	}

	public static char GetDecimalSeparator()
	{
		if (DecimalSeparator == '\0')
		{
			DecimalSeparator = '.';
		}
		return DecimalSeparator;
	}

	public static void SetDecimalSeparator(char value)
	{
		DecimalSeparator = value;
	}

	public string[] GetCellColorNames()
	{
		if (CellColorNames == null)
		{
			CellColorNames = new string[7];
			CellColorNames[0] = "";
			CellColorNames[1] = "";
			CellColorNames[2] = "";
			CellColorNames[3] = "";
			CellColorNames[4] = "";
			CellColorNames[5] = "";
			CellColorNames[6] = "";
		}
		return CellColorNames;
	}

	public void SetCellColorNames(string[] value)
	{
		CellColorNames = value;
	}

	public bool GetIsLocked()
	{
		return ThrowOnError;
	}

	public void SetIsLocked(bool value)
	{
		ThrowOnError = value;
	}

	public bool GetIsHidden()
	{
		return IsHidden;
	}

	public void SetIsHidden(bool value)
	{
		IsHidden = value;
	}

	public int GetSheetIndex()
	{
		return SheetIndex;
	}

	public void SetSheetIndex(int value)
	{
		SheetIndex = value;
	}

	private ArrayList GetSortedKeys()
	{
		// Built once from the cache's kca keys and sorted with KeyComparer; while no cache or kca
		// exists it stays null, so later calls try again.
		if (PendingItems == null)
		{
			FormulaCache cache = GetThreadContext(formulaEngine);
			if (cache != null && cache.kca != null)
			{
				string[] keys = new string[cache.kca.Keys.Count];
				cache.kca.Keys.CopyTo(keys, 0);
				PendingItems = new ArrayList(keys);
				PendingItems.Sort(new KeyComparer());
			}
		}
		return PendingItems;
	}

	public bool GetIsFirstPass()
	{
		return IsFirstPass;
	}

	public void SetIsFirstPass(bool value)
	{
		IsFirstPass = value;
	}

	public bool GetIsSaved()
	{
		return IsSaved;
	}

	public void SetIsSaved(bool value)
	{
		IsSaved = value;
	}

	public bool GetHasErrors()
	{
		return HasErrors;
	}

	public void SetHasErrors(bool value)
	{
		HasErrors = value;
	}

	public bool GetIsVolatile()
	{
		return IsVolatile;
	}

	public void SetIsVolatile(bool value)
	{
		IsVolatile = value;
	}

	public bool GetIsRecalcNeeded()
	{
		return IsRecalcNeeded;
	}

	public void SetIsRecalcNeeded(bool value)
	{
		IsRecalcNeeded = value;
	}

	public bool GetIsArray()
	{
		return IsArray;
	}

	public void SetIsArray(bool value)
	{
		IsArray = value;
	}

	public bool GetIsNumeric()
	{
		return IsNumeric;
	}

	public void SetIsNumeric(bool value)
	{
		IsNumeric = value;
	}

	public string GetFormulaText()
	{
		// Rebuilds FormulaText from the current list separator on every call, giving "," with the
		// default separator.
		FormulaText = "" + GetListSeparator();
		return FormulaText;
	}

	public void SetFormulaText(string value)
	{
		FormulaText = value;
	}

	public bool GetIsParsed()
	{
		return IsParsed;
	}

	public void SetIsParsed(bool value)
	{
		IsParsed = value;
	}

	public bool TryAddName(string name, HandlerCallback callback)
	{
		// Names are upper-cased with the invariant culture, so "rate" and "RATE" share one entry;
		// an existing entry is kept and false returned.
		name = name.ToUpper(CultureInfo.InvariantCulture);
		if (GetNameDefinitions()[name] == null)
		{
			GetNameDefinitions().Add(name, callback);
			return true;
		}
		return false;
	}

	public bool TryAddReference(string name, string reference)
	{
		name = name.ToUpper(CultureInfo.InvariantCulture);
		if (GetReferenceTable()[name] == null)
		{
			GetReferenceTable().Add(name, reference);
			// Keeps ResolvedCache in step with the new entry.
			RegisterReference(name);
			return true;
		}
		return false;
	}

	private void AddSheetReference(string reference)
	{
		string key = CurrentKey;
		FormulaCache cache = GetThreadContext(formulaEngine);
		// An unqualified key gets the prefix stored in kbv for this engine, but only when kbz is
		// present.
		if (cache.kbz != null && key.IndexOf('!') == -1)
		{
			string prefix = cache.kbv[formulaEngine] as string;
			key = prefix + key;
		}
		// NameCache maps each key to a Hashtable used as a set of references, so a duplicate
		// reference is ignored.
		if (!NameCache().ContainsKey(key))
		{
			NameCache().Add(key, new Hashtable());
			((Hashtable)NameCache()[key]).Add(reference, reference);
			return;
		}
		if (!((Hashtable)NameCache()[key]).ContainsKey(reference))
		{
			((Hashtable)NameCache()[key]).Add(reference, reference);
		}
	}

	internal void UnquoteText(ref string text)
	{
		if (text.Length > 1 && text[0] == '\u0092' && text[text.Length - 1] == '\u0092'
			&& text.Substring(1, text.Length - 2).IndexOf('\u0092') == -1)
		{
			text = ParseFormula(text);
		}
		if (text.Length > 1 && text[0] == Delimiter[0] && text[text.Length - 1] == Delimiter[0])
		{
			text = text.Substring(1, text.Length - 2);
		}
	}

	private double CumulativeBinomial(int trials, int successes, double probability)
	{
		double scale = 1.0;
		double failure = 1.0 - probability;
		double sum = 0.0;
		// Starts at P(X=0)=(1-p)^n; a zero start, from p=1 or underflow, yields NaN instead of a
		// misleading sum.
		double term = scale * Math.Pow(failure, trials);
		if (term == 0.0)
		{
			return double.NaN;
		}
		for (int index = 0; index <= successes; index++)
		{
			sum += term;
			// Recurrence P(k+1)=P(k)*p/(1-p)*(n-k)/(k+1); for n=2, p=0.5, successes=1 the terms
			// are 0.25 and 0.5, summing to 0.75.
			term = term * probability / failure * (trials - index) / (index + 1);
			if (double.IsInfinity(term) || double.IsNaN(term))
			{
				return double.NaN;
			}
		}
		return sum;
	}

	private bool IsWithinTolerance(double value, double expected)
	{
		// Uses a relative error against Epsilon for large expected values and an absolute error
		// otherwise.
		if (Math.Abs(expected) > RelativeThreshold)
		{
			return Math.Abs((value - expected) / expected) < Epsilon;
		}
		return Math.Abs(value - expected) < Epsilon;
	}

	private double IntegrateDistribution(double upper, double degrees)
	{
		double exponent = degrees / 2.0;
		// Normalising factor 1/(2^(k/2)*exp(LogGamma(k/2))); the exponent is then lowered to k/2-1
		// for the integrand x^(k/2-1)*e^(-x/2).
		double factor = 1.0 / (Math.Pow(2.0, exponent) * Math.Exp(LogGamma(exponent)));
		exponent--;
		double lower = 0.0;
		double upperBound = upper;
		double middle = (lower + upperBound) / 2.0;
		double halfWidth = (upperBound - lower) / 2.0;
		double sum = 0.0;
		for (int index = 0; index < QuadratureOrder; index++)
		{
			// Each node is evaluated at middle+offset and middle-offset, so the node and weight
			// tables cover one half of a symmetric rule mapped onto [0, upper].
			double offset = QuadratureNodes[index] * halfWidth;
			sum += QuadratureWeights[index] * (Math.Pow(middle + offset, exponent) * Math.Exp(-(middle + offset) / 2.0) + Math.Pow(middle - offset, exponent) * Math.Exp(-(middle - offset) / 2.0));
		}
		sum = factor * sum * halfWidth;
		return sum;
	}

	private double SolveForQuantile(double target, double degrees)
	{
		double guess = target;
		double step = guess / 2.0;
		double value = 0.0;
		double tolerance = 1E-07;
		int iterations = 100;
		int passes = 3;
		// The iteration counter starts at 100 so that the first pass runs; a pass that uses all
		// 100 steps without converging restarts from half the previous guess, and after three such
		// passes the method returns -1.
		while (iterations == 100)
		{
			if (passes <= 0)
			{
				return -1.0;
			}
			passes--;
			guess /= 2.0;
			step = guess / 2.0;
			iterations = 0;
			while (iterations < 100)
			{
				value = 1.0 - IntegrateDistribution(guess, degrees);
				if (Math.Abs((value - target) / target) < tolerance)
				{
					break;
				}
				// A tail above the target means the bound is too small, so the guess moves right
				// by the current step; otherwise the step is halved and the guess moves left.
				if (value > target)
				{
					guess += step;
				}
				else
				{
					step /= 2.0;
					// Clamping the step to half the guess keeps the bound non-negative before it
					// is passed to IntegrateDistribution.
					if (guess - step < 0.0)
					{
						step = guess / 2.0;
					}
					guess -= step;
				}
				iterations++;
			}
		}
		return guess;
	}
}
