/*
 * Presents one rectangular block of cells as a single range that spans every worksheet in a
 * worksheet collection. Only the four bounds and the collection are stored, and each operation
 * asks each sheet for its own range with the same bounds through WorksheetRangeAt, then forwards
 * to it. Getters read sheet 0 first and compare each later sheet against it. They return the
 * shared value, or a fixed fallback when the sheets differ or there are none. Setters and actions
 * walk the sheets in index order. Style, rich text and end-cell objects are created lazily with
 * this range as parent and reused, while members with no combined form throw NotSupportedException
 * or NotImplementedException.
 */
using System.Collections;

using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class MultiSheetRange : MellaRio.Core.Spreadsheet.XlsObject, MellaRio.Core.IXLSRange
{
    #region Fields

    /// <summary>
    /// Bounds of the block, shared by every sheet: TopRow and LeftColumn give the first cell,
    /// BottomRow and RightColumn the last. In this class they are set only by the constructors,
    /// because the LastRow and LastColumn setters discard their value. That keeps the lazily cached
    /// end cell and style consistent with the bounds.
    /// </summary>
    protected int TopRow;
    protected int LeftColumn;
    protected int BottomRow;
    protected int RightColumn;


    /// <summary>
    /// The collection whose sheets this range spans, set by FindParentSheets during construction.
    /// Every per-sheet call indexes into it, and its Count decides how many sheets each loop
    /// touches.
    /// </summary>
    private XlsWorksheetCollection m_parentSheets;
    /// <summary>
    /// Created on the first RichText read and returned on every later read.
    /// </summary>
    private CellRichText m_RichTextString;

    /// <summary>
    /// Single-cell range at BottomRow and RightColumn, built on the first EndCell read. The bounds
    /// do not change after construction, so the cached object keeps pointing at the right corner.
    /// </summary>
    private MultiSheetRange _cashedEndCell;
    /// <summary>
    /// Created on the first Style read. Borders reads through the same object.
    /// </summary>
    protected CellStyle12 CellStyleCache;

    #endregion

    #region ctor
    /// <summary>
    /// Every other constructor chains to this one. After the base call stores the context and
    /// parent, it locates the owning worksheet collection, so construction fails before any bounds
    /// are set if no collection is found.
    /// </summary>
    internal MultiSheetRange(IApplicationContext book, object parent) :base(book, parent)
    {
        FindParentSheets();
    }

    /// <summary>
    /// Single-cell form that passes the same row and column as both corners; row 4, column 2 gives
    /// the bounds 4,2 to 4,2.
    /// </summary>
    internal MultiSheetRange(IApplicationContext book, object parent, int row, int column)
        : this(book, parent, row, column, row, column)
    {
    }

    /// <summary>
    /// Stores the corners exactly as given. Nothing checks that the first row or column is not past
    /// the last.
    /// </summary>
    internal MultiSheetRange(IApplicationContext book, object parent, int firstRow, int firstCol, int lastRow, int lastCol)
        : this(book, parent)
    {
        this.TopRow = firstRow;
        this.LeftColumn = firstCol;
        this.BottomRow = lastRow;
        this.RightColumn = lastCol;
    }


    /// <summary>
    /// Reads the address in A1 form by passing false for isR1C1.
    /// </summary>
    internal MultiSheetRange(IApplicationContext book, object parent, string address )
        : this(book, parent, address, false)
    {
    }


    /// <summary>
    /// Parsing is delegated to the first sheet, and the parent is cast straight to
    /// XlsWorksheetCollection, so it must be that collection itself. Only the four bounds of the
    /// range that the sheet's AllocatedRange returns for the address are kept.
    /// </summary>
    public MultiSheetRange(IApplicationContext book, object parent, string address, bool isR1C1)
        : this(book, parent)
    {
        // This local is separate from the field of the same name. The field was already filled by
        // FindParentSheets through the chained constructor.
        XlsWorksheetCollection m_parentSheets = (XlsWorksheetCollection)parent;

        // With no sheets there is nothing to parse the address against, so construction stops with
        // NotSupportedException.
        if (m_parentSheets.IsEmpty)
        {
            throw new System.NotSupportedException(
                RecordTableEnumerator.b("杣乷㑥豯蹘", 8));
        }

        // The parsed range object is used only to read its Row, Column, LastRow and LastColumn; it
        // is not stored.
        MellaRio.Core.IXLSRange range = m_parentSheets[0].AllocatedRange[address, isR1C1];

        this.TopRow = range.Row;
        this.LeftColumn = range.Column;
        this.BottomRow = range.LastRow;
        this.RightColumn = range.LastColumn;
    }


    /// <summary>
    /// Asks FindParent for an XlsWorksheetCollection. Every later per-sheet call depends on the
    /// result, so a null is turned into ArgumentOutOfRangeException here rather than surfacing
    /// later as a NullReferenceException in some getter.
    /// </summary>
    private void FindParentSheets()
	{
        this.m_parentSheets = FindParent(typeof(XlsWorksheetCollection)) as XlsWorksheetCollection;
        if (this.m_parentSheets == null)
        {
            throw new System.ArgumentOutOfRangeException(
				RecordTableEnumerator.b("㒟Įȱ䘳̵ज", 15), RecordTableEnumerator.b("ਟŮȱ䘳̵ज", 15));
        }
    }

    /// <summary>
    /// Returns the range with this object's bounds on the sheet at index, fetched from that sheet's
    /// AllocatedRange on every call. Nothing is cached, so each getter or setter makes one lookup
    /// per sheet, and a property read on three sheets makes three lookups.
    /// </summary>
    private MellaRio.Core.IXLSRange TryGetSheetRange(int index)
    {
        MellaRio.Core.IWorksheet sheet = m_parentSheets[index];
        return sheet.AllocatedRange[TopRow, LeftColumn, BottomRow, RightColumn];
    }


    /// <summary>
    /// Number of sheets the range spans, the same Count that bounds every per-sheet loop in this
    /// class.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int WorksheetCount()
    {
        return m_parentSheets.Count;
    }

    /// <summary>
    /// Exposes the per-sheet range. Index 0 is the sheet whose value each getter takes as its
    /// reference.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public MellaRio.Core.IXLSRange WorksheetRangeAt(int index)
    {
        return TryGetSheetRange(index);
    }

    /// <summary>
    /// Workbook of the sheet collection. The BorderAround and BorderInside overloads that take a
    /// System.Drawing.Color use it to map that color to a palette entry.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public MellaRio.Core.Spreadsheet.XlsWorkbook ParentWorkbook()
    {
        return m_parentSheets.GetWorkbook();
    }

    #endregion


    /// <summary>
    /// Always throws NotSupportedException; RangeAddressLocal gives the address built from the
    /// bounds alone.
    /// </summary>
    string MellaRio.Core.IXLSRange.RangeAddress
	{
		get	
		{
			throw new System.NotSupportedException();
		}
	}


    /// <summary>
    /// Collapses the group on each sheet in index order. Each per-sheet range is converted with as,
    /// so one that is not an XlsRange becomes null and the call throws NullReferenceException.
    /// </summary>
    public void CollapseGroup(MellaRio.GroupByType type)
    {
		for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
		{
            ((this.WorksheetRangeAt(a) as MellaRio.Core.Spreadsheet.XlsRange)).CollapseGroup(type);
        }
    }

    /// <summary>
    /// Same walk as CollapseGroup, expanding the group on each sheet in turn.
    /// </summary>
    public void ExpandGroup(MellaRio.GroupByType type)
    {
		for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
		{
            ((this.WorksheetRangeAt(a) as MellaRio.Core.Spreadsheet.XlsRange)).ExpandGroup(type);
        }
    }

    /// <summary>
    /// Same walk as ExpandGroup(type), passing Flag unchanged to each sheet.
    /// </summary>
    public void ExpandGroup(MellaRio.GroupByType type, MellaRio.ExpandCollapseFlags Flag)
    {
		for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
		{
			((this.WorksheetRangeAt(a) as MellaRio.Core.Spreadsheet.XlsRange)).ExpandGroup(type, Flag);
        }
    }




	/// <summary>
	/// Built purely from the stored bounds with no sheet consulted, so it also works when the
	/// collection is empty.
	/// </summary>
	string MellaRio.Core.IXLSRange.RangeAddressLocal
	{
		get
		{
            return MellaRio.Core.Spreadsheet.CellKeyHelper.GetAddressLocal(TopRow, LeftColumn, BottomRow, RightColumn);
		}

	
	}


	/// <summary>
	/// Always throws NotSupportedException.
	/// </summary>
	string MellaRio.Core.IXLSRange.RangeGlobalAddress
	{
		get
		{
            throw new System.NotSupportedException();
		}


	}


	/// <summary>
	/// Always throws NotSupportedException; RangeR1C1AddressLocal is the bounds-only form.
	/// </summary>
	string MellaRio.Core.IXLSRange.RangeR1C1Address
	{
		get
		{	
			throw new System.NotSupportedException();
		}	

	}


	/// <summary>
	/// Same call as RangeAddressLocal, except for the extra true argument to
	/// CellKeyHelper.GetAddressLocal.
	/// </summary>
	string MellaRio.Core.IXLSRange.RangeR1C1AddressLocal
	{
		get 
		{
            return MellaRio.Core.Spreadsheet.CellKeyHelper.GetAddressLocal(TopRow, LeftColumn, BottomRow, RightColumn, true);
		}
	}


	/// <summary>
	/// Returns the shared value only when every sheet agrees; a disagreement or an empty collection
	/// gives false. For booleans this amounts to an AND over the sheets, so false means all false,
	/// mixed or empty. For example, sheets reading true, true, false return false as soon as the
	/// third sheet is read.
	/// </summary>
	bool MellaRio.Core.IXLSRange.BooleanValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).BooleanValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).BooleanValue;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

		// Writes the value to each sheet in index order. If one sheet throws, the sheets before it
		// keep the new value.
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).BooleanValue = value;
			}
		}
	}




	/// <summary>
	/// Borders come from the shared style object returned by Style, not from any one sheet's range.
	/// </summary>
	MellaRio.Core.IBorders MellaRio.Core.IXLSRange.Borders
	{
		get
		{
			return ((MellaRio.Core.IXLSRange)this).Style.Borders;
		}

	
	}


	MellaRio.CellRange[] MellaRio.Core.IXLSRange.Cells
	{
		get
		{
			throw new System.NotImplementedException();
		}


	}


	/// <summary>
	/// First column of the block, read from the stored bounds without touching any sheet.
	/// </summary>
	int MellaRio.Core.IXLSRange.Column
	{
		get 
		{
            return this.LeftColumn; 
		}

	}



	/// <summary>
	/// int.MinValue marks levels that differ between sheets, or an empty collection. A real level
	/// comes back only when every sheet reports the same one.
	/// </summary>
	int MellaRio.Core.IXLSRange.ColumnGroupLevel
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				int num = this.WorksheetRangeAt(0).ColumnGroupLevel;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(num != this.WorksheetRangeAt(a).ColumnGroupLevel)
					{
						return int.MinValue;
					}
				}
				return num;
			}
			return int.MinValue;
		}

	}


	/// <summary>
	/// Widths are compared exactly with !=, so 8.43 on one sheet and 8.4300001 on another count as
	/// different and give double.MinValue. No sheets also gives double.MinValue.
	/// </summary>
	double MellaRio.Core.IXLSRange.ColumnWidth
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				double result = this.WorksheetRangeAt(0).ColumnWidth;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					double value = this.WorksheetRangeAt(a).ColumnWidth;
					if(result != value)
					{
						return double.MinValue;
					}
				}
				return result;
			}
			return double.MinValue;
		}

		// Gives every sheet the same width, in index order.
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).ColumnWidth = value;
			}
		}
	}


	/// <summary>
	/// Cell count is not implemented and always throws.
	/// </summary>
	int MellaRio.Core.IXLSRange.Count
	{
		get 
		{
			throw new System.NotImplementedException(); 
		}

	}


	/// <summary>
	/// DateTime.MinValue doubles as the mixed-or-empty marker, so sheets that truly hold that value
	/// cannot be told apart from sheets that disagree.
	/// </summary>
	System.DateTime MellaRio.Core.IXLSRange.DateTimeValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				System.DateTime result = this.WorksheetRangeAt(0).DateTimeValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					System.DateTime value = this.WorksheetRangeAt(a).DateTimeValue;
					if(result != value)
					{
						return System.DateTime.MinValue;
					}
				}
				return result;
			}
			return System.DateTime.MinValue;
		}

		// Writes the same date to each sheet in turn; a throw part-way leaves the earlier sheets
		// changed.
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).DateTimeValue = value;
			}
		}

	}


	/// <summary>
	/// Read-only. Strings are compared by content with the string != operator, and null stands for
	/// mixed text or no sheets.
	/// </summary>
	string MellaRio.Core.IXLSRange.NumberText
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).NumberText;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).NumberText;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}


	}




	/// <summary>
	/// The first access builds a one-cell MultiSheetRange at the bottom-right corner, with this
	/// range as its parent. For bounds 2,1 to 10,5 that is row 10, column 5 on every sheet, and
	/// later reads return the same object.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.EndCell
	{
		get 
		{
			if (this._cashedEndCell == null)
			{
				this._cashedEndCell = new MultiSheetRange(this.ReservedHandle, this, this.BottomRow, this.RightColumn);
			}

            return _cashedEndCell;
		}
	}


	/// <summary>
	/// Whole-column expansion is not implemented and always throws.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.EntireColumn
	{
		get 
		{
			throw new System.NotImplementedException(); 
		}

	}


	/// <summary>
	/// Whole-row expansion is not implemented and always throws.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.EntireRow
	{
		get 
		{
			throw new System.NotImplementedException(); 
		}

	}


	/// <summary>
	/// null is the mixed-or-empty result. Sheets that all read null also give null, so null alone
	/// does not show which case occurred.
	/// </summary>
	string MellaRio.Core.IXLSRange.ErrorValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).ErrorValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).ErrorValue;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).ErrorValue = value;
			}
		}
	}


	/// <summary>
	/// Formula text must match exactly, character for character, on every sheet to be returned;
	/// otherwise the result is null.
	/// </summary>
	string MellaRio.Core.IXLSRange.Formula
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).Formula;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).Formula;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		// Writes the identical formula text to each sheet in index order.
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).Formula = value;
			}
		}
	}


	/// <summary>
	/// Same agreement rule as Formula, applied to the R1C1 text each sheet returns.
	/// </summary>
	string MellaRio.Core.IXLSRange.FormulaR1C1
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).FormulaR1C1;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).FormulaR1C1;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaR1C1 = value;
			}
		}
	}


	/// <summary>
	/// Array formula text is returned only when all sheets report the same string.
	/// </summary>
	string MellaRio.Core.IXLSRange.FormulaArray
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).FormulaArray;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).FormulaArray;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaArray = value;
			}
		}
	}


	/// <summary>
	/// R1C1 form of FormulaArray, with null for mismatch or no sheets.
	/// </summary>
	string MellaRio.Core.IXLSRange.FormulaArrayR1C1
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).FormulaArrayR1C1;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).FormulaArrayR1C1;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaArrayR1C1 = value;
			}
		}
	}




	/// <summary>
	/// Same agreement rule as BooleanValue: true only when every sheet hides formulas, and false
	/// otherwise.
	/// </summary>
	bool MellaRio.Core.IXLSRange.IsFormulaHidden
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool val = this.WorksheetRangeAt(0).IsFormulaHidden;

				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).IsFormulaHidden;

					if(val != value)
					{
						return false;
					}
				}

				return val;
			}
			return false;
		}



		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).IsFormulaHidden = value;
			}
		}
	}


	/// <summary>
	/// DateTime.MinValue covers both differing formula dates and an empty collection.
	/// </summary>
	System.DateTime MellaRio.Core.IXLSRange.FormulaDateTime
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				System.DateTime result = this.WorksheetRangeAt(0).FormulaDateTime;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					System.DateTime value = this.WorksheetRangeAt(a).FormulaDateTime;
					if(result != value)
					{
						return System.DateTime.MinValue;
					}
				}
				return result;
			}
			return System.DateTime.MinValue;
		}

		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaDateTime = value;
			}
		}

	}


	/// <summary>
	/// Uses break instead of an early return, with the same outcome: result is reset to false once
	/// a sheet differs. Read-only, with no setter.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasDataValidation
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasDataValidation;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasDataValidation;
					if(result != value)
					{
						result = false;
						break;
					}
				}
				return result;
			}
			return false;
		}


	}


	/// <summary>
	/// True only when every sheet reports a boolean. A mix of true and false yields false, the same
	/// as none.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasBoolean
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasBoolean;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasBoolean;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// The per-sheet value is read inside the comparison, and the first mismatch returns false.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasDateTime
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasDateTime;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(result != this.WorksheetRangeAt(a).HasDateTime)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet's formula has a boolean result.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasFormulaBoolValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasFormulaBoolValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasFormulaBoolValue;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet's formula has an error result.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasFormulaErrorValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasFormulaErrorValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasFormulaErrorValue;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet's formula has a date result.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasFormulaDateTime
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasFormulaDateTime;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasFormulaDateTime;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet's formula has a number result.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasFormulaNumberValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasFormulaNumberValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasFormulaNumberValue;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet's formula has a string result.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasFormulaStringValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasFormulaStringValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasFormulaStringValue;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when the block holds a formula on every sheet; an empty collection gives false.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasFormula
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasFormula;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasFormula;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet reports an array formula.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasFormulaArray
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasFormulaArray;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasFormulaArray;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet reports a number.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasNumber
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasNumber;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasNumber;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet reports rich text.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasRichText
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasRichText;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasRichText;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet reports a string.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasString
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasString;

				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasString;

					if(result != value)
					{
						return false;
					}
				}

				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// True only when every sheet reports a style.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasStyle
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasStyle;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasStyle;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}


	/// <summary>
	/// Always throws NotImplementedException with a message string.
	/// </summary>
	MellaRio.Core.IHyperLinks MellaRio.Core.IXLSRange.Hyperlinks
	{
		get
		{
			throw new System.NotImplementedException(
				RecordTableEnumerator.b("પŷȱ䘳̵ޥ", 11));
		}

	
	}


	/// <summary>
	/// General is returned both for mixed alignments and for an empty collection, so it cannot be
	/// told apart from sheets that are all General.
	/// </summary>
	MellaRio.HorizontalAlignType MellaRio.Core.IXLSRange.HorizontalAlignment
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				MellaRio.HorizontalAlignType result = this.WorksheetRangeAt(0).HorizontalAlignment;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					MellaRio.HorizontalAlignType value = this.WorksheetRangeAt(a).HorizontalAlignment;
					if(result != value)
					{
						return MellaRio.HorizontalAlignType.General;
					}
				}
				return result;
			}
			return MellaRio.HorizontalAlignType.General;
		}
		
		// Applies the alignment to each sheet, in index order.
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).HorizontalAlignment = value;
			}
		}
	}


	/// <summary>
	/// int.MinValue stands for differing indents or no sheets; a matching level such as 2 on every
	/// sheet returns 2.
	/// </summary>
	int MellaRio.Core.IXLSRange.IndentLevel
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				int result = this.WorksheetRangeAt(0).IndentLevel;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					int value = this.WorksheetRangeAt(a).IndentLevel;
					if(result != value)
					{
						return int.MinValue;
					}
				}
				return result;
			}
			return int.MinValue;
		}

		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).IndentLevel = value;
			}
		}

	}


	/// <summary>
	/// True only when the block is blank on every sheet. One non-blank sheet makes it false.
	/// </summary>
	bool MellaRio.Core.IXLSRange.IsBlank
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).IsBlank;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).IsBlank;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}

	}

	/// <summary>
	/// True only when every sheet reports an error.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasError
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).HasError;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasError;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}
	}

	/// <summary>
	/// True only when every sheet is grouped by column.
	/// </summary>
	bool MellaRio.Core.IXLSRange.IsGroupedByColumn
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool flag = this.WorksheetRangeAt(0).IsGroupedByColumn;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(flag != this.WorksheetRangeAt(a).IsGroupedByColumn)
					{
						return false;
					}
				}
				return flag;
			}
			return false;
		}
	}

	/// <summary>
	/// True only when every sheet is grouped by row.
	/// </summary>
	bool MellaRio.Core.IXLSRange.IsGroupedByRow
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool flag = this.WorksheetRangeAt(0).IsGroupedByRow;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(flag != this.WorksheetRangeAt(a).IsGroupedByRow)
					{
						return false;
					}
				}
				return flag;
			}
			return false;
		}
	}



	/// <summary>
	/// True only when every per-sheet range reports itself initialized.
	/// </summary>
	bool MellaRio.Core.IXLSRange.IsInitialized
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).IsInitialized;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(result != this.WorksheetRangeAt(a).IsInitialized)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}
	}


	/// <summary>
	/// The getter returns RightColumn. The setter accepts and discards the value, so the bounds
	/// cannot be moved through this property.
	/// </summary>
	int MellaRio.Core.IXLSRange.LastColumn
	{
		get { return this.RightColumn; }
		set { }
	}


	/// <summary>
	/// Returns BottomRow; as with LastColumn, the assigned value is dropped.
	/// </summary>
	int MellaRio.Core.IXLSRange.LastRow
	{
		get { return this.BottomRow; }
		set { }
	}


	/// <summary>
	/// double.MinValue marks mixed or empty. 5 and 5.0 on two sheets match because both are the
	/// same double, while 5 and 6 do not.
	/// </summary>
	double MellaRio.Core.IXLSRange.NumberValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				double result = this.WorksheetRangeAt(0).NumberValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					double value = this.WorksheetRangeAt(a).NumberValue;
					if(result != value)
					{
						return double.MinValue;
					}
				}
				return result;
			}
			return double.MinValue;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).NumberValue = value;
			}
		}
	}


	/// <summary>
	/// Same comparison as the other getters, written as a while loop; the a++ inside the call moves
	/// to the next sheet after reading the current one.
	/// </summary>
	string MellaRio.Core.IXLSRange.NumberFormat
	{
		get
		{
			int a;
			int b;

			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).NumberFormat;
				a = 1;
				b = m_parentSheets.Count ;

				while(a < b)
				{
					string value = this.WorksheetRangeAt(a++).NumberFormat;
					if(result != value)
					{
                        return null;
					}
				}

				return result;
			}

            return null;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).NumberFormat = value;
			}
		}
	}


	/// <summary>
	/// First row of the block, read from the stored bounds.
	/// </summary>
	int MellaRio.Core.IXLSRange.Row
	{
		get { return this.TopRow; }
	}


	/// <summary>
	/// int.MinValue marks differing row outline levels or no sheets.
	/// </summary>
	int MellaRio.Core.IXLSRange.RowGroupLevel
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				int result = this.WorksheetRangeAt(0).RowGroupLevel;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(result != this.WorksheetRangeAt(a).RowGroupLevel)
					{
						return int.MinValue;
					}
				}
				return result;
			}
			return int.MinValue;
		}

	}


	/// <summary>
	/// Heights are compared exactly, and double.MinValue marks mixed heights or no sheets.
	/// </summary>
	double MellaRio.Core.IXLSRange.RowHeight
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				double result = this.WorksheetRangeAt(0).RowHeight;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					double value = this.WorksheetRangeAt(a).RowHeight;
					if(result != value)
					{
						return double.MinValue;
					}
				}
				return result;
			}
			return double.MinValue;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).RowHeight = value;
			}
		}
	}
	
	
	/// <summary>
	/// Per-row splitting is not implemented and always throws.
	/// </summary>
	MellaRio.Core.IXLSRange[] MellaRio.Core.IXLSRange.Rows
	{
		get 
		{
			throw new System.NotImplementedException(); 
		}

	}


	/// <summary>
	/// Per-column splitting is not implemented and always throws.
	/// </summary>
	MellaRio.Core.IXLSRange[] MellaRio.Core.IXLSRange.Columns
	{
		get 
		{
			throw new System.NotImplementedException(); 
		}
	}


	/// <summary>
	/// Creates one CellStyle12 on the first read, with this range as parent, and reuses it
	/// afterwards. Assigning a whole style throws NotImplementedException.
	/// </summary>
	MellaRio.Core.IStyle MellaRio.Core.IXLSRange.Style
	{
		get
		{
			if (CellStyleCache == null)
			{
				CellStyleCache = new CellStyle12(this.ReservedHandle, this);
			}

            return CellStyleCache;
		}
		
		set
		{
			throw new System.NotImplementedException();
		}
	}



	/// <summary>
	/// Like HasDataValidation, it clears result and breaks on the first differing name. A null
	/// result means mixed names or no sheets.
	/// </summary>
	string MellaRio.Core.IXLSRange.CellStyleName
	{
		get
		{
            if (!m_parentSheets.IsEmpty)
            {
                string result = this.WorksheetRangeAt(0).CellStyleName;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).CellStyleName;
					if(result != value)
					{
						result = null;
						break;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).CellStyleName = value;
			}
		}
	}



	/// <summary>
	/// Displayed text is returned only when it matches on every sheet; otherwise null.
	/// </summary>
	string MellaRio.Core.IXLSRange.Text
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).Text;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).Text;

					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).Text = value;
			}
		}
	}


	/// <summary>
	/// TimeSpan.MinValue covers both mixed durations and an empty collection.
	/// </summary>
	System.TimeSpan MellaRio.Core.IXLSRange.TimeSpanValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				System.TimeSpan result = this.WorksheetRangeAt(0).TimeSpanValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					System.TimeSpan value = this.WorksheetRangeAt(a).TimeSpanValue;
					if(result != value)
					{
						return System.TimeSpan.MinValue;
					}
				}
				return result;
			}
			return System.TimeSpan.MinValue;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).TimeSpanValue = value;
			}
		}

	}


	/// <summary>
	/// Compares string content, reading each later sheet inside the comparison. null covers
	/// mismatch and no sheets.
	/// </summary>
	string MellaRio.Core.IXLSRange.Value
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).Value;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(result != this.WorksheetRangeAt(a).Value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}

		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).Value = value;
			}
		}
	}


	/// <summary>
	/// Builds an address from the column name returned by Bounds.ToColumnName for Column, followed
	/// by Row, so a name C and row 5 give C5. Only that first cell is resolved by the parent's
	/// formula engine. The result is null when Parent is not an IWorksheet or has no FormulaEngine.
	/// </summary>
	string MellaRio.Core.IXLSRange.EnvalutedValue
	{
		get
		{
			string _result;
			int index;

			if (Parent is MellaRio.Core.IWorksheet && ((MellaRio.Core.IWorksheet)Parent).FormulaEngine != null)
			{
				string columnName = Bounds.ToColumnName(((MellaRio.Core.IXLSRange)this).Column);
				index = ((MellaRio.Core.IXLSRange)this).Row;
				_result = columnName + index.ToString();
				return ((MellaRio.Core.IWorksheet)Parent).FormulaEngine.Calculator.ResolveFormula(_result);
			}
			return null;
		}
	}

	/// <summary>
	/// The values read from the sheets are compared with the object != operator. null marks a
	/// mismatch or no sheets.
	/// </summary>
	object MellaRio.Core.IXLSRange.Value2
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				object result = this.WorksheetRangeAt(0).Value2;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					object value = this.WorksheetRangeAt(a).Value2;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}

		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).Value2 = value;
			}
		}

	}



	/// <summary>
	/// Top is the fallback for mixed alignments or no sheets, so it cannot be told apart from
	/// sheets that are all Top.
	/// </summary>
	MellaRio.VerticalAlignType MellaRio.Core.IXLSRange.VerticalAlignment
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				MellaRio.VerticalAlignType result = this.WorksheetRangeAt(0).VerticalAlignment;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(result != this.WorksheetRangeAt(a).VerticalAlignment)
					{
						return MellaRio.VerticalAlignType.Top;
					}
				}
				return result;
			}
			return MellaRio.VerticalAlignType.Top;
		}

		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).VerticalAlignment = value;
			}
		}
	}




	/// <summary>
	/// Hands back the sheet collection itself as the worksheet, so callers reach all spanned sheets
	/// through the IWorksheet interface.
	/// </summary>
	MellaRio.Core.IWorksheet MellaRio.Core.IXLSRange.Worksheet
	{
		get 
		{
			return m_parentSheets; 
		}

	}


	/// <summary>
	/// The coordinates are taken as given, not offset from this range's corner, and the new range
	/// spans the same sheet collection. Assigning a range here throws NotSupportedException.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[int row, int column]
	{
		get 
		{
			return new MultiSheetRange(this.ReservedHandle, m_parentSheets, row,
								column, row, column); 
		}

		set
		{
			throw new System.NotSupportedException();
		}

	}


	/// <summary>
	/// Builds a new range over the same sheets with the four corners as given, again not relative
	/// to this range.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[int row, int column, int lastRow, int lastColumn]
	{
		get
		{
			return new MultiSheetRange(this.ReservedHandle, m_parentSheets, row, column, lastRow, lastColumn);
		}
	}


	/// <summary>
	/// Reads the address in A1 form by passing false to the two-argument indexer.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[string address]
	{
		get
		{
			return ((MellaRio.Core.IXLSRange)this)[address, false];
		}

	}


	/// <summary>
	/// Builds a new range through the address constructor, which parses the address on the first
	/// sheet. ReservedHandle is cast to ExcelObjectFactory, and that cast must succeed.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[string address, bool isR1C1]
	{
		get 
		{
			return new MultiSheetRange((ExcelObjectFactory)ReservedHandle, m_parentSheets, address, isR1C1);
		}
	}


	/// <summary>
	/// Conditional formats are not implemented and always throw.
	/// </summary>
	MellaRio.ConditionalFormats MellaRio.Core.IXLSRange.ConditionalFormats
	{
		get 
		{
			throw new System.NotImplementedException(); 
		}

	}


	/// <summary>
	/// Always returns null; no sheet's validation is read.
	/// </summary>
	MellaRio.Validation MellaRio.Core.IXLSRange.DataValidation
	{
		get
		{
			return null;
		}

	}


	/// <summary>
	/// The cached string result of the formula is returned only when all sheets agree; otherwise
	/// null.
	/// </summary>
	string MellaRio.Core.IXLSRange.FormulaStringValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).FormulaStringValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).FormulaStringValue;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaStringValue = value;
			}
		}

	}


	/// <summary>
	/// double.MinValue marks differing numeric formula results or no sheets.
	/// </summary>
	double MellaRio.Core.IXLSRange.FormulaNumberValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				double result = this.WorksheetRangeAt(0).FormulaNumberValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					double value = this.WorksheetRangeAt(a).FormulaNumberValue;
					if(result != value)
					{
						return double.MinValue;
					}
				}
				return result;
			}
			return double.MinValue;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaNumberValue = value;
			}
		}

	}


	/// <summary>
	/// Same agreement rule as BooleanValue, applied to the boolean formula result.
	/// </summary>
	bool MellaRio.Core.IXLSRange.FormulaBoolValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).FormulaBoolValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).FormulaBoolValue;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaBoolValue = value;
			}
		}

	}


	/// <summary>
	/// null marks differing error results or no sheets.
	/// </summary>
	string MellaRio.Core.IXLSRange.FormulaErrorValue
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				string result = this.WorksheetRangeAt(0).FormulaErrorValue;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					string value = this.WorksheetRangeAt(a).FormulaErrorValue;
					if(result != value)
					{
						return null;
					}
				}
				return result;
			}
			return null;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).FormulaErrorValue = value;
			}
		}

	}


	/// <summary>
	/// Always throws NotSupportedException.
	/// </summary>
	MellaRio.Core.ICommentShape MellaRio.Core.IXLSRange.Comment
	{
		get 
		{
			throw new System.NotSupportedException(); 
		}

	}


	/// <summary>
	/// Created on the first read with this range as parent, then reused. It is not copied from any
	/// sheet.
	/// </summary>
	MellaRio.Core.IRichTextString MellaRio.Core.IXLSRange.RichText
	{
		get 
		{
			if (m_RichTextString == null)
			{
				m_RichTextString = new CellRichText(this.ReservedHandle, this);
			}

            return m_RichTextString;
		}
	}


	/// <summary>
	/// True only when the block is merged on every sheet.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasMerged
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool flag = this.WorksheetRangeAt(0).HasMerged;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).HasMerged;
					if(flag != value)
					{
						return false;
					}
				}
				return flag;
			}
			return false;
		}
	}


	/// <summary>
	/// Merge-area lookup is not implemented and always throws.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.MergeArea
	{
		get 
		{
			throw new System.NotImplementedException(); 
		}

	}


	/// <summary>
	/// True only when every sheet wraps text.
	/// </summary>
	bool MellaRio.Core.IXLSRange.IsWrapText
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				bool result = this.WorksheetRangeAt(0).IsWrapText;
				for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
				{
					bool value = this.WorksheetRangeAt(a).IsWrapText;
					if(result != value)
					{
						return false;
					}
				}
				return result;
			}
			return false;
		}
		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).IsWrapText = value;
			}
		}
	}


	/// <summary>
	/// Checks each sheet from index 0 and returns false at the first sheet without an external
	/// formula. True therefore needs all sheets, and an empty collection gives false.
	/// </summary>
	bool MellaRio.Core.IXLSRange.HasExternalFormula
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
				{
					if(!this.WorksheetRangeAt(a).HasExternalFormula)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

	}


	/// <summary>
	/// Combines the options with a bitwise AND starting from All, so the result keeps only the
	/// flags set on every sheet. If one sheet has flags P and Q and another only Q, the result is
	/// Q. The loop stops as soon as nothing is left, and no sheets give None.
	/// </summary>
	MellaRio.IgnoreErrorType MellaRio.Core.IXLSRange.IgnoreErrorOptions
	{
		get
		{
			if( !m_parentSheets.IsEmpty)
			{
				MellaRio.IgnoreErrorType num = MellaRio.IgnoreErrorType.All;
				for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
				{
					num &= this.WorksheetRangeAt(a).IgnoreErrorOptions;
					if(num == MellaRio.IgnoreErrorType.None)
					{
						return MellaRio.IgnoreErrorType.None;
					}
				}
				return num;
			}
			return MellaRio.IgnoreErrorType.None;
		}

		
		set
		{	
			for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
			{
				this.WorksheetRangeAt(a).IgnoreErrorOptions = value;
			}
		}
	}




    /// <summary>
    /// Both accessors delegate to the collection and pass this range object, so it can look up or
    /// store the state for it.
    /// </summary>
    System.Nullable<bool> MellaRio.Core.IXLSRange.IsStringsPreserved
    {
        get
        {
            return m_parentSheets.GetRangeState(this);
        }


        set
		{
            m_parentSheets.SetRangeState(this,value);
        }

    }


    /// <summary>
    /// Starts from sheet 0's value and returns it as soon as it is null. Otherwise each later sheet
    /// must hold a value equal to it. Comparing GetValueOrDefault first and HasValue second means a
    /// later sheet with no value also gives null, even when its default would match.
    /// </summary>
    System.Nullable<MellaRio.BuiltInStyles> MellaRio.Core.IXLSRange.BuiltInStyle
    {
        get 
        {
            if( !m_parentSheets.IsEmpty)
            {
                MellaRio.BuiltInStyles? c = this.WorksheetRangeAt(0).BuiltInStyle;
                for(int a = 1, b = m_parentSheets.Count ; a < b ; a++)
                {
                    if(!c.HasValue)
                    {
                        return c;
                    }

                    MellaRio.BuiltInStyles? tmp = this.WorksheetRangeAt(a).BuiltInStyle;

                    if(tmp.GetValueOrDefault() != c.GetValueOrDefault())
                    {
                        return new MellaRio.BuiltInStyles?();
                    }
                    else
                    {
                        if(tmp.HasValue != c.HasValue)
                        {
                            return new MellaRio.BuiltInStyles?();
                        }
                    }
                }

                return c;
            }
            return new MellaRio.BuiltInStyles?();
        }

        // Assigns the same style, or null, to every sheet in turn.
        set
        {
            for (int a = 0, b = m_parentSheets.Count; a < b; a++)
            {
                this.WorksheetRangeAt(a).BuiltInStyle = value;
            }
        }
    }

    /// <summary>
    /// Always throws NotSupportedException.
    /// </summary>
    public MellaRio.Core.IXLSRange Select()
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Always throws NotSupportedException; scroll is not read.
    /// </summary>
    public MellaRio.Core.IXLSRange Activate(bool scroll)
    {
        throw new System.NotSupportedException();
    }

	/// <summary>
	/// Always throws NotSupportedException.
	/// </summary>
	public MellaRio.Core.IXLSRange UngroupRange(MellaRio.GroupByType type)
    {
        throw new System.NotSupportedException();
    }

	/// <summary>
	/// Always throws NotSupportedException.
	/// </summary>
	public MellaRio.Core.IXLSRange ResolveGroupRange(MellaRio.GroupByType type, bool collapse)
    {
        throw new System.NotSupportedException();
    }

	/// <summary>
	/// Merges the block separately on each sheet. The cast through object throws
	/// InvalidCastException for any per-sheet range that is not an XlsRange, and sheets before it
	/// stay merged.
	/// </summary>
	public void Merge()
	{
        for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(a))).Merge();
        }

	}

	/// <summary>
	/// Same walk as Merge(), passing clearCells to each sheet.
	/// </summary>
	public void Merge(bool clearCells)
	{
        for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(a))).Merge(clearCells);
        }
	}

	/// <summary>
	/// Always throws NotSupportedException.
	/// </summary>
	public MellaRio.Core.IXLSRange GroupRange(MellaRio.GroupByType type)
	{
		throw new System.NotSupportedException();
	}

    /// <summary>
    /// Unmerges the block on each sheet, in index order, with the same cast rule as Merge.
    /// </summary>
    public void UnMerge()
    {
		for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
		{
			((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(a))).UnMerge();
		}
    }

    /// <summary>
    /// Always throws NotSupportedException.
    /// </summary>
    public void FreezePanes()
    {
        throw new System.NotSupportedException();
    }

	/// <summary>
	/// Clears contents on each sheet; a failing cast stops the walk with earlier sheets already
	/// cleared.
	/// </summary>
	public void ClearContents()
	{
		for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
		{
			((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(a))).ClearContents();
		}
	}

    /// <summary>
    /// Forwards flag to each sheet's Clear(bool) overload.
    /// </summary>
    public void ClearFormatting(bool flag)
    {
		for (int i = 0, j = m_parentSheets.Count; i < j; i++)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(i))).Clear(flag);
        }
    }

	/// <summary>
	/// Forwards direction to each sheet's Clear overload for a move direction.
	/// </summary>
	public void ClearInDirection(MellaRio.MoveDirectionType direction)
	{
		for (int i = 0, j = m_parentSheets.Count; i < j; i++)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(i))).Clear(direction);
        }
	}

	/// <summary>
	/// Forwards the clear option to each sheet in index order.
	/// </summary>
	public void Clear(MellaRio.ExcelClearOptions option)
	{
		for (int i = 0, j = m_parentSheets.Count; i < j; i++)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(i))).Clear(option);
        }
	}

	/// <summary>
	/// Calls ClearAndMove on each sheet with the same direction and options.
	/// </summary>
	public void CopyInDirection(MellaRio.MoveDirectionType direction, MellaRio.CopyRangeOptions options)
	{
		for (int i = 0, j = m_parentSheets.Count; i < j; i++)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(i))).ClearAndMove(direction, options);
        }
	}

	/// <summary>
	/// Not implemented; always throws.
	/// </summary>
	public void CopyFrom(MellaRio.Core.IXLSRange destination)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Not implemented; always throws.
	/// </summary>
	public void PasteFrom(MellaRio.Core.IXLSRange destination, bool flag)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Not implemented; always throws.
	/// </summary>
	public MellaRio.Core.IXLSRange Combine(MellaRio.Core.IXLSRange range)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Not implemented; always throws.
	/// </summary>
	public MellaRio.Core.IXLSRange ExtendTo(MellaRio.Core.IXLSRange destination, bool flag)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Not implemented; always throws.
	/// </summary>
	public MellaRio.Core.IXLSRange PasteWithOptions(MellaRio.Core.IXLSRange destination, MellaRio.CopyRangeOptions options)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Not implemented; always throws.
	/// </summary>
	public MellaRio.Core.IXLSRange Intersect(MellaRio.Core.IXLSRange range)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Not implemented; always throws.
	/// </summary>
	MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.Merge(MellaRio.Core.IXLSRange range)
	{
		throw new System.NotImplementedException();
	}

    /// <summary>
    /// Auto-fits rows on each sheet separately, so each sheet gets heights for its own contents.
    /// </summary>
    public void AutoFitRows()
    {
		for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
		{
			((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(a))).AutoFitRows();
		}
    }

    /// <summary>
    /// Auto-fits columns on each sheet separately, in index order.
    /// </summary>
    public void AutoFitColumns()
    {
		for(int a = 0, b = m_parentSheets.Count ; a < b ; a++)
		{
			((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(a))).AutoFitColumns();
		}
    }

    /// <summary>
    /// Always throws NotSupportedException.
    /// </summary>
    public MellaRio.Core.ICommentShape AddComment()
    {
        throw new System.NotSupportedException();
    }

    #region find


    /// <summary>
    /// Searches no sheet; this and every other find method in this region throws
    /// NotImplementedException.
    /// </summary>
    public MellaRio.Core.IXLSRange FindText(string text, MellaRio.FindType findOptions)
	{
		throw new System.NotImplementedException();
	}


	private MellaRio.Core.IXLSRange FindNumber(double number, MellaRio.FindType findOptions)
	{
		throw new System.NotImplementedException();
	}


	private MellaRio.Core.IXLSRange FindBoolean(bool boolValue)
	{
		throw new System.NotImplementedException();
	}


	private MellaRio.Core.IXLSRange FindDate(System.DateTime dateValue)
	{
		throw new System.NotImplementedException();
	}


	public MellaRio.Core.IXLSRange FindTimeSpan(System.TimeSpan timeSpan)
	{
		throw new System.NotImplementedException();
	}



	public MellaRio.Core.IXLSRange[] FindAllText(string text, MellaRio.FindType findOptions)
	{
		throw new System.NotImplementedException();
	}


	public MellaRio.Core.IXLSRange[] FindAllNumbers(double number, MellaRio.FindType findOptions)
	{
		throw new System.NotImplementedException();
	}

	public MellaRio.Core.IXLSRange[] FindAllBooleans(bool boolValue)
	{
		throw new System.NotImplementedException();
	}


	public MellaRio.Core.IXLSRange[] FindAllDates(System.DateTime dateValue)
	{
		throw new System.NotImplementedException();
	}


	public MellaRio.Core.IXLSRange[] FindAllTimeSpans(System.TimeSpan timeSpan)
	{
		throw new System.NotImplementedException();
	}

	#endregion



	/// <summary>
	/// Always throws NotSupportedException.
	/// </summary>
	public void ResetLayout()
	{
		throw new System.NotSupportedException();
	}



	/// <summary>
	/// Draws a thin black outline by chaining through the line-style overload to the ExcelColors
	/// form.
	/// </summary>
	public void BorderAround()
	{
		BorderAround(MellaRio.LineStyleType.Thin);
	}


	/// <summary>
	/// Defaults the color to black.
	/// </summary>
	public void BorderAround(MellaRio.LineStyleType lineStyle)
	{
		((MellaRio.Core.IXLSRange)this).BorderAround(lineStyle, MellaRio.ExcelColors.Black);
	}


	/// <summary>
	/// Maps the color to the nearest workbook palette color before drawing, so the exact RGB value
	/// may not be kept.
	/// </summary>
	public void BorderAround(MellaRio.LineStyleType lineStyle, System.Drawing.Color borderColor)
	{
		MellaRio.ExcelColors color = this.ParentWorkbook().GetNearestColor(borderColor);
		((MellaRio.Core.IXLSRange)this).BorderAround(lineStyle, color);
	}


	/// <summary>
	/// Does the per-sheet work for every BorderAround overload. Unlike most loops here, it re-reads
	/// Count on each pass.
	/// </summary>
	void MellaRio.Core.IXLSRange.BorderAround(MellaRio.LineStyleType lineStyle, MellaRio.ExcelColors borderColor)
	{
		for (int i = 0; i < m_parentSheets.Count; i++)
        {
            this.WorksheetRangeAt(i).BorderAround(lineStyle, borderColor);
        }
	}


	/// <summary>
	/// Thin inner lines, chained through the overloads down to the ExcelColors form.
	/// </summary>
	public void BorderInside()
	{
		BorderInside(MellaRio.LineStyleType.Thin);
	}


	/// <summary>
	/// Defaults the inner line color to black.
	/// </summary>
	public void BorderInside(MellaRio.LineStyleType lineStyle)
	{
		((MellaRio.Core.IXLSRange)this).BorderInside(lineStyle, MellaRio.ExcelColors.Black);
	}


	/// <summary>
	/// Maps the color to the nearest palette color, as BorderAround does.
	/// </summary>
	public void BorderInside(MellaRio.LineStyleType lineStyle, System.Drawing.Color borderColor)
	{
		MellaRio.ExcelColors color = this.ParentWorkbook().GetNearestColor(borderColor);
		((MellaRio.Core.IXLSRange)this).BorderInside(lineStyle, color);
	}


	/// <summary>
	/// Per-sheet work for every BorderInside overload, in index order.
	/// </summary>
	void MellaRio.Core.IXLSRange.BorderInside(MellaRio.LineStyleType lineStyle, MellaRio.ExcelColors borderColor)
	{
		for (int i = 0; i < m_parentSheets.Count; i++)
        {
            this.WorksheetRangeAt(i).BorderInside(lineStyle, borderColor);
        }
	}


	/// <summary>
	/// Removes borders on each sheet, with the same cast rule as Merge.
	/// </summary>
	public void BorderNone()
	{
		for (int i = 0, j = m_parentSheets.Count; i < j; i++)
        {
			((MellaRio.Core.Spreadsheet.XlsRange)(object)(this.WorksheetRangeAt(i))).BorderNone();
        }
	}



	/// <summary>
	/// Enumeration over the cells is not implemented and always throws.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{
		throw new System.NotImplementedException();
	}
}
