/*
 * Static helpers for the binary XLS format: they write 16- and 32-bit integers into byte buffers,
 * convert strings one byte per char, convert between column numbers and letters and between error
 * codes and strings, measure string structures, write MsoHeader blocks, and look up palette colors
 * and picture types. ParseRecord is the main reading path. Given a record header already read from
 * a DataStream, it reads the body and builds a record class chosen by the header ID. It then
 * attaches any continuation records that follow and leaves the stream at the next unrelated
 * header.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using Spire.Export.Excel;
using Spire.DataExport.ResourceMgr;
using MellaRio.IO;
using Spire.DataExport.XLS;
using MellaRio.File;

namespace MellaRio.Utils
{
	internal abstract partial class XlsBinaryUtils
	{
		[DllImport("kernel32",EntryPoint="CopyMemory")]
		public extern static  void CopyMemory(IntPtr Destination,IntPtr Source,int Length);
		
		/// <summary>
		/// Writes Value at Offset using BitConverter, so the byte order is that of the running
		/// machine; the check only requires two bytes between Offset and the end of Data and
		/// otherwise throws with a resource message.
		/// </summary>
		public static void SetUInt16(byte[] Data, int Offset, UInt16 Value)
		{
			#region Check params
			if( Data.Length - Offset >= 2 )
			{
                byte[] buf = BitConverter.GetBytes(Value);
                Array.Copy(buf, 0, Data, Offset, buf.Length);
			}
			else
				throw new Exception(ResManager.GetResourceManager().GetString(Const.LowToolKit_SetUInt16_OverBorder));
			#endregion
		}

	
		/// <summary>
		/// Same pattern as SetUInt16 for four bytes: the int's BitConverter bytes are copied at
		/// Offset, and fewer than four remaining bytes raise an exception.
		/// </summary>
		public static void SetInteger(Byte[] Data, int Offset, int Value)
		{
			#region  Check params
			if(Data.Length - Offset >= 4) 
			{
                byte[] buf = BitConverter.GetBytes(Value);
                Array.Copy(buf, 0, Data, Offset, buf.Length);
			}
			else 
				throw new Exception(ResManager.GetResourceManager().GetString(Const.LowToolKit_SetInteger_OverBorder));
			#endregion
		}

		/// <summary>
		/// Maps each byte to the char with the same numeric value, so byte 0x41 becomes 'A'; no
		/// code page is applied, and an empty array gives an empty string.
		/// </summary>
		public static string StringToWideStringNoCodePage(byte[]  Str)
		{
            StringBuilder S = new StringBuilder(Str.Length);
            foreach (byte b in Str)
            {
                S.Append((char)b);
            }
			return  S.ToString();
		}

		/// <summary>
		/// Inverse of StringToWideStringNoCodePage: each char is cast to byte, which keeps only its
		/// low eight bits, so chars above 255 do not survive a round trip.
		/// </summary>
		public static byte[] WideStringToStringNoCodePage(string WStr)
		{
			byte[] B = new byte[WStr.Length];
			for(int i = 0; i < WStr.Length; i++)
				B[i] = (byte)WStr[i];
			return B;
		}
		/// <summary>
		/// Col is 1-based and at most two symbols are produced. For Col 28, Col becomes 27,
		/// FirstSymbol 1 and SecondSymbol 1, so the result is the first character of Pattern3
		/// followed by the second of Pattern4; Col 1 through 26 give only a Pattern4 character.
		/// </summary>
		public static string Col2Letter(int Col)
		{
			Col -= 1;
			int FirstSymbol, SecondSymbol;
			string Result = string.Empty;
			FirstSymbol = Col / 26;
			SecondSymbol = Col % 26;
			if(FirstSymbol > 0) 
				Result += Const.Pattern3.Substring(FirstSymbol - 1, 1);
			Result += Const.Pattern4.Substring(SecondSymbol, 1);
			return Result;
		}

		public static string Row2Number(int Row)
		{
			return Row.ToString();
		}


		/// <summary>
		/// Unknown codes fall back to NError, the same string as code 0, so StringToErrCode on the
		/// result returns 0 rather than the original byte.
		/// </summary>
		public static string ErrCodeToString(byte ErrCode)
		{
			switch (ErrCode)
			{
				case 0:
					return Const.NError;
				case 7:
					return Const.DError;
				case 15:
					return Const.RError;
				case 23:
					return Const.VError;
				case 29:
					return Const.NAError;
				case 36:
					return Const.GetDataError;
				case 42:
					return Const.BullshError;
				default:
					return Const.NError;
			}
		}

		/// <summary>
		/// Inverse of the named cases in ErrCodeToString, using string equality; a string that
		/// matches none of the constants throws with the string placed in the message.
		/// </summary>
		public static byte StringToErrCode(string ErrStr)
		{
			if(ErrStr == Const.NError)
				return 0;
			else if(ErrStr  == Const.DError)
				return 7;
			else if(ErrStr  == Const.RError)
				return 15;
			else if(ErrStr  == Const.VError)
				return 23;
			else if(ErrStr == Const.NAError)
				return 29;
			else if(ErrStr == Const.GetDataError)
				return 36;
			else if(ErrStr  == Const.BullshError)
				return 42;
			else
				throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Const.LowToolKit_UnknownError), ErrStr));
		}

		/// <summary>
		/// Returns the total byte size of a string structure starting at Position. That is its
		/// length field (two bytes when IsWide, one otherwise, none when UseExtStrLen supplies
		/// ExtStrLen), one option byte, an optional two-byte rich-run count and an optional
		/// four-byte extension size. To that it adds the character data, four bytes per rich run
		/// and the extension bytes. Data is only read, and it must hold every field the option byte
		/// announces.
		/// </summary>
		public static int GetStrLen(bool IsWide, byte[] Data, int Position, bool UseExtStrLen, int  ExtStrLen)
		{
			int curPos = Position;

			uint		length = 0;
			if(UseExtStrLen)	length = (UInt32)ExtStrLen;
			else
			{
				if(IsWide)
				{
					length = GetUInt16(Data, curPos);
					curPos += 2;
				}
				else
				{
					length = Data[curPos];
					curPos++;
				}
			}

			byte	opts = Data[curPos];
			curPos++;

			// The masked option bits serve as a shift count, so the character data takes length <<
			// is2Byte bytes.
			byte	is2Byte = (byte)(opts & (byte)StrZalnenor.LenMask);
			uint	rsLen = 0;
			uint	szLen = 0;
			if((opts & (byte)(StrZalnenor.Rich | StrZalnenor.Ext)) != 0)
			{
				if((opts & (byte)StrZalnenor.Rich) != 0)
				{
					rsLen = GetUInt16(Data, curPos);	curPos +=2;
				}
				if((opts & (byte)StrZalnenor.Ext) != 0)
				{
					szLen = (uint)GetInteger(Data, curPos); curPos +=4;
				}
			}
			// Example: IsWide false, length byte 5, option byte 0: the header spans 2 bytes with
			// no runs or extension, so the result is 2 + 5 = 7.
			return (int)(((uint)(curPos - Position)) + (length << is2Byte) + (4 * rsLen) + szLen);
		}
		#region XlsFile toolkit functions
		/// <summary>
		/// Packs Version into the low bits of Options and adds Instance shifted left by four;
		/// Version 15 with Instance 3 gives 15 + 48 = 63. The bytes from MsoHeader.GetBytes go to
		/// the stream's current position.
		/// </summary>
		public static void WriteMSOHeader(UInt16 FBT, UInt16 Version, UInt16 Instance, 
			int Length, DataStream  Stream)
		{
			UInt16	fbtVersion = Version;
			UInt16	fbtInstance = Instance;
			int		shift = 4; 
			MsoHeader	hdr = new MsoHeader();			
			hdr.Options = (UInt16)(fbtVersion + (fbtInstance << shift));
			hdr.FBT = FBT;
			hdr.Length = (UInt32)Length;
			byte[] Buff = MsoHeader.GetBytes(hdr);
			Stream.Write(Buff, Buff.Length);
		}


		/// <summary>
		/// Builds the same header as WriteMSOHeader but copies it into ByteArray at Position, then
		/// advances Position by MsoHeader.ByteLength for the caller's next write.
		/// </summary>
		public static void WriteMSOHeaderToByteArray(UInt16 FBT, UInt16 Version, UInt16 Instance, 
			int Length, Byte[] ByteArray, ref int Position)
		{
			UInt16	fbtVersion = Version;
			UInt16	fbtInstance = Instance;
			int		shift = 4; 
			MsoHeader	hdr = new MsoHeader();			
			hdr.Options = (UInt16)(fbtVersion + (fbtInstance << shift));
			hdr.FBT = FBT;
			hdr.Length = (UInt32)Length;
			if(ByteArray.Length >= MsoHeader.ByteLength)
			{
				byte[] Data = MsoHeader.GetBytes(hdr);
				Array.Copy(Data, 0, ByteArray, Position, Data.Length);
			}else{
				System.Resources.ResourceManager m_oResManager=ResManager.GetResourceManager();
				throw new Exception(m_oResManager.GetString(Const.LowToolKit_WriteMSOHeaderToByteArraty_TooShortByteArray));
			}
			Position += MsoHeader.ByteLength;
		}

		/// <summary>
		/// Reads exactly Header.Length bytes; a short read throws, and any exception from
		/// Stream.Read is rethrown unchanged after the buffer reference is dropped.
		/// </summary>
		private static byte[] ReadRecordBody(DataStream Stream, BiffRecord Header)
		{
			byte[] BodyBuff = new byte[Header.Length];
			try
			{
				if(Stream.Read(BodyBuff, Header.Length) != Header.Length)
					throw new Exception(ResManager.GetResourceManager().GetString(Const.XlsFileStreamReader_BadCodePage));
			}
			catch
			{
				BodyBuff = null;
				throw;
			}
			return BodyBuff;
		}

		/// <summary>
		/// Stream must be positioned just after Header's bytes. The body is read first, then a
		/// record class is chosen by Header.ID, with BiffRecordBase for IDs not listed.
		/// </summary>
		internal static BiffRecordBase ParseRecord(RecordParent Parent, DataStream Stream, BiffRecord Header)
		{
			byte[] BodyBuff = ReadRecordBody(Stream, Header);

			BiffRecordBase record = null;
			switch (Header.ID)
			{
				case 6:
					record = new FormulaRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 10:
					record = new EofRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 24:
					record = new NameRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 60:
					record = new ContinueRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 133:
					record = new BoundSheetRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 189:
					record = new MulRkRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 190:
					record = new MulBlankRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 224:
					record = new XfRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 252:
					record = new SstRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 253:
					record = new LabelSstRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 513:
					record = new BlankRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 515:
					record = new NumberRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 517:
					record = new BoolErrRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 519:
					record = new StringRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 638:
					record = new RkRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 1054:
					record = new FormatRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 1212:
					record = new SharedFormulaRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				case 2057:
					record = new BofRecord(Parent, Header.ID, Header.Length, BodyBuff);
					break;
				default:
					record = new BiffRecordBase(Parent, Header.ID, Header.Length, BodyBuff);
					break;
			}

			// Each following header with ID 60 has its body read and is chained as a
			// ContinueRecord. The first goes onto record and each later one onto the previous
			// ContinueRecord, so current ends at the last link.
			BiffRecordBase current = record;
			BiffRecord next = new BiffRecord();
			byte[] Buff = new byte[BiffRecord.ByteLength];
			while(true)
			{
				// Reaching the end of the stream during a header read returns at once, without
				// seeking back.
				if(Stream.Read(Buff, Buff.Length) != Buff.Length)
					return record;

				BiffRecord.SetBytes(Buff, ref next);
				if(next.ID != 60)
					break;

				byte[] ContinueBuff = ReadRecordBody(Stream, next);
				ContinueRecord continueRecord = new ContinueRecord(Parent, next.ID, next.Length, ContinueBuff);
				current.AddContinue(continueRecord);
				current = continueRecord;
			}

			// A header with ID 519 may only follow a chain whose last link is a FormulaRecord or a
			// SharedFormulaRecord; anything else throws.
			if(next.ID == 519 && !(current is FormulaRecord))
			{
				SharedFormulaRecord shared = current as SharedFormulaRecord;
				if(shared == null)
					throw new Exception(ResManager.GetResourceManager().GetString(Const.LowToolKit_StringWithoutFormula));
			}

			// Steps back over the header just read so the caller's next header read sees it again;
			// without this the record after the chain would be skipped.
			Stream.Seek(-BiffRecord.ByteLength, SeekOrigin.Current);
			return record;
		}
		#endregion

		/// <summary>
		/// Color is used directly as an index into XLS_STANDARD_PALETTE, and the entry's ToString
		/// gives its decimal text.
		/// </summary>
		public static string XlsClr2Str(CellColor Color)
		{
			return XlsPalette.XLS_STANDARD_PALETTE[(int)Color].ToString();
		}

		/// <summary>
		/// Inverse of XlsClr2Str: S is parsed as an unsigned decimal and the first palette index
		/// holding that value is returned as a CellColor. A value found nowhere yields Black. Text
		/// that does not parse fails on the first iteration and is rethrown with the
		/// color-conversion message appended.
		/// </summary>
		public static CellColor Str2XlsClr(string S)
		{
			for(int i = XlsPalette.XLS_STANDARD_PALETTE.GetLowerBound(0); i <= XlsPalette.XLS_STANDARD_PALETTE.GetUpperBound(0); i++)
			{
				try
				{
					if (Convert.ToUInt32(S) == XlsPalette.XLS_STANDARD_PALETTE[i])
						return (CellColor)i;
				}
				catch(Exception ex)
				{
					throw new Exception(ex.Message + "\r" + Const.PropConverter_ColorStr_ErrorConvert);
				}
			}
			return CellColor.Black;
		}

		public static CellPictureType PictureTypeByFileName(string FileName)
		{
			// The extension is trimmed, upper-cased and stripped of its leading dot before it is
			// compared with the Const extension names, so "photo.png" is compared as "PNG"; a name
			// without an extension gives Undefined.
			string extension = Path.GetExtension(FileName).Trim().ToUpper();
			if (extension.Length > 0)
			{
				if (extension[0] == '.')
					extension = extension.Remove(0, 1);
				else
					return CellPictureType.Undefined;
			}
			else
				return CellPictureType.Undefined;
			if (extension == Const.EMFExtension)
				return CellPictureType.EMF;
			if (extension == Const.WMFExtension)
				return CellPictureType.WMF;
			if (extension == Const.PNGExtension1 || extension == Const.PNGExtension2)
				return CellPictureType.PNG;
			if (extension == Const.JPEGExtension1 || extension == Const.JPEGExtension2)
				return CellPictureType.JPEG;
			if (extension == Const.BMPExtension)
				return CellPictureType.BMP;
			return CellPictureType.Undefined;
		}
	}
}
