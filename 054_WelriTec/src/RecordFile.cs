/*
 * Reads and writes a list of DataSpaceReference records preceded by two Int32 values, a header
 * length and a record count, both going through CipherUtility. Reading keeps the header length as
 * given and skips any header bytes beyond the eight it understands. Save writes that stored
 * length, then the current record count, then each record in list order.
 */
using System;
using System.IO;
using System.Collections.Generic;

[CLSCompliant(false)]
internal class RecordFile
{
    #region Fields
    private const int ANNOT_INFO_LENGTH = 8;

    /// <summary>
    /// Defaults to 8, the size of the two Int32 header fields.
    /// </summary>
    int m_nAnnotInfoLength = ANNOT_INFO_LENGTH;

    List<DataSpaceReference> m_lAnnotInfos = new List<DataSpaceReference>();

    CipherUtility m_streamHelper = new CipherUtility();
    #endregion

    #region Properties
    internal List<DataSpaceReference> Records
    {
        get { return this.m_lAnnotInfos; }
    }
    #endregion

    #region Methods
    internal RecordFile()
    {
    }

    internal RecordFile(Stream stream)
    {
        if (stream != null)
        {
            byte[] buffer = new byte[4];

            m_nAnnotInfoLength = this.m_streamHelper.ReadToInt32(stream, buffer);
            Int32 nCount = this.m_streamHelper.ReadToInt32(stream, buffer);

            long remaining = stream.Length - stream.Position;

            // Capacity is reserved ahead only when the count fits within the bytes left, so a
            // large count does not allocate up front; the loop still runs nCount times.
            if (m_lAnnotInfos.Capacity < nCount && nCount <= remaining)
                this.m_lAnnotInfos.Capacity = nCount;

            if (m_nAnnotInfoLength != ANNOT_INFO_LENGTH)
                stream.Position += m_nAnnotInfoLength - ANNOT_INFO_LENGTH;

            for (int i = 0; i < nCount; ++i)
            {
                // Each record reads its own bytes, advancing the stream for the next one.
                DataSpaceReference info = new DataSpaceReference(stream);

                m_lAnnotInfos.Add(info);
            }
        }
        else
        {
            throw new ArgumentNullException("stream");
        }
    }

    internal void Save(Stream stream)
    {
        if (stream != null)
        {
            this.m_streamHelper.WriteToStream(stream, m_nAnnotInfoLength);

            Int32 nCount = m_lAnnotInfos.Count;

            this.m_streamHelper.WriteToStream(stream, nCount);

            for (int i = 0; i < nCount; ++i)
            {
                DataSpaceReference info = m_lAnnotInfos[i];

                info.SaveToStream(stream);
            }
        }
        else
        {
            throw new ArgumentNullException("stream");
        }
    }
    #endregion
}
