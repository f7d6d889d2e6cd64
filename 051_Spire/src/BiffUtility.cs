using System;
using System.Net;
using System.Text;
using System.Drawing;
using Spire.DataExport;
using Spire.DataExport.XLS;
using System.IO;
using System.Web;
using Spire.DataExport.ResourceMgr;
using System.Runtime.InteropServices;

internal abstract partial class BiffUtility
{
	#region Methods

	[DllImport("kernel32")]
	public static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

	/// <summary>
	/// Sets short value at special position in byte array
	/// </summary>
	/// <param name="buffer">Byte array where element will be setted</param>
	/// <param name="offset">Index of set element</param>
	/// <param name="value">Short value, that will be setted</param>
	public static void WriteUInt16( byte[] buffer, int offset, ushort value )
	{
		if( buffer.Length - offset < 2 )
			throw new Exception(ResManager.GetResourceManager().GetString("spr1111.1"));
		byte[] b = BitConverter.GetBytes(value);
		Array.Copy(b, 0, buffer, offset, b.Length);
	}
	/// <summary>
	/// Sets int value at special position in byte array
	/// </summary>
	/// <param name="buffer">Byte array where element will be setted</param>
	/// <param name="offset">Index of set element</param>
	/// <param name="value">Int value, that will be setted</param>
	public static void WriteInt32( byte[] buffer, int offset, int value )
	{
		if( buffer.Length - offset < 4 )
			throw new Exception(ResManager.GetResourceManager().GetString("spr1111.2"));
		byte[] b = BitConverter.GetBytes(value);
		Array.Copy(b, 0, buffer, offset, b.Length);
	}
	/// <summary>
	/// Converts array of bytes to string
	/// </summary>
	/// <param name="bytes">Array of bytes to be converted to string</param>
	/// <returns>String value of array of bytes passed as parameter</returns>
	public static string BytesToString( byte[] bytes )
	{
		StringBuilder b = new StringBuilder(bytes.Length);
		foreach( byte h in bytes )
			b.Append((char)h);
		return b.ToString();
	}
	/// <summary>
	/// Converts a string values to array of bytes
	/// </summary>
	/// <param name="value">Stirng value to be converted to bytes values</param>
	/// <returns>Array of bytes, of passed string</returns>
	public static byte[] StringToBytes( string value )
	{
		byte[] g = new byte[value.Length];
		for( int h = 0; h < value.Length; h++ )
			g[h] = (byte)value[h];
		return g;
	}
	/// <summary>
	/// Creates a base26 numeric value from passed column index
	/// </summary>
	/// <param name="column">Base 10 numeric value of column index</param>
	/// <returns>String value of passed numeric column value in base 26</returns>
	public static string ColumnIndexToName( int column )
	{
		int b = column - 1;
		string h = String.Empty;
		int i = b / 26;
		int j = b % 26;
		if( i > 0 )
			h += ResManager.GetResourceManager().GetString("spr1111.3").Substring( i - 1, 1);
		h += ResManager.GetResourceManager().GetString("spr1111.3").Substring(j, 1);
		return h;
	}

	/// <summary>
	/// Converts a int values to string
	/// </summary>
	/// <param name="value">Int value to be converted to string</param>
	/// <returns>string, of passed int</returns>
	public static string IntToString(int value)
	{
		return value.ToString();
	}
	/// <summary>
	/// Converts an error code to its text
	/// </summary>
	/// <param name="code">Error code</param>
	/// <returns>Text of passed error code</returns>
	public static string ErrorCodeToString( byte code )
	{
		switch( code )
		{
			case 0x00:
				return "n/a";
			case 0x07:
				return "Data Exchange";
			case 0x0F:
				return "reg.str.ref";
			case 0x17:
				return "len.nr.ext.token";
			case 0x1D:
				return "reg.Shared .fm. Token";
			case 0x24:
				return "color index";
			case 0x2A:
				return "DDE wrong addr";
			default:
				return "///";
		}
	}

