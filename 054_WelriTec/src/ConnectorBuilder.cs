/*
 * Builds a connector shape from the document stream and appends it to docObj. A straight connector
 * is set as the default type, then the shared ShapeBuilder2.ApplyShapeFormat reader and the
 * run-format reader fill two separate property sets. Any remaining entries are read, and then both
 * sets are merged into the shape.
 */
using System.Web;
using System.Drawing.Imaging;
using System.Security.Cryptography;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

internal class ConnectorBuilder
{
    private ConnectorBuilder()
    {
    }

    internal static void AddConnector(DocumentContext4 obj, DocumentObject docObj, CharacterFormat charFormat)
    {
        ShapeObject shape = new ShapeObject(obj.wwd());
        if (charFormat != null)
            charFormat.dbw(shape.CharacterFormat);

        ShapeProperties hashTableHeading = new ShapeProperties();
        ShapeProperties hashTable = new ShapeProperties();

        // The default type is set before ApplyShapeFormat runs, so a type entry read there
        // replaces it.
        hashTable.SetAttr(4155, WelriTec.Documents.ShapeType.StraightConnector1);//set default line shape
        ShapeBuilder2.ApplyShapeFormat(obj, hashTable);
        ShapeFormatter.ApplyRunFormat(obj, hashTableHeading);
        ReadConnectorEntries(obj, hashTable);

        shape.ShapePr = hashTableHeading;// set shape properties
        hashTable.dbw(shape.ShapePr);
        shape.GetProperty(327, 10800);
        docObj.apf(shape);
    }

    private static void ReadConnectorEntries(DocumentContext4 obj, ShapeProperties classprops)
    {
        DocumentStreamReader fieldStart = obj.wwf();
        // Any entry that wwa does not take is skipped with jgy, so every pass moves the reader
        // forward.
        while (fieldStart.jgy(BookmarkStart.b("", 15)))
        {
            if (!obj.wwa(classprops))
                fieldStart.jgy();
        }
    }
}
