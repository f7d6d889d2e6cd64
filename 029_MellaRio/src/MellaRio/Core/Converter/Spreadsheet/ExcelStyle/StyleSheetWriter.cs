/*
 * Keeps a workbook context and the evaluation context read from its awuu member, both set once
 * when constructed.
 */
using System;

namespace MellaRio.Core.Converter.Spreadsheet.ExcelStyle
{
    class StyleSheetWriter
    {
        EvaluationContext context;
        WorkbookContext4 workbookContext;
        internal StyleSheetWriter(WorkbookContext4 workbook)
        {
            // A null workbook throws here, before either field is assigned.
            context = workbook.awuu;
            workbookContext = workbook;
        }
    }
}
