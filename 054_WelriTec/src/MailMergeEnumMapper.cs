/*
 * Converts mail-merge settings between their stored text form and WelriTec enum members, in both
 * directions. The Parse methods never fail on null or unknown text; each returns a fixed default
 * member instead. Main document type, merge data type and Odso field mapping type first turn the
 * text into an index through a dictionary in LookupTables. That dictionary is built on the first
 * call and reused afterwards, and a switch then maps the index to a member. The ToString methods
 * take an isOpenXml flag that selects the string for the target format. Predefined merge field
 * names use two static Hashtables that are filled once in the static constructor.
 */
using System;
using System.Collections;

/// <summary>
/// A static-only helper with no instance state; every string it compares or returns comes from
/// ClipboardData.b.
/// </summary>
internal class MailMergeEnumMapper
{
	/// <summary>
	/// Maps a merge field name string to its boxed PredefinedMergeFieldName; ParseMergeFieldName
	/// reads it.
	/// </summary>
	private static readonly Hashtable nameToField;

	/// <summary>
	/// The reverse of nameToField, keyed by the boxed enum value; MergeFieldNameToString reads it.
	/// </summary>
	private static readonly Hashtable fieldToName;

	/// <summary>
	/// The private constructor means the class cannot be instantiated; callers use only the static
	/// members.
	/// </summary>
	private MailMergeEnumMapper()
	{
	}

