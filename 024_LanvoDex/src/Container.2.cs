/*
 * Holds a list of Entry records behind a trailer block. Read checks the stream against a fixed
 * signature, loads the trailer, and then loads as many entries as the trailer's count reports.
 * Write rebuilds the trailer from that same signature with the current count before saving each
 * entry.
 */
using System;
using System.Collections;
using System.IO;

internal class Container : RecordBase
{
    #region Fields
    private ArrayList m_entries;
    private ByteBuffer6 m_trailer;
    #endregion

    #region Constructors
    internal Container()
    {
        m_trailer = new ByteBuffer6();
        m_entries = new ArrayList();
    }
    #endregion

    #region Properties
    internal ArrayList Entries
    {
        get { return m_entries; }
    }

    internal ByteBuffer6 Trailer
    {
        get { return m_trailer; }
        set { m_trailer = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// The same signature both validates incoming data in Read and seeds the trailer written out in
    /// Write.
    /// </summary>
    public static KeyCollection2 CreateSignature()
    {
        KeyCollection2 signature = new KeyCollection2();
        signature.SetAltShort((short)0);
        signature.SetInt(61722);
        return signature;
    }

    protected override void Read(BinaryReader reader)
    {
        if (!KeyCollection2.MatchesStream(CreateSignature(), reader))
            throw new Exception(string.Empty);

        Trailer.Load(reader);
        for (int i = 0; i < Trailer.GetEntryCount(); i++)
        {
            Entry entry = new Entry();
            entry.Load(reader);
            Entries.Add(entry);
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        // Any trailer loaded by Read is replaced here, so only the signature and the values set
        // below are written.
        Trailer = CreateSignature().BuildKey();
        Trailer.SetEntryCount((short)Entries.Count);
        // The data length is four per entry, so 3 entries give 12.
        Trailer.SetDataLength((long)(Entries.Count * 4));
        Trailer.Save(writer);
        foreach (Entry entry in Entries)
        {
            entry.Save(writer);
        }
    }
    #endregion
}
