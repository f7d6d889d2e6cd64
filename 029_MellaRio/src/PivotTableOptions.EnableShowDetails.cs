// Written from its callers (PivotTableReader.ReadPivotTable sets them, PivotTableWriter.WritePivotTable writes them):
// the pivotTableDefinition flags, captions, versions and data position that no built class holds (the ones IPivotTableOptions
// or PivotTableOptions' own members hold are read and written there). A flag starts at the value the writer leaves out (its
// default), the data position at -1 (none: the writer tests >= 0), the source and table names empty (the writer reads Length).
using System;

internal partial class PivotTableOptions
{
	private bool m_enableShowDetails = true;

	private bool m_forceRefreshOnOpen = true;

	private bool m_maintainLayoutOnDataChange = true;

	private bool m_showMemberPropertyTips = true;

	private bool m_showMultipleLabels;

	private bool m_autoBlankRow;

	private string m_dataCaption;

	private string m_grandTotalCaption;

	private string m_tag;

	private byte m_createdVersion;

	private byte m_updatedVersion;

	private byte m_minRefreshableVersion;

	private int m_dataPosition = -1;

	private bool m_useAutoFormat = true;

	private bool m_addToolbarButton;

	private bool m_ignoreApplyingLayout;

	private bool m_isConsecutiveGrouping;

	private bool m_consecutivePageFields;

	private bool m_pageWrap = true;

	private bool m_enableFieldDialog;

	private bool m_showDropZones = true;

	private string m_dataSource = string.Empty;

	private string m_tableName = string.Empty;

	private bool m_isCompactData = true;

	private bool m_applyNumberFormats;

	private bool m_applyBorderFormats;

	private bool m_applyFontFormats;

	private bool m_applyPatternFormats;

	private bool m_applyAlignmentFormats;

	private bool m_applyWidthHeightFormats;

	private bool m_showItems;

	private bool m_showDataTips;

	private bool m_showEmptyColumn;

	private bool m_outlineData;

	private bool m_multipleFieldFilters;

	private bool m_fieldListSortAscending;

	public bool EnableShowDetails()
	{
		return m_enableShowDetails;
	}

	public bool ForceRefreshOnOpen()
	{
		return m_forceRefreshOnOpen;
	}

	public bool MaintainLayoutOnDataChange()
	{
		return m_maintainLayoutOnDataChange;
	}

	public bool ShowMemberPropertyTips()
	{
		return m_showMemberPropertyTips;
	}

	public void SetShowMemberPropertyTips(bool flag)
	{
		m_showMemberPropertyTips = flag;
	}

	public bool ShowMultipleLabels()
	{
		return m_showMultipleLabels;
	}

	public bool AutoBlankRow()
	{
		return m_autoBlankRow;
	}

	public string DataCaption()
	{
		return m_dataCaption;
	}

	public void SetDataCaption(string strValue)
	{
		m_dataCaption = strValue;
	}

	public string GrandTotalCaption()
	{
		return m_grandTotalCaption;
	}

	public void SetGrandTotalCaption(string strValue)
	{
		m_grandTotalCaption = strValue;
	}

	public void SetTag(string strValue)
	{
		m_tag = strValue;
	}

	public byte CreatedVersion()
	{
		return m_createdVersion;
	}

	public void SetCreatedVersion(byte nValue)
	{
		m_createdVersion = nValue;
	}

	public byte UpdatedVersion()
	{
		return m_updatedVersion;
	}

	public void SetUpdatedVersion(byte nValue)
	{
		m_updatedVersion = nValue;
	}

	public byte MinRefreshableVersion()
	{
		return m_minRefreshableVersion;
	}

	public void SetMinRefreshableVersion(byte nValue)
	{
		m_minRefreshableVersion = nValue;
	}

	public int DataPosition()
	{
		return m_dataPosition;
	}

	public void SetDataPosition(short nValue)
	{
		m_dataPosition = nValue;
	}

	public bool UseAutoFormat()
	{
		return m_useAutoFormat;
	}

	public bool AddToolbarButton()
	{
		return m_addToolbarButton;
	}

	public bool IgnoreApplyingLayout()
	{
		return m_ignoreApplyingLayout;
	}

	public bool IsConsecutiveGrouping()
	{
		return m_isConsecutiveGrouping;
	}

	public bool ConsecutivePageFields()
	{
		return m_consecutivePageFields;
	}

	public bool PageWrap()
	{
		return m_pageWrap;
	}

	public bool EnableFieldDialog()
	{
		return m_enableFieldDialog;
	}

	public bool ShowDropZones()
	{
		return m_showDropZones;
	}

	public string DataSource()
	{
		return m_dataSource;
	}

	public string TableName()
	{
		return m_tableName;
	}

	public bool IsCompactData()
	{
		return m_isCompactData;
	}

	public void SetCompactData(bool flag)
	{
		m_isCompactData = flag;
	}

	public void SetApplyNumberFormats(bool flag)
	{
		m_applyNumberFormats = flag;
	}

	public void SetApplyBorderFormats(bool flag)
	{
		m_applyBorderFormats = flag;
	}

	public void SetApplyFontFormats(bool flag)
	{
		m_applyFontFormats = flag;
	}

	public void SetApplyPatternFormats(bool flag)
	{
		m_applyPatternFormats = flag;
	}

	public void SetApplyAlignmentFormats(bool flag)
	{
		m_applyAlignmentFormats = flag;
	}

	public void SetApplyWidthHeightFormats(bool flag)
	{
		m_applyWidthHeightFormats = flag;
	}

	public void SetShowItems(bool flag)
	{
		m_showItems = flag;
	}

	public void SetShowDataTips(bool flag)
	{
		m_showDataTips = flag;
	}

	public void SetShowEmptyColumn(bool flag)
	{
		m_showEmptyColumn = flag;
	}

	public void SetOutlineData(bool flag)
	{
		m_outlineData = flag;
	}

	public void SetMultipleFieldFilters(bool flag)
	{
		m_multipleFieldFilters = flag;
	}

	public void SetFieldListSortAscending(bool flag)
	{
		m_fieldListSortAscending = flag;
	}
}
