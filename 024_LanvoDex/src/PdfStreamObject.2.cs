/*
 * Holds a status, an enabled flag and an object number as plain read/write properties. Saving
 * writes only the stream keyword and a line break to the given writer.
 */
using LanvoDex.General.Paper.Base.Zip;
using LanvoDex.IO;

internal class PdfStreamObject : IEnabledCheck
{
    private PrimitiveStatus m_status;

    private bool m_bWritten = false;
    private int m_objectNumber;
    public PrimitiveStatus Status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_status = value;
        }
    }
    /// <summary>
    /// The flag is stored in m_bWritten, which starts as false.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return m_bWritten;
        }
        set
        {
            m_bWritten = value;
        }
    }
    public int ObjectNumber
    {
        get
        {
            return m_objectNumber;
        }
        set
        {
            m_objectNumber = value;
        }
    }
    public PdfStreamObject()
    {
    }
    public void Save(IPrimitiveStatusTarget writer)
    {
        // The keyword ends with a carriage return and a line feed. No data or closing keyword is
        // written here.
        writer.Write("stream\r\n");
    }
}
