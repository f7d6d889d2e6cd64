// Global-namespace callers name the shape namespace's types as Shape.X (Shape.PrId, Shape.TextOrientation, Shape.PathType, ...) after
// importing WelriTec.Fields, which does not bring a nested namespace into scope; DocEnumConverter2.5.cs and ShapeGeometry.5.cs declared
// this alias for themselves (their lines give way to it). The global placeholder enum that took the name is WelriTec.4.cs ShapeVariant.
global using Shape = WelriTec.Fields.Shape;
