/*
 * Keeps the name references in a range's formula in step with the workbook's defined and external
 * names, and provides the range's activation, grouping, merging, freezing, clearing and moving
 * operations. BindNameEvents and RebindNameEvents attach a handler to the NameIndexChanged event
 * of each name a formula token points at. A caller-supplied dictionary, keyed by MakeNameKey,
 * makes sure each name is handled once per pass. When a name reports a new index,
 * OnNameIndexChanged detaches itself and rewrites the matching tokens in the cell's formula
 * record. The clearing methods funnel into Clear(bool), ClearAll and ApplyClearOptions, which work
 * cell by cell over the range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : IXLSRange, IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Construction
        /// <summary>
        /// Attaches or detaches the handler for the name that one NameReferencePtg points at.
        /// oldIndex and newIndex filter which token qualifies, and both set to -1 means every token
        /// qualifies. dictToAttad records names already handled so that repeated references to the
        /// same name are processed once.
        /// </summary>
        private static void BindNameEvents(XlsWorkbook book, NameReferencePtg ptg, int oldIndex,
    int newIndex, XlsName.NameIndexChangedEventHandler handler, Dictionary<long, object> dictToAttad, bool isCollapsed)
        {


            int lExternalRefIndex = 0;
            bool isAllIndexes = false;
            long key = 0;
            bool isLocalRef = false;

            if (ptg == null)
                throw new ArgumentNullException("ptg");

            if (handler == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

            // The token's Identifier is resolved to an index into book.ExternWorkbooks. A negative
            // Identifier, or one the workbook calls local, refers to the book's own names.
            lExternalRefIndex = book.GetBookIndex(ptg.Identifier);
            isLocalRef = ptg.Identifier < 0 || book.IsLocalReference(ptg.Identifier);

            // Local names are keyed with -1 as the external part, so they never collide with the
            // names of external workbook 0.
            key = MakeNameKey(isLocalRef ? -1 : lExternalRefIndex, ptg.NameIndex);

            if (dictToAttad.ContainsKey(key))
                return;

            isAllIndexes = oldIndex == -1 && newIndex == -1;

            if (isLocalRef)
            {
                // For local names the handler is always added and never removed, whatever
                // isCollapsed says. NameIndex is 1-based, hence the -1 when indexing book.Names.
                if (ptg.NameIndex == newIndex || isAllIndexes)
                {
                    ((XlsName)book.Names[ptg.NameIndex - 1]).NameIndexChanged += handler;
                    dictToAttad.Add(key, null);
                }
                return;
            }

            // An external name qualifies only if oldIndex picks out its workbook (and is not -1)
            // and its index equals newIndex, or when all indexes are requested.
            if ((oldIndex == lExternalRefIndex && oldIndex != -1 && ptg.NameIndex == newIndex) || isAllIndexes)
            {
                XlsExternWorkbook externWorkbook = book.ExternWorkbooks[lExternalRefIndex];
                ExternNameCollection externNameCollection = externWorkbook.ExternNames;
                ExternName name = externNameCollection.GetEntryAt(ptg.NameIndex - 1);
                // isCollapsed chooses between subscribing and unsubscribing. Either way the key is
                // recorded so that later tokens for the same name are skipped.
                if (isCollapsed)
                    name.NameIndexChanged += handler;
                else
                    name.NameIndexChanged -= handler;
                dictToAttad.Add(key, null);
            }
        }

        /// <summary>
        /// Counterpart of BindNameEvents for NameToken formula tokens. These tokens always refer to
        /// the workbook's own names, so the key uses -1 as its external part and the name comes
        /// from book.Names.
        /// </summary>
        private static void RebindNameEvents(XlsWorkbook book, NameToken token, int oldIndex,
                                                   int newIndex, XlsName.NameIndexChangedEventHandler handler, Dictionary<long, object> dictToAttad, bool isCollapsed)
        {
            if (token == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

            if (handler == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

            long key = MakeNameKey(-1, token.NameIndex());
            bool isAllIndexes = oldIndex == -1 && newIndex == -1;

            if (dictToAttad.ContainsKey(key))
                return;

            // A token qualifies when oldIndex is -1 and its 1-based index equals newIndex, or when
            // both indexes are -1.
            if ((oldIndex == -1 && token.NameIndex() == newIndex) || isAllIndexes)
            {
                XlsName name = (XlsName)book.Names[token.NameIndex() - 1];
                if (isCollapsed)
                    name.NameIndexChanged += handler;
                else
                    name.NameIndexChanged -= handler;
                dictToAttad.Add(key, null);
            }
        }
        /// <summary>
        /// Packs the external index into the upper 32 bits and adds the name index below it. For
        /// example, (2, 5) gives 2 × 4294967296 + 5 = 8589934597, and (-1, 5) gives -4294967296 + 5
        /// = -4294967291.
        /// </summary>
        private static long MakeNameKey(int externalRefIndex, int refIndex)
        {
            return ((long)externalRefIndex << 32) + refIndex;
        }
        /// <summary>
        /// The handler detaches itself first, so each subscription fires once. Delegates compare by
        /// target and method, so the new delegate instance removes the one that was attached
        /// earlier. It then dispatches on the sender's type.
        /// </summary>
        private void OnNameIndexChanged(object sender, NameIndexChangedEventArgs e)
        {
            ((INamedEntry)sender).NameIndexChanged -= new XlsName.NameIndexChangedEventHandler(OnNameIndexChanged);
            if (sender is XlsName)
            {
                UpdateNameReference((XlsName)sender, e);
                return;
            }
            if (sender is ExternName)
                UpdateExternNameReference((ExternName)sender, e);

        }

        private void UpdateNameReference(XlsName sender, NameIndexChangedEventArgs e)
        {
            // Only formula cells hold name tokens. Other cell types are left untouched.
            if (CellType != TCellType.Formula)
                return;

            FormulaRecord rec = (FormulaRecord)Record;
            Ptg[] ptgs = rec.Tokens();
            int index = 0;
            int count = ptgs.Length;

            while (index < count)
            {
                Ptg ptg = ptgs[index];
                if (ptg is NameReferencePtg)
                {
                    NameReferencePtg nameRef = ptg as NameReferencePtg;
                    // The record is marked volatile for every name token it meets, including
                    // tokens that are not rewritten.
                    rec.IsVolatile = true;
                    // Event indices are 0-based and token indices are 1-based. If OldIndex is 3, a
                    // token with NameIndex 4 matches, and a NewIndex of 7 stores 8. A token whose
                    // Identifier is 65535 is rewritten whatever its current index.
                    if (nameRef.Identifier == 65535 ||
                        (m_book.IsLocalReference(nameRef.Identifier) && e.OldIndex == nameRef.NameIndex - 1))
                        nameRef.NameIndex = (ushort)(e.NewIndex + 1);
                }
                if (ptg is NameToken)
                {
                    NameToken traceToken = ptg as NameToken;
                    rec.IsVolatile = true;
                    // NameToken entries are matched by old index alone, with no workbook check.
                    if (e.OldIndex == traceToken.NameIndex() - 1)
                        traceToken.SetNameIndex((ushort)(e.NewIndex + 1));
                }

                index++;
            }
        }
        private void UpdateExternNameReference(ExternName sender, NameIndexChangedEventArgs e)
        {
            if (CellType != TCellType.Formula)
                return;

            FormulaRecord rec = (FormulaRecord)Record;
            Ptg[] ptgs = rec.Tokens();
            int index = 0;
            int count = ptgs.Length;

            while (index < count)
            {
                Ptg ptg = ptgs[index];
                if (ptg is NameReferencePtg)
                {
                    NameReferencePtg traceToken = ptg as NameReferencePtg;
                    rec.IsVolatile = true;
                    // An external token is rewritten only when its Identifier equals the sender's
                    // WorkbookIndex, so equal indexes in other external workbooks stay unchanged.
                    if (traceToken.Identifier == sender.WorkbookIndex && e.OldIndex == traceToken.NameIndex - 1)
                        traceToken.NameIndex = (ushort)(e.NewIndex + 1);
                }

                index++;
            }
        }
        #endregion

        #region Functions

        #region Public
        /// <summary>
        /// Only a single cell can become the active cell. A multi-cell range returns null and
        /// changes nothing.
        /// </summary>
        public IXLSRange Activate()
        {
            ValidateState();
            if (IsSingleCell)
            {
                worksheet.SetActiveCell(this);

                return this;
            }
            else
            {
               
                return null;
              
            }
        }

        /// <summary>
        /// The result of Activate() is ignored, so this overload returns this even for a multi-cell
        /// range. When scroll is set and this is not a CellRange, the cast yields null for
        /// TopLeftCell.
        /// </summary>
        public virtual IXLSRange Activate(bool scroll)
        {
            Activate();
            
            if (scroll)
                worksheet.TopLeftCell = this as CellRange;

            worksheet.Activate();
            return this;
        }

        /// <summary>
        /// Grouping and ungrouping share ToggleGroup: true groups with the requested collapse
        /// state, and Ungroup passes false, false.
        /// </summary>
        protected internal IXLSRange Group(GroupByType groupBy, bool bCollapsed)
        {
          
            ValidateState();
           
            return ToggleGroup(groupBy, true, bCollapsed);
        }

        protected internal IXLSRange Group(GroupByType groupBy)
        {
          
            ValidateState();
          
            return Group(groupBy, false);
        }
        public CellRange GroupByColumns(bool isCollapsed)
        {
         
            ValidateState();
           
            // The "as" cast returns null if the grouped result is not a CellRange.
            return Group(GroupByType.ByColumns, isCollapsed) as CellRange;
        }

        public CellRange GroupByRows(bool isCollapsed)
        {
            
            ValidateState();
           
            return Group(GroupByType.ByRows, isCollapsed) as CellRange;
        }

        public CellRange UngroupByColumns()
        {
          
            return Ungroup(GroupByType.ByColumns) as CellRange;
        }

        public CellRange UngroupByRows()
        {
          
            return Ungroup(GroupByType.ByRows) as CellRange;
        }

        public void Merge()
        {
         
           
            Merge(false);
        }

        public void Merge(bool clearCells)
        {
            ValidateState();

            // Merging a single cell is a no-op.
            if (IsSingleCell)
                return;

            // MergeRange is called on the worksheet's merge collection before any clearing, with
            // MergeOperationType.Delete.
            worksheet.MergeCells.MergeRange(this, MergeOperationType.Delete);

            if (clearCells)
            {
                worksheet.ClearMergedCells(this);
            }

            // While the workbook is not loaded, a merge confined to one row autofits that row over
            // the columns from Column to LastColumn. Multi-row merges are not autofitted.
            if (!m_book.IsLoaded)
            {
                int cellIndex = Column;
                int rowIndex = Row;
                int lastRow = LastRow;

                if (rowIndex == lastRow)
                    worksheet.AutofitRow(rowIndex, cellIndex, LastColumn, true);
            }
        }

        protected internal IXLSRange Ungroup(GroupByType groupBy)
        {
            ValidateState();
         
            return ToggleGroup(groupBy, false, false);
        }

        public void UnMerge()
        {
            ValidateState();
            // Range coordinates are 1-based and the rectangle is 0-based. For example, B2:D4 gives
            // left 1, top 1, right 3, bottom 3.
            Rectangle area = Rectangle.FromLTRB(FirstColumn - 1, FirstRow - 1, LastColumn - 1, LastRow - 1);
            worksheet.MergeCells.ExcludeRectangle(area);
        }

        public void FreezePanes()
        {
            ValidateState();
            // Freezing needs a single anchor cell. A larger range returns silently.
            if (!IsSingleCell)
            {

                return;
            }

            worksheet.ApplyFreeze(this);
        }

        public void ClearContents()
        {
            
            
            ValidateState();
            
            Clear(false);
        }

        protected internal void Clear(bool isClearFormat)
        {
            ValidateState();

            // One CellAccessor is reused for the whole range and repositioned with ResetRowColumn
            // for each cell, row by row, instead of being created per cell.
            if (!IsSingleCell)
            {
                CellAccessor temp = new CellAccessor(Application, worksheet);

                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        temp.ResetRowColumn(row, column);
                        temp.SetBlankRecord();
                    }
                }
            }
            else
            {
                SetBlankRecord();
            }

            // Only when formats are cleared is the style name replaced. Clearing contents keeps
            // cell styles.
            if (isClearFormat)
                CellStyleName = RecordTableEnumerator.b("",17);
        }

        public void ClearAll()
        {
             
            
            ValidateState();
            
            
            // For a multi-cell range each cell's own ClearAll does the work. The method then
            // returns, so the comment-removal step below applies only to a single cell.
            if (!IsSingleCell)
            {
                CellAccessor temp = new CellAccessor(Application, worksheet);

                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        temp.ResetRowColumn(row, column);
                        temp.ClearAll();
                    }
                }
                return;
            }

            Clear(true);
            XlsCommentsCollection comments = worksheet.InnerComments;
            ICommentShape comment = comments[FirstRow, FirstColumn];
            if (comment != null)
            {
                comments.Remove(comment);
            }
        }

        protected internal void Clear(MoveDirectionType direction)
        {
            
            
            ValidateState();
           

            ClearAndMove(direction, CopyRangeOptions.None);
        }
        internal void ClearAndMove(MoveDirectionType direction, CopyRangeOptions options)
        {
            
            
            ValidateState();
            
            
            // Up and Left clear the range and then call CopyRangeBelow or CopyRangeRight
            // respectively. Direction values not listed here do nothing, not even the clear.
            switch (direction)
            {
                case MoveDirectionType.Up:
                    Clear(true);

                    CopyRangeBelow(options);
                    break;

                case MoveDirectionType.Left:
                    Clear(true);

                    CopyRangeRight(options);

                    break;
                case MoveDirectionType.None:
                    Clear(true);
                    break;
            }
        }
        /// <summary>
        /// isUpdateByFunctionAlone controls whether the style name is reset. Without it,
        /// ClearFormat does nothing.
        /// </summary>
        internal void ApplyClearOptions(ExcelClearOptions clearTypeopt, bool isUpdateByFunctionAlone)
        {   
            
            
            ValidateState();
            switch (clearTypeopt)
            {
                case ExcelClearOptions.ClearFormat:
                    {
                        if (isUpdateByFunctionAlone)
                            CellStyleName = RecordTableEnumerator.b("",3);
                    }
                    break;
                case ExcelClearOptions.ClearContent:
                    {
                        List<CellRange> cells = CellsList;

                        int index = 0;
                        int count = cells.Count;
                        while (index < count)
                        {
                            cells[index].Value = null;
                            ++index;
                        }
                    }
                    break;
                case ExcelClearOptions.ClearComment:
                    {
                        // RemoveCellComment acts only on single cells, so comments are removed by
                        // walking CellsList.
                        List<CellRange> cells = CellsList;

                        int index = 0;
                        int count = cells.Count;
                        while (index < count)
                        {
                            cells[index].RemoveCellComment();
                            ++index;
                        }
                    }
                    break;
                case ExcelClearOptions.ClearConditionalFormats:
                  {
                      List<CellRange> cells = CellsList;

                      int index = 0;
                      int count = cells.Count;
                      while (index < count)
                      {
                          var cell = cells[index];
                          cell.ClearConditionalFormats();
                          ++index;
                      }
                  }
                    break;
                // Every option not matched above, including ClearAll, nulls each cell's value,
                // removes each cell's comment, and resets the style when requested.
                default:
                    {
                        List<CellRange> cells = CellsList;

                        int index = 0;
                        int count = cells.Count;
                        while (index < count)
                        {
                            CellRange cr = cells[index];
                            cr.Value = null;
                            cr.RemoveCellComment();
                            index++;
                        }

                        if (isUpdateByFunctionAlone)
                            CellStyleName = RecordTableEnumerator.b("",3);
                    }
                    break;
            }
        }

        public void Clear(ExcelClearOptions option)
        {
            // Only these four options are passed on, each with the style update enabled. Any other
            // value, such as ClearConditionalFormats, does nothing here.
            switch (option)
            {
                case ExcelClearOptions.ClearAll:
                    ApplyClearOptions(option, true);
                    break;
                case ExcelClearOptions.ClearComment:
                    ApplyClearOptions(option, true);
                    break;
                case ExcelClearOptions.ClearContent:
                    ApplyClearOptions(option, true);
                    break;
                case ExcelClearOptions.ClearFormat:
                    ApplyClearOptions(option, true);
                    break;
            }           
        }

        internal void RemoveCellComment()
        {   
            // Multi-cell ranges fall through without removing anything. Callers that need per-cell
            // removal iterate CellsList.
            if (IsSingleCell)
            {
              var comments = worksheet.InnerComments;
              var comment = comments[FirstRow, FirstColumn];
              if (comment != null)
              {
                  comments.Remove(comment);
              }
              return;
            }   
        }
        #region Move

        /// <param name="destination">New range to copy data into</param>
        protected internal void MoveTo(IXLSRange destination)
        {
           
            
            ValidateState();
           

            // Moving is a copy with CopyRangeOptions.All. Whatever CopyWithOptions does with the
            // source cells determines what remains behind.
            CopyWithOptions(destination, CopyRangeOptions.All);
        }

        #endregion
        #endregion
        #endregion
    }
}
