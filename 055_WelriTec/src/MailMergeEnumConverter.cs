/*
 * Converts mail-merge settings between text tokens and WelriTec enum values in both directions.
 * Each Parse method matches a string exactly, so case matters, and falls back to a fixed value for
 * unmatched or null input. Each ToText method turns an enum value back into text, and its isXml
 * flag can choose between an XML token and a wd-prefixed name. Merge field names go through two
 * shared Hashtables that the static constructor fills once, before any member of the class is
 * used, so ParseMergeFieldName and MergeFieldNameToText only read them.
 */
using System;
using System.Collections;
using WelriTec.Collections;

internal class MailMergeEnumConverter
{
    /// <summary>
    /// Keyed by the even-position entries of the pairs array built in the static constructor and
    /// read by ParseMergeFieldName.
    /// </summary>
    private static readonly Hashtable HashTabelMailFieldNameToPreDefinField;
    /// <summary>
    /// Filled by the same DictionaryHelper call as the table above and read by MergeFieldNameToText
    /// with the enum value as key.
    /// </summary>
    private static readonly Hashtable HashTabelPreDefinFieldToMailFieldName;

    /// <summary>
    /// The private constructor means no instance can be created, so every member is reached through
    /// the class name.
    /// </summary>
    private MailMergeEnumConverter()
    {
    }

    /// <summary>
    /// Unmatched text, including a differently cased token such as "Email" or a null string,
    /// matches no case and yields FormLetters.
    /// </summary>
    internal static WelriTec.MailMergeMainDocumentType ParseMainDocumentType(string dest)
    {
        switch (dest)
        {
            case "catalog":
                return WelriTec.MailMergeMainDocumentType.Catalog;

            case "email":
                return WelriTec.MailMergeMainDocumentType.Email;

            case "envelopes":
                return WelriTec.MailMergeMainDocumentType.Envelopes;

            case "fax":
                return WelriTec.MailMergeMainDocumentType.Fax;

            case "formLetters":
                return WelriTec.MailMergeMainDocumentType.FormLetters;

            case "mailingLabels":
                return WelriTec.MailMergeMainDocumentType.MailingLabels;
        }

        return WelriTec.MailMergeMainDocumentType.FormLetters;
    }

    /// <summary>
    /// Only FormLetters and MailingLabels change with isXml. The other four values give the same
    /// token either way. With isXml true, every named value round-trips through
    /// ParseMainDocumentType, so "mailingLabels" parses back to MailingLabels.
    /// </summary>
    internal static string MainDocumentTypeToText(WelriTec.MailMergeMainDocumentType dest, bool isXml)
    {
        switch (dest)
        {
            case WelriTec.MailMergeMainDocumentType.FormLetters:
                {
                    return (isXml) ? "formLetters" : "wdDocumentFormLetters";
                }

            case WelriTec.MailMergeMainDocumentType.MailingLabels:
                {
                    return (isXml) ? "mailingLabels" : "wdDocumentMailingLabels";
                }

            case WelriTec.MailMergeMainDocumentType.Envelopes:
                {
                    return "envelopes";
                }

            case WelriTec.MailMergeMainDocumentType.Catalog:
                {
                    return "catalog";
                }

            case WelriTec.MailMergeMainDocumentType.Email:
                {
                    return "email";
                }

            case WelriTec.MailMergeMainDocumentType.Fax:
                {
                    return "fax";
                }
        }

        // Reached only for a value outside the six handled cases, for example an integer cast to
        // the enum.
        throw new System.InvalidOperationException("DestinationTypes mismatch");
    }

    /// <summary>
    /// Any unmatched token, null included, gives NewDocument, which is also the value for
    /// "newDocument".
    /// </summary>
    internal static WelriTec.MailMergeDestination ParseMergeDestination(string destType)
    {

        switch (destType)
        {
            case "email":
                return WelriTec.MailMergeDestination.Email;

            case "fax":
                return WelriTec.MailMergeDestination.Fax;

            case "newDocument":
                return WelriTec.MailMergeDestination.NewDocument;

            case "printer":
                return WelriTec.MailMergeDestination.Printer;
        }

        return WelriTec.MailMergeDestination.NewDocument;

    }

    /// <summary>
    /// Only NewDocument depends on isXml. Any value not listed returns an empty string instead of
    /// throwing, unlike MainDocumentTypeToText.
    /// </summary>
    internal static string MergeDestinationToText(WelriTec.MailMergeDestination destType, bool isXml)
    {

        switch (destType)
        {
            case WelriTec.MailMergeDestination.NewDocument:
                return (isXml) ? "newDocument" : "wdSendToNewDocument";

            case WelriTec.MailMergeDestination.Printer:
                return "printer";

            case WelriTec.MailMergeDestination.Email:
                return "email";

            case WelriTec.MailMergeDestination.Fax:
                return "fax";

            default:
                return "";
        }

    }

