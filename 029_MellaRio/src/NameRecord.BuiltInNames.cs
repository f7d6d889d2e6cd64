// Written from its callers: the built-in name strings NameRecord.PredefinedNames lists by
// their MS-XLS 2.5.114 index (Lbl.fBuiltin: the name is one character holding the index). The values are those of
// the twin record's table DefinedNameRecord2.BuiltinNames, index for index (the placeholder names do not match
// their meanings: EXT_ADV_FILTER is index 7, Print_Titles); the last two are hidden strings there as well.
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NameRecord
{
	private const string EXT_OLE_LINK = @"Consolidate_Area";
	private const string EXT_EXCEL_ADD_IN = @"Auto_Open";
	private const string EXT_EXCEL_FUNCTION = @"Auto_Close";
	private const string EXT_IHELP2_WEB_ADDRESS = @"Extract";
	private const string EXT_CODE_NAME = @"Database";
	private const string EXT_IHELP2_WEB_BROWSE_ADDRESS = @"Criteria";
	private const string EXT_VB_NAME = @"Print_Area";
	private const string EXT_ADV_FILTER = @"Print_Titles";
	private const string EXT_DEF_NAME = @"Recorder";
	private const string EXT_AUTO_OPEN = @"Data_Form";
	private const string EXT_AUTO_CLOSE = @"Auto_Activate";
	private const string EXT_AUTO_ARRAY = @"Auto_Deactivate";
	private const string EXT_NEW_AUTO_OPEN = @"Sheet_Title";
	private const string EXT_NEW_AUTO_CLOSE = @"_FilterDatabase";

	private static string EXT_FORM_NODE_BMP
	{
		get { return RecordTableEnumerator.b("", 11); }
	}

	private static string EXT_SURREGATE
	{
		get { return RecordTableEnumerator.b("", 11); }
	}
}
