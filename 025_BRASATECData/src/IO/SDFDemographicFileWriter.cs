/*
 * Writes and reads a structured-data demographics file: a "Demographics File" header section with
 * version, variable count and respondent-ID label, then one "Variable" section per variable
 * (categorical ones also carry numbered category label/value pairs), then one record per
 * respondent whose first field is the ID. The writer's Create writes every header section up
 * front, so AddRespondent calls must follow it, and Dispose releases the underlying writer.
 * CreateFromSource runs that sequence from a provider. The reader's Open loads the headers and
 * every record into memory keyed by ID, and it rejects files with no demographics header or a
 * version other than "1".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.IO
{
	public class SDFDemographicFileWriter : IDisposable
	{
		StructuredDataFileWriter writer;

		string filename = string.Empty;

		/// <summary>
		/// Private, so outside code gets instances only through Create, which always assigns the
		/// underlying writer.
		/// </summary>
		SDFDemographicFileWriter()
		{

		}

		public static SDFDemographicFileWriter Create(string filename, IEnumerable<DemographicVariable> variables, string respidlabel = "RespondentID")
		{
			SDFDemographicFileWriter writer = new SDFDemographicFileWriter();
			writer.filename = filename;
			writer.writer = StructuredDataFileWriter.Create(filename);

			Dictionary<string, string> dicValues = new Dictionary<string, string>();

			dicValues["Version"] = "1";
			dicValues["VariableCount"] = variables.Count().ToString();
			dicValues["RespIDLabel"] = respidlabel;

			writer.writer.AddSectionHeader("Demographics File", dicValues);

			var variablelist = variables.ToArray();
			for (int i = 0; i < variablelist.Length; i++)
			{
				// The dictionary is reused for every section, so it is cleared to keep one
				// variable's category keys from leaking into the next section.
				dicValues.Clear();

				// The index is 1-based, and the reader finds each variable section by matching
				// this string, e.g. the first variable is written and looked up as "1".
				dicValues["Index"] = (i + 1).ToString();
				dicValues["Label"] = variablelist[i].Label;
				dicValues["Type"] = variablelist[i].VariableType.ToString();

				if (variablelist[i].VariableType == VariableDataType.Categorical)
				{
					dicValues["CategoryCount"] = variablelist[i].Categories.Length.ToString();
					for (int j = 0; j < variablelist[i].Categories.Length; j++)
					{
						dicValues[string.Format("Category{0}Label", j + 1)] = variablelist[i].Categories[j].Label;
						dicValues[string.Format("Category{0}Value", j + 1)] = variablelist[i].Categories[j].Value;
					}
				}

				writer.writer.AddSectionHeader("Variable", dicValues);
			}

			return writer;
		}

		/// <summary>
		/// Creates an SDF file with the specified variables from the source.
		/// </summary>
		/// <param name="includevariables">A <c>bool</c> array indicating while variables to include or skip.</param>
		public static void CreateFromSource(string filename, IDemographicProvider source, bool[] includevariables = null)
		{
			// A supplied include array is indexed by variable position, so it needs an entry for
			// each source variable.
			bool[] includes = includevariables ?? Enumerable.Repeat(true, source.DemographicVariables.Count()).ToArray();

			var variables = source.DemographicVariables.Where((v, i) => includes[i]);
			// These labels follow the same filtered order as the Variable sections, so each
			// respondent's values line up with the headers.
			var labels = variables.Select(v => v.Label);

			string respidlabel = "RespondentID";

			IDemographicFileProvider fileprovider = source as IDemographicFileProvider;
			if (fileprovider != null)
				respidlabel = fileprovider.RespondentIDLabel;

			using (var writer = Create(filename, variables, respidlabel))
			{
				foreach (var id in source.RespondentIDs)
				{
					Dictionary<string, string> demographics = source.GetRespondent(id);
					// A respondent whose demographics come back null gets no record at all.
					if (demographics != null)
					{
						string[] values = demographics.GetValuesAsOrderedArray(labels, false);
						writer.AddRespondent(id, values);
					}
				}
			}
		}

		public void AddRespondent(string id, IEnumerable<string> fields)
		{
			List<string> lstFields = fields.ToList();
			// The ID goes in front because the reader takes the first field as the dictionary key
			// and the rest as the values.
			lstFields.Insert(0, id);

			writer.AddRecord(lstFields);
		}

		public void Close()
		{
			Dispose();
		}

		public void Dispose()
		{
			// Nulling the writer after disposal lets Close and Dispose be called more than once.
			if (writer != null)
			{
				writer.Dispose();
				writer = null;
			}
		}
	}

	public class SDFDemographicFileReader
	{
		public DemographicVariable[] Variables { get; private set; }

		public string RespondentIDLabel { get; private set; }

		Dictionary<string, string[]> dicData = new Dictionary<string, string[]>();

		string filename = string.Empty;

		SDFDemographicFileReader()
		{

		}

		public static SDFDemographicFileReader Open(string filename)
		{
			SDFDemographicFileReader reader = new SDFDemographicFileReader();
			reader.filename = filename;

			using (StructuredDataFileReader sdfReader = StructuredDataFileReader.Open(filename, true))
			{
				var headers = sdfReader.Headers;

				var header = headers.Where(h => h.Label == "Demographics File").FirstOrDefault();
				if (header == null)
					throw new Exception(string.Format("The file '{0}' is not a valid demographics file.", filename));

				// Any version other than "1" falls through to the unknown-layout exception after
				// this block.
				if (header["Version"] == "1")
				{
					int iVariableCount = Convert.ToInt32(header["VariableCount"]);

					// Files without a RespIDLabel entry fall back to the same default label the
					// writer uses.
					if (header.Values.ContainsKey("RespIDLabel"))
						reader.RespondentIDLabel = header["RespIDLabel"];
					else
						reader.RespondentIDLabel = "RespondentID";

					reader.Variables = new DemographicVariable[iVariableCount];

					// Get the variable information
					for (int i = 0; i < iVariableCount; i++)
					{
						// The loop index is zero-based, so it is shifted to match the 1-based
						// Index written in each section.
						var varheader = headers.Where(h => h.Label == "Variable" && h["Index"] == (i + 1).ToString()).FirstOrDefault();

						if (varheader == null)
							throw new Exception(string.Format("The file '{0}' is missing a variable header.", filename));

						string strLabel = varheader["Label"];
						VariableDataType type = EnumerationExtensions.FromDescription<VariableDataType>(varheader["Type"]);

						List<DemographicVariable.Category> lstCategories = new List<DemographicVariable.Category>();

						if (type == VariableDataType.Categorical)
						{
							int iCategoryCount = Convert.ToInt32(varheader["CategoryCount"]);
							for (int j = 0; j < iCategoryCount; j++)
							{
								string strCategoryLabel = varheader[string.Format("Category{0}Label", j + 1)];
								string strCategoryValue = varheader[string.Format("Category{0}Value", j + 1)];

								lstCategories.Add(new DemographicVariable.Category() { Label = strCategoryLabel, Value = strCategoryValue });
							}
						}

						reader.Variables[i] = DemographicVariable.Create(type, strLabel, lstCategories);
					}

					// Get the respondent records...
					var record = sdfReader.ReadNextRecord();
					while (record != null)
					{
						// Assigning through the indexer means a repeated respondent ID keeps only
						// its last record.
						reader.dicData[record.First()] = record.Subset(1);
						record = sdfReader.ReadNextRecord();
					}

					return reader;
				}

				throw new Exception(string.Format("The file '{0}' contains an unknown version layout.", filename));
			}
		}

		public string[] GetRespondent(string id)
		{
			// Dictionary indexer, so an ID absent from the file throws KeyNotFoundException.
			return dicData[id];
		}

		/// <summary>
		/// Gets the variable information only.
		/// </summary>
		public static DemographicVariable[] GetVariableInformation(string filename)
		{
			// This opens the whole file, reading every respondent record, just to return the
			// variable list.
			return SDFDemographicFileReader.Open(filename).Variables;
		}

		public static IEnumerable<string> GetRespondentIDs(string filename)
		{
			return SDFDemographicFileReader.Open(filename).RespondentIDs;
		}

		public IEnumerable<string> RespondentIDs
		{
			get { return dicData.Keys; }
		}
	}
}