	/// <summary>
	/// Returns the error code presented by passed text
	/// </summary>
	/// <param name="text">Error at string view</param>
	/// <returns>Error code at byte view</returns>
	public static byte ErrorTextToCode( string text )
	{
		if( text == ResManager.GetResourceManager().GetString("spr1111.5") )
			return 0x00;
		if( text == ResManager.GetResourceManager().GetString("spr1111.6") )
			return 0x07;
		if( text == ResManager.GetResourceManager().GetString("spr1111.7") )
			return 0x0F;
		if( text == ResManager.GetResourceManager().GetString("spr1111.8") )
			return 0x17;
		if( text == ResManager.GetResourceManager().GetString("spr1111.9") )
			return 0x1D;
		if( text == ResManager.GetResourceManager().GetString("spr1111.10") )
			return 0x24;
		if( text == ResManager.GetResourceManager().GetString("spr1111.11") )
			return 0x2A;
		throw new Exception(String.Format(ResManager.GetResourceManager().GetString("spr1111.20"), text));
	}

	/// <summary>
	/// Encode RK-value
	/// </summary>
	/// <param name="value">Value to be encoded</param>
	/// <param name="rkValue">Encoded RK value</param>
	/// <returns>true, if value can be encoded</returns>
	public static unsafe bool TryEncodeRkValue( double value, ref int rkValue )
	{
		for( int i = 0; i < 2; i++ )
		{
			double h = value * (1 + 99 * i);
			int *ptr = (int*)&h;
			int *w = ptr;
			w++;
			if( (*ptr == 0) && ((*w & 3) == 0) )
			{
				rkValue = *w + i;
				return true;
			}
			int t = 0x1FFFFFFF;
			if( ((int)h == h) && (h <= t) && (h >= -t - 1) )
			{
				rkValue = ((int)Math.Round(h) << 2) + i + 2;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the size of the string structure stored in byte array
	/// </summary>
	/// <param name="wideCount">true, if the characters count takes two bytes</param>
	/// <param name="data">Passed data</param>
	/// <param name="offset">Start of the structure</param>
	/// <param name="hasCharCount">true, if the characters count is passed and not stored</param>
	/// <param name="charCount">Passed characters count</param>
	/// <returns>Size of the structure</returns>
	public static int ReadRecordLength( bool wideCount, byte[] data, int offset, bool hasCharCount, int charCount )
	{
		int i = offset;
		uint j = 0;
		if( hasCharCount )
			j = (uint)charCount;
		else if( wideCount )
		{
			j = ReadUInt16( data, i );
			i+=2;
		}
		else
		{
			j = data[i++];
		}
		byte t = data[i++];
		byte w = (byte)(t & 0x01);
		uint e = 0;
		if( (t & 0x08) == 0x08 )
		{
			e = ReadUInt16( data, i );
			i+=2;
		}
		uint r = 0;
		if( (t & 0x04) == 0x04 )
		{
			r = (uint)ReadInt32( data, i );
			i+=4;
		}
		return (int)( i - offset + (long)( j << w ) + (long)( e << 2 ) + (long)r );
	}
	/// <summary>
	/// Writes the record to DataStream
	/// </summary>
	/// <param name="externSheetIndex">book external sheet index</param>
	/// <param name="sheetIndex">book internal sheet index</param>
	/// <param name="externIndex">extern index</param>
	/// <param name="type">type</param>
	/// <param name="stream">Passed data stream, in that information will be writed</param>
	public static void WriteRecord( ushort externSheetIndex, ushort sheetIndex, ushort externIndex, int type, ChunkedStream stream )
	{
		RecordHeader2 header = new RecordHeader2();
		header.axt = (ushort)(sheetIndex + (externIndex << 4));
		header.axu = externSheetIndex;
		header.axv = (uint)type;
		byte[] bytes = RecordHeader2.axw(header);
		stream.WriteChunk(bytes, bytes.Length);
	}

	/// <summary>
	/// Writes the record to buffer
	/// </summary>
	/// <param name="externSheetIndex">book external sheet index</param>
	/// <param name="sheetIndex">book internal sheet index</param>
	/// <param name="externIndex">extern index</param>
	/// <param name="type">type</param>
	/// <param name="buffer">Buffer, in that information will be writed</param>
	/// <param name="offset">Position in buffer, moved past the written data</param>
	public static void WriteRecordToBuffer(ushort externSheetIndex, ushort sheetIndex, ushort externIndex, int type, byte[] buffer, ref int offset)
	{
		//struct that will be saved
		RecordHeader2 l_ThirdUsual;
		//setting extern references index
		l_ThirdUsual.axt = (ushort)(sheetIndex + (externIndex << 4));
		//setting index of external list
		l_ThirdUsual.axu = externSheetIndex;
		// setting type
		l_ThirdUsual.axv = (uint)type;
		//getting bytes value of this structure
		if (buffer.Length < RecordHeader2.axw())
			throw new Exception(ResManager.GetResourceManager().GetString("spr1111.21"));

		byte[] t = RecordHeader2.axw(l_ThirdUsual);
		//writing the data from buffer
		Array.Copy(t, 0, buffer, offset, t.Length);
		offset += RecordHeader2.axw();
	}

	/// <summary>
	/// Creates a new structure, that will be returned.
	/// </summary>
	/// <param name="session">Interface to current workbook</param>
	/// <param name="stream">Interface of DataStream, from which information will be readed</param>
	/// <param name="header">Reader of the BIFF-record structure, readed from data stream</param>
	/// <returns>BIFF-structure, created from reader of bif-record and data stream</returns>
	internal static DataRecord CreateRecord( ExportSessionBase session, ChunkedStream stream, RecordHeader header )
	{
		DataRecord m = null;
		byte[] buffer = new byte[header.auc];
		if( stream.__n5feceb66ffc86f38d952786c( buffer, ( int )header.auc ) != header.auc )
			throw new Exception(ResManager.GetResourceManager().GetString("spr1111.22"));
		RecordHeader y = new RecordHeader();
		switch( header.aub )
		{
			case 0x6:
				m = new StringBackedRecord( session, header.aub, header.auc, buffer );
				break;
			case 0xa:
				m = new LabelCellRecord( session, header.aub, header.auc, buffer );
				break;
			case 0x18:
				m = new TextRecord( session, header.aub, header.auc, buffer );
				break;
			case 0x3c:
				m = new FillRecord( session, header.aub, header.auc, buffer );
				break;
			case 0x85:
				m = new UnicodeStringPacket( session, header.aub, header.auc, buffer );
				break;
			case 0xbd:
				m = new EntryRecord( session, header.aub, header.auc, buffer );
				break;
			case 0xbe:
				m = new AppendRequest( session, header.aub, header.auc, buffer );
				break;
			case 0xe0:
				m = new RecordVariantC( session, header.aub, header.auc, buffer );
				break;
			case 0xfc:
				m = new LengthPacket( session, header.aub, header.auc, buffer );
				break;
			case 0xfd:
				m = new SharedStringCell( session, header.aub, header.auc, buffer );
				break;
			case 0x201:
				m = new ReadResponse( session, header.aub, header.auc, buffer );
				break;
			case 0x203:
				m = new NumericCell( session, header.aub, header.auc, buffer );
				break;
			case 0x205:
				m = new BooleanCellRecord( session, header.aub, header.auc, buffer );
				break;
			case 0x207:
				m = new RecordKindSeven( session, header.aub, header.auc, buffer );
				break;
			case 0x27e:
				m = new DateCellRecord( session, header.aub, header.auc, buffer );
				break;
			case 0x41e:
				m = new UnicodeStringRecord( session, header.aub, header.auc, buffer );
				break;
			case 0x4bc:
				m = new ImageRecord( session, header.aub, header.auc, buffer );
				break;
			case 0x809:
				m = new ExportWriter2( session, header.aub, header.auc, buffer );
				break;
			default:
				m = new DataRecord( session, header.aub, header.auc, buffer );
				break;
		}
		y.aub = 0;
		y.auc = 0;
		byte[] bts = new byte[RecordHeader.aud()];
		if( stream.__n5feceb66ffc86f38d952786c( bts, bts.Length ) != bts.Length )
			return m;
		RecordHeader.aud(bts, ref y);
		if( y.aub == 0x3c )
		{
			m.__n5feceb66ffc86f38d952786c( CreateRecord( session, stream, y ) as FillRecord );
			return m;
		}
		if( y.aub == 0x207 && !( m is StringBackedRecord ) && !( m is ImageRecord ) )
			throw new Exception(ResManager.GetResourceManager().GetString("spr1111.23"));
		stream.Seek( -RecordHeader.aud(), SeekOrigin.Current );
		return m;
	}

	#endregion
	/// <summary>
	/// Converts a CellColor value of color to string giving value of string
	/// </summary>
	/// <param name="color">CellColor</param>
	/// <returns>string giving</returns>
	public static string CellColorToString(CellColor color)
	{
		return CellColorTable.bri[(int)color].ToString();
	}

	/// <summary>
	/// Converts a string value of color to value of CellColor
	/// </summary>
	/// <param name="value">string value of color</param>
	/// <returns>CellColor, or Black if no color matches</returns>
	public static CellColor ParseCellColor(string value)
	{
		for (int num=CellColorTable.bri.GetLowerBound(0); num<=CellColorTable.bri.GetUpperBound(0); num++)
		{
			try
			{
				if (Convert.ToUInt32(value) == CellColorTable.bri[num])
				{
					return (CellColor)num;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + ResManager.GetResourceManager().GetString("spr1111.24"));
			}
		}
		return CellColor.Black;
	}

	#region Images

	/// <summary>
	/// Returns a bitmap from special path, and if path is wrong, then
	/// returns null
	/// </summary>
	/// <param name="path">Path to image</param>
	/// <returns>Bitmap, pointed at path, or null, if can't find bitmap</returns>
	internal static Image DownloadImage( string path )
	{
		WebRequest request = WebRequest.Create(path);
		Image im;
		try
		{
			im = Image.FromStream( request.GetResponse().GetResponseStream() );
		}
		catch( Exception )
		{
			im = null;
		}
		return im;
	}


	/// <summary>
	///  Returns stream from special path, and if path is wrong, then
	/// returns null
	/// </summary>
	/// <param name="path">Path to resourse</param>
	/// <returns>FileStrem, pointed at path, or null, if can't find resource</returns>
	internal static FileStream OpenRemoteStream(string path)
	{
		WebRequest request = WebRequest.Create(path);
		FileStream fs;
		try
		{
			fs = (FileStream)request.GetResponse().GetResponseStream();
		}
		catch (Exception)
		{
			fs = null;
		}
		return fs;
	}

	/// <summary>
	/// Tests if the code runs inside a web application
	/// </summary>
	/// <returns>true, if not interactive and a web context exists, else - false</returns>
	internal static bool IsRunningInWeb()
	{
		return !Environment.UserInteractive && ( HttpContext.Current != null );
	}

	/// <summary>
	/// Returns true, if such image exist otherwise returns false
	/// </summary>
	/// <param name="path">Path to file</param>
	/// <returns>true, if such image exist otherwise returns false</returns>
	internal static bool IsValidImageSource(string path)
	{
		if (IsRunningInWeb())
		{
			WebRequest request = WebRequest.Create(path);
			bool retValue;
			try
			{
				Image.FromStream(request.GetResponse().GetResponseStream());
				retValue = true;
			}
			catch (Exception)
			{
				retValue = false;
			}
			return retValue;
		}
		else
		{
			return File.Exists(path);
		}
	}

	/// <summary>
	/// Returns the picture type for the extension of the passed file name
	/// </summary>
	/// <param name="fileName">The name of picture to be added to xls file</param>
	/// <returns>Picture type of one of library-allowed graphical
	/// extensions or Undefined if not</returns>
	public static CellPictureType GetPictureTypeFromExtension( string fileName )
	{
		string ext = Path.GetExtension(fileName).Trim().ToUpper();
		switch( ext)
		{
			case "":
			case "." :
				return CellPictureType.Undefined;
			case ".BMP":
				return CellPictureType.DIB;
			case ".WMF":
				return CellPictureType.WMF;
			case ".EMF":
				return CellPictureType.EMF;
			case ".JPEG":
			case ".JPG":
			case ".JPE":
				return CellPictureType.JPEG;
			case ".PNG":
				return CellPictureType.PNG;
			default:
				return CellPictureType.Undefined;
		}
	}
	#endregion
}
