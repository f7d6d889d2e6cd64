// Written from its callers: the axis tick-mark kind (ChartLayout.Fill/PrintRange, LogarithmicAxis.TickAlignment/PrintRange, the
// axis renderers' switches), numbered as the MS-XLS TICK record's tktMajor/tktMinor (0 none, 1 inside, 2 outside, 3 cross;
// ChartLabelLayout casts 2). ChartLayout starts its major/minor marks at Auto/Fixed where its twin LogarithmicAxis starts them at
// Outside/None, so Auto = Outside and Fixed = None. The other names stand for lists the callers name without a code
// (Formatter.ToStyleKind, two twin renderers' Collapsed/Compact): numbers of our own from 1000.
internal enum PaneKind
{
    None = 0,
    Inside = 1,
    Outside = 2,
    Cross = 3,
    Auto = Outside,
    Fixed = None,
    Collapsed = 1002,
    Compact = 1003,
    Value0 = 1004,
    Value1 = 1005,
    Value2 = 1006,
    Value3 = 1007
}
