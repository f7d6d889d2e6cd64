// Written from its caller (DocxPackageWriter.CopyAttributesAndCollect ProcessOleObject), after the out-of-build twins SaveAsConverter
// WriteOleObject and DocumentXmlWriter.40 WriteOleObject (hidden strings kept as given): the run holding the object, its
// shape with the object's picture, then the object element naming the shape.
using WelriTec;
using WelriTec.Fields;

internal partial class DocxPackageWriter
{
    private void WriteShape(DocOleObject oleObject)
    {
        writer.WriteStartElement(BookmarkStart.b("", 6), tagNames[BookmarkStart.b("", 6)]);
        writer.WriteStartElement(BookmarkStart.b("", 6), tagNames[BookmarkStart.b("", 6)]);
        writer.WriteStartElement(BookmarkStart.b("", 6), tagNames[BookmarkStart.b("", 6)]);

        string shapeId = BookmarkStart.b("", 6) + NextSequenceCount().ToString();
        writer.WriteAttributeString(BookmarkStart.b("", 6), shapeId);
        writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6));

        string size = BuildPictureSizeTag(oleObject.OlePicture);
        writer.WriteAttributeString(BookmarkStart.b("", 6), size);
        writer.WriteAttributeString(BookmarkStart.b("", 6), tagNames[BookmarkStart.b("", 6)], "");

        ProcessOleImage(oleObject);
        writer.WriteEndElement();

        WriteOleObject(oleObject, shapeId);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
