using System;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;

///<summary>
///Writes a set of objects into a single object stream.
///</summary>
internal class PdfFileWriter : ContentStream
{
    #region Fields

    private MemoryStream m_stream;
    ///<summary>
    ///Stream writer.
    ///</summary>
    private StreamWriter m_writer;
    private PdfWriter m_data;
    
    ///<summary>
    ///Main collection holding all the elements.
    ///</summary>
    private OrderedMap m_elements;
    private PdfDocumentBase m_document;
    #endregion
    #region Properties
    ///<summary>
    ///Gets the number of written objects.
    ///</summary>
    internal int Count
    {
        get { return m_elements.Count; }
    }
    #endregion
    #region Constructor
    ///<summary>
    ///Initializes a new instance of the <see cref="PdfFileWriter"/> class.
    ///</summary>
    internal PdfFileWriter(PdfDocumentBase document)
    {
        if(document == null)
            throw new ArgumentNullException("document");
        m_document =document;
        m_stream = new MemoryStream(1000);
        m_data = new PdfWriter(m_stream);
        m_data.SetDocument(m_document);
        m_elements = new OrderedMap(16);
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Save the object in the list.
    /// </summary>
    ///<param name="obj">The object to save.</param> 
    ///<param name="reference">The reference of the object.</param>
    public void WriteObject(PdfObject obj, IndirectReference reference)
    {
        long position = m_data.Position;
        m_elements.Add(position, reference.ObjectNumber);
        PdfSecurity security = m_document.Security;
        bool enabled = security.Enabled;
        security.Enabled = false;
        obj.Accept(m_data);
        security.Enabled = enabled;
        m_data.WriteName(PdfNamedAction.DecryptString("", 14));
    }
    /// <summary>
    /// Returns the index of the given element.
    /// </summary>
    /// <param name="position"> The offset of the element
    /// in the internal MemoryStream.</param>
    /// <returns></returns>
    public int LookupObjectIndex(long position)
    {
        return m_elements.IndexOfValue(position);
    }
    #endregion
    #region Overrides
    public override void WriteTo(IPdfWriter pdfWriter)
    {
        MemoryStream tempStream = new MemoryStream((int)m_stream.Length + 100);
        using(tempStream)
        {
            StreamWriter writer = new StreamWriter(tempStream);
            m_writer = writer;
            using (writer)
            {
                WriteObjectPositions();
                m_writer.Flush();
                SetProperty(PdfNamedAction.DecryptString("", 5), new PdfNumber(m_writer.BaseStream.Position));

                WriteData();
                m_writer.Flush();

                SetBytes(tempStream.ToArray());
            }
        }

        SetProperty(PdfNamedAction.DecryptString("", 5), new PdfNumber(m_elements.Count));
        SetProperty(PdfNamedAction.DecryptString("", 5), new PdfName(PdfNamedAction.DecryptString("", 5)));
        base.WriteTo(pdfWriter);
    }
    /// <summary>
    /// Writes the main physical stream data. 
    /// </summary>
    private void WriteData()
    {
        byte[] data = m_stream.ToArray();
        m_writer.BaseStream.Write(data, 0, data.Length);
    }
    /// <summary>
    /// Writes the position of all objects in the stream.
    /// </summary>
    private void WriteObjectPositions()
    {
        foreach (long offsetKey in m_elements.GetKeyList())
        {
            m_writer.Write(((System.Collections.IDictionary)m_elements)[offsetKey]);
            m_writer.Write(" 0");
            m_writer.Write(offsetKey);
            m_writer.Write(" 0");
        }
    }
    #endregion

    #region ObjectEntry Classes
    private class ObjectEntry
    {
        internal PdfObject Target;
        internal int Stage;
        internal ObjectEntry(PdfObject target)
        {
            this.Target = target;
            this.Stage = 0;
        }
    }
    #endregion
}
