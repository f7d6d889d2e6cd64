// Written from its callers (ComboBoxObject, the .xls list-box/drop-down data sub-record ftLbsData that
// ObjRecord2.CreateSubRecord builds): the fields its properties, ParseBits, GetStoreSize and WriteBody read and write,
// typed as its twins hold them (ComboBoxObjRecord.cs m_data/m_listItemCount/m_formulas/m_dropDownLineCount/m_flags/
// m_selectionValue/m_listSource/m_selectedItems/m_isShortForm/m_objectType/s_defaultData). hasSelection is set when the
// data ends after the drop-down line count (the twins' short form).
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal partial class ComboBoxObject
{
	private static byte[] defaultBytes;

	private byte[] rawData;

	private int itemCount;

	private Ptg[] formulas;

	private int offset;

	private int flags;

	private int extra;

	private StringRecordEntry linkage;

	private bool[] selectedItems;

	private bool hasSelection;

	private TObjType objectType;
}