    /// <summary>
    /// Several tokens collapse onto one value, so parsing loses the original text. For example,
    /// "ado" becomes Database, DataTypeToText(Database, true) writes "dBaseIII", and that token
    /// parses back to Database, not to "ado". Unmatched input gives None.
    /// </summary>
    internal static WelriTec.MailMergeDataType ParseDataType(string dataSourceType)
    {
        switch (dataSourceType)
        {
            case "ado":
                return WelriTec.MailMergeDataType.Database;
            case "database":
                return WelriTec.MailMergeDataType.Database;
            case "dbase3":
                return WelriTec.MailMergeDataType.Odbc;
            case "dbase4":
                return WelriTec.MailMergeDataType.Odbc;
            case "dBaseIII":
                return WelriTec.MailMergeDataType.Database;
            case "dBaseIV":
                return WelriTec.MailMergeDataType.Database;
            case "dde":
                return WelriTec.MailMergeDataType.Native;
            case "fox25":
                return WelriTec.MailMergeDataType.Database;
            case "native":
                return WelriTec.MailMergeDataType.Native;
            case "odbc":
                return WelriTec.MailMergeDataType.Odbc;
            case "parsedQuery":
                return WelriTec.MailMergeDataType.Query;
            case "query":
                return WelriTec.MailMergeDataType.Query;
            case "spreadsheet":
                return WelriTec.MailMergeDataType.Spreadsheet;
            case "textFile":
                return WelriTec.MailMergeDataType.TextFile;
        }

        return WelriTec.MailMergeDataType.None;
    }

    /// <summary>
    /// None has no case here, so passing the fallback value of ParseDataType for unknown input
    /// reaches the throw below. Callers must check for None first. With isXml true, each of the six
    /// handled values writes a token that ParseDataType maps back to the same value.
    /// </summary>
    internal static string DataTypeToText(WelriTec.MailMergeDataType dataSourceType, bool isXml)
    {

        switch (dataSourceType)
        {
            case WelriTec.MailMergeDataType.TextFile:
                return (isXml) ? "textFile" : "wdMergeSubTypeWorks";

            case WelriTec.MailMergeDataType.Database:
                return (isXml) ? "dBaseIII" : "wdMergeSubTypeAccess";

            case WelriTec.MailMergeDataType.Spreadsheet:
                return (isXml) ? "spreadsheet" : "wdMergeSubTypeExcelXl";

            case WelriTec.MailMergeDataType.Query:
                return (isXml) ? "query" : "wdMergeSubTypeWord";

            case WelriTec.MailMergeDataType.Odbc:
                return (isXml) ? "odbc" : "wdMergeSubTypeOLEDBSQL";

            case WelriTec.MailMergeDataType.Native:
                return (isXml) ? "native" : "wdMergeSubTypeOLEDBText";

        }
        throw new System.InvalidOperationException(ColumnCollection.b("", 12));

    }

    /// <summary>
    /// Named "odso-" tokens are tried first. Any other string is read as an integer, so "odso-odbc"
    /// gives Master, and the digit string that DataSourceTypeToText writes in non-XML mode gives
    /// back the same value.
    /// </summary>
    internal static WelriTec.OdsoDataSourceType ParseDataSourceType(string odsoType, bool isXml)
    {
        switch (odsoType)
        {
            case "odso-textFile":
                return WelriTec.OdsoDataSourceType.Text;
            case "odso-document1":
                return WelriTec.OdsoDataSourceType.Document1;
            case "odso-database":
                return WelriTec.OdsoDataSourceType.Database;
            case "odso-native":
                return WelriTec.OdsoDataSourceType.Native;
            case "odso-odbc":
                return WelriTec.OdsoDataSourceType.Master;
            case "odso-addressBook":
                return WelriTec.OdsoDataSourceType.AddressBook;
            case "odso-email":
                return WelriTec.OdsoDataSourceType.Email;
            case "odso-connectionObject":
                return WelriTec.OdsoDataSourceType.Legacy;
        }

        // int.MinValue is the value the code treats as a failed parse. Any other integer is cast
        // straight to the enum, so a number with no named member still passes through unchanged.
        int oDSOTypeVal = DateFormatter.ParseInt(odsoType);
        if (oDSOTypeVal == int.MinValue)
        {
            return WelriTec.OdsoDataSourceType.None;
        }
        else
            return (WelriTec.OdsoDataSourceType)oDSOTypeVal;
    }

