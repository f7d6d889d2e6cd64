/*
 * Maps an Outlook property type to the parser that reads its value. Seven parser instances are
 * created once in the static constructor, and every call returns one of these shared objects, so
 * all types in a group get the same instance. Fixed-size scalar types share one parser, the two
 * string encodings, CLSID and binary each have their own, and multi-valued types split into
 * fixed-size and variable-length groups.
 */
using System;
using RenvoNex.Implementation.Parsing.Outlook.Message;

internal static class PropertyTypeFactory
{
    private static PropertyParserBase fixedParser;
    private static PropertyParserBase classIdParser;
    private static PropertyParserBase binaryParser;
    private static PropertyParserBase ansiStringParser;
    private static PropertyParserBase unicodeStringParser;
    private static PropertyParserBase multiValueFixedParser;
    private static PropertyParserBase multiValueVariableParser;

    /// <summary>
    /// Runs once before first use of the class; the fields are not reassigned anywhere else.
    /// </summary>
    static PropertyTypeFactory()
    {

        {
            fixedParser = new OutlookPropertyParser();
            classIdParser = new ClassIdPropertyReader();
            binaryParser = new StreamPropertyParser();
            ansiStringParser = new AnsiStringPropertyType();
            unicodeStringParser = new UnicodeStringPropertyType();
            multiValueFixedParser = new OutlookMessageParser();
            multiValueVariableParser = new ContentParser();
        }
    }

    /// <summary>
    /// For example PT_MV_STRING8 and PT_MV_UNICODE both return the same multi-valued
    /// variable-length parser, while PT_MV_CLSID goes with the fixed-size multi-valued group.
    /// </summary>
    public static PropertyParserBase GetPropertyType(OutlookType propertyType)
    {
        switch (propertyType)
        {
            case OutlookType.PT_SHORT:
            case OutlookType.PT_LONG:
            case OutlookType.PT_FLOAT:
            case OutlookType.PT_DOUBLE:
            case OutlookType.PT_CURRENCY:
            case OutlookType.PT_APPTIME:
            case OutlookType.PT_ERROR:
            case OutlookType.PT_BOOLEAN:
            case OutlookType.PT_OBJECT:
            case OutlookType.PT_LONGLONG:
            case OutlookType.PT_SYSTIME:
                return fixedParser;
            case OutlookType.PT_STRING8:
                return ansiStringParser;
            case OutlookType.PT_UNICODE:
                return unicodeStringParser;
            case OutlookType.PT_CLSID:
                return classIdParser;
            case OutlookType.PT_BINARY:
                return binaryParser;
            case OutlookType.PT_MV_SHORT:
            case OutlookType.PT_MV_LONG:
            case OutlookType.PT_MV_FLOAT:
            case OutlookType.PT_MV_DOUBLE:
            case OutlookType.PT_MV_CURRENCY:
            case OutlookType.PT_MV_APPTIME:
            case OutlookType.PT_MV_LONGLONG:
            case OutlookType.PT_MV_SYSTIME:
            case OutlookType.PT_MV_CLSID:
                return multiValueFixedParser;
            case OutlookType.PT_MV_STRING8:
            case OutlookType.PT_MV_UNICODE:
            case OutlookType.PT_MV_BINARY:
                return multiValueVariableParser;
        }

        // Any value not listed, including undefined enum values, ends here.
        throw new ArgumentOutOfRangeException("propertyType");
    }
}
