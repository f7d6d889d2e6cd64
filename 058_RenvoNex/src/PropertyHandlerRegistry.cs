/*
 * Maps each property type to a writer through a switch, so WriteItem can hand every property to
 * the writer that serializes that kind of value. Scalar fixed-size types share the base writer;
 * strings, GUIDs, binary data and each multi-value family have their own. Any type not listed
 * throws.
 */
using System;
using RenvoNex.Implementation.Parsing.Outlook.Message;

/// <summary>
/// Chooses the writer for a property by its type.
/// </summary>
internal static class PropertyHandlerRegistry
{
    /// <summary>
    /// Each writer is one static instance, returned to every caller for every property, so writers
    /// must keep no per-write state.
    /// </summary>
    private static ItemWriterBase defaultHandler = new ItemWriterBase();
    private static UnicodeStringHandler unicodeHandler = new UnicodeStringHandler();
    private static String8Handler string8Handler = new String8Handler();
    private static BinaryPropertyWriter binaryHandler = new BinaryPropertyWriter();
    private static EntryStreamWriter clsidHandler = new EntryStreamWriter();
    private static MultiValueHandler multiValueHandler = new MultiValueHandler();
    private static MultiUnicodeHandler multiUnicodeHandler = new MultiUnicodeHandler();
    private static StringListSerializer stringListHandler = new StringListSerializer();
    private static ContentWriter2 multiBinaryHandler = new ContentWriter2();

    public static ItemWriterBase GetHandler(OutlookType type)
    {
        switch (type)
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
                // All fixed-size single values share the base writer; only variable-length and
                // multi-value types get dedicated writers.
                return defaultHandler;
            case OutlookType.PT_STRING8:
                return string8Handler;
            case OutlookType.PT_UNICODE:
                return unicodeHandler;
            case OutlookType.PT_CLSID:
                return clsidHandler;
            case OutlookType.PT_BINARY:
                return binaryHandler;
            case OutlookType.PT_MV_SHORT:
            case OutlookType.PT_MV_LONG:
            case OutlookType.PT_MV_FLOAT:
            case OutlookType.PT_MV_DOUBLE:
            case OutlookType.PT_MV_CURRENCY:
            case OutlookType.PT_MV_APPTIME:
            case OutlookType.PT_MV_LONGLONG:
            case OutlookType.PT_MV_SYSTIME:
            case OutlookType.PT_MV_CLSID:
                // Multi-valued GUIDs are grouped with the fixed-size multi-value types rather than
                // with the single GUID writer.
                return multiValueHandler;
            case OutlookType.PT_MV_STRING8:
                return stringListHandler;
            case OutlookType.PT_MV_UNICODE:
                return multiUnicodeHandler;
            case OutlookType.PT_MV_BINARY:
                return multiBinaryHandler;
            default:
                // The exception names the parameter and aborts the caller, since no fallback
                // writer exists.
                throw new ArgumentOutOfRangeException("type");
        }
    }
}
