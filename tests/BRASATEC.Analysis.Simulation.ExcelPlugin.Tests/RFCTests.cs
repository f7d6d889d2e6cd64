using System.Linq;
using BRASATEC.Analysis.Simulation.ExcelPlugin;
using Xunit;

namespace BRASATEC.Analysis.Simulation.ExcelPlugin.Tests
{
	// One class: RFC caches its simulator in static fields, so these run one after another.
	public class RFCTests
	{
		// Brand: 3 levels (Levels coding, level rows follow); Price: linear, a price attribute; no interactions.
		static object[,] AttModel()
		{
			return new object[,]
			{
				{ 2, null, null, null, null, null },
				{ null, 3, "Levels", false, false, "Brand" },
				{ null, 3, "Linear", true, true, "Price" },
				{ null, null, "A", 1.0, null, null },
				{ null, null, "B", 2.0, null, null },
				{ null, null, "C", 3.0, null, null },
				{ 0, null, null, null, null, null },
			};
		}

		static double[] Shares(object result, int count)
		{
			return Enumerable.Range(0, count).Select(i => FunctionDefinitions.GetShare((string)result, i)).ToArray();
		}

		[Fact]
		public void SharesSumToOneAndFollowALevelChange()
		{
			var options = new double[,] { { 1, 1 }, { 2, 2 }, { 3, 3 } };
			var coded = new double[,] { { 1, 0, -1, 0 }, { 0, 1, 0, 0 }, { -1, -1, 1, 0 }, { 0, 0, 0, 1 } };
			var includes = new double[,] { { 1, 1, 1, 1 } };
			var first = Shares(FunctionDefinitions.RFC("r1", new double[,] { { 1.0, 0.5, 0.0, 0.2 } }, options, coded, includes, AttModel(), true, 1), 4);
			Assert.Equal(1.0, first.Sum(), 9);
			Assert.True(first[0] > first[1] && first[1] > first[2]);

			// Product 2 takes brand A, the level of product 1: its coded row and utility sum change.
			options = new double[,] { { 1, 1 }, { 1, 2 }, { 3, 3 } };
			coded = new double[,] { { 1, 0, -1, 0 }, { 1, 0, 0, 0 }, { -1, -1, 1, 0 }, { 0, 0, 0, 1 } };
			var second = Shares(FunctionDefinitions.RFC("r1", new double[,] { { 1.0, 0.9, 0.0, 0.2 } }, options, coded, includes, AttModel(), true, 1), 4);
			Assert.Equal(1.0, second.Sum(), 9);
			Assert.True(second[1] > first[1]);
			Assert.True(second[0] < first[0]);

			// An excluded product keeps its column with a zero share.
			var masked = Shares(FunctionDefinitions.RFC("r1", new double[,] { { 1.0, 0.9, 0.0, 0.2 } }, options, coded, new double[,] { { 1, 0, 1, 1 } }, AttModel(), true, 1), 4);
			Assert.Equal(0.0, masked[1]);
			Assert.Equal(1.0, masked.Sum(), 9);
		}

		[Fact]
		public void IncludeRangeOfSeveralRowsUsesTheFirstRow()
		{
			var options = new double[,] { { 1, 1 }, { 2, 2 }, { 3, 3 } };
			var coded = new double[,] { { 1, 0, -1, 0 }, { 0, 1, 0, 0 }, { -1, -1, 1, 0 }, { 0, 0, 0, 1 } };
			var includes = new double[,] { { 1, 1, 1, 1 }, { 0, 0, 0, 0 } };
			var shares = Shares(FunctionDefinitions.RFC("r1", new double[,] { { 1.0, 0.5, 0.0, 0.2 } }, options, coded, includes, AttModel(), true, 1), 4);
			Assert.Equal(1.0, shares.Sum(), 9);
		}

		[Fact]
		public void WrongCellBlockGivesErrorText()
		{
			var result = FunctionDefinitions.RFC("r1", new double[,] { { 1, 0 }, { 0, 1 } }, new double[,] { { 1, 1 } },
				new double[,] { { 1 } }, new double[,] { { 1 } }, AttModel(), false, 1);
			Assert.Equal("The input array cannot contain more than 1 row.", result);
		}
	}
}
