/*
 * Collects PDF objects into an in-memory body and, on output, puts a text table in front of that
 * body, built from the offsets recorded in uyt. WriteObject must be called for each object before
 * WriteDocument. WriteDocument joins the table and the body into Bytes, sets dictionary entries
 * through izx and then passes the writing to the base class.
 */
using System;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;

internal partial class PdfXrefWriter : PdfStream
{
    private MemoryStream body;
    private StreamWriter tableWriter;
    private IStreamSource bodyWriter;
    private PdfDocumentBase document;

    internal int ObjectCount
    {
        get { return uyt.Count; }
    }

    internal PdfXrefWriter(PdfDocumentBase document)
    {
        int key = 10;
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        this.document = document;
        body = new MemoryStream(1000);
        bodyWriter = new PdfStreamWriter(body);
        bodyWriter.__n4e07408562bedb8b60ce05c1(this.document);
        uyt = new SortedTable(16);
    }

    public void WriteObject(IEnabledState obj, IndirectReference reference)
    {
        int key = 11;
        // The offset is read before the object is written, so it marks where the object starts
        // within body.
        long offset = bodyWriter.__n4e07408562bedb8b60ce05c1();
        uyt.__nb17ef6d19c7a5b1ee83b907c(offset, reference.ObjectNumber);
        PdfSecurity security = document.Security;
        bool enabled = security.Enabled;
        // Security is switched off while the object writes itself, then set back to its previous
        // value.
        security.Enabled = false;
        obj.__n4e07408562bedb8b60ce05c1(bodyWriter);
        security.Enabled = enabled;
        bodyWriter.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", key));
    }

    public int GetOffset(long value)
    {
        return uyt.IndexOfValue(value);
    }

    public override void WriteDocument(IStreamSource writer)
    {
        int key = 9;
        using (MemoryStream table = new MemoryStream((int)body.Length + 100))
        {
            tableWriter = new StreamWriter(table);
            WriteEntries();
            // StreamWriter buffers text, so it is flushed before BaseStream.Position is read; the
            // position then equals the length of the entry text.
            tableWriter.Flush();
            izx(PdfNamedAction.b("", key), new PdfNumber(tableWriter.BaseStream.Position));
            // CopyBody writes straight to the base stream and bypasses the writer's buffer, so the
            // entries must be flushed first or they would end up after the body.
            CopyBody();
            tableWriter.Flush();
            Bytes = table.ToArray();
        }
        izx(PdfNamedAction.b("", key), new PdfNumber(uyt.Count));
        izx(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
        base.rif(writer);
    }

    private void CopyBody()
    {
        byte[] data = body.ToArray();
        tableWriter.BaseStream.Write(data, 0, data.Length);
    }

    private void WriteEntries()
    {
        int key = 12;
        foreach (long offset in uyt.__n670671cd97404156226e5079())
        {
            tableWriter.Write(uyt.__n6f4b6612125fb3a0daecd279(offset));
            tableWriter.Write(PdfNamedAction.b("", key));
            tableWriter.Write(offset);
            tableWriter.Write(PdfNamedAction.b("", key));
        }
    }

    private class PendingObject
    {
        internal IEnabledState Item;
        internal int Index;

        internal PendingObject(IEnabledState item)
        {
            Item = item;
            Index = 0;
        }
    }
}
