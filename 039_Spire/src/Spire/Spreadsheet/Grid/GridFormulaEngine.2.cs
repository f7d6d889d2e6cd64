/*
 * Sets up a formula engine bound to one GridModel and pushes formula changes to dependent cells.
 * The constructor fills default tokens, markers, message tables and limits, then stores the model
 * and registers functions. RecalculateDependents walks the DependentCells table recursively for
 * one cell, switching gridModel to another sheet's model where the key names one. For each
 * dependent it clears cached formula text and repaints. CellStyleCache and parseErrorCount are
 * shared across that recursion as a visited set and a depth counter. RecalculateRange feeds every
 * cell of a range into it, and MarkRangeDirty hands a range to UpdateFormulasInRange through two
 * overloads.
 */
using System;
using System.Collections;

namespace Spire.Spreadsheet.Grid
{
#region GridFormulaEngine
internal partial class GridFormulaEngine : FormulaEngineBase
{
	public GridFormulaEngine(GridModel model)
	{
		blanksInSheetNames = true;
		cachedIndex = -1;
		IsEvaluating = true;
		maximumRecursiveCalls = 100;
		currentRowNotationEnabled = true;
		// The array has 31 entries. The ErrorCode and index fields set below point into it.
		ErrorMessages = new string[]{
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),
								 XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4)
							 };
		// Each index is one below the number in its name, so ErrorCode24 is 23, which
		// RecalculateDependents uses when reading a cell's tags fails. Indices run from 1 to 30,
		// so no named field here holds 0.
		ErrorCode02 = 1;
		ErrorCode03 = 2;
		ErrorCode04 = 3;
		ErrorCode05 = 4;
		ErrorCode06 = 5;
		ErrorCode07 = 6;
		ErrorCode08 = 7;
		ErrorCode09 = 8;
		ErrorCode10 = 9;
		ErrorCode11 = 10;
		ErrorCode12 = 11;
		ArgumentErrorIndex = 12;
		ArgumentErrorIndex2 = 13;
		ArgumentErrorIndex3 = 14;
		ErrorCode16 = 15;
		ErrorCode17 = 16;
		ErrorCode18 = 17;
		ErrorCode19 = 18;
		ErrorCode20 = 19;
		ErrorCode21 = 20;
		ErrorCode22 = 21;
		ErrorCode23 = 22;
		ErrorCode24 = 23;
		ErrorCode25 = 24;
		ArgumentCountIndex = 25;
		AltResultIndex = 26;
		ArgumentErrorIndex4 = 27;
		ErrorCode29 = 28;
		ErrorCode30 = 29;
		ErrorCode31 = 30;
		currentToken = (char)129;
		NumberSeparator = (char)127;
		argumentSeparator = 'i';
		leftQuoteToken = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		cellWidthMarker = 'w';
		rightQuoteToken = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		crossSheetMarker = 'x';
		rangeMarker = 'r';
		absoluteMarker = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		previousTokenText = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		columnMarker = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		Delimiter = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		parsedSheetName = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		parsedCellReference = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		argumentSeparators = new char[]{
			 ','
		 };
		apostropheChar = (char)130;
		closeParen = (char)131;
		// The trailing char 130 is the same value given to apostropheChar.
		formulaSource = System.String.Concat(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4),(char)130);
		// The array holds eighteen values, alternating plus and minus from 0.1 to 0.9.
		CashFlowAmounts = new double[]{
			  0.1, -0.1, 0.2, -0.2, 0.3, -0.3,
			  0.4, -0.4, 0.5, -0.5, 0.6, -0.6,
			  0.7, -0.7, 0.8, -0.8, 0.9, -0.9
		  };
		DateBasisToken = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		FalseLiteral = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",4);
		BaseDate = new DateTime(1900, 1, 1, 0, 0, 0);
		internalRangeSeparator = '`';
		arrayRowCount = 100;
		epsilon = (double)1E-20;
		// Both store fields are copied from the static flag, so they match CloneableFormulaTags
		// from construction on.
		GridStyleInfoStore.ad.g = cloneableFlag;
		GridStyleInfoStore.ad.h = cloneableFlag;
		gridModel = model;
		this.RegisterFunctions();
		FormulaPrefix = '\0';
		InvalidCharacters = new char[]{
			 'a', 's', 'm', 'd', 'l', 'g', 'e', 'k', 'j', 'o'
		 };
		// RecalculateDependents uses the keys as a set of cells already visited in the current
		// pass; the values are always empty strings.
		CellStyleCache = new Hashtable();
	}

	/// <summary>
	/// The flag is static, so a change affects every engine. The setter writes only when the value
	/// differs and keeps both store fields equal to it.
	/// </summary>
	public static bool CloneableFormulaTags
	{
		get
		{
			return cloneableFlag;
		}
		set
		{
			if (value != cloneableFlag)
			{
				cloneableFlag = value;
				GridStyleInfoStore.ad.g = cloneableFlag;
				GridStyleInfoStore.ad.h = cloneableFlag;
			}
		}
	}

	/// <summary>
	/// Backed by IsEvaluating, which the constructor sets to true. When true, RecalculateDependents
	/// reads cells through the model indexer; when false, it wraps the raw Data cell in a new
	/// GridStyleInfo.
	/// </summary>
	public bool UsesVirtualDataSource
	{
		get { return IsEvaluating; }
		set { IsEvaluating = value; }
	}

	/// <summary>
	/// Backed by IsRecalculating; while true, RecalculateDependents returns at once and nothing is
	/// refreshed.
	/// </summary>
	public bool CalculatingSuspended
	{
		get { return IsRecalculating; }
		set { IsRecalculating = value; }
	}

	/// <summary>
	/// Caps how deep RecalculateDependents may nest; the default is 100.
	/// </summary>
	public int MaximumRecursiveCalls
	{
		get { return maximumRecursiveCalls; }
		set { maximumRecursiveCalls = value; }
	}

	public bool CurrentRowNotationEnabled
	{
		get { return currentRowNotationEnabled; }
		set { currentRowNotationEnabled = value; }
	}

	/// <summary>
	/// Lookups in f and i use the upper-cased name, but j is cleared with the name as passed. The
	/// method returns without changes when f is null or lacks the name. The value i holds for the
	/// name is the key then removed from g.
	/// </summary>
	public static void DetachSheetFamily(string name, GridModel grid)
	{
		System.String str0;
		GridSheetFamilyItem IntheritModelInfo = GetSheetFamilyItem(grid);
		str0 = name.ToUpper();
		if (IntheritModelInfo.f == null || IntheritModelInfo.f.ContainsKey(str0) == false)
		{
			return;
		}
		
		IntheritModelInfo.f.Remove(str0);
		System.String str1 = (System.String)IntheritModelInfo.i[str0];
		if (grid != null)
		{
			// The OnCellCommitted handler is removed only when a grid is given.
			grid.RemoveCellCommitted(new GridCommitCellInfoEventHandler(GridFormulaEngine.OnCellCommitted));
		}
		IntheritModelInfo.i.Remove(str0);
		IntheritModelInfo.g.Remove(str1);
		IntheritModelInfo.j.Remove(name);
		ModelCellIds.Remove(grid);
		IntheritModelInfo.h.Remove(grid);
		
	}

	/// <summary>
	/// The formula text is rewritten in place through the ref parameter. For each name in l, the
	/// replacement is looked up in i with the name as stored, but the text is searched for its
	/// upper-case form, since string.Replace is case-sensitive.
	/// </summary>
	private void ExpandFormulaTokens(ref string str)
	{
		GridSheetFamilyItem a02;
		string str2;
		
		a02 = GridFormulaEngine.GetSheetFamilyItem(this.gridModel);
		
		if(a02.l != null)
		{
			
			if(str.Contains(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",18)) == true)
			{
				
				foreach(System.String str1 in a02.l)
				{
					
					str2 = (System.String)a02.i[str1];
					str = str.Replace(str1.ToUpper(), str2);
				}
				str = str.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",18), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("",18));
			}
			else
			{
				
				// Only sheet-qualified uses are replaced, and the '!' goes with them. For example,
				// with replacement R, "SHEET2!A1" becomes "RA1".
				foreach(System.String str1 in a02.l)
				{
					
					str2 = (System.String)a02.i[str1];
					string x1 = str1.ToUpper() + '!';
					str = str.Replace((System.String)x1, (System.String)str2);
				}
			}
		}
	}

	public void RecalculateDependents(string cell)
	{
		// Suspension is checked before any state changes, so the cache and depth counter are left
		// untouched.
		if (this.CalculatingSuspended)
		{
			return;
		}
		// At depth zero this is a new top-level pass, so the visited set from an earlier pass is
		// dropped.
		if (parseErrorCount == 0)
		{
			CellStyleCache.Clear();
		}
		// Stops the walk once nesting passes MaximumRecursiveCalls.
		if (parseErrorCount > this.MaximumRecursiveCalls)
		{
			parseErrorCount--;
			return;
		}
		// A cell with no entry in DependentCells has nothing to refresh, since a Hashtable returns
		// null for a missing key.
		if (DependentCells[cell] == null)
		{
			return;
		}
		// The starting cell is recorded as visited so that a cycle such as A1 to B1 to A1 cannot
		// recurse back into it.
		if (CellStyleCache.ContainsKey(cell) == false)
		{
			CellStyleCache.Add(cell, "");
		}
		// The counter is raised before the try so that the finally block's decrement always pairs
		// with it.
		parseErrorCount++;
		try
		{
			GridSheetFamilyItem a02 = GridFormulaEngine.GetSheetFamilyItem(this.gridModel);
			Hashtable dependents = (Hashtable)DependentCells[cell];
			foreach (System.Object key in dependents.Keys)
			{
				System.String str1 = key as System.String;
				if (str1 == null)
				{
					continue;
				}
				// A dependent on another sheet switches gridModel; the saved model is restored at
				// the end of each iteration and in the catch before rethrowing.
				GridModel savedModel = this.gridModel;
				System.String sheetName = GetSheetName(str1);
				if (sheetName.Length > 0)
				{
					this.gridModel = a02.g[sheetName] as GridModel;
				}
				int int0 = ParseRowNumber(str1);
				int int1 = ParseColumnNumber(str1);
				GridStyleInfo styleInfo;
				if (this.UsesVirtualDataSource)
				{
					styleInfo = this.gridModel[int0, int1];
				}
				else
				{
					styleInfo = new GridStyleInfo(this.gridModel.Data[int0, int1]);
				}
				GridFormulaTag formulaTag;
				GridFormulaTag conditionalTag = null;
				// Any failure while reading the tags is turned into a NullReferenceException
				// carrying ErrorMessages[ErrorCode24].
				try
				{
					formulaTag = styleInfo.FormulaTag;
					if (styleInfo.HasConditionalFormat)
					{
						conditionalTag = styleInfo.ConditionalFormat.FormulaTag;
					}
				}
				catch
				{
					this.gridModel = savedModel;
					throw new NullReferenceException(ErrorMessages[ErrorCode24]);
				}
				// Only cells that carry a formula tag recurse into their own dependents, and only
				// when not yet visited. Conditional-format tags are cleared without recursion.
				if (formulaTag != null)
				{
					this.ClearTagText(formulaTag);
					if (CellStyleCache.ContainsKey(str1) == false)
					{
						RecalculateDependents(str1);
					}
				}
				if (conditionalTag != null)
				{
					this.ClearTagText(conditionalTag);
				}
				// The single changed cell is invalidated in every view of the model that owns it.
				this.gridModel.InvalidateViewsForRange(GridRangeInfo.d(int0, int1));
				foreach (GridControlBase view in this.gridModel.Views)
				{
					view.ak(false);
				}
				this.gridModel = savedModel;
			}
		}
		finally
		{
			parseErrorCount--;
			// When the outermost call unwinds, the visited set is cleared for the next pass.
			if (parseErrorCount == 0)
			{
				CellStyleCache.Clear();
			}
		}
	}

	public void RecalculateRange(GridRangeInfo range)
	{
		// The result of range.g with the sheet bounds replaces range, and the loops use its edges.
		range = range.g(1, 1, this.gridModel.RowCount, this.gridModel.ColumnCount);
		for (int int0 = range.Top; int0 <= range.Bottom; int0++)
		{
			for (int int1 = range.Left; int1 <= range.Right; int1++)
			{
				// Cells are visited row by row. Each key joins GridRangeInfo.b of the column with
				// GridRangeInfo.a of the row, the form RecalculateDependents looks up in
				// DependentCells.
				System.String str0 = GridRangeInfo.b(int1) + GridRangeInfo.a(int0);
				RecalculateDependents(str0);
			}
		}
	}

	/// <summary>
	/// MarkRangeDirty reaches UpdateFormulasInRange with the current gridModel and both flags
	/// false.
	/// </summary>
	public void MarkRangeDirty(GridRangeInfo range)
	{
		this.RecalculateRangeWithOptions(range, false);
	}

	public void RecalculateRangeWithOptions(GridRangeInfo range, bool flag0)
	{
		this.RecalculateRangeInSheet(range, flag0, false);
	}

	public void RecalculateRangeInSheet(GridRangeInfo range, bool flag0, bool flag1)
	{
		this.UpdateFormulasInRange(range, this.gridModel, flag0, flag1);
	}
}
#endregion

}
