/*
 * Reads and writes a record that pairs an ASCII property name with a UTF-16 value. The body is a
 * 7-byte header followed by the name bytes and then the value bytes. The header holds two fixed
 * bytes, a 4-byte value byte count and a 1-byte name length. ParseStructure skips the two fixed
 * bytes, checks both lengths against the record size and then reads the strings.
 * InfillInternalData writes the strings first and back-fills their lengths into the header slots
 * it skipped. It sets m_iLength from GetStoreSize, so that sum must match the bytes actually
 * written.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [RecordType( TBIFFRecord.CustomProperty )]
	[CLSCompliant(false)]
	internal class CustomPropertyRecord : BiffRecordRaw, IRecordStorage
	{
		private static readonly byte[] m_iFrbVersion={0x00,0x10}; 
        #region Consts
        private const int DEF_HEADER_SIZE = 7;
        /// <summary>
        /// Caps PropertyName so its length fits the single name-length byte of the header; ASCII
        /// gives one byte per character, so 255 characters need at most 255 bytes.
        /// </summary>
        private const int DEF_MAX_NAME_LENGTH = 255;
        #endregion

        #region Fields

        private string m_strNameValue;
        private string m_strPropertyName;

        #endregion

		#region Constructor

		public CustomPropertyRecord() { }
		public CustomPropertyRecord(System.IO.Stream stream, out int iLength) : base(stream, out iLength) { }
		public CustomPropertyRecord(int iSize) : base(iSize) { }

		#endregion

		#region Properties

		public string PropertyName
		{
			get{return m_strPropertyName;}
			set
			{
				if (value == null)
					throw new ArgumentNullException("PropertyName");
				if (value.Length == 0)
					throw new ArgumentException("PropertyName must have a non-empty value");
                if (value.Length > DEF_MAX_NAME_LENGTH)
					throw new ArgumentException("PropertyName must have 255 characters or less");
				m_strPropertyName = value;
			}
		}

		public string PropertyValue
		{
			get{return m_strNameValue;}
			// Unlike the name, the value has no upper length bound here; its byte count is stored
			// in a 4-byte header field.
			set
			{
                if (value == null)
					throw new ArgumentNullException("PropertyValue");
				if (value.Length == 0)
					throw new ArgumentException("PropertyValue must have a non-empty value");
				m_strNameValue = value;
			}
		}

		#endregion

		#region Methods

		public override int GetStoreSize(ExcelVersion version)
		{
			// Example: name "Author" (6 ASCII bytes) and value "abc" (6 UTF-16 bytes) give 7 + 6 +
			// 6 = 19 bytes.
			return DEF_HEADER_SIZE + Encoding.ASCII.GetByteCount(m_strPropertyName) + Encoding.Unicode.GetByteCount(m_strNameValue);
		}

		public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
		{
            iOffset += 2; // skip unknown bytes
            int iNameValueLength = provider.ReadInt32( iOffset );
            iOffset += 4;
            int iNameLength = provider.ReadByte( iOffset );
            iOffset++;
            int iDataSize = iSize - DEF_HEADER_SIZE;
            // Rejects lengths that would read past the record: with iSize 27 the data area is 20
            // bytes, so a 5-byte name leaves at most 15 bytes for the value.
            if (iNameLength > iDataSize || iNameValueLength < 0 || iNameValueLength > iDataSize - iNameLength)
                throw new TableLoadException( "CustomProperty record" );
			Encoding enc = Encoding.ASCII;
			m_strPropertyName = provider.ReadString(iOffset, iNameLength, enc, false);
			iOffset += iNameLength;
			m_strNameValue = provider.ReadString(iOffset, iNameValueLength, Encoding.Unicode, true);
		}
		public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{            
            m_iLength = GetStoreSize(version);
			provider.WriteBytes(iOffset, m_iFrbVersion, 0, m_iFrbVersion.Length);
            iOffset += m_iFrbVersion.Length;
            // iRPos marks the 4-byte value-length slot, and the name-length byte follows at iRPos
            // + 4; both are filled only after the strings are written, once their byte counts are
            // known.
            int iRPos = iOffset;
			iOffset += 4;
            ++iOffset;
			Encoding enc = Encoding.ASCII;
			byte[] nameInBytes = enc.GetBytes(m_strPropertyName);
            int iNameLength = nameInBytes.Length;
            provider.WriteBytes(iOffset, nameInBytes, 0, iNameLength);
			provider.WriteByte(iRPos + 4, (byte)iNameLength);
            iOffset += iNameLength;
            nameInBytes = System.Text.Encoding.Unicode.GetBytes(m_strNameValue);
            iNameLength = nameInBytes.Length;
            provider.WriteBytes(iOffset, nameInBytes, 0, iNameLength);
            provider.WriteInt32(iRPos, iNameLength);   		
		}

		#endregion
	}
