/*
 * Reports item-count errors on the held panel's PDF document through PdfErrors, passing a message
 * from CreateListForRaisedException. InvstPerParam also finalises the XPS document and throws,
 * while CheckOperands only reports.
 */
using System;

internal class PanelItemCountCheck : panUtil
{
    UPanel pan;
    public PanelItemCountCheck(UPanel apan)
    {
        pan = apan;
    }
    
    public override void InvstPerParam()
    {
        String str = CreateListForRaisedException();
        PdfErrors.TooManyItemsInDict(pan.PDFDoc, pan.PDFDoc.Info, PdfErrors.GetPdfObjectKey(5, 10), PdfErrors.GetPdfObjectKey(5, 10), new Object[] {str});
        pan.stXPSDoc.finaliseDocument();
        // The exception carries the same message given to the error report.
        throw new System.Exception(str);
    }
    public override void CheckOperands()
    {
        String str = CreateListForRaisedException();
        PdfErrors.TooFewItemsInDict(pan.PDFDoc, pan.PDFDoc.Info, PdfErrors.GetPdfObjectKey(4, 16), PdfErrors.GetPdfObjectKey(4, 16), new Object[] {str});
    }
}
