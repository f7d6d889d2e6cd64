/// <summary>
/// Gives access to a document and its state reader, looks up OLE objects, byte data and text by
/// name, and manages shapes: adding them, registering or fetching them by name, removing them,
/// clearing, and setting or getting shape properties by name. FindOleObject also takes a fallback
/// object alongside the name.
/// </summary>
internal interface IDocumentHost {
    WelriTec.Document Document {
        get;
    }
    AttributeReader GetDocumentState();
    WelriTec.Fields.DocOleObject FindOleObject(string name, WelriTec.Fields.DocOleObject fallback);
    byte[] GetData(string name);
    string GetText(string name);
    bool Contains(string name);
    void AddShape(WelriTec.Fields.Shape.ShapeBase shape);
    void RegisterShape(string name, WelriTec.Fields.Shape.ShapeBase shape);
    WelriTec.Fields.Shape.ShapeBase GetShape(string name);
    void Clear();
    void RemoveShape(WelriTec.Fields.Shape.ShapeBase shape);
    void SetShapeProperties(string name, ShapeAttributes properties);
    ShapeAttributes GetShapeProperties(string name);
}
