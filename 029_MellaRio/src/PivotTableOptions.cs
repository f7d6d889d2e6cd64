using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;

internal partial class PivotTableOptions : IPivotTableOptions
	{
		private MellaRio.PivotTableLayoutType m_layoutType;

		private XlsPivotTable m_table;

		private bool m_bShowAsteriskTotals;

		private string m_strColumnHeaderCaption;

		private string m_strRowHeaderCaption;

		private byte m_nFldInd;

		private byte m_nScopeInd;

		private byte m_nSelField;

		private bool m_bShowCustomSortList;

		private string m_strCusSortOrder;

		private bool m_fEnableFieldList;

		private bool m_editableData;

		private bool m_enableFieldProperties;

		private bool fClassicPivotTable;

		private bool m_autoSortEnabled;

		private uint m_indent;

		private bool m_showEmptyRows;

		private bool m_showFieldButtons;

		private bool m_showRowHeaders;

		private bool m_showCompactHeaders;

		private PivotPageAreaFieldsOrderType m_pageFieldsOrder;

		private bool fAutoFormat;

		private bool m_fEnableTooltip;

		private bool m_showDrillIndicators;

		private bool m_showFieldHeader;

		private bool m_printTitles;

		public PivotTableOptions(XlsPivotTable table, ViewExtendedInfoRecord viewInfo, PivotOptionStore tableViewInfo)
		{
			m_showDrillIndicators = true;
			m_showFieldHeader = true;
			m_table = table;
			m_viewInfo = viewInfo;
			m_tableViewInfo = tableViewInfo;
			ApplyDefaults();
		}

		internal void ApplyDefaults()
		{
			IPivotTableOptions options = this;
			options.RowLayout = MellaRio.PivotTableLayoutType.Compact;
			options.MergeLabels = true;
			options.RowHeaderCaption = string.Empty;
			options.ShowTooltips = true;
			options.ShowAsteriskTotals = false;
			options.ShowFieldList = true;
			options.ShowDrillIndicators = true;
			options.PageFieldsOrder = PivotPageAreaFieldsOrderType.DownThenOver;
			options.NullString = "";
			options.PageFieldWrapCount = 0;
			options.ErrorString = string.Empty;
			options.DisplayFieldCaptions = false;
			options.Indent = (uint)m_table.IndentIncrement;

			options.ShowCustomSortList = true;
			options.DisplayNullString = false;
			options.DisplayErrorString = false;
		}

		public bool ShowGridDrop()
		{
			return m_tableViewInfo.GetfPrintTitles();
		}

		public void SetGridDrop(bool flag)
		{
			m_tableViewInfo.SetfPrintTitles(flag);
		}

		public bool ShowColumnGrandTotals()
		{
			return m_tableViewInfo.GetfShowDrill();
		}

		public void ShowColumnGrandTotals(bool flag)
		{
			m_tableViewInfo.SetfShowDrill(flag);
		}

		public bool EnableDrill()
		{
			return m_tableViewInfo.GetEnableDrill();
		}

		public void EnableDrill(bool flag)
		{
			m_tableViewInfo.SetEnableDrill(flag);
		}

		public bool AllowMultiFilter()
		{
			return m_tableViewInfo.GetAllowMultiFilter();
		}

		public void AllowMultiFilter(bool flag)
		{
			m_tableViewInfo.SetAllowMultiFilter(flag);
		}

		public bool ShowSubtotals()
		{
			return m_tableViewInfo.GetShowSubtotals();
		}

		public void ShowSubtotals(bool flag)
		{
			m_tableViewInfo.SetShowSubtotals(flag);
		}

		public bool Compact()
		{
			return m_tableViewInfo.GetCompact();
		}

		public void Compact(bool flag)
		{
			m_tableViewInfo.SetCompact(flag);
		}

		public bool EnableRefresh()
		{
			return m_tableViewInfo.GetEnableRefresh();
		}

		public void EnableRefresh(bool flag)
		{
			m_tableViewInfo.SetEnableRefresh(flag);
		}

		/// <summary>
		///  Returns or sets a flag to indicate whether asterisks appear at the end of the second-level text for subtotal values in an Excel
		///	PivotTable report.
		/// </summary>
		bool IPivotTableOptions.ShowAsteriskTotals
		{
			get { return m_bShowAsteriskTotals; }
			set { m_bShowAsteriskTotals = value; }
		}

		/// <summary>
		/// Returns or sets the caption for the column header in an Excel PivotTable report.
		/// </summary>
		string IPivotTableOptions.ColumnHeaderCaption
		{
			set
			{
				if(!m_table.Workbook.Loading)
				{
					m_table.OnCalculateData(false);
				}
				m_strColumnHeaderCaption = value;
			}
			get { return m_strColumnHeaderCaption; }
		}

		/// <summary>
		/// Returns or sets the caption for the row header in an Excel PivotTable report.
		/// </summary>
		string IPivotTableOptions.RowHeaderCaption
		{
			set
			{
				if (!m_table.Workbook.Loading)
				{
					m_table.OnCalculateData(false);
				}
				m_strRowHeaderCaption = value;
			}
			get { return m_strRowHeaderCaption; }
		}

		/// <summary>
		/// Returns or sets the row layout for an Excel PivotTable report.
		/// </summary>
		MellaRio.PivotTableLayoutType IPivotTableOptions.RowLayout
		{
			get { return m_layoutType; }
			set { m_layoutType = value; }
		}

		public byte CellPadding()
		{
			return m_nFldInd;
		}

		public void CellPadding(byte nValue)
		{
			m_nFldInd = nValue;
		}

		public byte Spacing()
		{
			return m_nScopeInd;
		}

		public void Spacing(byte nValue)
		{
			m_nScopeInd = nValue;
		}

		public byte Margin()
		{
			return m_nSelField;
		}

		public void Margin(byte nValue)
		{
			m_nSelField = nValue;
		}

		bool IPivotTableOptions.ShowCustomSortList
		{
			get { return m_bShowCustomSortList; }
			set { m_bShowCustomSortList = value; }
		}

		public string Separator()
		{
			return m_strCusSortOrder;
		}

		public void Separator(string strValue)
		{
			m_strCusSortOrder = strValue;
		}

		public ushort RowFieldLimit()
		{
			return m_tableViewInfo.GetiPageRowWrap();
		}

		public void RowFieldLimit(ushort iColDef)
		{
			if (m_table.Workbook.Loading || iColDef < m_table.PivotRowFields.Count)
				m_tableViewInfo.SetiPageRowWrap(iColDef);

			else
				throw new ArgumentOutOfRangeException("iColDef");
		}

		/// <summary>
		/// Returns or sets a flag to indicate whether the Field List is shown.
		/// </summary>
		bool IPivotTableOptions.ShowFieldList
		{
			get { return m_fEnableFieldList; }
			set { m_fEnableFieldList = value; }
		}

		/// <summary>
		/// Returns or sets a flag to indicate whether the data may be changed
		/// by end users clicking on data items in an Excel PivotTable report
		/// and typing new values.
		/// </summary>
		bool IPivotTableOptions.IsDataEditable
		{
			get { return m_editableData; }
			set { m_editableData = value; }
		}

		/// <summary>
		/// Returns or sets a flag to indicate whether the user can select and
		/// change custom options and field-specific options for an Excel PivotTable report.
		/// </summary>
		bool IPivotTableOptions.EnableFieldProperties
		{
			get { return m_enableFieldProperties; }
			set { m_enableFieldProperties = value; }
		}

		public bool ShowHeaders()
		{
			return fClassicPivotTable;
		}

		public void ShowHeaders(bool flag)
		{
			fClassicPivotTable = flag;
		}

		public bool AutoSortEnabled()
		{
			return m_autoSortEnabled;
		}

		public void AutoSortEnabled(bool flag)
		{
			m_autoSortEnabled = flag;
		}

		/// <summary>
		/// Returns or sets the indentation used for outline field captions in an Excel PivotTable report.
		/// </summary>
		uint IPivotTableOptions.Indent
		{
			get { return m_indent; }
			set { m_indent = value; }
		}

		public bool ShowEmptyRows()
		{
			return m_showEmptyRows;
		}

		public void ShowEmptyRows(bool flag)
		{
			m_showEmptyRows = flag;
		}

		public bool ShowFieldButtons()
		{
			return m_showFieldButtons;
		}

		public void ShowFieldButtons(bool flag)
		{
			m_showFieldButtons = flag;
		}

		public bool ShowRowHeaders()
		{
			return m_showRowHeaders;
		}

		public void ShowRowHeaders(bool flag)
		{
			m_showRowHeaders = flag;
		}

		public bool ShowCompactHeaders()
		{
			return m_showCompactHeaders;
		}

		public void ShowCompactHeaders(bool flag)
		{
			m_showCompactHeaders = flag;
		}

		/// <summary>
		/// Returns or sets the error string.
		/// </summary>
		/// <value>
		/// The error string.
		/// </value>
		string IPivotTableOptions.ErrorString
		{
			get { return m_viewInfo.GetCaption(); }
			set
			{
				((IPivotTableOptions)this).MergeLabels = true;
				m_viewInfo.SetCaption(value);
			}
		}

		/// <summary>
		/// Returns or sets whether the ErrorString is displayed.
		/// </summary>
		/// <value>
		/// The display error string.
		/// </value>
		bool IPivotTableOptions.DisplayErrorString
		{
			get { return m_viewInfo.GetShowSpelling(); }
			set { m_viewInfo.SetShowSpelling(value); }
		}

		/// <summary>
		/// Returns or sets whether the NullString is displayed.
		/// </summary>
		/// <value>
		/// The display null string.
		/// </value>
		bool IPivotTableOptions.DisplayNullString
		{
			get { return m_viewInfo.GetShowRowHeaders(); }
			set { m_viewInfo.SetShowRowHeaders(value); }
		}

		/// <summary>
		/// Returns or sets whether the inner and outer row/column labels are merged in an Excel PivotTable report.
		/// </summary>
		/// <value>
		/// <c>true</c> if [merge labels]; otherwise, <c>false</c>.
		/// </value>
		bool IPivotTableOptions.MergeLabels
		{
			get { return m_viewInfo.GetShowLayout(); }
			set { m_viewInfo.SetShowLayout(value); }
		}

		/// <summary>
		/// Returns or sets the number of page fields to display before wrapping to a new column (if the page field layout is over then down)
		/// or row (if the page field layout is down then over).
		/// </summary>
		/// <value>
		/// The count of the page field wrap.
		/// </value>
		int IPivotTableOptions.PageFieldWrapCount
		{
			get { return m_viewInfo.GetZoomScale(); }
			set
			{
				if (value < 0 || value > 15)
					throw new ArgumentOutOfRangeException("value");
				m_viewInfo.SetZoomScale((ushort)value);
			}
		}

		PivotPageAreaFieldsOrderType IPivotTableOptions.PageFieldsOrder
		{
			get { return m_pageFieldsOrder; }
			set { m_pageFieldsOrder = value; }
		}

		/// <summary>
		/// Returns or sets the text to be displayed in empty cells.
		/// </summary>
		/// <value>
		/// The null string to display.
		/// </value>
		string IPivotTableOptions.NullString
		{
			get { return m_viewInfo.GetTitle(); }
			set { m_viewInfo.SetTitle(value); }
		}

		/// <summary>
		/// Returns or sets a flag to indicate whether the formatting of the PivotTable report gets preserved or not.
		/// </summary>
		bool IPivotTableOptions.PreserveFormatting
		{
			get { return fAutoFormat; }
			set { fAutoFormat = value; }
		}

		/// <summary>
		/// Returns or sets if Excel shows additional information about the fields in the Excel PivotTable report when the pointer is over a cell in the PivotTable report.
		/// </summary>
		bool IPivotTableOptions.ShowTooltips
		{
			get { return m_fEnableTooltip; }
			set { m_fEnableTooltip = value; }
		}

		/// <summary>
		/// Returns or sets a flag that indicates whether Excel should show the drill indicators in the Excel PivotTable report.
		/// </summary>
		bool IPivotTableOptions.ShowDrillIndicators
		{
			get { return m_showDrillIndicators; }
			set { m_showDrillIndicators = value; }
		}

		bool IPivotTableOptions.DisplayFieldCaptions
		{
			get { return m_showFieldHeader; }
			set
			{
				if (!m_table.Workbook.Loading)
				{
					m_table.OnCalculateData(true);
				}
				m_showFieldHeader = value;
			}
		}

		bool IPivotTableOptions.PrintTitles
		{
			get { return m_printTitles; }
			set { m_printTitles = value; }
		}

		/// <summary>
		/// Returns or sets a flag to indicate whether the data items are saved with the Excel PivotTable report.
		/// </summary>
		/// <value>
		/// The is save data.
		/// </value>
		bool IPivotTableOptions.IsSaveData
		{
			get { return m_table.Cache.IsSaveData; }
			set { m_table.Cache.IsSaveData = value; }
		}
	}
