// The .hbu utility-file reader that no part holds, written from HbuProjectCreator (049), which
// turns one .hbu file into a project: one utility run of individual (respondent) utilities.
// The file is read with the project's TokenFileReader, in this layout:
//   <attribute count> <1 if a none utility follows the levels, else 0> <respondent count>
//   <level count of each attribute>
//   one line an attribute label, then one line a level label, attribute by attribute
//   one line a respondent: <id> <fit> <one utility a level> [<none utility>]
// Attributes are part-worth coded, so there is one utility a level.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
	internal class HbuUtilityManager : IUtilityRunManager
	{
		private readonly string file;

		public HbuUtilityManager(string file)
		{
			this.file = file;
		}

		public IEnumerable<string> RunLabels
		{
			get { return new[] { Path.GetFileNameWithoutExtension(file) }; }
		}

		public IUtilityDataProvider GetRun(int idx)
		{
			if (idx != 0) throw new ArgumentOutOfRangeException("idx", "A .hbu file holds one utility run.");
			return HbuUtilityProvider.Open(file);
		}

		public IUtilityDataProvider GetRun(string label)
		{
			return GetRun(RunLabels.ToList().IndexOf(label));
		}
	}

	internal class HbuUtilityProvider : IUtilityFileDataProvider, IIndividualUtilities, IUtilityAttributeModelProvider
	{
		private AttributeModel model;
		private List<UtilityRecord> records = new List<UtilityRecord>();

		public static HbuUtilityProvider Open(string strFile)
		{
			var ret = new HbuUtilityProvider { DataFile = strFile, Name = Path.GetFileNameWithoutExtension(strFile), model = new AttributeModel() };
			var inv = CultureInfo.InvariantCulture;
			using (var reader = TokenFileReader.Open(strFile))
			{
				int atts = reader.GetPositiveInteger("attribute count");
				ret.ContainsNoneParameter = reader.GetInteger("none flag", 0) == 1;
				int resps = reader.GetInteger("respondent count", 0);
				var levels = Enumerable.Range(0, atts).Select(i => reader.GetPositiveInteger("level count")).ToArray();
				for (int i = 0; i < atts; i++)
					ret.model.AddAttribute(reader.GetNextLine().Trim(), VariableDataType.Categorical, AttributeCodingMethod.PartWorth, AttributeRankOrder.Unordered, false);
				for (int i = 0; i < atts; i++)
					for (int j = 0; j < levels[i]; j++)
						ret.model.AddAttributeLevel(i, reader.GetNextLine().Trim(), j + 1);
				ret.UtilityCount = levels.Sum() + (ret.ContainsNoneParameter ? 1 : 0);
				for (int r = 0; r < resps; r++)
				{
					string id = reader.GetNextToken();
					if (id == null) throw new Exception(string.Format("The file '{0}' ends before respondent {1}.", strFile, r + 1));
					var rec = new UtilityRecord { ID = id, Weight = 1, UtilityFit = reader.GetNumber(inv, "fit") };
					rec.Utilities = Enumerable.Range(0, ret.UtilityCount).Select(k => reader.GetNumber(inv, "utility")).ToArray();
					if (rec.Utilities.Any(double.IsNaN)) throw new Exception(string.Format("Respondent '{0}' has too few utilities.", id));
					ret.records.Add(rec);
				}
			}
			return ret;
		}

		public string Name { get; private set; }
		public string DataFile { get; private set; }
		public UtilityProviderType ProviderType { get { return UtilityProviderType.File; } }
		public UtilityType UtilityType { get { return UtilityType.Individual; } }
		public bool SupportsFitStatistic { get { return true; } }
		public string FileFilter { get { return "Utility Files (*.hbu)|*.hbu"; } }
		public int UtilityCount { get; private set; }
		public bool ContainsNoneParameter { get; private set; }
		public int RespondentCount { get { return records.Count; } }
		public IEnumerable<string> RespondentIDs { get { return records.Select(r => r.ID); } }
		public UtilityRecord GetRespondent(int idx) { return records[idx]; }
		public IAttributeModel GetAttributeModel() { return model; }
	}
}
