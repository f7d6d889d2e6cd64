/*
 * Builds a line shape from the document stream and holds the shape-format reader that
 * ConnectorBuilder also uses. AddShape saves the reader's current name, then fills one property
 * set through ApplyShapeFormat and another with run formatting. It merges both sets into the shape
 * and reads group entries against the saved name. ApplyShapeFormat collects type, position, size
 * and name values, and SetBounds turns them into bounds and flips.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

internal class ShapeBuilder2
{
    private ShapeBuilder2()
    {
    }

    internal static void AddShape(DocumentContext4 obj, DocumentObject docObj, CharacterFormat charFormat)
    {
        // The name is taken before ApplyShapeFormat moves the reader, so ReadGroupEntries loops
        // against this name and not one reached later.
        String bookmark = obj.wwf().jgq();
        ShapeObject shape = new ShapeObject(obj.wwd());
        if (charFormat != null)
            charFormat.dbw(shape.CharacterFormat);

        ShapeProperties hashTable = new ShapeProperties();
        ShapeProperties groupHash = new ShapeProperties();

        groupHash.SetAttr(4155, WelriTec.Documents.ShapeType.Line);//set default line shape
        ApplyShapeFormat(obj, groupHash);
        ShapeFormatter.ApplyRunFormat(obj, hashTable);

        shape.ShapePr = hashTable;// set shape properties
        groupHash.dbw(shape.ShapePr);
        ReadGroupEntries(obj, bookmark, groupHash);

        docObj.apf(shape);
    }

    private static void ReadGroupEntries(DocumentContext4 obj, string bookmark, ShapeProperties classprops)
    {
        while (obj.wwf().jgy(bookmark))
        {
            if (!obj.wwa(classprops))
                obj.wwf().jgy();
        }
    }

    internal static void ApplyShapeFormat(DocumentContext4 obj, ShapeProperties classprops)
    {
        obj.wwc((string)null);
        DocumentStreamReader fieldStart = obj.wwf();
        // Values that never appear stay 0, so a missing pair gives a zero extent and no flip on
        // that axis.
        double x = 0, y = 0, width = 0, height = 0;
        string name = "";

        while (fieldStart.jhb())
        {
            // Entries consumed by wwa or wwc skip the key checks below.
            if (DocumentContext4.wwa(obj, classprops) || DocumentContext4.wwc(obj, classprops))
                continue;

            string key = fieldStart.jgq();
            if (key == null)
                continue;

            if (key == BookmarkStart.b("", 15))
                classprops.SetAttr(4155, CharacterCodes.ParseShapeType(fieldStart.jgs()));
            else if (key == BookmarkStart.b("", 15))
                x = UnitConverter4.nts(fieldStart.jgs());
            else if (key == BookmarkStart.b("", 15))
                y = UnitConverter4.nts(fieldStart.jgs());
            else if (key == BookmarkStart.b("", 15))
                width = UnitConverter4.nts(fieldStart.jgs());
            else if (key == BookmarkStart.b("", 15))
                height = UnitConverter4.nts(fieldStart.jgs());
            else if (key == BookmarkStart.b("", 15))
                name = fieldStart.jgs();
        }

        DocumentContext4.wwa(classprops, name);
        SetBounds(classprops, x, y, width, height);
    }

    private static void SetBounds(ShapeProperties child, double x, double y, double width, double height)
    {
        // Each value pair is treated as two end points. For example, x=10 and width=4 give a left
        // of 4, an extent of 6, and a horizontal flip because x is greater than width.
        child.SetAttr(4129, Math.Min(x, width));
        child.SetAttr(4130, Math.Min(y, height));
        child.SetAttr(4131, Math.Abs(x - width));
        child.SetAttr(4132, Math.Abs(y - height));

        if (x > width && y > height)
            child.SetAttr(4096, FlipKind.Both);
        else if (x > width)
            child.SetAttr(4096, FlipKind.Horizontal);
        else if (y > height)
            child.SetAttr(4096, FlipKind.Vertical);
    }
}
