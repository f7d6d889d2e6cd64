/*
 * List of strings stored after a header holding a header byte size and an entry count. The stream
 * constructor reads both header words, skips any header bytes beyond the 8 it knows, checks the
 * count and then reads that many strings; Write emits the stored header size, the current count
 * and each string in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

    [CLSCompliant(false)]
    internal class StringTable
    {
        #region Constants
        const int Size = 8;
        #endregion

        #region Fields
        /// <summary>
        /// A new table reports the 8-byte header size.
        /// </summary>
        int m_cbList = Size;
        List<string> m_list = new List<string>();
        #endregion
        CryptoHelper m_helper = new CryptoHelper();

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        internal StringTable()
        {
        }
        /// <summary>
        /// Reads the list from stream.
        /// </summary>
        /// <param name="stream"></param>
        internal StringTable(Stream stream)
        {
            byte[] buffer = new byte[4];
            m_cbList = m_helper.ReadWord(stream, buffer);
            int count = m_helper.ReadWord(stream, buffer);
            if (m_cbList != Size)
                stream.Position += m_cbList - Size;
            // Negative counts and counts above the bytes left in the stream are rejected before
            // any string is read.
            if (count < 0 || count > stream.Length - stream.Position)
                throw new InvalidDataException("Invalid string table.");
            for (int i = 0; i < count; i++)
            {
                string item = m_helper.ReadString(stream);
                m_list.Add(item);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the list of strings.
        /// </summary>
        internal List<string> Entries
        {
            // Returns the live list, so changes made through it are what Write emits.
            get { return m_list; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the list to stream.
        /// </summary>
        /// <param name="stream"></param>
        internal void Write(Stream stream)
        {
            m_helper.WriteWord(stream, m_cbList);
            int count = m_list.Count;
            m_helper.WriteWord(stream, count);
            for (int i = 0; i < count; i++)
            {
                string item = m_list[i];
                m_helper.WriteString(stream, item);
            }
        }
        #endregion
    }
