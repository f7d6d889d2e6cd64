/*
 * Gathers static helpers for workbook handling: converting column widths to and from pixels,
 * mapping paper-size codes to page dimensions and back, detecting a stream's file format from its
 * leading bytes and its file extension, checking and parsing cell references and numeric or date
 * text, and copying selected style attributes between cell formats. Format detection reads eight
 * bytes, seeks back over them, tests the container signatures, then asks DetectEncodingFromBom
 * about text content, and only then falls back to the extension. Extension lookups use
 * dictionaries that are built on first use and cached in LookupTables fields. Parsed references
 * become RangeBounds, where X holds zero-based rows and Y holds zero-based columns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no instance state. The only shared state it touches is the lazily filled LookupTables
/// dictionaries.
/// </summary>
internal class SpreadsheetUtilities
{
	/// <summary>
	/// This is 2.54 rounded to single precision and widened to double, so it is slightly below
	/// 2.54.
	/// </summary>
	internal const double CentimetersPerInch = 2.5399999618530273;

	/// <summary>
	/// DetectDocumentType, DetectFileFormat and IsOleCompoundFile compare this with all eight
	/// leading bytes read as one little-endian long.
	/// </summary>
	private const long OleSignature = -2226271756974174256L;

	/// <summary>
	/// Compared with the first four bytes read as a little-endian int. The eight-byte detectors
	/// mask their long down to its low 32 bits before comparing.
	/// </summary>
	private const int ZipSignature = 67324752;

	/// <summary>
	/// Inverse of ComputeColumnWidthPixels. For example, if rif() returns 7, rie() returns 256 and
	/// rig() returns 5, a value of 77 reaches the main formula: padding is (int)(7*256/256+0.5) =
	/// 7, (77-7)*100/7 = 1000, and the result is 10.0, rounded to two decimals.
	/// </summary>
	internal static double ComputeColumnOffset(double value, WorkbookContext workbook)
	{
		int digitWidth = workbook.rif();
		int paddingFactor = workbook.rie();
		int margin = workbook.rig();
		double offset = value;
		// Small values below rif()+rig() are scaled linearly instead. With the numbers above, 6
		// gives 6/12 = 0.5.
		if (offset < digitWidth + margin)
		{
			return 1.0 * offset / (digitWidth + margin);
		}
		// Subtracts the rounded padding, divides by rif(), then keeps two decimals by scaling by
		// 100, adding 0.5, truncating and dividing by 100.
		return (int)((int)(offset - (int)(digitWidth * paddingFactor / 256d + 0.5)) * 100d / digitWidth + 0.5) / 100d;
	}

	/// <summary>
	/// Turns a width into pixels as width times rif(), plus a padding of rif()*rie()/256 rounded to
	/// an integer. With rif() = 7 and rie() = 256, a width of 10 gives 70 + 7 = 77.
	/// </summary>
	internal static int ComputeColumnWidthPixels(double width, WorkbookContext workbook)
	{
		int pixels;
		// Widths of 1.0 or less scale the padded unit as a whole, so 0.5 gives (int)(0.5*14+0.5) =
		// 7. This keeps small widths proportional rather than adding the full padding.
		if (width > 1.0)
		{
			pixels = (int)(width * workbook.rif() + 0.5);
			int padding = (int)(workbook.rif() * workbook.rie() / 256d + 0.5);
			return pixels + padding;
		}
		pixels = (int)(width * (workbook.rif() + (int)(workbook.rif() * workbook.rie() / 256d + 0.5)) + 0.5);
		return pixels;
	}

	/// <summary>
	/// Walks ascending width bands, and the first band whose upper bound exceeds the width wins, so
	/// the order of the tests must be kept. Some bands break ties by height. For example, width 8.5
	/// and height 11 fall in the band below 8.58 and, with height below 11.5, return 1, which
	/// GetPaperDimensions maps back to 8.5 by 11.
	/// </summary>
	internal static PaperSize3 GetPaperSizeFromDimensions(double width, double height)
	{
		if (width < 3.8)
		{
			return (PaperSize3)38;
		}
		if (width < 3.9)
		{
			return (height < 8.0) ? (PaperSize3)37 : (PaperSize3)19;
		}
		if (width < 4.0)
		{
			return (PaperSize3)43;
		}
		if (width < 4.3)
		{
			return (PaperSize3)20;
		}
		if (width < 4.45)
		{
			return (height < 8.9) ? (PaperSize3)27 : (PaperSize3)36;
		}
		if (width < 4.49)
		{
			return (height < 7.5) ? (PaperSize3)31 : (PaperSize3)32;
		}
		if (width < 4.65)
		{
			return (PaperSize3)21;
		}
		if (width < 4.9)
		{
			return (PaperSize3)22;
		}
		if (width < 5.25)
		{
			return (PaperSize3)23;
		}
		if (width < 5.7)
		{
			return (PaperSize3)6;
		}
		if (width < 6.0)
		{
			return (PaperSize3)11;
		}
		if (width < 6.8)
		{
			return (PaperSize3)28;
		}
		if (width < 7.3)
		{
			return (PaperSize3)13;
		}
		if (width < 7.9)
		{
			return (PaperSize3)7;
		}
		if (width < 8.36)
		{
			return (PaperSize3)9;
		}
		if (width < 8.48)
		{
			return (PaperSize3)15;
		}
		// This band splits four ways by height, at 11.5, 12.5 and 13.5.
		if (width < 8.58)
		{
			if (height < 11.5)
			{
				return (PaperSize3)1;
			}
			if (height < 12.5)
			{
				return (PaperSize3)40;
			}
			if (height < 13.5)
			{
				return (PaperSize3)14;
			}
			return (PaperSize3)5;
		}
		if (width < 8.85)
		{
			return (PaperSize3)47;
		}
		if (width < 9.01)
		{
			return (PaperSize3)44;
		}
		if (width < 9.4)
		{
			return (PaperSize3)30;
		}
		if (width < 9.9)
		{
			return (PaperSize3)12;
		}
		if (width < 10.5)
		{
			return (height < 12.5) ? (PaperSize3)45 : (PaperSize3)16;
		}
		if (width < 11.4)
		{
			return (PaperSize3)17;
		}
		if (width < 12.2)
		{
			return (PaperSize3)8;
		}
		if (width < 13.7)
		{
			return (PaperSize3)29;
		}
		if (width < 14.9)
		{
			return (PaperSize3)39;
		}
		if (width < 16.0)
		{
			return (PaperSize3)46;
		}
		// Widths of 16.0 or more fall back to code 9, the same code as the band from 7.9 to 8.36.
		return (PaperSize3)9;
	}

	/// <summary>
	/// Both outputs start at 0, so codes 24 to 26 report a 0 by 0 page. Unlisted codes get the same
	/// size as code 9. Math.Round(..., 2) keeps two decimals, so 8.267716... becomes 8.27.
	/// </summary>
	internal static void GetPaperDimensions(PageSetup2 pageSetup, out double width, out double height)
	{
		width = 0d;
		height = 0d;
		switch (pageSetup.PaperSize())
		{
		case (PaperSize3)1:
			width = Math.Round(8.5, 2);
			height = 11d;
			break;
		case (PaperSize3)2:
			width = Math.Round(8.5, 2);
			height = 11d;
			break;
		case (PaperSize3)3:
			width = 11d;
			height = 17d;
			break;
		case (PaperSize3)4:
			width = 17d;
			height = 11d;
			break;
		case (PaperSize3)5:
			width = Math.Round(8.5, 2);
			height = 14d;
			break;
		case (PaperSize3)6:
			width = 5.5;
			height = 8.5;
			break;
		case (PaperSize3)7:
			width = Math.Round(7.5, 2);
			height = Math.Round(10.5, 2);
			break;
		case (PaperSize3)8:
			width = Math.Round(11.692913385826772, 2);
			height = Math.Round(16.535433070866144, 2);
			break;
		case (PaperSize3)9:
			width = Math.Round(8.267716535433072, 2);
			height = Math.Round(11.692913385826772, 2);
			break;
		case (PaperSize3)10:
			width = Math.Round(8.267716535433072, 2);
			height = Math.Round(11.692913385826772, 2);
			break;
		case (PaperSize3)11:
			width = Math.Round(5.826771653543307, 2);
			height = Math.Round(8.267716535433072, 2);
			break;
		case (PaperSize3)12:
			width = Math.Round(9.84251968503937, 2);
			height = Math.Round(13.937007874015748, 2);
			break;
		case (PaperSize3)13:
			width = Math.Round(7.165354330708662, 2);
			height = Math.Round(10.118110236220472, 2);
			break;
		case (PaperSize3)14:
			width = Math.Round(8.5, 2);
			height = 13d;
			break;
		case (PaperSize3)15:
			width = Math.Round(8.46456692913386, 2);
			height = Math.Round(10.826771653543307, 2);
			break;
		case (PaperSize3)16:
			width = 10d;
			height = 14d;
			break;
		case (PaperSize3)17:
			width = 11d;
			height = 17d;
			break;
		case (PaperSize3)18:
			width = Math.Round(8.5, 2);
			height = 11d;
			break;
		case (PaperSize3)19:
			width = Math.Round(3.875, 2);
			height = Math.Round(8.875, 2);
			break;
		case (PaperSize3)20:
			width = Math.Round(4.125, 2);
			height = Math.Round(9.5, 2);
			break;
		case (PaperSize3)21:
			width = Math.Round(4.5, 2);
			height = Math.Round(10.375, 2);
			break;
		case (PaperSize3)22:
			width = Math.Round(4.75, 2);
			height = 11d;
			break;
		case (PaperSize3)23:
			width = 5d;
			height = Math.Round(11.5, 2);
			break;
		case (PaperSize3)24:
		case (PaperSize3)25:
		case (PaperSize3)26:
			break;
		case (PaperSize3)27:
			width = Math.Round(4.330708661417323, 2);
			height = Math.Round(8.661417322834646, 2);
			break;
		case (PaperSize3)28:
			width = Math.Round(6.377952755905512, 2);
			height = Math.Round(9.015748031496063, 2);
			break;
		case (PaperSize3)29:
			width = Math.Round(12.755905511811024, 2);
			height = Math.Round(18.031496062992126, 2);
			break;
		case (PaperSize3)30:
			width = Math.Round(9.015748031496063, 2);
			height = Math.Round(12.755905511811024, 2);
			break;
		case (PaperSize3)31:
			width = Math.Round(4.488188976377953, 2);
			height = Math.Round(6.377952755905512, 2);
			break;
		case (PaperSize3)32:
			width = Math.Round(4.488188976377953, 2);
			height = Math.Round(9.015748031496063, 2);
			break;
		case (PaperSize3)33:
			width = Math.Round(9.84251968503937, 2);
			height = Math.Round(13.89763779527559, 2);
			break;
		case (PaperSize3)34:
			width = Math.Round(6.929133858267717, 2);
			height = Math.Round(9.84251968503937, 2);
			break;
		case (PaperSize3)35:
			width = Math.Round(6.929133858267717, 2);
			height = Math.Round(4.921259842519685, 2);
			break;
		case (PaperSize3)36:
			width = Math.Round(4.330708661417323, 2);
			height = Math.Round(9.05511811023622, 2);
			break;
		case (PaperSize3)37:
			width = Math.Round(3.875, 2);
			height = Math.Round(7.5, 2);
			break;
		case (PaperSize3)38:
			width = Math.Round(3.625, 2);
			height = Math.Round(6.5, 2);
			break;
		case (PaperSize3)39:
			width = Math.Round(14.875, 2);
			height = 11d;
			break;
		case (PaperSize3)40:
			width = Math.Round(8.5, 2);
			height = 12d;
			break;
		case (PaperSize3)41:
			width = Math.Round(8.5, 2);
			height = 13d;
			break;
		default:
			width = Math.Round(8.267716535433072, 2);
			height = Math.Round(11.692913385826772, 2);
			break;
		}
		// When Orientation() is 0, width and height are swapped after the lookup, so the table
		// itself lists one orientation only.
		if (pageSetup.Orientation() == 0)
		{
			double swap = width;
			width = height;
			height = swap;
		}
	}

	/// <summary>
	/// A null value writes nothing and also skips the format step. A string is stored through
	/// SetText only when preserveText is set. Any other value, including a string without
	/// preserveText, goes through SetObject.
	/// </summary>
	internal static void WriteCellValue(Cell cell, object value, bool applyFormat, string formatName, bool preserveText)
	{
		if (value == null)
		{
			return;
		}
		if (preserveText && value is string)
		{
			cell.SetText((string)value, true);
		}
		else
		{
			cell.SetObject(value);
		}
		// The format is applied only when applyFormat is set and formatName is non-empty. A new
		// CellFormat7 from CreateCellRange gets the name through Name2 and is then passed to
		// CompareKey.
		if (applyFormat && formatName != null && formatName != "")
		{
			CellFormat7 format = cell.CreateCellRange();
			format.Name2(formatName);
			cell.CompareKey(format);
		}
	}

	/// <summary>
	/// Copies from the source's current position to its end in 4096-byte chunks. It then rewinds
	/// the destination to 0 and puts the source back at its starting position, so both streams must
	/// be seekable.
	/// </summary>
	internal static void CopyStreamPreservingPosition(Stream source, Stream destination)
	{
		long position = source.Position;
		byte[] buffer = new byte[4096];
		int read;
		while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			destination.Write(buffer, 0, read);
		}
		destination.Seek(0L, SeekOrigin.Begin);
		source.Seek(position, SeekOrigin.Begin);
	}

	/// <summary>
	/// Codes 1, 5, 11, 14, 15 and 16 map to the Session value with the same number. Every other
	/// code, including 6, maps to 6.
	/// </summary>
	internal static Session ConvertFileFormat(FileFormat2 format)
	{
		switch (format)
		{
		case (FileFormat2)1:
			return (Session)1;
		case (FileFormat2)5:
			return (Session)5;
		case (FileFormat2)11:
			return (Session)11;
		case (FileFormat2)14:
			return (Session)14;
		case (FileFormat2)15:
			return (Session)15;
		case (FileFormat2)16:
			return (Session)16;
		default:
			return (Session)6;
		}
	}

	/// <summary>
	/// The stream must hold at least four bytes, or ReadInt32 throws. The reader is left
	/// undisposed, because disposing a BinaryReader would also close the stream.
	/// </summary>
	internal static bool IsZipSignature(Stream stream)
	{
		BinaryReader reader = new BinaryReader(stream);
		int signature = reader.ReadInt32();
		// Seeks back over the four bytes just read, so the caller's position is unchanged.
		stream.Seek(-4L, SeekOrigin.Current);
		return signature == ZipSignature;
	}

	/// <summary>
	/// The stream must hold at least eight bytes, since ReadInt64 is not guarded here. header
	/// returns the low 16 bits, which are the first two bytes. detectedByContent becomes true
	/// whenever a result is chosen from the signature, from the text sniff or from a recognised
	/// extension; it stays false only when the default 6 is returned.
	/// </summary>
	internal static Session DetectDocumentType(string fileName, Stream stream, out bool detectedByContent, out int header)
	{
		detectedByContent = false;
		Session result = (Session)6;
		BinaryReader reader = new BinaryReader(stream);
		long signature = reader.ReadInt64();
		header = (int)(signature & 0xFFFF);
		// Seeks back over the eight bytes so that DetectEncodingFromBom and later readers start
		// from the first byte.
		stream.Seek(-8L, SeekOrigin.Current);
		if (signature == OleSignature)
		{
			detectedByContent = true;
			result = (Session)5;
		}
		else if ((signature & 0xFFFFFFFFL) == ZipSignature)
		{
			detectedByContent = true;
			result = (Session)6;
			// A zip container alone gives 6. A recognised extension can refine that to 7, 8, 9, 16
			// or 14.
			if (fileName != null)
			{
				string extension = Path.GetExtension(fileName);
				if (extension != null)
				{
					string key = extension.ToLower();
					// The table is built on the first call only and then reused from
					// LookupTables.LookupTable240 by every later call.
					if (LookupTables.LookupTable240 == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(7);
						table.Add(RecordTableEnumerator.b("", 3), 0);
						table.Add(RecordTableEnumerator.b("", 3), 1);
						table.Add(RecordTableEnumerator.b("", 3), 2);
						table.Add(RecordTableEnumerator.b("", 3), 3);
						table.Add(RecordTableEnumerator.b("", 3), 4);
						table.Add(RecordTableEnumerator.b("", 3), 5);
						table.Add(RecordTableEnumerator.b("", 3), 6);
						LookupTables.LookupTable240 = table;
					}
					int kind;
					if (LookupTables.LookupTable240.TryGetValue(key, out kind))
					{
						switch (kind)
						{
						case 0:
							result = (Session)6;
							break;
						case 1:
							result = (Session)7;
							break;
						case 2:
							result = (Session)8;
							break;
						case 3:
							result = (Session)9;
							break;
						case 4:
							result = (Session)16;
							break;
						case 5:
						case 6:
							result = (Session)14;
							break;
						}
					}
				}
			}
		}
		else if (DetectEncodingFromBom(stream, reader, signature) == 1)
		{
			detectedByContent = true;
			result = (Session)15;
		}
		// The extension fallback runs only when the content gave no answer, and it checks two
		// extensions that map to 1 and 11.
		if (detectedByContent || fileName == null)
		{
			return result;
		}
		string fileExtension = Path.GetExtension(fileName);
		if (fileExtension == null)
		{
			return result;
		}
		string lowered = fileExtension.ToLower();
		if (lowered == RecordTableEnumerator.b("", 3))
		{
			detectedByContent = true;
			return (Session)1;
		}
		if (lowered == RecordTableEnumerator.b("", 3))
		{
			detectedByContent = true;
			return (Session)11;
		}
		return result;
	}

	/// <summary>
	/// Works like DetectDocumentType but returns FileFormat2, accepts streams shorter than eight
	/// bytes, and also maps text results 2 and 3 from DetectEncodingFromBom.
	/// </summary>
	internal static FileFormat2 DetectFileFormat(string fileName, Stream stream, out bool detectedByContent, out int header)
	{
		detectedByContent = false;
		FileFormat2 result = (FileFormat2)6;
		// Streams under eight bytes cannot be sniffed, so header is 0 and only the extension
		// decides. Path.GetExtension returns null for a null fileName, which ends in the default
		// 6.
		if (stream.Length < 8L)
		{
			header = 0;
			string shortExtension = Path.GetExtension(fileName);
			if (shortExtension == null)
			{
				return result;
			}
			string shortKey = shortExtension.ToLower();
			if (LookupTables.LookupTable241 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(14);
				table.Add(RecordTableEnumerator.b("", 13), 0);
				table.Add(RecordTableEnumerator.b("", 13), 1);
				table.Add(RecordTableEnumerator.b("", 13), 2);
				table.Add(RecordTableEnumerator.b("", 13), 3);
				table.Add(RecordTableEnumerator.b("", 13), 4);
				table.Add(RecordTableEnumerator.b("", 13), 5);
				table.Add(RecordTableEnumerator.b("", 13), 6);
				table.Add(RecordTableEnumerator.b("", 13), 7);
				table.Add(RecordTableEnumerator.b("", 13), 8);
				table.Add(RecordTableEnumerator.b("", 13), 9);
				table.Add(RecordTableEnumerator.b("", 13), 10);
				table.Add(RecordTableEnumerator.b("", 13), 11);
				table.Add(RecordTableEnumerator.b("", 13), 12);
				table.Add(RecordTableEnumerator.b("", 13), 13);
				LookupTables.LookupTable241 = table;
			}
			int shortKind;
			if (!LookupTables.LookupTable241.TryGetValue(shortKey, out shortKind))
			{
				return result;
			}
			// Kinds 1 to 4, 10 and 11, and 12 and 13 each collapse to a shared result. An
			// unmatched kind keeps the default with detectedByContent false.
			switch (shortKind)
			{
			case 0:
				detectedByContent = true;
				return (FileFormat2)5;
			case 1:
			case 2:
			case 3:
			case 4:
				detectedByContent = true;
				return (FileFormat2)6;
			case 5:
				detectedByContent = true;
				return (FileFormat2)15;
			case 6:
				detectedByContent = true;
				return (FileFormat2)16;
			case 7:
				detectedByContent = true;
				return (FileFormat2)11;
			case 8:
				detectedByContent = true;
				return (FileFormat2)1;
			case 9:
				detectedByContent = true;
				return (FileFormat2)14;
			case 10:
			case 11:
				detectedByContent = true;
				return (FileFormat2)12;
			case 12:
			case 13:
				detectedByContent = true;
				return (FileFormat2)13;
			default:
				return result;
			}
		}
		BinaryReader reader = new BinaryReader(stream);
		long signature = reader.ReadInt64();
		header = (int)(signature & 0xFFFF);
		stream.Seek(-8L, SeekOrigin.Current);
		if (signature == OleSignature)
		{
			detectedByContent = true;
			result = (FileFormat2)5;
		}
		else if ((signature & 0xFFFFFFFFL) == ZipSignature)
		{
			detectedByContent = true;
			result = (FileFormat2)6;
			if (fileName != null)
			{
				string extension = Path.GetExtension(fileName);
				if (extension != null)
				{
					string key = extension.ToLower();
					if (LookupTables.LookupTable242 == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(7);
						table.Add(RecordTableEnumerator.b("", 13), 0);
						table.Add(RecordTableEnumerator.b("", 13), 1);
						table.Add(RecordTableEnumerator.b("", 13), 2);
						table.Add(RecordTableEnumerator.b("", 13), 3);
						table.Add(RecordTableEnumerator.b("", 13), 4);
						table.Add(RecordTableEnumerator.b("", 13), 5);
						table.Add(RecordTableEnumerator.b("", 13), 6);
						LookupTables.LookupTable242 = table;
					}
					int kind;
					if (LookupTables.LookupTable242.TryGetValue(key, out kind))
					{
						// Here kinds 0 to 3 all stay 6. Only 4 and kinds 5 and 6 change the
						// result, to 16 and 14.
						switch (kind)
						{
						case 0:
						case 1:
						case 2:
						case 3:
							result = (FileFormat2)6;
							break;
						case 4:
							result = (FileFormat2)16;
							break;
						case 5:
						case 6:
							result = (FileFormat2)14;
							break;
						}
					}
				}
			}
		}
		else
		{
			switch (DetectEncodingFromBom(stream, reader, signature))
			{
			case 1:
				detectedByContent = true;
				result = (FileFormat2)15;
				break;
			case 2:
				detectedByContent = true;
				result = (FileFormat2)12;
				break;
			case 3:
				detectedByContent = true;
				result = (FileFormat2)13;
				break;
			}
		}
		// Extension fallback for content that was not recognised. Besides 1 and 11, it maps two
		// pairs of extensions to 13 and 12, matching the text kinds.
		if (detectedByContent || fileName == null)
		{
			return result;
		}
		string fileExtension = Path.GetExtension(fileName);
		if (fileExtension == null)
		{
			return result;
		}
		string lowered = fileExtension.ToLower();
		if (lowered == RecordTableEnumerator.b("", 13))
		{
			detectedByContent = true;
			return (FileFormat2)1;
		}
		if (lowered == RecordTableEnumerator.b("", 13))
		{
			detectedByContent = true;
			return (FileFormat2)11;
		}
		if (lowered == RecordTableEnumerator.b("", 13) || lowered == RecordTableEnumerator.b("", 13))
		{
			detectedByContent = true;
			return (FileFormat2)13;
		}
		if (lowered == RecordTableEnumerator.b("", 13) || lowered == RecordTableEnumerator.b("", 13))
		{
			detectedByContent = true;
			return (FileFormat2)12;
		}
		return result;
	}

	/// <summary>
	/// Takes a zero-based row and produces the column letters followed by the one-based row, each
	/// optionally prefixed with '$'. For example, row 0 with both flags set gives "$", the column
	/// letters, then "$1".
	/// </summary>
	internal static string BuildCellReference(int row, int column, bool absoluteRow, bool absoluteColumn)
	{
		row++;
		StringBuilder builder = new StringBuilder();
		if (absoluteColumn)
		{
			builder.Append('$');
		}
		builder.Append(FormatDetector.ColumnNumberToLetters(column));
		if (absoluteRow)
		{
			builder.Append('$');
		}
		builder.Append(row.ToString());
		return builder.ToString();
	}

	/// <summary>
	/// header holds the first eight bytes in little-endian order, so its low byte is the first byte
	/// of the stream, and the stream must be positioned at that byte. The method returns 1, 2 or 3
	/// for the tag it recognises, or -1 for none, and every return path first seeks back to
	/// position 0.
	/// </summary>
	internal static int DetectEncodingFromBom(Stream stream, BinaryReader reader, long header)
	{
		bool isUnicode = false;
		// A UTF-8 byte order mark is skipped in both the stream and the header copy, so later
		// tests look at the first byte after the mark.
		if ((header & 0xFFFFFF) == 0xBFBBEF)
		{
			stream.Seek(3L, SeekOrigin.Current);
			header >>= 24;
		}
		else if ((header & 0xFFFF) == 0xFEFF || (header & 0xFFFF) == 0xFFFE)
		{
			reader = new BinaryReader(stream, Encoding.Unicode);
			stream.Seek(2L, SeekOrigin.Current);
			isUnicode = true;
			header >>= 16;
		}
		// Skips leading LF (10) and CR (13) bytes, one byte at a time, keeping the stream position
		// and the header copy in step.
		while ((header & 0xFF) == 10 || (header & 0xFF) == 13)
		{
			header >>= 8;
			stream.Seek(1L, SeekOrigin.Current);
		}
		// 60 is '<'. The tag string is read from the current position, so it starts with that
		// character.
		if ((header & 0xFF) == 60)
		{
			string tag = TextHelpers.ReadEncodedString(reader, 5, isUnicode).ToLower();
			if (tag.Equals(RecordTableEnumerator.b("", 10)))
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return 1;
			}
			if (tag.Equals(RecordTableEnumerator.b("", 10)))
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return 2;
			}
			// This candidate is a prefix that needs nine more characters before the full
			// comparison.
			if (tag.Equals(RecordTableEnumerator.b("", 10)))
			{
				tag += TextHelpers.ReadEncodedString(reader, 9, isUnicode).ToLower();
				if (tag == RecordTableEnumerator.b("", 10))
				{
					stream.Seek(0L, SeekOrigin.Begin);
					return 2;
				}
			}
		}
		else if ((header & 0xFF) == 77)
		{
			string tag = TextHelpers.ReadEncodedString(reader, 4, isUnicode).ToLower();
			if (tag.Equals(RecordTableEnumerator.b("", 10)))
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return 3;
			}
		}
		stream.Seek(0L, SeekOrigin.Begin);
		return -1;
	}

	/// <summary>
	/// Kinds 1, 2, 3 and 5 build a Guid from a string, and new Guid throws FormatException if that
	/// string is not a valid GUID. Every other kind returns WorkbookContext.rdw.
	/// </summary>
	internal static Guid GetGuidForKind(EmbedState kind)
	{
		switch (kind)
		{
		case (EmbedState)1:
			return new Guid(RecordTableEnumerator.b("", 4));
		case (EmbedState)2:
			return new Guid(RecordTableEnumerator.b("", 4));
		case (EmbedState)3:
			return new Guid(RecordTableEnumerator.b("", 4));
		case (EmbedState)5:
			return new Guid(RecordTableEnumerator.b("", 4));
		default:
			return WorkbookContext.rdw;
		}
	}

	/// <summary>
	/// The checks run in a fixed order and the first match wins, so a document holding several of
	/// the entries is classified by the earliest test. When nothing matches, the result is 10.
	/// </summary>
	internal static EmbedState ResolvePropertyKind(CompoundDocument2 document)
	{
		if (document.Root().FindStream(RecordTableEnumerator.b("", 8)) != null)
		{
			return 0;
		}
		if (document.Root().FindStream(RecordTableEnumerator.b("", 8)) != null)
		{
			return (EmbedState)2;
		}
		if (document.Root().FindStream(RecordTableEnumerator.b("", 8)) != null)
		{
			return (EmbedState)1;
		}
		if (document.Root().FindStream(RecordTableEnumerator.b("", 8)) != null)
		{
			return (EmbedState)4;
		}
		if (document.Root().FindContainer(RecordTableEnumerator.b("", 8)) != null)
		{
			return (EmbedState)5;
		}
		// Besides named entries, kind 5 is also chosen when the root's ContainerId matches a fixed
		// GUID or when any root key starts with a given prefix.
		Guid containerId = document.Root().ContainerId;
		if (containerId.CompareTo(new Guid(RecordTableEnumerator.b("", 8))) == 0)
		{
			return (EmbedState)5;
		}
		foreach (string key in document.Root().Keys)
		{
			if (key.StartsWith(RecordTableEnumerator.b("", 8)))
			{
				return (EmbedState)5;
			}
		}
		return (EmbedState)10;
	}

	/// <summary>
	/// A null array or one shorter than eight bytes is rejected before BitConverter is called.
	/// </summary>
	internal static bool IsOleCompoundFile(byte[] data)
	{
		if (data != null && data.Length >= 8)
		{
			return BitConverter.ToInt64(data, 0) == OleSignature;
		}
		return false;
	}

	internal static bool HasNoProperty(StreamStore store)
	{
		return store.FindStream(RecordTableEnumerator.b("", 14)) == null;
	}

	internal static bool HasProperty(StreamStore store)
	{
		return store.FindStream(RecordTableEnumerator.b("", 13)) != null;
	}

	/// <summary>
	/// Returns null for null or empty text. When every UTF-16 code unit is below 256, it returns
	/// just the low bytes, one per character. Otherwise it returns the full little-endian UTF-16
	/// bytes, so "é" gives one byte while "€" makes the whole string two bytes per character.
	/// Callers can tell the two forms apart only by length.
	/// </summary>
	internal static byte[] EncodeAsSingleByteChars(string text)
	{
		if (text == null || text == "")
		{
			return null;
		}
		byte[] unicodeBytes = Encoding.Unicode.GetBytes(text);
		bool singleByte = true;
		for (int i = 0; i < unicodeBytes.Length / 2; i++)
		{
			// In little-endian UTF-16, the odd-indexed byte is the high byte of each code unit.
			if (unicodeBytes[2 * i + 1] != 0)
			{
				singleByte = false;
				break;
			}
		}
		if (!singleByte)
		{
			return unicodeBytes;
		}
		byte[] result = new byte[unicodeBytes.Length / 2];
		for (int i = 0; i < unicodeBytes.Length / 2; i++)
		{
			result[i] = unicodeBytes[2 * i];
		}
		return result;
	}

	/// <summary>
	/// Null text makes Regex.IsMatch throw ArgumentNullException.
	/// </summary>
	internal static bool MatchesIgnoreCasePattern(string text)
	{
		string pattern = RecordTableEnumerator.b("", 14);
		return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
	}

	internal static bool ContainsRegexMatch(string text)
	{
		Match match = Regex.Match(text, RecordTableEnumerator.b("", 7));
		return match.Success;
	}

	/// <summary>
	/// Checks the text character by character without trimming: an optional leading sign, at most
	/// one '.', at most one 'e' or 'E' that is neither first nor last, and otherwise only ASCII
	/// digits. For example, "-12.5" and "1.5e-3" pass, while "1.2.3", "e5" and "1e5e2" fail.
	/// </summary>
	internal static bool IsValidNumericText(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		int dotCount = 0;
		int exponentCount = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			switch (ch)
			{
			case '+':
			case '-':
				if (i != 0 || text.Length == 1)
				{
					return false;
				}
				break;
			case '.':
				dotCount++;
				if (dotCount > 1 || text.Length == 1)
				{
					return false;
				}
				break;
			case 'E':
			case 'e':
			{
				if (exponentCount > 0)
				{
					return false;
				}
				exponentCount++;
				if (i == 0 || i + 1 == text.Length)
				{
					return false;
				}
				// A sign right after the exponent marker is consumed here, so the sign case never
				// sees it at a position other than 0.
				char next = text[i + 1];
				if (next == '+' || next == '-')
				{
					i++;
				}
				break;
			}
			default:
				if (ch < '0' || ch > '9')
				{
					return false;
				}
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Trims the text, then accepts an optional leading sign, one decimal mark (the culture
	/// separator or '.'), an exponent with a required digit after an optional sign, and group
	/// separators followed by exactly three digits before any decimal mark. At least one digit is
	/// required. With an en-US culture, "1,234.5" and ".5" pass, while "1,23", "12e" and "+" fail.
	/// </summary>
	public static bool IsNumericLiteral(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		int decimalCount = 0;
		int exponentCount = 0;
		bool hasDigit = false;
		// The decimal separator comes from CultureHelper.GetCurrentCulture(), while the group
		// separator below is read from CultureInfo.CurrentCulture.
		char decimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		int index = 0;
		while (index < text.Length)
		{
			char ch = text[index];
			if (ch >= '0' && ch <= '9')
			{
				hasDigit = true;
				index++;
				continue;
			}
			if (ch == decimalSeparator || ch == '.')
			{
				decimalCount++;
				if (decimalCount > 1 || text.Length == 1)
				{
					return false;
				}
				index++;
				continue;
			}
			switch (ch)
			{
			case '+':
			case '-':
				if (index != 0 || text.Length == 1)
				{
					return false;
				}
				index++;
				break;
			case 'E':
			case 'e':
			{
				if (text.Length == 1 || index == 0 || index + 1 >= text.Length)
				{
					return false;
				}
				char next = text[index + 1];
				if (next == '+' || next == '-')
				{
					if (index + 2 >= text.Length || !char.IsDigit(text[index + 2]))
					{
						return false;
					}
				}
				else if (next < '0' || next > '9')
				{
					return false;
				}
				exponentCount++;
				if (exponentCount > 1)
				{
					return false;
				}
				// Skips the marker and the sign or first digit that were checked above. Any
				// remaining exponent digits go through the digit branch.
				index += 2;
				break;
			}
			// Any other character must be a group separator, may not follow a decimal mark, and
			// must be followed by three digits. The index then jumps past all four characters.
			default:
				if (decimalCount != 0)
				{
					return false;
				}
				if (ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
				{
					return false;
				}
				if (index + 3 >= text.Length)
				{
					return false;
				}
				for (int offset = 0; offset < 3; offset++)
				{
					if (!char.IsDigit(text[index + 1 + offset]))
					{
						return false;
					}
				}
				index += 4;
				break;
			}
		}
		return hasDigit;
	}

	/// <summary>
	/// A looser variant of IsNumericLiteral. Only the culture decimal separator counts as a decimal
	/// mark, the exponent must be an uppercase 'E' followed by a sign and at least one more
	/// character, and group separators are allowed anywhere in any number. For example, "1E+5"
	/// passes but "1E5" fails.
	/// </summary>
	internal static bool IsNumericCandidate(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		int decimalCount = 0;
		int exponentCount = 0;
		bool hasDigit = false;
		char decimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (ch >= '0' && ch <= '9')
			{
				hasDigit = true;
				continue;
			}
			if (ch == decimalSeparator)
			{
				decimalCount++;
				if (decimalCount > 1 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			switch (ch)
			{
			case '+':
			case '-':
				if (i != 0 || text.Length == 1)
				{
					return false;
				}
				break;
			case 'E':
				// i > Length - 3 rejects an 'E' without room for a sign and a digit after it, so
				// "1E+" fails while "1E+5" passes.
				if (text.Length == 1 || i == 0 || i > text.Length - 3)
				{
					return false;
				}
				if (text[i + 1] != '+' && text[i + 1] != '-')
				{
					return false;
				}
				exponentCount++;
				if (exponentCount > 1)
				{
					return false;
				}
				i++;
				break;
			default:
				if (ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
				{
					return false;
				}
				break;
			}
		}
		return hasDigit;
	}

	/// <summary>
	/// Returns true when the name contains any of the listed characters, or when IsValidCellAddress
	/// says it starts like a cell address. A null name throws NullReferenceException.
	/// </summary>
	public static bool IsValidNamedRange(string name)
	{
		for (int i = 0; i < name.Length; i++)
		{
			switch (name[i])
			{
			case ' ':
			case '!':
			case '#':
			case '$':
			case '%':
			case '&':
			case '\'':
			case '(':
			case ')':
			case '+':
			case ',':
			case '-':
			case '.':
			case '<':
			case '=':
			case '>':
			case '@':
			case '\\':
			case '{':
			case '|':
			case '}':
			case '~':
				return true;
			}
		}
		return IsValidCellAddress(name);
	}

	/// <summary>
	/// Same pattern as IsValidNamedRange, with a shorter character set that includes the square
	/// brackets.
	/// </summary>
	public static bool IsValidSheetNameText(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
			case '!':
			case '+':
			case '-':
			case '[':
			case ']':
				return true;
			}
		}
		return IsValidCellAddress(text);
	}

	/// <summary>
	/// Looks at the first characters only, after uppercasing. One letter or digit passes. A second
	/// character that is a digit or '=' passes whatever the first character is. Two letters pass
	/// only if (first - 64) * 26 + (second - 65) is at most 255, and a third character must then be
	/// a digit. For example, "A1" and "AB" pass, "IV9" gives 9*26 + 21 = 255 and passes, and "IW"
	/// gives 256 and fails.
	/// </summary>
	public static bool IsValidCellAddress(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Replace(RecordTableEnumerator.b("", 6), "");
		text = text.ToUpper();
		if (text.Length == 0)
		{
			return false;
		}
		if (text.Length == 1)
		{
			if (text[0] >= 'A' && text[0] <= 'Z')
			{
				return true;
			}
			return text[0] >= '0' && text[0] <= '9';
		}
		if (!char.IsLetter(text, 1))
		{
			if (char.IsDigit(text, 1))
			{
				return true;
			}
			return text[1] == '=';
		}
		uint columnIndex = (text[0] - 64u) * 26u + text[1] - 65u;
		if (columnIndex > 255u)
		{
			return false;
		}
		if (text.Length == 2)
		{
			return true;
		}
		return char.IsDigit(text, 2);
	}

	/// <summary>
	/// Copies only the attribute groups whose flags are set. Whole-group flags take precedence:
	/// Flag3 copies every border through Annotation2, and Flag15 copies the whole font through
	/// Rules. Otherwise the individual flags choose single edges or font properties.
	/// </summary>
	internal static void CopyStyleFlags(CellFormat7 source, CellFormat7 target, FlagSet2 flags)
	{
		// Flag1 discards the caller's choices and uses a fixed preset. Because that preset has
		// Flag15 set and Flag3 clear, it copies the whole font and only the border edges 1, 2, 4
		// and 32, not 8 or 16. Only the local copy is replaced, so the caller's flags stay
		// unchanged.
		if (flags.Flag1)
		{
			flags = new FlagSet2();
			flags.Flag4 = true;
			flags.Flag1 = true;
			flags.Flag13 = true;
			flags.Flag5 = true;
			flags.Flag25 = true;
			flags.Flag26 = true;
			flags.Flag16 = true;
			flags.Flag18 = true;
			flags.Flag27 = true;
			flags.Flag20 = true;
			flags.Flag15 = true;
			flags.Flag7 = true;
			flags.Flag28 = true;
		}
		if (flags.Flag3)
		{
			target.Annotation2().CopyFrom(source.Annotation2());
		}
		else
		{
			if (flags.Flag5)
			{
				CopyBorderEdge(source, target, (BorderEdge)1);
			}
			if (flags.Flag4)
			{
				CopyBorderEdge(source, target, (BorderEdge)2);
			}
			if (flags.Flag7)
			{
				CopyBorderEdge(source, target, (BorderEdge)4);
			}
			if (flags.Flag9)
			{
				CopyBorderEdge(source, target, (BorderEdge)8);
			}
			if (flags.Flag11)
			{
				CopyBorderEdge(source, target, (BorderEdge)16);
			}
			if (flags.Flag13)
			{
				CopyBorderEdge(source, target, (BorderEdge)32);
			}
		}
		if (flags.Flag15)
		{
			target.Rules().CopyFrom(source.Rules());
		}
		else
		{
			if (flags.Flag20)
			{
				target.Rules().SetIsBold(source.Rules().IsBold());
			}
			if (flags.Flag18)
			{
				target.Rules().SetColor(source.Rules().Color());
			}
			if (flags.Flag17)
			{
				target.Rules().SetIsItalic(source.Rules().IsItalic());
			}
			if (flags.Flag16)
			{
				target.Rules().SetNameMode(source.Rules().FontName(), source.Rules().LineMode);
			}
			if (flags.Flag6)
			{
				target.Rules().RawScriptOffset = source.Rules().RawScriptOffset;
			}
			if (flags.Flag2)
			{
				target.Rules().SetIntegerSize(source.Rules().IntegerSize());
			}
			if (flags.Flag21)
			{
				target.Rules().SetIsStrikeout(source.Rules().IsStrikeout());
			}
			if (flags.Flag8)
			{
				target.Rules().SetUnderlineKind(source.Rules().UnderlineKind());
			}
		}
		// A source with a non-empty Name() passes on its name. Without one, the target gets the
		// source's OutlineLevel() instead.
		if (flags.Flag19)
		{
			if (source.Name() == null || source.Name() == "")
			{
				target.OutlineLevel(source.OutlineLevel());
			}
			else
			{
				target.Name2(source.Name());
			}
		}
		if (flags.Flag23)
		{
			target.VerticalAlignment(source.VerticalAlignment());
		}
		if (flags.Flag12)
		{
			target.Alignment(source.Alignment());
		}
		if (flags.Flag10)
		{
			target.SetIndentRaw(source.Indent());
		}
		if (flags.Flag14)
		{
			target.Rotation(source.Rotation());
		}
		if (flags.Flag27)
		{
			target.IsShrunk(source.IsShrunk());
		}
		if (flags.Flag28)
		{
			target.IsUnderlined(source.IsUnderlined());
		}
		if (flags.Flag26)
		{
			target.ReadingOrder(source.amjy());
		}
		// One flag moves the back color, font color and pattern together.
		if (flags.Flag22)
		{
			target.BackColor(source.BackColor());
			target.FontColor(source.FontColor());
			target.PatternKind(source.PatternKind());
		}
		if (flags.Flag25)
		{
			target.IsItalic(source.IsItalic());
		}
		if (flags.Flag24)
		{
			target.IsLocked(source.IsLocked());
		}
	}

	/// <summary>
	/// Looks up the same edge on both formats and passes the source edge to ayea, then the source
	/// edge's ayeb() value to aydz.
	/// </summary>
	private static void CopyBorderEdge(CellFormat7 source, CellFormat7 target, BorderEdge edge)
	{
		target.Annotation2().ysb(edge).ayea(source.Annotation2().ysb(edge));
		target.Annotation2().ysb(edge).aydz(source.Annotation2().ysb(edge).ayeb());
	}

	/// <summary>
	/// Font-only version of CopyStyleFlags. Either Flag15 or Flag1 copies the whole font and
	/// returns. Unlike CopyStyleFlags, Flag16 copies only the font name, without LineMode.
	/// </summary>
	internal static void CopyStyleFlagsToTarget(CellFormat7 source, FontInfo2 target, FlagSet2 flags)
	{
		if (flags.Flag15 || flags.Flag1)
		{
			target.CopyFrom(source.Rules());
			return;
		}
		if (flags.Flag20)
		{
			target.SetIsBold(source.Rules().IsBold());
		}
		if (flags.Flag18)
		{
			target.SetColor(source.Rules().Color());
		}
		if (flags.Flag17)
		{
			target.SetIsItalic(source.Rules().IsItalic());
		}
		if (flags.Flag16)
		{
			target.SetName(source.Rules().FontName());
		}
		if (flags.Flag6)
		{
			target.RawScriptOffset = source.Rules().RawScriptOffset;
		}
		if (flags.Flag2)
		{
			target.SetIntegerSize(source.Rules().IntegerSize());
		}
		if (flags.Flag21)
		{
			target.SetIsStrikeout(source.Rules().IsStrikeout());
		}
		if (flags.Flag8)
		{
			target.SetUnderlineKind(source.Rules().UnderlineKind());
		}
	}

	/// <summary>
	/// Rows are zero-based and valid from 0 to 1048575 inclusive. The column checks below allow 0
	/// to 16383.
	/// </summary>
	internal static void ValidateRowIndex(int row)
	{
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 16));
		}
	}

	internal static void ValidateColumnIndex(int column)
	{
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 14));
		}
	}

	internal static void ValidateCellCoordinates(int row, int column)
	{
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 3));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 3));
		}
	}

	/// <summary>
	/// The bounds are checked in a fixed order: first row, first column, last row, then last
	/// column. Last values must not be below the first ones, so a single cell such as (5, 2, 5, 2)
	/// passes.
	/// </summary>
	internal static void ValidateRangeBounds(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (firstRow < 0 || firstRow > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		if (firstColumn < 0 || firstColumn > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		if (lastRow < 0 || lastRow > 1048575 || lastRow < firstRow)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		if (lastColumn < 0 || lastColumn > 16383 || lastColumn < firstColumn)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
	}

	internal static void ValidateRowRange(int firstRow, int lastRow)
	{
		if (firstRow < 0 || firstRow > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 18));
		}
		if (lastRow < 0 || lastRow > 1048575 || lastRow < firstRow)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 18));
		}
	}

	internal static void ValidateColumnRange(int firstColumn, int lastColumn)
	{
		if (firstColumn < 0 || firstColumn > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 19));
		}
		if (lastColumn < 0 || lastColumn > 16383 || lastColumn < firstColumn)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 19));
		}
	}

	/// <summary>
	/// Counts one byte per character plus one when every character fits in a byte, and two bytes
	/// per character plus one otherwise. For example, "abc" gives 4, "€€" gives 5 and null gives 0.
	/// </summary>
	internal static int GetUnicodeStringSize(string text)
	{
		if (text == null)
		{
			return 0;
		}
		if (IsLatin1Compatible(text))
		{
			return text.Length + 1;
		}
		return text.Length * 2 + 1;
	}

	/// <summary>
	/// Applies the same high-byte test as EncodeAsSingleByteChars, so both agree on which strings
	/// use one byte per character. Null and empty strings count as compatible.
	/// </summary>
	internal static bool IsLatin1Compatible(string text)
	{
		if (text == null || text == "")
		{
			return true;
		}
		byte[] unicodeBytes = Encoding.Unicode.GetBytes(text);
		for (int i = 0; i < unicodeBytes.Length / 2; i++)
		{
			if (unicodeBytes[2 * i + 1] != 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns [sheet, rest]. Without a separator match, the sheet element stays null and the rest
	/// holds the whole reference. The reference must be non-empty, because reference[0] is read
	/// first.
	/// </summary>
	internal static string[] SplitSheetReference(string reference)
	{
		string[] parts = new string[2];
		if (reference[0] == '=')
		{
			reference = reference.Substring(1);
		}
		parts[1] = reference;
		Regex separator = new Regex(RecordTableEnumerator.b("", 2));
		Match match = separator.Match(reference);
		if (!match.Success)
		{
			return parts;
		}
		// The part before the match is trimmed and must be non-empty, since its first and last
		// characters are read. Surrounding single quotes are removed, and a quoted empty name
		// throws CriteriaException with status 15.
		string sheetName = reference.Substring(0, match.Index).Trim();
		if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
		{
			sheetName = sheetName.Substring(1, sheetName.Length - 2);
			if (sheetName == null || sheetName == "")
			{
				throw new CriteriaException((StatusCode)15, RecordTableEnumerator.b("", 2));
			}
		}
		parts[0] = sheetName;
		// The remainder starts one character after the start of the match and is trimmed.
		parts[1] = reference.Substring(match.Index + 1).Trim();
		return parts;
	}

	/// <summary>
	/// Tries three sources in order: a literal cell or range, then workbook.rft().ouo for the sheet
	/// index, then a region with that name on any sheet. It returns null when none of them matches.
	/// </summary>
	internal static object ResolveReference(WorkbookContext workbook, int sheetIndex, char[] chars)
	{
		object result = ParseCellRange(chars);
		if (result == null)
		{
			result = workbook.rft().ouo(new string(chars), sheetIndex);
		}
		if (result != null)
		{
			return result;
		}
		string name = new string(chars);
		for (int i = 0; i < workbook.Count; i++)
		{
			SheetRegion region = workbook.rgm(i).jwh().FindByName(name);
			if (region != null)
			{
				// The region's rows go into X and its columns into Y, matching the layout that
				// ParseCellRange produces.
				return new RangeBounds
				{
					FirstX = region.FirstRow(),
					LastX = region.LastRow(),
					FirstY = region.FirstColumn(),
					LastY = region.LastColumn()
				};
			}
		}
		return result;
	}

	/// <summary>
	/// Accepts a single cell, which needs both a column and a row, or exactly one ':' with text on
	/// both sides. Empty input, a second colon, or a colon at either end returns null. For example,
	/// "B3" gives row 2, column 1, and "A:C" gives rows 0 to 65535 and columns 0 to 2.
	/// </summary>
	internal static object ParseCellRange(char[] chars)
	{
		int last = chars.Length - 1;
		int separator = -1;
		for (int i = 0; i <= last; i++)
		{
			if (chars[i] != ':')
			{
				continue;
			}
			if (separator != -1)
			{
				return null;
			}
			separator = i;
		}
		if (separator == 0 || separator == last)
		{
			return null;
		}
		if (separator == -1)
		{
			int[] cell = ParseCellReferencePart(chars, 0, last, 'N');
			if (cell == null)
			{
				return null;
			}
			return new RangeBounds
			{
				FirstX = cell[0],
				FirstY = cell[1],
				LastX = cell[0],
				LastY = cell[1]
			};
		}
		int[] start = ParseCellReferencePart(chars, 0, separator - 1, 'S');
		if (start == null)
		{
			return null;
		}
		int[] end = ParseCellReferencePart(chars, separator + 1, last, 'E');
		if (end == null)
		{
			return null;
		}
		// The column values are cast to byte here, unlike in the single-cell branch.
		return new RangeBounds
		{
			FirstX = start[0],
			FirstY = (byte)start[1],
			LastX = end[0],
			LastY = (byte)end[1]
		};
	}

	/// <summary>
	/// Parses an optional '$', one run of column letters and one run of row digits, and the digits
	/// must run to the end of the part, so "1A" returns null. Columns count A = 0, Z = 25, AA =
	/// (0+1)*26 + 0 = 26, up to 16383. The row number is decremented to a zero-based value, and
	/// numbers above 1048576 are rejected. Mode 'N' needs both parts; 'S' fills a missing row or
	/// column with 0, and 'E' fills them with 65535 and 255.
	/// </summary>
	private static int[] ParseCellReferencePart(char[] chars, int start, int end, char mode)
	{
		int[] result = new int[] { -1, -1 };
		bool hasColumn = false;
		bool hasRow = false;
		int index = start;
		while (index <= end)
		{
			char ch = char.ToUpper(chars[index]);
			if (ch == '$')
			{
				// A '$' must be followed by a letter or digit. The index++ at the bottom of the
				// loop then steps over it.
				if (index == end)
				{
					return null;
				}
				if (!char.IsLetter(chars[index + 1]) && !char.IsDigit(chars[index + 1]))
				{
					return null;
				}
			}
			else if (!char.IsLetterOrDigit(ch))
			{
				return null;
			}
			else if (char.IsLetter(ch))
			{
				if (hasColumn)
				{
					return null;
				}
				hasColumn = true;
				result[1] = ch - 65;
				// Each further letter shifts the value one base-26 place with a one-based carry,
				// and the check stops runaway columns early.
				while (index < end && char.IsLetter(chars[index + 1]))
				{
					ch = char.ToUpper(chars[++index]);
					result[1] = (result[1] + 1) * 26 + ch - 65;
					if (result[1] > 16383)
					{
						return null;
					}
				}
			}
			else if (char.IsDigit(ch))
			{
				if (hasRow)
				{
					return null;
				}
				result[0] = ch - 48;
				hasRow = true;
				for (index++; index <= end; index++)
				{
					ch = chars[index];
					if (!char.IsDigit(ch))
					{
						return null;
					}
					result[0] = result[0] * 10 + ch - 48;
					if (result[0] - 1 > 1048575)
					{
						return null;
					}
				}
			}
			index++;
		}
		// Runs even when no row was parsed, turning -1 into -2. Modes 'S' and 'E' then overwrite
		// that value, while mode 'N' rejects it.
		result[0]--;
		if (mode == 'N')
		{
			return (hasRow && hasColumn) ? result : null;
		}
		if (mode == 'S')
		{
			if (!hasRow)
			{
				result[0] = 0;
			}
			if (!hasColumn)
			{
				result[1] = 0;
			}
		}
		else if (mode == 'E')
		{
			if (!hasRow)
			{
				result[0] = 65535;
			}
			if (!hasColumn)
			{
				result[1] = 255;
			}
		}
		return result;
	}

	internal static string GetDefaultSheetName()
	{
		return RecordTableEnumerator.b("", 11);
	}

	/// <summary>
	/// Removes a leading dollar sign, euro sign, fullwidth pound sign or fullwidth yen sign, or a
	/// trailing euro sign. It returns null when none is present, and empty text throws because
	/// text[0] is read.
	/// </summary>
	private static string StripCurrencySymbol(string text)
	{
		char first = text[0];
		if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
		{
			return text.Substring(1);
		}
		if (text[text.Length - 1] == '\u20AC')
		{
			return text.Substring(0, text.Length - 1);
		}
		return null;
	}

	/// <summary>
	/// Returns a double for a number or a currency amount, or the OLE Automation date value for
	/// text that matches the date pattern and that DateTime.Parse accepts. In every other case it
	/// returns null.
	/// </summary>
	internal static object ParseCellInput(string text)
	{
		if (IsNumericLiteral(text))
		{
			return double.Parse(text);
		}
		string amount = StripCurrencySymbol(text);
		string datePattern;
		if (amount == null)
		{
			datePattern = RecordTableEnumerator.b("", 13);
		}
		else
		{
			if (IsNumericLiteral(amount))
			{
				return double.Parse(amount);
			}
			datePattern = RecordTableEnumerator.b("", 13);
		}
		// The regex filter runs before DateTime.Parse, so text that only the culture parser would
		// accept is still rejected. Parse failures are caught and turned into null.
		if (!Regex.IsMatch(text, datePattern, RegexOptions.IgnoreCase))
		{
			return null;
		}
		try
		{
			return DateTime.Parse(text).ToOADate();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// numberFormat is always set to null. Unlike ParseCellInput, this returns the original text
	/// when nothing matches, and a matching date comes back as a DateTime rather than a double.
	/// </summary>
	internal static object ParseInputValue(string text, bool allowCurrency, out string numberFormat)
	{
		numberFormat = null;
		if (IsNumericLiteral(text))
		{
			return double.Parse(text);
		}
		if (allowCurrency)
		{
			string amount = StripCurrencySymbol(text);
			if (amount != null && IsNumericLiteral(amount))
			{
				return double.Parse(amount);
			}
		}
		if (!Regex.IsMatch(text, FormatHelper.DateTokenPattern, RegexOptions.IgnoreCase))
		{
			return text;
		}
		try
		{
			return DateTime.Parse(text);
		}
		catch
		{
			return text;
		}
	}

	/// <summary>
	/// The numeric parse is wrapped in a try, so a literal that double.Parse rejects falls through
	/// to the currency and date checks instead of throwing. The original text is returned when
	/// nothing matches.
	/// </summary>
	internal static object ParseValueWithCulture(string text, bool allowCurrency)
	{
		if (IsNumericLiteral(text))
		{
			try
			{
				return double.Parse(text);
			}
			catch
			{
			}
		}
		string datePattern;
		if (allowCurrency)
		{
			string amount = StripCurrencySymbol(text);
			if (amount == null)
			{
				datePattern = RecordTableEnumerator.b("", 12);
			}
			else
			{
				if (IsNumericLiteral(amount))
				{
					return double.Parse(amount);
				}
				datePattern = RecordTableEnumerator.b("", 12);
			}
		}
		else
		{
			datePattern = RecordTableEnumerator.b("", 12);
		}
		if (!Regex.IsMatch(text, datePattern, RegexOptions.IgnoreCase))
		{
			return text;
		}
		try
		{
			return DateTime.Parse(text);
		}
		catch
		{
			return text;
		}
	}

	internal static RecordCipher CreateEncryptionInfo()
	{
		// Placeholder key material; the real values are supplied separately.
		byte[] firstKeyPart = new byte[16];
		byte[] secondKeyPart = new byte[16];
		byte[] thirdKeyPart = new byte[16];
		return new RecordCipher(RecordTableEnumerator.b("", 18), firstKeyPart, secondKeyPart, thirdKeyPart);
	}

	/// <summary>
	/// Compares uppercased names against each sheet's jvp() value, so the match ignores case. A
	/// null sheetName throws.
	/// </summary>
	internal static bool ContainsSheetName(WorkbookContext workbook, string sheetName)
	{
		sheetName = sheetName.ToUpper();
		for (int i = 0; i < workbook.Count; i++)
		{
			if (workbook.rgm(i).jvp().ToUpper() == sheetName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ranks error values for comparison. Value 4 ranks highest at 7, values 1 and 7 and any
	/// unlisted value rank 0, and the others fall between.
	/// </summary>
	internal static int GetPriorityRank(ErrorValue2 error)
	{
		switch (error)
		{
		case 0:
			return 6;
		case (ErrorValue2)1:
			return 0;
		case (ErrorValue2)2:
			return 1;
		case (ErrorValue2)3:
			return 3;
		case (ErrorValue2)4:
			return 7;
		case (ErrorValue2)5:
			return 2;
		case (ErrorValue2)6:
			return 4;
		case (ErrorValue2)7:
			return 0;
		case (ErrorValue2)8:
			return 5;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Returns the sign of the rank difference, like CompareTo. For example, 4 against 0 compares
	/// rank 7 with rank 6 and returns 1, while 1 against 7 ties at rank 0 and returns 0.
	/// </summary>
	internal static int ComparePriority(ErrorValue2 first, ErrorValue2 second)
	{
		int firstRank = GetPriorityRank(first);
		int secondRank = GetPriorityRank(second);
		if (firstRank == secondRank)
		{
			return 0;
		}
		if (firstRank > secondRank)
		{
			return 1;
		}
		return -1;
	}
}
