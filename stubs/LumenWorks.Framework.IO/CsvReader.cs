// Stand-in for LumenWorks.Framework.IO.Csv.CsvReader (the LumenWorks CSV reader, which NuGet
// does not serve here): only the members that 019_BRASATECAnalysis calls, handing the parsing
// on to the served Sylvan.Data.Csv package.
using System;
using System.IO;
using Sylvan.Data.Csv;

namespace LumenWorks.Framework.IO.Csv
{
	public class CsvReader : IDisposable
	{
		private readonly CsvDataReader reader;
		private readonly bool hasHeaders;

		public CsvReader(TextReader reader, bool hasHeaders, char delimiter)
		{
			this.hasHeaders = hasHeaders;
			this.reader = CsvDataReader.Create(reader, new CsvDataReaderOptions { HasHeaders = hasHeaders, Delimiter = delimiter });
		}

		/// <summary>Number of fields in the header row (or the first row when there is none).</summary>
		public int FieldCount { get { return reader.FieldCount; } }

		public string[] GetFieldHeaders()
		{
			var names = new string[hasHeaders ? reader.FieldCount : 0];
			for (int i = 0; i < names.Length; i++) names[i] = reader.GetName(i);
			return names;
		}

		public bool ReadNextRecord() { return reader.Read(); }

		public string this[int field]
		{
			get { return reader.GetString(field); }
		}

		public void Dispose() { reader.Dispose(); }
	}
}
