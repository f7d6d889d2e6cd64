/*
 * Maps string operator codes to handler methods. Dispatch looks the code up in a static table that
 * is built on first use, gets an index, and calls the matching handler. Most handlers only call
 * amwt on the object from __n4a44dc15364204a80fe80e90. ReadPageCount, SetScale and SetRotation
 * first check the CountGuard. When it has items, they read a number through amwx and store it in
 * the Anchor, Start or End field of the RenderMetrics sink. Codes that are null or not in the
 * table are ignored.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class NamedActionHandler2 : ContentOperatorBase
{
    /// <summary>
    /// Built in the constructor from the same object the handlers call, and used to gate the reads
    /// in the three value handlers.
    /// </summary>
    private CountGuard timer;
    private RenderMetrics resultSink;

    #region Constructors

    public NamedActionHandler2(IContentHost process, RenderMetrics reader)
        : base(process)
    {
        this.resultSink = reader;
        this.timer = new CountGuard(__n4a44dc15364204a80fe80e90());
    }

    #endregion

    #region ContentOperatorBase Members

    public override void Dispatch(string opCode)
    {
        // Dictionary.TryGetValue throws on a null key, so null has to return here first.
        if (opCode == null) return;

        // The table is stored in a static field, so it is built once and shared by all instances.
        if (KeywordTables.LookupTable095 == null)
        {
            // The capacity matches the 18 keys added below.
            Dictionary<string, int> table = new Dictionary<string, int>(18);
            table.Add(PdfNamedAction.b("", 15), 0);
            table.Add(PdfNamedAction.b("", 15), 1);
            table.Add(PdfNamedAction.b("", 15), 2);
            table.Add(PdfNamedAction.b("", 15), 3);
            table.Add(PdfNamedAction.b("", 15), 4);
            table.Add(PdfNamedAction.b("", 15), 5);
            table.Add(PdfNamedAction.b("", 15), 6);
            table.Add(PdfNamedAction.b("", 15), 7);
            table.Add(PdfNamedAction.b("", 15), 8);
            table.Add(PdfNamedAction.b("", 15), 9);
            table.Add(PdfNamedAction.b("", 15), 10);
            table.Add(PdfNamedAction.b("", 15), 11);
            table.Add(PdfNamedAction.b("", 15), 12);
            table.Add(PdfNamedAction.b("", 15), 13);
            table.Add(PdfNamedAction.b("", 15), 14);
            table.Add(PdfNamedAction.b("", 15), 15);
            table.Add(PdfNamedAction.b("", 15), 16);
            table.Add(PdfNamedAction.b("", 15), 17);
            KeywordTables.LookupTable095 = table;
        }

        int index;
        // Codes that are not in the table are dropped silently.
        if (!KeywordTables.LookupTable095.TryGetValue(opCode, out index)) return;

        // Each case number must match the index given to its key above. Reordering either list
        // changes which handler a code reaches.
        switch (index)
        {
            case 0: { this.CloseDocument(); break; }
            case 1: { this.PrintDocument(); break; }
            case 2: { this.SaveDocument(); break; }
            case 3: { this.OpenDocument(); break; }
            case 4: { this.GoToFirstPage(); break; }
            case 5: { this.GoToLastPage(); break; }
            case 6: { this.ReadPageCount(); break; }
            case 7: { this.SetScale(); break; }
            case 8: { this.SetRotation(); break; }
            case 9: { this.ShowHelp(); break; }
            case 10: { this.ShowAbout(); break; }
            case 11: { this.ShowSettings(); break; }
            case 12: { this.ShowLicense(); break; }
            case 13: { this.ShowStatus(); break; }
            case 14: { this.ResetView(); break; }
            case 15: { this.ZoomIn(); break; }
            case 16: { this.ZoomOut(); break; }
            case 17: { this.RefreshView(); break; }
        }
    }

    /// <summary>
    /// This body and several below are the same. Only the dispatch index tells them apart.
    /// </summary>
    public void CloseDocument()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void PrintDocument()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void SaveDocument()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void OpenDocument()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void GoToFirstPage()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void GoToLastPage()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ReadPageCount()
    {
        if (this.timer.HasItems())
        {
            double value = __n4a44dc15364204a80fe80e90().amwx();
            // The cast to long drops the fraction toward zero, so 12.9 is stored as 12.
            this.resultSink.Anchor = (long)value;
        }
        // amwt runs whether or not a value was read.
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void SetScale()
    {
        // Unlike ReadPageCount, this handler and SetRotation do not call amwt afterwards.
        if (this.timer.HasItems())
        {
            double value = __n4a44dc15364204a80fe80e90().amwx();
            this.resultSink.Start = value;
        }
    }

    public void SetRotation()
    {
        if (this.timer.HasItems())
        {
            double value = __n4a44dc15364204a80fe80e90().amwx();
            this.resultSink.End = value;
        }
    }

    public void ShowHelp()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ShowAbout()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ShowSettings()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ShowLicense()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ShowStatus()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ResetView()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ZoomIn()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ZoomOut()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void RefreshView()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    #endregion
}
