using System;
using System.IO;
using BRASATEC.Analysis.Simulation.Conjoint;
using Xunit;

namespace BRASATEC.Windows.Simulation.Tests
{
	public class ProjectFileTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public ProjectFileTests() { Directory.CreateDirectory(folder); }

		public void Dispose() { Directory.Delete(folder, true); }

		// Two attributes (Brand: 2 levels, Price: 3 levels), a none utility, two respondents.
		string WriteHbu(string respondents)
		{
			string file = Path.Combine(folder, "Brand Study.hbu");
			File.WriteAllText(file, "2 1 2\n2 3\nBrand\nPrice\nAlpha\nBeta\n$10\n$20\n$30\n" + respondents);
			return file;
		}

		[Fact]
		public void CreatesProjectFromHbuFile()
		{
			var project = HbuProjectCreator.Create(WriteHbu("r1 0.8 1 -1 2 0 -2 0.5\nr2 0.6 -1 1 1 0 -1 -0.5\n"));
			Assert.Equal("Brand Study", project.ProjectLabel);
			var exercise = project.GetExercise(0);
			Assert.True(exercise.NoneParameter);
			Assert.Equal(new[] { "$10", "$20", "$30" }, exercise.AttributeInfo.GetAttributeLevelLabels(1));
			var run = (BRASATEC.Application.IIndividualUtilities)exercise.UtilityManager.GetRun("Brand Study");
			Assert.Equal(new[] { "r1", "r2" }, run.RespondentIDs);
			Assert.Equal(-0.5, run.GetRespondent(1).Utilities[5]);
		}

		[Fact]
		public void ShortRespondentLineIsAnError()
		{
			var e = Assert.Throws<Exception>(() => HbuProjectCreator.Create(WriteHbu("r1 0.8 1 -1 2 0 -2 0.5\nr2 0.6 -1 1\n")));
			Assert.Contains("r2", e.Message);
		}
	}
}
