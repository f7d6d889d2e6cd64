// Written from its callers (the VML shape importers ShapeImporter.ShapeProperties/.ShapeOptions/.WriteShapeOptions/.TypedValues/.ImportShape) and its implementer (DocumentPartImporter,
// whose explicit members name it): the context the shape importers read through (the document, the attribute
// reader, images and links by relation id, the shapes and shape types read so far, the text box reader). The members'
// order and meaning are those of the out-of-build implementer DocumentImportHandler (GetFieldReader, LoadOleObject,
// GetImageBytes, ResolveLink, ContainsItem, RegisterShape, SetShape, GetShape, Complete, ReadShape, SetShapeAttributes,
// GetShapeAttributes); the names are the callers' (ImportOleData and GetShape: the out-of-build OleShapeImporter.2's), hashed
// where no caller names the member.
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;

internal interface DocumentContext
{
    Document GetDocument();

    DocumentReader GetReader();

    DocOleObject ImportOleData(string partName, DocOleObject oleObject);

    byte[] ReadImageBytes(string id);

    string GetImageLink(string id);

    bool IsLinkedImage(string id);

    void RegisterShape(ShapeBase shape);

    void __n5feceb66ffc86f38d952786c(string name, ShapeBase shape);

    ShapeBase GetShape(string name);

    void ReadUnsupportedElement();

    void ImportTextBox(ShapeBase shape);

    void AddShapeType(string id, ShapeAttributes attributes);

    ShapeAttributes __n6b86b273ff34fce19d6b804e(string id);
}
