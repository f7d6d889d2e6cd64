/*
 * Holds a workbook factory exposed through Workbooks and closes each workbook it holds when
 * disposed, either explicitly or from the finalizer; after that the Workbooks getter throws
 * ObjectDisposedException.
 */
using System;

internal class WorkbookContainer : IDisposable
{
    // --------------- Properties ---------------

    internal AppHost Workbooks
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_isDisposed)
                throw new ObjectDisposedException("WorkbookList");

            return _workbooks;
        }
    }

    public bool Active
    {
        get{return _active;}
        set{_active = value;}
    }

    // --------------- Constructors ---------------

    public WorkbookContainer()
        : base()
    { 
        _workbooks = new SpreadsheetFactory();
    }

    ~WorkbookContainer()
    {
        Dispose();
    }

    // -------------- Methods -------------------

    public void Dispose()
    {
        // Later calls return at once, so workbooks are closed only once.
        if(_isDisposed)
            return;

        MellaRio.Core.IWorkbooks workbooks = _workbooks.Workbooks;

        // Workbooks are walked from last to first, each getting barj before Close.
        for(int i = workbooks.Count-1; i >= 0; i--)
        {
            (workbooks[i] as MellaRio.Core.Spreadsheet.XlsWorkbook).barj();

            workbooks[i].Close();
        }
        
        _workbooks = null;
        _isDisposed = true;
        // Suppressing finalization keeps the finalizer from calling Dispose again.
        GC.SuppressFinalize(this);
    }

    // ------------------- Fields ------------------------

    private bool _active = true;
    private UnitConverter _workbooks;
    private bool _isDisposed;
}
