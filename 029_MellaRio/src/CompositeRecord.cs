/*
 * Builds the payload of a record tagged 430 that describes a link, in one of several layouts
 * chosen by the caller. WriteOperand dispatches on the link's kind to WriteShortValue, WriteEmpty,
 * WriteString or WriteStringTable, and WritePathRecord encodes a path. Each writer sets Size() and
 * replaces the shared data buffer, so the last writer called wins. WriteSubRecords must run after
 * a writer: it emits a 4-byte tag/size header, then data, then any overflow packets that
 * WriteStringTable stored in m_Continues.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using System.Collections;
using System.Windows.Forms;

internal class CompositeRecord : PacketBase
{
	/// <summary>
	/// Overflow ValuePacket chunks of sheet entries that did not fit under the 8224-byte limit;
	/// null until WriteStringTable overflows, and never cleared by the other writers.
	/// </summary>
	private System.Collections.ArrayList m_Continues;

	internal CompositeRecord()
	{
		Tag( (Int16)430 );
	}

	internal void WriteOperand( ExternalLink link, int sheetCount )
	{
		// Kinds not listed here leave Size() and data unchanged.
		switch ( link.Kind() )
		{
			case RecordKind.Internal:
				WriteShortValue((ushort)sheetCount);
				break;
			case RecordKind.AddIn:
				WriteEmpty();
				break;
			case RecordKind.Dde:
			case RecordKind.Ole:
				WriteString( link.Target() );
				break;
			case RecordKind.External:
				WriteStringTable( link.Target(), link.SheetNames() );
				break;
		}

	}

	/// <summary>
	/// Four-byte payload: the value in bytes 0-1 in BitConverter's byte order, then the fixed bytes
	/// 0x01 0x04; e.g. 3 on a little-endian machine gives 03 00 01 04.
	/// </summary>
	internal void WriteShortValue(ushort value)
	{
		Size((Int16)4);
		data = new byte[Size()];
		data[0] = BitConverter.GetBytes(value)[0];
		data[1] = BitConverter.GetBytes(value)[1];
		data[2] = 0x01;
		data[3] = 0x04;
	}

	/// <summary>
	/// Four bytes with byte 1 left zero: 01 00 01 3A.
	/// </summary>
	internal void WriteEmpty()
	{
		Size( (Int16)4 );
		data = new byte[Size()];

		data[ 0 ] = 0x01;
		data[ 2 ] = 0x01;
		data[ 3 ] = 0x3A;
	}

	/// <summary>
	/// Layout: bytes 0-1 zero, bytes 2-3 the character count, byte 4 a flag, then the bytes from
	/// NameValidator.adjt. The flag is 0 when the byte count equals the character count and 1
	/// otherwise; e.g. a 3-character name yielding 3 bytes gives Size 8 and flag 0.
	/// </summary>
	internal void WriteString( string name )
	{
		byte[]	t_Buffer = NameValidator.adjt(name);

		Size( (Int16)( 5 + t_Buffer.Length ) );
		data = new byte[Size()];

		// Copies the first two of the int's four bytes, which on a little-endian machine are its
		// low 16 bits.
		Array.Copy( BitConverter.GetBytes( name.Length ), 0, data, 2, 2 );
		data[ 4 ] = ( name.Length == t_Buffer.Length ) ? (byte)0x00 : (byte)0x01;

		Array.Copy( t_Buffer, 0, data, 5, t_Buffer.Length );
	}

	/// <summary>
	/// Puts the header (sheet count, file name length, flag, file name bytes) and as many sheet
	/// entries as fit under 8224 bytes into data, and moves the remaining entries into ValuePacket
	/// chunks in m_Continues. Each sheet entry is a 2-byte character count, a 1-byte flag and the
	/// encoded bytes; a null encoding contributes only the 3 header bytes.
	/// </summary>
	internal void WriteStringTable( string fileName, string[] sheetNames )
	{
		byte[]			t_SIBuff = NameValidator.adjt(fileName);
		byte[][]		t_CritStringBuff = new byte[sheetNames.Length][];
		int				t_BreakPos1 = -1, t_BreakPos2, t_Counter;

		Size( (Int16)( 5 + t_SIBuff.Length ) );

		// First pass: encodes every sheet name and grows Size() entry by entry until the next one
		// would pass 8224; t_BreakPos1 is the first index that does not fit, after which the loop
		// only encodes. Example: with Size() at 8200 and a sheet needing 3 + 30 bytes, 8233 >
		// 8224, so that sheet starts the overflow.
		for (t_Counter = 0; t_Counter < sheetNames.Length; t_Counter++)
		{
			t_CritStringBuff[t_Counter] = NameValidator.adjt(sheetNames[ t_Counter ]);
			
			if (t_BreakPos1 == -1)
			{
				int				t_DataSizeToAdd = 3 + ( t_CritStringBuff[ t_Counter ] == null ? 0 : t_CritStringBuff[ t_Counter ].Length ); 

				if (Size() + t_DataSizeToAdd > 8224)
					t_BreakPos1 = t_Counter;
				else
				{
					Size( (Int16)(Size() + t_DataSizeToAdd ) );
					continue;
				}
			}
		}
		
		// t_LOOP is the number of sheet entries that go into data itself.
		int t_LOOP;

		if (t_BreakPos1 != -1)
			t_LOOP = t_BreakPos1;
		else
			t_LOOP = sheetNames.Length;

		int t_LoopCounter;

		data = new byte[Size()];

		// Bytes 0-1 hold the total sheet count, including sheets moved into overflow packets.
		Array.Copy( BitConverter.GetBytes( (Int16)sheetNames.Length ), 0, data, 0, 2 );
		Array.Copy( BitConverter.GetBytes( (Int16)fileName.Length ), 0, data, 2, 2 );

		data[ 4 ] = ( fileName.Length == t_SIBuff.Length ) ? (byte)0x00 : (byte)0x01;
		Array.Copy( t_SIBuff, 0, data, 5, t_SIBuff.Length );

		int t_DataStep = 5 + t_SIBuff.Length;

		// Writes entries 0..t_LOOP-1 back to back after the file name; t_DataStep ends at Size()
		// because the same 3 + length sizes were summed in the first pass.
		for (t_LoopCounter = 0; t_LoopCounter < t_LOOP; t_LoopCounter++)
		{
			Array.Copy( BitConverter.GetBytes( (Int16)sheetNames[ t_LoopCounter ].Length ), 0, data, t_DataStep, 2 );

			if (t_CritStringBuff[ t_LoopCounter ] == null)
			{
				data[ t_DataStep + 2 ] = 0;
				t_DataStep += 3;
				continue;
			}

			data[ t_DataStep + 2 ] = ( sheetNames[ t_LoopCounter ].Length == t_CritStringBuff[ t_LoopCounter ].Length ) ? (byte)0x00 : (byte)0x01;
			Array.Copy( t_CritStringBuff[ t_LoopCounter ], 0, data, t_DataStep + 3, t_CritStringBuff[ t_LoopCounter ].Length );

			t_DataStep += ( 3 + t_CritStringBuff[ t_LoopCounter ].Length );
		}

		// Nothing overflowed, so m_Continues keeps whatever it held before this call.
		if ( t_BreakPos1 == -1 )
			return;
#region
		t_BreakPos2 = t_BreakPos1;

		int				t_BreakCount = 0;
		m_Continues = new System.Collections.ArrayList();
		// Second pass over the overflow entries: t_BreakCount sums the pending chunk's size and
		// t_BreakPos2 marks its first entry. When the next entry would push the chunk past 8224
		// bytes, entries t_BreakPos2..t_Counter-1 are packed into a ValuePacket and the count
		// restarts with the current entry.
		for (t_Counter = t_BreakPos1; t_Counter < ( sheetNames.Length ); t_Counter++)
		{
			int				t_DataSizeToAdd = 3 + ( t_CritStringBuff[ t_Counter ] == null ? 0 : t_CritStringBuff[ t_Counter ].Length ); 
#region
			if (t_BreakCount + t_DataSizeToAdd > 8224)
			{
#region
				byte[]			t_DataToWrite = new byte[ t_BreakCount ];
				t_DataStep = 0;
				
				for (; t_BreakPos2 < t_Counter; t_BreakPos2++)
				{
					Array.Copy( BitConverter.GetBytes( (Int16)sheetNames[ t_BreakPos2 ].Length ), 0, t_DataToWrite, t_DataStep, 2 );

					if (t_CritStringBuff[ t_BreakPos2 ] == null)
					{
						t_DataToWrite[ t_DataStep + 2 ] = 0;
						t_DataStep += 3;
						continue;
					}

					t_DataToWrite[ t_DataStep + 2 ] = ( sheetNames[ t_BreakPos2 ].Length == t_CritStringBuff[ t_BreakPos2 ].Length ) ? (byte)0x00 : (byte)0x01;
					Array.Copy( t_CritStringBuff[ t_BreakPos2 ], 0, t_DataToWrite, t_DataStep + 3, t_CritStringBuff[ t_BreakPos2 ].Length );
					t_DataStep += ( 3 + t_CritStringBuff[ t_BreakPos2 ].Length );
				}
				ValuePacket t_Continue = new ValuePacket();
				t_Continue.SetPayload(t_DataToWrite);
				m_Continues.Add(t_Continue);
#endregion
				// Reset before adding the current entry, which becomes the first of the next
				// chunk.
				t_BreakCount = 0;
			}

			t_BreakCount += t_DataSizeToAdd;
#endregion
		}

		// Flushes the last partial chunk; t_BreakPos2 still points at its first entry.
		if ( t_BreakCount != 0 )
		{
#region
			byte[]			t_DataToWrite = new byte[ t_BreakCount ];
			t_DataStep = 0;

			for (; t_BreakPos2 < sheetNames.Length; t_BreakPos2++)
			{
				Array.Copy( BitConverter.GetBytes( (Int16)sheetNames[ t_BreakPos2 ].Length ), 0, t_DataToWrite, t_DataStep, 2 );

				if (sheetNames[ t_BreakPos2 ] == null)
				{
					t_DataToWrite[ t_DataStep + 2 ] = 0;
					t_DataStep += 3;
					continue;
				}

				t_DataToWrite[ t_DataStep + 2 ] = ( sheetNames[ t_BreakPos2 ].Length == t_CritStringBuff[ t_BreakPos2 ].Length ) ? (byte)0x00 : (byte)0x01;
				Array.Copy( t_CritStringBuff[ t_BreakPos2 ], 0, t_DataToWrite, t_DataStep + 3, t_CritStringBuff[ t_BreakPos2 ].Length );
				t_DataStep += ( 3 + t_CritStringBuff[ t_BreakPos2 ].Length );
			}

			ValuePacket t_Continue = new ValuePacket();
			t_Continue.SetPayload(t_DataToWrite);
			m_Continues.Add(t_Continue);
#endregion
		}
#endregion
	}

	/// <summary>
	/// Encodes an upper-cased path split on backslashes in one of three layouts: a bare name, a
	/// path whose second character is not ':' (separators become byte 3), or a drive path. In each
	/// layout bytes 2-3 hold the encoded name length plus 2, the name starts at byte 7, a 0x06 byte
	/// follows it, and six ASCII characters from CellsColor.b start three bytes after that byte,
	/// ending exactly at Size().
	/// </summary>
	internal void WritePathRecord( string path )
	{
		const Int16 c_Lenght = 14;

		string t_String = path.ToUpper();

		string[] t_Vector = t_String.Split(new char[] { '\\' });

		// No backslash: Size is 16 plus the name length; e.g. "BOOK.XLS" gives 24 bytes, with 0x06
		// at byte 15 and the six characters at bytes 18-23.
		if (t_Vector.Length == 1)
		{
			Size((Int16)(7 + t_Vector[0].Length + 9));
			data = new byte[Size()];

			UInt16 t_Glopuff = (UInt16)(2 + t_Vector[0].Length);
			Array.Copy(BitConverter.GetBytes(t_Glopuff), 0, data, 2, 2);
			Array.Copy(System.Text.Encoding.ASCII.GetBytes(t_Vector[0]), 0, data, 7, t_Vector[0].Length);

			data[ 7 + t_String.Length ] = 0x06;
			string			t_ColorString = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b( "", c_Lenght );
			Array.Copy( System.Text.Encoding.ASCII.GetBytes( t_ColorString ), 0, data, t_Vector[0].Length + 10, 6 );
			data[ 6 ] = 0x08;
		}
		else if (t_String[1] != ':')
		{
			Size( (Int16)( t_String.Length + 16 ) );
			data = new byte[Size()];

			UInt16 t_Glopuff = (UInt16)(2 + t_String.Length);
			Array.Copy(BitConverter.GetBytes(t_Glopuff), 0, data, 2, 2);

			// pivot advances past each part and past the byte-3 separator written between parts,
			// ending at 7 + t_String.Length.
			int pivot = 7;
			for (int i = 0; i < t_Vector.Length; i++)
			{
				Array.Copy(System.Text.Encoding.ASCII.GetBytes(t_Vector[i]), 0, data, pivot, t_Vector[i].Length);
				pivot = pivot + t_Vector[i].Length;
				if (i < t_Vector.Length - 1)
				{
					data[pivot] = 3;
					++pivot;
				}
			}

			data[ 6 ] = 0x08;
			data[ pivot ] = 0x06;
			string			t_ColorString = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b( "", c_Lenght );
			Array.Copy( System.Text.Encoding.ASCII.GetBytes( t_ColorString ), 0, data, pivot + 3, 6 );
		}
		else
		{
			t_String = t_String.Replace('\\', '\u0003');
			t_String = string.Concat(t_String[0], t_String.Substring(3));

			Size( (Int16)( t_String.Length + 16 ) );
			data = new byte[Size()];
			data[ 6 ] = 0x01;

			UInt16 t_Glopuff = (UInt16)(t_String.Length + 2);
			Array.Copy(BitConverter.GetBytes(t_Glopuff), 0, data, 2, 2);
			Array.Copy(System.Text.Encoding.ASCII.GetBytes(t_String), 0, data, 7, t_String.Length);

			int				t_StringDescriptionPos = data.Length - 9;
			data[ t_StringDescriptionPos ] = 0x06;
			string			t_ColorString = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b( "", c_Lenght );
			Array.Copy( System.Text.Encoding.ASCII.GetBytes( t_ColorString ), 0, data, t_StringDescriptionPos + 3, 6 );
		}

		// Bytes 0 and 5 are 0x01 in all three layouts.
		data[ 0 ] = 0x01;
		data[ 5 ] = 0x01;
	}

	/// <summary>
	/// Emits Tag() and Size() as two 2-byte fields, then data, in one write; every writer here
	/// sizes data from Size(), so the header length matches. Overflow packets follow in the order
	/// WriteStringTable added them, each written by its own __n5feceb66ffc86f38d952786c method.
	/// </summary>
	internal void WriteSubRecords( BinaryStreamWriter writer )
	{
		byte[] t_Data = new byte[ data.Length + 4 ];

		Array.Copy( BitConverter.GetBytes( Tag() ), 0, t_Data, 0, 2 );
		Array.Copy( BitConverter.GetBytes( Size() ), 0, t_Data, 2, 2 );
		Array.Copy( data, 0, t_Data, 4, data.Length );
		writer.Write( t_Data );

		if ( m_Continues == null || m_Continues.Count == 0 )
			return;

		for (int t_Counter = 0; t_Counter < m_Continues.Count; t_Counter++)
		{
			ValuePacket t_Continue = (ValuePacket)m_Continues[ t_Counter ];
			t_Continue.__n5feceb66ffc86f38d952786c( writer );
		}
	}

}
