using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Xml.Linq;
using BRASATEC.Analysis.HB;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
	public class AnalysisTests
	{
		static AttributeModel QualitativeModel()
		{
			return AttributeModel.Create(new[] { 3, 2 }, new[] { VariableDataType.Categorical, VariableDataType.Categorical },
				new[] { AttributeCodingMethod.Qualitative, AttributeCodingMethod.Qualitative });
		}

		[Fact]
		public void UtilityConvert_RescalesAndImportancesSumTo100Percent()
		{
			var model = QualitativeModel();
			double[] raw = { 1, 2, 4, 0, 1 };

			Assert.Equal(new[] { 0.0, 50, 150, 0, 50 }, UtilityConvert.Rescale(UtilityConversionType.Diffs, model, false, raw));
			Assert.Equal(new[] { -4 / 3.0, -1 / 3.0, 5 / 3.0, -0.5, 0.5 }.Select(u => Math.Round(u, 10)), UtilityConvert.Rescale(UtilityConversionType.ZeroCentered, model, false, raw).Select(u => Math.Round(u, 10)));
			Assert.Equal(new[] { 0.0, 40, 120, 0, 40 }, UtilityConvert.Rescale(UtilityConversionType.Points, model, false, raw));
			var importances = UtilityConvert.GetImportances(model, raw);
			Assert.Equal(new[] { 0.75, 0.25 }, importances);
			Assert.Equal(100, importances.Sum() * 100, 10);

			var convert = UtilityConvert.Create(model, false);
			convert.AddRecord(raw);
			convert.AddRecord(new double[] { 0, 0, 0, 0, 2 });
			convert.GetAverageUtilities(UtilityConversionType.ZeroFloored, out double[] avg, out double[] sd);
			Assert.Equal(new[] { 0.0, 0.5, 1.5, 0, 1.5 }, avg);
			Assert.Equal(Math.Sqrt(0.5), sd[4], 10);
			convert.GetAverageImportances(out double[] avgImp, out double[] sdImp);
			Assert.Equal(new[] { 0.375, 0.625 }, avgImp);
			Assert.Equal(100, avgImp.Sum() * 100, 10);
			Assert.Throws<Exception>(() => convert.AddRecord(new double[4]));
		}

		[Fact]
		public void EffectsParameterIndexHelper_IndexesMainEffectsAndInteractions()
		{
			var model = AttributeModel.Create(new[] { 3, 4, 2 }, codings: new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear });
			model.AddInteraction(0, 1);
			var helper = EffectsParameterIndexHelper.Create(model);
			Assert.Equal(new[] { 0, 1, -1 }, new[] { helper.GetIndex(0, 0), helper.GetIndex(0, 1), helper.GetIndex(0, 2) });
			Assert.Equal(4, helper.GetIndex(1, 2));
			Assert.Equal(5, helper.GetIndex(2, 0));
			// interactions start after 2 + 3 + 1 main effects; (1,2) of a 3 x 4 block is 1*3+2
			Assert.Equal(6 + 5, helper.GetIndex(1, 2, 0, 1));
			Assert.Equal(-1, helper.GetIndex(0, 2, 1, 0));
		}

		[Fact]
		public void PiecewiseCoding_CodesBetweenLevels()
		{
			Assert.Equal(new[] { 0.0, 1 }, PiecewiseCoding.Code(new[] { 10.0, 20, 30 }, 25));
			Assert.Equal(new[] { -1.0, 0 }, PiecewiseCoding.Code(new[] { 10.0, 20, 30 }, 15));
			Assert.Equal(new[] { 0.0, 0 }, PiecewiseCoding.Code(new[] { 10.0, 20, 30 }, 40, false));
			Assert.Throws<Exception>(() => PiecewiseCoding.Code(new[] { 10.0, 20, 30 }, 5));
		}

		[Fact]
		public void BoxPlotInfo_QuartilesOfKnownSeries()
		{
			var box = BoxPlotInfo.Create(new double[] { 7, 1, 3, 5, 9, 11, 13 });
			Assert.Equal(new[] { 1.0, 3, 7, 11, 13 }, new[] { box.Minimum, box.FirstQuartile, box.Median, box.ThirdQuartile, box.Maximum });
			box = BoxPlotInfo.Create(new double[] { 6, 1, 2, 3, 4, 5 });
			Assert.Equal(new[] { 1.75, 3.5, 5.25 }, new[] { box.FirstQuartile, box.Median, box.ThirdQuartile });
			box = BoxPlotInfo.Create(new double[] { 2, 8, 4 });
			Assert.Equal(new[] { 3.0, 4, 6 }, new[] { box.FirstQuartile, box.Median, box.ThirdQuartile });
		}

		[Fact]
		public void Histogram_FixedWidthBinsCoverMinNotOnAStep()
		{
			var bins = Histogram.ComputeFixedWidthBins(5, 25, 10);
			Assert.Equal(new[] { 0.0, 10, 20 }, bins.Select(b => b.Min));
			Assert.Equal(new[] { 10.0, 20, 30 }, bins.Select(b => b.Max));
		}

		[Fact]
		public void Histogram_CountsValuesIntoBins()
		{
			var bins = Histogram.ComputeFixedWidthBins(3, 25, 10);
			Assert.Equal(new[] { 0.0, 10, 20 }, bins.Select(b => b.Min));
			Assert.Equal(30, bins.Last().Max);
			Assert.Equal(8, Histogram.ComputeBins(50, 0, 1).Length);
			var hist = Histogram.Create(bins, new[] { "a", "b", "c" }, 2);
			hist.AddValuesToSeries(1, new double[] { 3, 10, 10.5, 29, 31 });
			hist.AddValuesToSeries(0, new double[] { 3, 21 }, new double[] { 0.5, 2 });
			Assert.Equal(new[] { 2.0, 1, 1 }, hist.Values[1]);
			Assert.Equal(new[] { 0.5, 0, 2 }, hist.Values[0]);
			Assert.Equal(2, hist.SeriesCount);
		}

		class Betas : ICurrentBetas
		{
			public void Get(int resp, ref double[] covariates, ref double[] betas)
			{
				covariates[0] = 1;
				betas[0] = resp;
				betas[1] = resp % 2;
			}
		}

		[Fact]
		public void CovarianceMatrix_DrawsSymmetricCovarianceAndInverse()
		{
			var cov = new CovarianceMatrix();
			cov.Initialize(2, 1, 10, new MultivariateNormals(1), new Betas(), new[] { new[] { 1.0, 0 }, new[] { 0.0, 1 } });
			Assert.Equal(1, cov.Covariances[0][0]);
			cov.DrawCovariances(new[] { new[] { 4.5, 0.5 } });
			var c = cov.Covariances;
			var inv = cov.InverseCovariances;
			Assert.Equal(c[0][1], c[1][0], 10);
			Assert.True(c[0][0] > 0 && c[0][0] * c[1][1] > c[0][1] * c[0][1]);
			for (int i = 0; i < 2; i++)
				for (int j = 0; j < 2; j++)
					Assert.Equal(i == j ? 1 : 0, c[i][0] * inv[0][j] + c[i][1] * inv[1][j], 8);
		}

		[Fact]
		public void OnlineSimulatorLayoutFile_WritesColumns()
		{
			var model = AttributeModel.Create(new[] { 2, 3 }, codings: new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear });
			string file = Path.GetTempFileName();
			OnlineSimulatorLayoutFile.Create(file, "me", "Study", "RespID", "Fit", new[] { "Age" }, model, true);
			var doc = XDocument.Load(file);
			File.Delete(file);
			Assert.Equal("me", doc.Root.Attribute("creator").Value);
			var atts = doc.Descendants("attribute").ToArray();
			Assert.Equal("partworth", atts[0].Attribute("coding").Value);
			Assert.Equal("linear", atts[1].Attribute("coding").Value);
			Assert.Equal("6", atts[1].Attribute("column").Value);
			Assert.Equal("Age", doc.Descendants("variable").ElementAt(1).Element("variableLabel").Value);
		}

		[Fact]
		public void ReportGridData_HoldsCellsPerTab()
		{
			IReportGrid grid = new ReportGridData();
			grid.BeginWriting(true);
			grid.Write("Share", ReportGridAlignment.Left, ReportGridFontStyle.Bold);
			grid.Write();
			grid.Write(0.25);
			grid.LineFeed(2);
			grid.Write("next");
			grid.AddTab("Second");
			grid.FinishedWriting();
			var data = (ReportGridData)grid;
			Assert.Equal(new[] { "Tab1", "Second" }, data.Tabs);
			var cells = data["Tab1"].ToArray();
			Assert.Equal(new[] { "0,0", "0,2", "2,0" }, cells.Select(x => x.Row + "," + x.Column));
			Assert.Equal(ReportGridFontStyle.Bold, cells[0].FontStyle);
			Assert.Empty(data["Second"]);
			Assert.Null(data["None"]);
		}

		public class Respondent : IMemoryMappedFileSerialization
		{
			public int Id;
			public double[] Values = new double[0];

			public int GetSerializedSize(bool full) { return 8 + 8 * Values.Length; }

			public void Serialize(BinaryWriter writer, bool full)
			{
				writer.Write(Id);
				writer.Write(Values.Length);
				foreach (var v in Values) writer.Write(v);
			}

			public void Deserialize(MemoryMappedViewAccessor accessor, bool full)
			{
				Id = accessor.ReadInt32(0);
				Values = new double[accessor.ReadInt32(4)];
				if (Values.Length > 0) accessor.ReadArray(8, Values, 0, Values.Length);
			}
		}

		[Fact]
		public void RespondentList_WritesAndReadsBack()
		{
			using (var list = new RespondentList<Respondent>())
			{
				using (var writer = list.GetWriter())
				{
					writer.Add(new Respondent { Id = 1, Values = new[] { 0.5 } });
					writer.AddRange(new Respondent { Id = 2, Values = new[] { 1.0, 2, 3 } }, new Respondent { Id = 3 });
				}
				Assert.Equal(3, list.Count);
				Assert.Equal(new[] { 1.0, 2, 3 }, list[1].Values);
				Assert.Equal(3, list[2].Id);
				Assert.Same(list[1], list[1]);
				Assert.Throws<IndexOutOfRangeException>(() => list[3]);
			}
		}
	}
}