	/// <summary>
	/// Reads a main document type from text, returning FormLetters when the text is null or not a
	/// known key.
	/// </summary>
	internal static WelriTec.MailMergeMainDocumentType ParseMainDocumentType(string text)
	{
		// The map is created on the first call and kept in LookupTables, so later calls only do
		// the lookup.
		if (LookupTables.MainDocumentTypeMap == null)
		{
			// There are eight distinct keys (Dictionary.Add would throw on a duplicate), but only
			// five members result, because indexes 4/5 and 6/7 share a member.
			LookupTables.MainDocumentTypeMap = new System.Collections.Generic.Dictionary<string, int>(8)
			{
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 0 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 1 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 2 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 3 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 4 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 5 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 6 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 4), 7 }
			};
		}
		int value;
		// The null check is required because Dictionary.TryGetValue throws ArgumentNullException
		// for a null key. With it, null text goes straight to the default.
		if (text != null && LookupTables.MainDocumentTypeMap.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return WelriTec.MailMergeMainDocumentType.Catalog;
			case 1:
				return WelriTec.MailMergeMainDocumentType.Email;
			case 2:
				return WelriTec.MailMergeMainDocumentType.Envelopes;
			case 3:
				return WelriTec.MailMergeMainDocumentType.Fax;
			case 4:
				return WelriTec.MailMergeMainDocumentType.FormLetters;
			// Index 5 gives the same member as index 4, so either key parses to FormLetters; the
			// same holds for 6 and 7 with MailingLabels.
			case 5:
				return WelriTec.MailMergeMainDocumentType.FormLetters;
			case 6:
				return WelriTec.MailMergeMainDocumentType.MailingLabels;
			case 7:
				return WelriTec.MailMergeMainDocumentType.MailingLabels;
			}
		}
		// This fallback covers null text, an unknown key, and any index the switch does not list.
		return WelriTec.MailMergeMainDocumentType.FormLetters;
	}

	/// <summary>
	/// Writes a main document type as text. FormLetters, MailingLabels and Fax branch on isOpenXml;
	/// the others return one string for both formats.
	/// </summary>
	internal static string MainDocumentTypeToString(WelriTec.MailMergeMainDocumentType value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.MailMergeMainDocumentType.FormLetters:
			if (!isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.MailMergeMainDocumentType.Envelopes:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.MailMergeMainDocumentType.MailingLabels:
			if (!isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.MailMergeMainDocumentType.Catalog:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		// The position of default in a C# switch does not matter. Any member not listed below,
		// including values cast from an unnamed integer, throws InvalidOperationException instead
		// of producing text.
		default:
			throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
		case WelriTec.MailMergeMainDocumentType.Email:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.MailMergeMainDocumentType.Fax:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		}
	}

	/// <summary>
	/// Compares the text against each candidate in turn with string ==, which is ordinal and
	/// case-sensitive. The first match wins.
	/// </summary>
	internal static WelriTec.MailMergeDestination ParseMergeDestination(string text)
	{
		// Both of the first two candidates yield NewDocument, so either spelling is accepted on
		// read.
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.MailMergeDestination.NewDocument;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.MailMergeDestination.NewDocument;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.MailMergeDestination.Printer;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.MailMergeDestination.Email;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.MailMergeDestination.Fax;
		}
		// Text that matches no candidate falls back to NewDocument, the same result as the first
		// two matches.
		return WelriTec.MailMergeDestination.NewDocument;
	}

	/// <summary>
	/// Unlike MainDocumentTypeToString, an unlisted value here yields an empty string rather than
	/// an exception.
	/// </summary>
	internal static string MergeDestinationToString(WelriTec.MailMergeDestination value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.MailMergeDestination.NewDocument:
			if (!isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		case WelriTec.MailMergeDestination.Printer:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		case WelriTec.MailMergeDestination.Email:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		case WelriTec.MailMergeDestination.Fax:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		default:
			return "";
		}
	}

	/// <summary>
	/// Reads a merge data type from text in the same way as ParseMainDocumentType, except that the
	/// default for null or unknown text is None.
	/// </summary>
	internal static WelriTec.MailMergeDataType ParseMergeDataType(string text)
	{
		if (LookupTables.MergeDataTypeMap == null)
		{
			// There are twelve keys in six pairs. Each pair of consecutive indexes (0/1, 2/3, …
			// 10/11) maps to one member, so there are two accepted spellings per type.
			LookupTables.MergeDataTypeMap = new System.Collections.Generic.Dictionary<string, int>(12)
			{
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 0 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 1 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 2 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 3 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 4 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 5 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 6 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 7 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 8 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 9 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 10 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 0), 11 }
			};
		}
		int value;
		if (text != null && LookupTables.MergeDataTypeMap.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return WelriTec.MailMergeDataType.Database;
			case 1:
				return WelriTec.MailMergeDataType.Database;
			case 2:
				return WelriTec.MailMergeDataType.Native;
			case 3:
				return WelriTec.MailMergeDataType.Native;
			case 4:
				return WelriTec.MailMergeDataType.Odbc;
			case 5:
				return WelriTec.MailMergeDataType.Odbc;
			case 6:
				return WelriTec.MailMergeDataType.Query;
			case 7:
				return WelriTec.MailMergeDataType.Query;
			case 8:
				return WelriTec.MailMergeDataType.Spreadsheet;
			case 9:
				return WelriTec.MailMergeDataType.Spreadsheet;
			case 10:
				return WelriTec.MailMergeDataType.TextFile;
			case 11:
				return WelriTec.MailMergeDataType.TextFile;
			}
		}
		// None is returned only by this fallback; no key maps to it.
		return WelriTec.MailMergeDataType.None;
	}

	/// <summary>
	/// Every named type except None has separate isOpenXml branches. None, or any other value,
	/// reaches default and throws, so callers must not pass None.
	/// </summary>
	internal static string MergeDataTypeToString(WelriTec.MailMergeDataType value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.MailMergeDataType.Database:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.MailMergeDataType.Native:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.MailMergeDataType.Odbc:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.MailMergeDataType.Query:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.MailMergeDataType.Spreadsheet:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.MailMergeDataType.TextFile:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		default:
			throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
		}
	}

	/// <summary>
	/// Resolves the text through a nine-key map first, and only then tries it as an integer.
	/// </summary>
	internal static WelriTec.OdsoDataSourceType ParseOdsoDataSourceType(string text, bool isOpenXml)
	{
		if (LookupTables.OdsoDataSourceTypeMap == null)
		{
			LookupTables.OdsoDataSourceTypeMap = new System.Collections.Generic.Dictionary<string, int>(9)
			{
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 0 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 1 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 2 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 3 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 4 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 5 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 6 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 7 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 15), 8 }
			};
		}
		int value;
		if (text != null && LookupTables.OdsoDataSourceTypeMap.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return WelriTec.OdsoDataSourceType.AddressBook;
			case 1:
				return WelriTec.OdsoDataSourceType.Database;
			case 2:
				return WelriTec.OdsoDataSourceType.Document1;
			case 3:
				return WelriTec.OdsoDataSourceType.Document2;
			case 4:
				return WelriTec.OdsoDataSourceType.Email;
			case 5:
				return WelriTec.OdsoDataSourceType.Legacy;
			case 6:
				return WelriTec.OdsoDataSourceType.Master;
			case 7:
				return WelriTec.OdsoDataSourceType.Native;
			case 8:
				return WelriTec.OdsoDataSourceType.Text;
			}
		}
		// NumberParser.ParseInt signals failure with int.MinValue; any other result is taken as
		// the numeric form of the type.
		int num = NumberParser.ParseInt(text);
		if (num != int.MinValue)
		{
			// The integer is cast directly with no range check. Any number other than int.MinValue
			// is therefore accepted, even one that has no named member.
			return (WelriTec.OdsoDataSourceType)num;
		}
		// None is returned only when the text is neither a map key nor parseable as a number.
		return WelriTec.OdsoDataSourceType.None;
	}

	/// <summary>
	/// The non-OpenXml form is the decimal integer value of the member, which the numeric fallback
	/// in ParseOdsoDataSourceType can read back. The OpenXml form is a named string.
	/// </summary>
	internal static string OdsoDataSourceTypeToString(WelriTec.OdsoDataSourceType value, bool isOpenXml)
	{
		// None is written as an empty string in both formats, before the format check.
		if (value == WelriTec.OdsoDataSourceType.None)
		{
			return "";
		}
		if (!isOpenXml)
		{
			// For example, a member whose underlying value is 3 is written as "3", with no name
			// lookup.
			return ((int)value).ToString();
		}
		switch (value)
		{
		// An OpenXml value with no named case, such as an integer accepted by the parser's cast,
		// is written as an empty string.
		default:
			return "";
		case WelriTec.OdsoDataSourceType.AddressBook:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Database:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Document1:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Document2:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Email:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Legacy:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Master:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Native:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.OdsoDataSourceType.Text:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		}
	}

	/// <summary>
	/// Of the seven keys, only indexes 0 and 1 give Column. Index 2, indexes 3 to 6, unknown text
	/// and null text all give Null.
	/// </summary>
	internal static WelriTec.OdsoFieldMappingType ParseOdsoFieldMappingType(string text)
	{
		if (LookupTables.OdsoFieldMappingTypeMap == null)
		{
			LookupTables.OdsoFieldMappingTypeMap = new System.Collections.Generic.Dictionary<string, int>(7)
			{
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 8), 0 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 8), 1 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 8), 2 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 8), 3 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 8), 4 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 8), 5 },
				{ Spire.CompoundFile.Doc.ClipboardData.b("", 8), 6 }
			};
		}
		int value;
		if (text != null && LookupTables.OdsoFieldMappingTypeMap.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return WelriTec.OdsoFieldMappingType.Column;
			case 1:
				return WelriTec.OdsoFieldMappingType.Column;
			case 2:
				return WelriTec.OdsoFieldMappingType.Null;
			}
			return WelriTec.OdsoFieldMappingType.Null;
		}
		return WelriTec.OdsoFieldMappingType.Null;
	}

	/// <summary>
	/// Only Column produces text, chosen by isOpenXml. Null and any other value produce an empty
	/// string.
	/// </summary>
	internal static string OdsoFieldMappingTypeToString(WelriTec.OdsoFieldMappingType value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.OdsoFieldMappingType.Column:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.OdsoFieldMappingType.Null:
			return "";
		default:
			return "";
		}
	}

	/// <summary>
	/// Looks the text up in nameToField and returns Invalid when there is no entry. The result is
	/// cast from the boxed value.
	/// </summary>
	internal static WelriTec.Fields.Shape.PredefinedMergeFieldName ParseMergeFieldName(string text)
	{
		return (WelriTec.Fields.Shape.PredefinedMergeFieldName)DictionaryHelper.GetValueOrDefault(nameToField, text, WelriTec.Fields.Shape.PredefinedMergeFieldName.Invalid);
	}

	/// <summary>
	/// Looks the member up in fieldToName and returns an empty string when there is no entry.
	/// </summary>
	internal static string MergeFieldNameToString(WelriTec.Fields.Shape.PredefinedMergeFieldName value)
	{
		return (string)DictionaryHelper.GetValueOrDefault(fieldToName, value, "");
	}

	/// <summary>
	/// This constructor runs once, before any static member of the class is first used, so both
	/// Hashtables are filled before either merge field lookup runs.
	/// </summary>
	static MailMergeEnumMapper()
	{
		nameToField = new Hashtable();
		fieldToName = new Hashtable();
		// The array alternates name, member, name, member. Its 60 elements form 30 pairs, for
		// UniqueIdentifier through Department, and it is passed to AddPairs along with both
		// tables.
		DictionaryHelper.AddPairs(new object[60]
		{
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.UniqueIdentifier,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.CourtesyTitle,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.FirstName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.MiddleName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.LastName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.Suffix,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.Nickname,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.JobTitle,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.Company,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.Address1,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.Address2,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.City,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.State,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.PostalCode,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.CountryOrRegion,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.BusinessPhone,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.BusinessFax,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.HomePhone,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.HomeFax,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.EmailAddress,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.WebPage,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.SpouseCourtesyTitle,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.SpouseFirstName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.SpouseMiddleName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.SpouseLastName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.SpouseNickname,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.PhoneticGuideForFirstName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.PhoneticGuideForLastName,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.Address3,
			Spire.CompoundFile.Doc.ClipboardData.b("", 6),
			WelriTec.Fields.Shape.PredefinedMergeFieldName.Department
		}, nameToField, fieldToName);
	}
}
