/*
 * Exposes a fixed-length UTF-16 text region stored in the record data right after a
 * PackedOffsetRecord-sized prefix. GetCharCount sets the length of that region.
 */
using System;
using System.Text;

internal partial class UnicodeStringPacket : DataRecord
{
	// Constructors
	public UnicodeStringPacket( ExportSessionBase session, ushort recordCode, ushort length, byte[] data ) : base( session, recordCode, length, data )
	{
	}

	// Accessors
	public unsafe string Text
	{
		get
		{
			int charCount = GetCharCount();
			// A count of zero or less means there is no text, so the getter returns empty and the
			// setter does nothing.
			if( charCount <= 0 )
				return string.Empty;

			byte[] tmpBuff = new byte[charCount * 2];
			Array.Copy( Data, sizeof(PackedOffsetRecord), tmpBuff, 0, tmpBuff.Length );
			return Encoding.Unicode.GetString( tmpBuff );
		}
		set
		{
			int charCount = GetCharCount();
			if( charCount <= 0 )
				return;

			byte[] tmpBuff = Encoding.Unicode.GetBytes( value );
			// A longer value is cut to charCount characters. A shorter one is zero-padded, so for
			// charCount 3, the text "ab" fills 4 bytes plus 2 zero bytes.
			if( tmpBuff.Length >= charCount * 2 )
			{
				Array.Copy( tmpBuff, 0, Data, sizeof(PackedOffsetRecord), charCount * 2 );
			}
			else
			{
				byte[] padded = new byte[charCount * 2];
				Array.Copy( tmpBuff, padded, tmpBuff.Length );
				Array.Copy( padded, 0, Data, sizeof(PackedOffsetRecord), padded.Length );
			}
		}
	}
}
