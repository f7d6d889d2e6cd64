/*
 * Maintains a dependency table between cell keys and drives recalculation through it, alongside a
 * few text and statistics helpers. CollectReferences records in CellCache that the key currently
 * being evaluated (CurrentKey) depends on a referenced key. It qualifies both keys with the
 * current engine's sheet name when a workbook is loaded, and extends the same link to every name
 * listed for that key in NameCache. RecalculateDependents later walks these tables: it refreshes a
 * cell, marks the cells listed under it for recomputation, and recurses through NameCache, using
 * operandStack so each key is processed once.
 */
using System;
using System.Collections;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
	internal void CollectReferences(string key)
	{
		// Nothing is recorded while the evaluator is dirty or when GetIsArray returns false.
		if (this.IsDirty || !this.GetIsArray())
		{
			return;
		}
		FormulaCache context = this.GetThreadContext(this.formulaEngine);
		string current = this.CurrentKey;
		// A key without '!' gets the current engine's sheet name as a prefix, so the same cell on
		// different sheets maps to separate entries; this happens only when a workbook is
		// attached.
		if (context.Workbook != null && current.IndexOf('!') == -1)
		{
			string sheetName = context.SheetNames[this.formulaEngine] as string;
			current = sheetName + current;
		}
		if (context.Workbook != null && key.IndexOf('!') == -1)
		{
			string sheetName = context.SheetNames[this.formulaEngine] as string;
			key = sheetName + key;
		}
		Hashtable names;
		if (this.CellCache.ContainsKey(key))
		{
			ArrayList dependents = (ArrayList)this.CellCache[key];
			// The IndexOf check keeps each dependent listed at most once per key.
			if (dependents.IndexOf(current) == -1)
			{
				dependents.Add(current);
			}
			this.AddSheetReference(key);
			if (!this.NameCache.ContainsKey(key))
			{
				return;
			}
			names = (Hashtable)this.NameCache[key];
			if (names == null)
			{
				return;
			}
			foreach (object item in names.Keys)
			{
				string name = item as string;
				// A name with no list yet gets an empty one, registered in CellCache before the
				// current key is added to it.
				ArrayList list = (ArrayList)this.CellCache[name];
				if (list == null)
				{
					list = new ArrayList();
					this.CellCache.Add(name, list);
				}
				if (list.IndexOf(current) == -1)
				{
					list.Add(current);
				}
			}
			return;
		}
		ArrayList arrayList = new ArrayList();
		this.CellCache.Add(key, arrayList);
		arrayList.Add(current);
		if (this.NameCache.ContainsKey(key))
		{
			names = (Hashtable)this.NameCache[key];
			if (names != null)
			{
				foreach (object item in names.Keys)
				{
					string name = item as string;
					ArrayList list = (ArrayList)this.CellCache[name];
					if (list == null)
					{
						list = new ArrayList();
						this.CellCache.Add(name, list);
					}
					if (list.IndexOf(current) == -1)
					{
						list.Add(current);
					}
				}
			}
		}
		this.AddSheetReference(key);
		if (!this.CellCache.ContainsKey(current))
		{
			return;
		}
		// A newly created entry also inherits the dependents already recorded under the current
		// key; the identity check skips the copy when key and current are the same entry.
		ArrayList inherited = (ArrayList)this.CellCache[current];
		if (inherited == null || inherited == arrayList)
		{
			return;
		}
		foreach (object item in inherited)
		{
			string text = item as string;
			arrayList.Add(text);
		}
	}
	public void RecalculateDependents(string sheetName)
	{
		IFormulaEngine engine = this.formulaEngine;
		FormulaCache context = this.GetThreadContext(this.formulaEngine);
		// A non-empty delimited part selects another engine from the context for this key; the
		// saved engine is put back after the value is written.
		string format = this.ExtractDelimited(sheetName);
		if (format.Length > 0)
		{
			this.formulaEngine = context.Engines[format] as IFormulaEngine;
		}
		if (!this.GetNameTable().ContainsKey(sheetName))
		{
			return;
		}
		LabelSet label = this.GetNameTable()[sheetName] as LabelSet;
		// A SentinelValue different from DefaultIndex marks the cell as stale; once it is
		// refreshed, its listed dependents are set to int.MinValue and the cell itself to
		// DefaultIndex.
		if (label.SentinelValue != this.DefaultIndex)
		{
			string previousKey = this.CurrentKey;
			// CurrentKey points at this cell during the refresh and is restored afterwards.
			this.CurrentKey = sheetName;
			if (this.IterationCount > 0 && this.PendingKeys.IndexOf(this.CurrentKey) > -1)
			{
				this.ApplyCellStyle(label);
			}
			else
			{
				label.Secondary = this.LookupCachedValue(label.Tertiary);
			}
			if (this.CellCache.ContainsKey(sheetName))
			{
				ArrayList ss = (ArrayList)this.CellCache[sheetName];
				foreach (string text in ss)
				{
					LabelSet dependent = this.GetNameTable()[text] as LabelSet;
					if (dependent != null)
					{
						dependent.SentinelValue = int.MinValue;
					}
				}
			}
			label.SentinelValue = this.DefaultIndex;
			this.CurrentKey = previousKey;
		}
		bool recaculating = this.IsCalculating2;
		// IsCalculating2 is forced on only around SetCaculateValue and then reset to its earlier
		// value.
		this.IsCalculating2 = true;
		int num = this.ParseIndex(sheetName);
		int num2 = this.ColumnLetterToNumber(sheetName);
		if (this.GetIsParsed())
		{
			this.formulaEngine.SetCaculateValue(label.Primary, num, num2);
		}
		this.IsCalculating2 = recaculating;
		this.formulaEngine = engine;
		// operandStack keeps every key already handled, so cycles in NameCache end the recursion
		// instead of repeating it.
		if (this.operandStack.Contains(sheetName))
		{
			return;
		}
		this.operandStack.Add(sheetName);
		if (!this.NameCache.ContainsKey(sheetName))
		{
			return;
		}
		Hashtable hashtable = (Hashtable)this.NameCache[sheetName];
		foreach (string sheetName2 in hashtable.Keys)
		{
			this.RecalculateDependents(sheetName2);
		}
	}
	private double ComputeSampleVariance(double[] values)
	{
		// Two-pass sample variance dividing by count - 1: for {1, 2, 3} the mean is 2, the squared
		// deviations sum to 1 + 0 + 1 = 2, and the result is 2 / 2 = 1. A single value gives 0 /
		// 0, which is NaN.
		double mean = 0d;
		int count = values.GetLength(0);
		for (int i = 0; i < count; i++)
		{
			mean += values[i];
		}
		mean /= count;
		double sum = 0d;
		for (int i = 0; i < count; i++)
		{
			double difference = values[i] - mean;
			sum += difference * difference;
		}
		return sum / (count - 1);
	}
	private string RemoveHiddenMarkers(string text)
	{
		if (text.IndexOf('\u0092') <= -1)
		{
			return text;
		}
		// Scanning from the end lets Remove drop a character without shifting indices still to be
		// visited; a marker is removed only while the depth counter is zero.
		int depth = 0;
		for (int index = text.Length - 1; index > 0; index--)
		{
			if (text[index] == this.SeparatorChar)
			{
				depth--;
			}
			else if (text[index] == this.OpenParenReplacement)
			{
				depth++;
			}
			else if (text[index] == '\u0092' && depth == 0)
			{
				text = text.Remove(index, 1);
			}
		}
		return text;
	}
	private string NormalizeSheetRange(string range)
	{
		int start = range.IndexOf(this.Delimiter);
		while (start > -1)
		{
			int next = range.Substring(start + 1).IndexOf(this.Delimiter);
			if (next > -1)
			{
				int colon = range.Substring(start + 1).IndexOf(':');
				while (colon > -1 && colon < next)
				{
					range = range.Substring(colon + start) + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.DecodeText("", 18) + range.Substring(colon + start + 1);
					colon = range.Substring(start + 1).IndexOf(':');
				}
			}
			start = next;
		}
		return range;
	}
	private class KeyComparer : IComparer
	{
		/// <summary>
		/// Longer strings sort first: Compare("A", "AB") returns 2 - 1 = 1, which places "AB"
		/// before "A".
		/// </summary>
		public int Compare(object x, object y)
		{
			return y.ToString().Length - x.ToString().Length;
		}
	}
	public delegate string HandlerCallback(string value);
	private delegate double DoubleFunction(double value);
}
