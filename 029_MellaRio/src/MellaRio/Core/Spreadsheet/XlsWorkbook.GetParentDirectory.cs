/*
 * Adds helpers to the workbook for resolving paths, checking reference indexes, numbering styles,
 * raising events and converting file names to and from a control-character link format. Most
 * reference methods take an index into the ExternSheet entry array, read that entry's
 * SupBookIndex, FirstTab and LastTab, and then look up the matching supporting book in mExtBooks
 * to see whether it refers to this workbook. EncodeName builds the format that DecodeName reads
 * back, using character 1 for a drive, 6 for a UNC start and 3 between path parts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.IO;
using System.Globalization;

namespace MellaRio.Core.Spreadsheet
{
	public partial class XlsWorkbook : XlsObject, IWorkbook
	{
		/// <summary>
		/// Gets worksheet directory
		/// </summary>
		/// <param name="path">String containing path value</param>
		/// <returns>Worksheet directory string, if 
		/// input path parameter has valid path format</returns>
		private string GetParentDirectory(string path)
		{
			string directory = null;

			if (path == null)
				return null;

			else if (path.StartsWith(Collections.RecordTableEnumerator.b("", 15)))
			{
				var index = path.LastIndexOf('/');
				directory = path.Substring(0, index + 1);
			}
			else
			{
				// For a file path the directory gets a trailing backslash, so "C:\a\b.xls" yields
				// "C:\a\" and can be joined directly with a file name.
				directory = Path.GetDirectoryName(path);

				if (directory != null && directory.Length > 0 && directory[directory.Length - 1] != '\\')
				{
					directory += '\\';
				}
			}
			return directory;
		}

		#region IWorkbook Members

		protected internal IWorksheet GetSheetByReference(int reference)
		{
			return GetSheetByReference(reference, true);
		}

		protected internal void CheckForInternalReference(int iRef)
		{
			// Rejects indexes outside the ExternSheet entries, then throws NotSupportedException
			// when the entry's supporting book does not point to this workbook.
			if (ExternSheet.EntryCount() <= iRef) 
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 13));
			else if (iRef < 0) 
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 13));

			var nBook = ExternSheet.EntryArray()[iRef].SupBookIndex();

			if (nBook > mExtBooks.Count)
				throw new FormulaArgumentException();

			var borrowedExternalWorkbook = mExtBooks[nBook];
			if (!borrowedExternalWorkbook.IsInternalReference)
				throw new NotSupportedException(Collections.RecordTableEnumerator.b("", 13));
		}

		protected internal bool IsLocalReference(int reference)
		{
			int iBook;

			// Same lookup as CheckForInternalReference, but every failed check returns false
			// instead of throwing.
			if (ExternSheet.EntryCount() <= reference)
				return false;
			else if (reference < 0) 
				return false;

			var externTable = ExternSheet.EntryArray();
			var externTableRec = externTable[reference];

			iBook = externTableRec.SupBookIndex();

			if (iBook > mExtBooks.Count) 
				return false;

			return mExtBooks[iBook].IsInternalReference;
		}

		public bool IsExternalReference(int reference)
		{
			// 65535 and entries whose FirstTab is 0xFFFF count as not external; any other index
			// must be a valid entry and supporting book, or ArgumentOutOfRangeException is thrown.
			if (reference == 65535) 
				return false;

			if (reference < 0)
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 10));
			else if (ExternSheet.EntryCount() <= reference)
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 10));

			var externTable = ExternSheet.EntryArray();
			var externTableRec = externTable[reference];
			if (externTableRec.FirstTab() == 0xFFFF) return false;

			int iBook = externTableRec.SupBookIndex();
			if (iBook < 0)
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 10));

			if (iBook >= mExtBooks.Count) 
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 10));

			return !mExtBooks[iBook].IsInternalReference;
		}

		#region Internal members
		
		#region internal methods
		
		internal void AddRecord(IRefreshable record)
		{
			mCellValueWriters.Add(record);
		}

		/// <summary>
		/// Returns the largest integer that follows pre in any style name, or 0 if none does; with
		/// pre "Style" and names "Style3", "Style12" and "Normal" the result is 12.
		/// </summary>
		protected internal int CurrentStyleNumber(string pre)
		{
			var num = 0;

			int iBegin;
			string name;

            var stylesCol = Styles;

			var len = stylesCol.Count;

			for (var i = 0; i < len; i++)
			{
				name = stylesCol[i].Name;
				iBegin = name.IndexOf(pre);

				if (iBegin >= 0)
				{
					// Takes everything after the first match of pre up to the end of the name, so
					// "Style12" gives "12" and a suffix such as "12a" fails to parse and is
					// skipped.
					var s = name.Substring(iBegin + pre.Length, name.Length - pre.Length - iBegin);

					if (double.TryParse(s, NumberStyles.Integer, null, out var iCurrent))
					{
						var current = (int)iCurrent;
						if (current > num)
						{
							num = current;
						}
					}
				}
			}
			return num;
		}		

		protected double Sqr(double value)
		{
			return value * value;
		}

		/// <summary>
		/// Sums the absolute differences of the red, green and blue channels, so black and white
		/// are 765 apart.
		/// </summary>
		protected internal double ColorDistance(System.Drawing.Color color1, System.Drawing.Color color2)
		{
			return Math.Abs(color1.R - color2.R)
				+ Math.Abs(color1.G - color2.G)
				+ Math.Abs(color1.B - color2.B);
		}

		/// <summary>
		/// Removes all internal references to local workbook.
		/// </summary>
		public void ClearInternalReferences()
		{
			// Replacing the entries with an empty array makes IsLocalReference return false, and
			// IsExternalReference throw, for every index except 65535.
			ExternSheet.EntryArray(new ExternSheetRecord.ExternSheetEntry[0]);
		}

		/// <summary>
		/// Raises the Changed event.
		/// </summary>
		private void RaiseChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Without a ReadOnlyFileRequested handler this throws ApplicationException with the file
		/// name; a handler that leaves ShouldRewrite false leaves the file untouched.
		/// </summary>
		private void ClearReadOnly(string fileName)
		{
			if (ReadOnlyFileRequested != null)
			{
				var e = new ReadOnlyFileEventArgs();
				ReadOnlyFileRequested(this, e);

				if (!e.ShouldRewrite)
					return;
			}
			else
				throw new ApplicationException(Collections.RecordTableEnumerator.b("", 1) + fileName + Collections.RecordTableEnumerator.b("", 1));

			var attrs = File.GetAttributes(fileName);
			// Only the ReadOnly flag is cleared; the file's other attributes are written back
			// unchanged.
			attrs &= ~FileAttributes.ReadOnly;
			File.SetAttributes(fileName, attrs);
		}

		#endregion

		#endregion

		#endregion

		#region IWorkbook Members

		/// <summary>
		/// Returns extended format by index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public IExtendedFormat GetExtFormat(int index)
		{			
			return InnerExtFormats.GetAt(index);
		}

		public void UpdateFormula(IXLSRange sourceRange, IXLSRange destRange)
		{
			if (sourceRange == null) 
				throw new ArgumentNullException(Collections.RecordTableEnumerator.b("", 5));

			if (destRange == null) 
				throw new ArgumentNullException(Collections.RecordTableEnumerator.b("", 5));

			// Both ranges must be XlsRange instances, otherwise the casts throw
			// InvalidCastException.
			var source = (XlsRange)sourceRange;
			var dest = (XlsRange)destRange;

			var wsSource = source.InnerWorksheet;
			var wsDest = dest.InnerWorksheet;

			var iSource = AddSheetReference(wsSource);
			var iDest = AddSheetReference(wsDest);

			// Converts the one-based row and column bounds to zero-based rectangles; a single cell
			// at column 1, row 1 becomes left 0, top 0 with width and height 0.
			var rangeSource = Rectangle.FromLTRB(source.FirstColumn - 1,
				source.FirstRow - 1, source.LastColumn - 1, source.LastRow - 1);
			var rangeDest = Rectangle.FromLTRB(dest.FirstColumn - 1, dest.FirstRow - 1,
				dest.LastColumn - 1, dest.LastRow - 1);

			UpdateFormula(iSource, rangeSource, iDest, rangeDest);
		}

		/// <summary>
		/// Get the reference index for the given name record index.
		/// </summary>
		/// <param name="iNameBookIndex"></param>
		/// <returns></returns>
		public int GetReferenceIndex(int iNameBookIndex)
		{
			return ExternSheet.IndexOfEntry(iNameBookIndex);
		}

		/// <summary>
		/// Gets the book index for the given reference index
		/// </summary>
		/// <param name="referenceIndex"></param>
		/// <returns></returns>
		public int GetBookIndex(int referenceIndex)
		{
			if (referenceIndex < 0 || referenceIndex > ExternSheet.EntryArray().Length - 1)
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 0), Collections.RecordTableEnumerator.b("", 0));

			return ExternSheet.EntryArray()[referenceIndex].SupBookIndex();
		}

		#endregion

		#region internal: GetSheetFromReference(int reference)

		internal XlsExternWorksheet GetExternWorksheet(int reference)
		{
			XlsExternWorksheet worksheet = null;

			// Returns a worksheet only when the entry names a single sheet (FirstTab equals
			// LastTab) that is not 0xFFFF; ranges of sheets give null.
			if (reference < 0 || reference > ExternSheet.EntryArray().Length - 1)
				throw new ArgumentOutOfRangeException(Collections.RecordTableEnumerator.b("", 14), Collections.RecordTableEnumerator.b("", 14));

			var ptgvisitor = ExternSheet.EntryArray()[reference];

			ushort wSheetNumber = ptgvisitor.FirstTab();

			if (wSheetNumber == ptgvisitor.LastTab() && wSheetNumber != 0xFFFF)
			{
				var externalLinks = ptgvisitor.SupBookIndex();
				worksheet = mExtBooks[externalLinks].Worksheets.Values[wSheetNumber];
			}

			return worksheet;
		}

		public string DecodeName(string name)
		{
			//Simple check
			if (name == null)
				throw new ArgumentNullException(Collections.RecordTableEnumerator.b("", 3));

			if (name.Length == 0)
				throw new ArgumentException(Collections.RecordTableEnumerator.b("", 3));

			// The first character selects the format: 2 returns the name unchanged, 0 gives an
			// empty string, 1 starts the encoded walk and any other value just turns character 3
			// back into '|'.
			var mode = name[0];

			if (mode == 2)
				return name;

			if (mode == 0)
				return String.Empty;

			if (mode != 1)
				return name.Replace((char)3, '|');

			//Encoded name
			var res = new System.Text.StringBuilder();

			var len = name.Length;
			var i = 1;

			// Character 2 stands for the drive of this workbook's own file, or of the current
			// directory when the workbook has no file name yet.
			var drive = mFullFileName != null ? mFullFileName[0] : GetDriveLetter();
			var slash = Path.DirectorySeparatorChar;

			while (i < len)
			{
				mode = name[i];

				// Once the first five decoded characters equal the fixed marker string, later
				// separators are written as '/' instead of the platform separator.
				if (res.Length == 5 && res.ToString() == Collections.RecordTableEnumerator.b("", 3))
					slash = '/';

				switch (mode)
				{
					// Character 1 followed by a letter becomes a drive such as "C:\", so
					// "\x01\x01Cdir\x03file.xls" decodes to "C:\dir\file.xls" on Windows.
					case '\x0001':
						i++;
						if (name[i] == '@')
						{
							res.Append(Collections.RecordTableEnumerator.b("", 3));
						}
						else
						{
							res.Append(name[i]);
							res.Append(Path.VolumeSeparatorChar);
							res.Append(slash);
						}
						break;
					case '\x0002':
						res.Append(drive);
						res.Append(Path.VolumeSeparatorChar);
						res.Append(slash);
						break;
					case '\x0003':
						res.Append(slash);
						break;
					case '\x0004':
						throw new NotSupportedException();
					// The next character holds a count, and that many characters after it are
					// copied verbatim.
					case '\x0005':
						var temp = (int)name[i + 1];
						res.Append(name.Substring(i + 2, temp));
						i += temp;
						break;
					case '\x0006':
						res.Append('\\');
						break;
					case '\a':
					case '\b':
					default:
						res.Append(name[i]);
						break;
				}

				i++;
			}

			return res.ToString();
		}

		private static char GetDriveLetter()
		{
			return System.Environment.CurrentDirectory[0];
		}

		public string EncodeName(string strName)
		{
			//Simple check
			if (strName == null)
				return strName;

			if (strName.Length == 0)
				return strName;

			// Names containing any of sSpecialChars, or equal to the fixed marker, are not encoded
			// in parts; only '|' becomes character 3.
			if (strName.IndexOfAny(sSpecialChars) != -1 || strName == Collections.RecordTableEnumerator.b("", 5))
				return strName.Replace('|', (char)3);

			var address = new System.Text.StringBuilder();

			bool isUrl;
			int len;
			int charStart = 0;
			string[] strNameParts;
			int iPart;

			address.Append((char)1);

			isUrl = strName.StartsWith(Collections.RecordTableEnumerator.b("", 5));

			len = strName.Length;

			if (isUrl)
			{
				address.Append((char)1);
				address.Append('@');
				return address.ToString();
			}

			// A backslash at index 2 means a drive path such as "C:\dir\file.xls", which emits
			// character 1 and the drive letter and skips the first three characters.
			if (len > 2 && strName[2] == '\\')
			{
				//Absolute path with drive
				address.Append((char)1);
				address.Append(strName[0]);
				charStart = 3;
			}
			else if (strName[0] == '\\')
			{
				// UNC path
				address.Append((char)6);
				strName = UtilityMethods.TrimLeadingBackslash(strName);
			}

			strName = strName.Substring(charStart);
			// Splits on both '/' and '\', then joins the parts with character 3, so
			// "C:\dir\file.xls" encodes to "\x01\x01Cdir\x03file.xls".
			strNameParts = strName.Split(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);

			len = strNameParts.Length;
			for (iPart = 0; iPart < len; iPart++)
			{
				address.Append(strNameParts[iPart]);

				if (iPart != len - 1)
					address.Append((char)3);
			}

			return address.ToString();
		}

		#endregion		
	}
}
