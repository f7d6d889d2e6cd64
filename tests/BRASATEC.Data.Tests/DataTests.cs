using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;
using Xunit;

namespace BRASATEC.Data.Tests
{
	public class DataTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "brasatec-data-" + Guid.NewGuid().ToString("N"));

		public DataTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { Directory.Delete(dir, true); }

		string FilePath(string name) { return Path.Combine(dir, name); }

		[Fact]
		public void AttributeModel_EditsCodingsInteractionsDirtyAndErrors()
		{
			var model = AttributeModel.Create(new[] { 3, 2, 4 });
			Assert.False(model.IsDirty);
			var dirty = new List<bool>();
			model.DirtyChanged += (s, e) => dirty.Add(e.IsDirty);

			model.SetAttributeLabel(0, "  Brand ");
			model.SetAttributeCodingMethod(2, AttributeCodingMethod.Linear);
			model.AddInteraction(1, 0);
			model.AddInteraction(0, 1);

			Assert.Equal("Brand", model.GetAttributeLabel(0));
			Assert.Equal("Brand [Part Worth, 3 levels]", model.GetAttributeSummary(0));
			Assert.Equal(new[] { -1.0, 0, 1 }, model.GetAttributeLevelValues(0, true));
			Assert.Equal(1, model.InteractionCount);
			// (3-1) + (2-1) + 1 + (3-1)*(2-1) + none
			Assert.Equal(7, model.GetCodedParameterCount(VariableCodingMethod.Categorical, false, true));
			Assert.Equal(new[] { "Level 1 x Level 1", "Level 1 x Level 2" }, model.GetInteractionLabels(0).Take(2));
			Assert.Equal(new[] { true, true, true }, dirty);

			model.SetAttributeCodingMethod(0, AttributeCodingMethod.Excluded);
			model.RemoveAttributeLevel(1, 1);
			model.SetAttributeLevelLabel(1, 0, " ");
			var errors = model.QueryErrors().ToList();
			Assert.Equal("Error: 'Attribute 2' [Part Worth] requires at least two levels to be defined.", errors[0].Message);
			Assert.Equal("Error: 'Attribute 2' [Part Worth], level 1 has a blank level label.", errors[1].Message);
			Assert.Equal(ErrorQueryType.Warning, errors[2].Type);
			Assert.Equal("Error: There are no defined attributes.", new AttributeTable().QueryErrors().Single().Message);
		}

		[Fact]
		public void Csv_RoundTripsInTwoCultures()
		{
			foreach (var culture in new[] { CultureInfo.GetCultureInfo("en-US"), CultureInfo.GetCultureInfo("de-DE") })
			{
				string file = FilePath(culture.Name + ".csv");
				using (var writer = CSVFileWriter.Create(file, culture))
				{
					writer.AddLine("Name", "Price");
					writer.AddLine("He said \"hi\"" + culture.TextInfo.ListSeparator + " twice", 1.5);
				}
				Assert.Contains("1" + culture.NumberFormat.NumberDecimalSeparator + "5", File.ReadAllText(file));

				using (var reader = CSVFileReader.Open(file, culture))
				{
					Assert.Equal(new[] { "Name", "Price" }, reader.ColumnLabels);
					reader.ReadLine();
					var row = reader.ReadLine();
					Assert.Equal("He said \"hi\"" + culture.TextInfo.ListSeparator + " twice", row[0]);
					Assert.Equal(1.5, double.Parse(row[1], culture));
					Assert.Null(reader.ReadLine());
				}
			}
		}

		[Fact]
		public void CsvReader_ReportsUnclosedQuote()
		{
			string file = FilePath("bad.csv");
			File.WriteAllText(file, "a,b\n1,\"open\n2,3\n");
			using (var reader = CSVFileReader.Open(file, CultureInfo.InvariantCulture))
			{
				reader.ReadLine();
				var e = Assert.Throws<Exception>(() => reader.ReadLine());
				Assert.Equal("A quoted string did not have a closing quote.", e.Message);
			}
			Assert.Null(CSVFileReader.Open(FilePath("missing.csv"), CultureInfo.InvariantCulture));
		}

		[Fact]
		public void TokenFile_ReadsTokensAndReportsBadNumbers()
		{
			string file = FilePath("tokens.txt");
			File.WriteAllText(file, "3  7\n\tx 2,5\n");
			var german = CultureInfo.GetCultureInfo("de-DE");
			using (var reader = TokenFileReader.Open(file))
			{
				Assert.Equal(3, reader.GetPositiveInteger("count"));
				Assert.Equal(7, reader.GetInteger("size", -1));
				var e = Assert.Throws<Exception>(() => reader.GetNumber(german, "value"));
				Assert.Equal("The value (x) on line 2, position 1 is not valid.", e.Message);
				Assert.Equal(2.5, reader.GetNumber(german, "value"));
				Assert.Equal(-9, reader.GetInteger("size", -9));
			}
		}

		[Fact]
		public void StructuredDataFile_WritesAndReadsSectionsAndRecords()
		{
			string file = FilePath("data.sdf");
			using (var writer = StructuredDataFileWriter.Create(file))
			{
				writer.AddSectionHeader("Info", new Dictionary<string, string> { { "Key", "a=b" }, { "Text", "two\nlines" } });
				writer.AddRecord(new[] { "1", "x, \"y\"", null });
				Assert.Throws<Exception>(() => writer.AddSectionHeader("Late", new Dictionary<string, string>()));
			}
			using (var reader = StructuredDataFileReader.Open(file))
			{
				var header = reader.Headers.Single();
				Assert.Equal("Info", header.Label);
				Assert.Equal("a=b", header["Key"]);
				Assert.Equal("two\\nlines", header["Text"]);
				Assert.Equal(new[] { "1", "x, \"y\"", "" }, reader.ReadNextRecord());
				Assert.Null(reader.ReadNextRecord());
			}
		}

		[Fact]
		public void SdfDemographics_EditedAndReadBack()
		{
			string file = FilePath("demo.sdf");
			var gender = DemographicVariable.Create(VariableDataType.Categorical, "Gender",
				new[] { new DemographicVariable.Category { Label = "Male", Value = "1" }, new DemographicVariable.Category { Label = "Female", Value = "2" } });
			var provider = SDFDemographicProvider.CreateNew(file, new[] { gender, DemographicVariable.Create(VariableDataType.Continuous, "Age") });
			provider.SetRespondent("r1", new Dictionary<string, string> { { "Gender", "2" }, { "Age", "41" } });
			provider.SetRespondent("r2", new Dictionary<string, string> { { "Gender", "1" }, { "Age", "35" } });
			provider.Save();
			Assert.Equal(new[] { "Male", "Female" }, SDFDemographicFileReader.GetVariableInformation(file)[0].Categories.Select(c => c.Label));

			var opened = SDFDemographicProvider.Open(file);
			opened.RenameVariable("Age", "Years");
			opened.AddVariable(DemographicVariable.Create(VariableDataType.Numeric, "Weight"));
			opened.RemoveVariable("Gender");
			opened.GetRespondent("r1")["Weight"] = "0.5";
			opened.Save();

			var reread = SDFDemographicProvider.Open(file);
			Assert.Equal(new[] { "Years", "Weight" }, reread.DemographicVariables.Select(v => v.Label));
			Assert.Equal(VariableDataType.Continuous, reread["Weight"].VariableType);
			Assert.Equal("41", reread.GetRespondent("r1")["Years"]);
			Assert.Equal("0.5", reread.GetRespondent("r1")["Weight"]);
			Assert.Equal("", reread.GetRespondent("r2")["Weight"]);
		}

		[Fact]
		public void Csv_WritesDecimalsInTheFileCulture()
		{
			var english = CultureInfo.GetCultureInfo("en-US");
			var thread = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
			try
			{
				string file = FilePath("decimal.csv");
				using (var writer = CSVFileWriter.Create(file, english))
				{
					writer.AddLine("Name", "Price");
					writer.AddLine("A", 1.5m);
				}
				using (var reader = CSVFileReader.Open(file, english))
				{
					reader.ReadLine();
					Assert.Equal(new[] { "A", "1.5" }, reader.ReadLine());
				}
			}
			finally
			{
				CultureInfo.CurrentCulture = thread;
			}
		}

		[Fact]
		public void StructuredDataFile_KeepsALineBreakInsideARecord()
		{
			string file = FilePath("lines.sdf");
			using (var writer = StructuredDataFileWriter.Create(file))
			{
				writer.AddRecord(new[] { "1", "two\nlines" });
				writer.AddRecord(new[] { "2", "one" });
			}
			using (var reader = StructuredDataFileReader.Open(file))
			{
				Assert.Equal(new[] { "1", "two\nlines" }, reader.ReadNextRecord());
				Assert.Equal(new[] { "2", "one" }, reader.ReadNextRecord());
			}
		}
	}
}
