using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BRASATEC.Data.IO
{
	public static class CSVFile
	{
		public static string FormatLine(IEnumerable<string> columns, CultureInfo culture, bool bRemoveReturns = true)
		{
			List<string> lst = new List<string>();
			foreach (var x in columns)
			{
				// string.Copy throws on null, so no column may be null.
				var tucol = string.Copy(x);
				if (bRemoveReturns)
				{
					// "\r\n" is replaced first so a Windows line break becomes one space, not two:
					// "a\r\nb" gives "a b". Each record then stays on one line.
					tucol = tucol.Replace("\r\n", " ");
					tucol = tucol.Replace("\r", " ");
					tucol = tucol.Replace("\n", " ");
				}

				// A field is quoted when it holds a quote or the list separator, and its inner
				// quotes are doubled. So He said "hi" is written as "He said ""hi""".
				if (tucol.Contains("\"") || tucol.Contains(culture.TextInfo.ListSeparator))
					lst.Add(string.Format("\"{0}\"", tucol.Replace("\"", "\"\"")));
				else
					lst.Add(tucol);
			}
			return string.Join(culture.TextInfo.ListSeparator, lst.ToArray());
		}

		public static string FormatField(string field, CultureInfo culture, bool bRemoveReturns = true)
		{
			if (bRemoveReturns)
			{
				field = field.Replace("\r\n", " ");
				field = field.Replace("\r", " ");
				field = field.Replace("\n", " ");
			}

			if (field.Contains("\"") || field.Contains(culture.TextInfo.ListSeparator))
				return string.Format("\"{0}\"", field.Replace("\"", "\"\""));
			else
				return field;
		}

		/// <summary>
		/// Formats a field that might be a string or a double according to culture information
		/// </summary>
		/// <param name="field">a string or double to be written</param>
		/// <param name="culture">the culture the culture should take place in</param>
		/// <returns>a string representation of the object.</returns>
		public static string FormatField(object field, CultureInfo culture, bool bRemoveReturns = true)
		{
			if (field is string)
				return CSVFile.FormatField((string)field, culture, bRemoveReturns);
			else if (field is double || field is float || field is decimal)
				return CSVFile.FormatField(((IFormattable)field).ToString(null, culture), culture, bRemoveReturns);
			else
				return field.ToString();
		}

		public static readonly string FileFilter = "Comma-separated values (*.csv)|*.csv";
		public static readonly string FileExtension = ".csv";

		/// <summary>
		/// Checks whether the first line of a csv file is or is not a set of header labels
		/// </summary>
		/// <param name="tokens"></param>
		/// <returns></returns>
		public static bool IsNumericFileHeaderLine(string[] tokens)
		{
			// Try to parse every value after the first as a double. If any of them
			// fails, the line is taken to be a set of header labels.
			for (int i = 1; i < tokens.Length; i++)
			{
				double d = 0;
				if (!double.TryParse(tokens[i], out d))
					return true;
			}

			// the first line holds data, not headers
			return false;
		}
	}
	/// <summary>
	/// Represents a class that create, saves, and writes CSV files
	/// </summary>
	public class CSVFileWriter : IDisposable
	{
		private StreamWriter writer;
		private CultureInfo locale;

		private CSVFileWriter()
		{}
		
		~CSVFileWriter()
		{
			// The underlying stream may already be finalized here, so it is not flushed or closed.
		}

		///<summary>
		/// Initiates writing of a csv file -- the file is not written until you call
		/// AddLine -- then it is written in blocks
		/// </summary>
		/// <param name="strFile">the path and name for the file to be written</param>
		public static CSVFileWriter Create(string strFile, CultureInfo locale)
		{
			// Encoding.UTF8 writes a byte-order mark, which CSVFileReader.Open detects.
			return CSVFileWriter.Create(strFile, Encoding.UTF8, locale);
		}

		///<summary>
		/// Initiates writing of a csv file -- the file is not written until you call
		/// AddLine -- then it is written in blocks
		/// </summary>
		/// <param name="strFile">the path and name for the file to be written</param>
		/// <param name="encoding">the encoding for the file</param>
		public static CSVFileWriter Create(string strFile, Encoding encoding, CultureInfo locale)
		{
			// An existing file is overwritten.
			return new CSVFileWriter() { writer = new StreamWriter(strFile, false, encoding), locale = locale};
		}

		///<summary>
		/// Adds a line of items to the csv file. each item is converted to a string
		/// and has the file's delimiter inserted between it. So, for example, passing
		/// 
		/// AddLine("Month", "Year", "President");
		/// AddLine("January", 2010, "Nope");
		/// 
		/// creates an output line of
		/// 
		/// Month,Year,President\r\n
		/// January,2010,Nope\r\n
		/// 
		/// Escape sequences are not supported so don't try to do it. Old fashioned
		/// quoting of strings is supported, though, so for example,
		/// 
		/// AddLine("Military-Industrial complex is the \"existing right\"");
		/// 
		/// will do the translation you expect
		/// 
		/// "Military-Industrial complex is the ""existing right"""
		/// 
		/// Similarly, for strings that contain the delimiting character, the string
		/// is quoted to preserve the string.
		/// 
		/// </summary>
		/// <param name="items">an array of items to be written. these are converted to strings
		/// by calling their ToString method</param>
		public void AddLine(params object[] items)
		{
			if (items != null && items.Length > 0)
			{
				// Every field goes through FormatField, so line breaks in strings are replaced
				// with spaces.
				this.writer.Write(CSVFile.FormatField(items[0], this.locale));
				for (int f = 1; f < items.Length; f++)
				{
					// The locale's list separator is written as it is, even when it is longer than
					// one character.
					this.writer.Write(this.locale.TextInfo.ListSeparator);
					this.writer.Write(CSVFile.FormatField(items[f], this.locale));
				}
			}
			// Called with no items, this writes an empty line.
			this.writer.WriteLine();
		}

		///<summary>
		/// Closes the file that was being written -- use this when you're done with the file.
		/// Failure to do so can seriously screw your program. Also, you can create the file
		/// wrapped in a using clause and have the program handle the closing automatically.
		/// </summary>
		public void Close()
		{
			if (this.writer != null)
			{
				this.writer.Close();
				this.writer = null;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Close();
		}

		#endregion
	}

}
