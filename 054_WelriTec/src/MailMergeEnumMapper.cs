using System;
using System.Collections;

internal class MailMergeEnumMapper
{
	private static readonly Hashtable nameToField;

	private static readonly Hashtable fieldToName;

	private MailMergeEnumMapper()
	{
	}

	internal static WelriTec.Fields.Shape.MailMergeMainDocumentType ParseMainDocumentType(string text)
	{
		if (LookupTables.MainDocumentTypeMap == null)
		{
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
		if (text != null && LookupTables.MainDocumentTypeMap.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.Catalog;
			case 1:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.Email;
			case 2:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.Envelopes;
			case 3:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.Fax;
			case 4:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.FormLetters;
			case 5:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.FormLetters;
			case 6:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.MailingLabels;
			case 7:
				return WelriTec.Fields.Shape.MailMergeMainDocumentType.MailingLabels;
			}
		}
		return WelriTec.Fields.Shape.MailMergeMainDocumentType.FormLetters;
	}

	internal static string MainDocumentTypeToString(WelriTec.Fields.Shape.MailMergeMainDocumentType value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.MailMergeMainDocumentType.FormLetters:
			if (!isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.Fields.Shape.MailMergeMainDocumentType.Envelopes:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.Fields.Shape.MailMergeMainDocumentType.MailingLabels:
			if (!isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.Fields.Shape.MailMergeMainDocumentType.Catalog:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		default:
			throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
		case WelriTec.Fields.Shape.MailMergeMainDocumentType.Email:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.Fields.Shape.MailMergeMainDocumentType.Fax:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		}
	}

	internal static WelriTec.Fields.Shape.MailMergeDestination ParseMergeDestination(string text)
	{
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.Fields.Shape.MailMergeDestination.NewDocument;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.Fields.Shape.MailMergeDestination.NewDocument;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.Fields.Shape.MailMergeDestination.Printer;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.Fields.Shape.MailMergeDestination.Email;
		}
		if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
		{
			return WelriTec.Fields.Shape.MailMergeDestination.Fax;
		}
		return WelriTec.Fields.Shape.MailMergeDestination.NewDocument;
	}

	internal static string MergeDestinationToString(WelriTec.Fields.Shape.MailMergeDestination value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.MailMergeDestination.NewDocument:
			if (!isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		case WelriTec.Fields.Shape.MailMergeDestination.Printer:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		case WelriTec.Fields.Shape.MailMergeDestination.Email:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		case WelriTec.Fields.Shape.MailMergeDestination.Fax:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		default:
			return "";
		}
	}

	internal static WelriTec.Fields.Shape.MailMergeDataType ParseMergeDataType(string text)
	{
		if (LookupTables.MergeDataTypeMap == null)
		{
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
				return WelriTec.Fields.Shape.MailMergeDataType.Database;
			case 1:
				return WelriTec.Fields.Shape.MailMergeDataType.Database;
			case 2:
				return WelriTec.Fields.Shape.MailMergeDataType.Native;
			case 3:
				return WelriTec.Fields.Shape.MailMergeDataType.Native;
			case 4:
				return WelriTec.Fields.Shape.MailMergeDataType.Odbc;
			case 5:
				return WelriTec.Fields.Shape.MailMergeDataType.Odbc;
			case 6:
				return WelriTec.Fields.Shape.MailMergeDataType.Query;
			case 7:
				return WelriTec.Fields.Shape.MailMergeDataType.Query;
			case 8:
				return WelriTec.Fields.Shape.MailMergeDataType.Spreadsheet;
			case 9:
				return WelriTec.Fields.Shape.MailMergeDataType.Spreadsheet;
			case 10:
				return WelriTec.Fields.Shape.MailMergeDataType.TextFile;
			case 11:
				return WelriTec.Fields.Shape.MailMergeDataType.TextFile;
			}
		}
		return WelriTec.Fields.Shape.MailMergeDataType.None;
	}

	internal static string MergeDataTypeToString(WelriTec.Fields.Shape.MailMergeDataType value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.MailMergeDataType.Database:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.MailMergeDataType.Native:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.MailMergeDataType.Odbc:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.MailMergeDataType.Query:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.MailMergeDataType.Spreadsheet:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.MailMergeDataType.TextFile:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		default:
			throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
		}
	}

	internal static WelriTec.Fields.Shape.OdsoDataSourceType ParseOdsoDataSourceType(string text, bool isOpenXml)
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
				return WelriTec.Fields.Shape.OdsoDataSourceType.AddressBook;
			case 1:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Database;
			case 2:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Document1;
			case 3:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Document2;
			case 4:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Email;
			case 5:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Legacy;
			case 6:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Master;
			case 7:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Native;
			case 8:
				return WelriTec.Fields.Shape.OdsoDataSourceType.Text;
			}
		}
		int num = NumberParser.ParseInt(text);
		if (num != int.MinValue)
		{
			return (WelriTec.Fields.Shape.OdsoDataSourceType)num;
		}
		return WelriTec.Fields.Shape.OdsoDataSourceType.None;
	}

	internal static string OdsoDataSourceTypeToString(WelriTec.Fields.Shape.OdsoDataSourceType value, bool isOpenXml)
	{
		if (value == WelriTec.Fields.Shape.OdsoDataSourceType.None)
		{
			return "";
		}
		if (!isOpenXml)
		{
			return ((int)value).ToString();
		}
		switch (value)
		{
		default:
			return "";
		case WelriTec.Fields.Shape.OdsoDataSourceType.AddressBook:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Database:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Document1:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Document2:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Email:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Legacy:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Master:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Native:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Fields.Shape.OdsoDataSourceType.Text:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		}
	}

	internal static WelriTec.Fields.Shape.OdsoFieldMappingType ParseOdsoFieldMappingType(string text)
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
				return WelriTec.Fields.Shape.OdsoFieldMappingType.Column;
			case 1:
				return WelriTec.Fields.Shape.OdsoFieldMappingType.Column;
			case 2:
				return WelriTec.Fields.Shape.OdsoFieldMappingType.Null;
			}
			return WelriTec.Fields.Shape.OdsoFieldMappingType.Null;
		}
		return WelriTec.Fields.Shape.OdsoFieldMappingType.Null;
	}

	internal static string OdsoFieldMappingTypeToString(WelriTec.Fields.Shape.OdsoFieldMappingType value, bool isOpenXml)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.OdsoFieldMappingType.Column:
			if (isOpenXml)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.OdsoFieldMappingType.Null:
			return "";
		default:
			return "";
		}
	}

	internal static WelriTec.Fields.Shape.PredefinedMergeFieldName ParseMergeFieldName(string text)
	{
		return (WelriTec.Fields.Shape.PredefinedMergeFieldName)DictionaryHelper.GetValueOrDefault(nameToField, text, WelriTec.Fields.Shape.PredefinedMergeFieldName.Invalid);
	}

	internal static string MergeFieldNameToString(WelriTec.Fields.Shape.PredefinedMergeFieldName value)
	{
		return (string)DictionaryHelper.GetValueOrDefault(fieldToName, value, "");
	}

	static MailMergeEnumMapper()
	{
		nameToField = new Hashtable();
		fieldToName = new Hashtable();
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
