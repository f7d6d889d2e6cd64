/*
 * Collects serialized objects in a memory buffer and records each one's buffer offset with its
 * object number. WriteTo then emits them as stream data that starts with one text entry per
 * recorded object, followed by the buffered object bytes. Every WriteObject call must come before
 * WriteTo, which reads both the recorded offsets and the buffer.
 */
using System;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;


internal class PdfDocumentWriter : CMapDataSink
{
    private StreamWriter m_stream;
    private MemoryStream m_buffer;
    private PdfWriter m_writer;
    private PdfDocumentBase m_document;
    
    #region Properties

    internal int ObjectCount
    {
        get
        {
            return m_subsection.Count;
        }
    }

    #endregion

    #region Constructors

    internal PdfDocumentWriter(PdfDocumentBase document)
    {
        if (document == null)
            throw new ArgumentNullException("document");
        
        m_document = document;
        m_buffer = new MemoryStream(1000);
        m_writer = new PdfStreamWriter(m_buffer);
        m_writer.SetDocument(m_document);
        m_subsection = new Subsection(16);
    }
    #endregion

    #region Methods
    public void WriteObject(IToggle obj, IntegerPair entry)
    {
        long oP = m_writer.Position;
        // The position is read before Save, so it marks where this object's bytes begin in
        // m_buffer.
        m_subsection.Add(oP, entry.First);
        PdfSecurity security = m_document.Security;
        bool enabled = security.Enabled;
        // Security is switched off only around Save, and its earlier state is restored afterward.
        security.Enabled = false;
        obj.Save(m_writer);
        security.Enabled = enabled;
        m_writer.Write("\n");
    }

    public int FindObjectIndex(long position)
    {
        return m_subsection.IndexOf(position);
    }

    public override void WriteTo(PdfWriter writer)
    {
        using (MemoryStream temp = new MemoryStream((int)m_buffer.Length + 100))
        {
            using (m_stream = new StreamWriter(temp))
            {
                Items();
                // StreamWriter buffers text, so this flush makes BaseStream.Position equal the
                // byte length of the entries. It must also precede WriteBuffer, which writes to
                // BaseStream directly; otherwise the entries would land after the data.
                m_stream.Flush();
                SetProperty(PdfNamedAction.b("", 8), new PdfNumber(m_stream.BaseStream.Position));
                WriteBuffer();
                m_stream.Flush();
                SetData(temp.ToArray());
            }
        }
        // Size is the count of objects recorded by WriteObject.
        SetProperty("Size", new PdfNumber(m_subsection.Count));
        SetProperty(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
        base.Save(writer);
    }

    private void WriteBuffer()
    {
        byte[] data = m_buffer.ToArray();
        m_stream.BaseStream.Write(data, 0, data.Length);
    }

    private void Items()
    {
        long oP;
        // Each entry reads as object number, offset and n, such as "5 120 n " for object 5 at
        // buffer offset 120.
        foreach (long offset in m_subsection.Keys)
        {
            oP = offset;
            m_stream.Write(m_subsection.ObjectNumber(oP));
            m_stream.Write(" "); 
            m_stream.Write(oP); 
            m_stream.Write(" n \n"); 
        }
    }
    #endregion

    private class ObjectReference
    {
        internal IToggle Target;
        internal int Offset;

        internal ObjectReference(IToggle target)
        {
            Target = target;
            Offset = 0;
        }
    }
}
