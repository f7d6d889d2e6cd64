/*
 * Implements the sheet bookkeeping for a formula engine that evaluates formulas on grid models.
 * Sheet aliases are registered in a per-thread family item, which maps each alias to an internal
 * "!n!" token, each token to its model and each model back to its token. Dependency tables live in
 * that shared family item once a model is registered, so every sheet in the family shares one
 * graph; otherwise each engine keeps its own. Committed cell edits build a token-prefixed address
 * and start recalculation of dependents, and renaming an alias rewrites the maps and then the
 * formula text in every registered sheet.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// A Formula Engine to evaluate formulas on a Gridcontrol.
	/// </summary>
	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		#region Constants

		/// <summary>
		/// Brackets the numbered token built for each registered sheet and ends the "NAME!" prefix
		/// that rename searches for in formula text.
		/// </summary>
		internal const char SheetSeparator = '!';

		const char MarkerM = 'm';
		const char MultiplyOperator = '*';				//product
		const char MarkerD = 'd';
		const char DivideOperator = '/';				//division
		const char MarkerA = 'a';
		const char AddOperator = '+';					//addition
		const char MarkerS = 's';
		const char SubtractOperator = '-';				//subtraction
		const char MarkerL = 'l';
		const char LessThanOperator = '<';				//less than
		const char MarkerG = 'g';
		const char GreaterThanOperator = '>';			//greater than
		const char MarkerE = 'e';
		const char EqualOperator = '=';					//equal to
		const char MarkerK = 'k';
		const char MarkerF = 'f';
		const string LessThanOrEqualOperator = "<=";	//less than or equal to
		const char MarkerJ = 'j';
		const char MarkerH = 'h';
		const string GreaterThanOrEqualOperator = ">=";	//greater than or equal to
		const char MarkerO = 'o';
		const char MarkerP = 'p';
		const string NotEqualOperator = "<>";			//not equal to
		const string AbsoluteMarker = "$";
		const string EmptyText = "";
		const char MarkerC = 'c';
		const char TildeChar = '~';
		const char MarkerT = 't';
		const char MarkerV = 'v';
		const char ControlCharU0084 = '\u0084';
		const char MarkerZ = 'z';
		const char MarkerB = 'b';
		#endregion

		#region Fields

		private GridModel gridModel;
		/// <summary>
		/// A cell counts as a formula only when its text starts with this character; rename skips
		/// all other cells.
		/// </summary>
		internal char FormulaPrefix;
		/// <summary>
		/// Exposed through FormulaContextCell and shown by ToString.
		/// </summary>
		internal string currentReference;

		private bool blanksInSheetNames = false;
		private bool fixedReferenceOnlyOnPaste = false;

		[System.ThreadStatic()]	//Per-thread Layout: The Application shouldn't hold any states due to they are static and not reentrant. Global declaration will make it static. So it should be initialized as thread static.  
		static Hashtable sheetFamilyTable;
		
		[System.ThreadStatic()]	//Per-thread Layout: The Application shouldn't hold any states due to they are static and not reentrant. Global declaration will make it static. So it should be initialized as thread static.  
		static int sheetFamilyCounter;
		
		[System.ThreadStatic()]	//Per-thread Layout: The Application shouldn't hold any states due to they are static and not reentrant. Global declaration will make it static. So it should be initialized as thread static.  
		static GridSheetFamilyItem defaultSheetFamilyItem = null;
		
		Hashtable dependentCellTable;
		Hashtable dependentFormulaCellTable;
		bool circularCheckInValidating = false;
		/// <summary>
		/// Backs MaximumCircularChecks; -1 turns the circular-reference check off entirely, and any
		/// other value caps how many dependency tables one check may expand.
		/// </summary>
		int cachedIndex;
		/// <summary>
		/// Reset to zero at the start of each HasCircularReference call and incremented on every
		/// expansion of a table.
		/// </summary>
		int circularCheckDepth;

		/// <summary>
		/// Increments once per newly registered alias, so each new alias on this thread gets a
		/// distinct token number.
		/// </summary>
		[System.ThreadStatic()]	//Per-thread Layout: The Application shouldn't hold any states due to they are static and not reentrant. Global declaration will make it static. So it should be initialized as thread static.  
		internal static int CellIdCounter;

		/// <summary>
		/// Maps each registered grid model to the workbook id passed to RegisterSheetCell;
		/// GetSheetFamilyItem uses that id to find the model's family item.
		/// </summary>
		[System.ThreadStatic()]	//Per-thread Layout: The Application shouldn't hold any states due to they are static and not reentrant. Global declaration will make it static. So it should be initialized as thread static.  
		internal static Hashtable ModelCellIds = null;

		/// <summary>
		/// Characters that may stand directly before a sheet name in formula text; rename only
		/// replaces a match whose nearest non-space character before it is one of these.
		/// </summary>
		[System.ThreadStatic()]	//Per-thread Layout: The Application shouldn't hold any states due to they are static and not reentrant. Global declaration will make it static. So it should be initialized as thread static.  
		public static string SheetNameDelimiters = null;

		[System.ThreadStatic()]	//Per-thread Layout: The Application shouldn't hold any states due to they are static and not reentrant. Global declaration will make it static. So it should be initialized as thread static.  
		static bool cloneableFlag;

		bool IsEvaluating;
		bool IsRecalculating;
		int maximumRecursiveCalls;
		bool currentRowNotationEnabled;

		internal Hashtable CellStyleCache;
		internal bool AllowCircularReferences;
		int parseErrorCount;
		internal bool IsSaving;

		public string[] ErrorMessages;
		internal int ErrorCode01;
		internal int ErrorCode02;
		internal int ErrorCode03;
		internal int ErrorCode04;
		internal int ErrorCode05;
		internal int ErrorCode06;
		internal int ErrorCode07;
		internal int ErrorCode08;
		internal int ErrorCode09;
		internal int ErrorCode10;
		internal int ErrorCode11;
		internal int ErrorCode12;
		internal int ArgumentErrorIndex;
		internal int ArgumentErrorIndex2;
		internal int ArgumentErrorIndex3;
		internal int ErrorCode16;
		internal int ErrorCode17;
		internal int ErrorCode18;
		internal int ErrorCode19;
		internal int ErrorCode20;
		internal int ErrorCode21;
		internal int ErrorCode22;
		internal int ErrorCode23;
		internal int ErrorCode24;
		internal int ErrorCode25;
		internal int ArgumentCountIndex;
		internal int AltResultIndex;
		internal int ArgumentErrorIndex4;
		internal int ErrorCode29;
		internal int ErrorCode30;
		internal int ErrorCode31;

		char currentToken;
		char NumberSeparator;
		[System.ThreadStatic()]
		public static char ArgumentSeparator;
		[System.ThreadStatic()]
		public static char ArgumentSeparator2;

		ArrayList nameList;
		char argumentSeparator;
		string leftQuoteToken;
		char cellWidthMarker;
		string rightQuoteToken;
		char crossSheetMarker;
		char rangeMarker;
		string absoluteMarker;
		string previousTokenText;
		string columnMarker;
		string Delimiter;
		string parsedSheetName;
		string parsedCellReference;
		char[] argumentSeparators;
		char apostropheChar;
		char closeParen;
		string formulaSource;
		char[] InvalidCharacters;
		bool forceLibraryArgParsing;
		Hashtable functionArgCounts;
		Hashtable nameTable;
		Hashtable dependentCells;
		ArrayList argumentStack;
		Hashtable libraryFunctions;
		internal bool IsCalculating;

		Random random;
		double[] CashFlowAmounts;
		private static int[] CachedFactorials;
		string DateBasisToken;
		string FalseLiteral;

		public static bool Date1904;
		DateTime BaseDate;

		private static double[] ConstantValues;
		private static int ConstantCount;
		private static double[] ScratchValues;
		private static double[] BaseValues;
		private static bool isInitialized;

		StringCollection KnownFunctionNames;
		char internalRangeSeparator;
		bool IsParsingReference;
		int nestingDepth;

		private bool hasArrayConstant;
		private int arrayRowCount;
		private int arrayColumnCount;

		[System.ThreadStatic()]
		private static GridFormulaEngine CurrentEngine;

		string activeFunctionName;
		bool IsRelativeReference;
		bool IsAbsoluteReference;
		double epsilon;

		private GridQueryDependentCellValueEventHandler QueryDependentCellValueHandler;
		private GridFormulaParsingEventHandler formulaParsingHandler;

        public string FormulaContextCell
        {
            get { return this.currentReference; }
            set { this.currentReference = value; }
        }

        /// <summary>
        /// True only after RegisterSheetCell has marked this model's family item as sheeted. In
        /// that state the dependency tables come from the shared family item instead of this
        /// engine's own fields.
        /// </summary>
        internal bool IsSheeted
        {
            get
            {
                GridSheetFamilyItem sheetId = GetSheetFamilyItem(this.gridModel);

                if (sheetId != null)
                    return sheetId.m_sheeted;
                else
                    return false;
            }
        }

        public bool SupportBlanksInSheetNames
        {
            get { return blanksInSheetNames; }
            set { blanksInSheetNames = value; }
        }

        public bool FixedReferenceOnlyOnPaste
        {
            get { return fixedReferenceOnlyOnPaste; }
            set { fixedReferenceOnlyOnPaste = value; }
        }

		#endregion


		#region Private and Shared Section 
		/// <summary>
        /// Retrieves a GridSheetFamilyItem from a public model
        /// </summary>
        /// <param name="p_externalModel"></param>
        /// <returns></returns>
        public static GridSheetFamilyItem GetSheetFamilyItem(GridModel p_externalModel)
		{
			// While no family id has been handed out on this thread, every model resolves to the
			// same lazily created default item. After the first NextSheetFamilyId call the counter
			// is nonzero and lookup goes through the id table.
			if(sheetFamilyCounter == 0)
			{
				if(defaultSheetFamilyItem == null)
					defaultSheetFamilyItem = new GridSheetFamilyItem();

				return defaultSheetFamilyItem;
			}

			if(sheetFamilyTable == null)
				sheetFamilyTable = new Hashtable();

			// The id is the one RegisterSheetCell stored for this model; a family item is created
			// on first request for that id.
			int workbookId = (int)ModelCellIds[p_externalModel];

			if(sheetFamilyTable[workbookId] == null)
				sheetFamilyTable.Add(workbookId, new GridSheetFamilyItem());

			return sheetFamilyTable[workbookId] as GridSheetFamilyItem;
		}

        /// <summary>
        /// Keys are cell addresses; each value is a Hashtable whose keys are further addresses,
        /// forming the graph that the circular check walks. Both branches create the table lazily,
        /// so the getter does not return null.
        /// </summary>
        public Hashtable DependentCells
        {
            get
            {
                if (this.IsSheeted)
                {
                    GridSheetFamilyItem id = GetSheetFamilyItem(this.gridModel);

                    if (id.m_dependentCells == null)
                    {
                        id.m_dependentCells = new Hashtable();
                    }
                    return id.m_dependentCells;
                }
                else
                {
                    if (dependentCellTable == null)
                    {
                        dependentCellTable = new Hashtable();
                    }
                    return this.dependentCellTable;
                }
            }
        }

        /// <summary>
        /// Chosen the same way as DependentCells: the family's shared table when sheeted, otherwise
        /// a per-engine table created on first use.
        /// </summary>
        public Hashtable DependentFormulaCells
        {
            get
            {
                if (this.IsSheeted)
                {
                    GridSheetFamilyItem id = GetSheetFamilyItem(this.gridModel);
                    if (id.m_dependentFormulaCells == null)
                        id.m_dependentFormulaCells = new Hashtable();

                    return id.m_dependentFormulaCells;
                }
                else
                {
                    if (dependentFormulaCellTable == null)
                        dependentFormulaCellTable = new Hashtable();

                    return this.dependentFormulaCellTable;
                }
            }
        }

        public int MaximumCircularChecks
        {
            get { return cachedIndex; }
            set { cachedIndex = value; }
        }

        public bool DoCircularCheckInValidating
        {
            get { return circularCheckInValidating; }
            set { circularCheckInValidating = value; }
        }

		/// <summary>
		/// Checks for circular references in the graph.
		/// </summary>
		/// <param name="p_address">Address of the cell</param>
		/// <returns></returns>
		internal bool HasCircularReference( string p_address )
		{
			// MaximumCircularChecks set to -1 disables the check, and it then always reports no
			// cycle.
			if(cachedIndex == -1)
				return false;

			circularCheckDepth = 0;
			Hashtable htSubRootsToParseLater = (Hashtable) this.DependentCells[p_address];
			return HasCircularDependency(htSubRootsToParseLater, p_address);
		}

		/// <summary>
		/// Searches depth first for p_father among the keys of tables reachable from the starting
		/// one. The counter is not decremented when a branch returns, so it limits the total number
		/// of expansions across the whole search. With MaximumCircularChecks 2, calls seeing counts
		/// 0, 1 and 2 expand, and the next call (count 3) stops with false.
		/// </summary>
		bool HasCircularDependency( Hashtable p_htSubRootsToParseLater,string p_father )
		{
			if(p_htSubRootsToParseLater == null)
				return false;

			// A cycle is reported as soon as the original address appears in any reached table,
			// however deep.
			if(p_htSubRootsToParseLater.ContainsKey(p_father))
				return true;

			if(circularCheckDepth > cachedIndex)
				return false;
			
			circularCheckDepth++;
			foreach(string key in p_htSubRootsToParseLater.Keys)
			{
				Hashtable htSubRootsToParseLater2 = (Hashtable) this.DependentCells[key];
				if(htSubRootsToParseLater2 != null && HasCircularDependency(htSubRootsToParseLater2, p_father))
					return true;
			}
			return false;
		}


		public override string ToString()
		{
            return "FEngine Tokens = " + (currentReference == null ? "" : currentReference.ToString()) + "; Dependents = " + (this.DependentCells == null ? -1 : this.DependentCells.Count);
		}
		#endregion Private and Shared Section 

		#region Formula Rename
		/// <summary>
		/// Renames all formulas in sheet if any references to oldName exist with newName replacing them.
		/// </summary>
		/// <param name="oldName"></param>
		/// <param name="newName"></param>
		/// <param name="sheet"></param>
		public static bool TryReplaceReference(string oldName, string newName, GridModel sheet)
		{
            // Any exception along the way is swallowed and reported as false.
            bool renamed = false;
            try
            {
                GridFormulaEngine engine = ((SpreadCellFormulaModel)sheet.CellModels[typeof(SpreadCellFormulaModel).ToString()]).Engine;

                GridSheetFamilyItem sheetId = GridFormulaEngine.GetSheetFamilyItem(sheet);

                // Alias keys are stored upper-cased, so lookups are case-insensitive. The new name
                // keeps its original casing for the text written into cells.
                string keyOldName = oldName.ToUpper();
                string keyNewName = newName.ToUpper();

                string delimiters = SheetNameDelimiters;

                // The rename goes ahead only if the old alias exists and the new one is not
                // already taken.
                if (engine != null && sheetId != null
                    && sheetId.m_formulasEntries.ContainsKey(keyOldName)
                    && !sheetId.m_formulasEntries.ContainsKey(keyNewName))
                {
                    object o = sheetId.m_formulasEntries[keyOldName];
                    sheetId.m_formulasEntries.Remove(keyOldName);
                    sheetId.m_formulasEntries.Add(keyNewName, o);

                    // The internal token stays the same; only the alias keys pointing to it
                    // change, so formula text already held in token form stays valid.
                    object keyString = sheetId.m_internalFormulaEntryToAlias[keyOldName];
                    sheetId.m_internalFormulaEntryToAlias.Remove(keyOldName);

                    sheetId.m_aliasToInternalFormulaEntry.Remove(keyString);

                    sheetId.m_internalFormulaEntryToAlias.Add(keyNewName, keyString);
                    sheetId.m_aliasToInternalFormulaEntry.Add(keyString, newName);

                    sheetId.m_formulaAliasList.Remove(keyOldName);
                    sheetId.m_formulaAliasList.Add(keyNewName);
                    // Re-sorted with LenComparer after the swap, as RegisterSheetCell does after
                    // each addition.
                    sheetId.m_formulaAliasList.Sort(new LenComparer());

                    // From here on the search matches "OLD!" and writes "New!", so a bare word
                    // equal to the alias without the separator is left alone.
                    keyOldName = keyOldName + SheetSeparator;
                    newName = newName + SheetSeparator;

                    foreach (GridModel sheetModel in sheetId.m_formulasEntries.Values)
                    {
                        SpreadCellData data = sheetModel.Data;
                        for (int row = 1; row <= sheetModel.RowCount; row++)
                        {
                            for (int col = 1; col <= sheetModel.ColumnCount; col++)
                            {
                                if (data[row, col] == null)
                                    continue;

                                GridStyleInfo style = new GridStyleInfo(data[row, col]);
                                string text = style.Text;
                                string upperText = text.ToUpper();

                                if (text.Length <= 0 || text[0] != engine.FormulaPrefix)
                                    continue;

                                int index = upperText.Length;
                                bool changed = false;
                                // Scans right to left, using LastIndexOf on an ever-shorter prefix
                                // of the upper-cased text. Because each replacement lies to the
                                // right of all later matches, the positions found in the unchanged
                                // upperText still hold in the edited text. For example, with
                                // "=Sheet1!A1+SHEET1!B2" and old name Sheet1, the match at 11 is
                                // replaced first if '+' is a delimiter, and then the match at 1.
                                while (index > -1 && (index = upperText.Substring(0, index).LastIndexOf(keyOldName)) > -1)
                                {
                                    int start = index;
                                    int end = index + keyOldName.Length;
                                    index--;
                                    int before = index;

                                    while (index > -1 && upperText[index] == ' ')
                                        index--;

                                    // Index 0 is the formula prefix, so a name right after it is
                                    // always replaced. Otherwise the nearest non-space character
                                    // before the match must be a delimiter, which rejects names
                                    // such as "XSHEET1!".
                                    if (index == 0 || (index > -1 && delimiters.IndexOf(upperText[index]) > -1))
                                    {
                                        text = text.Substring(0, before + 1) + newName + text.Substring(end);
                                        changed = true;
                                    }
                                    else if (index > -1)
                                    {
                                        // Not a real reference; the search continues just before
                                        // this match.
                                        index = start - 1;
                                    }
                                }

                                if (changed)
                                {
                                    style.Text = text;
                                    // The style is written back only when something changed, so
                                    // unchanged cells keep their stored data.
                                    data[row, col] = style.Store;
                                }
                            }
                        }
                    }

                    renamed = true;
                }
            }
            catch
            {
                renamed = false;
            }

            return renamed;
		}


        /// <summary>
        /// Add a formula by alias
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="p_sheet"></param>
        /// <param name="gridId"></param>
        public static void RegisterSheetCell(string alias, GridModel p_sheet, int gridId)
        {
            GridSheetFamilyItem SheetId;
            string CollabStrForRef;

            // The model-to-id table is created on the first registration on this thread.
            if (ModelCellIds == null)
            {
                ModelCellIds = new Hashtable();
            }

            // A model keeps the first id it was registered with; a later different gridId for the
            // same model is ignored.
            if (ModelCellIds[p_sheet] == null)
            {
                ModelCellIds.Add(p_sheet, gridId);
            }
            
            SheetId = GridFormulaEngine.GetSheetFamilyItem(p_sheet);
            SheetId.m_sheeted = true;

            string upperAlias = alias.ToUpper();

            if (SheetId.m_formulasEntries == null)
                SheetId.m_formulasEntries = new Hashtable();
            if (SheetId.m_internalEntryToModel == null)
                SheetId.m_internalEntryToModel = new Hashtable();
            if (SheetId.m_internalFormulaEntryToAlias == null)
                SheetId.m_internalFormulaEntryToAlias = new Hashtable();
            if (SheetId.m_aliasToInternalFormulaEntry == null)
                SheetId.m_aliasToInternalFormulaEntry = new Hashtable();
            if (SheetId.m_modelToInternalEntry == null)
                SheetId.m_modelToInternalEntry = new Hashtable();

            // Registering an existing alias again reuses its token and points that token at the
            // given model. No new commit handler is attached.
            if (SheetId.m_formulasEntries.ContainsKey(upperAlias))
            {
                CollabStrForRef = (string)SheetId.m_internalFormulaEntryToAlias[upperAlias];
                SheetId.m_internalEntryToModel[CollabStrForRef] = p_sheet;
                SheetId.m_modelToInternalEntry[p_sheet] = CollabStrForRef;
                SheetId.m_aliasToInternalFormulaEntry[CollabStrForRef] = alias;
            }
            else
            {
                // A new alias gets a token made from the counter between two separators; with
                // CellIdCounter 3 the token is "!3!".
                CollabStrForRef = SheetSeparator + CellIdCounter.ToString() + SheetSeparator;
                ++CellIdCounter;

                SheetId.m_internalEntryToModel.Add(CollabStrForRef, p_sheet);
                SheetId.m_internalFormulaEntryToAlias.Add(upperAlias, CollabStrForRef);
                SheetId.m_formulasEntries.Add(upperAlias, p_sheet);
                SheetId.m_modelToInternalEntry.Add(p_sheet, CollabStrForRef);
                SheetId.m_aliasToInternalFormulaEntry[CollabStrForRef] = alias;

                // Attached only for new aliases, so each newly aliased model gets one handler from
                // this path.
                p_sheet.AddCellCommitted(new GridCommitCellInfoEventHandler(OnCellCommitted));
            }

            if (SheetId.m_formulaAliasList == null)
                SheetId.m_formulaAliasList = new ArrayList();

            // The upper-cased alias is appended even when it was already registered, and the list
            // is then re-sorted with LenComparer.
            SheetId.m_formulaAliasList.Add(upperAlias);
            SheetId.m_formulaAliasList.Sort(new LenComparer());
        }

        /// <summary>
        /// Returns the current value and then increments it, wrapping to int.MinValue after
        /// int.MaxValue. The first call returns 0 but leaves the counter at 1, which switches
        /// GetSheetFamilyItem from the default item to per-id lookup.
        /// </summary>
        public static int NextSheetFamilyId()
        {
            if (sheetFamilyCounter == int.MaxValue)
                sheetFamilyCounter = int.MinValue;

            return sheetFamilyCounter++;
        }

        static void OnCellCommitted(object sender, GridCommitCellInfoEventArgs e)
        {
            GridModel p_sheet;

            // Commits carrying a non-empty property name are ignored; recalculation runs only for
            // commits without one.
            if (e.StyleProperty != null)
            {
                if (e.StyleProperty.PropertyName != "")
                    return;
            }

            p_sheet = sender as GridModel;
            GridSheetFamilyItem familyItem = GridFormulaEngine.GetSheetFamilyItem(p_sheet);

            if (p_sheet == null)
                return;

            // The model's token prefixes the cell address, so dependents are found under the same
            // "!n!"-qualified keys the family shares.
            string formulaAlias = familyItem.m_modelToInternalEntry[sender] as string;
            GridFormulaEngine engine = ((SpreadCellFormulaModel)p_sheet.CellModels[typeof(SpreadCellFormulaModel).ToString()]).Engine;
            RowColumnIndex i = e.Cell; 
            int r = i.RowIndex; 
            RowColumnIndex j = e.Cell; 
            int c = j.ColumnIndex;
            // For row 5, the address is the token, then the column name returned for column c,
            // then "5".
            string cellAddress = formulaAlias + GridRangeInfo.ConvertToColumnName(c) + r.ToString();
            engine.RecalculateDependents(cellAddress);
        }

		#endregion
    }

}
