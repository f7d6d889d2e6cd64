/*
 * Formula-aware text-box cell model for the grid: it owns a GridFormulaEngine bound to the grid,
 * and it turns a cell's text into display and edit strings. Grid events for committed edits and
 * for inserted or removed rows and columns are routed to the engine so that dependent cells
 * recalculate. Text that starts with the formula prefix has the prefix removed and is normalized
 * into a GridFormulaTag, which is cached on the cell. When the tag has no text the engine resolves
 * it, and the result is shown as a number, a date or plain text. Non-formula text that has a
 * Format is parsed as a number and formatted.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using XamlGeneratedNamespace;

#pragma warning disable 1591

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellFormulaModel : SpreadCellTextBoxModel
	{
		private GridModel grid;

		private GridFormulaEngine engine;

		/// <summary>
		/// When this is '\0', no text counts as non-formula: both text methods skip the plain-value
		/// branch and evaluate any non-blank text as a formula.
		/// </summary>
		private char formulaChar = '=';

		/// <summary>
		/// Commit recalculation is wired only when the sheet-family item's k is false, and the four
		/// insert/remove handlers only when grid.o is true; SetEventSubscriptions later removes all
		/// five either way.
		/// </summary>
		public SpreadCellFormulaModel(GridModel grid)
		{
			this.grid = grid;
			this.engine = new GridFormulaEngine(grid);
			this.engine.FormulaPrefix = this.FormulaChar;
			GridSheetFamilyItem familyItem = GridFormulaEngine.GetSheetFamilyItem(grid);
			if (!familyItem.k)
			{
				grid.AddCellCommitted(new GridCommitCellInfoEventHandler(this.OnCellCommitted));
			}
			if (grid.o)
			{
				grid.a(new GridRangeInsertedEventHandler(this.OnColumnsInserted));
				grid.a(new GridRangeRemovedEventHandler(this.OnColumnsRemoved));
				grid.AddRangeInserted(new GridRangeInsertedEventHandler(this.OnRowsInserted));
				grid.AddRangeRemoved(new GridRangeRemovedEventHandler(this.OnRowsRemoved));
			}
		}

		internal override ISpreadCellRenderer CreateRenderer()
		{
			SpreadCellFormulaRenderer spreadCellFormulaRenderer = new SpreadCellFormulaRenderer();
			spreadCellFormulaRenderer.wv(this);
			return spreadCellFormulaRenderer;
		}

		public GridModel Grid
		{
			get
			{
				return this.grid;
			}
		}

		public char FormulaChar
		{
			get
			{
				return this.formulaChar;
			}
			
			set
			{
				this.formulaChar = value;
			}
		}

		/// <summary>
		/// The four range handlers differ only in the flags they pass: the first is true for rows,
		/// the second true for inserts, the last true for removals. The range spans Count items, so
		/// InsertAt 5 with Count 3 gives 5 to 7.
		/// </summary>
		private void OnColumnsInserted(object sender, GridRangeInsertedEventArgs e)
		{
			this.Engine.RefreshDependentCells(sender as GridModel, false, true, e.InsertAt, e.InsertAt + e.Count - 1, false);
		}

		private void OnRowsRemoved(object sender, GridRangeRemovedEventArgs e)
		{
			this.Engine.RefreshDependentCells(sender as GridModel, true, false, e.RemoveAt, e.RemoveAt + e.Count - 1, true);
		}

		private void OnRowsInserted(object sender, GridRangeInsertedEventArgs e)
		{
			this.Engine.RefreshDependentCells(sender as GridModel, true, true, e.InsertAt, e.InsertAt + e.Count - 1, false);
		}

		private void OnColumnsRemoved(object sender, GridRangeRemovedEventArgs e)
		{
			this.Engine.RefreshDependentCells(sender as GridModel, false, false, e.RemoveAt, e.RemoveAt + e.Count - 1, true);
		}

		/// <summary>
		/// Recalculation runs when the commit names no single style property, or names one of the
		/// two store properties compared here; other property commits are ignored.
		/// </summary>
		private void OnCellCommitted(object sender, GridCommitCellInfoEventArgs e)
		{
			if (e.StyleProperty == null || object.ReferenceEquals(e.StyleProperty, GridStyleInfoStore.d) || object.ReferenceEquals(e.StyleProperty, GridStyleInfoStore.ad))
			{
				this.SetFormulaCellAddress(e.Cell.RowIndex, e.Cell.ColumnIndex);
			}
		}

		/// <summary>
		/// The reference is the per-grid prefix from the sheet-family map h (empty when the map is
		/// null), then GridRangeInfo.b of the column, then the row number. Nothing is recalculated
		/// while calculation is suspended.
		/// </summary>
		public void SetFormulaCellAddress(int rowIndex, int columnIndex)
		{
			if (!this.CalculatingSuspended)
			{
				GridSheetFamilyItem gridSheetFamilyItem = GridFormulaEngine.GetSheetFamilyItem(this.Grid);
				string text = (gridSheetFamilyItem.h != null) ? (gridSheetFamilyItem.h[this.Grid] as string) : "";
				string text2 = text + GridRangeInfo.b(columnIndex) + rowIndex.ToString();
				this.Engine.RecalculateDependents(text2);
			}
		}

		/// <summary>
		/// Forwards to the engine, so suspending here also affects every other user of this engine.
		/// </summary>
		public bool CalculatingSuspended
		{
			get
			{
				return this.Engine.CalculatingSuspended;
			}
			
			set
			{
				this.Engine.CalculatingSuspended = value;
			}
		}

		public override string GetDisplayText(GridStyleInfo style, object value, int textInfo)
		{
			string text = style.Text;
			// The parsing hook can rewrite the text by reference before the prefix check.
			Engine.RaiseFormulaParsing(ref text);
			bool isFormula = this.formulaChar != '\0' && text.Length > 0 && text[0] == this.formulaChar;
			if (this.formulaChar != '\0' && !isFormula)
			{
				if (SpreadCellFormulaModel.IsEmptyOrNull(style.Format))
				{
					return base.GetDisplayText(style, value, textInfo);
				}
				var culture = style.q(true);
				double num;
				// This branch reads style.Text, not the rewritten text. A trailing percent sign is
				// divided out: "12.5%" parses as 12.5 and is formatted as 0.125. Text that still
				// fails to parse falls through to the plain parse, then to the base display.
				if (style.Text.EndsWith("%"))
				{
					string s = style.Text.Remove(style.Text.Length - 1);
					if (double.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, culture.NumberFormat, out num))
					{
						return ValueConverter.FormatValue(num / 100.0, typeof(double), style.Format, culture, culture.NumberFormat);
					}
				}
				if (double.TryParse(style.Text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, culture.NumberFormat, out num))
				{
					return ValueConverter.FormatValue(num, typeof(double), style.Format, culture, culture.NumberFormat);
				}
				return base.GetDisplayText(style, value, textInfo);
			}
			if (isFormula)
			{
				text = text.Substring(1);
			}
			// A prefix followed only by whitespace, such as "=  ", shows as empty and creates no
			// tag.
			if (text.Trim().Length == 0)
			{
				return "";
			}
			GridStyleInfoIdentity gridStyleInfoIdentity = style.ka() as GridStyleInfoIdentity;
			bool flag = false;
			// The tag is built lazily from the normalized formula and records the cell where it
			// was parsed; flag marks that the tag must be written back to the grid.
			if (style.FormulaTag == null)
			{
				Engine.currentReference = GridRangeInfo.b(gridStyleInfoIdentity.ColumnIndex) + gridStyleInfoIdentity.RowIndex.ToString();
				style.FormulaTag = new GridFormulaTag(Engine.NormalizeFormula(text), null, gridStyleInfoIdentity.RowIndex, gridStyleInfoIdentity.ColumnIndex);
				flag = true;
			}
			GridFormulaTag gridFormulaTag = style.FormulaTag;
			if (gridFormulaTag == null)
			{
				return "";
			}
			// A tag parsed for another cell is moved to this cell and its text is cleared, which
			// forces the resolve below.
			if (this.IsParsedAtOtherCell(gridStyleInfoIdentity, gridFormulaTag))
			{
				gridFormulaTag.ParsedRow = gridStyleInfoIdentity.RowIndex;
				gridFormulaTag.ParsedCol = gridStyleInfoIdentity.ColumnIndex;
				flag = true;
				Engine.ClearTagText(gridFormulaTag);
			}
			if (Engine.IsEmptyTag(gridFormulaTag))
			{
				Engine.currentReference = GridRangeInfo.b(gridStyleInfoIdentity.ColumnIndex) + gridStyleInfoIdentity.RowIndex.ToString();
				try
				{
					// With calculations disabled nothing is resolved: the cell shows "#N/A", or an
					// empty string when Format equals the fixed format string compared here.
					if (!this.grid.EnableFormulaCalculations)
					{
						if (!string.IsNullOrEmpty(style.Format) && style.Format == GeneratedInternalTypeHelper.DecryptString("", 5))
						{
							return string.Empty;
						}
						return "#N/A";
					}
					string item = Engine.ResolveFormula(gridFormulaTag.Formula);
					// Surrounding double quotes are removed before caching, so a resolved
					// "\"abc\"" is stored as abc.
					item = item.Trim(new char[]
					{
						'"'
					});
					gridFormulaTag.Text = item;
					flag = true;
				}
				catch (Exception ex)
				{
					// The exception message becomes the display text. The tag text stays empty, so
					// the next call resolves again.
					return ex.Message;
				}
			}
			if (flag)
			{
				// IgnoreReadOnly is raised around the indexer write so read-only cells still
				// receive the cached tag, and the previous value is then restored.
				bool ignoreReadOnly = this.Grid.IgnoreReadOnly;
				this.Grid.IgnoreReadOnly = true;
				this.Grid[gridStyleInfoIdentity.RowIndex, gridStyleInfoIdentity.ColumnIndex].FormulaTag = gridFormulaTag;
				this.Grid.IgnoreReadOnly = ignoreReadOnly;
			}
			char c = (char)127;
			// A leading character 127 marks text that is shown as is: the marker is removed, and
			// no number or date parsing is done.
			if (gridFormulaTag.Text != null && gridFormulaTag.Text.IndexOf(c) == 0)
			{
				return gridFormulaTag.Text.Remove(0, 1);
			}
			var formulaCulture = style.q(true);
			double num2;
			if (gridFormulaTag.Text != null && double.TryParse(gridFormulaTag.Text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, formulaCulture.NumberFormat, out num2))
			{
				if (SpreadCellFormulaModel.IsEmptyOrNull(style.Format))
				{
					return base.GetDisplayText(style, (object)num2, textInfo);
				}
				return ValueConverter.FormatValue((object)num2, typeof(double), style.Format, formulaCulture, formulaCulture.NumberFormat);
			}
			DateTime dateTime;
			// A date result is formatted only when Format is set and the text has no '/'; text
			// with '/' goes to the base display unchanged.
			if (gridFormulaTag.Text != null && DateTime.TryParse(gridFormulaTag.Text, formulaCulture, DateTimeStyles.None, out dateTime) && !string.IsNullOrEmpty(style.Format))
			{
				if (!gridFormulaTag.Text.Contains("/"))
				{
					return ValueConverter.FormatValue(dateTime, typeof(DateTime), style.Format, formulaCulture, formulaCulture.NumberFormat);
				}
				return base.GetDisplayText(style, gridFormulaTag.Text, textInfo);
			}
			if (gridFormulaTag.Text == null)
			{
				return string.Empty;
			}
			if (style.Format == GeneratedInternalTypeHelper.DecryptString("", 5))
			{
				return string.Empty;
			}
			return gridFormulaTag.Text.Trim(new char[]
			{
				'"'
			});
		}

		/// <summary>
		/// Follows GetDisplayText with these differences: the text comes from value, and the tag is
		/// passed in. A new tag's row references are rewritten, circular references are allowed
		/// while resolving, and the tag is stored only on a conditional format. There is no percent
		/// handling, and dates are formatted whatever separator they contain.
		/// </summary>
		internal override string GetEditText(GridStyleInfo style, object value, GridFormulaTag formulaTag)
		{
			string text = string.Empty;
			if (value != null)
			{
				text = value.ToString();
			}

			Engine.RaiseFormulaParsing(ref text);
			bool isFormula = this.formulaChar != '\0' && text.Length > 0 && text[0] == this.formulaChar;
			if (this.formulaChar != '\0' && !isFormula)
			{
				if (SpreadCellFormulaModel.IsEmptyOrNull(style.Format))
				{
					return base.GetEditText(style, value, formulaTag);
				}
				var culture = style.q(true);
				double num;
				if (double.TryParse(style.Text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, culture.NumberFormat, out num))
				{
					return ValueConverter.FormatValue(num, typeof(double), style.Format, culture, culture.NumberFormat);
				}
				return base.GetEditText(style, value, formulaTag);
			}
			if (isFormula)
			{
				text = text.Substring(1);
			}
			if (text.Trim().Length == 0)
			{
				return "";
			}
			GridStyleInfoIdentity gridStyleInfoIdentity = style.ka() as GridStyleInfoIdentity;
			bool flag = false;
			if (formulaTag == null)
			{
				Engine.currentReference = GridRangeInfo.b(gridStyleInfoIdentity.ColumnIndex) + gridStyleInfoIdentity.RowIndex.ToString();
				formulaTag = new GridFormulaTag(Engine.NormalizeFormula(text), null, gridStyleInfoIdentity.RowIndex, gridStyleInfoIdentity.ColumnIndex);
				formulaTag.Formula = this.ReplaceRowReference(formulaTag.Formula, gridStyleInfoIdentity.RowIndex);
				flag = true;
			}
			if (this.IsParsedAtOtherCell(gridStyleInfoIdentity, formulaTag))
			{
				formulaTag.ParsedRow = gridStyleInfoIdentity.RowIndex;
				formulaTag.ParsedCol = gridStyleInfoIdentity.ColumnIndex;
				flag = true;
				Engine.ClearTagText(formulaTag);
			}
			if (Engine.IsEmptyTag(formulaTag))
			{
				Engine.currentReference = GridRangeInfo.b(gridStyleInfoIdentity.ColumnIndex) + gridStyleInfoIdentity.RowIndex.ToString();
				try
				{
					// The finally block resets the flag even when ResolveFormula throws, so
					// circular references are allowed only during this one resolve.
					Engine.AllowCircularReferences = true;
					string item = Engine.ResolveFormula(formulaTag.Formula);
					item = item.Trim(new char[]
					{
						'"'
					});
					formulaTag.Text = item;
					flag = true;
				}
				catch (Exception ex)
				{
					return ex.Message;
				}
				finally
				{
					Engine.AllowCircularReferences = false;
				}
			}
			if (flag)
			{
				bool ignoreReadOnly = this.Grid.IgnoreReadOnly;
				this.Grid.IgnoreReadOnly = true;
				// The tag is written only to a conditional format, not through the grid indexer as
				// in the display path.
				if (style.HasConditionalFormat)
				{
					style.ConditionalFormat.FormulaTag = formulaTag;
				}
				this.Grid.IgnoreReadOnly = ignoreReadOnly;
			}
			char c = (char)127;
			if (formulaTag.Text != null && formulaTag.Text.IndexOf(c) == 0)
			{
				return formulaTag.Text.Remove(0, 1);
			}
			var formulaCulture = style.q(true);
			double num2;
			if (formulaTag.Text != null && double.TryParse(formulaTag.Text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, formulaCulture.NumberFormat, out num2))
			{
				if (SpreadCellFormulaModel.IsEmptyOrNull(style.Format))
				{
					return base.GetEditText(style, num2, formulaTag);
				}
				return ValueConverter.FormatValue(num2, typeof(double), style.Format, formulaCulture, formulaCulture.NumberFormat);
			}
			DateTime dateTime;
			if (formulaTag.Text != null && DateTime.TryParse(formulaTag.Text, formulaCulture, DateTimeStyles.None, out dateTime))
			{
				if (SpreadCellFormulaModel.IsEmptyOrNull(style.Format))
				{
					return base.GetEditText(style, dateTime, formulaTag);
				}
				return ValueConverter.FormatValue(dateTime, typeof(DateTime), style.Format, formulaCulture, formulaCulture.NumberFormat);
			}
			if (formulaTag.Text != null)
			{
				return formulaTag.Text;
			}
			return string.Empty;
		}

		/// <summary>
		/// The formula is split with a fixed regex pattern, and each qualifying piece in the
		/// builder is replaced by the row number. offset tracks the builder position of the
		/// unsearched remainder. For a piece at index 3 with length 2 and row 7, offset becomes 3,
		/// "7" replaces chars 3–4, and offset moves to 4. The next search then starts in the
		/// formula text after the piece.
		/// </summary>
		internal string ReplaceRowReference(string formula, int rowIndex)
		{
			StringBuilder builder = new StringBuilder(formula);
			string[] parts = Regex.Split(formula, GeneratedInternalTypeHelper.DecryptString("", 0));
			int offset = 0;
			foreach (string part in parts)
			{
				if (string.IsNullOrEmpty(part))
				{
					continue;
				}
				int index = formula.IndexOf(part);
				// A piece at index 0, a piece not found (-1), or one preceded by 'n' is left
				// unchanged, and the search text is not shortened for it.
				if (index <= 0 || formula[index - 1] == 'n')
				{
					continue;
				}
				offset += index;
				builder = builder.Replace(part, rowIndex.ToString(), offset, part.Length);
				formula = formula.Substring(index + part.Length);
				offset += rowIndex.ToString().Length;
			}
			return builder.ToString();
		}

		public static bool IsEmptyOrNull(string value)
		{
			return value == null || value.Length == 0;
		}

		/// <summary>
		/// -1 in ParsedRow or ParsedCol means that coordinate is unset. The result is true when a
		/// set ParsedRow differs from the cell's row, or a set ParsedCol differs from its column.
		/// For example, ParsedRow -1 and ParsedCol 2 at column 3 returns true.
		/// </summary>
		private bool IsParsedAtOtherCell(GridStyleInfoIdentity identity, GridFormulaTag formulaTag)
		{
			if (identity.RowIndex != formulaTag.ParsedRow && formulaTag.ParsedRow != -1)
			{
				return true;
			}
			if (identity.ColumnIndex == formulaTag.ParsedCol)
			{
				return false;
			}
			return formulaTag.ParsedCol != -1;
		}

		public GridFormulaEngine Engine
		{
			get
			{
				return this.engine;
			}
		}

		protected override void SetEventSubscriptions(bool disposing)
		{
			// The same five handlers are removed whatever the constructor subscribed; the base
			// class then handles its own subscriptions.
			if (disposing)
			{
				this.grid.RemoveCellCommitted(new GridCommitCellInfoEventHandler(this.OnCellCommitted));
				this.grid.b(new GridRangeInsertedEventHandler(this.OnColumnsInserted));
				this.grid.b(new GridRangeRemovedEventHandler(this.OnColumnsRemoved));
				this.grid.RemoveRangeInserted(new GridRangeInsertedEventHandler(this.OnRowsInserted));
				this.grid.RemoveRangeRemoved(new GridRangeRemovedEventHandler(this.OnRowsRemoved));
			}
			base.SetEventSubscriptions(disposing);
		}
	}
}
