/*
 * Converts between OLE object ProgID strings, OleObjectType values and class-ID Guids.
 * GetOleObjectType tests a ProgID against an ordered list of prefixes and returns the type of the
 * first one that matches. GetProgId goes the other way, picking one string per type and, for most
 * types, a versioned or unversioned form. GetClassId turns a type into a Guid. Every string the
 * methods compare or return comes from ColumnCollection.b with one fixed key per method, and the
 * methods share no state, so they can be called in any order; each covers its own set of types, so
 * the mappings are not exact inverses.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Stateless helper: every member is static, so nothing needs to be constructed or initialised
/// before a call.
/// </summary>
internal class OleObjectTypeHelper
{
    /// <summary>
    /// Classifies a ProgID by prefix only, so a ProgID with extra text, such as a version suffix,
    /// after a known prefix still maps to that prefix's type. progId must not be null, because
    /// StartsWith is called on it directly and would throw. Branches run top to bottom and the
    /// first match returns at once, so when one prefix begins another, the longer one must be
    /// tested higher up or it can never be reached.
    /// </summary>
    internal static OleObjectType GetOleObjectType(string progId)
    {
        // The same key goes to every ColumnCollection.b call in this method, while GetProgId and
        // GetClassId each pass their own key. A string argument moved from one method to another
        // therefore has to bring that method's key with it.
        var key = 5;
        // Most types accept two alternative prefixes joined with ||. Short-circuiting stops at the
        // first prefix that matches, and either one returns the same type.
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.AdobeAcrobatDocument;
        }
        // Package is tested before every other type except AdobeAcrobatDocument, so a ProgID
        // matching both a Package prefix and a later prefix is reported as Package.
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.Package;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.BitmapImage;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.MediaClip;
        }
        // Equation and WordDocument are the only types here with three alternative prefixes; every
        // other branch has one or two.
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.Equation;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.GraphChart;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.Excel_97_2003_Worksheet;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.ExcelBinaryWorksheet;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.ExcelChart;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.ExcelMacroWorksheet;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.ExcelWorksheet;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.PowerPoint_97_2003_Presentation;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.PowerPoint_97_2003_Slide;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.PowerPointMacroPresentation;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.PowerPointMacroSlide;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.PowerPointPresentation;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.PowerPointSlide;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.Word_97_2003_Document;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.WordDocument;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.WordMacroDocument;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.VisioDrawing;
        }
        // VisioDrawing_2013 is tested after VisioDrawing, so a ProgID that matches prefixes of
        // both is reported as VisioDrawing.
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.VisioDrawing_2013;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.OpenDocumentPresentation;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.OpenDocumentSpreadsheet;
        }
        // The unversioned OpenOffice spreadsheet and text checks come before the 1_1 variants, so
        // a ProgID matching both an unversioned prefix and a 1_1 prefix resolves to the
        // unversioned type.
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.OpenOfficeSpreadsheet;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.OpenOfficeText;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.OpenOfficeSpreadsheet1_1;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.OpenOfficeText_1_1;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.VideoClip;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.WaveSound;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)) || progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.WordPadDocument;
        }
        if (progId.StartsWith(ColumnCollection.b("", key)))
        {
            return OleObjectType.WordPicture;
        }
        // Any ProgID that matches none of the prefixes yields Undefined rather than an exception.
        // No branch above returns MIDISequence or OpenDocumentText, so neither of those types can
        // ever come back from this method.
        return OleObjectType.Undefined;
    }

    /// <summary>
    /// Returns the ProgID string for a type. Where a case uses the conditional, includeVersion true
    /// picks the first operand and false picks the second. Where a case returns a single
    /// expression, the flag is ignored. Types with no case, Undefined among them, fall to default
    /// and get string.Empty, so callers should test for an empty result rather than for null.
    /// </summary>
    internal static string GetProgId(OleObjectType type, bool includeVersion)
    {
        // This method's own key is used for every string below, separate from the keys used by the
        // other two methods.
        var key = 0;
        switch (type)
        {
            case OleObjectType.AdobeAcrobatDocument:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.BitmapImage:
                // BitmapImage ignores includeVersion. So do MIDISequence, Package,
                // VisioDrawing_2013, WordPicture and the four OpenOffice types below, each
                // returning one fixed string.
                return ColumnCollection.b("", key);
            case OleObjectType.MediaClip:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.Equation:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.GraphChart:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.Excel_97_2003_Worksheet:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.ExcelBinaryWorksheet:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.ExcelChart:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.ExcelMacroWorksheet:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.ExcelWorksheet:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.PowerPoint_97_2003_Presentation:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.PowerPoint_97_2003_Slide:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.PowerPointMacroPresentation:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.PowerPointMacroSlide:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.PowerPointPresentation:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.PowerPointSlide:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.Word_97_2003_Document:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.WordDocument:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.WordMacroDocument:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.VisioDrawing:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            // MIDISequence gets a ProgID here even though GetOleObjectType never returns it, so
            // this output cannot be classified back into MIDISequence.
            case OleObjectType.MIDISequence:
                return ColumnCollection.b("", key);
            case OleObjectType.OpenDocumentPresentation:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.OpenDocumentSpreadsheet:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            // OpenDocumentText has its own case but returns the same empty string as an unknown
            // type, so a caller cannot tell the two apart from the result.
            case OleObjectType.OpenDocumentText:
                return string.Empty;
            case OleObjectType.OpenOfficeSpreadsheet1_1:
                return ColumnCollection.b("", key);
            case OleObjectType.OpenOfficeText_1_1:
                return ColumnCollection.b("", key);
            case OleObjectType.Package:
                return ColumnCollection.b("", key);
            case OleObjectType.VideoClip:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.WaveSound:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.WordPadDocument:
                return includeVersion ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
            case OleObjectType.OpenOfficeSpreadsheet:
                return ColumnCollection.b("", key);
            case OleObjectType.OpenOfficeText:
                return ColumnCollection.b("", key);
            case OleObjectType.VisioDrawing_2013:
                return ColumnCollection.b("", key);
            case OleObjectType.WordPicture:
                return ColumnCollection.b("", key);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the class ID for a type. A type with a case below gets the Guid parsed from its
    /// string. MediaClip, OpenDocumentText, VideoClip, WaveSound, Undefined and any unlisted value
    /// keep the Guid made at the start, which is new on each call. For example, two calls with
    /// WaveSound return two different Guids, so a caller that needs a stable ID for such a type
    /// must store the first one.
    /// </summary>
    internal static Guid GetClassId(OleObjectType type)
    {
        // Fallback value, replaced only when a case below has set classId.
        var result = Guid.NewGuid();
        // null marks that no case matched, and the check after the switch depends on it. A new
        // case must assign classId, or the random fallback is returned.
        string classId = null;
        // This method's own key is used for every class-ID string below.
        var key = 8;
        switch (type)
        {
            case OleObjectType.AdobeAcrobatDocument:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.BitmapImage:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.Equation:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.GraphChart:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.Excel_97_2003_Worksheet:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.ExcelBinaryWorksheet:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.ExcelChart:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.ExcelMacroWorksheet:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.ExcelWorksheet:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.PowerPoint_97_2003_Presentation:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.PowerPoint_97_2003_Slide:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.PowerPointMacroPresentation:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.PowerPointMacroSlide:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.PowerPointPresentation:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.PowerPointSlide:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.Word_97_2003_Document:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.WordDocument:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.WordMacroDocument:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.VisioDrawing:
                classId = ColumnCollection.b("", key);
                break;
            // MIDISequence has a class ID here but no branch in GetOleObjectType returns it.
            case OleObjectType.MIDISequence:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.OpenDocumentPresentation:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.OpenDocumentSpreadsheet:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.OpenOfficeSpreadsheet1_1:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.OpenOfficeText_1_1:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.Package:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.WordPadDocument:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.OpenOfficeSpreadsheet:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.OpenOfficeText:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.VisioDrawing_2013:
                classId = ColumnCollection.b("", key);
                break;
            case OleObjectType.WordPicture:
                classId = ColumnCollection.b("", key);
                break;
        }
        // Skipped for the types without a case, which leaves the random Guid from the start in
        // place.
        if (classId != null)
        {
            // new Guid(string) throws FormatException when the string is not in a recognised GUID
            // format, so every string assigned in the switch must parse, or this call throws
            // instead of returning.
            result = new Guid(classId);
        }
        return result;
    }
}