    /// <summary>
    /// None gives an empty string in both modes. In non-XML mode every other value is written as
    /// its integer, which the numeric branch of ParseDataSourceType reads back.
    /// </summary>
    internal static string DataSourceTypeToText(WelriTec.OdsoDataSourceType odsoType, bool isXml)
    {
        if (odsoType == WelriTec.OdsoDataSourceType.None)
            return "";
        // The integer form is used for unnamed values too, so a number read by ParseDataSourceType
        // is written back unchanged.
        if (!isXml)
            return ((int)odsoType).ToString();

        switch (odsoType)
        {
            case WelriTec.OdsoDataSourceType.Text:
                return "odso-textFile";
            case WelriTec.OdsoDataSourceType.Document1:
                return "odso-document1";
            case WelriTec.OdsoDataSourceType.Database:
                return "odso-database";
            case WelriTec.OdsoDataSourceType.Native:
                return "odso-native";
            case WelriTec.OdsoDataSourceType.Master:
                return "odso-odbc";
            case WelriTec.OdsoDataSourceType.AddressBook:
                return "odso-addressBook";
            case WelriTec.OdsoDataSourceType.Email:
                return "odso-email";
            case WelriTec.OdsoDataSourceType.Legacy:
                return "odso-connectionObject";
        }
        // A value without a named token in XML mode ends here, so it is written as empty, not as
        // its number.
        return "";
    }

    /// <summary>
    /// Only "asPostalAddress" and "column" yield Column. Every other token, null included, gives
    /// Null, so "asPostalAddress" is written back as "column" by FieldMappingTypeToText.
    /// </summary>
    internal static WelriTec.OdsoFieldMappingType ParseFieldMappingType(string odsoFieldMappingType)
    {
        switch (odsoFieldMappingType)
        {
            case "asPostalAddress":
                return WelriTec.OdsoFieldMappingType.Column;
            case "column":
                return WelriTec.OdsoFieldMappingType.Column;
            case "computerLanguage":
                return WelriTec.OdsoFieldMappingType.Null;
            case "filler":
                return WelriTec.OdsoFieldMappingType.Null;
            case "null":
                return WelriTec.OdsoFieldMappingType.Null;
            case "reserved":
                return WelriTec.OdsoFieldMappingType.Null;
            case "saveAs":
                return WelriTec.OdsoFieldMappingType.Null;
        }

        return WelriTec.OdsoFieldMappingType.Null;
    }

    /// <summary>
    /// Text comes back only for Column with isXml true. Non-XML output is always empty, whatever
    /// the value.
    /// </summary>
    internal static string FieldMappingTypeToText(WelriTec.OdsoFieldMappingType odsoFieldMappingType, bool isXml)
    {
        switch (odsoFieldMappingType)
        {
            case WelriTec.OdsoFieldMappingType.Column:
                return (isXml) ? "column" : "";
            case WelriTec.OdsoFieldMappingType.Null:
                return "";
        }
        return "";
    }

    /// <summary>
    /// The runtime runs this once, before the first access to any static member, so both tables are
    /// in place before a lookup method reads them.
    /// </summary>
    static MailMergeEnumConverter()
    {
        HashTabelMailFieldNameToPreDefinField = new Hashtable();
        HashTabelPreDefinFieldToMailFieldName = new Hashtable();

        // Entries alternate: each even position holds a key and the next odd position holds its
        // PredefinedMergeFieldName. This gives 30 pairs in 60 elements. Adding a field means
        // adding both entries side by side, or every later pair shifts by one.
        Object[] preDefinFleids = new Object[]

        {

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.UniqueIdentifier,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.CourtesyTitle,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.FirstName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.MiddleName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.LastName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.Suffix,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.Nickname,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.JobTitle,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.Company,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.Address1,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.Address2,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.City,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.State,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.PostalCode,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.CountryOrRegion,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.BusinessPhone,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.BusinessFax,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.HomePhone,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.HomeFax,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.EmailAddress,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.WebPage,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.SpouseCourtesyTitle,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.SpouseFirstName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.SpouseMiddleName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.SpouseLastName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.SpouseNickname,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.PhoneticGuideForFirstName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.PhoneticGuideForLastName,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.Address3,

        ColumnCollection.b("", 5), WelriTec.PredefinedMergeFieldName.Department,

        };

        // Hands the pairs array and both tables to DictionaryHelper.PutEnumerationIntoDictionary.
        // This is the only place either table is written.
        DictionaryHelper.PutEnumerationIntoDictionary(preDefinFleids, HashTabelMailFieldNameToPreDefinField, HashTabelPreDefinFieldToMailFieldName);
    }

    /// <summary>
    /// Reads the name-to-enum table and passes Invalid as the fallback value given to the lookup,
    /// then casts the object result back to the enum.
    /// </summary>
    internal static WelriTec.PredefinedMergeFieldName ParseMergeFieldName(string mmFieldName)
    {
        return (WelriTec.PredefinedMergeFieldName)DictionaryHelper.Lookup(HashTabelMailFieldNameToPreDefinField, mmFieldName, WelriTec.PredefinedMergeFieldName.Invalid);
    }

    /// <summary>
    /// Reads the reverse table, keyed by the enum value, with an empty string as the fallback value
    /// given to the lookup.
    /// </summary>
    internal static string MergeFieldNameToText(WelriTec.PredefinedMergeFieldName mergeFieldName)
    {
        return (string)DictionaryHelper.Lookup(HashTabelPreDefinFieldToMailFieldName, mergeFieldName, "");
    }
}
