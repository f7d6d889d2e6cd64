/// <summary>
/// Writes section output through DocumentContext2's MarkupWriter2 and returns VisitResult.Continue
/// on every path. CreateSectionBookmarks records the section on the context. Depending on context
/// state and section count, it then hands the section to RtfExporter, writes a single jhg entry, or
/// writes a jha entry with string values that include the current section number.
/// ValidateSectionBookmarks applies similar skip conditions and then calls jhc.
/// </summary>
internal class SectionBookmarker {
    private readonly DocumentContext2 context;
    private readonly RtfExporter exporter;
    internal SectionBookmarker(DocumentContext2 documentContext) {
        context = documentContext;
        exporter = new RtfExporter(context);
    }
    internal VisitResult CreateSectionBookmarks(WelriTec.Section section) {
        if (context.zri() == (ContentKind3)7) {
            return VisitResult.Continue;
        }
        // Runs before the section-count checks, so the context holds this section even when
        // nothing is written. Only ContentKind3 7 skips it.
        context.zqx(section);
        WelriTec.Document document = section.Document;
        // A single section is skipped unless the settings flag is set. ValidateSectionBookmarks
        // skips a single section without checking that flag.
        if (document.Sections.Count <= 1 && !document.Settings.zie().ziw()) {
            return VisitResult.Continue;
        }
        if (context.zrg()) {
            exporter.ExportSectionBreak(section);
            return VisitResult.Continue;
        }
        if (context.zri() == (ContentKind3)6) {
            return VisitResult.Continue;
        }
        MarkupWriter2 dictionary = context.zre();
        if (context.zsx()) {
            dictionary.jhg(WelriTec.BookmarkStart.b("̙ũƜȟȞ\u02eb", 9));
            return VisitResult.Continue;
        }
        dictionary.jha(WelriTec.BookmarkStart.b("", 9));
        dictionary.WriteStringValue(WelriTec.BookmarkStart.b("", 9), exporter.CurrentSectionNumber());
        dictionary.WriteStringValue(WelriTec.BookmarkStart.b("", 9), exporter.CurrentSectionNumber());
        // The extra value is written only when the document allows only form fields. Its text
        // depends on section.SectPr.agus().
        if (document.ProtectionType != WelriTec.ProtectionType.AllowOnlyFormFields) {
            return VisitResult.Continue;
        }
        string name = WelriTec.BookmarkStart.b("", 9);
        string value;
        if (section.SectPr.agus()) {
            value = WelriTec.BookmarkStart.b("", 9);
        } else {
            value = WelriTec.BookmarkStart.b("", 9);
        }
        dictionary.WriteStringValue(name, value);
        return VisitResult.Continue;
    }
    internal VisitResult ValidateSectionBookmarks(WelriTec.Section section) {
        if (context.zri() == (ContentKind3)7) {
            return VisitResult.Continue;
        }
        if (context.zsx()) {
            return VisitResult.Continue;
        }
        if (context.zrg()) {
            return VisitResult.Continue;
        }
        if (section.Document.Sections.Count <= 1) {
            return VisitResult.Continue;
        }
        if (context.zri() == (ContentKind3)6) {
            return VisitResult.Continue;
        }
        context.zre().jhc(WelriTec.BookmarkStart.b("̙ũƜȟȞ\u02eb", 7));
        return VisitResult.Continue;
    }
}
