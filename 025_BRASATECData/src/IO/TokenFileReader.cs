using System.Collections.Generic;
using System;
using System.IO;

namespace BRASATEC.Data.IO
{
	/// <summary>
	/// Represents a class that reads simple whitespace-separated token files.
	/// </summary>
	public class TokenFileReader : IDisposable
	{
		private StreamReader reader;
		private Queue<string> que = new Queue<string>();

		public string FileName { get; private set; }
		public int Line { get; private set; }
		public int Token { get; private set; }

		private TokenFileReader()
		{ }

		public static TokenFileReader Open(string strFile)
		{
			// Unlike CSVFileReader.Open, a missing file throws here.
			if (!File.Exists(strFile)) throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));

			var rdr = new TokenFileReader() { FileName = strFile, reader = new StreamReader(strFile) };
			return rdr;
		}

		/// <summary>
		/// Returns the next token after empty lines and extra whitespace
		/// has been removed. The first string in the queue 
		/// is returned.  If the token queue is empty, it is resupplied
		/// by reading the next line of the file and parsing that line
		/// following whitespace rules.
		/// </summary>
		public string GetNextToken()
		{
			// If we're out of tokens, read a line from the file until
			// we find a line with text. Put the tokens found there
			// on the token queue
			if (que.Count == 0)
			{
				// Read lines until we find one with data.
				string line = this.reader.ReadLine();
				while (line != null && line.Trim().Length == 0)
					line = this.reader.ReadLine();

				if (line == null)
					return null;

				// Track the line number as a convenience function in case any
				// error reporting is more elegant by using this value.
				Line++;
				Token = 0;  // Reset tokens to the left side of the read line.

				// Split the line by any tab or space (blank) character.
				string[] tokens = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string token in tokens)
					que.Enqueue(token);
			}

			// After this increment, Token is the 1-based position of the returned token on its
			// line.
			Token++;
			return que.Dequeue();
		}

		/// <summary>
		/// Forces an entire line to be returned ignoring any remaining tokens on the line.
		/// This is sometimes done for character strings that may have spaces that we have
		/// to accommodate.
		/// </summary>
		public string GetNextLine()
		{
			// Returns the raw line, which may be blank, or null at end of file. Line is advanced
			// even when null is returned. This is allowed only after every token of the previous
			// line has been taken.
			if (que.Count == 0)
			{
				Line++;
				return this.reader.ReadLine();
			}

			throw new Exception("The token queue is not empty.  You cannot read part of a line.");
		}

		public void SeekToBegin()
		{
			this.reader.BaseStream.Seek(0, SeekOrigin.Begin);
			this.reader.DiscardBufferedData();
			this.Line = 0;
			this.Token = 0;
			// Clearing the queue keeps tokens read before the seek from being returned.
			this.que.Clear();
		}

		public void Close()
		{
			if (this.reader != null)
			{
				this.reader.Close();
				this.reader = null;
			}
		}

		public void Dispose()
		{
			Close();
		}
	}

	public static class TokenFileReaderExtensions
	{
		public static int GetPositiveInteger(this TokenFileReader reader, string strErrorField)
		{
			string token = reader.GetNextToken();
			// End of file is marked with -1, which no positive integer can be.
			if (token == null) return -1;
			if (!token.IsPositiveInteger()) throw new Exception(string.Format("The {3} ({0}) on line {1}, position {2} is not valid.", token, reader.Line, reader.Token, strErrorField));
			return Convert.ToInt32(token);
		}

		public static int GetInteger(this TokenFileReader reader, string strErrorField, int iEOFCode)
		{
			var token = reader.GetNextToken();
			// The caller picks the end-of-file code because any integer may be valid data.
			if (token == null) return iEOFCode;
			if (!token.IsInteger()) throw new Exception(string.Format("The {3} ({0}) on line {1}, position {2} is not valid.", token, reader.Line, reader.Token, strErrorField));
			return Convert.ToInt32(token);
		}

		public static double GetNumber(this TokenFileReader reader, System.Globalization.CultureInfo locale, string strErrorField)
		{
			string token = reader.GetNextToken();
			// End of file is marked with NaN.
			if (token == null) return double.NaN;
			if (!token.IsNumber(locale, false)) throw new Exception(string.Format("The {3} ({0}) on line {1}, position {2} is not valid.", token, reader.Line, reader.Token, strErrorField));
			return Convert.ToDouble(token, locale);
		}
	}
}
