/*
 * Reads entries from the document stream into a new SectionProperties list and a FieldRange2.
 * Keyed attributes set opacity, duration or text orientation, and matching child entries add
 * columns. WriteElements sets the list as the range's source only if something was added, so an
 * empty read leaves the range as it was.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;

internal class ParagraphWriter2
{
    private ParagraphWriter2()
    {
    }

    internal static void WriteElements(DocumentContext4 obj, FieldRange2 range)
    {
        SectionProperties objectList = new SectionProperties(obj.wwd());
        WriteNode(obj, objectList, range);
        if (objectList.Count > 0)
            range.SetSource(objectList);
    }

    internal static void WriteNode(DocumentContext4 obj, SectionProperties fieldlist, FieldRange2 range)
    {
        DocumentStreamReader fieldStartObj = obj.wwf();
        while (fieldStartObj.jhb())
        {
            String name = fieldStartObj.jgq();
            // Entries with no name are skipped with jgy so the loop cannot stall on them.
            if (name == null)
                fieldStartObj.jgy();
            else if (name == BookmarkStart.b("", 14))
                range.SetOpacity((float)UnitConverter4.nts(fieldStartObj.jgs()));
            else if (name == BookmarkStart.b("", 14))
                range.SetDuration((float)UnitConverter4.nts(fieldStartObj.jgs()));
            else if (name == BookmarkStart.b("", 14))
                SectionFormatter.ApplyTextOrientation(fieldlist, fieldStartObj.jgs());
            else
                fieldStartObj.jgy();
        }
        // This loop runs on the same reader after the attribute loop has finished, so column
        // entries are read only once the attributes are done.
        while (fieldStartObj.jgy(BookmarkStart.b("", 14)))
        {
            String name = fieldStartObj.jgq();
            if (name != null && name == BookmarkStart.b("", 14))
                SectionFormatter.ApplyColumns(obj, fieldlist);
            else
                fieldStartObj.jgy();
        }
    }
}
