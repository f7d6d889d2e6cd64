// The .sim archive's project description and the stored permissions, which no part holds,
// written from SimulatorArchive (049): what it writes to projectinfo.xml and reads back.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis.Conjoint
{
	public class SimArchiveProjectInfo_v100
	{
		public class SimArchiveUtilityRunInfo
		{
			public string Label { get; set; }
			public string File { get; set; }
			public UtilityType Type { get; set; }
		}

		public class SimArchiveExerciseInfo
		{
			public string Label { get; set; }
			public AttributeTable AttributeInfo { get; set; }
			public bool NoneParameter { get; set; }
			public ConjointScenario[] Scenarios { get; set; }
			public SimArchiveUtilityRunInfo[] UtilityRuns { get; set; }
			public ConditionalPriceInfo ConditionalPriceInfo { get; set; }
			public HoldoutTaskInfo HoldoutTasks { get; set; }
			public ProhibitionsManager Prohibitions { get; set; }
			public bool ShareRFCSettings { get; set; }
			public bool ShareSoPSettings { get; set; }
			public bool ShareExponent { get; set; }
			public bool ShowErrorForProhibitions { get; set; }
			public bool ExcludeProhibitionsFromSearch { get; set; }
			public bool ShowRFCAttributeCorrelatedErrorWarning { get; set; }
		}

		public string ProjectLabel { get; set; }
		public bool HasDemographics { get; set; }
		public SimArchiveExerciseInfo[] Exercises { get; set; }
		public SimulatorPermissionsManager Permissions { get; set; }
		public byte[] BrandingImage { get; set; }
		public string ClientLicense { get; set; }

		[XmlIgnore]
		public Color BrandingColor { get; set; }

		/// <summary>BrandingColor as stored, e.g. "#FF000000".</summary>
		[XmlElement("BrandingColor")]
		public string BrandingColorText
		{
			get { return BrandingColor.ToString(); }
			set { BrandingColor = (Color)ColorConverter.ConvertFromString(value); }
		}
	}
}

namespace BRASATEC.Analysis.Simulation.Conjoint
{
	/// <summary>A stored copy of a permissions source: each permission's level and allowed levels.</summary>
	public class SimulatorPermissionsManager : ISimulatorPermissions
	{
		public class Entry
		{
			public SimulatorPermission Permission { get; set; }
			public PermissionLevel Level { get; set; }
			public PermissionLevel[] Allowed { get; set; }
		}

		public List<Entry> Entries { get; set; } = new List<Entry>();

		public SimulatorPermissionsManager()
		{
		}

		public SimulatorPermissionsManager(ISimulatorPermissions source)
		{
			foreach (var p in EnumerationExtensions.GetValues<SimulatorPermission>())
				Entries.Add(new Entry { Permission = p, Level = source[p], Allowed = source.GetAllowedLevels(p).ToArray() });
		}

		public IEnumerable<SimulatorPermission> FixedPermissions
		{
			get { return Entries.Where(e => e.Allowed.Length == 1).Select(e => e.Permission); }
		}

		/// <summary>A permission that is not stored is Full.</summary>
		public PermissionLevel this[SimulatorPermission permission]
		{
			get { var e = Entries.FirstOrDefault(x => x.Permission == permission); return e == null ? PermissionLevel.Full : e.Level; }
		}

		public IEnumerable<PermissionLevel> GetAllowedLevels(SimulatorPermission permission)
		{
			var e = Entries.FirstOrDefault(x => x.Permission == permission);
			return e == null ? EnumerationExtensions.GetValues<PermissionLevel>() : e.Allowed;
		}
	}
}
