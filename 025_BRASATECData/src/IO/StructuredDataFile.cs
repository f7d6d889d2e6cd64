using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Data.IO
{
	public abstract class StructuredDataFile
	{
		protected StructuredDataFile()
		{
		}

		/// <summary>
		/// A section is a [Label] line followed by its key=value lines. The indexer throws
		/// KeyNotFoundException for a missing key.
		/// </summary>
		public class SectionHeader
		{
			public string Label { get; set; }
			public Dictionary<string, string> Values { get; set; }

			public string this[string key]
			{
				get { return Values[key]; }
				set { Values[key] = value; }
			}

			public SectionHeader()
			{
				this.Values = new Dictionary<string, string>();
			}
		}
	}

	public class StructuredDataFileReader : StructuredDataFile, IDisposable
	{
		private string filename = string.Empty;
		private StreamReader reader;
		private int linenumber = 1;
		private int firstrecordline = 1;

		public StructuredDataFile.SectionHeader[] Headers { get; private set; }

		private StructuredDataFileReader()
		{ }

		~StructuredDataFileReader()
		{
			Dispose();
		}

		public static StructuredDataFileReader Open(string filename, bool allowemptydata = false)
		{
			// Reading the headers on open leaves the reader positioned at the first record.
			var open = new StructuredDataFileReader() { filename = filename, reader = new StreamReader(filename, Encoding.UTF8) };
			try
			{
				open.ReadHeaders(allowemptydata);
			}
			catch
			{
				open.Dispose();
				throw;
			}
			return open;
		}

		private void ReadHeaders(bool allowemptydata)
		{
			List<SectionHeader> headers = new List<SectionHeader>();
			SectionHeader curheader = null;
			string line = reader.ReadLine().SafeTrim();
			while (line != null && string.Compare(line, "[Data]", true) != 0)
			{
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					if (curheader != null)
						headers.Add(curheader);
					curheader = new SectionHeader() { Label = line.Trim(new char[] { '[', ']' }) };
				}
				else if (!string.IsNullOrWhiteSpace(line))
				{
					// The split is on the first '=' only, so a value may contain '='. For example
					// "a=b=c" gives key "a" and value "b=c". Key/value lines must come after a
					// [Section] line.
					int equals = line.IndexOf('=');
					if (equals == -1)
						throw new Exception(string.Format("The file '{0}' has an invalid key/value pair on or near line {1}.", filename, linenumber));
					string key = line.Substring(0, equals);
					string value = line.Substring(equals + 1);
					curheader[key] = value;
				}
				line = reader.ReadLine().SafeTrim();
				linenumber++;
			}
			
			// Reaching the end of the file without a [Data] line throws unless allowemptydata is
			// set. The [Data] line is matched without regard to case.
			if (curheader != null)
				headers.Add(curheader);
			if (string.Compare(line, "[Data]", true) == 0)
			{
				firstrecordline = linenumber + 1;
			}
			else if(string.IsNullOrWhiteSpace(line) && !allowemptydata)
			{
				throw new Exception(string.Format("The file '{0}' is missing a data section.", filename));
			}

			this.Headers = headers.ToArray();
		}

		public void SeekToFirstRecord()
		{
			this.reader.BaseStream.Seek(0, SeekOrigin.Begin);
			// Without discarding, the reader would keep returning text it buffered before the
			// seek.
			this.reader.DiscardBufferedData();
			for (int ci = 0; ci < firstrecordline - 1; ci++)
				reader.ReadLine();
		}

		public string[] ReadNextRecord()
		{
			linenumber++;
			// Records are always comma-separated. linenumber counts each physical line, including
			// the continuation lines of a multi-line quoted field. At end of file null is
			// returned.
			return ParseFields(this.reader.ReadLine(), reader, ',', new Action(() => {linenumber++;}));
		}

		public void Close() { Dispose(); }
		public void Dispose()
		{
			if (this.reader != null)
			{
				this.reader.Close();
				this.reader = null;
			}
		}

		static string[] ParseFields(string text, StreamReader reader, char separator, Action lineincrementaction)
		{
			if (text == null)
				return null;

			// At this point we know we have a quoted segment but that it might have other segments
			// as well.
			if (text.IndexOf("\"", StringComparison.OrdinalIgnoreCase) > -1)
			{
				List<string> strings = new List<string>();
				text = text.Trim();

				// For example, a,"x""y",b gives the fields a, x"y and b.
				int startPos = 0;
				while (text.Length > 0)
				{
					int clsP = startPos; // "current location scan pointer"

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
										// The joined text uses "\n" whatever line ending the file
										// had, so an embedded line break comes back as a single
										// newline.
										text += line;
									}

									clsP++;
								}
								else
								{
									if (text[clsP] == '"')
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
				return StructuredDataFileReader.FastSplit(text, separator);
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
			List<string> tokens = new List<string>();

			int currentIndex = 0;
			// Each field is trimmed and empty fields are kept, so "a, b,,c" gives a, b, an empty
			// field and c. A line with no separator gives one field, so a blank line gives a
			// single empty string.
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
			// The buffer grows only when the replacement is longer than the pattern. For "" to "
			// the value of inc is negative and the original length is enough: a""b (4 chars)
			// becomes a"b with count 3. pattern must not be empty.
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

			// Any match moves position0 past zero, so zero here means nothing matched and the
			// original instance is returned.
			if (position0 == 0)
				 return original;

			for (int i = position0; i < original.Length; ++i)
				chars[count++] = original[i];

			return new string(chars, 0, count);
		}
	}

	public class StructuredDataFileWriter : StructuredDataFile, IDisposable
	{
		private string filename = string.Empty;
		private StreamWriter writer;
		private bool writingdata = false;

		private StructuredDataFileWriter()
		{}

		~StructuredDataFileWriter()
		{
			// The underlying stream may already have been finalized.
			try
			{
				Dispose();
			}
			catch
			{
			}
		}

		public static StructuredDataFileWriter Create(string filename)
		{
			var create = new StructuredDataFileWriter() { filename = filename, writer = new StreamWriter(filename, false, Encoding.UTF8) };
			return create;
		}

		public void AddSectionHeaders(IEnumerable<SectionHeader> headers)
		{
			foreach(SectionHeader head in headers)
				AddSectionHeader(head);
		}

		public void AddSectionHeader(SectionHeader header)
		{
			AddSectionHeader(header.Label, header.Values);
		}

		public void AddSectionHeader(string label, IDictionary<string, string> values)
		{
			// All headers must be written before the first record, because the reader stops
			// reading headers at [Data].
			if (writingdata)
				throw new Exception("A header cannot be added after writing data records has begun.");
			writer.WriteLine("[{0}]", label);
			foreach (string k in values.Keys)
			{
				string value = values[k];
				// Escaping line breaks keeps each value on one line. A bare continuation line
				// would have no '=' and would throw on reading.
				value = value.Replace("\r", "\\r");
				value = value.Replace("\n", "\\n");
				writer.WriteLine("{0}={1}", k, value);
			}
			writer.WriteLine();
		}

		public void AddRecord(IEnumerable<string> fields)
		{
			if (!writingdata)
			{
				writer.WriteLine("[Data]");
				writingdata = true;
			}
			writer.WriteLine(FormatLine(fields));
		}

		public void Close() { Dispose(); }
		public void Dispose()
		{
			if (writer != null)
			{
				// The file always ends up with a [Data] line, so it can be opened without
				// allowemptydata even when no records were added.
				if (!writingdata)
					writer.WriteLine("[Data]");
				writer.Close();
				writer = null;
			}
		}

		static string FormatLine(IEnumerable<string> columns)
		{
			List<string> lst = new List<string>();
			foreach (string c in columns)
			{
				// Strings that consist of single quotes have a null string
				// which causes them to crash when we try to Contain on a char.
				// For these cases, we'll supply a blank string
				string tucol = c == null ? string.Empty : string.Copy(c);
				// Only quotes, commas and line breaks cause a field to be quoted. The doubled quotes are undone
				// by ParseFields.
				if (tucol.Contains("\"") || tucol.Contains(',') || tucol.Contains('\n') || tucol.Contains('\r'))
					lst.Add(string.Format("\"{0}\"", tucol.Replace("\"", "\"\"")));
				else
					lst.Add(tucol);
			}
			// Fields are joined with a comma whatever the locale, matching the comma that
			// ReadNextRecord splits on.
			return string.Join(",", lst.ToArray());
		}
	}
}
