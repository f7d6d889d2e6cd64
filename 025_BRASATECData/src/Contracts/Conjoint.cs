// The BRASATEC.Data.Conjoint contracts that no part holds, written from their callers in 025,
// 019, 049 and 010: the attribute interfaces, coding enums and the attribute, level and
// interaction elements that AttributeTable and AttributeModel store and serialize.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace BRASATEC.Data.Conjoint
{
	/// <summary>
	/// Callers name some codings in other words: the upper-case names (019) and Levels (010) stand
	/// for the same codings as the model's own names, so they share their values.
	/// </summary>
	public enum AttributeCodingMethod
	{
		[Description("Part Worth")] PartWorth,
		[Description("Linear")] Linear,
		[Description("Log-Linear")] LogLinear,
		[Description("Piecewise")] Piecewise,
		[Description("User Specified")] UserSpecified,
		[Description("Excluded")] Excluded,
		Qualitative,
		Ordered,
		Brands,
		Matrix,
		VanWesten,
		INTERVAL,
		QSPLINE,
		Categorical = Qualitative,
		CATEGORY = PartWorth,
		LINEAR = Linear,
		PIECEWISE = Piecewise,
		EXCLUDED = Excluded,
		Levels = PartWorth
	}

	public enum VariableCodingMethod
	{
		Categorical,
		DummyFull
	}

	public enum AttributeRankOrder
	{
		None,
		Unordered = None
	}

	public delegate void AttributeEventHandler(int iAtt);
	public delegate void AttributeLevelEventHandler(int iAtt, int iLev);

	public interface IAttributeInfo
	{
		int AttributeCount { get; }
		string GetAttributeLabel(int iAtt);
		bool SetAttributeLabel(int iAtt, string strLabel);
		VariableDataType GetAttributeVariableType(int iAtt);
		bool SetAttributeVariableType(int iAtt, VariableDataType vartype);
		AttributeRankOrder GetAttributeRankOrder(int iAtt);
		bool GetAttributeIsPrice(int iAtt);
		bool SetAttributeIsPrice(int iAtt, bool isprice);
		int GetAttributeLevelCount(int iAtt);
		IEnumerable<string> GetAttributeLevelLabels(int iAtt);
		IEnumerable<double> GetAttributeLevelValues(int iAtt, bool bCenter = false);
		string GetAttributeLevelLabel(int iAtt, int iLev);
		bool SetAttributeLevelLabel(int iAtt, int iLev, string strLabel);
		double GetAttributeLevelValue(int iAtt, int iLev, bool bCenter);
		bool SetAttributeLevelValue(int iAtt, int iLev, double dValue);
	}

	public interface IAttributeModel : IAttributeInfo
	{
		IEnumerable<AttributeCodingMethod> AvailableCodingMethods { get; }
		AttributeCodingMethod GetAttributeCodingMethod(int iAtt);
		int InteractionCount { get; }
		void GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2);
		bool DoesInteractionExist(int iAtt1, int iAtt2);
		int GetInteractionTermCount(int iIdx);
		int GetInteractionTermCount(int iAtt1, int iAtt2);
		int GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, bool bIncludeNone);
	}

	public class AttributeLevel
	{
		public string Label { get; set; }

		/// <summary>NaN until a value is given.</summary>
		public double Value { get; set; } = double.NaN;
	}

	public class Attribute
	{
		private List<AttributeLevel> levels = new List<AttributeLevel>();

		public string Label { get; set; }
		public VariableDataType VariableType { get; set; }
		public AttributeRankOrder RankOrder { get; set; }
		public bool IsPrice { get; set; }

		public AttributeLevel[] Levels
		{
			get { return levels.ToArray(); }
			set { levels = value == null ? new List<AttributeLevel>() : value.ToList(); }
		}

		public Attribute()
		{
		}

		public Attribute(string label, VariableDataType vartype, AttributeRankOrder order, bool isprice, IEnumerable<AttributeLevel> levels = null)
		{
			Label = label;
			VariableType = vartype;
			RankOrder = order;
			IsPrice = isprice;
			if (levels != null) this.levels.AddRange(levels);
		}

		[XmlIgnore]
		public AttributeLevel this[int iLev]
		{
			get { return levels[iLev]; }
		}

		[XmlIgnore]
		public int LevelCount
		{
			get { return levels.Count; }
		}

		/// <summary>True when the attribute has levels and every level has a value.</summary>
		[XmlIgnore]
		public bool LevelValuesInitialized
		{
			get { return levels.Count > 0 && levels.All(l => !double.IsNaN(l.Value)); }
		}

		public void AddLevel(AttributeLevel level)
		{
			levels.Add(level);
		}

		public void RemoveLevel(int iLev)
		{
			levels.RemoveAt(iLev);
		}
	}

	/// <summary>An unordered pair of attribute indices; (2,1) equals (1,2) and sorts by the lower index first.</summary>
	public class AttributeInteraction : IComparable<AttributeInteraction>
	{
		public int Attribute1 { get; set; }
		public int Attribute2 { get; set; }

		public AttributeInteraction()
		{
		}

		public AttributeInteraction(int iAtt1, int iAtt2)
		{
			Attribute1 = iAtt1;
			Attribute2 = iAtt2;
		}

		private int Low { get { return Math.Min(Attribute1, Attribute2); } }
		private int High { get { return Math.Max(Attribute1, Attribute2); } }

		public int CompareTo(AttributeInteraction other)
		{
			int c = Low.CompareTo(other.Low);
			return c != 0 ? c : High.CompareTo(other.High);
		}

		public static bool operator ==(AttributeInteraction a, AttributeInteraction b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
			return a.Low == b.Low && a.High == b.High;
		}

		public static bool operator !=(AttributeInteraction a, AttributeInteraction b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == (obj as AttributeInteraction);
		}

		public override int GetHashCode()
		{
			return Low * 397 ^ High;
		}
	}
}
