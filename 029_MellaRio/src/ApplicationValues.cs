// Written from its caller (WorksheetXmlWriter5.SerializeExtension, XLS.FormatSerialization.cs: the extLst of a
// data bar cfRule that carries the rule's x14:id): the extension URI of that ext element, as the public file-format spec
// [MS-XLSX] (2.3.1, CT_CfRule extension) gives it.
internal static class ApplicationValues
{
	public const string ExcelGUID = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";
}
