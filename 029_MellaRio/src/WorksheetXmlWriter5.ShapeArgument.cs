// Written from its callers (WorksheetXmlWriter5.WriteShape): the argument name its null check reports.
internal partial class WorksheetXmlWriter5
{
    private const string g_strShape = "shape";
}
