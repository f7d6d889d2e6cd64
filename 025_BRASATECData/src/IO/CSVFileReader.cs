using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Data.IO
{
	/// <summary>
	/// Represents a class that can open and process CSV files --
	/// primarily for the purpose of importing data
	/// </summary>
	public class CSVFileReader : IDisposable
	{
		private StreamReader reader;
		private bool bContainsByteOrderMark;
		private char separator;

		public CultureInfo Locale { get; private set; }
		public int ColumnCount { get; private set; }
		public string[] ColumnLabels { get; private set; }
		public int Line { get; private set; }

		private CSVFileReader()
		{
			this.Line = 0;
		}
		
		~CSVFileReader()
		{
			Close();
		}

		/// <summary>
		/// Instantiates an object that can be used to read CSVFiles
		/// </summary>
		public static CSVFileReader Open(string file, CultureInfo locale)
		{
			// A missing file gives null rather than an exception, so callers must check the
			// result.
			if (!File.Exists(file)) return null;

			bool bFoundByteOrderMark = false;
			bool bContainsSomeData = false;

			var fileinfo = new FileInfo(file);
			using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// read the first three bytes in the file
				byte[] ba = new byte[3];
				// A zero-byte file reads nothing here, so bContainsSomeData stays false.
				if (fs.Read(ba, 0, 3) > 0)
				{
					// check for a byte-order mark
					byte[] UTF8BOM = System.Text.Encoding.UTF8.GetPreamble();
					byte[] UnicodeBOM = System.Text.Encoding.Unicode.GetPreamble();
					byte[] UTF32BOM = System.Text.Encoding.UTF32.GetPreamble();

					if(ba.Truncate(UTF8BOM.Length).CompareTo(UTF8BOM))
					{
						bFoundByteOrderMark = true;
						bContainsSomeData = fileinfo.Length > UTF8BOM.Length;
					}
					else
						if (ba.Truncate(UnicodeBOM.Length).CompareTo(UnicodeBOM))
						{
							bFoundByteOrderMark = true;
							bContainsSomeData = fileinfo.Length > UnicodeBOM.Length;
						}
						else
							if (ba.Truncate(UTF32BOM.Length).CompareTo(UTF32BOM))
							{
								bFoundByteOrderMark = true;
								bContainsSomeData = fileinfo.Length > UTF32BOM.Length;
							}
							else
							{
								bContainsSomeData = fileinfo.Length > 0;		
							}
				}
			}

			// An empty file and a file holding nothing but a byte-order mark both count as having
			// no data.
			if (!bContainsSomeData)
				throw new Exception("The file contains no data.");

			string strCSVSeparator = locale.TextInfo.ListSeparator;
			// ParseFields takes a single char, so a multi-character list separator cannot be used.
			// Typical values are ',' or ';'.
			if (strCSVSeparator.Length > 1) throw new Exception("The list separator has more than one character.");
			char separator = strCSVSeparator[0];
		
			string[] strLabels = null;
			using (StreamReader srReader = new StreamReader(file))
			{
				// The label row needs no line counting, so the increment action does nothing. A
				// quoted label can still span several lines.
				strLabels = CSVFileReader.ParseFields(srReader.ReadLine(), srReader, separator, () => { });
			}
		
			// The label row was read by a separate reader, so this reader starts at the top of the
			// file and its first ReadLine returns the label row again.
			var csv = new CSVFileReader() { reader = new StreamReader(file), bContainsByteOrderMark = bFoundByteOrderMark, separator = separator, Locale = locale, ColumnLabels = strLabels };
			csv.ColumnCount = csv.ColumnLabels.Length;
			return csv;
		}

		/// <summary>
		/// Resets the cursor to the start of the file
		/// </summary>
		public void SeekToBegin()
		{
			if (bContainsByteOrderMark)
				this.reader.BaseStream.Seek(this.reader.CurrentEncoding.GetPreamble().Length, SeekOrigin.Begin);
			else
				this.reader.BaseStream.Seek(0, SeekOrigin.Begin);
			this.reader.DiscardBufferedData();
			this.Line = 0;
		}

		/// <summary>
		/// Returns the next line from the file or, at the end of the file, returns null
		/// </summary>
		public string[] ReadLine()
		{
			this.Line++;
			// Line counts physical lines, including the continuation lines of a multi-line quoted
			// field. At end of file null is returned.
			return ParseFields(this.reader.ReadLine(), this.reader, this.separator, new Action(()=>{ this.Line++; }));
		}

		public void Close()
		{
			if (this.reader != null)
			{
				this.reader.Close();
				this.reader = null;
			}
		}

		public static string[] GetFirstRow(string strFile, CultureInfo locale)
		{
			using (var reader = CSVFileReader.Open(strFile, locale))
			{
				if (reader == null)
					throw new FileNotFoundException("The file was not found.", strFile);
				return reader.ColumnLabels;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Close();
		}

		#endregion

		/// <summary>
		/// The rules match StructuredDataFileReader.ParseFields but use the locale's separator. For
		/// example, with ';' the line a;"x;y";b gives a, x;y and b.
		/// </summary>
		static string[] ParseFields(string text, StreamReader reader, char separator, Action lineincrementaction)
		{
			if (text == null)
				return null;

			// At this point we know we have a quoted segment but that it might have other segments
			// as well.
			if (text.IndexOf("\"", System.StringComparison.OrdinalIgnoreCase) > -1)
			{
				System.Collections.Generic.List<string> strings = new System.Collections.Generic.List<string>();
				text = text.Trim();
				
				int startPos = 0;  
				while (text.Length > 0)
				{
					int clsP = startPos;   // "current location scan pointer"
					
					while (clsP < text.Length && text[clsP] != separator)
					{
						// If we have a quote, we need to find the next quote and continue the scan there.
						if (text[clsP] == '"')
						{
							// Skip the first quote.
							clsP++;
							
							// If we land on a quote it might end the string so we need to check
							// the next character as well.
							while (clsP < text.Length)
							{
								// if this is the last character, bail out of this search
								if (clsP == text.Length - 1)
								{
									// The last character is another quote - we're done scanning. The character will
									// be absored below on the next clsP++
									if (text[clsP] != '"')
									{
										// The last character is *not* a quote and we need to keep scanning in the next line
										// advance to the next line.
										string line = reader.ReadLine();
										if (line == null)
											throw new Exception("A quoted string did not have a closing quote.");

										lineincrementaction.Invoke();

										// We don't advance clsP, and stay on the last (presumed closing) quote, because
										// we want to look at the first charaacter in the new line and see whether
										// it's a quote.

										// Append the data - note that we reset the new "text" to the full line we're going
										// to be processing. 'startPos', which is where we continue the next scan in the new string,
										// does *not* change, however, since we are in the middle of a token and have not yet seen
										// the field separator.
										text += "\n";
										text += line;
									}

									clsP++;
								}
								else
								{
									if(text[clsP] == '"')
									{
										// Are we looking at a quote character in the form ""?
										if (text[clsP + 1] == '"')
										{
											// Advance our pointer beyond the escape sequence.
											clsP += 2;
											continue;
										}

										// We find the end of the quoted string. Skip the quote and advance
										// back to the field separator.
										clsP++;
										break;
									}

									clsP++;
								}
							}
						}
						else
						{
							// We hit a non-quoted segment so advance to the next character.
							clsP++;
							continue;
						}
					}

					// Fields are trimmed before the quotes are stripped, so spaces inside the
					// quotes survive.
					string substr = text.Substring(startPos, clsP - startPos).Trim();
					if (substr.Length > 0)
					{
						if (substr[0] == '"' && substr[substr.Length - 1] == '"')
						{
							// Strip off the quotes and replace any internal double
							// quotes with a single quote.
							substr = substr.Substring(1, substr.Length - 2);

							if (substr.IndexOf("\"\"") >= 0)
								substr = FastReplace(substr, "\"\"", "\"");
						}
					}
					
					strings.Add(substr);

					// See if we're at the end of the parent string and can bail out.
					if (clsP >= text.Length) break;

					// Adjust the start position to start the next scan past the last
					// field separator.
					startPos = clsP + 1;
				}// end loop

				return strings.ToArray();
			}
			else
			{
				// A line with no quote takes the split path: fields are trimmed and empty fields
				// are kept.
				return CSVFileReader.FastSplit(text, separator);
			}
		}

		/// <summary>
		/// Replacement for string.Split, which is ridiculously slow - 15X on the PC
		/// used for development.
		/// </summary>
		static string[] FastSplit(string src, char delim)
		{
			// This (along with uses earlier in ths string) is done for performance
			// reasons. The List<T>.Add is much faster. Don't mess with this
			// unless you're going to measure the difference and see that it
			// is actually better than what is here.
			System.Collections.Generic.List<string> tokens = new System.Collections.Generic.List<string>();

			int currentIndex = 0;
			for (int nextIndex; ((nextIndex = src.IndexOf(delim, currentIndex)) != -1); currentIndex = nextIndex + 1)
			{
				tokens.Add(src.Substring(currentIndex, nextIndex - currentIndex).Trim());
			}

			// Add the last field.
			tokens.Add(src.Substring(currentIndex).Trim());
			return tokens.ToArray();
		}

		private static string FastReplace(string original, string pattern, string replacement)
		{
			int count = 0;
			int position0 = 0;
			int position1 = 0;
			// The buffer grows only when the replacement is longer than the pattern. Replacing ""
			// with " shrinks the text, so the original length is enough.
			int inc = (original.Length / pattern.Length) *
					  (replacement.Length - pattern.Length);
			char[] chars = new char[original.Length + Math.Max(0, inc)];

			while ((position1 = original.IndexOf(pattern, position0)) != -1)
			{
				for (int i = position0; i < position1; ++i)
					chars[count++] = original[i];

				for (int i = 0; i < replacement.Length; ++i)
					chars[count++] = replacement[i];

				position0 = position1 + pattern.Length;
			}

			// Any match moves position0 past zero, so zero here means nothing matched.
			if (position0 == 0)
				 return original;

			for (int i = position0; i < original.Length; ++i)
				chars[count++] = original[i];

			return new string(chars, 0, count);
		}
	}
}
