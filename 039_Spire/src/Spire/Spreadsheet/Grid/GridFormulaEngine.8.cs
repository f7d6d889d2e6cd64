/*
 * Converts formula text into the engine's internal form and keeps named-range bookkeeping for the
 * grid formula engine. NormalizeFormulaArguments rewrites each parenthesized group and marks
 * library calls with 'q'. It calls ResolveNamedRangeReference, which splices named-range text into
 * the arguments and registers the using cell through RegisterDependency so that
 * RecalculateDependents2 can recalculate it later. When IsSheeted is true, the named-range tables
 * live on the sheet family item; otherwise they live in engine fields. Every table is created on
 * first access, and adding or removing a name clears argumentStack so that NamedRangesSized
 * rebuilds its sorted list.
 */
using System;
using System.Collections;

namespace Spire.Spreadsheet.Grid
{
	internal partial class GridFormulaEngine : FormulaEngineBase 
	{
		/// <summary>
		/// Scans from the end and returns the index of the last 'b' at depth zero, where closeParen
		/// counts as entering a nesting level and apostropheChar as leaving it; returns -1 if no
		/// 'b' qualifies.
		/// </summary>
		private int FindMatchingParenIndex(string text)
		{
			int index = -1;
			if (text.IndexOf('b') > -1)
			{
				int deepNess = 0;
				for (int i = text.Length - 1; i >= 0; --i)
				{
					if (text[i] == closeParen)
						--deepNess;
					else if (text[i] == apostropheChar)
						++deepNess;
					else if (text[i] == 'b' && deepNess == 0)
					{
						index = i;
						break;
					}
				}
			}
			return index;
		}

		public bool ForceParsingOfLibraryFunctionArguments
		{
			get
			{
				return forceLibraryArgParsing;
				
			}
			set
			{
				forceLibraryArgParsing = value;
			}
		}

		public System.Collections.Hashtable NamedRanges
		{
			get
			{
				if (!IsSheeted)
				{
					if (nameTable == null)
						nameTable = new Hashtable();
					return nameTable;
				}
				else
				{
					GridSheetFamilyItem g=GetSheetFamilyItem(gridModel);
					if (g._namedRanges==null)
						g._namedRanges=new Hashtable();
					return g._namedRanges;
				}
			}
		}

		/// <summary>
		/// When not sheeted, this returns the functionArgCounts table rather than a separate names
		/// table.
		/// </summary>
		public System.Collections.Hashtable NamedRangesOriginalNames
		{
			get
			{
				if (IsSheeted)
				{
					GridSheetFamilyItem g=GetSheetFamilyItem(gridModel);
					if (g._namedRangesOriginalNames==null)
						g._namedRangesOriginalNames= new Hashtable();
					return g._namedRangesOriginalNames;
				}
				else
				{
					if (functionArgCounts==null)
						functionArgCounts= new Hashtable();
					return functionArgCounts;
				}

			}
		}

		public void RecalculateDependents2(string name)
		{
				if (DependentNamedRangeCells.ContainsKey(name))
				{

					// Enumerates a clone because recalculating can register dependencies and
					// change the table during enumeration, which a Hashtable enumerator does not
					// allow.
					foreach (string k in ((Hashtable)((Hashtable)DependentNamedRangeCells[name]).Clone()).Keys)
					{
						string sheetName = k;
						int intsheetIndex = sheetName.LastIndexOf ('!');
						GridModel oriSheet=gridModel;
						int iR, iC;

						// A key such as "Sheet2!A1" selects the sheet from _sheetMap using the
						// prefix up to and including '!'. gridModel is swapped temporarily and
						// then restored after the recalculation.
						if (intsheetIndex > -1)
						{
							GridSheetFamilyItem g=GetSheetFamilyItem(gridModel);
							gridModel = (GridModel) g._sheetMap[sheetName.Substring(0, intsheetIndex + 1)];
							iR=ParseRowNumber(sheetName);
							iC=ParseColumnNumber(sheetName);
						}
						else
						{
							iR=ParseRowNumber(sheetName);
							iC=ParseColumnNumber(sheetName);
						}

						RecalculateRangeInSheet(GridRangeInfo.Cell(iR, iC), true, true);

						gridModel=oriSheet;

					}

				}
				else
					return;
		}


		public void RemoveDependentCells(string name)
		{
			if (DependentNamedRangeCells.ContainsKey(name))
			{
				Hashtable ht=(Hashtable)DependentNamedRangeCells[name];
				// Clearing the inner table also empties it for anything else still holding a
				// reference to it.
				ht.Clear();
				DependentNamedRangeCells.Remove(name);
			}
		}

