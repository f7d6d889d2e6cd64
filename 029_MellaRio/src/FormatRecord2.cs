/*
 * Reads and writes a record holding a 16-bit format index and a format string. The body is a
 * 2-byte index, a 2-byte character count, one flag byte and then the characters.
 * InfillInternalData always writes the flag as 1 and the text as UTF-16, which is why GetStoreSize
 * counts two bytes per character. Both writing methods rely on the FormatText setter keeping
 * m_strLength in step with the text.
 */
using System;
using System.Linq;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [RecordType( TBIFFRecord.Format )]
	[CLSCompliant(false)]
	internal class FormatRecord2 : BiffRecordRaw, IRecordStorage
    {
        #region Consts

        #endregion

        #region Fields

        [FieldLayout( 0, 2 )]
        private ushort m_ifmt;
        [FieldLayout( 2, 2 )]
        private ushort m_strLength;
        private string m_strFormat = string.Empty;

        #endregion

        #region Properties

        public int Index
        {
            get { return m_ifmt; }
            // The cast keeps only the low 16 bits, so 70000 is stored as 4464.
            set { m_ifmt = (ushort)value; }
        }

        public string FormatText
        {
            get { return m_strFormat; }
            set
            {
                // m_strLength is recomputed only when the text actually changes.
                if (m_strFormat != value)
                {
                    m_strFormat = value;
                    m_strLength = (ushort)m_strFormat.Length;
                }
            }
        }

        public override int MinimumRecordSize => DataLength;
        public int DataLength
        {
            get { return 5; }
        }

        #endregion

        #region Constructor

        public FormatRecord2() { }
        public FormatRecord2( System.IO.Stream stream, out int iLength ) : base( stream, out iLength ) { }
        public FormatRecord2( int iSize ) : base( iSize ) { }

        #endregion

        #region Methods

		public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
		{
            // Read data from Stream
            m_ifmt = provider.ReadUInt16( iOffset );
            m_strLength = provider.ReadUInt16( iOffset + 2 );
            int iStrPos = 0;
            // Assigning through FormatText resets m_strLength to the character count of the text
            // read. iStrPos receives a count that, added to the 5-byte header, must equal
            // m_iLength, or loading fails.
            FormatText = provider.ReadString( iOffset + 4, m_strLength, out iStrPos, false );

            // StringData check
            if( m_iLength != 5 + iStrPos )
                throw new TableLoadException( "SERIESLIST record" );
		}

		public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			m_iLength = GetStoreSize(version);
			provider.WriteUInt16(iOffset, m_ifmt);
			provider.WriteUInt16(iOffset + 2, m_strLength);
			provider.WriteByte(iOffset + 4, 1);
			provider.WriteBytes(iOffset + 5, Encoding.Unicode.GetBytes(m_strFormat), 0, m_strLength * 2);
		}

		public override int GetStoreSize(ExcelVersion version)
		{
			// Example: "0.00" has 4 characters, giving 5 + 4 * 2 = 13 bytes; an empty format gives
			// the 5-byte minimum.
			return 5 + m_strLength * 2;
		}

        #endregion
    }
