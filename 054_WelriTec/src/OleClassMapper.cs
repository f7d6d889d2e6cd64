/// <summary>
/// Translates between OLE program-identifier strings, the OleObjectType enumeration and COM class
/// GUIDs. ParseOleObjectType compares an incoming identifier against a fixed sequence of prefixes
/// and returns the type of the first one that matches. GetProgId goes the other way: it picks one
/// of one or two identifier strings per type, chosen by the useAlternateId flag. GetClassId returns
/// the class GUID for a type, and falls back to a freshly generated random GUID for types it does
/// not map. The three static methods share no state, so they can be called in any order and from
/// any thread.
/// </summary>
internal class OleClassMapper
{
    /// <summary>
    /// Walks the prefix tests from top to bottom and returns on the first hit. Most types accept
    /// two prefixes, a few accept three, and some accept one. A progId that matches none of the
    /// prefixes yields Undefined. Each test calls the single-argument StartsWith(string), which
    /// compares using the current culture, so its results follow that culture's rules. A null
    /// progId throws on the first call, before any test runs. This method never returns
    /// MIDISequence or OpenDocumentText, although both of the other methods handle them.
    /// </summary>
    internal static WelriTec.Documents.OleObjectType ParseOleObjectType(string progId)
    {
        // The order of the tests is part of the behaviour. If an earlier prefix is also the start
        // of a later one, the later test can never win, so new entries must be placed with that in
        // mind.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.AdobeAcrobatDocument;
        // This is a second accepted prefix for the same type as the test above. A progId that
        // fails the first test but passes this one still maps to the same value.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.AdobeAcrobatDocument;
        // Package is recognised by a single prefix on the parsing side, and GetProgId also
        // produces a single identifier for it.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Package;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.BitmapImage;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.MediaClip;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.MediaClip;
        // Equation is one of the types with three accepted prefixes; any one of them is enough.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Equation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Equation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Equation;
        // Each pair from here through the macro-enabled document entries gives two spellings for
        // one type. This matches the two-way choice that GetProgId makes with useAlternateId for
        // the same types.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.GraphChart;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.GraphChart;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelChart;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelChart;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelMacroWorksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelMacroWorksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelWorksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.ExcelWorksheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointMacroPresentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointMacroPresentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointMacroSlide;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointMacroSlide;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointPresentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointPresentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointSlide;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.PowerPointSlide;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Word_97_2003_Document;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Word_97_2003_Document;
        // Three prefixes map to WordDocument, while GetProgId can emit only two of them. At least
        // one accepted spelling is therefore input-only.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WordDocument;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WordDocument;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WordDocument;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WordMacroDocument;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WordMacroDocument;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.VisioDrawing;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.VisioDrawing;
        // The 2013 drawing type has a single prefix here. It has one identifier in GetProgId and
        // shares its class GUID with VisioDrawing in GetClassId.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.VisioDrawing_2013;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenDocumentPresentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenDocumentPresentation;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet;
        // The plain and versioned spreadsheet and text entries each have exactly one prefix. This
        // mirrors GetProgId, which ignores the flag for them.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenOfficeText;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.OpenOfficeText_1_1;
        // VideoClip and WaveSound are recognised here, but GetClassId has no case for them and
        // gives them random GUIDs.
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.VideoClip;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.VideoClip;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WaveSound;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WaveSound;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WordPadDocument;
        if (progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.WordPadDocument;
        // The last test is inverted. A progId that fails it returns Undefined, and one that passes
        // it falls through to the final return. It is effectively one more prefix-to-type entry
        // with Undefined as the default.
        if (!progId.StartsWith(WelriTec.BookmarkStart.b("", 16)))
            return WelriTec.Documents.OleObjectType.Undefined;
        // This line is reached only when the last prefix matched. No other path leaves the method
        // without returning earlier.
        return WelriTec.Documents.OleObjectType.WordPicture;
    }

    /// <summary>
    /// Returns the program identifier that should be written for a type. When a type has two
    /// identifiers, useAlternateId true selects the first branch and false the second. Types with a
    /// single identifier ignore the flag, so GetProgId(BitmapImage, true) and
    /// GetProgId(BitmapImage, false) return the same string.
    /// </summary>
    internal static string GetProgId(WelriTec.Documents.OleObjectType type, bool useAlternateId)
    {
        // The switch has no default case. This value is what comes back for OpenDocumentText,
        // Undefined and any other unlisted member.
        string progId = string.Empty;
        switch (type)
        {
            // For two-identifier types, callers must pass the flag consistently if the written
            // string is to match what they later look up.
            case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            // This is a single-identifier case, so the flag has no effect here.
            case WelriTec.Documents.OleObjectType.BitmapImage:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.MediaClip:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.Equation:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.GraphChart:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.ExcelChart:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.ExcelWorksheet:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointPresentation:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointSlide:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.WordDocument:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.WordMacroDocument:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.VisioDrawing:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            // MIDISequence has an identifier and a class GUID, but ParseOleObjectType never
            // produces it. Writing this type and then parsing the string back does not return
            // MIDISequence.
            case WelriTec.Documents.OleObjectType.MIDISequence:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            // This case is listed but assigns nothing, so the result is the empty string set at
            // the top. Callers that write the result out receive an empty identifier for this
            // type.
            case WelriTec.Documents.OleObjectType.OpenDocumentText:
                break;
            // The versioned and unversioned spreadsheet and text types each get one fixed
            // identifier, regardless of the flag.
            case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            // Package has only one identifier, so the flag passed in for it is ignored.
            case WelriTec.Documents.OleObjectType.Package:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.VideoClip:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.WaveSound:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.WordPadDocument:
                if (useAlternateId)
                    progId = WelriTec.BookmarkStart.b("", 14);
                else
                    progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            case WelriTec.Documents.OleObjectType.OpenOfficeText:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            // The 2013 drawing type ignores the flag, unlike VisioDrawing above, which offers two
            // identifiers.
            case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
            // The final type in the parser gets one identifier here, which is the counterpart of
            // the last prefix test there.
            case WelriTec.Documents.OleObjectType.WordPicture:
                progId = WelriTec.BookmarkStart.b("", 14);
                break;
        }
        // The result is never null. An unmatched or empty case yields string.Empty, so callers
        // should test for empty rather than null.
        return progId;
    }

    /// <summary>
    /// Selects a GUID string for the type and parses it. When no case matches, it returns the
    /// random GUID created at the start. For MediaClip, VideoClip, WaveSound, OpenDocumentText and
    /// Undefined, two calls therefore return different GUIDs that compare unequal. Callers that
    /// need a stable value for those types cannot rely on this result.
    /// </summary>
    internal static System.Guid GetClassId(WelriTec.Documents.OleObjectType type)
    {
        // This fallback is generated on every call, even when a case below replaces it, so each
        // call costs one GUID generation.
        System.Guid classId = System.Guid.NewGuid();
        // Null marks that no case matched. It is the only condition under which the random
        // fallback survives to the return.
        string classIdText = null;
        switch (type)
        {
            // Each case supplies text that is parsed with the Guid string constructor. Text not in
            // a recognised GUID format throws FormatException at the parse below, not here.
            case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.BitmapImage:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.Equation:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.GraphChart:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.ExcelChart:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.ExcelWorksheet:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointPresentation:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.PowerPointSlide:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.WordDocument:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.WordMacroDocument:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            // Both drawing types fall through to one assignment and so share a single class GUID.
            // Only their program identifiers differ.
            case WelriTec.Documents.OleObjectType.VisioDrawing:
            case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            // MIDISequence gets a fixed GUID here, even though the parser never yields this type.
            case WelriTec.Documents.OleObjectType.MIDISequence:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            // Package has a fixed class GUID, in line with its single identifier in GetProgId.
            case WelriTec.Documents.OleObjectType.Package:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            // WordPad documents get one class GUID, although GetProgId offers them two
            // identifiers, so the flag has no counterpart here.
            case WelriTec.Documents.OleObjectType.WordPadDocument:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.OpenOfficeText:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
            case WelriTec.Documents.OleObjectType.WordPicture:
                classIdText = WelriTec.BookmarkStart.b("", 0);
                break;
        }
        // Parsing happens only when a case matched, so the fallback is never passed to the
        // constructor. An invalid string from a matched case throws here and is not caught.
        if (classIdText != null)
            classId = new System.Guid(classIdText);
        // The caller receives either the parsed class GUID or the per-call random value. The
        // returned Guid alone does not show which one it is.
        return classId;
    }
}