		public void RegisterDependency(string name, string cellReference)
		{
			Hashtable ht;

			GridSheetFamilyItem g=GetSheetFamilyItem(gridModel);
			// In a multi-sheet family, an unqualified reference is prefixed with the current
			// sheet's name, so the same cell is always stored under one key.
			if (g._sheetNames != null && cellReference.IndexOf('!') == -1)
			{
				cellReference = (g._namedRangeRangeSheet[gridModel] as string)+cellReference;

			}
				

			// Each name maps to a set of cell references held as keys with empty values, so a
			// duplicate reference is ignored.
			if (DependentNamedRangeCells.ContainsKey(name))
			{
				ht = (Hashtable)DependentNamedRangeCells[name];

				if (ht.ContainsKey(cellReference))
					return;
			}
			else
			{
				ht=new Hashtable();
				ht.Add(cellReference, "");


				DependentNamedRangeCells.Add(name, ht);
				return;
			}
			ht.Add(cellReference, "");


		}

		protected System.Collections.ArrayList NamedRangesSized
		{
			get
			{
				// Built lazily from the NamedRanges keys and sorted with LenComparer. It is
				// rebuilt whenever TryAddNamedRange or RemoveNamedRange sets argumentStack to
				// null.
				if (argumentStack==null)
				{					
					argumentStack = new ArrayList();
					foreach(string s in NamedRanges.Keys)
						argumentStack.Add ( s );
					SortNamedRangesByLength();
				}				
				return argumentStack;
			}
		}

		public void SortNamedRangesByLength()
		{
			NamedRangesSized.Sort(new LenComparer() );
			return;
		}




		public System.Collections.Hashtable DependentNamedRangeCells
		{
			get
			{
				if (!IsSheeted)
				{
					if (dependentCells==null)
						dependentCells=new Hashtable();
					return dependentCells;

				}
				else
				{
					GridSheetFamilyItem g=GetSheetFamilyItem(gridModel);
					if (g._dependentNamedRangeCells==null)
						g._dependentNamedRangeCells= new Hashtable();
					return g._dependentNamedRangeCells;
				}
			}
		}
    


		public bool TryAddNamedRange( string name, string range)
		{
			string key=name;
			// Returns false without changes if the name is already mapped. A leading
			// ArgumentSeparator2 is dropped, and when blanks in sheet names are not supported,
			// every ArgumentSeparator2 is removed from the range.
			if (NamedRanges[key] != null)
				return false;

			if (range.StartsWith(ArgumentSeparator2.ToString()))
			{
				range = range.Substring(1);
			}

			if (SupportBlanksInSheetNames)
			{
				NamedRanges.Add(key, range);
			}
			else
			{
				NamedRanges.Add(key, range.Replace(ArgumentSeparator2.ToString(), ""));

			}

			NamedRangesOriginalNames.Add(key, name);

			argumentStack=null;
			return true;
		}

		public bool RemoveNamedRange(String name )
		{
			if (NamedRanges[name] != null)
			{
				NamedRanges.Remove(name);
				NamedRangesOriginalNames.Remove(name);
				argumentStack=null;
				return true;
			}
			else
				return false;
		}

		public System.Collections.Hashtable LibraryFunctions
		{
			get
			{
				return libraryFunctions;
			}
		}

		private void ResolveNamedRangeReference (ref string cmd)
		{
			string replText;

			// Tokens start at index 1 and end at the next delimiter. For example, with "(A+B)" and
			// neither name defined, the tokens are "A" (ending at '+') and then "B" (ending at
			// ')'). After an unmatched token, y moves past the delimiter to the next uppercase
			// character.
			char []delimiters = new char[] {')', ArgumentSeparator2, '}', '+', '-', '*', '/', '<', '>', '='};
			int x = 0;
			int y = x + 1;
			int z = cmd.Substring(y).IndexOfAny(delimiters);
			while (z > -1 && y + z < cmd.Length)
			{
				replText=(string)NamedRanges[cmd.Substring(y, z)];
				if (replText != null)
				{
					// A matched name is recorded as a dependency of the cell being parsed. Its
					// upper-cased text is normalized and expanded before splicing, and scanning
					// resumes past the inserted text.
					RegisterDependency(cmd.Substring (y, z), currentReference);
					replText = replText.ToUpper();
					NormalizeFormulaArguments(ref replText);
					ExpandFormulaTokens(ref replText);
					cmd = cmd.Substring(0, y) + replText + cmd.Substring(y + z);
					y = y + replText.Length + 1;
				}
				else
				{
					y = y + z + 1;
					while (y < cmd.Length && !char.IsUpper(cmd[y]))
						y++;
				}
				
				z = cmd.Substring(y).IndexOfAny(delimiters);
			}
			
		}


