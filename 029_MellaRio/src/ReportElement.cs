// Written from its one implementer: the base of the preview's rich text run TextLabel2 (mode, text, font, colour; the twin
// of TextItem, whose base ISeriesFormat is disposable). No file calls a member through it; the run is disposed as one.
using System;

internal interface ReportElement : IDisposable
{
}
