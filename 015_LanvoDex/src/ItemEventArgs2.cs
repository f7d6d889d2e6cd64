/*
 * Event arguments that carry one PdfWriter2, read back through Payload.
 */
using System;

internal class ItemEventArgs2 : EventArgs
{
    private PdfWriter2 payload;

    public PdfWriter2 Payload()
    {
        return this.payload;
    }

    public ItemEventArgs2(PdfWriter2 writer)
    {
        // A null writer is rejected here, so Payload never returns null.
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        this.payload = writer;
    }
}
