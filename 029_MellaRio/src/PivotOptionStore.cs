// Written from its caller (PivotTableOptions.cs): the pivot table view flags PivotTableOptions keeps beside the view
// record (print titles, drill indicators, drill-down, multiple filters, subtotals, compact form, refresh) and the
// page field wrap count; and PivotTableOptions' two view fields, which its constructor sets and no file declares.
internal class PivotOptionStore
{
    private bool m_printTitles;
    private bool m_showDrill;
    private bool m_enableDrill;
    private bool m_allowMultiFilter;
    private bool m_showSubtotals;
    private bool m_compact;
    private bool m_enableRefresh;
    private ushort m_pageRowWrap;

    internal bool GetfPrintTitles() { return m_printTitles; }

    internal void SetfPrintTitles(bool value) { m_printTitles = value; }

    internal bool GetfShowDrill() { return m_showDrill; }

    internal void SetfShowDrill(bool value) { m_showDrill = value; }

    internal bool GetEnableDrill() { return m_enableDrill; }

    internal void SetEnableDrill(bool value) { m_enableDrill = value; }

    internal bool GetAllowMultiFilter() { return m_allowMultiFilter; }

    internal void SetAllowMultiFilter(bool value) { m_allowMultiFilter = value; }

    internal bool GetShowSubtotals() { return m_showSubtotals; }

    internal void SetShowSubtotals(bool value) { m_showSubtotals = value; }

    internal bool GetCompact() { return m_compact; }

    internal void SetCompact(bool value) { m_compact = value; }

    internal bool GetEnableRefresh() { return m_enableRefresh; }

    internal void SetEnableRefresh(bool value) { m_enableRefresh = value; }

    internal ushort GetiPageRowWrap() { return m_pageRowWrap; }

    internal void SetiPageRowWrap(ushort value) { m_pageRowWrap = value; }
}

internal partial class PivotTableOptions
{
    private ViewExtendedInfoRecord m_viewInfo;

    private PivotOptionStore m_tableViewInfo;
}
