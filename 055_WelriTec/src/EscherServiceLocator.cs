/*
 * Hands out one HtmlImporter per thread: the ThreadStatic field is filled lazily with an
 * HtmlDocumentImporter unless SetCurrent, which rejects null, has set one for that thread first.
 */
using System;
using System.Text;
using WelriTec.Collections;

internal class EscherServiceLocator {
    [ThreadStatic]
    private static HtmlImporter current;

    internal static HtmlImporter Current() {
        if (EscherServiceLocator.current == null) {
            EscherServiceLocator.current = new HtmlDocumentImporter();
        }
        return EscherServiceLocator.current;
    }

    internal static void SetCurrent(HtmlImporter importer) {
        if (importer == null) {
            throw new ArgumentNullException(ColumnCollection.GetString("", 16));
        }
        EscherServiceLocator.current = importer;
    }
}
