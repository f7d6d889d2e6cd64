// The BRASATEC.Data contracts that no part holds, written from their callers in 025, 019, 049
// and 010: variable types, demographic variables and providers, utility conversions, and the
// XML helper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRASATEC.Data
{
	public enum VariableDataType
	{
		Categorical,
		Continuous,
		UserSpecifiedContinuous,
		Numeric = Continuous,
		Text = Categorical
	}

	public enum UtilityConversionType
	{
		RawScoreUnstandardized,
		ZeroCentered,
		ZeroFloored,
		Points,
		Diffs,
		ZeroCenteredDiffs
	}

	public class DemographicVariable
	{
		public class Category
		{
			public string Label { get; set; }
			public string Value { get; set; }
		}

		public string Label { get; set; }
		public VariableDataType VariableType { get; set; }
		public Category[] Categories { get; set; }

		public DemographicVariable()
		{
			Categories = new Category[0];
		}

		public static DemographicVariable Create(VariableDataType type, string label, IEnumerable<Category> categories = null)
		{
			return new DemographicVariable
			{
				VariableType = type,
				Label = label,
				Categories = categories == null ? new Category[0] : categories.ToArray()
			};
		}
	}

	public interface IDemographicVariableInfo
	{
		IEnumerable<DemographicVariable> DemographicVariables { get; }
	}

	public interface IDemographicProvider : IDemographicVariableInfo
	{
		IEnumerable<string> RespondentIDs { get; }
		Dictionary<string, string> GetRespondent(string id);
	}

	public interface IDemographicFileProvider : IDemographicProvider
	{
		string RespondentIDLabel { get; }
	}

	public static class DemographicExtensions
	{
		/// <summary>The variables' labels, in order: the columns of a respondent's values (049).</summary>
		public static IEnumerable<string> GetVariableLabels(this IDemographicVariableInfo info)
		{
			return info.DemographicVariables.Select(v => v.Label);
		}
	}

	/// <summary>Typed front of System.Xml.Serialization.XmlSerializer; the string is the default XML namespace.</summary>
	public static class XmlSerializer<T>
	{
		public static string WriteToString(T obj, string defaultNamespace)
		{
			using (var writer = new StringWriter())
			{
				new System.Xml.Serialization.XmlSerializer(typeof(T), defaultNamespace).Serialize(writer, obj);
				return writer.ToString();
			}
		}

		public static T ReadFromString(string xml, string defaultNamespace)
		{
			using (var reader = new StringReader(xml))
			{
				return (T)new System.Xml.Serialization.XmlSerializer(typeof(T), defaultNamespace).Deserialize(reader);
			}
		}

		public static void WriteToFile(string file, T obj, string defaultNamespace)
		{
			File.WriteAllText(file, WriteToString(obj, defaultNamespace));
		}
	}
}
