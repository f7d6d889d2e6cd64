// The shape kind enum stands in WelriTec.Fields.Shape (ShapeType.cs); callers that import only WelriTec.Documents name it
// ShapeType unqualified (the fully qualified callers name WelriTec.Fields.Shape.ShapeType). This is the
// alias ShapeObject.cs and 055 DrawingShape.cs declare for themselves, held here once for all files.
global using ShapeType = WelriTec.Fields.Shape.ShapeType;
