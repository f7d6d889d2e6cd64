// The shape kind enum stands in WelriTec.Fields.Shape (Gaps/ShapeType.cs); callers that import only WelriTec.Documents name it
// ShapeType unqualified (the fully qualified WelriTec.Documents.ShapeType callers were pointed at WelriTec.Fields.Shape). This is the
// alias ShapeObject.cs and 055 DrawingShape.cs declared for themselves (their lines give way to it).
global using ShapeType = WelriTec.Fields.Shape.ShapeType;
