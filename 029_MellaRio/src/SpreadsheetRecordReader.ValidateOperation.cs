using System;

internal partial class SpreadsheetRecordReader
{
    private void ValidateOperation(ChartOptions options, ViewState2 viewState) {
        // A missing layout counts as plain, and a missing presenter counts as visible.
        bool isPlain = viewState.GetLayoutDirect() == null
            || viewState.GetLayout().Kind != FontWeight.Bold;
        bool isVisible = viewState.GetPresenterDirect() == null
            || viewState.GetPresenter().IsVisible();
        bool isLocked = viewState.GetLocked();

        // A hidden presenter wins over weight and locking, so a concealed element never becomes
        // weighted or locked.
        if (!isVisible) {
            options.SetKind(FunctionId.Concealed);
            return;
        }
        if (isPlain) {
            if (isLocked)
                options.SetKind(FunctionId.LockedDefault);
            else
                options.SetKind(FunctionId.Default);
        }
        else {
            if (isLocked)
                options.SetKind(FunctionId.LockedWeighted);
            else
                options.SetKind(FunctionId.Weighted);
        }
    }

    private void ProcessRequest(ChartOptions options)     {
        ViewState2 details = options.GetDetails();
        // With no details on the options, a chart with exactly one series lends that series'
        // view state; with several series nothing is resolved.
        if (details == null && Workbook.Records.Count == 1) {
            details = Workbook.Records.GetAt(0).PeekFormatInfo();
        }
        if (details == null) {
            return;
        }

        // chart read into SheetContext (.xls charts drawn to PDF/image): the five kind refiners (MELLARIO_UNSETTLED_CHART_KIND_REFINE below) are held in no file (their
        // twins BiffSheetReader.9 WriteShadowFormat/WriteCellFormat/WriteFontFlags/WriteNumberFormat/WriteFillFormat, out, work on
        // ChartFormat/CellRecord2/TokenKind3, and the FunctionId names here do not pin the chart kinds), so the kinds stay as read
        FunctionId kind = options.Kind();
        // Kinds ordered after Box are control kinds; only Flags and Default act here, and any
        // other kind past Box writes nothing.
        if (kind > FunctionId.Box) {
            if (kind == FunctionId.Flags) {
#if MELLARIO_UNSETTLED_CHART_KIND_REFINE
                WriteFlagRecords(options);
#endif
            }
            else if (kind == FunctionId.Default) {
                // Default is not written directly: it is replaced by a concrete kind from the view
                // state, and no records are written in this call.
                this.ValidateOperation(options, details);
            }
            return;
        }

        switch (kind) {
            case FunctionId.Sum:
            case FunctionId.Count:
            case FunctionId.Average:
            case FunctionId.Min:
            case FunctionId.Max:
            case FunctionId.Product:
            case FunctionId.StdDev:
            case FunctionId.StdDevP:
            case FunctionId.Var:
            case FunctionId.VarP:
            case FunctionId.Median:
            case FunctionId.Mode:
            case FunctionId.CountNumbers:
#if MELLARIO_UNSETTLED_CHART_KIND_REFINE
                WriteDataRecords(options);
#endif
                break;
            case FunctionId.Terminate:
#if MELLARIO_UNSETTLED_CHART_KIND_REFINE
                WriteEndRecords(options);
#endif
                break;
            case FunctionId.Frame:
            case FunctionId.Outline:
            case FunctionId.Box:
#if MELLARIO_UNSETTLED_CHART_KIND_REFINE
                WriteBorderRecords(options);
#endif
                break;
            case FunctionId.Label:
            case FunctionId.Caption:
            case FunctionId.Title:
#if MELLARIO_UNSETTLED_CHART_KIND_REFINE
                WriteTextRecords(options);
#endif
                break;
        }
    }
}