		private void NormalizeFormulaArguments (ref string cmd)
		{
			// Each pass handles the first ')' and its matching '('. Replacing or rewriting both
			// characters is what lets the next IndexOf(')') move on.
			int end=cmd.IndexOf(')');
			while (end > -1)
			{
				int start, deepNess=0;
				for (start = end - 1; start >= 0; --start)
				{
					if(cmd[start] == '(')
					{
						if(deepNess == 0)
							break;
						--deepNess;
					}
					else if(cmd[start] == ')')
						++deepNess;
				}

				// No matching '(' means unbalanced input.
				if (start == -1)
					throw new ArgumentException(ErrorMessages[ErrorCode09]);

				int i = start - 1;
				while (i > -1 && char.IsLetterOrDigit(cmd[i]))
					i--;

				int nameLength = start - i - 1;
				// The letters and digits just before '(' form the function name. For example,
				// "SUM(A1)" gives start 3, i -1 and nameLength 4, and becomes 'q' + "SUM" + "(A1)"
				// with its parentheses swapped for apostropheChar and closeParen.
				if (nameLength > 0 && LibraryFunctions[cmd.Substring(i + 1, nameLength)] != null)
				{
					string funcName = cmd.Substring(start, end - start + 1);
					ResolveNamedRangeReference(ref funcName);
					if (forceLibraryArgParsing)
					{
						StripOuterChars(ref funcName);
						WrapArgumentMarkers(ref funcName);
					}

					cmd = cmd.Substring(0, i + 1) + 'q' + cmd.Substring(i + 1, nameLength) + 
						funcName.Replace('(', apostropheChar).Replace(')', closeParen) + cmd.Substring(end + 1);
				}
				else if (nameLength > 0)
				{
					throw new ArgumentException(ErrorMessages[ErrorCode10]);
				}
				else
				{
					// A group with no name is plain grouping. For example, "(1+2)*3" becomes
					// "{1+2}*3", and the braces turn back into parentheses at the end.
					string result = "";
					if (start > 0)
						result = cmd.Substring(0, start);
					result = result + '{' + cmd.Substring(start + 1, end - start - 1) + '}';
					result = result + cmd.Substring(end + 1);
					cmd = result;
				}

				end = cmd.IndexOf(')');
			}

			cmd = cmd.Replace('{', '(').Replace('}', ')');
		}

		private void StripOuterChars(ref string args)
		{
			// Keeps the first and last characters and applies the two replacements only to the
			// text between them.
			if (args.Length > 2)
			{
				args = args[0] + args.Substring(1, args.Length - 2)
					.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15))
					.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15))
					+ args[args.Length - 1];
			}
		}

		private void WrapArgumentMarkers(ref string args)
		{
			if (args.Length == 0)
				return;

			string marker = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7);
			char[] markers = new char[] { ArgumentSeparator2, closeParen };
			int separatorIndex = args.LastIndexOf(ArgumentSeparator2);

			// A single argument such as "(A1)" becomes "(" + marker + "A1" + marker + ")", unless
			// it starts with '{' or '('.
			if (separatorIndex == -1)
			{
				if (args.Length > 2 && args[0] == '(' && args[args.Length - 1] == ')' && args[1] != '{' && args[1] != '(')
				{
					args = args.Substring(0, args.Length - 1) + marker + args.Substring(args.Length - 1);
					args = args[0] + marker + args.Substring(1);
				}
				return;
			}

			bool searchingSeparators = true;
			while (separatorIndex > -1)
			{
				// Each argument runs from a separator to the next separator or closeParen, or to
				// the final ')'. Arguments that begin with '{' or end with '}' are left alone.
				int endIndex = args.IndexOfAny(markers, separatorIndex + 1);
				if (endIndex == -1 && args[args.Length - 1] == ')')
					endIndex = args.Length - 1;

				if (endIndex > 0 && args[separatorIndex + 1] != '{' && args[endIndex - 1] != '}')
				{
					// The marker is inserted at endIndex first, so that separatorIndex still
					// points to the right place. Working from the last separator backward keeps
					// earlier indices valid.
					args = args.Substring(0, endIndex) + marker + args.Substring(endIndex);
					args = args.Substring(0, separatorIndex + 1) + marker + args.Substring(separatorIndex + 1);
				}

				separatorIndex = args.Substring(0, separatorIndex).LastIndexOf(ArgumentSeparator2);
				// After the first separator is handled, one extra pass treats the opening '(' at
				// index 0 as a separator so that the first argument is wrapped too. The
				// searchingSeparators flag keeps this from happening twice.
				if (searchingSeparators && separatorIndex == -1 && args[0] == '(')
				{
					separatorIndex = 0;
					searchingSeparators = false;
				}
			}
		}
	}
}
